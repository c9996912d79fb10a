/*
 * Shows an anti-virus event report in a paged grid for one client of a chosen group over a date
 * period. OnLoad lets only admins in and fills the group list. It takes the period, client and
 * message id from the query string, or calls InitParams when no report date is given. When the
 * grid binds, ods_ObjectCreating supplies an AVDataObject built from the current selections, and
 * gvRepProxy_RowDataBound turns each row's numeric codes and times into text. The reporting
 * control gets the grid's sort, paging and caption, plus a fresh data object, whenever its buttons
 * are clicked.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using TrafInsp;
using TIDataObjects;
using TIPortal;
using Resources;


public partial class Admin_AV : BasePages.BasePage
{	
		
	#region Members
	
	private ITrafInspAdmin Serv = TIIdentity.Current.TIService();
	private string UserID;
	/// <summary>
	/// Read from the query string only on the first request, because OnLoad returns before reaching
	/// that read on postbacks; it is null when CreateDataObject runs on a postback.
	/// </summary>
	private string strMessID;
	#endregion Members

	#region Page processing

	//***************************************
	protected override void OnLoad(EventArgs e)
	{
		Master.Page.Title = PageUI.GetCaption(tiportal.MasterMenu_AdminAntiVirus);
		
		// Non-admins get the no-info message with the parameter panels and period hidden, and
		// return before base.OnLoad.
		if (!TI.IsAdmin2())
		{
			PageUI.PutNoInfo(lblNoInfo);
			pnlParamHeader.Visible = false;
			pnlParam.Visible = false;
			Period.Visible = false;
			return;
		}
		
		// On postbacks the setup below, the query-string handling and base.OnLoad are all skipped.
		if (IsPostBack) return;

		ApplyDate12Options(this);
		
		// Русификация
		lblParam.Text = tiportal.Form_ParamTitle;

		lblUserGroup.Text = tiportal.Form_GroupTitle + ":";
		lblUser.Text = tiportal.Rep_ClientText + ":";
				
		GroupUI.FillddList(ddlUserGroup, GroupUI.GetGroupList(false));

		if (ddlUserGroup.Items.Count == 0)
		{
			PageUI.SetInfo(lblNoInfo, tiportal.Form_ErrorNoUsers);
		}

        string strRepDate = Request.QueryString["RepDate"];
        // A report date in the query string also requires RepDateEnd, because that value is parsed
        // without a null check.
        if (strRepDate != null)
		{
			DateTime dStart = DateTime.Parse(strRepDate);
          
            Period.strDate1 = dStart.ToString("d");

            DateTime dStop = DateTime.Parse(Request.QueryString["RepDateEnd"]);
            // If the end date is before the start date, the end becomes start plus one day; for
            // example, start 10 and end 5 of the same month gives end 11.
            if (dStop < dStart)// если по умолчанию дата не задана или была задана неправильно
                dStop = dStart.AddDays(1);
            Period.strDate2 = dStop.ToString("d");
            
		    // UserID is only set in this branch, so without RepDate no client is preselected and
		    // the report is not shown automatically.
		    UserID = Request.QueryString["GUID"];
        }
        else
        {
            InitParams();
        }
	
		base.OnLoad(e);

		if (UserID != null)
		{
			// The report is shown only if the requested GUID is one of the client list's values;
			// an unknown GUID leaves the page without a report.
			if (ddlUser.Items.FindByValue(UserID) != null)
			{
				ddlUser.SelectedValue = UserID;
				ShowRep();
			}
		}

		strMessID = Request.QueryString["MessID"];
		// A non-empty MessID also shows the report, so a request with both a matching GUID and a
		// MessID runs ShowRep twice.
		if (!string.IsNullOrEmpty(strMessID))
			ShowRep();

	}

	protected override void DoProfileComponent()
	{
		// The group is restored first, so that ddlUser can be filled from that group's users
		// before the client index is restored against that list.
		ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);

		//ddlUser
		if (!IsPostBack && ddlUserGroup.Items.Count > 0)
		{
			GroupUI.FillddList(ddlUser, 
					GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
		}

		ProfileComponent(ddlUser, ddlUser.SelectedIndex);

		ProfileComponent(Period.tbDateStart, Period.strDate1);
		ProfileComponent(Period.tbDateEnd, Period.strDate2);
	}
	
	protected override void DoShowRep()
	{
		// Goes back to the first page and saves the profile before the rows-per-page value is read
		// from MainProfile and applied, so the new size is used for this bind.
		gvRepAV.PageIndex = 0;
		SaveProfile();
		gvRepAV.PageSize = MainProfile.RowsPerPage;
		ShowRep();
	}

	//***************************************
	private void ShowRep()
	{

        
		// DataBind on the page binds the grid, which makes the data source raise
		// ods_ObjectCreating and so builds a data object from the current selections.
		Validate();
		if (Page.IsValid)
		{
            Panel1.Visible = true;
            gvRepAV.Visible = true;

            DataBind();
           
		}


		else
			gvRepAV.Visible = false;
	}
	
	//***************************************
	protected void ReportingControl_ButtonsClicked(object sender, System.EventArgs e)
	{
        // Copies the grid's current sort, page, page count and caption, so that the reporting
        // control works on the same view the user sees.
        ReportingControl1.SortExpression = gvRepAV.SortExpression;
        ReportingControl1.SortDirection = gvRepAV.SortDirection.ToString();
        ReportingControl1.GridViewPageIndex = gvRepAV.PageIndex;
        ReportingControl1.GridViewPageCount = gvRepAV.PageCount;
        ReportingControl1.Caption = gvRepAV.Caption;
		ReportingControl1.FormName = FormName.Rep_AV;
	
		ReportingControl1.RequestingPage = this;
		ReportingControl1.StatisticsDataObject = CreateDataObject();
		
				
	}
	
		
	//***************************************
	protected AVDataObject CreateDataObject()
	{
		// The report-type value is converted through int, so BasicDataObject's TABLE is passed as
		// the BasicLogDataObject enum member with the same number.
		return new AVDataObject(this, gvRepAV, tiportal.MasterMenu_AdminAntiVirus, 
			(BasicLogDataObject.ReportType)(int)BasicDataObject.ReportType.TABLE,
			ddlUserGroup, ddlUser.SelectedValue, strMessID);
	
	}
	
	protected void ods_ObjectCreating(object sender, 
								ObjectDataSourceEventArgs e)
	{
		// Stored in the inherited dataObject field and handed to the data source as its instance,
		// so the data source does not create its own.
		dataObject = CreateDataObject();
		e.ObjectInstance = dataObject;
	}
	//***************************************
		
	protected void gvRepProxy_RowDataBound(object sender,
										   GridViewRowEventArgs e)
	{
		string[] Header;
		if (e.Row.RowType == DataControlRowType.Header)
		{
			// Nine captions, in the same order as cells 0 to 8 are filled below.
			string[] s = {	tiportal.Rep_TimeTitle, tiportal.AdminAddCash_ClientTitle, tiportal.Rep_EngineText,
							tiportal.Rep_ServiceText, tiportal.Form_RepTypeTitle, tiportal.Form_ViewText,
							tiportal.AdminMonitor_HeaderName, tiportal.Rep_ActionText, tiportal.Rep_SrcText};
			Header = s;
			
			PageUI.SetGWHeader(0, e, Header); 
			return;
		}

		if (e.Row.RowType != DataControlRowType.DataRow) return;


        string strTime = (string)DataBinder.Eval(e.Row.DataItem, "Time");
        // The Time column is a string. A value parsed without an offset has unspecified kind, so
        // ToLocalTime treats it as UTC before converting.
        DateTime t = DateTime.Parse(strTime);
        t = t.ToLocalTime();

        e.Row.Cells[0].Text = string.Format("<nobr>{0}</nobr>",
            t.ToShortDateString() + " " + t.ToShortTimeString());


        string disp = (string)DataBinder.Eval(e.Row.DataItem, "DisplayName");
        e.Row.Cells[1].Text = HttpUtility.HtmlEncode(disp);

        // The Engine, Service, VirType, VirSubType and Action columns hold integers as strings;
        // int.Parse throws if any of them is not numeric.
        e.Row.Cells[2].Text = AVUtil.AVEngineTypeAsString(
            (AVUtil.TAVEngineType)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "Engine"))
        );

        e.Row.Cells[3].Text = AVUtil.AVServiceTypeAsString(
            (TAVServiceType)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "Service"))
        );

        e.Row.Cells[4].Text = AVUtil.VirTypeAsString(
            (AVUtil.TAVVirType)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "VirType"))
        );

        e.Row.Cells[5].Text = AVUtil.VirSubTypeAsString(
            (AVUtil.TAVVirSubType)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "VirSubType"))
        );

        string vname = (string)DataBinder.Eval(e.Row.DataItem, "VirName");
        // A name over 40 characters keeps its full text in the tooltip and shows the first 38 plus
        // "..", so a 50-character name displays as 40 characters; the value is HTML-encoded after
        // cutting.
        if (vname.Length > 40)
            { e.Row.Cells[6].ToolTip = vname; vname = vname.Substring(0, 38) + ".."; }
        e.Row.Cells[6].Text = HttpUtility.HtmlEncode(vname);

        e.Row.Cells[7].Text = AVUtil.VirPerformActionAsString(
            (AVUtil.TAVPerformAction)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "Action"))
        );

        string vsrc = (string)DataBinder.Eval(e.Row.DataItem, "Src");
        if (vsrc.Length > 40)
        { e.Row.Cells[8].ToolTip = vsrc; vsrc = vsrc.Substring(0, 38) + ".."; }
        e.Row.Cells[8].Text = HttpUtility.HtmlEncode(vsrc); 

		
	}

	//***************************************
	// Выбор Группы клиентов
	public void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
	{
		// The client list is refilled for the new group and the grid is hidden, so a report for
		// the old group's client stays out of view.
		GroupUI.FillddList(ddlUser, 
					GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
	
		gvRepAV.Visible = false;
	}
#endregion Page processing
}
