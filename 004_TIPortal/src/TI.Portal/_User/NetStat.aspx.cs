/*
 * Shows network statistics for the signed-in user, built on the shared NetStatUI0 base page. On
 * every request, OnLoad hands this page's controls to the base InitControls with TIUserPages true.
 * Only on the first request does it fill the elements and call base.OnLoad. CreateDataObject
 * limits each query to the current user by putting the user's GUID as the single item of a new
 * drop-down list. ShowRep validates the period before drawing a table or a graph, and the
 * reporting handler copies grid state and limits into the report control.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Resources;
using TIPortal;
using TrafInsp;
using System.Web.SessionState;

public partial class UserNetStat: NetStatUI0, IRequiresSessionState
{
    /// <summary>
    /// Set at the start of OnLoad; CreateDataObject reads it, so it must not run earlier.
    /// </summary>
    string UserID;
    IPermissions Perm = (IPermissions)TIIdentity.Current.Permissions();


    /// <summary>
    /// Always true, marking this as a user page for InitControls and for the report parameters.
    /// </summary>
    public override bool TIUserPages() { return true; }

    protected override void OnLoad(EventArgs e)
    {
        // Assigned before base initialisation, so any data object built later already has the user
        // ID.
        UserID = Perm.TIUserGUID().ToUpper();

        base.InitControls(Resources.tiportal.MasterMenu_UserNetStat,
            cbScale
            , this.ddListSort
            , null
            , this.ddlCurrPageG
            , this.ddlUnit
            , this.Tabs1
            , this.gsView
            , this.hfPages
            , this.hfCurrPage
            , this.hfMax
            , this.hfMaxSort
            , this.hfMaxGraf
            , this.hfd1
            , this.hfd2
            , this.hfScale
            , this.ccCSG
            , this.ccCSD
            , Period.tbDateStart
            , Period.tbDateEnd
            , this.divNavBarG
            , this.btnStartG
            , this.btnPrevG
            , this.btnNextG
            , this.btnEndG
            , this.lblCap1G
            , this.lblCap2G
            , this.ddlTypeRep
			, this.divCntx
            , this.lblNoInfo
            , this.hfBaseSort
            , this.gv
                , TIUserPages()
            );
        // base.OnLoad raises the page Load event, so on postbacks that event is not raised from
        // here.
        if (!IsPostBack)
        {
            FillElements(this);
            base.OnLoad(e);
        }

    }
    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
    {
		// Данные для отчета
       	NetStattisticsParams nsp = new NetStattisticsParams();
		// Copies the selected indices of the unit and sort lists into the report parameters.
		nsp.ddlUnit = ddlUnit.SelectedIndex;
        nsp.IsUserRep = TIUserPages();
        nsp.FormName = FormName.UserNetStatistics;
        nsp.ddListSort = ddListSort.SelectedIndex;
       
        // данные для отчета
        ReportingControl1.SortExpression = gv.SortExpression;
        ReportingControl1.SortDirection = gv.SortDirection.ToString();
        ReportingControl1.GridViewPageIndex = gv.PageIndex;
        ReportingControl1.GridViewPageCount = gv.PageCount;
        ReportingControl1.Caption = gv.Caption;
        // Builds a fresh data object from the current filter controls, so the report matches what
        // the page would query.
        ReportingControl1.StatisticsDataObject = (TIDataObjects.TIBasicDataObject)CreateDataObject();

        // SetMax runs first, so nsp receives ulfactor and ulMaxSort as they stand after that call.
        SetMax();
        nsp.ulfactor = ulfactor;
        nsp.ulMaxSort = ulMaxSort;

        ReportingControl1.NetStatisticsParams = nsp;
        ReportingControl1.FormName = FormName.UserNetStatistics;
        ReportingControl1.RequestingPage = this;
    }

    protected override TIDataObjects.NetStatData CreateDataObject()
    {
        // This list is not on the page; its one item, the user's GUID, is the user filter for the
        // query.
        DropDownList ddl = new DropDownList();
        // The base object is built and its result is discarded.
        base.CreateDataObject();
        ddl.Items.Add(UserID);
        
        // The period strings are parsed with DateTime.Parse using the current culture, which
        // throws on text it cannot read.
        return new TIDataObjects.NetStatData(this
                , this.gv
                , Resources.tiportal.MasterMenu_UserNetStat
                , TIDataObjects.BasicLogDataObject.ReportType.User
                , false
                , false
				, IsBaseSort
                , (TIDataObjects.NetStatData.SortTypeRT)this.ddListSort.SelectedIndex
                    , ddlProto
                    , ntbLocPort.Text
                    , ntbPeerPort.Text
                    , ntbProto.Text
                    , tbHost.Text
                    , null
                    , null
                    , ddl
                    , DateTime.Parse(Period.strDate1)
                    , DateTime.Parse(Period.strDate2)
                    , null
                );

    }

    /// <summary>
    /// Reports are drawn only when page validation, including the date range check, passes.
    /// </summary>
    protected override void ShowRep()
    {
        // Проверяем корректность выбранного диапазона
        Page.Validate();
        if (Page.IsValid)
        {
			base.ShowRep();
            divData.Visible = true;
            // Table view resets to the first page and base sort, then binds. It fills the
            // caption's {0} with "" for an empty unit, or with ", MB" for unit "MB".
            if (gsView.Value == "svTable")
            {
                IsBaseSort = true;
                gv.PageIndex = 0;
                this.DataBind();
                gv.Caption = string.Format(gv.Caption, (String.IsNullOrEmpty(strUnit)) ? strUnit : ", " + strUnit);
                hfBaseSort.Value = "1";
            }
            else
            {
                GetGraphData();
            }
            // Cleared after the first valid display.
            bFirstQuery = false;
        }
    }
	/// <summary>
	/// Header rows get seven localized column titles through the base ProcessHeader; data rows go
	/// to the base ProcessRow.
	/// </summary>
	protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            string[] Summary = new String[] {
                    Resources.tiportal.UserDefault_UserIDLogonIPTitle,
                    Resources.tiportal.Rep_Host,
                    Resources.tiportal.Rep_Protocol,
                    Resources.tiportal.Rep_RxTitle,
                    Resources.tiportal.Rep_TxTitle,
                    Resources.tiportal.Rep_AttrShortText,
                    Resources.tiportal.Rep_Period
                };
            base.ProcessHeader(e, Summary);
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            base.ProcessRow(e);
        }
    }

}
