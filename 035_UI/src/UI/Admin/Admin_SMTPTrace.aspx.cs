/*
 * An admin-only page that lists SMTP trace records for a date range, optionally narrowed to one
 * message id. On the first load OnLoad fills the period boxes from the query string and shows the
 * report at once when MessId is given. DoShowRep and ShowRep validate and rebind the page. The
 * grid's ObjectDataSource gets its object from CreateDataObject, which passes the period as text
 * plus the message id. Row binding writes the header texts and formats time, client IP, the SMTP
 * texts, the rule and the action.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TIPortal;
using TrafInsp;
using TIDataObjects;

using AjaxControlToolkit;

public partial class Admin_SMTPTrace : BasePages.BasePage
{
    private ITrafInspAdmin Serv = TIIdentity.Current.TIService();
	/// <summary>
	/// Set only on the first load, after base.OnLoad. On postbacks the early return leaves it null,
	/// so CreateDataObject passes null then.
	/// </summary>
	private string strMessId = null;

	protected override void OnLoad(EventArgs e)
	{
        Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminTraceLetters);
		// Non-admins see the no-info label with the period control hidden, and base.OnLoad is
		// skipped.
		if (!TI.IsAdmin2())
		{
			PageUI.PutNoInfo(lblNoInfo);
			Period.Visible = false;
			return;
		}

		if (Page.IsPostBack)
			return;

		ApplyDate12Options(this);
		string strDate = Request.QueryString["RepDate"];
		
		if(strDate!=null)
		{
			DateTime repDate = DateTime.Parse(strDate);
			// Dates are stored as short-date text in the current culture. An end earlier than the
			// start becomes start plus one day.
			Period.strDate1 = repDate.ToString("d");
			DateTime repDateEnd= DateTime.Parse(Request.QueryString["RepDateEnd"]);
			if (repDateEnd<repDate)
				repDateEnd=repDate.AddDays(1);
			Period.strDate2 = repDateEnd.ToString("d");
		}

		base.OnLoad(e);
        strMessId = Request.QueryString["MessId"];
        if (!string.IsNullOrEmpty(strMessId))
        {
            ShowRep();
        }
	}

	/// <summary>
	/// Hands the grid's sort, paging and caption to the reporting control, with a fresh data
	/// object, so the export uses the same state.
	/// </summary>
	protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
	{
		ReportingControl1.SortExpression = gvRepSMTPTrace.SortExpression;
		ReportingControl1.SortDirection = gvRepSMTPTrace.SortDirection.ToString();
		ReportingControl1.GridViewPageIndex = gvRepSMTPTrace.PageIndex;
		ReportingControl1.GridViewPageCount = gvRepSMTPTrace.PageCount;
		ReportingControl1.Caption = gvRepSMTPTrace.Caption;
		ReportingControl1.FormName = FormName.SMTPTrace;
		ReportingControl1.RequestingPage = (BasePages. BasePage) this;
		ReportingControl1.StatisticsDataObject = CreateDataObject();
	}
    /// <summary>
    /// Restores the start and end date boxes from the profile.
    /// </summary>
    protected override void DoProfileComponent()
	{
		ProfileComponent(Period.tbDateStart, Period.strDate1);
		ProfileComponent(Period.tbDateEnd, Period.strDate2);
	}

	protected override void DoShowRep()
	{
		gvRepSMTPTrace.PageIndex = 0;
		SaveProfile();
		ShowRep();
	}

	/// <summary>
	/// Page size comes from the profile on every show. When validation fails only the grid is
	/// hidden, and Panel1 keeps its visibility.
	/// </summary>
	private void ShowRep()
	{
		this.Validate();
		if (this.Page.IsValid)
		{
			Panel1.Visible = true;
			gvRepSMTPTrace.Visible = true;
			gvRepSMTPTrace.PageSize = this.MainProfile.RowsPerPage;
			this.DataBind();
		}
		else
		{
			gvRepSMTPTrace.Visible = false;
		}
	}


	protected TIDataObjects.SMTPTraceDataObject CreateDataObject()
	{
		return new TIDataObjects.SMTPTraceDataObject
			(
				(BasePages.BasePage) this
				, gvRepSMTPTrace
				, Resources.tiportal.MasterMenu_AdminTraceLetters
				, strMessId
				, Period.strDate1
				, Period.strDate2
			);
	}


	protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
	{
		dataObject = CreateDataObject();
		e.ObjectInstance = dataObject;
	}

	/// <summary>
	/// Maps each listed action to a fixed English name. Any other value gives an empty string.
	/// </summary>
	protected string GetAction(TSMTPCheckAction TISMTPCheckAction)
	{
		string strAction = "";

		switch(TISMTPCheckAction)
		{
		case TSMTPCheckAction.None:
			strAction = "None";
			break;
		case TSMTPCheckAction.Block:
			strAction = "Block";
			break;
		case TSMTPCheckAction.Accept:
			strAction = "Accept";
			break;
		case TSMTPCheckAction.SkipNext:
			strAction = "SkipNext";
			break;
		case TSMTPCheckAction.MAX:
			strAction = "MAX";
			break;
		}
		return strAction;
	}

	/// <summary>
	/// Header rows get ten texts placed from column 0. Data rows overwrite cells 0, 1, 2, 3, 6 and
	/// 7, and the other cells keep their bound values.
	/// </summary>
	protected void gvRepSMTPSend_RowDataBound(object sender, GridViewRowEventArgs e)
	{
		if (e.Row.RowType == DataControlRowType.Header)
		{
            string[] _headers1 = { Resources.tiportal.Rep_TimeTitle, "IP", Resources.tiportal.Rep_Sender, "Отклик SMTP", Resources.tiportal.AdminMonitor_HeaderRxBytes, Resources.tiportal.AdminMonitor_HeaderTxBytes, Resources.tiportal.Rep_RuleText, Resources.tiportal.Rep_ActionText, Resources.tiportal.Rep_WeightText, Resources.tiportal.Rep_Tag1Text };
			PageUI.SetGWHeader(0, e, _headers1);
		}
		else if (e.Row.RowType == DataControlRowType.DataRow)
		{
			string strTime= (string) DataBinder.Eval(e.Row.DataItem, "Time");
			DateTime dt = DateTime.Parse(strTime);
			dt = dt.ToLocalTime();
			e.Row.Cells[0].Text = string.Format("<nobr>{0}</nobr>", dt.ToShortDateString() + " " + dt.ToShortTimeString());
			
			// ClientIP is parsed as a signed int and cast to uint, which keeps the bits: "-1"
			// becomes 4294967295. Text above int.MaxValue throws. An empty IP string leaves the
			// bound cell text.
			string ip = DataConverter.IPAddrToStr((uint)int.Parse((string) DataBinder.Eval(e.Row.DataItem, "ClientIP")));
			if(ip.Length>0)
                e.Row.Cells[1].Text = ip;

			string recv = (string) DataBinder.Eval(e.Row.DataItem, "SMTPRecv");
			// Texts over 40 characters are cut to 38 plus "..", with the full text kept as a
			// tooltip.
			if (recv.Length>40)
			{
				e.Row.Cells[2].ToolTip=recv;
				recv=recv.Substring(0,38)+"..";
			}
			e.Row.Cells[2].Text=Server.HtmlEncode(recv);

			string send = (string) DataBinder.Eval(e.Row.DataItem, "SMTPSend");
			if (send.Length>40)
			{
				e.Row.Cells[3].ToolTip=send;
				send=send.Substring(0,38)+"..";
			}
			e.Row.Cells[3].Text=Server.HtmlEncode(send);

			string rule = (string) DataBinder.Eval(e.Row.DataItem, "Rule");

			if (rule.Length >40)
			{
				e.Row.Cells[6].ToolTip = rule;
				rule = rule.Substring(0,38)+"..";
			}
			e.Row.Cells[6].Text = Server.HtmlEncode(rule);
			// The action must be numeric text, or int.Parse throws.
			TSMTPCheckAction TISMTPCheckAction = (TSMTPCheckAction) int.Parse((string) DataBinder.Eval(e.Row.DataItem, "Action"));
            e.Row.Cells[7].Text = GetAction(TISMTPCheckAction);

		}
	}
	#region  ddlUserGroup_SelectedIndexChanged
	/// <summary>
	/// Hides the grid so results from the previous selection are not shown.
	/// </summary>
	public void ddlUserGroup_SelectedIndexChanged(Object sender, EventArgs e)
	{
        gvRepSMTPTrace.Visible = false;
	}
	#endregion ddlUserGroup_SelectedIndexChanged

}
