/*
 * Admin network statistics page built on the NetStatUI base class, which receives the page's
 * controls through InitControls. On first load OnLoad fills the group list and the page's values
 * through FillElements. The report type and group decide what FillDdList2 puts in the object list:
 * users, switches or interfaces. ShowRep validates, then either binds the table with columns
 * chosen by the packets and extended-info boxes, or calls GetGraphData. CreateDataObject turns the
 * filter controls into a NetStatData query, and ReportingControl_ButtonsClicked packs the same
 * state into parameters and headers for ReportingControl1.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using GalleTia.Portal.Infrastructure;
using TIPortal;
using BasePages;
using ZedGraph;
using ZedGraph.Web;
using eWorld.UI;
using TrafInsp;
using AjaxControlToolkit;

public partial class Admin_NetStat : TIPortal.NetStatUI, System.Web.SessionState.IRequiresSessionState
{   
    protected override void OnLoad(EventArgs e)
    {
        // Every control the base works with is handed over in one call, before FillElements and
        // base.OnLoad run later in this method.
        base.InitControls(Resources.tiportal.MasterMenu_AdminNetStat, cbScale, ddListSort, ddListTypeRep, ddlCurrPageG, ddlUnit, Tabs1,
            gsView, hfPages, hfCurrPage, hfMax, hfMaxSort, hfMaxGraf, hfd1, hfd2, hfScale, ccCSG, ccCSD, cbPackets, cbExtInfo,
            Period.Start, Period.End, divNavBarG, btnStartG, btnPrevG, btnNextG, btnEndG, lblCap1G, lblCap2G, ddlTypeRep,
            divCntx, lblNoInfo, hfBaseSort, gv, TIUserPages());

        if (!IsPostBack)
        {
            lblUserGroup.Text = Resources.tiportal.Form_GroupTitle + ":";
            GroupUI.FillddList(ddlUserGroup, GroupUI.GetGroupList(false));
            // An empty group list is reported as an error, but loading continues.
            if (ddlUserGroup.Items.Count == 0)
                output.Error(Resources.tiportal.Form_ErrorNoUsers);
            lblTypeRepTitle.Text = Resources.tiportal.Form_RepTypeTitle + ":";
            lblList2Title.Text = Resources.tiportal.Rep_ObjectText + ":";
            // ограничиваем тип отчета для АДМ
            if (TIIdentity.Current.PermLevel != APIPermLevel.APP_ERR_OK)
            {
                // Any permission level other than APP_ERR_OK locks the report-type list at its
                // current selection.
                ddListTypeRep.Enabled = false;
            }

            // заполняем все элементы пользовательскими значениями            
            base.FillElements(this);
        }

        // The base load runs last, after the controls are registered and, on first load, filled.
        base.OnLoad(e);
    }

    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
    {
        // Set only when the period changed; the caption is then rebuilt from the data object
        // further down.
        bool bCalcMax = false;
        NetStattisticsParams p = new NetStattisticsParams();
        p.ddlUnit = ddlUnit.SelectedIndex;
        p.IsUserRep = TIUserPages();
        p.FormName = FormName.AdminNetStatistics;
        p.cbExtInfo = cbExtInfo.Checked;
        p.cbLocIP = cbExtInfo.Checked;
        p.cbPackets = cbPackets.Checked;
        p.ddListTypeRep = ddListTypeRep.SelectedIndex;
        // Stored as the raw index; CreateDataObject casts the same index to SortTypeRT, so the
        // list order has to follow that enum.
        p.ddListSort = (int)ddListSort.SelectedIndex;
        // сохраняем состояние объектов страницы
        ReportingControl1.SortExpression = gv.SortExpression;
        // Grid sort and paging state go to ReportingControl1 so it can reproduce the grid as
        // currently shown.
        ReportingControl1.SortDirection = gv.SortDirection.ToString();
        ReportingControl1.FormName = FormName.AdminNetStatistics;
        ReportingControl1.RequestingPage = this;
        // создаем объект данных 
        dataObject = CreateDataObject();
        ReportingControl1.StatisticsDataObject = dataObject;
        // максимум по трафику 
        if (bChangePeriod)
        {
            // When the period changed, the table is fetched sorted by Rx before SetMax is called;
            // ulfactor and ulMaxSort are read only after that call.
            dtData = ((TIDataObjects.NetStatData)dataObject).GetDataTable(TIDataObjects.NetStatData.SortTypeRT.Rx);
            bCalcMax = true;
        }

        SetMax();
        p.ulfactor = ulfactor;
        p.ulMaxSort = ulMaxSort;
        // More than one day counts as a period: exactly 24 hours gives TotalDays 1 and false, 36
        // hours gives 1.5 and true.
        if ((Period.End - Period.Start).TotalDays > 1)
            p.IsPeriod = true;
        else
            p.IsPeriod = false;
        ReportingControl1.NetStatisticsParams = p;
        ReportingControl1.GridViewPageIndex = gv.PageIndex;
        ReportingControl1.GridViewPageCount = gv.PageCount;
        ReportingControl1.Caption = ReportingControl1.GridCaption.Text;
        // в этой ситуации меняется заголовок отчета данными по макс. трафику
        if (bCalcMax)
        {
            // The data object's caption has a format slot for the unit: strUnit "MB" fills it with
            // ", MB", an empty unit leaves it blank.
            ReportingControl1.Caption =
                string.Format(((TIDataObjects.NetStatData)dataObject).GetCaption(), !string.IsNullOrEmpty(strUnit) ? ", " + strUnit : strUnit);

        }
        string[] hdr;
        // The packets and non-packets branches build the same arrays, so the headers depend only
        // on cbExtInfo: 8 titles without extended info, 12 with local IP, route interface, MAC and
        // speed limit.
        if (!cbPackets.Checked && !cbExtInfo.Checked)
        {
            hdr = new string[] 
            {  Resources.tiportal.UserDefault_UserIDLogonIPTitle, Resources.tiportal.Rep_Host, 
                Resources.tiportal.Rep_Protocol, Resources.tiportal.Rep_RxTitle, Resources.tiportal.Rep_TxTitle,
                Resources.tiportal.Rep_AttrShortText, Resources.tiportal.Rep_ObjectText,Resources.tiportal.Rep_Period
            };
        }
        else if (!cbPackets.Checked && cbExtInfo.Checked)
        {
            hdr = new string[] 
            {  Resources.tiportal.UserDefault_UserIDLogonIPTitle, Resources.tiportal.Rep_Host, 
                Resources.tiportal.Rep_Protocol, Resources.tiportal.Rep_RxTitle, Resources.tiportal.Rep_TxTitle,
                Resources.tiportal.Rep_AttrShortText, Resources.tiportal.Rep_ObjectText,Resources.tiportal.Rep_LocIP,
                Resources.tiportal.Rep_Period,
                Resources.tiportal.Rep_Routeface,Resources.tiportal.Rep_LocMAC,Resources.tiportal.Rep_SpeedLimit + ", " + Resources.tiportal.kbit_sec
            };
        }
        else if (cbPackets.Checked && !cbExtInfo.Checked)
        {
            hdr = new string[] 
            {  Resources.tiportal.UserDefault_UserIDLogonIPTitle, Resources.tiportal.Rep_Host, 
                Resources.tiportal.Rep_Protocol, Resources.tiportal.Rep_RxTitle, Resources.tiportal.Rep_TxTitle,
                Resources.tiportal.Rep_AttrShortText, Resources.tiportal.Rep_ObjectText, Resources.tiportal.Rep_Period
            };
        }
        else
        {
            hdr = new string[] 
            {  Resources.tiportal.UserDefault_UserIDLogonIPTitle, Resources.tiportal.Rep_Host, 
                Resources.tiportal.Rep_Protocol, Resources.tiportal.Rep_RxTitle, Resources.tiportal.Rep_TxTitle,
                Resources.tiportal.Rep_AttrShortText, Resources.tiportal.Rep_ObjectText,Resources.tiportal.Rep_LocIP,
                Resources.tiportal.Rep_Period,
                Resources.tiportal.Rep_Routeface,Resources.tiportal.Rep_LocMAC,Resources.tiportal.Rep_SpeedLimit + ", " + Resources.tiportal.kbit_sec
            };
        }
        ReportingControl1.Headers = hdr;
    }

    protected override void InitParams()
    {
        // True when the old type was 1 or 2 (switch or interface lists); types 0 and 3 both list
        // users, so moving from them to 0 needs no refill.
        bool repTypeToChange = (ddListTypeRep.SelectedIndex != 0 && ddListTypeRep.SelectedIndex != 3);
        ddListTypeRep.SelectedIndex = 0;
        // The group is reset before FillDdList2 because that method reads
        // ddlUserGroup.SelectedValue to pick the users.
        if (ddlUserGroup.Items.Count > 0)
            ddlUserGroup.SelectedIndex = 0;

        if (repTypeToChange)
            FillDdList2();

        if (ddList2.Items.Count > 0)
            ddList2.SelectedIndex = 0;
        // Clearing both boxes returns the table to its narrowest column set.
        cbPackets.Checked = false;
        cbExtInfo.Checked = false;
    }

    protected override void DoProfileComponent()
    {
        base.DoProfileComponent();

        // Type and group are profiled before ddList2 is filled, so on first load its items match
        // them before its own index is profiled; on postbacks it keeps its current items.
        base.ProfileComponent(ddListTypeRep, ddListTypeRep.SelectedIndex);
        base.ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
        if(!IsPostBack)
            FillDdList2();
        base.ProfileComponent(ddList2, ddList2.SelectedIndex);
        base.ProfileComponent(cbPackets, cbPackets.Checked);
        base.ProfileComponent(cbExtInfo, cbExtInfo.Checked);
    }

    protected override TIDataObjects.NetStatData CreateDataObject()
    {
        base.CreateDataObject();

        // cbExtInfo sets both the ExtInfo report type and the extended flag; the sort index is
        // cast straight to SortTypeRT; port, protocol and host text go in unparsed.
        return new TIDataObjects.NetStatData(this, gv, Resources.tiportal.MasterMenu_AdminNetStat,
            cbExtInfo.Checked ? TIDataObjects.BasicLogDataObject.ReportType.ExtInfo : TIDataObjects.BasicLogDataObject.ReportType.Common,
            cbExtInfo.Checked, cbPackets.Checked, IsBaseSort, (TIDataObjects.NetStatData.SortTypeRT)ddListSort.SelectedIndex,
            ddlProto, ntbLocPort.Text, ntbPeerPort.Text, ntbProto.Text, tbHost.Text, ddListTypeRep, ddlUserGroup, ddList2,
            Period.Start, Period.End, ReportingControl1.GridCaption);
    }

    protected override void ShowRep()
    {
        // Validated explicitly; if any validator fails nothing is shown and bFirstQuery is left as
        // it was.
        Page.Validate();

        if (Page.IsValid)
        {
            base.ShowRep();

            //  говорим всему что может не сработать, что все типа хоккей :)
            divData.Visible = true;

            // Only the value "svTable" binds the grid; any other value produces the graph.
            if (gsView.Value == "svTable")
            {
                // Indexes 1 and 2 are the report types for which FillDdList2 lists switches and
                // interfaces instead of users.
                bool bNoUnits = ddListTypeRep.SelectedIndex == 1 || ddListTypeRep.SelectedIndex == 2;

                // Each new table starts on page one with base sorting, and hfBaseSort keeps that
                // for later postbacks.
                IsBaseSort = true;
                gv.PageIndex = 0;
                // Columns 5 and 7 follow the packets box and column 10 the extended-info box;
                // these indexes must match the column order in the grid markup.
                gv.Columns[5].Visible = cbPackets.Checked ? true : false;
                gv.Columns[7].Visible = cbPackets.Checked ? true : false;
                gv.Columns[10].Visible = cbExtInfo.Checked ? true : false;
                // Если выбраТы отчеты по времени и по скорости. ex Не выбрана единица
                // скрываем колонку максимального трафика и скорости -- слишком большое число
                gv.Columns[12].Visible = cbExtInfo.Checked && !bNoUnits ? true : false;
                gv.Columns[13].Visible = cbExtInfo.Checked && !bNoUnits ? true : false;
                gv.Columns[14].Visible = cbExtInfo.Checked && !bNoUnits ? true : false;
                this.DataBind();
                // The caption's format slot is filled after DataBind, e.g. strUnit "KB" gives ",
                // KB" and an empty unit gives nothing.
                ReportingControl1.GridCaption.Text = string.Format(ReportingControl1.GridCaption.Text,
                    !string.IsNullOrEmpty(strUnit) ? ", " + strUnit : strUnit);
                hfBaseSort.Value = "1";

            }
            else
            {
                GetGraphData();
            }
            // Cleared after any report that passed validation, table or graph.
            bFirstQuery = false;
        }
    }

    protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        string[] hdr;
        uint iLimitRx, iLimitTx;// макс. скорость
        if (e.Row.RowType == DataControlRowType.Header)
        {// создаем сложные заголовки таблицы
            // This header set has 14 titles, including the Rx and Tx packet titles that the export
            // headers lack; ProcessHeader applies them to the header row.
            hdr = new string[] 
            {  Resources.tiportal.UserDefault_UserIDLogonIPTitle, Resources.tiportal.Rep_Host, 
                Resources.tiportal.Rep_Protocol, Resources.tiportal.Rep_RxTitle,Resources.tiportal.AdminMonitor_HeaderRxPackets, 
                Resources.tiportal.Rep_TxTitle,Resources.tiportal.AdminMonitor_HeaderTxPackets, 
                Resources.tiportal.Rep_AttrShortText, Resources.tiportal.Rep_ObjectText,Resources.tiportal.Rep_LocIP,
                Resources.tiportal.Rep_Period,
                Resources.tiportal.Rep_Routeface,Resources.tiportal.Rep_LocMAC,Resources.tiportal.Rep_SpeedLimit + ", " + Resources.tiportal.kbit_sec
            };            
            ProcessHeader(e, hdr);
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // обрабатываем строки таблицы - запоняем ячейки и применяем стиль ...
            ProcessRow(e);
            // уточняем скорость - только для расш. отчета
            if (cbExtInfo.Checked)
            {                
                // TryParse also leaves 0 for a missing or non-numeric limit, so such a value
                // counts as no limit.
                iLimitRx = 0;
                iLimitTx = 0;
                uint.TryParse((string)DataBinder.Eval(e.Row.DataItem, "SpeedLimitRx"), out iLimitRx);
                uint.TryParse((string)DataBinder.Eval(e.Row.DataItem, "SpeedLimitTx"), out iLimitTx);
                // устанавливаем IP для расш. отчета - вычисляем его так, что бы числовой IP непотерялся ... )
                e.Row.Cells[10].Text = TIPortal.SQLite.GetIpStringFromInt(int.Parse((string)DataBinder.Eval(e.Row.DataItem, "LocIP")));
                // Written only when either direction has a limit, e.g. Rx 512 and Tx 0 give
                // "512/0"; with both 0 the cell keeps its bound text.
                if (iLimitRx > 0 || iLimitTx > 0)
                    e.Row.Cells[14].Text = iLimitRx.ToString() + "/" + iLimitTx.ToString();
            }            
        }
    }

    /// <summary>
    /// With one item, or several and a non-first one selected, returns "Client: name" for type 0
    /// and "Account: name" otherwise; with the first of several selected it names the group; an
    /// empty list returns "".
    /// </summary>
    private string GetObjectName()
    {
        string deviceName = "";
        if (ddList2.Items.Count > 0)
        {
            if (ddList2.Items.Count == 1 || (ddList2.Items.Count > 1 && ddList2.SelectedIndex > 0))
            {
                if (ddListTypeRep.SelectedIndex == 0)
                    deviceName += Resources.tiportal.Rep_ClientText;
                else
                    deviceName += Resources.tiportal.Form_AccountTitle;
                deviceName += ": " + ddList2.SelectedItem.Text;
            }
            else
            {
                if (ddListTypeRep.SelectedIndex == 0)
                {
                    // For type 0 with no group selected, the result stays empty.
                    if (ddlUserGroup.SelectedIndex != -1)
                        deviceName = Resources.tiportal.Form_GroupTitle + ": " + ddlUserGroup.SelectedItem.Text;
                }
                else
                    deviceName = Resources.tiportal.Form_GroupTitle + ": " + ddListTypeRep.SelectedItem.Text;
            }
        }
        return deviceName;
    }

    protected void SetExtCount(APIListType ExtCountType)
    {
        // Fills ddList2 with the list that GroupUI returns for the given type.
        CommonUtil.CopyItems(ddList2.Items, GroupUI.GetExtCountList(ExtCountType));
    }

    protected void FillDdList2()
    {
        // Types 0 and 3 list the selected group's users and show the group row; 1 and 2 hide it
        // and list switches or interfaces; any other index changes nothing.
        if (ddListTypeRep.SelectedIndex == 0 || ddListTypeRep.SelectedIndex == 3)
        {
            TPR2Group.Visible = true;
            GroupUI.FillddList(ddList2, GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
            // An empty group value gets an extra unknown-user entry added to the list.
            if (ddlUserGroup.SelectedValue == "")
                PageUI.AddUnknownUser(ddList2.Items);
        }
        else if (ddListTypeRep.SelectedIndex == 1)
        {
            TPR2Group.Visible = false;
            SetExtCount(APIListType.ALL_SW);
        }
        else if (ddListTypeRep.SelectedIndex == 2)
        {
            TPR2Group.Visible = false;
            SetExtCount(APIListType.ALL_IFACES);
        }
    }

    protected void ddlTypeRep_Index_Changed(object sender, EventArgs e)
    {
        // Old items and results are dropped so nothing shown still refers to the previous report
        // type.
        ddList2.Items.Clear();
        divData.Visible = false;
        FillDdList2();
    }

    protected void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The results are hidden because they belong to the previous group's user list.
        divData.Visible = false;
        FillDdList2();
    }
}
