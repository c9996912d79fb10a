/*<FILESTART name="TrafInspPortal/Orgs/Activity.aspx.cs">*/
namespace ASP {
    using System;
    using System.Data;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using AjaxControlToolkit;
    using ZedGraph;
    using ZedGraph.Web;
    using TIPortal;
    using BasePages;
    using TIDataObjects;
    using TIFormattedDataObjects;
    using GalleTia.Portal.UI.Controls;

    /// <summary>
    /// Shows user activity over a chosen period, either as one summed curve of concurrent sessions
    /// or as a timeline strip per user. OnLoad checks the gold license and admin rights, then fills
    /// the group list on the first request. DoShowRep leads to ShowRep, which validates, saves the
    /// profile, queries ActivityDataObject and keeps the rows in dtData. Drawing is deferred:
    /// ShowRep only attaches OnRenderSumma or OnRenderGisto to ZedGraph controls, and these read
    /// dtData, Period and the user lists when the images render. CreateGraph and OnRenderGisto
    /// share igCntGraph as a running index into ddlUser, so it is reset to 0 between the two
    /// passes.
    /// </summary>
    public class Activity : BasePage, System.Web.SessionState.IRequiresSessionState {
        protected Label lblNoInfo;
        protected HtmlGenericControl divInfo;
        protected ToolkitScriptManager ScriptManager1;
        protected ImageButton imgParam;
        protected Label lblParam;
        protected Panel pnlParamHeader;
        protected DateTimePeriod Period;
        protected Label lblUserGroup;
        protected DropDownList ddlUserGroup;
        protected Label lblUser;
        protected DropDownList ddlUser;
        protected Label lblTypeRep;
        protected DropDownList ddlTypeRep;
        protected Panel Panel1;
        protected Button btBuildReport;
        protected Button btnReset;
        protected Panel pnlParam;
        protected CollapsiblePanelExtender cpePanel;
        protected Panel pnlErrorArea;
        protected ZedGraphWeb ccCSD;
        protected AjaxControlToolkit.TabPanel TabPanel1;
        protected Label lblCapData;
        protected HtmlTable tblData;
        protected AjaxControlToolkit.TabPanel TabPanel2;
        protected AjaxControlToolkit.TabContainer Tabs1;
        protected HtmlGenericControl divData;
        protected HtmlGenericControl divCntx;
        /// <summary>
        /// The latest per-user chart made by CreateGraph. ShowRep attaches the render handler to it
        /// straight after each creation.
        /// </summary>
        ZedGraphWeb ccCSG;
        /// <summary>
        /// Query rows read by both render handlers. The code expects string columns _GUID_GUID,
        /// StartTime and StopTime.
        /// </summary>
        DataTable dtData;
        /// <summary>
        /// Running chart position. CreateGraph uses it for IDs, labels and heights; OnRenderGisto
        /// uses it to pick which user's rows to draw.
        /// </summary>
        int igCntGraph;
        /// <summary>
        /// True when a specific user is chosen (index above 0) or the list holds a single entry;
        /// then only one chart is drawn.
        /// </summary>
        bool IsOneUser;
        /// <summary>
        /// Number of per-user charts: 1 for one user, otherwise every ddlUser item except index 0,
        /// which stands for the whole group.
        /// </summary>
        int iMaxCount;
        string strObjName;
        string strCapRep;
        protected override void OnLoad(EventArgs e) {
            Master.Page.Title = PageUI.GetCaption(Resources.tiportal.Form_ActiveText);
            // Without the gold license, or without admin rights below, the context area is hidden
            // and the method returns before base.OnLoad.
            if (!TI.IsGoldEnabled) {
                divInfo.InnerHtml = Resources.tiportal.Rep_GoldLicNeeded;
                divCntx.Visible = false;
                return;
            }
            if (!TI.IsAdmin()) {
                PageUI.PutNoInfo(lblNoInfo);
                divCntx.Visible = false;
                return;
            }
           else if (IsPostBack) {
                return;
            }
            InitParams();
            lblUserGroup.Text = Resources.tiportal.Form_GroupTitle + ":";
            lblUser.Text = Resources.tiportal.Rep_ClientText + ":";
            lblTypeRep.Text = Resources.tiportal.Form_ModeRepText + ":";
            GroupUI.FillddList(ddlUserGroup, GroupUI.GetGroupList(false));
            // An empty group list is only reported as an error; loading continues.
            if (ddlUserGroup.Items.Count == 0) {
                output.Error(Resources.tiportal.Form_ErrorNoUsers);
            }
            base.OnLoad(e);
        }
        protected override void InitParams() {
            divData.Visible = false;
            // Guarded so that empty lists are left alone.
            if (ddlUserGroup.Items.Count > 0) {
                ddlUserGroup.SelectedIndex = 0;
            }
            if (ddlUser.Items.Count > 0) {
                ddlUser.SelectedIndex = 0;
            }
            ddlTypeRep.SelectedIndex = 0;
        }
        protected override void DoProfileComponent() {
            // The group is profiled first so that, on the first request, ddlUser is filled for
            // that group before its own index is profiled.
            ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
            if (!IsPostBack) {
                GroupUI.FillddList(ddlUser, GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
            }
            ProfileComponent(ddlUser, ddlUser.SelectedIndex);
            ProfileComponent(ddlTypeRep, ddlTypeRep.SelectedIndex);
        }
        protected override void btnReset_Click(object sender, EventArgs e) {
            // Runs before the base reset, which clears selections and hides the result area.
            InitParams();
            base.btnReset_Click(sender, e);
        }
        protected ActivityDataObject CreateDataObject() {
            ActivityDataObject dobj = new ActivityDataObject();
            dataObject = dobj;
            // dataObject is assigned before its parameters are set; the period bounds go in as
            // strings.
            dobj.SetParameters(lblNoInfo, null, Period.Start.ToString(), Period.End.ToString());
            dobj._strUList = SQLite.GetGuidList(ddlUserGroup, ddlUser);            
            return dobj;
        }
        protected override void DoShowRep() {
            ShowRep();
        }

        protected virtual void ShowRep() {
            // If validation fails the results are hidden and no query is made.
            Validate();
            if (!IsValid) {
                divData.Visible = false;
                return;
            }
            SaveProfile();
            dataObject = CreateDataObject();
            dtData = dataObject.GetData().Tables[0];
            // Any result other than OK or no content hides the results, as does an empty user
            // list. qrNoContent still goes on, so an empty chart is drawn with an empty-data
            // caption.
            if ((dataObject.queryResult != TIBasicDataObject.QueryResult.qrOk &&
                 dataObject.queryResult != TIBasicDataObject.QueryResult.qrNoContent) || ddlUser.Items.Count == 0) {
                divData.Visible = false;
                if (ddlUser.Items.Count == 0) {
                output.Error(Resources.tiportal.Form_ErrorNoUsers);
                }
                return;
            }
            // Index 0 of ddlUser is the whole group. For example, a group of 4 users plus that
            // entry gives 5 items, so with index 0 selected iMaxCount is 4 charts.
            IsOneUser = ddlUser.SelectedIndex > 0 || ddlUser.Items.Count == 1;
            iMaxCount = IsOneUser ? 1 : ddlUser.Items.Count - 1;
            strObjName = ", " + (IsOneUser ? Resources.tiportal.Rep_ClientText + ": " + ddlUser.SelectedItem.Text
                : Resources.tiportal.Form_GroupTitle + ": " + ddlUserGroup.SelectedItem.Text);
            strCapRep = PageUI.GetPeriod(Resources.tiportal.Form_ActiveText, Period.Start.ToString(), Period.End.ToString()) + strObjName + (((ActivityDataObject)dataObject).dbType == TrafInsp.APIDBType.apiExtTest ? ", " + Resources.tiportal.Rep_ExtBaseText : "");
            // Periods longer than one day get day grouping in the caption, otherwise hours. This
            // is caption text only; OnRenderSumma picks its own step size.
            strCapRep += ", " + ((Period.End - Period.Start).TotalDays > 1 ? Resources.tiportal.Form_GroupIntDays : Resources.tiportal.Form_GroupIntHours);
            // The report type index picks the tab: 0 is the summary curve, 1 the per-user strips.
            Tabs1.ActiveTabIndex = ddlTypeRep.SelectedIndex;
             
            if (Tabs1.ActiveTabIndex == 1) {
                ccCSD.Visible = false;
                // Adds one row and chart per user, each with its own handler. The charts render
                // later, so igCntGraph is zeroed afterwards and OnRenderGisto walks the users
                // again from the start.
                for (int I = 0; I < iMaxCount; I++) {
                    CreateGraph();
                    ccCSG.RenderGraph += new ZedGraphWebControlEventHandler(OnRenderGisto);
                }
                igCntGraph = 0;
                lblCapData.Text = strCapRep;
                if (dtData == null || dtData.Rows.Count == 0) {
                    lblCapData.Text += ", " + Resources.tiportal.Rep_EmptyData;
                }
                lblCapData.Visible = true;
            }
            else {
                ccCSD.RenderGraph+=new ZedGraphWebControlEventHandler(OnRenderSumma);
                ccCSD.Visible = true;
                lblCapData.Visible = false;
            }
            divData.Visible = true;
        }

        /// <summary>
        /// Binary search over the evenly spaced points for an index whose X lies between dStart and
        /// dStop. Callers pass equal bounds. idxStop starts at Count and is exclusive. The search
        /// returns when a probe lands in range, when the midpoint stops moving, or one below Count
        /// when the midpoint reaches it. Example with X values 0,1,2,3 and a value of 2.5: midpoint
        /// 2 gives start 3, midpoint 3 gives stop 3, and midpoint 3 repeats, so it returns 3. A
        /// value above all points returns 3, one below all returns 0, and an empty list returns -1.
        /// </summary>
        protected int GetIndex(PointPairList lstPnt,  double dStart, double dStop) { 
            int idxHalf;
            int idxStart = 0;
            int idxStop = lstPnt.Count;
            int idxOld = -1;
            while (true) {
                idxHalf = (idxStart + idxStop) / 2;
                if (idxOld==idxHalf) return idxHalf;
                if (idxHalf == lstPnt.Count) return idxHalf-1;
                double dVal = lstPnt[idxHalf].X;
                if (dVal < dStart) idxStart=idxHalf + 1;
                else if (dVal >= dStop) idxStop=idxHalf;
                idxOld=idxHalf;
                if ((dVal >= dStart) && (dVal <= dStop)) break;
            }
            return idxHalf;
        }
        /// <summary>
        /// Draws the summary: the visible period is split into equal buckets, and each bucket
        /// counts the sessions that overlap it.
        /// </summary>
        protected void OnRenderSumma(ZedGraphWeb zgw, Graphics g,  MasterPane masterPane) {
            GraphPane pane = masterPane[0];
            pane.Title.Text = strCapRep;
            pane.Border.IsVisible = false;
            pane.IsFontsScaled = false;
            if (dtData != null && dtData.Rows.Count > 0) {
                PointPairList lstPnt = new PointPairList();
                int iCntNote=0;
                double xDataCur =new XDate(DateTime.Now);
                pane.XAxis.Type = ZedGraph.AxisType.Date;                               
                pane.XAxis.Scale.Min = new XDate(Period.Start);
                pane.XAxis.Scale.Max = new XDate(Period.End);
                // The axis ends at the period end or the current time, whichever is earlier, so
                // the future part of the period gets no buckets.
                double dEnd = pane.XAxis.Scale.Max < xDataCur ? pane.XAxis.Scale.Max : xDataCur;
                double dSpan = dEnd - pane.XAxis.Scale.Min;
                double dRate;
                // XDate values are in days. Spans under 8 days use the finest step, spans under 32
                // days use hourly steps, and longer spans use daily steps. For example, a 10-day
                // span gives 10 divided by 1/24, which is 240 buckets.
                if (dSpan < 8) dRate=0.006944444444444444;
                else if (dSpan < 32) dRate=1/24d;
                else dRate = 1;
                // Truncated, so a partial last step adds no bucket.
                iCntNote = (int) (dSpan / dRate);
                for (int I = 0; I < iCntNote; I++) {
                    lstPnt.Add(pane.XAxis.Scale.Min + I * dRate, 0);
                }
                DataRow[] rowData = dtData.Select();
                double dStart, dStop;
                string Guid;
                string GuidPrev="";
                int iIndxNoteNew = -1;
                int iIndxPrevNote = 0;
                foreach (DataRow rowCurr in rowData) {
                    Guid = (string)rowCurr["_GUID_GUID"];
                    DateTime dt = DateTime.Parse((string)rowCurr["StartTime"]);
                    // Row times are parsed from strings and converted to local time before being
                    // placed on the date axis.
                    dStart = new XDate(dt.ToLocalTime());
                    dStop = new XDate(DateTime.Parse((string)rowCurr["StopTime"]).ToLocalTime());
                    int idxSrt = GetIndex(lstPnt, dStart, dStart);
                    int idxStop = GetIndex(lstPnt, dStop, dStop);
                    // A session spanning several buckets adds 1 to each bucket from its start to
                    // its stop.
                    if (idxSrt < idxStop) {
                        for (int I = idxSrt; I <= idxStop; I++) {
                            // Skips the bucket already counted by the previous row when that row
                            // was the same user. Only the immediately preceding row is compared,
                            // so this merge applies to consecutive rows of one user.
                            if ((Guid != GuidPrev) || (I != iIndxPrevNote)) {
                                    lstPnt[I].Y++;
                                    iIndxNoteNew = I;
                            }
                        }
                    }
                    else {
                        // A session that starts and stops in one bucket, or whose stop bucket is
                        // not after its start bucket, counts once in the start bucket.
                        iIndxNoteNew = idxSrt;
                        if ((Guid != GuidPrev) || (iIndxNoteNew != iIndxPrevNote)) {
                                lstPnt[iIndxNoteNew].Y++;
                        }
                    }
                    GuidPrev = Guid;
                    iIndxPrevNote = iIndxNoteNew;
                }
                pane.AddCurve(null, lstPnt, Color.Blue, SymbolType.None);
            }
            else {
                pane.Title.Text += ", " + Resources.tiportal.Rep_EmptyData;
            }
            pane.Chart.Fill = new Fill(Color.White, Color.LightSteelBlue, 270f);
            masterPane.AxisChange(g);
        }
        /// <summary>
        /// Adds one table row holding a user-name label and a new chart. The chart ID uses
        /// igCntGraph, which is then incremented. The last chart is 70 high instead of 50, leaving
        /// room for the X-axis labels that only it shows.
        /// </summary>
        private void CreateGraph() {
            HtmlTableRow row = new HtmlTableRow();
            HtmlTableCell cell = new HtmlTableCell();
            Label lbl = new Label();
            // Index 0 is skipped because it stands for the whole group.
            lbl.Text = IsOneUser ? ddlUser.SelectedItem.Text : ddlUser.Items[igCntGraph + 1].Text;
            cell.Align = "left";
            cell.Controls.Add(lbl);
            row.Cells.Add(cell);
            ccCSG = new ZedGraphWeb();
            ccCSG.ID = "ccCSG" + igCntGraph++;
            ccCSG.RenderMode = RenderModeType.ImageTag;
            ccCSG.Width = 1000;
            ccCSG.Height = igCntGraph == iMaxCount ? 70 : 50;
            cell = new HtmlTableCell();
            cell.Align = "left";
            cell.Controls.Add(ccCSG);
            row.Cells.Add(cell);
            tblData.Rows.Add(row);
        }
        protected void AddBar(GraphPane Pane, Color clr, double[] dX) {
                BarItem bar = Pane.AddBar(null, dX, null, clr);
                bar.Bar.Fill = new Fill(clr);
                // The border is turned off so adjacent bars join into one continuous strip.
                bar.Bar.Border = new Border(false, Color.Black, 0.0F);
        }
        /// <summary>
        /// Draws one user's sessions as a horizontal strip of overlaid bars on a Y base, each
        /// running from the axis start to an X value. Blue bars end at session stops and white bars
        /// at session starts, so together they mark the busy and idle stretches in time order.
        /// </summary>
        protected void OnRenderGisto(ZedGraphWeb zgw, Graphics g, MasterPane masterPane) {
            GraphPane pane = masterPane[0];
            pane.Border.IsVisible = false;
            pane.IsFontsScaled = false;
            if (dtData != null && dtData.Rows.Count > 0) {
                // The post-increment moves igCntGraph on at each render, so successive handler
                // calls take successive users, skipping index 0.
                string strGuid = IsOneUser ? ddlUser.SelectedValue : ddlUser.Items[igCntGraph++ + 1].Value;
                // Single quotes are doubled so an ID containing an apostrophe still forms a valid
                // DataTable filter expression.
                DataRow[] arrDR = dtData.Select("_GUID_GUID='" + strGuid.Replace("'", "''") + "'");
                Color clrBack = Color.White;
                pane.XAxis.Type = ZedGraph.AxisType.Date;
                pane.XAxis.Scale.Min = new XDate(Period.Start);
                pane.XAxis.Scale.Max = new XDate(Period.End);
                pane.XAxis.Color = Color.LightGray;
                pane.YAxis.Type = ZedGraph.AxisType.Text;
                pane.YAxis.Scale.FontSpec.Size = 12;
                pane.YAxis.Color = Color.LightGray;
                pane.BarSettings.Base = ZedGraph.BarBase.Y;
                pane.BarSettings.Type = ZedGraph.BarType.Overlay;
                pane.YAxis.Scale.IsReverse = true;
                double prevX = pane.XAxis.Scale.Min;
                double[] arrDouble = new double[1];
                double curX;
                if (arrDR.Length > 0) {

                    foreach (DataRow rowCurr in arrDR) {
                        DateTime dt = DateTime.Parse((string)rowCurr["StartTime"]);
                        curX = new XDate(dt.ToLocalTime());
                        arrDouble[0] = curX;
                        // A white gap bar is added only when this session starts after the
                        // previous one ended, or after the axis start for the first session.
                        if (arrDouble[0] > prevX) {
                            double[] mydat = new double[1];
                            mydat[0] = curX;
                            AddBar(pane, clrBack, mydat);
                        }
                        prevX = new XDate(DateTime.Parse((string)rowCurr["StopTime"]).ToLocalTime());
                        arrDouble[0] = prevX;
                        double[] mydat1 = new double[1];
                        mydat1[0] = prevX;
                        AddBar(pane, Color.Blue, mydat1);
                    }
                    // A trailing white bar fills from the last stop to the axis end.
                    if (prevX < pane.XAxis.Scale.Max) {
                        double[] mydat2 = new double[1];
                        mydat2[0] = pane.XAxis.Scale.Max;
                        AddBar(pane, clrBack, mydat2);
                    }
                }
                else {
                    // A user with no rows gets a single white bar across the whole period.
                    double[] mydat = new double[1];
                    mydat[0] = pane.XAxis.Scale.Max;
                    AddBar(pane, clrBack, mydat);
                }
            }
            // Only the last chart in the stack, or a lone chart, shows X labels, with the first
            // and last labels skipped.
            if (igCntGraph == iMaxCount || iMaxCount == 1) {
                pane.XAxis.Scale.IsSkipFirstLabel = true;
                pane.XAxis.Scale.IsSkipLastLabel = true;
                pane.XAxis.Scale.IsVisible = true;
            }
            else pane.XAxis.Scale.IsVisible = false;
            masterPane.AxisChange(g);
        }
        public void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e) {
            // A new group refills the user list and hides the previous result, which no longer
            // matches the selection.
            GroupUI.FillddList(ddlUser, GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
            divData.Visible = false;
        }

        protected void Tabs1_ActiveTabChanged(object sender, EventArgs e) {
            // Switching tabs re-runs the report with the matching type index so the data and view
            // stay in step. The case labels must match the tab IDs in the markup.
            switch (Tabs1.ActiveTab.ID) {
                case "TabPanel1":
                    lblCapData.Visible = false;
                    ddlTypeRep.SelectedIndex = 0;
                    ShowRep();
                    ccCSD.Visible = true;
                    break;
                case "TabPanel2":
                    ccCSD.Visible = false;
                    ddlTypeRep.SelectedIndex = 1;
                    ShowRep();
                    lblCapData.Visible = true;
                    break;
            }
        }
    }
}
/*<FILEEND name="TrafInspPortal/Orgs/Activity.aspx.cs">*/
