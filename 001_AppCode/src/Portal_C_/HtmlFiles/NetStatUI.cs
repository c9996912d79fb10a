/*
 * Code-behind base for a network-statistics report page that shows the same data as a paged grid,
 * a horizontal bar chart or a pie chart. InitControls must run first: it stores the page's
 * controls in fields that every other method reads. After that, the tab handler picks the view,
 * the data object fetches rows, and SetMax works out the largest value. Grid rows are then drawn
 * by ProcessRow, and both charts by OnRenderGisto. Hidden fields carry maxima, the last period,
 * record counts and the scale flag across postbacks. Because of this, first-query and
 * period-change flags decide whether values are recomputed or read back.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Diagnostics.CodeAnalysis;
using System.Web.Profile;
using System.Data.SqlClient;
using GalleTia.Portal.Common;
using SQLite=TIPortal.SQLite;
using eWorld.UI;
using BasePages;
using GalleTia.Portal.Common.Parameters;
using CommonUI;

namespace TIPortal
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "<Ожидание>")]
    public partial class NetStatUI : BasePage
    {
        /// <summary>
        /// Service handle fetched when the page object is built; used to turn protocol numbers and
        /// IDN host names into display text.
        /// </summary>
        protected TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();
        /// <summary>
        /// View keys held in gsView and used as ddlTypeRep values; their order matches tabs 0, 1
        /// and 2.
        /// </summary>
        protected const string svTable = "svTable";
        protected const string svGisto = "svGisto";
        protected const string svCircle = "svCircle";

        /// <summary>
        /// Column names read from data rows; the sum and max columns are present only when the
        /// matching sort is chosen.
        /// </summary>
        protected const string cstrRx = "Rx";
        protected const string cstrTx = "Tx";
        protected const string cstrSumRT = "SumRT";
        protected const string cstrMaxRT = "MaxRT";
        /// <summary>
        /// Number of entries on one chart page.
        /// </summary>
        protected const int icObjPerPage = 10;
        protected bool IsBaseSort = false;

        /// <summary>
        /// Divisor that turns raw counts into the selected unit; set in SetMax and applied to grid
        /// cells and chart values.
        /// </summary>
        protected ulong ulfactor = 1;
        
        protected string strUnit;
        protected string strMPTitle;
        /// <summary>
        /// ulMax is the larger of the Rx and Tx maxima and picks the unit; ulMaxSort is the maximum
        /// of the sort column and scales grid bars.
        /// </summary>
        protected ulong ulMax;
        protected ulong ulMaxSort;
        /// <summary>
        /// Histogram X-axis maximum in display units, and the rounded value used as the shared axis
        /// limit.
        /// </summary>
        protected double dMaxX;
        protected double dMaxXFloor;

        //Local Controls
        private TextBox tbHost;
        private TextBox ntbProto;
        private TextBox ntbLocPort;
        private TextBox ntbPeerPort;
        private CheckBox cbScale;
        private CheckBox cbPackets;
        private CheckBox cbExtInfo;
        private DropDownList ddListSort;
        private DropDownList ddlTypeRep;
        private DropDownList ddListTypeRep;
        private DropDownList ddlUnit;
        private DropDownList ddlProto;
        private AjaxControlToolkit.TabContainer Tabs1;
        private HiddenField gsView;
        private HiddenField hfMax;
        private HiddenField hfMaxSort;
        private HiddenField hfMaxGraf;
        private HiddenField hfd1;
        private HiddenField hfd2;
        private HiddenField hfTypeRep;
        private HiddenField hfScale;
        private HiddenField hfBaseSort;
        private ZedGraph.Web.ZedGraphWeb ccCSG;
        private ZedGraph.Web.ZedGraphWeb ccCSD;
        private HtmlGenericControl divCntx;
        private Label lblNoInfo;
        private NavBarG nvBarG = new NavBarG();
        private GridView gv;

        /// <summary>
        /// Per-request flags: a first query after a tab change, maxima already computed, a changed
        /// period, a span over one day, a toggled scale, and a user rather than admin report.
        /// </summary>
        protected bool bFirstQuery = false;
        protected bool bCalcMax = false;
        protected bool bChangePeriod = false;
        protected bool IsPeriod = false;
        protected bool IsScaleChange = false;
        protected bool IsUserRep = false;
        /// <summary>
        /// Rows currently being measured or charted; ProcessRow may replace it with a one-row
        /// table, and GetGraphData fills it with the current chart page.
        /// </summary>
        protected DataTable dtData;
        private DateTime Start, End;

        /// <summary>
        /// Copies the page's controls into fields, and links both chart controls to OnRenderGisto.
        /// It also sets up the navigation bar, sets the title, and finds the filter boxes by ID, so
        /// it must run before any other member.
        /// </summary>
        protected void InitControls(string strMPTitle, CheckBox cbScale, DropDownList ddListSort, 
            DropDownList ddListTypeRep, 
            DropDownList ddlCurrPageG, DropDownList ddlUnit, AjaxControlToolkit.TabContainer Tabs1, HiddenField gsView, 
            HiddenField hfPages, HiddenField hfCurrPage, HiddenField hfMax, HiddenField hfMaxSort, HiddenField hfMaxGraf, 
            HiddenField hfd1, HiddenField hfd2, HiddenField hfScale,
            ZedGraph.Web.ZedGraphWeb ccCSG, ZedGraph.Web.ZedGraphWeb ccCSD, 
            CheckBox cbPackets, CheckBox cbExtInfo, DateTime Start, DateTime End, 
            HtmlGenericControl divNavBarG, Button btnStartG, Button btnPrevG, Button btnNextG, Button btnEndG, 
            Label lblCap1G, Label lblCap2G, DropDownList ddlTypeRep, HtmlGenericControl divCntx, Label lblNoInfo, 
            HiddenField hfBaseSort, GridView gv, bool IsUserRep)
        {
            ccCSG.RenderGraph += new ZedGraph.Web.ZedGraphWebControlEventHandler(OnRenderGisto);
            ccCSD.RenderGraph += new ZedGraph.Web.ZedGraphWebControlEventHandler(OnRenderGisto);
            this.strMPTitle = strMPTitle;
            this.cbScale = cbScale;
            this.ddListSort = ddListSort;
            this.ddListTypeRep = ddListTypeRep;
            this.ddlUnit = ddlUnit;
            this.Tabs1 = Tabs1;
            this.gsView = gsView;
            this.hfMax = hfMax;
            this.hfMaxSort = hfMaxSort;
            this.hfMaxGraf = hfMaxGraf;
            this.hfd1 = hfd1;
            this.hfd2 = hfd2;
            this.hfScale = hfScale;
            this.ccCSG = ccCSG;
            this.ccCSD = ccCSD;
            this.cbPackets = cbPackets;
            this.cbExtInfo = cbExtInfo;
            this.Start = Start;
            this.End = End;
            this.divCntx = divCntx;
            this.lblNoInfo = lblNoInfo;
            this.hfBaseSort = hfBaseSort;
            this.ddlTypeRep = ddlTypeRep;
            this.gv = gv;
            this.IsUserRep = IsUserRep;

            nvBarG.InitControls(divNavBarG, ddlCurrPageG, lblCap1G, lblCap2G, 
                btnStartG, btnPrevG, btnNextG, btnEndG, hfPages, hfCurrPage);
            
            Master.Page.Title = PageUI.GetCaption(strMPTitle);

            tbHost = (TextBox)BasePages.BasePage.FindControl(this, "tbHost");
            ddlProto = (DropDownList)BasePages.BasePage.FindControl(this, "ddlProto");
            ntbProto = (TextBox)BasePages.BasePage.FindControl(this, "ntbProto");
            ntbLocPort = (TextBox)BasePages.BasePage.FindControl(this, "ntbLocPort");
            ntbPeerPort = (TextBox)BasePages.BasePage.FindControl(this, "ntbPeerPort");
        }

        protected void FillElements(BasePage basePage)
        {
            // A user report needs a user, and any other report needs an admin; otherwise a no-info
            // message is shown and the content is hidden.
            if (IsUserRep ? !TI.IsUser() : !TI.IsAdmin())
            {
                PageUI.PutNoInfo(lblNoInfo);
                divCntx.Visible = false;
                return;
            }

            // On postbacks the lists already hold their items from the earlier render, so filling
            // them again would add duplicates.
            if (IsPostBack)
            {
                return;
            }

            BasePages.BasePage.ApplyLabelProp(basePage, "lblParam", Resources.tiportal.Form_ParamTitle, null);
            BasePages.BasePage.ApplyLabelProp(basePage, "lblHost", Resources.tiportal.Rep_Host + ":", null);
            BasePages.BasePage.ApplyLabelProp(basePage, "lblProto", Resources.tiportal.Rep_Protocol + ":", null);
            // Protocol filter values are IP protocol numbers, with "0" for all protocols and "-1"
            // for the other-protocol choice.
            ddlProto.Items.Add(new ListItem(Resources.tiportal.Form_AllText, "0"));
            ddlProto.Items.Add(new ListItem("TCP", "6"));
            ddlProto.Items.Add(new ListItem("UDP", "17"));
            ddlProto.Items.Add(new ListItem("ICMP", "1"));
            ddlProto.Items.Add(new ListItem(Resources.tiportal.Rep_AnotherText, "-1"));

            BasePages.BasePage.ApplyLabelProp(basePage, "lblLocPort", Resources.tiportal.Rep_LocPortText + ":", null);
            BasePages.BasePage.ApplyLabelProp(basePage, "lblPeerPort", Resources.tiportal.Rep_PeerPortText + ":", null);

            BasePages.BasePage.ApplyButtonProp(basePage, "btnClear", null, Resources.tiportal.Rep_btnClearText);

            // Index order matters: 0 in, 1 out, 2 sum, 3 max. ProcessRow, SetMax and OnRenderGisto
            // branch on these indexes.
            ddListSort.Items.Add(Resources.tiportal.Form_IngoingText);
            ddListSort.Items.Add(Resources.tiportal.Form_OutgoingText);
            ddListSort.Items.Add(Resources.tiportal.Form_SumInOutText);
            ddListSort.Items.Add(Resources.tiportal.Form_MaxValText);

            ddlTypeRep.Items.Add(new ListItem(Resources.tiportal.Form_btnTableText, svTable));
            ddlTypeRep.Items.Add(new ListItem(Resources.tiportal.Form_btnGistoText, svGisto));
            ddlTypeRep.Items.Add(new ListItem(Resources.tiportal.Form_btnCircleText, svCircle));

            // Tab headers follow the same order as ddlTypeRep, which btnStart_Click relies on when
            // mapping the selection to ActiveTabIndex.
            Tabs1.Tabs[0].HeaderText = Resources.tiportal.Form_btnTableText;
            Tabs1.Tabs[1].HeaderText = Resources.tiportal.Form_btnGistoText;
            Tabs1.Tabs[2].HeaderText = Resources.tiportal.Form_btnCircleText;
        }

        /// <summary>
        /// Restores defaults: table view, empty host and port filters, first item in each list, and
        /// the shared chart scale switched on.
        /// </summary>
        protected override void InitParams()
        {
            gsView.Value = svTable;
            tbHost.Text = null;
            ddlProto.SelectedIndex = 0;
            ntbProto.Text = "";
            ntbLocPort.Text = "";
            ntbPeerPort.Text = "";
            ddListSort.SelectedIndex = 0;
            ddlTypeRep.SelectedIndex = 0;
            ddlUnit.SelectedIndex = 0;
            cbScale.Checked = true;
            base.InitParams();
        }

        /// <summary>
        /// Clears the inputs, then hides the report tabs so no stale result stays on screen.
        /// </summary>
        protected override void btnReset_Click(object sender, EventArgs e)
        {
            InitParams();
            base.btnReset_Click(sender, e);
            Tabs1.Visible = false;
        }

        /// <summary>
        /// Records each filter control with its current value; list values are stored as selected
        /// indexes, not text.
        /// </summary>
        protected override void DoProfileComponent()
        {
            ProfileComponent(gsView, gsView.Value);
            ProfileComponent(tbHost, tbHost.Text);
            ProfileComponent(ddlProto, ddlProto.SelectedIndex);
            ProfileComponent(ntbProto, ntbProto.Text);
            ProfileComponent(ntbLocPort, ntbLocPort.Text);
            ProfileComponent(ntbPeerPort, ntbPeerPort.Text);
            ProfileComponent(ddListSort, ddListSort.SelectedIndex);
            ProfileComponent(ddlTypeRep, ddlTypeRep.SelectedIndex);
            ProfileComponent(ddlUnit, ddlUnit.SelectedIndex);
            ProfileComponent(cbScale, cbScale.Checked);
        }

        /// <summary>
        /// hfScale stores the last applied scale state as "1" or "0". A mismatch with the check box
        /// marks a toggle, so SetMax recomputes. An empty value counts as no change.
        /// </summary>
        protected virtual void ShowRep()
        {
            if((cbScale.Checked && hfScale.Value == "0") || (!cbScale.Checked && hfScale.Value == "1"))
            {
                IsScaleChange = true;
                hfScale.Value = cbScale.Checked ? "1" : "0";
            }
            SaveProfile();
            if (gsView.Value == svTable)
            {
                // Grid page size comes from the user's profile rows-per-page setting.
                gv.PageSize = MainProfile.RowsPerPage;
            }
        }

        protected virtual TIDataObjects.NetStatData CreateDataObject()
        {
            // The pie view shows only next and previous pager buttons; the other views get
            // numbered pages.
            gv.PagerSettings.Mode = gsView.Value == svCircle ? PagerButtons.NextPrevious : PagerButtons.NumericFirstLast;
            // The period is compared as text with the values stored on the last request. A
            // difference sets bChangePeriod, which forces maxima and counts to be recomputed later
            // in this request.
            bChangePeriod = Start.ToString() != hfd1.Value || End.ToString() != hfd2.Value;
            if (bChangePeriod)
            {
                hfd1.Value = Start.ToString();
                hfd2.Value = End.ToString();
            }
            // Returns null at this level; only the pager mode and period bookkeeping happen here.
            return null;
        }

        /// <summary>
        /// ObjectDataSource hook: hands the data source the same object stored in dataObject, so
        /// later max lookups query the same object.
        /// </summary>
        protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
        {
            dataObject = CreateDataObject();
            e.ObjectInstance = dataObject;
        }

        #region Report

        /// <summary>
        /// Shows the tabs and starts the report from the first page.
        /// </summary>
        protected override void DoShowRep()
        {
            Tabs1.Visible = true;
            btnStart_Click(null, null);
        }

        protected void ProcessHeader(GridViewRowEventArgs e, string[] strHeaderArr)
        {
            // IsPeriod is set when the span exceeds one day; ProcessRow passes it to the
            // period-cell formatter.
            if((End - Start).TotalDays > 1)
            {
                IsPeriod = true;
            }
            PageUI.SetGWHeader(1, e, strHeaderArr);
            // On a first query or period change the maximum is not known yet, so ProcessRow
            // computes it from the first bound row instead.
            if (!bFirstQuery && !bChangePeriod)
            {
                SetMax();
            }
            // hfBaseSort is reset to "0" each time a header row is processed.
            hfBaseSort.Value = "0";
        }

        protected void ProcessRow(GridViewRowEventArgs e)
        {
            // Because && binds tighter than ||, this runs for the first row of a new query, or for
            // any row after a period change. SetMax sets bCalcMax and clears bChangePeriod, so
            // only the first row gets here. That row becomes a one-row dtData that SetMax reads as
            // row 0.
            if (!bCalcMax && bFirstQuery || bChangePeriod)
            {
                object Rx = DataBinder.Eval(e.Row.DataItem, cstrRx);
                object Tx = DataBinder.Eval(e.Row.DataItem, cstrTx);
                dtData = new DataTable();
                dtData.Columns.Add(cstrRx);
                dtData.Columns.Add(cstrTx);
                if (ddListSort.SelectedIndex == 2)
                {
                    dtData.Columns.Add(cstrSumRT);
                    dtData.Rows.Add(new object[3]{
                        Rx, Tx, DataBinder.Eval(e.Row.DataItem, cstrSumRT)
                    });
                }
                else if (ddListSort.SelectedIndex == 3)
                {
                    dtData.Columns.Add(cstrMaxRT);
                    dtData.Rows.Add(new object[3]{
                        Rx, Tx, DataBinder.Eval(e.Row.DataItem, cstrMaxRT)
                    });
                }
                else
                {
                    dtData.Rows.Add(new object[2]{
                        Rx, Tx
                    });
                }
                SetMax();
            }
            
            double rx = 0;
            double tx = 0;
            string sRx = (string)DataBinder.Eval(e.Row.DataItem, cstrRx);
            string sTx = (string)DataBinder.Eval(e.Row.DataItem, cstrTx);

            rx = double.Parse(sRx);
            tx = double.Parse(sTx);

            double iPercent = 0;
            Image img = new Image();

            // Divisor for bar width; falls back to 1 when the sort maximum is zero so the division
            // stays finite.
            double ul = 1;
            if (ulMaxSort != 0)
            {
                ul = ulMaxSort;
            }
            
            // The bar is 50 pixels at most and is scaled by the sort column. For example, rx 300
            // against ulMaxSort 1200 gives 50*300/1200 = 12.5. Sort 3 uses the larger of rx and
            // tx.
            if (ddListSort.SelectedIndex == 0)
            {
                iPercent = 50*rx/ul;
                img.ImageUrl = "~/Images/rx.gif";
            }
            else if (ddListSort.SelectedIndex == 1)
            {
                iPercent = 50 * tx / ul;
                img.ImageUrl = "~/Images/tx.gif";
            }
            else if (ddListSort.SelectedIndex == 2)
            {
                iPercent = 50 * (rx + tx) / ul;
                img.ImageUrl = "~/Images/sum.gif";
            }
            else if (ddListSort.SelectedIndex == 3)
            {
                if (rx > tx)
                {
                    iPercent = 50 * rx / ul;
                }
                else
                {
                    iPercent = 50 * tx / ul;
                }
                img.ImageUrl = "~/Images/max.gif";
            }

            // A coloured part is drawn only for a positive share, and its width is capped at 50.
            if (iPercent > 0)
            {
                img.Height = 7;

                if (iPercent <= 50)
                {
                    img.Width = (int)iPercent;
                }
                else
                {
                    img.Width = 50;
                }
                img.BorderColor = System.Drawing.Color.Black;
                img.BorderWidth = 1;

                e.Row.Cells[0].Controls.Add(img);
            }

            // A white filler completes the 50-pixel bar. With 12.5 the coloured part is 12 wide
            // and the filler is 50 - 12 = 38. Below 1 the coloured part is zero width or absent,
            // so the filler draws its own left border.
            if (iPercent < 50)
            {
                Image img1 = new Image();
                img1.ImageUrl = "~/Images/white.gif";

                img1.Height = 7;
                img1.Width = 50 - (int)iPercent;
                img1.BorderColor = System.Drawing.Color.Black;

                img1.Style.Add("border-top", "1px solid black");
                img1.Style.Add("border-right", "1px solid black");
                img1.Style.Add("border-bottom", "1px solid black");
                if (iPercent < 1)
                {
                    img1.Style.Add("border-left", "1px solid black");
                }

                e.Row.Cells[0].Controls.Add(img1);
            }


            // Fresh service handle, local to this row.
            TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();
            // PeerIP is stored as an integer and shown in dotted form. Admin reports wrap it in an
            // IP-info button.
            string sPeerIP = SQLite.GetIpStringFromInt(int.Parse((string)DataBinder.Eval(e.Row.DataItem, "PeerIP")));
            e.Row.Cells[1].Text = IsUserRep ? sPeerIP : PageUI.GetIPInfoButton(sPeerIP);
            string host = (string)DataBinder.Eval(e.Row.DataItem, "Host");

            string hostName = host;
            string strHTTP = "http://";
            if (hostName.Trim().Length > 0 && hostName != "???")
            {
                if (!hostName.StartsWith(strHTTP))
                {
                    hostName = strHTTP + Serv.IDNToUnicode(hostName);
                }
                else
                {
                    hostName = hostName.Substring(strHTTP.Length, hostName.Length - strHTTP.Length);
                    hostName = strHTTP + Serv.IDNToUnicode(hostName);
                }
            }

            // The link falls back to the peer IP when no host name is known; the link target also
            // uses the peer port.
            if (host.Trim().Length == 0 || host == "???")
            {
                host = sPeerIP;
            }

            string sLocPort = (string)DataBinder.Eval(e.Row.DataItem, "LocPort");
            string sPeerPort = (string)DataBinder.Eval(e.Row.DataItem, "PeerPort");

            string linkHost = PageUI.GetLinkString(host, sPeerPort);

            HyperLink hl = new HyperLink();
            // The host text is HTML-encoded because it comes from the data rows.
            hl.Text = HttpUtility.HtmlEncode(hostName);
            hl.NavigateUrl = linkHost;
            hl.Target = "_blank";
            e.Row.Cells[2].Controls.Add(hl);

            // Cell 3 holds the protocol number from binding; it is parsed and replaced by the
            // protocol name, plus "/application" when AppProto is positive.
            int iProto = int.Parse(e.Row.Cells[3].Text);
            int iAppProto = int.Parse((string)DataBinder.Eval(e.Row.DataItem, "AppProto"));

            e.Row.Cells[3].Text = Serv.IPProtoAsString(iProto);
            if (iAppProto > 0)
            {
                e.Row.Cells[3].Text += "/" + Serv.AppProtoAsString(iAppProto);
            }

            // Ports are appended as "local - peer" when both are known, "< local" or "> peer" when
            // only one is known, and nothing when both are "0".
            if (sLocPort != "0" && sPeerPort != "0")
            {
                e.Row.Cells[3].Text += " " + sLocPort + " - " + sPeerPort;
            }
            else if (sLocPort != "0")
            {
                e.Row.Cells[3].Text += " < " + sLocPort;
            }
            else if (sPeerPort != "0")
            {
                e.Row.Cells[3].Text += " > " + sPeerPort;
            }

            // Byte counts are divided by ulfactor. Unit index 1 keeps the default number format;
            // other units use the currency-style format string.
            double r = rx / ulfactor;
            e.Row.Cells[4].Text = r.ToString(ddlUnit.SelectedIndex == 1 ? null : Resources.tiportal.CurFormatString);

            double t = tx / ulfactor;
            // Column positions differ between user and admin grids: Tx is in cell 5 or 6, cost in
            // 6 or 8, and period in 7 or 11.
            e.Row.Cells[IsUserRep ? 5 : 6].Text = t.ToString(ddlUnit.SelectedIndex == 1 ? null : Resources.tiportal.CurFormatString);

            string sCostStatus = null;
            Label lb = new Label();
            int iRx = 0;
            int iTx = 0;
            // Cost flags that fail to parse stay 0.
            int.TryParse((string)DataBinder.Eval(e.Row.DataItem, "CostRx"), out iRx);
            int.TryParse((string)DataBinder.Eval(e.Row.DataItem, "CostTx"), out iTx);

            // User reports, and admin report type 0, show the tariff name. With no tariff, they
            // show the no-cost text only when both cost flags are 0. Other types except 3 show the
            // control attribute text when both flags are 1. Type 3 leaves the cell empty.
            if (IsUserRep || ddListTypeRep.SelectedIndex == 0)
            {
                string tariff = (string)DataBinder.Eval(e.Row.DataItem, "Tariff");
                if (String.IsNullOrEmpty(tariff))
                {
                    if (iRx == 0 && iTx == 0)
                    {
                        sCostStatus = Resources.tiportal.Form_NoCostText;
                    }
                }
                else
                {
                    sCostStatus = TI.GetDBTariffAttr(tariff, "DisplayName")[0];
                }
            }
            else if (ddListTypeRep.SelectedIndex != 3)
            {
                sCostStatus = iRx == 1 && iTx == 1 ? Resources.tiportal.Rep_NetStatCtrlAttr : "";
            }

            // Cost text is shortened to 15 characters by SetShrinkText.
            PageUI.SetShrinkText(e.Row.Cells[IsUserRep ? 6 : 8], sCostStatus, 15);

            e.Row.Cells[IsUserRep ? 7 : 11].Text = PageUI.GetLocNSPeriod(IsPeriod, (string)DataBinder.Eval(e.Row.DataItem, "Time1"),
                (string)DataBinder.Eval(e.Row.DataItem, "Time2"));
        }

        /// <summary>
        /// Loads the current chart page into dtData and sets up paging. It then computes maxima
        /// and, for a shared histogram scale, the axis limit.
        /// </summary>
        protected void GetGraphData()
        {
            int iMaxGraf;
            TIDataObjects.NetStatData dientNS = CreateDataObject(); ;
            dataObject = dientNS;
            if (gsView.Value == svGisto)
            {
                // The histogram's total record count is queried again only on a first query or a
                // period change. Otherwise it is read back from hfMaxGraf, kept from an earlier
                // request.
                if (bFirstQuery || bChangePeriod)
                {
                    // A new query starts again from page 0.
                    if (bFirstQuery && nvBarG.iCurrPage > 0)
                    {
                        nvBarG.iCurrPage = 0;
                        nvBarG.InitNavBarG();
                    }
                    iMaxGraf = dientNS.GetGrafCountRecords();
                    hfMaxGraf.Value = iMaxGraf.ToString();
                }
                else
                {
                    iMaxGraf = Int32.Parse(hfMaxGraf.Value);
                }

                nvBarG.SetPanel(iMaxGraf, icObjPerPage);
            }
            else
            {
                // The pie view always requests one page of icObjPerPage entries from the first
                // element set by the navigation bar.
                nvBarG.iCountPerPage = icObjPerPage;
            }

            DataSet ds = dientNS.GetData("", nvBarG.iStartElem, nvBarG.iCountPerPage);
            // An empty result is accepted; any other failure shows the error text and leaves
            // dtData unchanged.
            if (dataObject.queryResult != TIDataObjects.TIBasicDataObject.QueryResult.OK
                && dataObject.queryResult != TIDataObjects.TIBasicDataObject.QueryResult.EmptyResultSet)
            {
                PageUI.SetInfo(lblNoInfo, dataObject.errorStr);
                return;
            }
            dtData = ds.Tables[0];
            int iCount = 0;
            // For the pie, the page count and end element shrink to the rows actually returned;
            // for example, 4 rows give a count and end of 4.
            if (gsView.Value == svCircle)
            {
                iCount = dtData.Rows.Count;
                if (iCount < icObjPerPage)
                {
                    nvBarG.iCountPerPage = iCount;
                }
                else
                {
                    nvBarG.iCountPerPage = icObjPerPage;
                }
                nvBarG.iEndElem = nvBarG.iCountPerPage;
            }
            SetMax();
            // The shared scale converts ulMax to display units and rounds it with FloorMax; for
            // example, ulMax 3072 with ulfactor 1024 gives dMaxX 3.0.
            if (gsView.Value == svGisto && cbScale.Checked)
            {
                dMaxX = (double)ulMax / (double)ulfactor;
                dMaxXFloor = TiUtil.FloorMax(dMaxX);
            }
        }

        /// <summary>
        /// Returns the maximum of one direction from row 0 of a table sorted by sortRT. A histogram
        /// without the shared scale asks only for the row at the current page start. Otherwise the
        /// whole result is queried. Tx reads the Tx column and every other sort reads Rx. A missing
        /// table or an unparsable value yields 0.
        /// </summary>
        protected ulong GetMax(TIDataObjects.NetStatData.SortTypeRT sortRT)
        {
            ulong ul = 0;
            DataTable dtTemp = null;
            if (gsView.Value == svGisto && !cbScale.Checked)
            {
                dtTemp = ((TIDataObjects.NetStatData)dataObject).GetDataTable(sortRT, nvBarG.iStartElem, 1);
            }
            else
            {
                dtTemp = ((TIDataObjects.NetStatData)dataObject).GetDataTable(sortRT);
            }

            if (dtTemp != null)
            {
                string strSort = cstrRx;
                if (sortRT == TIDataObjects.NetStatData.SortTypeRT.Tx)
                {
                    strSort = cstrTx;
                }
                ulong.TryParse(dtTemp.Rows[0][strSort].ToString(), out ul);
            }

            return ul;
        }

        /// <summary>
        /// Sets ulMaxSort, ulMax, the unit text and ulfactor. They are recomputed on a first
        /// uncalculated query, a period change, a per-page histogram scale or a scale toggle.
        /// Otherwise they are read back from hidden fields. New values are written to those fields,
        /// bCalcMax is set and bChangePeriod is cleared.
        /// </summary>
        protected void SetMax()
        {
            bool isResetAfterCalc = false;
            if (!bCalcMax && bFirstQuery || bChangePeriod ||
                (gsView.Value == svGisto && !cbScale.Checked) || IsScaleChange)
            {
                // With no data both maxima become 0, so the bar divisor falls back to 1 and the
                // unit is chosen for zero.
                if (dtData == null)
                {
                    ulMaxSort = 0;
                    ulMax = 0;
                    hfMaxSort.Value = ulMaxSort.ToString();
                    hfMax.Value = ulMax.ToString();
                    bCalcMax = true;
                    bChangePeriod = false;
                }
                else if (dtData.Rows.Count > 0)
                {
                    ulong maxRx = 0, maxTx = 0;

                    DataTable dtTempData = null;
                    // After a period change on a later page, the current rows do not start at the
                    // overall top, so the full result table is used for the maximum. The page rows
                    // are put back afterwards.
                    if (bChangePeriod)
                    {
                        if ((gsView.Value == svTable && gv.PageIndex > 0)
                            || (gsView.Value == svGisto && Int32.Parse(nvBarG.hfCurrPage.Value) > 0))
                        {
                            isResetAfterCalc = true;
                            dtTempData = dtData;
                            dtData = ((TIDataObjects.NetStatData)dataObject).GetDataTable();
                        }
                    }

                    // A scale toggle measures either the full table (shared scale) or the single
                    // row at the current page start (per-page scale). The current rows are
                    // restored after the measurement.
                    if (IsScaleChange)
                    {
                        dtTempData = dtData;
                        dtData = cbScale.Checked ?
                            ((TIDataObjects.NetStatData)dataObject).GetDataTable() :
                            ((TIDataObjects.NetStatData)dataObject).GetDataTable((TIDataObjects.NetStatData.SortTypeRT)ddListSort.SelectedIndex, 
                                nvBarG.iStartElem, 1);
                    }

                    // Row 0 of the sort column gives ulMaxSort. The table view also fetches the
                    // other direction's maximum. For example, Rx sort with row 0 Rx 800 and Tx
                    // maximum 1200 gives ulMaxSort 800 and ulMax 1200. Max sort (3) uses its
                    // column for both.
                    if (ddListSort.SelectedIndex == 0)
                    {
                        ulMaxSort = ulong.Parse(dtData.Rows[0][cstrRx].ToString());
                        maxRx = ulMaxSort;
                        if (gsView.Value == svTable)
                        {
                            maxTx = GetMax(TIDataObjects.NetStatData.SortTypeRT.Tx);
                        }
                    }
                    else if (ddListSort.SelectedIndex == 1)
                    {
                        ulMaxSort = ulong.Parse(dtData.Rows[0][cstrTx].ToString());
                        maxTx = ulMaxSort;
                        if (gsView.Value == svTable)
                        {
                            maxRx = GetMax(TIDataObjects.NetStatData.SortTypeRT.Rx);
                        }
                    }
                    else if (ddListSort.SelectedIndex == 2)
                    {
                        ulMaxSort = ulong.Parse(dtData.Rows[0][cstrSumRT].ToString());
                        if (gsView.Value == svTable)
                        {
                            maxRx = GetMax(TIDataObjects.NetStatData.SortTypeRT.Rx);
                            maxTx = GetMax(TIDataObjects.NetStatData.SortTypeRT.Tx);
                        }
                        else
                        {
                            maxRx = ulMaxSort;
                        }
                    }
                    else if (ddListSort.SelectedIndex == 3)
                    {
                        ulMaxSort = ulong.Parse(dtData.Rows[0][cstrMaxRT].ToString());
                        maxRx = ulMaxSort;
                    }

                    // When both directions are 0, ulMax keeps its earlier value.
                    if (maxRx > 0 || maxTx > 0)
                    {
                        ulMax = maxRx > maxTx ? maxRx : maxTx;
                    }

                    hfMaxSort.Value = ulMaxSort.ToString();
                    hfMax.Value = ulMax.ToString();
                    bCalcMax = true;
                    bChangePeriod = false;

                    if (isResetAfterCalc || IsScaleChange)
                    {
                        dtData = dtTempData;
                    }
                }
            }
            else
            {
                ulMaxSort = ulong.Parse(hfMaxSort.Value);
                ulMax = ulong.Parse(hfMax.Value);
            }
            // A chosen unit (index above 0) sets ulfactor from the list; index 0 picks the unit
            // automatically from ulMax.
            strUnit = ddlUnit.SelectedIndex > 0 ? 
                PageUI.GetUnit(ddlUnit, ref ulfactor) : TiUtil.GetUnitAuto(ulMax, out ulfactor);
            // The grid caption of "ReportingControl1" is read by reflection. Its {0} placeholder
            // is filled with ", unit", or with the unit text unchanged when that text is null or
            // empty.
            if (!bFirstQuery || isResetAfterCalc)
            {
                Control ctlReporting = BasePage.FindControl(this, "ReportingControl1");
                if (ctlReporting != null)
                {
                    Label ctlLabel = null;
                    Object lb = Reflection.GetPropertyValue(ctlReporting, "GridCaption");
                    if (lb != null)
                    {
                        ctlLabel = (Label)lb;
                    }
                    if (ctlLabel != null)
                    {
                        ctlLabel.Text = String.Format(ctlLabel.Text, !String.IsNullOrEmpty(strUnit) ? ", " + strUnit : strUnit);
                    }
                }
            }
        }

        /// <summary>
        /// Navigation handlers move the chart page in the navigation bar and then rebuild the
        /// report.
        /// </summary>
        protected void ddlCurrPage_SelectedIndexChanged(object sender, EventArgs e)
        {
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
            // Resets paging, selects the tab for the chosen view, and then runs the tab handler
            // directly, because setting ActiveTabIndex in code does not raise its event here.
            nvBarG.InitNavBarG();
            if (ddlTypeRep.SelectedValue == svTable)
            {
                Tabs1.ActiveTabIndex = 0;
            }
            else if (ddlTypeRep.SelectedValue == svGisto)
            {
                Tabs1.ActiveTabIndex = 1;
            }
            else if (ddlTypeRep.SelectedValue == svCircle)
            {
                Tabs1.ActiveTabIndex = 2;
            }
            Tabs1_ActiveTabChanged(sender, e);
        }

        protected void btnEnd_Click(object sender, EventArgs e)
        {
            nvBarG.btnEnd_Click(sender, e);
            ShowRep();
        }

        protected void Tabs1_ActiveTabChanged(object sender, EventArgs e)
        {
            // Each tab sets gsView and ddlTypeRep to its view and shows only that view's control.
            // The navigation bar is hidden for the table and pie views; the histogram leaves it as
            // it is.
            switch (Tabs1.ActiveTab.ID)
            {
                case "TabPanel1":
                    {
                        gsView.Value = svTable;
                        ddlTypeRep.SelectedIndex = 0;
                        gv.Visible = true;
                        ccCSG.Visible = false;
                        ccCSD.Visible = false;
                        nvBarG.divNavBarG.Visible = false;
                        break;
                    }
                case "TabPanel2":
                    {
                        gsView.Value = svGisto;
                        ddlTypeRep.SelectedIndex = 1;
                        gv.Visible = false;
                        ccCSD.Visible = false;
                        ccCSG.Visible = true;
                        break;
                    }
                case "TabPanel3":
                    {
                        gsView.Value = svCircle;
                        ddlTypeRep.SelectedIndex = 2;
                        gv.Visible = false;
                        nvBarG.divNavBarG.Visible = false;
                        ccCSG.Visible = false;
                        ccCSD.Visible = true;
                        break;
                    }
            }
            // Every tab switch counts as a new query, so counts and maxima are recomputed.
            bFirstQuery = true;
            ShowRep();
        }
        #endregion

        /// <summary>
        /// A new sort order restarts the report, because maxima and bar scaling depend on the sort
        /// column.
        /// </summary>
        protected void ddlListSort_Index_Changed(object sender, EventArgs e)
        {
            DoShowRep();
        }

        /// <summary>
        /// Рисует строки NetStat текущей страницы (dtData): гистограмму входящего и исходящего
        /// трафика по узлам (svGisto) или круговую диаграмму по выбранной сортировке (svCircle)
        /// </summary>
        protected void OnRenderGisto(ZedGraph.Web.ZedGraphWeb zgw, System.Drawing.Graphics g, ZedGraph.MasterPane masterPane)
        {
            // The chart title comes from the data object's caption when it is a NetStatData,
            // otherwise from the page title. Its {0} takes ", unit" the same way as the grid
            // caption.
            ZedGraph.GraphPane pane = masterPane[0];
            string strCaption = dataObject is TIDataObjects.NetStatData ?
                ((TIDataObjects.NetStatData)dataObject).GetCaption() : strMPTitle + "{0}";
            pane.Title.Text = String.Format(strCaption, !String.IsNullOrEmpty(strUnit) ? ", " + strUnit : strUnit);
            pane.Border.IsVisible = false;
            pane.IsFontsScaled = false;

            // Chart data needs rows and an Rx column; otherwise the title gets the empty-data note
            // and no curves are added.
            bool bData = dtData != null && dtData.Rows.Count > 0 && dtData.Columns.Contains(cstrRx);
            if (bData)
            {
                int iCount = dtData.Rows.Count;
                string[] strLabels = new string[iCount];
                double[] rxArr = new double[iCount];
                double[] txArr = new double[iCount];
                double[] totalArr = new double[iCount];
                string strFormat = ulfactor > 1 ? Resources.tiportal.CurFormatString : "";

                for (int i = 0; i < iCount; i++)
                {
                    DataRow row = dtData.Rows[i];
                    // Values that fail to parse stay 0. Each value is divided by ulfactor, then
                    // totalArr takes the sort measure (Tx, sum, larger of the two, or Rx for index
                    // 0).
                    double.TryParse(row[cstrRx].ToString(), out rxArr[i]);
                    double.TryParse(row[cstrTx].ToString(), out txArr[i]);
                    rxArr[i] /= ulfactor;
                    txArr[i] /= ulfactor;
                    if (ddListSort.SelectedIndex == 1)
                        totalArr[i] = txArr[i];
                    else if (ddListSort.SelectedIndex == 2)
                        totalArr[i] = rxArr[i] + txArr[i];
                    else if (ddListSort.SelectedIndex == 3)
                        totalArr[i] = rxArr[i] > txArr[i] ? rxArr[i] : txArr[i];
                    else
                        totalArr[i] = rxArr[i];

                    // подпись: узел, а если его нет - IP
                    string host = dtData.Columns.Contains("Host") ? row["Host"].ToString() : "";
                    // Labels use the Unicode host name, or the dotted peer IP when the host is
                    // blank or "???"; pie labels are prefixed with the value.
                    if (host.Trim().Length > 0 && host != "???")
                        strLabels[i] = Serv.IDNToUnicode(host);
                    else
                        strLabels[i] = SQLite.GetIpStringFromInt(int.Parse(row["PeerIP"].ToString()));

                    if (gsView.Value == svCircle)
                        strLabels[i] = totalArr[i].ToString(strFormat) + " - " + strLabels[i];
                }

                if (gsView.Value == svCircle)
                {
                    pane.AddPieSlices(totalArr, strLabels);
                    pane.Legend.IsVisible = false;
                }
                else
                {
                    // Bars are horizontal: each value is the X coordinate and the row index is Y.
                    // The text Y axis is reversed, so the first row is drawn at the top.
                    ZedGraph.PointPairList rxP = new ZedGraph.PointPairList();
                    ZedGraph.PointPairList txP = new ZedGraph.PointPairList();
                    for (int i = 0; i < iCount; i++)
                    {
                        rxP.Add(rxArr[i], i);
                        txP.Add(txArr[i], i);
                    }
                    ZedGraph.BarItem barRx = pane.AddBar(Resources.tiportal.Rep_RxTitle, rxP, System.Drawing.Color.SteelBlue);
                    barRx.Bar.Fill = new ZedGraph.Fill(System.Drawing.Color.SteelBlue, System.Drawing.Color.White, System.Drawing.Color.SteelBlue, 90);
                    ZedGraph.BarItem barTx = pane.AddBar(Resources.tiportal.Rep_TxTitle, txP, System.Drawing.Color.IndianRed);
                    barTx.Bar.Fill = new ZedGraph.Fill(System.Drawing.Color.IndianRed, System.Drawing.Color.White, System.Drawing.Color.IndianRed, 90);

                    pane.YAxis.Type = ZedGraph.AxisType.Text;
                    pane.YAxis.Scale.TextLabels = strLabels;
                    pane.YAxis.Scale.FontSpec.Size = 12f;
                    pane.BarSettings.Base = ZedGraph.BarBase.Y;
                    pane.YAxis.Scale.IsReverse = true;
                    // общий масштаб для всех страниц гистограммы
                    if (cbScale.Checked && dMaxXFloor > 0)
                    {
                        pane.XAxis.Scale.Min = 0;
                        pane.XAxis.Scale.Max = dMaxXFloor;
                    }
                }
            }
            else
                pane.Title.Text += ", " + Resources.tiportal.Rep_EmptyData;

            pane.Chart.Fill = new ZedGraph.Fill(System.Drawing.Color.White, System.Drawing.Color.LightSteelBlue, 270F);
            // Axis ranges are computed after all curves are added. Bar value labels come after
            // that, because their positions depend on the final scale.
            masterPane.AxisChange(g);

            if (bData && gsView.Value == svGisto)
                ZedGraph.BarItem.CreateBarLabels(pane, false, ulfactor > 1 ? Resources.tiportal.CurFormatString : "");
        }
    }
}
