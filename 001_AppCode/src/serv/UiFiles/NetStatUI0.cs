/*
 * Builds the numeric network-statistics report page in three views: a paged grid, a horizontal
 * histogram and a pie chart. Derived pages pass their controls into InitControls, then call
 * FillElements. Each query goes through ShowRep and a data object from CreateDataObject. Grid rows
 * are decorated by ProcessHeader and ProcessRow, while the charts are filled by GetGraphData and
 * drawn in OnRenderGisto. Per-request flags (bFirstQuery, bChangePeriod, bCalcMax, IsScaleChange)
 * decide whether SetMax recomputes the maxima from data or reloads them from hidden fields. The
 * hidden fields hfMax, hfMaxSort, hfMaxGraf, hfd1, hfd2 and hfScale carry state between postbacks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using TrafInsp;
using ZedGraph;
using ZedGraph.Web;
using TIDataObjects;
using TIPortal;
using AjaxControlToolkit;

namespace TIPortal
{
    /// <summary>
    /// Числовые отчеты по сетевой статистике
    /// </summary>
    public class NetStatUI0 : BasePages.BasePage
    {
        #region Константы

        // экраны отчета
        protected const string svTable = "svTable";
        protected const string svGisto = "svGisto";
        protected const string svCircle = "svCircle";
        /// <summary>
        /// Column names read from the data rows; SetMax reads the sort column from the first row,
        /// chosen by ddListSort index 0 to 3 in the same order as these constants.
        /// </summary>
        protected const string cstrRx = "Rx";
        protected const string cstrTx = "Tx";
        protected const string cstrSumRT = "SumRT";
        protected const string cstrMaxRT = "MaxRT";
        /// <summary>
        /// Number of objects per chart page, used both for histogram paging and as the upper limit
        /// of pie slices.
        /// </summary>
        protected const int    icObjPerPage = 10;

        #endregion

        #region Поля

        protected bool IsBaseSort;
        /// <summary>
        /// Unit label from SetMax, appended to grid and chart captions.
        /// </summary>
        protected string strUnit;
        protected string strMPTitle;
        /// <summary>
        /// Largest of the Rx and Tx maxima, used to choose the automatic unit and the common
        /// histogram scale.
        /// </summary>
        protected ulong ulMax;
        /// <summary>
        /// Value of the sort column in the top row; ProcessRow scales every row's bar relative to
        /// it.
        /// </summary>
        protected ulong ulMaxSort;
        /// <summary>
        /// dMaxX is ulMax converted to the display unit; dMaxXFloor is the value TiUtil.FloorMax
        /// derives from it, used as the X axis maximum when the common scale is on.
        /// </summary>
        protected double dMaxX;
        protected double dMaxXFloor;
        /// <summary>
        /// Rows used for maxima and charts; in grid mode ProcessRow replaces it with a one-row
        /// table built from the first data row.
        /// </summary>
        protected DataTable dtData;
        protected bool bFirstQuery;            // первый запрос на вывод
        /// <summary>
        /// Set by SetMax once the maxima have been computed in this request, so later grid rows
        /// skip recalculation.
        /// </summary>
        protected bool bCalcMax;               // вычисление максимума
        protected bool bChangePeriod;          // запрос после смены периода
        protected bool IsPeriod;               // вывод информации по 2м датам
        protected bool IsScaleChange;          // запрос после смены шкалы

        /// <summary>
        /// Service used to turn protocol numbers into display names; it is obtained from the
        /// current identity when the page instance is constructed.
        /// </summary>
        protected TrafInsp.ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        /// <summary>
        /// Divisor for converting byte counts into the display unit; it is set by SetMax through
        /// GetUnit or GetUnitAuto, and 1 means bytes.
        /// </summary>
        protected ulong ulfactor = 1;

        // элементы страницы аспкс
        private TextBox txbFDateStart, txbFDateEnd, tbHost, ntbProto, ntbLocPort, ntbPeerPort;
        private CheckBox cbScale;
        private DropDownList ddListSort, ddlTypeRep, ddListTypeRep, ddlUnit, ddlProto;
        private TabContainer Tabs, Tabs1;
        private HiddenField gsView, hfMax, hfMaxSort, hfMaxGraf, hfd1, hfd2, hfTypeRep, hfScale, hfBaseSort;
        private ZedGraphWeb ccCSG, ccCSD;
        private HtmlGenericControl divCntx;
        private Label lblNoInfo;
        private GridView gv;

        #endregion

        #region Инициализация и экран

        /// <summary>
        /// True for the user version of the report: it changes the access check, the tariff column
        /// logic and the column index of the period cell.
        /// </summary>
        protected bool IsUserRep;
        ///<summary>
        /// Инициализация переменных страницы
        ///</summary>
        protected void InitControls(
            string strMPTitle,
            CheckBox cbScale,
            DropDownList ddListSort,
            DropDownList ddListTypeRep,
            DropDownList ddlCurrPageG,
            DropDownList ddlUnit,
            TabContainer Tabs1,
            HiddenField gsView,
            HiddenField hfPages,
            HiddenField hfCurrPage,
            HiddenField hfMax,
            HiddenField hfMaxSort,
            HiddenField hfMaxGraf,
            HiddenField hfd1,
            HiddenField hfd2,
            HiddenField hfScale,
            ZedGraphWeb ccCSG,
            ZedGraphWeb ccCSD,
            TextBox txbFDateStart,
            TextBox txbFDateEnd,
            HtmlGenericControl divNavBarG,
            Button btnStartG,
            Button btnPrevG,
            Button btnNextG,
            Button btnEndG,
            Label lblCap1G,
            Label lblCap2G,
            DropDownList ddlTypeRep,
            HtmlGenericControl divCntx,
            Label lblNoInfo,
            HiddenField hfBaseSort,
            GridView gv,
            bool IsUserRep)
        {
            // Both charts render through the same handler, which reads gsView to decide between
            // bars and pie slices.
            ccCSG.RenderGraph += new ZedGraphWebControlEventHandler(OnRenderGisto);
            ccCSD.RenderGraph += new ZedGraphWebControlEventHandler(OnRenderGisto);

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
            this.txbFDateStart = txbFDateStart;
            this.txbFDateEnd = txbFDateEnd;
            this.divCntx = divCntx;
            this.lblNoInfo = lblNoInfo;
            this.hfBaseSort = hfBaseSort;
            this.ddlTypeRep = ddlTypeRep;
            this.gv = gv;
            this.IsUserRep = IsUserRep;
            
            // The chart navigation bar gets its own controls; its current page and element range
            // drive GetGraphData and GetMax.
            nvBarG.InitControls(
                divNavBarG,
                ddlCurrPageG,
                lblCap1G,
                lblCap2G,
                btnStartG,
                btnPrevG,
                btnNextG,
                btnEndG,
                hfPages,
                hfCurrPage);

            Master.Page.Title = PageUI.GetCaption(strMPTitle);
            // These controls are not passed in as arguments; they are found by ID, so the page
            // markup must contain controls with these exact IDs and types or the casts fail.
            tbHost = (TextBox)BasePages.BasePage.FindControl(this, "tbHost");
            ddlProto = (DropDownList)BasePages.BasePage.FindControl(this, "ddlProto");
            ntbProto = (TextBox)BasePages.BasePage.FindControl(this, "ntbProto");
            ntbLocPort = (TextBox)BasePages.BasePage.FindControl(this, "ntbLocPort");
            ntbPeerPort = (TextBox)BasePages.BasePage.FindControl(this, "ntbPeerPort");
            Tabs = (TabContainer)BasePages.BasePage.FindControl(this, "Tabs");
        }

        ///<summary>
        /// Заполнение элементов управления
        ///</summary>
        protected void FillElements(BasePages.BasePage basePage)
        {
            // An admin report requires the admin role and a user report requires the user role;
            // otherwise the content block is hidden and a no-information label is shown.
            if (IsUserRep ? !TI.IsUser() : !TI.IsAdmin())
            {
                PageUI.PutNoInfo(lblNoInfo);
                divCntx.Visible = false; return;
            }

            #region Первый запуск страницы

            // On postback the list items and texts filled below are restored by ASP.NET view
            // state, so only the first request fills them.
            if (IsPostBack)
            {
                return;
            }

            // The default period is today to tomorrow, exactly one day, so DoShowRep leaves
            // IsPeriod false for it.
            txbFDateStart.Text = DateTime.Now.Date.ToShortDateString();
            txbFDateEnd.Text = DateTime.Now.Date.AddDays(1).ToShortDateString();

            #endregion

            #region Параметры запроса

            // заголовок контейнера с критериями
            ApplyLabelProp(basePage, "lblParam", Resources.tiportal.Form_ParamTitle, null);
            Tabs.Tabs[0].HeaderText = Resources.tiportal.Rep_FilterText;
            Tabs.Tabs[1].HeaderText = Resources.tiportal.Form_SettingsText;

            // элементы фильтра
            ApplyLabelProp(basePage, "lblHost", Resources.tiportal.Rep_Host + ":", null);
            ApplyLabelProp(basePage, "lblProto", Resources.tiportal.Rep_Protocol + ":", null);
            // Item values are IP protocol numbers (6 TCP, 17 UDP, 1 ICMP), with 0 for all
            // protocols and -1 for any other.
            ddlProto.Items.Add(new ListItem(Resources.tiportal.Form_AllText, "0"));
            ddlProto.Items.Add(new ListItem("TCP", "6"));
            ddlProto.Items.Add(new ListItem("UDP", "17"));
            ddlProto.Items.Add(new ListItem("ICMP", "1"));
            ddlProto.Items.Add(new ListItem(Resources.tiportal.Rep_AnotherText, "-1"));

            ApplyLabelProp(basePage, "lblLocPort", Resources.tiportal.Rep_LocPortText + ":", null);
            ApplyLabelProp(basePage, "lblPeerPort", Resources.tiportal.Rep_PeerPortText + ":", null);

            ApplyButtonProp(basePage, "btnClear", null, Resources.tiportal.Rep_btnClearText);

            // наборы опций
            ApplyLabelProp(basePage, "lblSortTitle", Resources.tiportal.Form_SortTitle + ":", null);
            // The item order matters: indexes 0 to 3 mean incoming, outgoing, sum and maximum
            // everywhere the code tests ddListSort.SelectedIndex, and SetMax casts the index to
            // NetStatData.SortTypeRT.
            ddListSort.Items.Add(Resources.tiportal.Form_IngoingText);
            ddListSort.Items.Add(Resources.tiportal.Form_OutgoingText);
            ddListSort.Items.Add(Resources.tiportal.Form_SumInOutText);
            ddListSort.Items.Add(Resources.tiportal.Form_MaxValText);

            ApplyLabelProp(basePage, "lblScale", Resources.tiportal.Rep_ScaleText + ":", null);

            ApplyLabelProp(basePage, "lblTypeRep", Resources.tiportal.Form_ModeRepText + ":", null);
            // The item values match gsView values, so btnStart_Click can pick the tab from
            // SelectedValue.
            ddlTypeRep.Items.Add(new ListItem(Resources.tiportal.Form_btnTableText, svTable));
            ddlTypeRep.Items.Add(new ListItem(Resources.tiportal.Form_btnGistoText, svGisto));
            ddlTypeRep.Items.Add(new ListItem(Resources.tiportal.Form_btnCircleText, svCircle));

            ApplyLabelProp(basePage, "lblUnit", Resources.tiportal.Form_UnitText + ":", null);
            // The empty value means automatic unit: SetMax uses GetUnitAuto when index 0 is
            // selected and GetUnit for any other index.
            ddlUnit.Items.Add(new ListItem(Resources.tiportal.Rep_AutoText, ""));
            ddlUnit.Items.Add(new ListItem(Resources.tiportal.Form_ByteText, "Byte"));
            ddlUnit.Items.Add(new ListItem(Resources.tiportal.Form_KbText, "Kb"));
            ddlUnit.Items.Add(new ListItem(Resources.tiportal.Form_MbText, "Mb"));
            ddlUnit.Items.Add(new ListItem(Resources.tiportal.Form_GbText, "Gb"));

            // список выбора периодов
            ApplyDate12Options(this);

            // типы отчета
            Tabs1.Tabs[0].HeaderText = Resources.tiportal.Form_btnTableText;
            Tabs1.Tabs[1].HeaderText = Resources.tiportal.Form_btnGistoText;
            Tabs1.Tabs[2].HeaderText = Resources.tiportal.Form_btnCircleText;
            #endregion

            // Calls the base-class InitParams directly, so the override below, which resets the
            // filter controls, is not run here.
            base.InitParams();
        }
        /// <summary>
        /// Restores default filter and option values: table view, settings tab, all protocols,
        /// empty host and ports, incoming sort, automatic unit and common scale on.
        /// </summary>
        protected override void InitParams()
        {
            gsView.Value = svTable;
            Tabs.ActiveTabIndex = 1;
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
        /// The local reset runs first, then the base reset, and finally the report tabs are hidden
        /// until the next query.
        /// </summary>
        protected override void btnReset_Click(Object sender, EventArgs e)
        {
            InitParams();
            base.btnReset_Click(sender, e);
            Tabs1.Visible = false;
        }

        /// <summary>
        /// Профили элементов страницы
        /// </summary>
        protected override void DoProfileComponent()
        {
            ProfileComponent(gsView, gsView.Value);
            ProfileComponent(Tabs, Tabs.ActiveTabIndex);
            ProfileComponent(tbHost, tbHost.Text);
            ProfileComponent(ddlProto, ddlProto.SelectedIndex);
            ProfileComponent(ntbProto, ntbProto.Text);
            ProfileComponent(ntbLocPort, ntbLocPort.Text);
            ProfileComponent(ntbPeerPort, ntbPeerPort.Text);
            ProfileComponent(ddListSort, ddListSort.SelectedIndex);
            ProfileComponent(ddlTypeRep, ddlTypeRep.SelectedIndex);
            ProfileComponent(ddlUnit, ddlUnit.SelectedIndex);
            ProfileComponent(cbScale, cbScale.Checked);
            ProfileComponent(txbFDateStart, txbFDateStart.Text);
            ProfileComponent(txbFDateEnd, txbFDateEnd.Text);
        }

        /// <summary>
        /// Вывод отчета
        /// </summary>
        protected virtual void ShowRep()
        {
            // hfScale holds "1" or "0" for the checkbox state of the previous query; a mismatch
            // flags a scale change for SetMax. An empty hfScale matches neither test, so no change
            // is flagged.
            if ((cbScale.Checked && hfScale.Value == "0") || (!cbScale.Checked && hfScale.Value == "1"))
            {
                IsScaleChange = true;
                hfScale.Value = cbScale.Checked ? "1" : "0";
            }
            SaveProfile();
            if (gsView.Value == svTable)
            {
                // The grid takes its page size from the saved profile's rows-per-page setting.
                gv.PageSize = MainProfile.RowsPerPage;
            }
        }

        /// <summary>
        /// Создание таблицы данных
        /// </summary>
        /// <returns></returns>
        protected virtual NetStatData CreateDataObject()
        {
            gv.PagerSettings.Mode = (gsView.Value == svCircle) ? PagerButtons.NextPrevious : PagerButtons.NumericFirstLast;

            // A change in either date text flags a new period, which makes ProcessRow, SetMax and
            // GetGraphData recompute maxima and counts instead of reusing stored values.
            bChangePeriod = (txbFDateStart.Text != hfd1.Value) || (txbFDateEnd.Text != hfd2.Value);
            if (bChangePeriod)
            {
                hfd1.Value = txbFDateStart.Text;
                hfd2.Value = txbFDateEnd.Text;
            }

            return null;
        }

        /// <summary>
        /// Получение объекта данных.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
        {
            dataObject = CreateDataObject();
            e.ObjectInstance = dataObject;
        }

        /// <summary>
        /// Отображение отчета
        /// </summary>
        protected override void DoShowRep()
        {
            // DateTime.Parse throws on text it cannot read as a date, so both fields must hold
            // valid dates before a report is shown.
            DateTime dStart = DateTime.Parse(txbFDateStart.Text);
            DateTime dEnd = DateTime.Parse(txbFDateEnd.Text);
            TimeSpan ts = dEnd - dStart;
            // A span longer than one day sets IsPeriod, which PageUI.GetLocNSPeriod receives when
            // formatting the period cell. For example, today to tomorrow is 1.0 days and leaves it
            // false.
            if (ts.TotalDays > 1)
            {
                IsPeriod = true;
            }
            Tabs1.Visible = true;
            // Starting from the first page rebuilds the active view through btnStart_Click and
            // Tabs1_ActiveTabChanged.
            btnStart_Click(null, null);
        }

        #region Обработка событий грида

        /// <summary>
        /// Обработка шапки таблицы
        /// </summary>
        /// <param name="e"></param>
        /// <param name="strHeaderArr"></param>
        protected void ProcessHeader(GridViewRowEventArgs e, string[] strHeaderArr)
        {
            PageUI.SetGWHeader(1, e, strHeaderArr);
            if (!bFirstQuery && !bChangePeriod)
            {
                SetMax();
            }
            hfBaseSort.Value = "0";
        }

        /// <summary>
        /// Обработка строк таблицы
        /// </summary>
        /// <param name="e"></param>
        protected void ProcessRow(GridViewRowEventArgs e)
        {
            // && binds tighter than ||, so this runs on the first row of a first query whose
            // maxima are not yet computed, or after a period change. SetMax then clears
            // bChangePeriod and sets bCalcMax, so only one row takes this path.
            if (!bCalcMax && bFirstQuery || bChangePeriod)
            {
                // A one-row table is built from the current row because SetMax reads the maxima
                // from Rows[0], so it relies on the grid rows arriving in sort order.
                dtData = new DataTable();
                object rx = DataBinder.Eval(e.Row.DataItem, cstrRx);
                object tx = DataBinder.Eval(e.Row.DataItem, cstrTx);
                dtData.Columns.Add(cstrRx);
                dtData.Columns.Add(cstrTx);
                if (ddListSort.SelectedIndex == 2)
                {
                    dtData.Columns.Add(cstrSumRT);
                    dtData.Rows.Add(new object[] { rx, tx, DataBinder.Eval(e.Row.DataItem, cstrSumRT) });
                }
                else if (ddListSort.SelectedIndex == 3)
                {
                    dtData.Columns.Add(cstrMaxRT);
                    dtData.Rows.Add(new object[] { rx, tx, DataBinder.Eval(e.Row.DataItem, cstrMaxRT) });
                }
                else
                {
                    dtData.Rows.Add(new object[] { rx, tx });
                }
                SetMax();
            }

            double dRx = 0.0;
            double dTx = 0.0;
            string strRx = (string)DataBinder.Eval(e.Row.DataItem, cstrRx);
            string strTx = (string)DataBinder.Eval(e.Row.DataItem, cstrTx);

            dRx = double.Parse(strRx);
            dTx = double.Parse(strTx);

            double iX = 0.0;

            System.Web.UI.WebControls.Image imLine = new System.Web.UI.WebControls.Image();

            // A zero maximum is replaced by 1 to avoid division by zero. Bars are scaled to 50
            // pixels: with ulMaxSort 1000 and Rx 300 under incoming sort, iX is 50*300/1000 = 15.
            double d = ulMaxSort == 0 ? 1 : ulMaxSort;
            if (ddListSort.SelectedIndex == 0)
            {
                iX = (50.0 * dRx) / d;
                imLine.ImageUrl = "~/Images/rx.gif";
            }
            else if (ddListSort.SelectedIndex == 1)
            {
                iX = (50.0 * dTx) / d;
                imLine.ImageUrl = "~/Images/tx.gif";
            }
            else if (ddListSort.SelectedIndex == 2)
            {
                iX = (50.0 * (dRx + dTx)) / d;
                imLine.ImageUrl = "~/Images/sum.gif";
            }
            else if (ddListSort.SelectedIndex == 3)
            {
                // For the maximum sort, the larger of Rx and Tx sets the bar length.
                if (dRx > dTx)
                {
                    iX = (50.0 * dRx) / d;
                }
                else
                {
                    iX = (50.0 * dTx) / d;
                }
                imLine.ImageUrl = "~/Images/max.gif";
            }

            // A positive value draws the colored part, capped at 50 pixels because a row can
            // exceed the stored maximum.
            if (iX > 0)
            {
                imLine.Height = 7;
                if (iX <= 50)
                {
                    imLine.Width = (int)iX;
                }
                else
                {
                    imLine.Width = 50;
                }
                imLine.BorderColor = Color.Black;
                imLine.BorderWidth = 1;
                e.Row.Cells[0].Controls.Add(imLine);
            }

            // A white remainder fills the rest of the 50 pixels. In the example above it is 35
            // pixels wide; with iX 0 it is 50 wide and also gets a left border, since no colored
            // part sits before it.
            if (iX < 50)
            {
                System.Web.UI.WebControls.Image imLine1 = new System.Web.UI.WebControls.Image();
                imLine1.ImageUrl = "~/Images/white.gif";
                imLine1.Height = 7;
                imLine1.Width = 50 - (int)iX;
                imLine1.BorderColor = Color.Black;
                imLine1.Style.Add("border-top", "1px solid black");
                imLine1.Style.Add("border-right", "1px solid black");
                imLine1.Style.Add("border-bottom", "1px solid black");
                if (iX < 1) imLine1.Style.Add("border-left", "1px solid black");
                e.Row.Cells[0].Controls.Add(imLine1);
            }

            // PeerIP is stored as an integer and converted to dotted text for display and as a
            // fallback host name.
            string peerIP = SQLite.GetIpStringFromInt(int.Parse((string)DataBinder.Eval(e.Row.DataItem, "PeerIP")));
            e.Row.Cells[1].Text = peerIP;

            string host = (string)DataBinder.Eval(e.Row.DataItem, "Host");
            // An empty host or "???" is replaced by the peer IP, so the link always has text.
            if (host.Trim().Length == 0 || host == "???")
                host = peerIP;

            string lp = (string)DataBinder.Eval(e.Row.DataItem, "LocPort");
            string pp = (string)DataBinder.Eval(e.Row.DataItem, "PeerPort");

            //Событие клика по хосту
            string url = PageUI.GetLinkString(host, pp);
            HyperLink hlHost = new HyperLink();
            // The host is HTML-encoded as link text, and the link opens in a new window.
            hlHost.Text = HttpUtility.HtmlEncode(host);
            hlHost.NavigateUrl = url;
            hlHost.Target = "_blank";
            e.Row.Cells[2].Controls.Add(hlHost);

            //Событие клика по протоколу
            int ipPr = int.Parse(e.Row.Cells[3].Text);
            int appPr = int.Parse((string)DataBinder.Eval(e.Row.DataItem, "AppProto"));
            e.Row.Cells[3].Text = Serv.IPProtoAsString(ipPr);
            if (appPr > 0)
                e.Row.Cells[3].Text += "/" + Serv.AppProtoAsString(appPr);
            if (lp != "0" && pp != "0")
                e.Row.Cells[3].Text += " " + lp + " - " + pp;
            else if (lp != "0")
                e.Row.Cells[3].Text += " < " + lp;
            else if (pp != "0")
                e.Row.Cells[3].Text += " > " + pp;

            // Traffic is divided by the unit factor; byte units (index 1) use the default number
            // format, and all other units use the resource format string.
            double inV = dRx / ulfactor;
            e.Row.Cells[4].Text = inV.ToString(
                ddlUnit.SelectedIndex == 1 ? null : Resources.tiportal.CurFormatString);
            double outV = dTx / ulfactor;
            e.Row.Cells[5].Text = outV.ToString(
                ddlUnit.SelectedIndex == 1 ? null : Resources.tiportal.CurFormatString);

            // Тарифный план
            string cstrCosts = null;
            Label la = new Label();
            int iCrx = 0, iCtx = 0;
            // A missing or non-numeric cost flag is left at 0 by TryParse.
            int.TryParse((string)DataBinder.Eval(e.Row.DataItem, "CostRx"), out iCrx);
            int.TryParse((string)DataBinder.Eval(e.Row.DataItem, "CostTx"), out iCtx);
            
            // With an empty tariff and both costs zero, the cell shows the no-cost text; if either
            // cost is nonzero, it stays empty. A named tariff is shown by its DisplayName. In
            // admin reports of another type, the control attribute text appears only when both
            // cost flags are 1, and report type index 3 leaves the cell empty.
            if (IsUserRep || ddListTypeRep.SelectedIndex == 0)
            {
                string s = (string)DataBinder.Eval(e.Row.DataItem, "Tariff");

                if (string.IsNullOrEmpty(s))
                {
                    if (iCrx == 0 && iCtx == 0)
                    {
                        cstrCosts = Resources.tiportal.Form_NoCostText;
                    }
                }
                else
                {
                    cstrCosts = TI.GetDBTariffAttr(s, new string[] { "DisplayName" })[0];
                }
            }
            else if (ddListTypeRep.SelectedIndex != 3) // не Итоги по сотрудникам
            {
                cstrCosts = (iCrx == 1 && iCtx == 1) ? Resources.tiportal.Rep_NetStatCtrlAttr : "";
            }

            // Long tariff texts are shortened to 15 characters by PageUI.SetShrinkText.
            PageUI.SetShrinkText(e.Row.Cells[6], cstrCosts, 15);

            // The user report has fewer columns, so the period is in column 7 instead of 9.
            e.Row.Cells[(IsUserRep ? 7 : 9)].Text = PageUI.GetLocNSPeriod(
                IsPeriod,
                (string)DataBinder.Eval(e.Row.DataItem, "Time1"),
                (string)DataBinder.Eval(e.Row.DataItem, "Time2"));
        }

        #endregion

        /// <summary>
        /// Получение данных для графиков
        /// </summary>
        protected void GetGraphData()
        {
            #region Вычисление общего числа строк

            NetStatData nsd = (NetStatData)CreateDataObject();
            dataObject = nsd;
            int gsCount;
            if (gsView.Value == svGisto)
            {
                // The total record count is only queried on a first query or a period change;
                // otherwise the count cached in hfMaxGraf is reused, so changing the filters alone
                // keeps the cached count.
                if (bFirstQuery || bChangePeriod)       // первый запуск или при смене периода пересчитать
                {
                    //first query: go to current page 0
                    if (bFirstQuery && nvBarG.iCurrPage > 0)
                    {
                        nvBarG.iCurrPage = 0;
                        nvBarG.InitNavBarG();
                    }

                    gsCount = nsd.GetGrafCountRecords();
                    hfMaxGraf.Value = gsCount.ToString();
                }
                else                                    // иначе сохраненный
                {
                    gsCount = int.Parse(hfMaxGraf.Value);
                }
                //отличие от числовой таблицы - 10 записей на страницу, пейджинг невизуальный
                nvBarG.SetPanel(gsCount, icObjPerPage);
            }
            else
            {
                // The table and pie views just request icObjPerPage records from the navigation
                // bar's current start element.
                nvBarG.iCountPerPage = icObjPerPage;
            }

            DataSet ds = nsd.GetData("", nvBarG.iStartElem, nvBarG.iCountPerPage);
            //Проверка результатов запроса
            if (dataObject.queryResult != TIBasicDataObject.QueryResult.OK && dataObject.queryResult != TIBasicDataObject.QueryResult.ApplyFiltr)
            {
                PageUI.SetInfo(lblNoInfo, dataObject.errorStr);
                return;
            }

            #endregion

            #region Получение данных и установка свойств

            dtData = ds.Tables[0];
            #region исключение
            // для круговой диаграммы число объектов на странице ограничивается числом полученных строк
            if (gsView.Value == svCircle)
            {
                // The pie shows only the rows actually returned. For example, 7 rows set both the
                // per-page count and the end element to 7, while 10 or more cap them at 10.
                gsCount = dtData.Rows.Count;

                if (gsCount < icObjPerPage)
                {
                    nvBarG.iCountPerPage = gsCount;
                }
                else
                {
                    nvBarG.iCountPerPage = icObjPerPage;
                }
                nvBarG.iEndElem = nvBarG.iCountPerPage;
            }
            #endregion

            SetMax();
            // With the common scale on, the X axis maximum is ulMax in display units. For example,
            // 5,000,000 bytes with a factor of 1,000,000 gives dMaxX 5.0 before FloorMax is
            // applied.
            if (gsView.Value == svGisto && cbScale.Checked)
            {
                dMaxX = (double)ulMax / ulfactor;
                dMaxXFloor = TiUtil.FloorMax(dMaxX);
            }

            #endregion
        }

        /// <summary>
        /// Получение данных максимума из таблицы
        /// </summary>
        protected ulong GetMax(NetStatData.SortTypeRT sortRT)
        {
            ulong ul = 0;

            DataTable dt = null;
            if (gsView.Value == svGisto && !cbScale.Checked)
            {
                dt = ((NetStatData)dataObject).GetDataTable(sortRT, nvBarG.iStartElem, 1);
            }
            else
            {
                dt = ((NetStatData)dataObject).GetDataTable(sortRT);
            }

            if (dt != null)
            {
                string strCol = cstrRx;
                // Only Tx reads the Tx column; every other sort type reads Rx.
                if (sortRT == NetStatData.SortTypeRT.Tx)
                    strCol = cstrTx;

                ulong.TryParse(dt.Rows[0][strCol].ToString(), out ul);
            }

            return ul;
        }

        /// <summary>
        /// Установка максимальных значений
        /// </summary>
        protected void SetMax()
        {
            bool bInDt = false;

            // Recalculation happens on the first computation of a first query, after a period
            // change, for every histogram page without the common scale, and after a scale change.
            if (!bCalcMax && bFirstQuery
                || bChangePeriod
                || gsView.Value == svGisto && !cbScale.Checked
                || IsScaleChange
                )
            {
                // An empty dtData skips recalculation and keeps the current field values.
                if (dtData.Rows.Count > 0)
                {
                    ulong ul = 0;
                    ulong ulTx = 0;
                    DataTable parentData = null;

                    // After a period change on a page other than the first, the maxima are taken
                    // from the data object's full table instead of the current page's rows; the
                    // page rows are restored afterwards.
                    if (bChangePeriod)
                    {
                        //-------------------- чтобы не перестраивался промежуточный максимум при смене
                        //                           периода в расходах сотрудника и деталей абонента
                        if (gsView.Value == svTable && gv.PageIndex > 0
                            || gsView.Value == svGisto && int.Parse(nvBarG.hfCurrPage.Value) > 0
                            )
                        {
                            //если имеется родительская таблица
                            bInDt = true;
                            parentData = dtData;
                            dtData = ((NetStatData)dataObject).GetDataTable();
                        }
                        //--------------------
                    }

                    // если сменилась шкала и grid view -> целевую таблицу в data object,
                    // т.к. dtData содержит родительскую 
                    // чтобы корректно показать отдельную диаграмму под таблицей 
                    if (IsScaleChange)
                    {
                        parentData = dtData;
                        dtData = cbScale.Checked
                            ? ((NetStatData)dataObject).GetDataTable()
                            : ((NetStatData)dataObject).GetDataTable((NetStatData.SortTypeRT)ddListSort.SelectedIndex, nvBarG.iStartElem, 1);
                    }

                    // For a sort by one direction in table view, the other direction's maximum
                    // comes from a separate sorted query, because the top row only gives the
                    // maximum of the sort column.
                    if (ddListSort.SelectedIndex == 0)
                    {
                        //Сортировка по входящему трафику
                        ulMaxSort = ulong.Parse(dtData.Rows[0][cstrRx].ToString());
                        ul = ulMaxSort;
                        if (gsView.Value == svTable)
                        {
                            ulTx = GetMax(NetStatData.SortTypeRT.Tx);
                        }
                    }
                    else if (ddListSort.SelectedIndex == 1)
                    {
                        //Сортировка по исходящему трафику
                        ulMaxSort = ulong.Parse(dtData.Rows[0][cstrTx].ToString());
                        ulTx = ulMaxSort;
                        if (gsView.Value == svTable)
                        {
                            ul = GetMax(NetStatData.SortTypeRT.Rx);
                        }
                    }
                    else if (ddListSort.SelectedIndex == 2)
                    {
                        //Сортировка по суммарному объему
                        ulMaxSort = ulong.Parse(dtData.Rows[0][cstrSumRT].ToString());
                        if (gsView.Value == svTable)
                        {
                            ul = GetMax(NetStatData.SortTypeRT.Rx);
                            ulTx = GetMax(NetStatData.SortTypeRT.Tx);
                        }
                        else
                        {
                            ul = ulMaxSort;
                        }
                    }
                    else if (ddListSort.SelectedIndex == 3)
                    {
                        //Сортировка по максимальному значению
                        ulMaxSort = ulong.Parse(dtData.Rows[0][cstrMaxRT].ToString());
                        // The maximum column already holds the larger of Rx and Tx, so the top row
                        // gives ulMax directly.
                        ul = ulMaxSort;
                    }

                    // ulMax takes the larger direction, for example Rx 500 and Tx 800 give 800; if
                    // both are zero, the previous ulMax is kept.
                    if (ul > 0 || ulTx > 0)
                    {
                        ulMax = ulTx > ul ? ulTx : ul;
                    }

                    hfMaxSort.Value = ulMaxSort.ToString();
                    hfMax.Value = ulMax.ToString();


                    // Clearing bChangePeriod here stops the next grid rows from rebuilding dtData
                    // and recomputing.
                    bCalcMax = true;
                    bChangePeriod = false;

                    if (bInDt)
                        dtData = parentData;
                    if (IsScaleChange)
                        dtData = parentData;

                }
            }
            else
            {
                // Reloads the maxima stored by an earlier request; the hidden fields must already
                // hold numbers or ulong.Parse throws.
                ulMaxSort = ulong.Parse(hfMaxSort.Value);
                ulMax = ulong.Parse(hfMax.Value);
            }

            // ед. измерения
            strUnit = ddlUnit.SelectedIndex > 0 ? PageUI.GetUnit(ddlUnit, ref ulfactor) : TiUtil.GetUnitAuto(ulMax, out ulfactor);

            // The grid caption is a format string whose {0} receives ", unit"; it is filled on
            // later queries and on the page-restored period path.
            if (!bFirstQuery || bInDt)
            {
                gv.Caption = string.Format(gv.Caption, (!string.IsNullOrEmpty(strUnit) ? ", " + strUnit : strUnit));
            }
        }

        #region Постраничный вывод

        /// <summary>
        /// Navigation state for chart paging; its InitControls call in InitControls must run before
        /// any paging handler.
        /// </summary>
        private NavBarG nvBarG = new NavBarG();
        /// <summary>
        /// Each paging handler moves the navigation bar first, then re-runs the report for the new
        /// page.
        /// </summary>
        protected void ddlCurrPage_SelectedIndexChanged(Object sender, EventArgs e)
        {
            nvBarG.ddlCurrPage_SelectedIndexChanged(sender, e);
            ShowRep();
        }
        protected void btnPrev_Click(Object sender, EventArgs e)
        {
            nvBarG.btnPrev_Click(sender, e);
            ShowRep();
        }
        protected void btnNext_Click(Object sender, EventArgs e)
        {
            nvBarG.btnNext_Click(sender, e);
            ShowRep();
        }
        protected void btnStart_Click(Object sender, EventArgs e)
        {
            // Resets navigation to the first page and selects the tab that matches the chosen
            // report type, then rebuilds that view as a first query.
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
        protected void btnEnd_Click(Object sender, EventArgs e)
        {
            nvBarG.btnEnd_Click(sender, e);
            ShowRep();
        }

        #endregion

        /// <summary>
        /// Изменение режима вывода отчета
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Tabs1_ActiveTabChanged(object sender, EventArgs e)
        {
            switch (Tabs1.ActiveTab.ID)
            {
                case "TabPanel1":
                    gsView.Value = svTable;
                    ddlTypeRep.SelectedIndex = 0;
                    gv.Visible = true;
                    ccCSG.Visible = false;
                    ccCSD.Visible = false;
                    nvBarG.divNavBarG.Visible = false;
                    break;
                case "TabPanel2":
                    gsView.Value = svGisto;
                    ddlTypeRep.SelectedIndex = 1;
                    gv.Visible = false;
                    ccCSD.Visible = false;
                    ccCSG.Visible = true;
                    break;
                case "TabPanel3":
                    gsView.Value = svCircle;
                    ddlTypeRep.SelectedIndex = 2;
                    gv.Visible = false;
                    nvBarG.divNavBarG.Visible = false;
                    ccCSG.Visible = false;
                    ccCSD.Visible = true;
                    break;
                default:
                    break;
            }
            bFirstQuery = true;
            ShowRep();
        }

        /// <summary>
        /// Изменение типа сортировки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlListSort_Index_Changed(object sender, EventArgs e)
        {
            DoShowRep();
        }
        #endregion

        #region Диаграммы

        /// <summary>
        /// Вывод строк страницы отчета (dtData): гистограмма входящего и исходящего трафика
        /// по узлам (svGisto) или круговая диаграмма по выбранной сортировке (svCircle)
        /// </summary>
        protected void OnRenderGisto(ZedGraphWeb zgw, Graphics g, MasterPane masterPane)
        {
            GraphPane pane = masterPane[0];
            string strCaption = (dataObject is NetStatData) ? ((NetStatData)dataObject).GetCaption() : strMPTitle + "{0}";
            pane.Title.Text = string.Format(strCaption, (!string.IsNullOrEmpty(strUnit) ? ", " + strUnit : strUnit));
            pane.Border.IsVisible = false;
            pane.IsFontsScaled = false;         // в масштабированных графиках не настраиваются шрифты

            bool bData = (dtData != null) && (dtData.Rows.Count > 0) && dtData.Columns.Contains(cstrRx);
            string strFormat = (ulfactor > 1) ? Resources.tiportal.CurFormatString : "";
            if (bData)
            {
                int iCount = dtData.Rows.Count;
                string[] strArrayL = new string[iCount];
                double[] rxArr = new double[iCount];
                double[] txArr = new double[iCount];
                double[] totalArr = new double[iCount];

                for (int i = 0; i < iCount; i++)
                {
                    DataRow row = dtData.Rows[i];
                    double.TryParse(row[cstrRx].ToString(), out rxArr[i]);
                    double.TryParse(row[cstrTx].ToString(), out txArr[i]);
                    // Values are converted to display units before plotting, so bars, slices and
                    // labels share the caption's unit.
                    rxArr[i] /= ulfactor;
                    txArr[i] /= ulfactor;

                    // значение по выбранной сортировке
                    if (ddListSort.SelectedIndex == 1)
                        totalArr[i] = txArr[i];
                    else if (ddListSort.SelectedIndex == 2)
                        totalArr[i] = rxArr[i] + txArr[i];
                    else if (ddListSort.SelectedIndex == 3)
                        totalArr[i] = (rxArr[i] > txArr[i]) ? rxArr[i] : txArr[i];
                    else
                        totalArr[i] = rxArr[i];

                    // подпись: узел, если его нет - IP
                    string peerIP = SQLite.GetIpStringFromInt(int.Parse(row["PeerIP"].ToString()));
                    string host = row["Host"].ToString();
                    strArrayL[i] = (host.Trim().Length == 0 || host == "???") ? peerIP : host;

                    // Pie labels carry the value before the name, for example "12.5 - host",
                    // because the legend is hidden.
                    if (gsView.Value == svCircle)
                        strArrayL[i] = totalArr[i].ToString(strFormat) + " - " + strArrayL[i];
                }

                if (gsView.Value == svCircle)
                {
                    pane.AddPieSlices(totalArr, strArrayL);
                    pane.Legend.IsVisible = false;
                }
                else
                {
                    // Each bar point uses the value as X and the row index as Y, so with a Y base
                    // the bars are horizontal, one row per host.
                    PointPairList rxP = new PointPairList();
                    PointPairList txP = new PointPairList();
                    for (int i = 0; i < iCount; i++)
                    {
                        rxP.Add(rxArr[i], i);
                        txP.Add(txArr[i], i);
                    }
                    BarItem barItem = pane.AddBar(Resources.tiportal.Rep_RxTitle, rxP, Color.Red);
                    barItem.Bar.Fill = new Fill(Color.Red, Color.White, Color.Red, 90);
                    barItem = pane.AddBar(Resources.tiportal.Rep_TxTitle, txP, Color.Blue);
                    barItem.Bar.Fill = new Fill(Color.Blue, Color.White, Color.Blue, 90);

                    pane.YAxis.Type = AxisType.Text;
                    pane.YAxis.Scale.TextLabels = strArrayL;
                    pane.YAxis.Scale.FontSpec.Size = 12f;
                    pane.BarSettings.Base = BarBase.Y;
                    // The Y axis is reversed so the first, largest row is drawn at the top.
                    pane.YAxis.Scale.IsReverse = true;

                    // общая шкала для всех страниц гистограммы
                    if (cbScale.Checked && dMaxXFloor > 0)
                    {
                        pane.XAxis.Scale.Min = 0;
                        pane.XAxis.Scale.Max = dMaxXFloor;
                    }
                }
            }
            else
                pane.Title.Text = pane.Title.Text + ", " + Resources.tiportal.Rep_EmptyData;

            pane.Chart.Fill = new Fill(Color.White, Color.LightSteelBlue, 270F);
            // Axis ranges are computed before the value labels are added, so the labels are placed
            // against the final scales.
            masterPane.AxisChange(g);

            if (bData && gsView.Value == svGisto)
                BarItem.CreateBarLabels(pane, false, strFormat);
        }

        #endregion
    }
}
