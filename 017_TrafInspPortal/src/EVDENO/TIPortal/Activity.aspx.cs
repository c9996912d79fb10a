/*
 * An admin-only page that charts user activity over a chosen date period with ZedGraph, as a
 * summary chart and as a per-user timeline split into pages. OnLoad wires the paging bar on every
 * request; the group and user lists are filled only on the first load. A show request validates,
 * builds an ActivityDataObject from the group, user and dates, and subscribes two render handlers.
 * Those handlers call GetData later, when the graph controls render, so ShowRep must run earlier
 * in the same request. Paging buttons and tab switches update the paging state and then call
 * ShowRep again.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TrafInsp;
using TIPortal;
using TIDataObjects;
using System.Drawing;

using ZedGraph;
using ZedGraph.Web;

public partial class Activity : BasePages.BasePage 
{
    /// <summary>
    /// Paging state for the per-user chart; it is bound to the page's navigation controls and two
    /// hidden fields on every request, postbacks included.
    /// </summary>
    private NavBarG nvBarG = new NavBarG();
    /// <summary>
    /// Set in ShowRep on the same request that subscribes the render handlers, which read it; the
    /// page instance does not carry it across postbacks.
    /// </summary>
    private ActivityDataObject ado;

    protected override void OnLoad(EventArgs e)
    {
        Master.Page.Title = PageUI.GetCaption(Resources.tiportal.Form_ActiveText);
        // Non-admins get the no-info label and return before the paging bar is wired or
        // base.OnLoad runs.
        if (!TI.IsAdmin())
        {
            PageUI.PutNoInfo(lblNoInfo);
            divCntx.Visible = false;
            return;
        }
        nvBarG.InitControls(
            divNavBarG, ddlCurrPageG, lblCap1G, lblCap2G,
            btnStartG, btnPrevG, btnNextG, btnEndG,
            hfPages, hfCurrPage
        );
        // On postbacks this returns early, so base.OnLoad runs only on the first load.
        if (IsPostBack)
            return;
        ApplyDate12Options(this);
        InitParams();
        lblUserGroup.Text  = Resources.tiportal.Form_GroupTitle + ":";
        lblUser.Text       = Resources.tiportal.Rep_ClientText + ":";
        GroupUI.FillddList(ddlUserGroup, GroupUI.GetGroupList(false));
        // An empty group list only sets a message; loading carries on with empty lists.
        if (ddlUserGroup.Items.Count == 0)
        {
            PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_ErrorNoUsers);
        }
        base.OnLoad (e);
    }
    protected override void InitParams()
    {
        // Selects the first entry of each list, if it has any, before the base class resets its
        // own parameters.
        if (ddlUserGroup.Items.Count > 0)
            ddlUserGroup.SelectedIndex = 0;
        if (ddlUser.Items.Count > 0)
            ddlUser.SelectedIndex = 0;
        base.InitParams();
    }
    protected override void DoProfileComponent()
    {
        // The group is handled first so that, on first load, the user list below is filled from
        // the group selected at this point before the user selection is passed on.
        ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
        if (!IsPostBack)
        {
            GroupUI.FillddList(
                ddlUser, GroupUI.GetUserList(ddlUserGroup.SelectedValue, false)
            );
        }
        ProfileComponent(ddlUser, ddlUser.SelectedIndex);
        ProfileComponent(Period.tbDateStart, Period.strDate1);
        ProfileComponent(Period.tbDateEnd, Period.strDate2);
    }
    protected override void btnReset_Click(object sender, EventArgs e)
    {
        InitParams();
        base.btnReset_Click(sender, e);
    }
    protected ActivityDataObject CreateDataObject()
    {
        ActivityDataObject ado = new ActivityDataObject();
        ado._lblInfo  = lblNoInfo;
        ado._strDate1 = Period.strDate1;
        ado._strDate2 = Period.strDate2;

        // The GUID list is built from both lists, so one selected user or a whole group feeds the
        // data object.
        ado._strUList = TIPortal.SQLite.GetGuidList(ddlUserGroup, ddlUser);
        return ado;
    }
    protected override void DoShowRep()
    {
        SaveProfile();
        ShowRep();
    }
    protected virtual void ShowRep()
    {
        // If validation fails, no render handlers are attached and the chart area is hidden.
        Validate();
        if (IsValid)
        {
            ado = CreateDataObject();
            // These handlers run when the graph controls render, after this method has stored ado.
            ccCSD.RenderGraph += new ZedGraphWebControlEventHandler(this.OnRenderSumma);
            ccCSG.RenderGraph += new ZedGraphWebControlEventHandler(this.OnRenderGisto);
            divData.Visible = true;
        }
        else
        {
            divData.Visible = false;
        }
    }
    protected void OnRenderSumma(
        ZedGraphWeb zgw, Graphics g, MasterPane masterPane
    ) {
        GraphPane pane = masterPane[0];
        DataSet ds = ado.GetData();
        DataTable dt = ds.Tables[0];
        // True when one real user is chosen or the list holds a single item; with more items,
        // index 0 is not a user row, which is why counts subtract one.
        bool strGUID = ddlUser.SelectedIndex > 0 || ddlUser.Items.Count == 1;
        int strCount = ddlUser.SelectedIndex > 0 ? 
            1 : ddlUser.Items.Count - 1;

        pane.Title.Text = PageUI.GetPeriod(
            Resources.tiportal.Form_ActiveText, Period.strDate1, Period.strDate2
        ) + (
            ado.GetDBType() == APIDBType.ADB_Races ? 
             ", " + Resources.tiportal.Rep_ExtBaseText : ""
        );
        pane.Border.IsVisible = false;
        pane.IsFontsScaled = false;

        if (dt != null && dt.Rows.Count > 0)
        {
            pane.XAxis.Type       = AxisType.Date;
            pane.XAxis.Scale.Min  = new XDate(DateTime.Parse(Period.strDate1));
            pane.XAxis.Scale.Max  = new XDate(DateTime.Parse(Period.strDate2));

            DataRow[] rows = dt.Select();
            // A bar is added at a start time only if it is later than the previous row's stop
            // time. Example: rows 10:00–11:00 then 10:30–12:00; 10:30 is not after 11:00, so the
            // second row adds no bar.
            double prevEnd        = pane.XAxis.Scale.Min;
            double PrmDate;
            double[] xVal = new double[1];
            double[] yVal = new double[1] { 0 };
            foreach (DataRow row in rows)
            {
                DateTime dData = DateTime.Parse((string)row["StartTime"]);
                // Start and stop strings are converted to local time before becoming axis values.
                PrmDate = new XDate(dData.ToLocalTime());
                xVal[0] = PrmDate;
                if (xVal[0] > prevEnd)
                {
                    double[] x1 = new double[1] { PrmDate };
                    AddBar(pane, Color.LightSteelBlue, x1, yVal);
                }
                dData = DateTime.Parse((string)row["StopTime"]);
                prevEnd = new XDate(dData.ToLocalTime());
            }
        }
        else
        {
            pane.Title.Text += ", " + Resources.tiportal.Rep_EmptyData;
        }
        pane.Chart.Fill = new Fill(
            Color.White, Color.LightSteelBlue, 270F
        );
        masterPane.AxisChange(g);
    }

    protected void AddBar(GraphPane Pane,
        Color clr, double[] dX, double[] dY
    ) {
        BarItem baritem = Pane.AddBar(null, dX, dY, clr);
        baritem.Bar.Border = new Border(
            false, Color.Black, 0
        );
    }

    protected void OnRenderGisto(
        ZedGraphWeb zgw, Graphics g, MasterPane masterPane
    ) {
        GraphPane pane = masterPane[0];
        DataSet ds = ado.GetData();
        DataTable dt = ds.Tables[0];
        bool strGUID  = ddlUser.SelectedIndex > 0 || ddlUser.Items.Count == 1;
        int strCount  = strGUID ? 1 : ddlUser.Items.Count - 1;
        pane.Title.Text = PageUI.GetPeriod(
            Resources.tiportal.Form_ActiveText, Period.strDate1, Period.strDate2
        ) + (
        ado.GetDBType() == APIDBType.ADB_Races ? 
            ", " + Resources.tiportal.Rep_ExtBaseText : ""
        );
        pane.Border.IsVisible = false;
        pane.IsFontsScaled = false;
        // SetPanel receives the row count and 20; the loop below uses its iStartElem, iEndElem and
        // iCountPerPage.
        nvBarG.SetPanel(strCount, 20);

        if (dt != null && dt.Rows.Count > 0)
        {
            // One label per row of the current page, indexed by position on the page rather than
            // by position in the user list.
            string[] ScaleLabel = new string[nvBarG.iCountPerPage];
            pane.XAxis.Type = AxisType.Date;
            pane.XAxis.Scale.Min = new XDate(DateTime.Parse(Period.strDate1));
            pane.XAxis.Scale.Max = new XDate(DateTime.Parse(Period.strDate2));
            pane.YAxis.Type = AxisType.Text;
            pane.YAxis.Scale.TextLabels = ScaleLabel;
            pane.YAxis.Scale.FontSpec.Size = 12;
            // Bars grow horizontally along the date axis, and the reversed Y axis puts the first
            // row of the page at the top.
            pane.BarSettings.Base = BarBase.Y;
            pane.YAxis.Scale.IsReverse = true;
            pane.BarSettings.Type = BarType.ClusterHiLow;
            for (int j = nvBarG.iStartElem; j < nvBarG.iEndElem; j++)
            {
                int i = j - nvBarG.iStartElem;
                // With several users, j + 1 skips item 0 of the list.
                string detGUID = strGUID ? 
                    ddlUser.SelectedValue : ddlUser.Items[j + 1].Value;
                // Single quotes are doubled so a GUID cannot break the DataTable filter
                // expression.
                DataRow[] rows = dt.Select("GUID='" + detGUID.Replace("'", "''") + "'");
                double prevEnd = pane.XAxis.Scale.Min;
                double PrmDate;
                double[] xVal = new double[1];
                // The row's page position is its Y value, so all bars for one user share a line.
                double[] yVal = new double[1] { i };
                ScaleLabel[i] = strGUID ? 
                    ddlUser.SelectedItem.Text : ddlUser.Items[j + 1].Text;
                if (rows.Length > 0)
                {
                    foreach (DataRow row in rows)
                    {
                        DateTime dData = DateTime.Parse((string)row["StartTime"]);
                        PrmDate = new XDate(dData.ToLocalTime());
                        xVal[0] = PrmDate;
                        // A light-blue bar marks each start that follows a gap; a green bar
                        // follows at each stop.
                        if (xVal[0] > prevEnd)
                        {
                            double[] x1 = new double[1] { PrmDate };
                            AddBar(pane, Color.LightSteelBlue, x1, yVal);
                        }
                        dData = DateTime.Parse((string)row["StopTime"]);
                        prevEnd = new XDate(dData.ToLocalTime());
                        xVal[0] = prevEnd;
                        {
                            double[] x1 = new double[1] { prevEnd };
                            AddBar(pane, Color.Green, x1, yVal);
                        }
                    }
                    // Closes the row with light blue up to the period end. Example: one row
                    // 08:00–09:00 gives light blue at 08:00, green at 09:00 and light blue at the
                    // axis maximum.
                    if (prevEnd < pane.XAxis.Scale.Max)
                    {
                        double[] x1 = new double[1] { pane.XAxis.Scale.Max };
                        AddBar(pane, Color.LightSteelBlue, x1, yVal);
                    }
                }
                else
                {
                    // A user with no rows in the period gets one light-blue bar reaching the axis
                    // maximum.
                    double[] x1 = new double[1] { 
                            pane.XAxis.Scale.Max 
                    };
                    AddBar(pane, Color.LightSteelBlue, x1, yVal);
                }
            }
        }
        else
        {
            pane.Title.Text += ", " + Resources.tiportal.Rep_EmptyData;
        }
        // Recomputes axis scales after all bars and labels are in place.
        masterPane.AxisChange(g);
    }
    public void ddlUserGroup_SelectedIndexChanged(
        object sender, EventArgs e
    ) {
        // A new group refills the user list and hides the chart so data for the old selection is
        // not shown.
        GroupUI.FillddList(
                    ddlUser, GroupUI.GetUserList(ddlUserGroup.SelectedValue, false)
                );
        divData.Visible = false;
    }
    protected void ddlCurrPage_SelectedIndexChanged(
        object sender, EventArgs e
    ) {
        nvBarG.ddlCurrPage_SelectedIndexChanged(sender, e);
        ShowRep();
    }
    protected void btnPrev_Click(object sender, EventArgs e)
    {
        nvBarG.btnPrev_Click(sender, e);
        ShowRep();
    }
    protected void btnNext_Click(object sender, EventArgs e)
    {
        nvBarG.btnNext_Click(sender, e);
        ShowRep();
    }
    protected void btnStart_Click(object sender, EventArgs e)
    {
        // Resets paging, then goes through the tab handler, which sets visibility and rebuilds the
        // report.
        nvBarG.InitNavBarG();
        Tabs1_ActiveTabChanged(sender, e);
    }
    protected void btnEnd_Click(object sender, EventArgs e)
    {
        nvBarG.btnEnd_Click(sender, e);
        ShowRep();
    }
    protected void Tabs1_ActiveTabChanged(
        object sender, EventArgs e
    ) {
        // Only the timeline tab shows the paging bar; any other tab ID leaves visibility unchanged
        // but still calls ShowRep.
        switch (Tabs1.ActiveTab.ID)
        {
            case "TabPanel2":
                nvBarG.divNavBarG.Visible = false;
                this.ccCSG.Visible = false;
                this.ccCSD.Visible = true;
                break;
            case "TabPanel3":
                this.ccCSD.Visible = false;
                this.ccCSG.Visible = true;
                nvBarG.divNavBarG.Visible = true;
                break;
        }
        ShowRep();
    }
}
