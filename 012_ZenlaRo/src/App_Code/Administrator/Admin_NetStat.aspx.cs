/*
 * Runs the administrator's network statistics report page. On every request, OnLoad passes the
 * page's shared controls to InitControls. On the first request it also fills the group list, sets
 * the labels and restores saved control values. The report type chosen in ddListTypeRep decides
 * what ddList2 holds: the users of the selected group, peer-to-peer types or countries. ShowRep
 * validates the page, then either binds the grid, with columns toggled by the packet and
 * extended-info checkboxes, or builds the graph. CreateDataObject turns every filter into a
 * NetStatData query, which ReportingControl_ButtonsClicked also hands to the reporting control
 * together with the current grid state.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Configuration;
using System.Web.Security;
using ASP;

using TIPortal;
using TrafInsp;
using GalleTia.Portal.Components;
using GalleTia.Portal.UI.Controls;
using System.Web.UI.HtmlControls;
using ZedGraph.Web;
using ZedGraph;
using AjaxControlToolkit;
using System.Web.Profile;
using BasePages;
using TIDataObjects;
using eWorld.UI;

public partial class Admin_NetStat : NetStatUI, IRequiresSessionState
{
    protected override void OnLoad(EventArgs e)
    {
        // Runs on postbacks too, so the base class gets the current control instances on every
        // request.
        InitControls(Resources.tiportal.MasterMenu_AdminNetStat, cbScale,
                     ddListSort, ddListTypeRep, ddlCurrPageG, ddlUnit, Tabs1, gsView,
                     hfPages, hfCurrPage, hfMax, hfMaxSort, hfMaxGraf,
                     hfd1, hfd2, hfScale, ccCSG, ccCSD, cbPackets, cbExtInfo,
                     Period.Start, Period.End, divNavBarG, btnStartG,
                     btnPrevG, btnNextG, btnEndG, lblCap1G, lblCap2G,
                     ddlTypeRep, divCntx, lblNoInfo, hfBaseSort, gv,
                     TIUserPages());

        if (!IsPostBack)
        {
            this.lblUserGroup.Text = Resources.tiportal.Form_GroupTitle + ":";
            GroupUI.FillddList(this.ddlUserGroup, GroupUI.GetGroupList(false));
            // An empty group list only shows a notice. The page still finishes loading.
            if (this.ddlUserGroup.Items.Count == 0)
            {
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_ErrorNoUsers);
            }
            lblTypeRepTitle.Text = Resources.tiportal.Form_RepTypeTitle + ":";
            lblList2Title.Text = Resources.tiportal.Form_AccountTitle + ":";

            // Users below panAdmin still see the report type but cannot change it.
            if (TIIdentity.Current.PermLevel != APIPermLevel.panAdmin)
            {
                ddListTypeRep.Enabled = false;
            }
            FillElements(this);
            // Reached only on the first request, after the lists and labels above are filled.
            base.OnLoad(e);
        }
    }

    /// <summary>
    /// Copies the current filters, units, sort and paging into ReportingControl1 so its buttons
    /// work on the same data the page shows.
    /// </summary>
    protected void ReportingControl_ButtonsClicked(object sender, System.EventArgs e)
    {
        NetStattisticsParams pars = new NetStattisticsParams();
        pars.ddlUnit = this.ddlUnit.SelectedIndex;
        pars.IsUserRep = TIUserPages();
        pars.FormName = FormName.NetStat;
        pars.cbExtInfo = cbExtInfo.Checked;
        pars.cbLocIP = cbExtInfo.Checked;
        pars.cbPackets = cbPackets.Checked;
        pars.ddListTypeRep = ddListTypeRep.SelectedIndex;
        pars.ddListSort = ddListSort.SelectedIndex;
        this.ReportingControl1.SortExpression = this.gv.SortExpression;
        this.ReportingControl1.SortDirection = this.gv.SortDirection.ToString();
        this.ReportingControl1.FormName = FormName.NetStat;
        this.ReportingControl1.RequestingPage = this;
        this.ReportingControl1.StatisticsDataObject = (TIBasicDataObject)this.CreateDataObject();
        // ulfactor and ulMaxSort are copied into pars only after this call.
        base.SetMax();
        pars.ulfactor = ulfactor;
        pars.ulMaxSort = ulMaxSort;
        // A range longer than one day counts as a period. For example, 00:00 to 12:00 of the next
        // day is 1.5 days, giving true, while exactly 24 hours gives false.
        if ((Period.End - Period.Start).TotalDays > 1.0)
        {
            pars.IsPeriod = true;
        }
        else
        {
            pars.IsPeriod = false;
        }
        this.ReportingControl1.NetStatisticsParams = pars;
        this.ReportingControl1.GridViewPageIndex = gv.PageIndex;
        this.ReportingControl1.GridViewPageCount = gv.PageCount;
        this.ReportingControl1.Caption = gv.Caption;
    }

    protected override void InitParams()
    {
        // The flag is read before the type is forced to index 0, so ddList2 is refilled only when
        // it held peer-to-peer types or countries rather than users.
        bool bTypeRepChanged = (ddListTypeRep.SelectedIndex != (int)BasicLogDataObject.SortTypeRT.AbonentBaseRegular) &&
                               (ddListTypeRep.SelectedIndex != (int)BasicLogDataObject.SortTypeRT.UnknownUsers);
        ddListTypeRep.SelectedIndex = 0;
        if (ddlUserGroup.Items.Count > 0)
        {
            ddlUserGroup.SelectedIndex = 0;
        }
        if (bTypeRepChanged)
        {
            FillDdList2();
        }
        // Setting SelectedIndex to 0 on an empty list would be out of range.
        if (ddList2.Items.Count > 0)
        {
            ddList2.SelectedIndex = 0;
        }
        cbPackets.Checked = false;
        cbExtInfo.Checked = false;
    }


    protected override void DoProfileComponent()
    {
        base.DoProfileComponent();
        // Type and group are handled before ddList2 is filled on the first load, so the list is
        // built from their values before its own index is handled.
        ProfileComponent(ddListTypeRep, ddListTypeRep.SelectedIndex);
        ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
        if (!IsPostBack)
        {
            FillDdList2();
        }
        ProfileComponent(ddList2, ddList2.SelectedIndex);
        ProfileComponent(cbPackets, cbPackets.Checked);
        ProfileComponent(cbExtInfo, cbExtInfo.Checked);
    }

    protected override NetStatData CreateDataObject()
    {
        base.CreateDataObject();
        // cbExtInfo picks the detailed or total report. The ddListSort index is cast straight to
        // SortTypeRT, so its items must follow that enum's order.
        return new NetStatData(this, gv, Resources.tiportal.MasterMenu_AdminNetStat,
                                        cbExtInfo.Checked? BasicLogDataObject.ReportType.NetStatDetail : 
                                                           BasicLogDataObject.ReportType.NetStatTotal, 
                                        cbExtInfo.Checked, cbPackets.Checked, IsBaseSort,
										(NetStatData.SortTypeRT)ddListSort.SelectedIndex,
										ddlProto, ntbLocPort.Text, ntbPeerPort.Text, ntbProto.Text, tbHost.Text,
										ddListTypeRep, ddlUserGroup, ddList2, Period.Start, 
										Period.End, ReportingControl1.GridCaption);
    }

    protected override void ShowRep()
    {
        // If validation fails, nothing is shown and bFirstQuery keeps its value.
        Page.Validate();
        if (Page.IsValid)
        {
            base.ShowRep();
            divData.Visible = true;
            // Only the value "svTable" selects the table. Any other view value draws the graph.
            if (gsView.Value == "svTable")
            {
                IsBaseSort = true;
                gv.PageIndex = 0;
                // These indexes follow the grid's column order: 5 and 7 are the packet columns,
                // and 10 and 12 to 14 are the extended columns.
                gv.Columns[5].Visible = cbPackets.Checked;
                gv.Columns[7].Visible = cbPackets.Checked;
                gv.Columns[10].Visible = cbExtInfo.Checked;
                gv.Columns[12].Visible = cbExtInfo.Checked;
                gv.Columns[13].Visible = cbExtInfo.Checked;
                gv.Columns[14].Visible = cbExtInfo.Checked;

                DataBind();
                // The caption's placeholder gets ", " plus the unit, or nothing. For example, a
                // unit of "MB" yields ", MB".
                ReportingControl1.GridCaption.Text = String.Format(
                                        ReportingControl1.GridCaption.Text, (!String.IsNullOrEmpty(strUnit) ? ", " + strUnit : strUnit));
                // Marks the table as shown in base sort order after a fresh query.
                hfBaseSort.Value = "1";
            }
            else
            {
                GetGraphData();
            }
            bFirstQuery = false;
        }
    }

    protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            // Headers are listed in grid column order. The Rx packets text is used for both packet
            // columns.
            string[] strHeaders = {	Resources.tiportal.UserDefault_UserIDLogonIPTitle,
                                    Resources.tiportal.Rep_Host,
                                    Resources.tiportal.Rep_Protocol,
                                    Resources.tiportal.Rep_RxTitle,
                                    Resources.tiportal.AdminMonitor_HeaderRxPackets,
                                    Resources.tiportal.Rep_TxTitle,
                                    Resources.tiportal.AdminMonitor_HeaderRxPackets,
                                    Resources.tiportal.Rep_AttrShortText,
                                    Resources.tiportal.Rep_ObjectText,
                                    Resources.tiportal.Rep_LocIP,
                                    Resources.tiportal.Rep_Period,
                                    Resources.tiportal.Rep_Routeface,
                                    Resources.tiportal.Rep_LocMAC,
                                    Resources.tiportal.Rep_SpeedLimit + ", " + Resources.tiportal.kbit_sec};
            ProcessHeader(e, strHeaders);   
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            ProcessRow(e);
            if (cbExtInfo.Checked)
            {
                uint speedRx = 0, speedTx = 0;
                // TryParse leaves 0 when a field is missing or not numeric, so bad limits simply
                // hide the speed cell.
                UInt32.TryParse((string)DataBinder.Eval(e.Row.DataItem, "SpeedLimitRx"), out speedRx);
                UInt32.TryParse((string)DataBinder.Eval(e.Row.DataItem, "SpeedLimitTx"), out speedTx);
                // LocIP is read with Int32.Parse, unlike the speeds, so it must hold a number.
                e.Row.Cells[10].Text = SQLite.GetIpStringFromInt(Int32.Parse((string)DataBinder.Eval(e.Row.DataItem, "LocIP")));
                // The limit is written only if either direction is nonzero. For example, Rx 512
                // and Tx 0 shows "512/0".
                if (speedRx > 0 || speedTx > 0)
                {
                    e.Row.Cells[14].Text = speedRx.ToString() + "/" + speedTx.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Builds a caption for the chosen object. A list with one item, or any selection past index 0,
    /// gives "Client" for report type 0 or "Account" otherwise, followed by the item text. Index 0
    /// of a longer list gives the group name for type 0, or otherwise the report type text labelled
    /// as a group. An empty list gives "".
    /// </summary>
    private string GetObjectName()
    {
        string strObject = "";
        if (ddList2.Items.Count > 0)
        {
            if (ddList2.Items.Count == 1 || (ddList2.Items.Count > 1 && ddList2.SelectedIndex > 0))
            {
                if (ddListTypeRep.SelectedIndex == 0)
                {
                    strObject = strObject + Resources.tiportal.Rep_ClientText;
                }
                else
                {
                    strObject = strObject + Resources.tiportal.Form_AccountTitle;
                }
                strObject = strObject + ": " + ddList2.SelectedItem.Text;
            }
            else if (ddListTypeRep.SelectedIndex == 0)
            {
                if (ddlUserGroup.SelectedIndex != -1)
                {
                    strObject = Resources.tiportal.Form_GroupTitle + ": " + ddlUserGroup.SelectedItem.Text;
                }
            }
            else
            {
                strObject = Resources.tiportal.Form_GroupTitle + ": " + ddListTypeRep.SelectedItem.Text;
            }
        }
        return strObject;
    }

    protected void SetExtCount(APIListType ExtCountType)
    {
        // The list comes from GetExtCountList for the given type and is copied into ddList2's
        // items.
        CommonUtil.CopyItems(ddList2.Items, GroupUI.GetExtCountList(ExtCountType));
    }

    protected void FillDdList2()
    {
        // For user-based types, the group row is shown and ddList2 is loaded with that group's
        // users. Other types not listed here leave ddList2 untouched.
        if (ddListTypeRep.SelectedIndex == (int)BasicLogDataObject.SortTypeRT.AbonentBaseRegular || ddListTypeRep.SelectedIndex == (int)BasicLogDataObject.SortTypeRT.UnknownUsers)
        {
            TPR2Group.Visible = true;
            GroupUI.FillddList(ddList2, GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
            // An empty group value also adds the unknown-user entry.
            if (ddlUserGroup.SelectedValue == "")
            {
                PageUI.AddUnknownUser(ddList2.Items);
            }
        }
        else if (ddListTypeRep.SelectedIndex == (int)BasicLogDataObject.SortTypeRT.PtpGroupsRT)
        {
            TPR2Group.Visible = false;
            SetExtCount(APIListType.panPtpTypes);
        }
        else if (ddListTypeRep.SelectedIndex == (int)BasicLogDataObject.SortTypeRT.PtpCountries)
        {
            TPR2Group.Visible = false;
            SetExtCount(APIListType.panCountries);
        }
    }

    protected void ddlTypeRep_Index_Changed(object sender, System.EventArgs e)
    {
        // Clearing first means a report type that FillDdList2 does not handle leaves ddList2
        // empty.
        ddList2.Items.Clear();
        // Hides results that no longer match the new filters.
        divData.Visible = false;
        FillDdList2();
    }

    protected void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Hides the old results and reloads ddList2 for the new group.
        divData.Visible = false;
        FillDdList2();
    }

    /// <summary>
    /// Gives typed access to the current request's profile.
    /// </summary>
    protected new DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)Context.Profile;
        }
    }

    /// <summary>
    /// Gives typed access to the application instance for this request.
    /// </summary>
    protected new global_asax ApplicationInstance
    {
        get
        {
            return (global_asax)Context.ApplicationInstance;
        }
    }

}
