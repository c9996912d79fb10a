/*
 * Shows antivirus events for the group and user chosen on the page, bound to a grid through an
 * ObjectDataSource. OnLoad handles access, query-string parameters and the first load.
 * DoProfileComponent restores the controls and fills the user list. ShowRep validates the page and
 * calls DataBind. The data source then asks ods_ObjectCreating for its object, which
 * CreateDataObject builds from the current selections and strMessID. gvRepProxy_RowDataBound turns
 * the raw string fields of each record into readable cell text. The reporting control receives the
 * same data object and grid state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Страница просмотра аварийных ситуаций.
/// 
/// </summary>
public partial class Admin_AV : BasePages.BasePage
{
    /// <summary>
    /// Service interface taken from the current identity when the page object is constructed.
    /// </summary>
    private TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();

    /// <summary>
    /// Идентификатор выбраного пользователя.
    /// Если равно null, то по всем пользователям.
    /// 
    /// </summary>
    private string UserID;

    /// <summary>
    /// Идентификатор сообщения.
    /// </summary>
    private string strMessID;

    /// <summary>
    /// Устанавливает свойства визуальных компонентов.
    /// 
    /// </summary>
    /// <param name="e">параметры события</param>
    protected override void OnLoad(EventArgs e)
    {

        Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminAntiVirus);

        // если пользователь имеет админ права, рисуем все, иначе убираем.
        if (!TIPortal.TI.IsAdmin2())
        {
            TIPortal.PageUI.PutNoInfo(lblNoInfo);
            pnlParamHeader.Visible = false;
            pnlParam.Visible = false;
            Period.Visible = false;
        }
        else
        {
            // Read before the postback return, so strMessID is set on every request and
            // CreateDataObject can pass it to the data object on postbacks as well.
            strMessID = Request.QueryString["MessID"];
            if (IsPostBack)
                return;

            ApplyDate12Options(this);
            lblParam.Text = Resources.tiportal.Form_ParamTitle;
            lblUserGroup.Text = Resources.tiportal.Form_GroupTitle + ":";
            lblUser.Text = Resources.tiportal.Rep_ClientText + ":";

            TIPortal.GroupUI.FillddList(ddlUserGroup, TIPortal.GroupUI.GetGroupList(false));

            // An empty group list leaves nothing to select, so the page shows the no-users message
            // instead.
            if (ddlUserGroup.Items.Count == 0)
                TIPortal.PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_ErrorNoUsers);

            // метод вызывается из отчетности о сигнализациях
            string RepDate = Request.QueryString["RepDate"];
            // The alarm report opens this page with RepDate, RepDateEnd and GUID. Both dates go
            // through DateTime.Parse, so RepDateEnd must also be present and readable when RepDate
            // is.
            if (RepDate != null)
            {
                DateTime d1 = DateTime.Parse(RepDate);
                Period.strDate1 = d1.ToString("d");
                DateTime d2 = DateTime.Parse(Request.QueryString["RepDateEnd"]);
                // An end before the start is replaced by the start plus one day: RepDate 10.03
                // with RepDateEnd 09.03 gives the period 10.03–11.03.
                if (d2 < d1) d2 = d1.AddDays(1);
                Period.strDate2 = d2.ToString("d");

                UserID = Request.QueryString["GUID"];
            }
            else
                InitParams(); // устанавливаем параметры представления по умолчанию.

            // Runs after the period and UserID are set from the query string, so the base class
            // loads with those values.
            base.OnLoad(e);

            // FindByValue can only match once ddlUser has items. In this class they are filled
            // only in DoProfileComponent and the group change handler. An unknown GUID is skipped
            // silently and no report is shown.
            if (UserID != null && ddlUser.Items.FindByValue(UserID) != null)
            {
                ddlUser.SelectedValue = UserID;
                ShowRep();
            }

            // по ИД сообщения.
            strMessID = Request.QueryString["MessID"];
            if (!string.IsNullOrEmpty(strMessID))
                ShowRep();
        }
    }

    protected override void DoProfileComponent()
    {
        // The group is handled before the user list is filled from ddlUserGroup.SelectedValue, so
        // the users belong to the group that is actually selected.
        ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
        if (!IsPostBack)
        {
            if (ddlUserGroup.Items.Count > 0)
                TIPortal.GroupUI.FillddList(ddlUser,
                    TIPortal.GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
        }

        ProfileComponent(ddlUser, ddlUser.SelectedIndex);
        ProfileComponent(Period.tbDateStart, Period.strDate1);
        ProfileComponent(Period.tbDateEnd, Period.strDate2);
    }

    /// <summary>
    /// Формирует отображение отчетности.
    /// 
    /// </summary>
    protected override void DoShowRep()
    {
        // A new report starts on the first page. Then the profile is saved and the row count per
        // page is taken from it.
        gvRepAV.PageIndex = 0;
        SaveProfile();
        gvRepAV.PageSize = MainProfile.RowsPerPage;
        ShowRep();
    }

    private void ShowRep()
    {
        // Runs the page validators. An invalid period hides the grid instead of binding it.
        Validate();
        if (Page.IsValid == true)
        {
            Panel1.Visible = true;
            gvRepAV.Visible = true;
            DataBind();
        }
        else
            gvRepAV.Visible = false;
    }

    /// <summary>
    /// Событие изменения элемента "свернутого" списка групп.
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The user list is rebuilt for the new group, and the old grid is hidden because it
        // belongs to the previous selection.
        TIPortal.GroupUI.FillddList(ddlUser, TIPortal.GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
        gvRepAV.Visible = false;
    }

    /// <summary>
    /// Создает объект передачи информации по отчетности.
    /// 
    /// </summary>
    /// <returns></returns>
    protected TIDataObjects.AVDataObject CreateDataObject()
    {
        // The data object captures the grid, the group list, the selected user and the message id,
        // so each binding reflects the current state of the form.
        return new TIDataObjects.AVDataObject(this,
                gvRepAV,
                Resources.tiportal.MasterMenu_AdminAntiVirus,
                TIDataObjects.BasicLogDataObject.ReportType.patSimpleReport,
                ddlUserGroup,
                ddlUser.SelectedValue,
                strMessID);
    }

    protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
    {
        // Keeps the instance in the dataObject field and hands it to the ObjectDataSource, which
        // then uses it instead of building its own object.
        dataObject = CreateDataObject();
        e.ObjectInstance = this.dataObject;
    }

    protected void gvRepProxy_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            // The nine captions are applied from cell 0 and follow the order of the data cells
            // filled below.
            string[] strHeader = 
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
            TIPortal.PageUI.SetGWHeader(0, e, strHeader);
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string StrTimeOpen = (string)DataBinder.Eval(e.Row.DataItem, "Time");
            // Time arrives as a string. After conversion to local time it is shown as a short date
            // and time, wrapped in nobr so it does not wrap.
            DateTime TimePeriod = DateTime.Parse(StrTimeOpen);
            TimePeriod = TimePeriod.ToLocalTime();
            e.Row.Cells[0].Text = String.Format(
                                  "<nobr>{0}</nobr>",
                                  TimePeriod.ToShortDateString() + " " + TimePeriod.ToShortTimeString());

            string str = (string)DataBinder.Eval(e.Row.DataItem, "DisplayName");
            e.Row.Cells[1].Text = HttpUtility.HtmlEncode(str);

            // Engine, Service, VirType, VirSubType and Action arrive as numeric strings, are
            // parsed to int, and are cast to their enums before conversion to text. A non-numeric
            // value makes int.Parse throw.
            str = TIPortal.AVUtil.AVEngineTypeAsString((TIPortal.AVUtil.TAVEngineType)
                int.Parse((string)DataBinder.Eval(e.Row.DataItem, "Engine")));
            e.Row.Cells[2].Text = str;

            str = TIPortal.AVUtil.AVServiceTypeAsString((TrafInsp.TAVServiceType)
                int.Parse((string)DataBinder.Eval(e.Row.DataItem, "Service")));
            e.Row.Cells[3].Text = str;

            str = TIPortal.AVUtil.VirTypeAsString((TIPortal.AVUtil.TAVVirType)
                int.Parse((string)DataBinder.Eval(e.Row.DataItem, "VirType")));
            e.Row.Cells[4].Text = str;

            str = TIPortal.AVUtil.VirSubTypeAsString((TIPortal.AVUtil.TAVVirSubType)
                int.Parse((string)DataBinder.Eval(e.Row.DataItem, "VirSubType")));
            e.Row.Cells[5].Text = str;

            str = (string)DataBinder.Eval(e.Row.DataItem, "VirName");
            // Values over 40 characters keep the full text in the tooltip and show the first 38
            // plus "..": a 55-character name is displayed as exactly 40 characters. Encoding
            // happens after cutting.
            if (str.Length > 40)
            {
                e.Row.Cells[6].ToolTip = str;
                str = str.Substring(0, 38) + "..";
            }
            e.Row.Cells[6].Text = HttpUtility.HtmlEncode(str);

            str = TIPortal.AVUtil.VirPerformActionAsString((TIPortal.AVUtil.TAVPerformAction)
                int.Parse((string)DataBinder.Eval(e.Row.DataItem, "Action")));
            e.Row.Cells[7].Text = str;

            str = (string)DataBinder.Eval(e.Row.DataItem, "Src");
            if (str.Length > 40)
            {
                e.Row.Cells[8].ToolTip = str;
                str = str.Substring(0, 38) + "..";
            }
            e.Row.Cells[8].Text = HttpUtility.HtmlEncode(str);
        }
    }


    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
    {
       
        // Copies the grid's sort, page position, page count and caption to the reporting control,
        // together with a fresh data object built from the same selections. The control gets the
        // parameters the grid was bound with.
        ReportingControl1.SortExpression = gvRepAV.SortExpression;
        ReportingControl1.SortDirection = gvRepAV.SortDirection.ToString();
        ReportingControl1.GridViewPageIndex = gvRepAV.PageIndex;
        ReportingControl1.GridViewPageCount = gvRepAV.PageCount;
        ReportingControl1.Caption = gvRepAV.Caption;
        ReportingControl1.FormName = FormName.fnSaveAdminAVReport;
       
        ReportingControl1.RequestingPage = this;
        ReportingControl1.StatisticsDataObject = CreateDataObject();
        
    }
}
