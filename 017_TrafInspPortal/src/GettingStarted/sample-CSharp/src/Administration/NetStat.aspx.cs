/*
 * Builds the network statistics report for a chosen group, and for a client or account within it,
 * as a table or a graph, using the shared machinery of NetStatUI. The report-type list decides
 * what the second list holds, and the selections, checkboxes and filters go into a NetStatData
 * object. Selections are saved to and restored from the profile. The restore order matters because
 * the second list's items depend on the type and group chosen. In the grid, extra columns appear
 * according to the checkboxes, and the export control gets a snapshot of the parameters on every
 * button click.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using TIDataObjects;
using TrafInsp;
using TIPortal;
using Resources;


public partial class Admin_NetStat : NetStatUI
{

    #region Events

    protected override void OnLoad(System.EventArgs e)
    {
        // InitControls must run before base.OnLoad so the base page has its controls when its own
        // load logic runs.
        InitControls(tiportal.MasterMenu_AdminNetStat, cbScale, ddListSort, ddListTypeRep, ddlCurrPageG,
            ddlUnit, Tabs1, gsView, hfPages, hfCurrPage, hfMax, hfMaxSort, hfMaxGraf, hfd1, hfd2, hfScale,
            ccCSG, ccCSD, Period.tbDateStart, Period.tbDateEnd, divNavBarG, btnStartG, btnPrevG, btnNextG, btnEndG,
            lblCap1G, lblCap2G, ddlTypeRep, divCntx, lblNoInfo, hfBaseSort, gv, TIUserPages());
        if (!IsPostBack)
        {
            lblUserGroup.Text = tiportal.Form_GroupTitle + ":";
            GroupUI.FillddList(ddlUserGroup, GroupUI.GetGroupList(false));
            if (ddlUserGroup.Items.Count == 0)
                PageUI.SetInfo(lblNoInfo, tiportal.Form_ErrorNoUsers);
            lblTypeRepTitle.Text = tiportal.Form_RepTypeTitle + ":";
            // The order of these items fixes the SelectedIndex meaning used in FillDdList2 and
            // GetObjectName: 0 client, 1 control account, 2 info account, 3 policy violation.
            ddListTypeRep.Items.Add(tiportal.Rep_ClientText);
            ddListTypeRep.Items.Add(tiportal.Form_CtrlAccount);
            ddListTypeRep.Items.Add(tiportal.Form_InfAccount);
            ddListTypeRep.Items.Add(tiportal.Form_PolViolation);
            lblLocIP.Text = tiportal.Rep_ShowLocIP + ":";
            lblPackets.Text = tiportal.Rep_ShowPackets + ":";
            lblExtInfo.Text = tiportal.Rep_ExtInfo + ":";
        // Report-type selection stays enabled only for user-level permission; any other level
        // keeps the list on its current item.
        if ( TIIdentity.Current.PermLevel != APIPermLevel.PermLevelUser )
            ddListTypeRep.Enabled = false;
            FillElements(this);
        }
        base.OnLoad(e);
    }

    protected void ReportingControl_ButtonsClicked(object sender, System.EventArgs e)
    {
        // Copies the current form state into a parameter object and hands it to ReportingControl1,
        // along with the grid's sort, paging and caption, so the control can rebuild the same
        // report.
        NetStattisticsParams NetStatisticsParams = new NetStattisticsParams();
        NetStatisticsParams.ddlUnit = ddlUnit.SelectedIndex;
        NetStatisticsParams.IsUserRep = TIUserPages();
        NetStatisticsParams.FormName = FormName.NetStatForm;
        NetStatisticsParams.cbExtInfo = cbExtInfo.Checked;
        NetStatisticsParams.cbLocIP = cbLocIP.Checked;
        NetStatisticsParams.cbPackets = cbPackets.Checked;
        NetStatisticsParams.ddListTypeRep = ddListTypeRep.SelectedIndex;
        NetStatisticsParams.ddListSort = ddListSort.SelectedIndex;

        ReportingControl1.SortExpression = gv.SortExpression;
        ReportingControl1.SortDirection = gv.SortDirection.ToString();
        ReportingControl1.FormName = FormName.NetStatForm;
        ReportingControl1.RequestingPage = this;
        ReportingControl1.StatisticsDataObject = CreateDataObject();
        // SetMax must come before ulfactor and ulMaxSort are read below.
        SetMax();
        NetStatisticsParams.ulfactor = ulfactor;
        NetStatisticsParams.ulMaxSort = ulMaxSort;
        ReportingControl1.NetStatisticsParams = NetStatisticsParams;
        ReportingControl1.GridViewPageIndex = gv.PageIndex;
        ReportingControl1.GridViewPageCount = gv.PageCount;
        ReportingControl1.Caption = gv.Caption;
    }
    #endregion

    #region Protected methods
    protected override void InitParams()
    {
        // Tested before the reset: ddList2 is refilled only when the type or group was not already
        // on its first item, so an unchanged list is not reloaded.
        bool bFirstTypeRep = ddListTypeRep.SelectedIndex != 0 || ddlUserGroup.SelectedIndex > 0;
        ddListTypeRep.SelectedIndex = 0;
        if (ddlUserGroup.Items.Count > 0)
            ddlUserGroup.SelectedIndex = 0;
        if (bFirstTypeRep)
            FillDdList2();
        if (ddList2.Items.Count > 0)
            ddList2.SelectedIndex = 0;
        cbLocIP.Checked = false;
        cbPackets.Checked = false;
        cbExtInfo.Checked = false;
        base.InitParams();
    }

    protected override void DoProfileComponent()
    {
        // The type and group are restored before FillDdList2 runs on the first load, so ddList2 is
        // filled for the restored choices before its own saved index is applied.
        base.DoProfileComponent();
        ProfileComponent(ddListTypeRep, ddListTypeRep.SelectedIndex);
        ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
        if (!IsPostBack)
            FillDdList2();
        ProfileComponent(ddList2, ddList2.SelectedIndex);
        ProfileComponent(cbPackets, cbPackets.Checked);
        ProfileComponent(cbLocIP, cbLocIP.Checked);
        ProfileComponent(cbExtInfo, cbExtInfo.Checked);
    }

    protected override NetStatData CreateDataObject() 
    {
        base.CreateDataObject();
        // An extended-info tick selects ReportTypeAll; otherwise ReportTypeShort is used. The sort
        // list index is cast directly to SortTypeRT, so its item order must match that enum.
        return new NetStatData(this, gv, tiportal.MasterMenu_AdminNetStat,
            (cbExtInfo.Checked ? BasicLogDataObject.ReportType.ReportTypeAll : BasicLogDataObject.ReportType.ReportTypeShort),
            cbLocIP.Checked, cbPackets.Checked, IsBaseSort, 
            (NetStatData.SortTypeRT)ddListSort.SelectedIndex,
            ddlProto, ntbLocPort.Text, ntbPeerPort.Text, ntbProto.Text, tbHost.Text, ddListTypeRep,
            ddlUserGroup, ddList2);
    }

    protected override void ShowRep()
    {
        Validate();
        if (IsValid)
        {
            base.ShowRep();
            divData.Visible = true;
            // The table view binds the grid, while any other gsView value builds the graph.
            if (gsView.Value == "svTable")
            {
                IsBaseSort = true;
                gv.PageIndex = 0;
                // Column 8 holds the local IP, and columns 10 to 12 hold the extended info,
                // including the speed limit.
                gv.Columns[8].Visible = cbLocIP.Checked; // LocIP
                gv.Columns[10].Visible = cbExtInfo.Checked;
                gv.Columns[11].Visible = cbExtInfo.Checked;
                gv.Columns[12].Visible = cbExtInfo.Checked; // SpeedLimit
                DataBind();
                // The caption's format placeholder gets ", " plus the unit, or nothing when
                // strUnit is empty; for example, strUnit "MB" produces ", MB".
                gv.Caption = string.Format(gv.Caption, (!string.IsNullOrEmpty(strUnit) ? ", " + strUnit : strUnit));
                hfBaseSort.Value = "1";
            }
            else
                GetGraphData();
            bFirstQuery = false;
        }
    }

    protected void gv_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
    {
        string[] ss;
        if (e.Row.RowType == DataControlRowType.Header)
        {
            // Twelve localized header texts are passed to ProcessHeader in column order.
            ss = new string[] { tiportal.UserDefault_UserIDLogonIPTitle, tiportal.Rep_Host, tiportal.Rep_Protocol,
                tiportal.Rep_RxTitle, tiportal.Rep_TxTitle, tiportal.Rep_AttrShortText, tiportal.Rep_ObjectText,
                tiportal.Rep_LocIP, tiportal.Rep_Period, tiportal.Rep_Routeface, tiportal.Rep_LocMAC,
                tiportal.Rep_SpeedLimit + ", " + tiportal.kbit_sec };
            ProcessHeader(e, ss);
            return;
        }
        else
            if (e.Row.RowType != DataControlRowType.DataRow)
                return;
        ProcessRow(e);
        if (cbPackets.Checked)
        {
            // With packets on, the cell shows bytes and packets together, for example "1024/17".
            e.Row.Cells[4].Text = e.Row.Cells[4].Text + "/" + (string)DataBinder.Eval(e.Row.DataItem, "RxPackets");
        }

        if (cbPackets.Checked)
        {
            e.Row.Cells[5].Text = e.Row.Cells[5].Text + "/" + (string)DataBinder.Eval(e.Row.DataItem, "TxPackets");
        }
        if (cbLocIP.Checked)
        {
            // LocIP comes as an integer string and is shown as a dotted address.
            e.Row.Cells[8].Text = SQLite.GetIpStringFromInt(int.Parse((string)DataBinder.Eval(e.Row.DataItem, "LocIP")));
        }
        if (cbExtInfo.Checked)
        {
            uint su1Rx = 0;
            uint su1Tx = 0;
            // A failed parse leaves the value at 0, and the cell keeps its bound text unless
            // either limit is above zero; for example, Rx 512 and Tx 0 give "512/0".
            UInt32.TryParse((string)DataBinder.Eval(e.Row.DataItem, "SpeedLimitRx"), out su1Rx);
            UInt32.TryParse((string)DataBinder.Eval(e.Row.DataItem, "SpeedLimitTx"), out su1Tx);
            if (su1Rx > 0 || su1Tx > 0)
            {
            e.Row.Cells[12].Text = su1Rx.ToString() + "/" + su1Tx.ToString();
            }
        }
    }

    /// <summary>
    /// Labels the report subject. With one item, or with an item past the first chosen, the result
    /// is "Client: name" or "Account: name". Otherwise it falls back to the group, and with no
    /// items it is empty.
    /// </summary>
    private string GetObjectName()
    {
        string s = "";
        if (ddList2.Items.Count > 0)
        {
            if (ddList2.Items.Count ==1 || (ddList2.Items.Count > 1 && ddList2.SelectedIndex >0))
            {
                if (ddListTypeRep.SelectedIndex == 0)
                    s += tiportal.Rep_ClientText;
                else
                    s += tiportal.Form_AccountTitle;
                s = s + ": " + ddList2.SelectedItem.Text;
            }
            else
                if (ddListTypeRep.SelectedIndex == 0)
                {
                    if ( ddlUserGroup.SelectedIndex != -1)
                        s = tiportal.Form_GroupTitle + ": " + ddlUserGroup.SelectedItem.Text;
                }
                else
                {
                    s = tiportal.Form_GroupTitle + ": " + ddListTypeRep.SelectedItem.Text;
                }
        }
        return s;
    }

    protected void SetExtCount(TrafInsp.APIListType ExtCountType)
    {
        lblList2Title.Text = tiportal.Form_AccountTitle + ":";
        // Replaces ddList2's items with the account list of the given type.
        TIPortal.CommonUtil.CopyItems(ddList2.Items, TIPortal.GroupUI.GetExtCountList(ExtCountType));
    }

    protected void FillDdList2()
    {
        // Clients and policy violations both list the users of the selected group and show the
        // group row. Account types hide the group row and list accounts instead.
        if (ddListTypeRep.SelectedIndex == 0 || ddListTypeRep.SelectedIndex == 3)
        {
            lblList2Title.Text = tiportal.Rep_ClientText + ":";
            TPR2Group.Visible = true;
            GroupUI.FillddList(ddList2, GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
            // An empty group value adds the unknown-user entry to the client list.
            if (ddlUserGroup.SelectedValue == "")
                PageUI.AddUnknownUser(ddList2.Items);
        }
        else if (ddListTypeRep.SelectedIndex == 1)
        {
            TPR2Group.Visible = false;
            SetExtCount(TrafInsp.APIListType.CountListCtrl);
        }
        else if (ddListTypeRep.SelectedIndex == 2)
        {
            TPR2Group.Visible = false;
            SetExtCount(TrafInsp.APIListType.CountListInf);
        }
    }

    protected void ddlTypeRep_Index_Changed(Object sender, EventArgs e)
    {
        // Empties ddList2 and hides the old results before refilling the list for the new report
        // type.
        ddList2.Items.Clear();
        divData.Visible = false;
        FillDdList2();
    }

    protected void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        divData.Visible = false;
        FillDdList2();
    }

    #endregion

}
