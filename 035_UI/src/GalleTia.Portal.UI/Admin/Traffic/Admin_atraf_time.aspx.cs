/*
 * Admin traffic report that groups counter traffic by hour or by day and shows it either as an
 * HTML table or as one bar chart per selected counter. OnLoad sets up the shared filter controls
 * and captures the checked data columns into _columns; ShowRep checks the settings, loads records
 * through OnTimeBusiness2 using GetParameters, then builds the table or creates chart controls.
 * Each chart control raises ZedGraphWeb_OnRender later, and _counterGraphics is reset before that
 * so each render call picks the next counter and record in list order. Print and Excel export
 * reuse GetParameters through the reporting control.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using GalleTia.Portal.UI.Controls;
using GalleTia.Portal.BLL.Traffic;
using OnTime = GalleTia.Portal.BLL.Traffic.OnTime;
using GalleTia.Portal.Infrastructure;
using GalleTia.Portal.Export;
using GalleTia.Portal.Export.MSOffice.Xslt.Excel;
using GalleTia.Portal.Common.Parameters.Traffic;
using System.Collections;
using BasePages;


using ZedGraph;
using ZedGraph.Web;
using System.Drawing;
using System.Threading;

namespace GalleTia.Portal.UI.Admin
{
    public partial class Admin_atraf_time : TIPortal.TrafUI
    {
        /// <summary>
        /// Counts charts when naming new controls, then serves as the current index into
        /// lbSelectedCounters and _data while the table is built or charts render; ShowRep resets
        /// it to 0 between those two uses.
        /// </summary>
        private int _counterGraphics = 0;
        private ZedGraphWeb _zedGraph;
        /// <summary>
        /// Per-load snapshot of the five column checkboxes in the order Rx, Tx, Cache, RxMail,
        /// Accrued; index j here matches columnLabels[j], dataColors[j] and GetValue(j).
        /// </summary>
        private ArrayList _tables;
        private List<OnTime.Record> _data;
        private bool[] _columns;

        /// <summary>
        /// Attaches the render handler to the chart most recently made by CreateGraph, so it must
        /// run right after each CreateGraph call.
        /// </summary>
        private void InitializeComponent()
        {
            this._zedGraph.RenderGraph += new ZedGraphWebControlEventHandler(this.ZedGraphWeb_OnRender);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Controls passed to the base page as the editable set, including the chart paging
            // buttons.
            WebControl[] EditableControls = {ddlUserGroup, ddlExtGroup, btBuildReport, btnStartG, btnPrevG, btnNextG, btnEndG};
            base.InitControls(Resources.tiportal.Form_TraffTime, lblNoInfo, Tabs, ddlUserGroup, ddlExtGroup, ddlTariff, null, Period.Start.ToString(), Period.End.ToString(), hfLsts, cbRx, cbTx, cbCache, cbRxMail, cbAccrued, lbSelectedCounters, lbExistClients, lbExistGroups, lbExistCounters, divCntx, divData, EditableControls, null);
            // Rebuilt on every load from posted checkbox states, so ShowRep and the render handler
            // always see the current selection.
            _columns = new bool[] { cbRx.Checked, cbTx.Checked, cbCache.Checked, cbRxMail.Checked, cbAccrued.Checked };
            // The tab scripts, paging bar and grouping list are only set up for administrators.
            if (TIPortal.TI.IsAdmin())
            {
                // Client-side handler that each tab runs when clicked before posting back.
                string funcOnClick = "function(){ SetLsts(); }";
                foreach (TabPanel tabPanel in DataTabs.Tabs)
                {
                    tabPanel.OnClientClick = funcOnClick;
                }
                nvBarG.InitControls(divNavBarG, ddlCurrPageG, lblCap1G, lblCap2G, btnStartG, btnPrevG, btnNextG, btnEndG, hfPages, hfCurrPage);
                objectPerPage = 30;
                // Filled only on the first request so the posted grouping choice survives
                // postbacks; the default is daily grouping at index 1.
                if (!IsPostBack)
                {
                    pnlGrTime.GroupingText = Resources.tiportal.Form_Group;
                    rblGrTime.Items.Clear();
                    rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntHours, "0"));
                    rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntDays, "1"));
                    rblGrTime.SelectedIndex = 1;
                    DataTabs.Tabs[0].HeaderText = Resources.tiportal.Form_btnTableText;
                    DataTabs.Tabs[1].HeaderText = Resources.tiportal.Form_btnGistoText;
                }
                FillElements(TIPortal.TrafParamUI.TypeRep.Admin);
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Adds the grouping and the report type choices to the saved user profile next to the base
        /// settings.
        /// </summary>
        protected override void DoProfileComponent()
        {
            base.DoProfileComponent();
            ProfileComponent(rblGrTime, rblGrTime.SelectedIndex);
            ProfileComponent(ddlTypeRep, ddlTypeRep.SelectedIndex);
        }

        /// <summary>
        /// The print branch stores the current parameters in session, replacing any earlier set,
        /// and moves to the print page. Any other report type rebuilds the data and writes an Excel
        /// file to the response.
        /// </summary>
        protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
        {
            if (ReportingControl1.TypeReport == ReportType.Print)
            {
                // Черновая печать
                if (TIAspNet.Session.Current["ParametersForPrint"] != null)
                    TIAspNet.Session.Current.SessRemoveObject("ParametersForPrint");
                TIAspNet.Session.Current["ParametersForPrint"] = GetParameters();
                TransferToPrintPage("Traffic/AdminTrafTimePrint.aspx");
                return;
            }
            // Экспорт в файл
            OnTimeParams p = GetParameters();
            var bl = new OnTimeBusiness2(p);
            OnTime.ListData data = (OnTime.ListData)bl.GetData();
            TrafTime prm = new TrafTime(p.Columns, p.grouping);
            Excel excel = new Excel(Page.Response, data.ToXml(), bl.Caption);
            excel.Create(prm);
        }

        /// <summary>
        /// Collects the filter into OnTimeParams. Grouping index 0 maps to ByHour and anything else
        /// to ByDay; the tariff stays null when the first entry or no entry is selected.
        /// </summary>
        private OnTimeParams GetParameters()
        {
            var p = new OnTimeParams();
            p.StartDate = Period.Start;
            p.EndDate = Period.End;
            p.Columns = _columns;
            p.grouping = (rblGrTime.SelectedIndex == 0) ? GalleTia.Portal.Common.Traffic.GroupingType.ByHour : GalleTia.Portal.Common.Traffic.GroupingType.ByDay;
            p.IsAdminRep = true;
            p.Types = p.SerializeListItemCollection(paramUI.GetTypesList(lbSelectedCounters.Items));
            p.SelectedCounters = SerializableControls.SerialControls.ListBox_Serialize(lbSelectedCounters);
            p.tariffGUID = (ddlTariff.SelectedIndex > 0) ? ddlTariff.SelectedValue : null;
            return p;
        }

        /// <summary>
        /// Adds a 1000x240 chart, rendered as an image tag, in a new row of tblData. Its ID comes
        /// from _counterGraphics, so repeated calls give ZedGraph0, ZedGraph1 and so on.
        /// </summary>
        private void CreateGraph()
        {
            HtmlTableRow row = new HtmlTableRow();
            HtmlTableCell cell = new HtmlTableCell();
            _zedGraph = new ZedGraphWeb();
            _zedGraph.ID = "ZedGraph" + _counterGraphics++;
            _zedGraph.RenderMode = RenderModeType.ImageTag;
            _zedGraph.Width = 1000;
            _zedGraph.Height = 240;

            cell.Controls.Add(_zedGraph);
            row.Cells.Add(cell);
            tblData.Rows.Add(row);
        }

        /// <summary>
        /// Returns false after showing an error and hiding the data block when no counter is
        /// chosen, no column is checked, or the period does not fit the grouping. columnsCount is
        /// incremented by the number of checked columns, so callers pass in 0. On success the
        /// extended filter is saved to the profile.
        /// </summary>
        private bool VerifySettings(bool[] Columns, ref int columnsCount)
        {
            if (lbSelectedCounters.Items.Count == 0)
            {
                output.Error(Resources.tiportal.Form_SelectCounters);
                divData.Visible = false;
                return false;
            }
            else
                divData.Visible = true;

            for (int i = 0; i < Columns.Length; i++)
            {
                if (Columns[i]) columnsCount++;
            }
            if (columnsCount == 0)
            {
                output.Error(Resources.tiportal.Form_SelectTypeData);
                divData.Visible = false;
                return false;
            }

            // Отчет не может быть построен, если выбранные временные рамки не кратны шагу группировки
            String dateError = null;
            var d1 = Period.Start;
            var d2 = Period.End;

            if (rblGrTime.SelectedIndex == 0)
            {
                // Hourly grouping needs exactly one day: in the same month the end day must be
                // start day plus one, and across months the end must fall on day 1 with the start
                // on the previous month's last day, e.g. Jan 31 to Feb 1 passes.
                if (d2.Month == d1.Month && d2.Day - d1.Day != 1 || d2.Month != d1.Month && (d2.Day > 1 || d1.Day < d2.AddDays(-1).Day))
                {
                    dateError = Resources.tiportal.Form_SelectDate1;
                }
            }
            else
            {
                // Daily grouping accepts any range inside one month; across months the end must be
                // day 1 of the month right after the start's, e.g. Mar 5 to Apr 1 passes but Mar 5
                // to Apr 2 fails.
                if ((d2.Month != d1.Month || d2.Year != d1.Year) && (d2.Day > 1 || d2.AddDays(-1).Month != d1.Month || d2.AddDays(-1).Year != d1.Year))
                {
                    dateError = Resources.tiportal.Form_SelectDate2;
                }
            }
            if (dateError != null)
            {
                output.Error(dateError);
                divData.Visible = false;
                return false;
            }
            SaveProfile(); // сохранение настроек расширенного фильтра
            return true;
        }

        /// <summary>
        /// Validation, the base step and VerifySettings all run before data is loaded; any business
        /// messages replace the report.
        /// </summary>
        protected override void ShowRep()
        {
            Page.Validate();
            if (!Page.IsValid)
                return;

            int columnsCount = 0;
            base.ShowRep();
            if (!VerifySettings(_columns, ref columnsCount))
                return;

            OnTimeParams p = GetParameters();
            var bl = new OnTimeBusiness2(p);
            _data = (List<OnTime.Record>)bl.GetData();

            if (bl.Messages.Count > 0)
            {
                divData.Visible = false;
                output.Messages(bl.Messages);
                return;
            }

            // Chart mode: one chart control per selected counter, each wired to the render
            // handler. Fewer bars fit on a page as more series are drawn: 30 for up to two
            // columns, 20 for three, 15 for four, 12 for five.
            if (ddlTypeRep.SelectedIndex == 1)
            {
                foreach (object ctr in lbSelectedCounters.Items)
                {
                    ListItem item = (ListItem)ctr;
                    CreateGraph();
                    InitializeComponent();
                }
                objectPerPage = 30;
                maxCount = bl.GetXCount();  // общее количество объектов (X-агрумента)
                if (columnsCount > 2)
                {
                    if (columnsCount == 3)
                        objectPerPage = 20;
                    else if (columnsCount == 4)
                        objectPerPage = 15;
                    else if (columnsCount == 5)
                        objectPerPage = 12;
                }
                nvBarG.SetPanel(maxCount, objectPerPage);  //  количество объектов и число объектов на странице
                lblCapData.Text = bl.Caption.FirstPart;
                maxValue = bl.GetMaxY();
                // Holds the axis headroom target used later by the render handler; see FloorMax.
                maxFloorValue = FloorMax(maxValue);
            }

            // Charts render after ShowRep returns, so the index restarts at 0 for the first
            // counter.
            _counterGraphics = 0;   // считаем количество графиков

            if (ddlTypeRep.SelectedIndex == 0) // формирование таблицы с результатом
            {
                HtmlTable tab = new HtmlTable();
                tab.Attributes.Add("class", "report_c");
                tab.CellSpacing = 0;
                tab.Border = 1;
                tab.Style.Value = "width:100%;border-collapse:collapse;";
                ReportingControl1.GridCaption.Text = BasePage.GetGridCaption(bl.Caption);
                ReportingControl1.VisiblePrintAndExportCtrl = bl.IsDataAvailable;
                if (_data != null && _data.Count > 0)
                {
                    foreach (OnTime.Record rec in _data)
                    {
                        HtmlTableRow row = new HtmlTableRow();
                        // Reads the attribute of the counter at the same position as the record,
                        // so records are expected in the order of lbSelectedCounters.
                        string TypeList = lbSelectedCounters.Items[_counterGraphics].Attributes["TypeList"];
                        // For counters whose TypeList is found in this literal, only the first two
                        // columns get values and the others stay blank.
                        bool IsAvailableTraffic = "2789".Contains(TypeList);

                        HtmlTableCell cell = TIPortal.HtmlUtil.CreateHtmlCell(HttpUtility.HtmlEncode(rec.Name), "text-align:left;font-weight:bold;");
                        // The name row spans the period column plus one cell for each checked data
                        // column.
                        cell.ColSpan = columnsCount + 1;
                        row.Controls.Add(cell);
                        row.Attributes.Add("class", "lblue1");
                        tab.Rows.Add(row);

                        row = new HtmlTableRow();
                        row.Controls.Add(TIPortal.HtmlUtil.CreateHtmlCell(rblGrTime.SelectedIndex == 0 ? Resources.tiportal.Rep_TimeTitle : Resources.tiportal.Rep_DateTitle, "text-align:right;font-weight:bold;"));
                        for (int j = 0; j < _columns.Length; j++)
                        {
                            if (_columns[j])
                                row.Controls.Add(TIPortal.HtmlUtil.CreateHtmlCell(columnLabels[j], "text-align:right;font-weight:bold;"));
                        }
                        tab.Rows.Add(row);
                        for (int i = 0; i < rec.ListData.Count; i++)
                        {
                            row = new HtmlTableRow();
                            row.Controls.Add(TIPortal.HtmlUtil.CreateHtmlCell(rec.ListData[i].Period, "text-align:right;"));
                            for (int j = 0; j < _columns.Length; j++)
                            {
                                if (_columns[j])
                                {
                                    string VCause = string.Empty;
                                    if (!IsAvailableTraffic || j < 2)
                                        VCause = rec.ListData[i].GetValue(j);
                                    row.Controls.Add(TIPortal.HtmlUtil.CreateHtmlCell(VCause, "text-align:right;"));
                                }
                            }
                            // Alternating row classes give striped rows starting with lblue3 on
                            // the first period.
                            row.Attributes.Add("class", ((i % 2 == 0) ? "lblue3" : "lblue3alt"));
                            tab.Rows.Add(row);
                        }
                        _counterGraphics++;
                    }
                }
                divTable.Controls.Add(tab);
            }
        }

        /// <summary>
        /// Draws one chart per call: the title comes from the counter at _counterGraphics and the
        /// data from the record at the same index, or an empty-data title if none. The index is
        /// advanced before drawing, so the next call moves to the next counter.
        /// </summary>
        private void ZedGraphWeb_OnRender(ZedGraphWeb zgw, System.Drawing.Graphics g, MasterPane masterPane)
        {
            string name = lbSelectedCounters.Items[_counterGraphics].Text;
            GraphPane pane = masterPane[0];

            OnTime.Record rec = (_data != null && _data.Count > _counterGraphics) ? _data[_counterGraphics] : null;

            pane.Border.IsVisible = false;
            pane.IsFontsScaled = false;
            _counterGraphics++;

            if (rec != null && rec.ListData.Count > 0)
            {
                string[] period = new string[nvBarG.iCountPerPage];

                double[] GoodAnswer = null;
                double[] BadAnswer = null;
                double[] Yteor = null;
                double[] GoodRx = null;
                double[] GoodTx = null;

                PointPairList listGoodAnswer = null;
                PointPairList listBadAnswer = null;
                PointPairList listYteor = null;
                PointPairList listGoodRx = null;
                PointPairList listGoodTx = null;

                // Slots for the five columns start null and are only allocated for checked
                // columns, so index j always lines up with _columns.
                double[][] dData = new double[5][]
                    {
                        GoodAnswer, BadAnswer, Yteor, GoodRx, GoodTx
                    };

                PointPairList[] listData = new PointPairList[5]
                    {
                        listGoodAnswer, listBadAnswer, listYteor, listGoodRx, listGoodTx
                    };

                System.Globalization.DateTimeFormatInfo dtfi = Thread.CurrentThread.CurrentCulture.DateTimeFormat;
                // A short time pattern with an AM/PM marker gives 12-hour labels such as "03 PM";
                // otherwise 24-hour "15".
                bool is12hourBased = dtfi.ShortTimePattern.Contains("tt");
                string hourFormat = is12hourBased ? "hh tt" : "HH";

                for (int j = 0; j < _columns.Length; j++)
                {
                    if (_columns[j])
                    {
                        dData[j] = new double[nvBarG.iCountPerPage];
                        listData[j] = new PointPairList();
                    }
                }

                pane.Title.Text = name;

                // Only the current page slice [iStartElem, iEndElem) is drawn; k moves it to
                // 0-based positions. Hourly labels show the hour and daily labels show the day of
                // the month.
                for (int i = nvBarG.iStartElem; i < nvBarG.iEndElem; i++)
                {
                    OnTime.Data Value = rec.ListData[i];
                    int k = i - nvBarG.iStartElem;
                    if (rblGrTime.SelectedIndex == 0)
                        period[k] = DateTime.Parse(Value.Period).ToString(hourFormat);
                    else
                        period[k] = DateTime.Parse(Value.Period).Day.ToString();
                    for (int j = 0; j < _columns.Length; j++)
                    {
                        if (_columns[j])
                            listData[j].Add(k, dData[j][k] = Double.Parse(Value.GetValue(j)));
                    }
                }

                for (int j = 0; j < _columns.Length; j++)
                {
                    if (_columns[j])
                        pane.AddBar(columnLabels[j], listData[j], dataColors[j]);
                }

                pane.XAxis.Type = AxisType.Text;
                pane.XAxis.Scale.TextLabels = period;
                pane.XAxis.Scale.FontSpec.Size = 12f;

                // определяем рабочую область chart
                RectangleF rect = pane.CalcChartRect(g);

                // получаем размеры окна отрисовки
                RectangleF paneRect = pane.CalcClientRect(g, pane.CalcScaleFactor());


                // добавляем свободного места пропорционально размерам графика
                double len = maxFloorValue - maxValue;
                double k1 = paneRect.Height / rect.Height;
                len = (len * 1.5) * k1;

                pane.YAxis.Scale.Max = maxValue + len;
            }
            else
            {
                pane.Title.Text = name + ",  " + Resources.tiportal.Rep_EmptyData;
            }
            pane.Chart.Fill = new Fill(Color.White, Color.LightSteelBlue, 270F);
            masterPane.AxisChange(g);
            string creationDataString = "";
            // When the inherited factor exceeds 1, bar labels use the currency format string;
            // otherwise the label format is empty.
            if (factor > 1)
                creationDataString = Resources.tiportal.CurFormatString;
            BarItem.CreateBarLabels(pane, false, creationDataString);
        }

        /// <summary>
        /// Returns max plus a third of its leading-digit magnitude, after rounding max to the
        /// nearest integer. Example: 4567.8 rounds to 4568; the loop ends with leading digit 4 and
        /// noDelta 1000, so the result is 4567.8 + 4000/3 = 5901.13. For max above 0 and up to 0.5
        /// the digit is 0 and max comes back unchanged; for max of 0 or less it returns max + 10/3.
        /// </summary>
        private double FloorMax(double max)
        {
            byte q = 0;
            byte b = 0;
            ulong a1 = (ulong)max;
            ulong noDelta = 1;
            double tmpValue;
            double qDelta = 10;
            if (max > 0.0)
            {
                if ((max - a1) > 0.5)
                    a1++;
                // Removes digits from the right, keeping the last one removed (the leading digit)
                // and multiplying noDelta by 10 for every digit after it.
                do
                {
                    q = (byte)(a1 % 10);
                    a1 = a1 / 10;
                    b = q;
                    if (a1 > 0)
                        noDelta *= 10;
                }
                while (a1 > 0);
                qDelta = b;
            }
            tmpValue = max + ((qDelta * noDelta) / 3.0);
            return tmpValue;
        }

        /// <summary>
        /// Switches the tabs and reporting controls to the chosen report type before rebuilding;
        /// the base handler is only called for the chart type.
        /// </summary>
        protected override void btnStart_Click(object sender, EventArgs e)
        {
            if (ddlTypeRep.SelectedIndex == 0)
            {
                DataTabs.ActiveTabIndex = 0;
                lblCapData.Visible = false;
                ReportingControl1.Visible = true;
                divNavBarG.Visible = false;
            }
            else
            {
                DataTabs.ActiveTabIndex = 1;
                lblCapData.Visible = true;
                ReportingControl1.Visible = false;
                base.btnStart_Click(sender, e);
            }
            ShowRep();
        }

        /// <summary>
        /// Restores daily grouping and table view, then the base defaults.
        /// </summary>
        protected override void btnDef_Click(object sender, EventArgs e)
        {
            rblGrTime.SelectedIndex = 1;
            ddlTypeRep.SelectedIndex = 0;
            base.btnDef_Click(sender, e);
        }

        /// <summary>
        /// Keeps the report type selector in step with the clicked tab, then rebuilds the report;
        /// tabs with other IDs rebuild without changing any settings.
        /// </summary>
        protected void DataTabs_ActiveTabChanged(object sender, EventArgs e)
        {
            switch (DataTabs.ActiveTab.ID)
            {
                case "TabPanel1":
                    ddlTypeRep.SelectedIndex = 0;
                    lblCapData.Visible = false;
                    ReportingControl1.Visible = true;
                    divNavBarG.Visible = false;
                    break;
                case "TabPanel2":
                    ddlTypeRep.SelectedIndex = 1;
                    lblCapData.Visible = true;
                    ReportingControl1.Visible = false;
                    break;
            }
            ShowRep();
        }
    }
}
