/*
 * An admin-only page that lists antivirus log records for a chosen user group, user and period in
 * a paged grid. OnLoad checks admin rights and fills the group list. It also reads optional
 * query-string values (report dates, user GUID, message id) and can show the report at once.
 * DoProfileComponent restores the group and user selections. The grid's ObjectDataSource gets its
 * object from CreateDataObject, so each DataBind loads rows for the current dropdowns, period and
 * message id. Row binding turns numeric codes into text, and the reporting-control handler passes
 * the same settings on for export.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Security.AccessControl;

using TIPortal;
using TIDataObjects;
using TrafInsp;

using AjaxControlToolkit;

public partial class Admin_AV : BasePages.BasePage
{
	private ITrafInspAdmin Serv = TIIdentity.Current.TIService();
	private string UserID;
	/// <summary>
	/// Read on every load by an admin, postbacks included, so CreateDataObject always sees the
	/// message id from the URL.
	/// </summary>
	private string strMessID = null;

	/// <summary>
	/// Nine export headers, in the same order as cells 0 to 8 filled in gvRepProxy_RowDataBound:
	/// time, client, engine, service, type, subtype, name, action, source.
	/// </summary>
	private string[] _headers = 
    {
        Resources.tiportal.Rep_TimeTitle,
        Resources.tiportal.AdminAddCash_ClientTitle,
        Resources.tiportal.Rep_EngineText,
        Resources.tiportal.Rep_ServiceText,
        Resources.tiportal.Form_RepTypeTitle,
        Resources.tiportal.Form_ViewText,
        Resources.tiportal.AdminMonitor_HeaderName,
        Resources.tiportal.Rep_ActionText,
        Resources.tiportal.Rep_SrcText
    };

	protected override void OnLoad(EventArgs e)
	{
		Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminAntiVirus);
		// Non-admins get only the no-info label and return before base.OnLoad, so no profile or
		// grid work runs for them.
		if (!TI.IsAdmin2())
		{
			divCntx.Visible = false;
			PageUI.PutNoInfo(lblNoInfo);
			return;
		}
		strMessID = Request.QueryString["MessID"];
		if (Page.IsPostBack)
			return;

		lblParam.Text = Resources.tiportal.Form_ParamTitle;
        lblUserGroup.Text = Resources.tiportal.Form_GroupTitle + ":";
        lblUser.Text = Resources.tiportal.Rep_ClientText + ":";

        GroupUI.FillddList(ddlUserGroup, GroupUI.GetGroupList(false));
		// An empty group list shows an error, but the load goes on with empty dropdowns.
		if (ddlUserGroup.Items.Count==0)
        {
            output.Error(Resources.tiportal.Form_ErrorNoUsers);
		}

        string strDate = Request.QueryString["RepDate"];
		// When RepDate is given, RepDateEnd must be given too, since DateTime.Parse throws on a
		// missing value.
		if(strDate!=null)
		{
			DateTime repDate = DateTime.Parse(strDate);
			Period.Start= repDate;

			DateTime repDateEnd= DateTime.Parse(Request.QueryString["RepDateEnd"]);
			// An end earlier than the start is replaced by start plus one day, so the period is
			// never reversed.
			if (repDateEnd<repDate)
				repDateEnd=repDate.AddDays(1);
			Period.End= repDateEnd;

			// The user GUID is read only together with a report date.
			UserID = Request.QueryString["GUID"];
		}

		base.OnLoad(e);

		// ddlUser is filled only in DoProfileComponent and the group change handler, so the GUID
		// is looked up after base.OnLoad. A GUID that is not in the list is ignored.
		if (UserID!=null && ddlUser.Items.FindByValue(UserID)!=null)
		{
			ddlUser.SelectedValue = UserID;
			ShowRep();
		}
        // A message id also shows the report, so with both a matching GUID and a message id,
        // ShowRep runs twice.
        if (!string.IsNullOrEmpty(strMessID))
        {
            ShowRep();
        }
	}
	
    /// <summary>
    /// The group selection is restored first, because on the first load the user list is built from
    /// the selected group before the user selection is restored.
    /// </summary>
    protected override void DoProfileComponent()
	{
        ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
        if (!Page.IsPostBack && ddlUserGroup.Items.Count > 0)
            GroupUI.FillddList(ddlUser, GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
        ProfileComponent(ddlUser, ddlUser.SelectedIndex);
     }

    /// <summary>
    /// Returns to the first page, saves the profile, and takes the page size from the saved
    /// rows-per-page value before binding.
    /// </summary>
    protected override void DoShowRep()
	{
		gvRepAV.PageIndex = 0;
		SaveProfile();
		gvRepAV.PageSize = this.MainProfile.RowsPerPage;
		ShowRep();
	}

    /// <summary>
    /// Page.DataBind rebinds the grid, which makes its data source call ods_ObjectCreating for a
    /// fresh data object. If validation fails, the old results are hidden.
    /// </summary>
    private void ShowRep()
    {
        this.Validate();
        if (this.Page.IsValid)
        {
            pnlData.Visible = true;
            this.DataBind();
        }
        else
            pnlData.Visible = false;
    }

    /// <summary>
    /// Copies the grid's sort, page and count state into the reporting control, along with a fresh
    /// data object built from the same selections, so the export matches the screen.
    /// </summary>
    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
	{
		ReportingControl1.SortExpression = gvRepAV.SortExpression;
		ReportingControl1.SortDirection = gvRepAV.SortDirection.ToString();
		ReportingControl1.GridViewPageIndex = gvRepAV.PageIndex;
		ReportingControl1.GridViewPageCount = gvRepAV.PageCount;
		ReportingControl1.FormName = FormName.AntiVirusStatistics;
		ReportingControl1.RequestingPage = (BasePages. BasePage) this;

		dataObject = CreateDataObject();
		ReportingControl1.Caption = PageUI.GetLogCaption(PageUI.GetPeriod(Resources.tiportal.MasterMenu_AdminAntiVirus, Period.Start, Period.End), dataObject.converter.f_extdb);
		ReportingControl1.StatisticsDataObject = dataObject;
		ReportingControl1.Headers =_headers;
	}


	/// <summary>
	/// Takes a snapshot of the current group dropdown, selected user, message id and period. The
	/// result depends on when it is called.
	/// </summary>
	protected TIDataObjects.AVDataObject CreateDataObject()
	{
		return new TIDataObjects.AVDataObject
			(
			    (BasePages.BasePage)this
			    , gvRepAV
			    , Resources.tiportal.MasterMenu_AdminAntiVirus
			    , TIDataObjects.BasicLogDataObject.ReportType.All
			    , ddlUserGroup
			    , ddlUser.SelectedValue
			    , strMessID
			    , Period.Start
			    , Period.End
			    , ReportingControl1.GridCaption

			);
        	}


	protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
	{
		dataObject = CreateDataObject();
		e.ObjectInstance = dataObject;
	}

    /// <summary>
    /// Time is parsed, converted to local time and wrapped in nobr to keep the date and time on one
    /// line. The code columns must hold numeric text, or int.Parse throws. A name or source longer
    /// than 40 characters is cut to 38 plus "..", with the full text as a tooltip. For example, a
    /// 50-character name shows as 40 characters.
    /// </summary>
    protected void gvRepProxy_RowDataBound(object sender, GridViewRowEventArgs e)
	{
		if (e.Row.RowType == DataControlRowType.DataRow)
		{
			string strTime = (string) DataBinder.Eval(e.Row.DataItem, "Time");
			DateTime dt = DateTime.Parse(strTime);
			dt = dt.ToLocalTime();
			e.Row.Cells[0].Text = string.Format("<nobr>{0}</nobr>",(dt.ToShortDateString() + " " + dt.ToShortTimeString()));
			string strUserName = (string) DataBinder.Eval(e.Row.DataItem, "DisplayName");
			e.Row.Cells[1].Text = Server.HtmlEncode(strUserName);
			e.Row.Cells[2].Text = AVUtil.AVEngineTypeAsString((AVUtil.TAVEngineType)(int.Parse((string) DataBinder.Eval(e.Row.DataItem, "Engine"))));
            e.Row.Cells[3].Text = AVUtil.AVServiceTypeAsString((TrafInsp.TAVServiceType)(int.Parse((string)DataBinder.Eval(e.Row.DataItem, "Service"))));
            e.Row.Cells[4].Text = AVUtil.VirTypeAsString((AVUtil.TAVVirType)(int.Parse((string)DataBinder.Eval(e.Row.DataItem, "VirType"))));
            e.Row.Cells[5].Text = AVUtil.VirSubTypeAsString((AVUtil.TAVVirSubType)(int.Parse((string)DataBinder.Eval(e.Row.DataItem, "VirSubType"))));
			string name = (string) DataBinder.Eval(e.Row.DataItem, "VirName");
			if (name.Length>40)
			{
				e.Row.Cells[6].ToolTip = name;
				name = name.Substring(0,38)+"..";
			}

			e.Row.Cells[6].Text = Server.HtmlEncode(name);
            e.Row.Cells[7].Text = AVUtil.VirPerformActionAsString((AVUtil.TAVPerformAction)(int.Parse((string)DataBinder.Eval(e.Row.DataItem, "Action"))));

			string src = (string) DataBinder.Eval(e.Row.DataItem, "Src");

			if (src.Length >40)
			{
				e.Row.Cells[8].ToolTip = src;
				src = src.Substring(0,38)+"..";
			}
			e.Row.Cells[8].Text = Server.HtmlEncode(src);
		}
	}

    /// <summary>
    /// Refills the users for the new group and hides results that belonged to the old selection.
    /// </summary>
    public void ddlUserGroup_SelectedIndexChanged(Object sender, EventArgs e)
    {
        GroupUI.FillddList(ddlUser, GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
        pnlData.Visible = false;
    }

}
