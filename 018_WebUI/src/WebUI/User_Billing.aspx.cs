/*
 * Shows the current user's billing report for a chosen period in a paged, sortable grid. OnLoad
 * sets UserID and passes the page's controls to the base class. Both the object data source and
 * the reporting buttons build a new BillingData from that ID, the flags list and the period. While
 * rows bind, the header row fetches the user's currency once, and each data row is then formatted
 * with it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ZedGraph.Web;
using ZedGraph;
using TriadFlow.DBConvertion;
using TriadFlow.DBConvertion.MappingTables;
using GalleTia.Portal.Conf;
using GalleTia.Portal.Classes;
using GalleTia.Portal.UI.Controls;
using TriadFlow.TriFlowProfileAccess;
using TrafInsp;
using TIDataObjects;

public partial class User_Billing : TIPortal.BillUI
{
    #region USER_FIELD
    /// <summary>
    /// Taken from the current identity's permissions and upper-cased in OnLoad. It must be set
    /// before the grid binds, since the data object and the currency lookup both use it.
    /// </summary>
    private string UserID;
    /// <summary>
    /// Set when the header row binds. Data rows bind after the header, so they read this value.
    /// </summary>
    private string UserCurr;
    private TrafInsp.IPermissions Perm = TrafInsp.TIIdentity.Current.Permissions();
    #endregion

   #region C_TOR
    public override bool TIUserPages()
    {
        return true;
    }
    #endregion

    protected override void OnLoad(EventArgs e)
    {
        UserID = Perm.TIUserGUID().ToUpper();

        InitControls(global::Resources.tiportal.MasterMenu_UserBilling,
            lblNoInfo, ddlFlags, null, null,
            Period.Start, Period.End,
            gvRepBilling, pBillingRep, null, divCntx
            , TIUserPages());

        if (!IsPostBack)
        {
            FillElements(this);
            base.OnLoad(e);
        }
    }

    #region REPORTING_BUTTONS
    /// <summary>
    /// Copies the grid's current sort and paging state into the reporting control, then gives it a
    /// newly built data object, so the report matches the grid as shown.
    /// </summary>
    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
    {
        ReportingControl1.SortExpression = gvRepBilling.SortExpression;
        ReportingControl1.SortDirection = gvRepBilling.SortDirection.ToString();
        ReportingControl1.GridViewPageIndex = gvRepBilling.PageIndex;
        ReportingControl1.GridViewPageCount = gvRepBilling.PageCount;
        ReportingControl1.FormName = FormName.UserBillingStatistics;
        ReportingControl1.RequestingPage = this;
        dataObject = CreateDataObject();
        ReportingControl1.Caption = TIPortal.PageUI.GetLogCaption(TIPortal.PageUI.GetPeriod(Resources.tiportal.MasterMenu_AdminEvents, Period.Start, Period.End), dataObject.converter.f_extdb);
        ReportingControl1.StatisticsDataObject = dataObject;

        ReportingControl1.Headers = this.strHeaderArr;
    }
    #endregion

    protected BillingData CreateDataObject()
    {
        return new BillingData(this, gvRepBilling, global::Resources.tiportal.MasterMenu_AdminEvents, BasicLogDataObject.ReportType.ubilling,
            ddlFlags, null, UserID,
            Period.Start, Period.End, ReportingControl1.GridCaption);
    }
    protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
    {
        dataObject = CreateDataObject();
        e.ObjectInstance = dataObject;
    }

    #region GRIDVIEW_ROWS
    protected void gvRepBilling_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            base.ProcessHeader(e);

            // The lookup asks only for "Currency", so element 0 of the result is that value.
            UserCurr = TIPortal.ClientUI.GetDBTariffAttr(UserID, new string[] { "Currency" })[0];
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            base.ProcessRow(e, UserCurr);
        }
    }
    #endregion
}
