/*
 * Builds a traffic report for the counters the user has selected, grouped either by hour within
 * one day or by day within one month, and shows it as an HTML table or as one ZedGraph bar chart
 * per counter. OnLoad prepares the shared form through the base class and, for administrators,
 * sets up the result tabs, the chart navigation bar and the grouping list. Button clicks and tab
 * changes all end in ShowRep. ShowRep validates the input, fetches one DataSet through a
 * TrafTimeData object and pads it into one DataTable per counter in dtDataArr. It then sets the
 * unit and factor and either writes the table directly or creates chart controls whose RenderGraph
 * handler draws them later. ddlTypeRep selects table (0) or graph (1) and is kept in step with the
 * Tabs1 tab, while igCntGraph links each chart to its counter and data table.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TIPortal;
using System.Drawing;
using System.Resources;
using AjaxControlToolkit;
using ZedGraph;
using ZedGraph.Web;
using TrafInsp;
/// <summary>
/// The inherited columnNames, columnLabels and dataColors arrays are always indexed in parallel
/// with the check boxes cbRx, cbTx, cbCache, cbRxMail and cbAccrued, so index 4 always means the
/// accrued column.
/// </summary>
public class Admin_atraf_time : TrafUI2, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.WebControls.Label lblNoInfo;
    protected HiddenField hfLsts;
    protected ToolkitScriptManager ScriptManager1;
    protected ImageButton imgParam;
    protected System.Web.UI.WebControls.Label lblParam;
    protected System.Web.UI.WebControls.Panel pnlParamHeader;
    protected GalleTia.Portal.UI.Controls.DateTimePeriod Period;
    protected CheckBox cbRx;
    protected CheckBox cbTx;
    protected CheckBox cbCache;
    protected CheckBox cbRxMail;
    protected CheckBox cbAccrued;
    protected System.Web.UI.WebControls.Panel pnlCTr;
    protected DropDownList ddlTypeRep;
    protected RadioButtonList rblGrTime;
    protected System.Web.UI.WebControls.Panel pnlGrTime;
    protected DropDownList ddlTariff;
    protected DropDownList ddlUserGroup;
    protected ListBox lbExistClients;
    protected Button btnRightCl;
    protected Button btnLeftCl;
    protected Button btnAllCl;
    protected Button btnFillCl;
    protected TabPanel Panel1;
    protected ListBox lbExistGroups;
    protected Button btnRightGr;
    protected Button btnLeftGr;
    protected Button btnAllGr;
    protected Button btnFillGr;
    protected TabPanel Panel2;
    protected DropDownList ddlExtGroup;
    protected ListBox lbExistCounters;
    protected Button btnRightCnt;
    protected Button btnLeftCnt;
    protected Button btnAllCnt;
    protected Button btnFillCnt;
    protected TabPanel Panel3;
    protected TabContainer Tabs;
    protected System.Web.UI.WebControls.Label lblSelectedCounters;
    protected ListBox lbSelectedCounters;
    protected Button btnClear;
    protected Button btnUp;
    protected Button btnDown;
    protected Button btnDef;
    protected Button btBuildReport;
    protected System.Web.UI.WebControls.Panel pnlParam;
    protected CollapsiblePanelExtender cpePanel;
    protected ReportingControl2 ReportingControl1;
    protected HtmlGenericControl divTable;
    protected TabPanel TabPanel1;
    protected HiddenField hfCurrPage;
    protected HiddenField hfPages;
    protected System.Web.UI.WebControls.Label lblCapData;
    protected System.Web.UI.WebControls.Label lblAxisX;
    protected System.Web.UI.WebControls.Label lblAxisY;
    protected HtmlTable tblData;
    protected Button btnStartG;
    protected Button btnPrevG;
    protected System.Web.UI.WebControls.Label lblCap1G;
    protected DropDownList ddlCurrPageG;
    protected System.Web.UI.WebControls.Label lblCap2G;
    protected Button btnNextG;
    protected Button btnEndG;
    protected HtmlGenericControl divNavBarG;
    protected TabPanel TabPanel2;
    protected TabContainer Tabs1;
    protected HtmlGenericControl divData;
    protected HtmlGenericControl divCntx;

    protected System.Web.Profile.DefaultProfile Profile
    { get { return (System.Web.Profile.DefaultProfile)Context.Profile; } }
    protected ASP.global_asax ApplicationInstance
    { get { return (ASP.global_asax)Context.ApplicationInstance; } }
    /// <summary>
    /// Counts chart controls while CreateGraph makes them, which gives them their IDs. ShowRep then
    /// resets it to 0, and it becomes the index of the next counter in the table loop and in
    /// OnRenderGisto.
    /// </summary>
    private int igCntGraph = 0;
    /// <summary>
    /// Holds only the most recently created chart, so InitializeComponent must run right after each
    /// CreateGraph call to attach the render handler to that chart.
    /// </summary>
    private ZedGraphWeb ccCSG;
    /*!
     * \~english \brief Table for original data display.
     * \~russian \brief Таблица для отображения исходных данных.
     */
    private DataTable dtData = null;
    /*!
     * \~english \brief Array for original data display.
     * \~russian \brief Массив для отображения исходных данных.
     */
    private ArrayList dtDataArr = null;
    private ArrayList iCntPerPageArr = null;
    private ArrayList iStartElemArr = null;
    private ArrayList iEndElemArr = null;
    /// <summary>
    /// Database type reported by the data object. With Firebird the leading month or day part of an
    /// interval key is zero-padded to two digits.
    /// </summary>
    private TrafInsp.APIDBType dbType;

    #region epmty and methods
    /*!
     * \~english \brief Initializes components.
     * \~russian \brief Инициализация компонентов.
     */
    private void InitializeComponent()
    {
        this.ccCSG.RenderGraph += new ZedGraphWebControlEventHandler(this.OnRenderGisto);
        return;
    }//InitializeComponent
    /*!
     * \~english
     * \brief Runs when the control is loaded.
     * \~russian
     * \brief Выполняется при загрузке элемента управления.
     * \param e Event parameters.
     */
    protected override void OnLoad(EventArgs e)
    {
        WebControl[] arrWC = { ddlUserGroup, ddlExtGroup,  btBuildReport,
                             btnStartG, btnPrevG, btnNextG, btnEndG };
        base.InitControls(Resources.tiportal.Form_TraffTime, lblNoInfo, Tabs, ddlUserGroup, ddlExtGroup, ddlTariff,
                          null, Period.Start.ToString(), Period.End.ToString(),
                          hfLsts, cbRx, cbTx, cbCache, cbRxMail, cbAccrued, lbSelectedCounters,
                          lbExistClients, lbExistGroups, lbExistCounters, divCntx, divData, arrWC, null);
        // Tab click scripts, the chart navigation bar and the grouping list are prepared only for
        // administrators, while base.OnLoad runs for every request.
        if (TI.IsAdmin())
        {
            string strOnClick = "function(){ SetLsts(); }";
            // Gives each result tab the client-side SetLsts call on click.
            foreach (TabPanel tpc in Tabs1.Tabs)
                Tabs1.Tabs[(int)tpc.TabIndex].OnClientClick = strOnClick;
            nvBarG.InitControls(divNavBarG, ddlCurrPageG, lblCap1G, lblCap2G, btnStartG, btnPrevG, btnNextG, btnEndG,
                                hfPages, hfCurrPage);
            // Default page size for the chart navigation. ShowRep lowers it when more data types
            // share a page.
            this.objectPerPage = 30;
            if (!IsPostBack)
            {
                pnlGrTime.GroupingText = Resources.tiportal.Form_Group;
                rblGrTime.Items.Clear();
                // Item order matters: SelectedIndex 0 means hourly grouping and 1 means daily
                // grouping in every test below.
                rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntHours, "0"));
                rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntDays, "1"));
                // Daily grouping is the first-visit default, the same value btnDef_Click restores.
                rblGrTime.SelectedIndex = 1;

                Tabs1.Tabs[0].HeaderText = Resources.tiportal.Form_btnTableText;
                Tabs1.Tabs[1].HeaderText = Resources.tiportal.Form_btnGistoText;
            }
            // Runs on every administrator request, postbacks included.
            this.FillElements(TrafParamUI.TypeRep.Additionally);
        }
        // Called last, so the base load logic sees the controls already prepared here.
        base.OnLoad(e);
    }//OnLoad
    /*!
     * \~english
     * \brief Gets and sets parameters that are saved in a profile.
     * \~russian
     * \brief Установка параметров, чтобы затем сохранить их в профиле.
     */
    protected override void DoProfileComponent()
    {
        base.DoProfileComponent();
        // Both selections are profiled by index, so the saved values depend on the item order of
        // the two lists staying the same.
        ProfileComponent(rblGrTime, rblGrTime.SelectedIndex);
        ProfileComponent(ddlTypeRep, ddlTypeRep.SelectedIndex);
    }//DoProfileComponent
    /*!
     * \~english
     * \brief Sets parameters for the selected database.
     * \param od Parameters.
     * \~russian
     * \brief Установка параметров, чтобы затем отправить базу данных.
     * \param od Параметры.
     */
    protected override void SetParameters(TIDataObjects.BaseTrafData od)
    {
        base.SetParameters(od);
        // The grouping reaches the data object only after validation has passed.
        if (Page.IsValid)
        {
            ((TIDataObjects.TrafTimeData)od)._iGrTime = rblGrTime.SelectedIndex;
        }
    }//SetParameters
    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
    {
    }//ReportingControl_ButtonsClicked
    #endregion epmty and methods

    #region main
    /*!
     * \~english
     * \brief Creates data object for the selected database.
     * \return Output data.
     * \~russian
     * \brief Создает объект с данными для выбранной базы данных.
     * \return Выходные данные.
     */
    protected TIDataObjects.TrafTimeData CreateDataObject()
    {
        TIDataObjects.TrafTimeData dataObject = new TIDataObjects.TrafTimeData();
        // Stored in the inherited dataObject before SetParameters runs, so that ShowRep and
        // SetCaption can later read queryResult and dbType from it.
        this.dataObject = dataObject;
        SetParameters(dataObject);
        return dataObject;
    }//CreateDataObject
    /*!
     * \~english
     * \brief Creates a graph control and adds it to the data table.
     * \~russian
     * \brief Создает элемент графика и добавляет его в таблицу данных.
     */
    private void CreateGraph()
    {
        HtmlTableRow htr = new HtmlTableRow();
        HtmlTableCell htd = new HtmlTableCell();
        this.ccCSG = new global::ZedGraph.Web.ZedGraphWeb();
        // Gives each chart a unique ID in creation order, ccCSG0, ccCSG1 and so on, matching the
        // order of lbSelectedCounters.
        this.ccCSG.ID = "ccCSG" + (igCntGraph++).ToString();
        this.ccCSG.RenderMode = global::ZedGraph.RenderModeType.ImageTag;
        this.ccCSG.Width = 1000;
        this.ccCSG.Height = 240;
        htd.Controls.Add(this.ccCSG);
        htr.Cells.Add(htd);
        // Each chart gets its own row in tblData, so the charts stack vertically in counter order.
        tblData.Rows.Add(htr);
    }//CreateGraph
    /*!
     * \~english
     * \brief Runs when a user clicks an Enter button. Shows report.
     * \~russian
     * \brief Запускается при нажатии пользователями кнопки "Ввод". Отображает отчет.
     */
    protected override void ShowRep()
    {
        // Validates explicitly because ShowRep is also reached from Tabs1_ActiveTabChanged, not
        // only from the start button.
        Page.Validate();
        if (Page.IsValid)
        {
            base.ShowRep();
            // With no counters selected, the data area is hidden and a prompt is shown instead of
            // a report.
            if (lbSelectedCounters.Items.Count == 0)
            {
                divData.Visible = false;
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_SelectCounters);
                return;
            }
            divData.Visible = true;
            //***** CHECK DATA *****
            string idTariff = "";
            int iCntCheck = 0;
            DateTime dt1 = Period.Start;
            DateTime dt2 = Period.End;
            // Same order as columnNames and columnLabels, so position i selects the matching
            // column everywhere below.
            CheckBox[] arrCbType = { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };
            for (int i = 0; i < arrCbType.Length; i++)
            {
                if (arrCbType[i].Checked)
                    iCntCheck++;
            }
            // At least one data type must be ticked, otherwise no value columns would exist.
            if (iCntCheck == 0)
            {
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_SelectTypeData);
                divData.Visible = false;
                return;
            }
            // Hourly grouping needs exactly one day with an exclusive end. Inside one month the
            // end day must be one more than the start day (5th to 6th passes). Across months the
            // end must be the 1st and the start the last day of the previous month: 31 Jan to 1
            // Feb passes, 30 Jan to 1 Feb fails.
            if ((rblGrTime.SelectedIndex == 0 && (dt2.Month != dt1.Month && (dt2.Day > 1 || dt1.Day < dt2.AddDays(-1).Day) ||
                 dt2.Month == dt1.Month && dt2.Day - dt1.Day != 1)))
            {
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_SelectDate1);
                divData.Visible = false;
                return;
            }
            // Daily grouping may run into a new month only up to its 1st, so 1 Mar to 1 Apr passes
            // and 1 Mar to 2 Apr fails.
            if ((rblGrTime.SelectedIndex == 1 && dt2.Month != dt1.Month && dt2.Day > 1))
            {
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_SelectDate2);
                divData.Visible = false;
                return;
            }

            // Ordered interval keys in the form the query returns them. They define the rows of
            // every per-counter table.
            ArrayList alSelInter = new ArrayList();

            //***** GET PROFILE PARAMETERS*****
            base.SaveProfile();
            //***** GET DATA *****
            DataSet ds = CreateDataObject().GetData(idTariff);
            // Stops without building any output when the query failed on data or on connection.
            if (dataObject.queryResult == TIDataObjects.TIBasicDataObject.QueryResult.Failure_data
                || dataObject.queryResult == TIDataObjects.TIBasicDataObject.QueryResult.Failure_conn)
                return;
            // Only the first table of the DataSet is used.
            dtData = ds.Tables[0];
            dbType = ((TIDataObjects.TrafTimeData)dataObject).dbType;
            dtDataArr = new ArrayList();

            DataRow[] rowsSelectedCounters;
            DataRow rowToAdd;
            ListItem li;

            int iStart1, iEnd1;

            // Daily keys are month plus two-digit day. For 5 Mar to 8 Mar the keys are "305",
            // "306", "307", or "0305"… with Firebird. The end day is exclusive.
            if (rblGrTime.SelectedIndex > 0)
            {
                int iMonth1 = dt1.Month;
                String strMonth1 = iMonth1.ToString(dbType == TrafInsp.APIDBType.FirebirdType ? "d2" : "");
                iStart1 = dt1.Day;
                iEnd1 = dt2.Day - 1;
                // When the period ends on the 1st of the next month, the last key becomes the
                // final day of the start month, taken from the day before the end.
                if (dt1.Month != dt2.Month)
                {
                    DateTime tmpDt2 = dt2.AddDays(-1);
                    iEnd1 = tmpDt2.Day;
                }
                for (iStart1 = iStart1; iStart1 <= iEnd1; iStart1++)
                    alSelInter.Add(strMonth1 + iStart1.ToString("d2"));
            }
            else
            {
                // Hourly keys are the start day plus a two-digit hour, 24 in all. For day 7 they
                // run "700" to "723", or "0700" to "0723" with Firebird.
                int iDay1 = dt1.Day;
                String strDay1 = iDay1.ToString(dbType == TrafInsp.APIDBType.FirebirdType ? "d2" : "");
                for (int i = 0; i < 24; i++)
                    alSelInter.Add(strDay1 + i.ToString("d2"));
            }

            DataTable dt;
            String strIntName = "Interval";
            // Builds one table per selected counter, in list order.
            foreach (ListItem li3 in lbSelectedCounters.Items)
            {
                li = li3;
                // выборка записей по счетчику GUID
                rowsSelectedCounters = dtData.Select("GUID='" + li.Value.Replace("'", "''") + "'");
                // Clone copies only the schema, so every counter table starts empty with the
                // columns of dtData.
                dt = dtData.Clone();

                // Produces exactly one row per interval key, in key order. Intervals without data
                // keep only their Interval value, and the value columns stay DBNull, which the
                // table and chart code treat as 0.
                for (int i = 0; i < alSelInter.Count; i++)
                {
                    rowToAdd = dt.NewRow();
                    // удачный или неудачный результат поиска
                    bool fl = false;
                    foreach (DataRow row in rowsSelectedCounters)
                    {
                        // проверяем совпадает ли интервал из выборки с искомым
                        if ((String)row[strIntName] == (String)alSelInter[i])
                        {
                            // пополняем: переносим инфо из старой строки в новую
                            foreach (DataColumn col in row.Table.Columns)
                                rowToAdd[col.ColumnName] = row[col.ColumnName];
                            fl = true;
                            break;
                        }
                    }
                    // ставим исходный интервал в пустую строку
                    if (!fl)
                        rowToAdd[strIntName] = alSelInter[i];
                    dt.Rows.Add(rowToAdd);
                }
                // графики
                if (ddlTypeRep.SelectedIndex == 1)
                {
                    // In graph mode every counter gets its own chart control with the render
                    // handler attached.
                    CreateGraph();
                    this.InitializeComponent();
                }
                // The position in dtDataArr equals the counter's position in lbSelectedCounters,
                // which both output paths rely on.
                dtDataArr.Add(dt);
            }// endof foreach (ListItem li in lbSelectedCounters.Items)


            objectPerPage = 30;
            // The interval count is the number of elements the chart navigation pages through.
            maxCount = alSelInter.Count;

            // The maximum goes to TiUtil.GetUnitAuto, which returns the display unit and sets
            // factor by reference. Every displayed value is then converted with that factor.
            ulong max = GetMax();

            //***** GET UNIT *****
            unit = TiUtil.GetUnitAuto(max, ref factor);

            //***** CAPTION *****
            if (ddlTypeRep.SelectedIndex == 1)
            {

                // More series per page means fewer intervals per page: 3 types give 20, 4 give 15,
                // 5 give 12, and 1 or 2 keep 30.
                if (iCntCheck > 2)
                {
                    if (iCntCheck == 3)
                        objectPerPage = 20;
                    else if (iCntCheck == 4)
                        objectPerPage = 15;
                    else if (iCntCheck == 5)
                        objectPerPage = 12;
                }

                nvBarG.SetPanel(maxCount, objectPerPage);
                lblCapData.Text = SetCaption();
                lblAxisX.Text = Resources.tiportal.Rep_AxisX + ": " + (rblGrTime.SelectedIndex == 0 ? Resources.tiportal.Rep_HourText : Resources.tiportal.Rep_DayText);
                lblAxisY.Text = Resources.tiportal.Rep_AxisY + ": " + unit;

                //***** BUILD REPORT *****
                // обрезка в верх до значения "окргуленного" по смыслу
                // перевод в выбранную единицу измерения
                maxValue = (Double)max / (Double)factor;
                // maxValue is the peak in display units, and FloorMax adds headroom that
                // OnRenderGisto uses for the Y axis. A peak of 47 gives 60.33.
                maxFloorValue = FloorMax(maxValue);
            }// endof if (ddlTypeRep.SelectedIndex == 1)



            // Reset after the charts exist, so the table loop and every OnRenderGisto call start
            // again at counter 0.
            igCntGraph = 0;
            // таблица
            if (ddlTypeRep.SelectedIndex == 0)
            {
                HtmlTable htbl = new HtmlTable();
                htbl.Attributes.Add("class", "report_c");
                htbl.CellSpacing = 0;
                htbl.Border = 1;
                htbl.Style.Value = "width:100%;border-collapse:collapse;";
                // The caption is built after unit is known, because the table caption ends with
                // the unit.
                ReportingControl1.GridCaption.Text = SetCaption();

                // If the query returned no rows at all, one "empty data" row replaces every
                // counter section.
                if (dtData != null && dtData.Rows.Count > 0)
                {
                    foreach (DataTable dt3 in dtDataArr)
                    {
                        HtmlTableRow htr = new HtmlTableRow();
                        HtmlTableCell htd = new HtmlTableCell();
                        DataRow[] rsac = dt3.Select();
                        // A bold counter-name row spans the interval column plus one column per
                        // ticked data type.
                        htd = HtmlUtil.CreateHtmlCell(lbSelectedCounters.Items[igCntGraph++].Text, "text-align:left;font-weight:bold;");
                        htd.ColSpan = iCntCheck + 1;
                        htr.Controls.Add(htd);
                        htr.Attributes.Add("class", "lblue1");
                        htbl.Rows.Add(htr);

                        htr = new HtmlTableRow();
                        htr.Controls.Add(HtmlUtil.CreateHtmlCell(rblGrTime.SelectedIndex == 0 ? Resources.tiportal.Rep_TimeTitle : Resources.tiportal.Rep_DateTitle,
                                                         "text-align:right;font-weight:bold;"));
                        for (int i = 0; i < arrCbType.Length; i++)
                        {
                            if (arrCbType[i].Checked)
                                htr.Controls.Add(HtmlUtil.CreateHtmlCell(columnLabels[i],
                                                    "text-align:right;font-weight:bold;"));
                        }
                        htbl.Rows.Add(htr);

                        for (int j = 0; j < dt3.Rows.Count; j++)
                        {
                            htr = new HtmlTableRow();
                            String strTm = (String)rsac[j]["Interval"];
                            // The last two characters are the hour or day. The leading one or two
                            // characters are the day or month: "1205" gives month "12" and day
                            // "05", and "305" gives "3" and "05".
                            String strHour1 = strTm.Substring(strTm.Length - 2);
                            String strMonth0 = strTm.Substring(0, strTm.Length > 3 ? 2 : 1);
                            if (rblGrTime.SelectedIndex == 0)
                                strTm = strHour1 + ":00";
                            else
                            {
                                // All daily keys fall in the start month, so dt1.Year completes
                                // the date.
                                DateTime dt30 = new DateTime(dt1.Year, Int32.Parse(strMonth0), Int32.Parse(strHour1));
                                strTm = dt30.ToShortDateString();
                            }
                            htr.Controls.Add(HtmlUtil.CreateHtmlCell(strTm, "text-align:right;"));
                            for (int i = 0; i < arrCbType.Length; i++)
                            {
                                if (arrCbType[i].Checked)
                                {
                                    Double temp;
                                    // Missing rows (DBNull) and unparsable text are shown as 0.
                                    if (rsac[j][this.columnNames[i]].GetType() == typeof(System.DBNull) ||
                                            !Double.TryParse((String)rsac[j][(String)this.columnNames[i]], out temp))
                                        // для несуществующих строк и пустых значений
                                        temp = 0d;
                                    else
                                    {
                                        // Accrued values are stored in units of 1024*1024 and are
                                        // rescaled to the chosen unit unless factor is exactly
                                        // that. Accrued 2.5 with factor 1024 shows 2560.00, while
                                        // other columns are simply divided by factor when it
                                        // exceeds 1.
                                        if (arrCbType[i] != cbAccrued && factor > 1)
                                            temp /= factor;
                                        else if (arrCbType[i] == cbAccrued && factor != 1024 * 1024)
                                            temp = temp * 1.048576e+6 / factor;
                                    }
                                    htr.Controls.Add(HtmlUtil.CreateHtmlCell(temp.ToString("f2"), "text-align:right;"));
                                }
                            }
                            // Alternating styles stripe the interval rows.
                            htr.Attributes.Add("class", j % 2 == 0 ? "lblue3" : "lblue3alt");
                            htbl.Rows.Add(htr);
                        }
                    }// эofforeach (DataTable dt3 in dtDataArr)
                }
                else
                {
                    HtmlTableRow htr = new HtmlTableRow();
                    HtmlTableCell htd = HtmlUtil.CreateHtmlCell(Resources.tiportal.Rep_EmptyData);
                    htd.ColSpan = iCntCheck + 1;
                    htr.Controls.Add(htd);
                    htbl.Rows.Add(htr);
                }
                divTable.Controls.Add(htbl);
            }// endof if (ddlTypeRep.SelectedIndex == 0)
        }// endof if (Page.IsValid)
    }//ShowRep
    //caption for graph and table
    protected override String SetCaption()
    {
        String strCap = null;
        // The graph caption gets the extended base note only for MSSQL. The table caption adds the
        // grouping type and the unit and goes through PageUI.GetLogCaption.
        if (ddlTypeRep.SelectedIndex == 1)
        {
            strCap = base.SetCaption() + (dbType == TrafInsp.APIDBType.MSSQLType ? ", " + Resources.tiportal.Rep_ExtBaseText : "");
        }
        else
        {
            String strGroupType = Resources.tiportal.AdminMonitor_HeaderTraff + " " + (rblGrTime.SelectedIndex == 0 ? Resources.tiportal.Form_GroupIntHours : Resources.tiportal.Form_GroupIntDays);
            // strCap is null here, and C# string concatenation treats a null operand as empty.
            strCap = strCap + base.SetCaption(strGroupType) + ", " + unit;
            strCap = PageUI.GetLogCaption(strCap, dataObject != null && ((TIDataObjects.TrafTimeData)dataObject).dbType == TrafInsp.APIDBType.MSSQLType);
        }
        return strCap;
    }//SetCaption
    /*!
     * \~russian
     * \brief Создает графики
     */
    private void OnRenderGisto(ZedGraphWeb zgw, Graphics g, MasterPane masterPane)
    {
        // Called once per chart during rendering. It relies on charts rendering in creation order
        // and on igCntGraph having been reset to 0 in ShowRep.
        String strCounterName = lbSelectedCounters.Items[igCntGraph].Text;
        GraphPane pane = masterPane[0];

        pane.Border.IsVisible = false;
        pane.IsFontsScaled = false;
        DataTable dt = (DataTable)dtDataArr[igCntGraph];
        igCntGraph++;
        //создание и заполнение списков графика
        if (dt != null && dt.Rows.Count > 0)
        {
            // The arrays cover one navigation page, not the whole period.
            String[] arrDateMarker = new String[nvBarG.iCountPerPage];
            double[] arrDblRx = null, arrDblTx = null, arrDblCache = null, arrDblRxMail = null, arrDblAccr = null;
            PointPairList ppRx = null, ppTx = null, ppCache = null, ppRxMail = null, ppAccr = null;
            double[][] arr = { arrDblRx, arrDblTx, arrDblCache, arrDblRxMail, arrDblAccr };
            PointPairList[] pp = { ppRx, ppTx, ppCache, ppRxMail, ppAccr };
            CheckBox[] arrCbType = { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };

            DataRow[] rsac = dt.Select();

            // Only ticked types get arrays and point lists. The unticked ones stay null and are
            // never touched, because each later access checks the same box.
            for (int i = 0; i < arrCbType.Length; i++)
            {
                if (arrCbType[i].Checked)
                {
                    arr[i] = new double[nvBarG.iCountPerPage];
                    pp[i] = new PointPairList();
                }
            }

            pane.Title.Text = strCounterName;
            // Walks only the current page, from iStartElem up to iEndElem, and i is the position
            // within that page.
            for (int i2 = nvBarG.iStartElem; i2 < nvBarG.iEndElem; i2++)
            {
                int i = i2 - nvBarG.iStartElem;
                String str = (String)rsac[i2]["Interval"];
                // Drops the leading month or day part and then the leading zero, so key "0307" or
                // "307" becomes label "7".
                str = str.Substring(dbType == TrafInsp.APIDBType.FirebirdType ? 2 : str.Length > 3 ? 2 : 1);
                str = Int32.Parse(str).ToString();
                arrDateMarker[i] = str;
                for (int j = 0; j < arrCbType.Length; j++)
                {
                    if (arrCbType[j].Checked)
                    {
                        if (rsac[i2][this.columnNames[j]].GetType() == typeof(System.DBNull) ||
                                !Double.TryParse((String)rsac[i2][this.columnNames[j]], out arr[j][i]))
                            // для несуществующих строк и пустых значений
                            arr[j][i] = 0d;
                        // Same unit conversion as the table, so bar values match the table cells.
                        if (arrCbType[j] != cbAccrued && factor > 1)
                            arr[j][i] /= factor;
                        else if (arrCbType[j] == cbAccrued && factor != 1024 * 1024)
                            arr[j][i] = arr[j][i] * 1.048576e+6 / factor;
                        // X is the position on the page. The real day or hour is supplied by the
                        // text labels below.
                        pp[j].Add(i, arr[j][i]);
                    }
                }
            }
            for (int i = 0; i < arrCbType.Length; i++)
            {
                if (arrCbType[i].Checked)
                {
                    // One bar series per ticked data type, with label and color chosen by the same
                    // index.
                    pane.AddBar(this.columnLabels[i], pp[i], dataColors[i]);
                }
            }
            // для вывода дат
            pane.XAxis.Type = AxisType.Text;
            // A text axis shows arrDateMarker in place of the numeric X positions.
            pane.XAxis.Scale.TextLabels = arrDateMarker;
            pane.XAxis.Scale.FontSpec.Size = 12;
            #region верхний отступ
            // Turns the FloorMax headroom into a Y-axis maximum. The gap between maxFloorValue and
            // maxValue is scaled by 1.5 and by the ratio of pane height to chart height, so bar
            // labels fit above the tallest bar.
            RectangleF rcfChart = pane.CalcChartRect(g);
            RectangleF rcfPane = pane.CalcClientRect(g, pane.CalcScaleFactor());
            Double dDeltaHeight = maxFloorValue - maxValue;
            Double dCoefDeltaHeight = rcfPane.Height / rcfChart.Height;
            dDeltaHeight = (dDeltaHeight + 0.5 * dDeltaHeight) * dCoefDeltaHeight;
            pane.YAxis.Scale.Max = maxValue + dDeltaHeight;
            #endregion
        }// endof if (dt != null)
        else
        {
            // A counter without rows still gets a chart, titled with the empty-data text.
            pane.Title.Text = strCounterName + ",  " + Resources.tiportal.Rep_EmptyData;
        }

        pane.Chart.Fill = new Fill(Color.White, Color.LightSteelBlue, 270f);
        masterPane.AxisChange(g);
        String strFactor = "";
        if (factor > 1)
            strFactor = Resources.tiportal.CurFormatString;
        // Bar labels use the currency-style format only when values were divided by factor.
        BarItem.CreateBarLabels(pane, false, strFactor);
    }
    // округление значений для графиков
    // добираемся до старшего разряда, возвращаем dMax + delta*(каждый из (0..9)%10)/3
    private double FloorMax(double dMax)
    {
        byte ch = 0, ch2 = 0;
        // Works on the peak rounded to the nearest integer, with fractions above .5 rounded up.
        ulong iMax = (ulong)dMax;
        ulong order = 1;
        double dMaxOld;
        double dMaxFloor = 10;
        if (dMax > 0)
        {
            if (dMax - iMax > 0.5)
                iMax++;
            // Finds the leading digit and its power of ten. For 47 the leading digit is 4 and
            // order is 10, and for 1234 it is 1 and 1000.
            do
            {
                ch = (byte)(iMax % (ulong)10);
                iMax /= (ulong)10;
                ch2 = ch;
                if (iMax > 0)
                    order *= 10;
            } while (iMax > 0);
            dMaxFloor = ch2;
        }
        // Adds a third of leading digit times order: 47 + 4*10/3 = 60.33. A non-positive peak
        // gives peak + 10/3, and a peak under 0.5 comes back unchanged because its leading digit
        // is 0.
        dMaxOld = dMax + dMaxFloor * order / 3d;
        return dMaxOld;
    }//FloorMax

    /*!
     * \~english
     * \brief Gets the maximum value of data.
     * \param strRow Column name.
     * \param iStart First element.
     * \param iEnd Last element.
     * \return Maximum value of data.
     * \~russian
     * \brief Получает максимальное значение данных.
     * \param strRow Название столбца.
     * \param iStart Первый элемент.
     * \param iEnd Последний элемент.
     * \return Максимальное значение данных.
     */
    protected override ulong GetMaxColumn2(String strRow, int iStart, int iEnd)
    {
        ulong value;
        ulong max = 0;
        String sVal;

        // Scans every row of dtData for the named column and returns 0 when there are no rows.
        if (dtData != null && dtData.Rows.Count > 0)
        {
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                double tempD;
                sVal = (String)dtData.Rows[i][strRow];
                // The accrued column holds fractional values in units of 1024*1024. They are
                // converted to whole base units (2.5 becomes 2621440), negatives count as 0, and
                // unparsable entries are skipped.
                if (strRow == this.columnNames[4])
                    if (Double.TryParse(sVal, out tempD))
                    {
                        tempD *= 1.048576e+6;
                        value = tempD < 0 ? 0 : Convert.ToUInt64(tempD);
                    }
                    else
                        continue;
                else
                {
                    Int64 tempI;
                    // Other columns are parsed as signed integers. Unparsable text and negative
                    // values both count as 0.
                    if (!Int64.TryParse(sVal, out tempI))
                        value = 0;
                    else
                        value = tempI < 0 ? 0 : Convert.ToUInt64(tempI);
                }
                if (max < value)
                    max = value;
            }
        }
        return max;
    }//GetMaxColumn

    /*!
     * \~english
     * \brief Gets the maximum value of data.
     * \param strRow Column name.
     * \param iStart First element.
     * \param iEnd Last element.
     * \return Maximum value of data.
     * \~russian
     * \brief Получает максимальное значение данных.
     * \param strRow Название столбца.
     * \param iStart Первый элемент.
     * \param iEnd Последний элемент.
     * \return Максимальное значение данных.
     */
    protected override ulong GetMaxColumn(String strRow, int iStart, int iEnd)
    {
        ulong value;
        ulong max = 0;
        String sVal;

        if (dtData != null && dtData.Rows.Count > 0)
        {
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                sVal = (String)dtData.Rows[i][strRow];
                // Scans every row like GetMaxColumn2. Accrued text is scaled by 1024*1024 and
                // unparsable accrued entries are skipped.
                if (strRow == this.columnNames[4])
                {
                    Double tempD;
                    if (Double.TryParse(sVal, out tempD))
                        value = (UInt64)(tempD * 1.048576e+6);
                    else
                        continue;
                }
                else
                    UInt64.TryParse(sVal, out value);
                // For other columns a failed UInt64.TryParse leaves value at 0, so bad text never
                // raises the maximum.
                if (max < value)
                    max = value;
            }
        }
        return max;
    }//GetMaxColumn
    private ulong GetMax()
    {
        // Covers every interval from 0 to maxCount, which ShowRep sets just before calling this.
        return GetMax(0, maxCount);
    }//GetMax
    #endregion main

    #region buttons
    /*!
     * \~english
     * \brief Shows report.
     * \param sender Who called this method.
     * \param e Event parameters.
     * \~russian
     * \brief Отображает отчет.
     * \param sender Кто вызвал этот метод.
     * \param e Параметры события.
     */
    protected override void btnStart_Click(object sender, EventArgs e)
    {
        // Table mode only switches to the table tab. Graph mode switches to the chart tab and also
        // runs the base start logic before the report is built.
        if (ddlTypeRep.SelectedIndex == 0)
            Tabs1.ActiveTabIndex = 0;
        else
        {
            Tabs1.ActiveTabIndex = 1;
            base.btnStart_Click(sender, e);
        }
        ShowRep();
    }//btnStart_Click

    /*!
     * \~english
     * \brief Restores default settings.
     * \param sender Who called this method.
     * \param e Event parameters.
     * \~russian
     * \brief Устанавливает стандартные параметры.
     * \param sender Кто вызвал этот метод.
     * \param e Параметры события.
     */
    protected override void btnDef_Click(object sender, EventArgs e)
    {
        // Resets to daily grouping and table output before the base restores its own defaults.
        rblGrTime.SelectedIndex = 1;
        ddlTypeRep.SelectedIndex = 0;
        base.btnDef_Click(sender, e);
    }//btnDef_Click
    /*!
     * \~english
     * \brief Shows report (graph).
     * \param sender Who called this method.
     * \param e Event parameters.
     * \~russian
     * \brief Отображает отчет (график).
     * \param sender Кто вызвал этот метод.
     * \param e Параметры события.
     */
    protected void Tabs1_ActiveTabChanged(object sender, EventArgs e)
    {
        // Keeps ddlTypeRep in step with the chosen tab, because ShowRep decides between table and
        // graph from ddlTypeRep alone.
        switch (Tabs1.ActiveTab.ID)
        {
            case "TabPanel1":
                ddlTypeRep.SelectedIndex = 0;
                lblCapData.Visible = false;
                lblAxisX.Visible = false;
                lblAxisY.Visible = false;
                ReportingControl1.Visible = true;
                divNavBarG.Visible = false;
                break;
            case "TabPanel2":
                ddlTypeRep.SelectedIndex = 1;
                lblCapData.Visible = true;
                lblAxisX.Visible = true;
                lblAxisY.Visible = true;
                ReportingControl1.Visible = false;
                break;
        }// endof switch
        // Rebuilds the report so that the newly shown tab has content for the current settings.
        ShowRep();
    }//Tabs1_ActiveTabChanged
    #endregion buttons
}
