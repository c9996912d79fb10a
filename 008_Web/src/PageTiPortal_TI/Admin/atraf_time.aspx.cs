/*
 * Builds an administrator report of traffic over time as one bar chart per selected counter,
 * grouped by hour within one day or by day within one month. ShowRep checks the selections and the
 * period, fetches all rows once, and splits them into per-counter tables with one row per interval
 * key. It creates a ZedGraphWeb control for each counter and attaches the render handler to it. It
 * also sets the page size from the number of traffic types, and the shared maximum and display
 * unit. Each render callback takes the next counter's table through the shared igCntGraph index,
 * so graphs must render in creation order, and draws the current page of intervals.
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
using System.Drawing;
using ZedGraph;
using ZedGraph.Web;
using TrafInsp;
using TIPortal;
using TIDataObjects;

public partial class Admin_atraf_time : TrafUI
{
    /// <summary>
    /// Shared by creation and rendering. CreateGraph uses it for unique control IDs and ShowRep
    /// resets it to 0. Each OnRenderGisto call reads the counter and the table at this index, then
    /// advances it.
    /// </summary>
    private int igCntGraph;
    /// <summary>
    /// The graph created last. InitializeComponent attaches the render handler to whatever control
    /// this holds, so it must run right after CreateGraph.
    /// </summary>
    private ZedGraphWeb ccCSG;
    /// <summary>
    /// Raw query result for all selected counters, with rows told apart by GUID and Interval; the
    /// maximum scans read it.
    /// </summary>
    private DataTable dtData;
    /// <summary>
    /// One table per selected counter, in lbSelectedCounters order, each holding exactly one row
    /// per interval key.
    /// </summary>
    private ArrayList dtDataArr;
    private ArrayList iCntPerPageArr;
    private ArrayList iStartElemArr;
    private ArrayList iEndElemArr;
    /// <summary>
    /// Decides whether interval keys get a two-digit prefix and whether the caption adds the
    /// external-base note.
    /// </summary>
    private APIDBType dbType;

    /// <summary>
    /// Hooks OnRenderGisto to the current graph only, so each created graph gets exactly one
    /// handler.
    /// </summary>
    private void InitializeComponent()
    {
        ccCSG.RenderGraph += new ZedGraphWebControlEventHandler(OnRenderGisto);
    }

    protected override void OnLoad(EventArgs e)
    {
        InitControls(Resources.tiportal.Form_TraffTime, lblNoInfo, Tabs, ddlUserGroup,
            ddlExtGroup, Period.tbDateStart, Period.tbDateEnd, hfLsts, cbRx, cbTx, cbCache,
            cbRxMail, cbAccrued, lbSelectedCounters, lbExistClients, lbExistGroups,
            lbExistCounters, divCntx, divData, new WebControl[] { ddlUserGroup, ddlExtGroup,
                Period.BtnShow, Period.BtnDateNow, Period.BtnDateYest, Period.BtnThisMonth,
                Period.BtnLastMonth, btnStartG, btnPrevG, btnNextG, btnEndG }, null);
        if(TI.IsAdmin())
        {
            // The graphs page through interval positions, not through counters.
            nvBarG.InitControls(divNavBarG, ddlCurrPageG, lblCap1G, lblCap2G, btnStartG,
                btnPrevG, btnNextG, btnEndG, hfPages, hfCurrPage);
            iObjPerPage = 30;
            // The grouping choices are built only on the first request, so a postback keeps the
            // user's pick. Value 0 groups by hour, value 1 by day, and day is the default.
            if(!IsPostBack)
            {
                pnlGrTime.GroupingText = Resources.tiportal.Form_Group;
                rblGrTime.Items.Clear();
                rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntHours, "0"));
                rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntDays, "1"));
                rblGrTime.SelectedIndex = 1;
            }
            FillElements(TrafParamUI.TypeRep.tpTime);
        }
        base.OnLoad(e);
    }

    protected override void DoProfileComponent()
    {
        base.DoProfileComponent();
        // Saves the grouping choice along with the base page's components.
        ProfileComponent(rblGrTime, rblGrTime.SelectedIndex);
    }

    protected override void SetParameters(BaseTrafData od)
    {
        base.SetParameters(od);
        // The grouping reaches the data object only when validation passed.
        if(Page.IsValid)
        {
            ((TrafTimeData)od)._iGrTime = rblGrTime.SelectedIndex;
        }
    }

    /// <summary>
    /// Applies the page parameters to the TrafTimeData instance that the object data source
    /// creates.
    /// </summary>
    protected void ods_ObjectCreated(object sender, ObjectDataSourceEventArgs e)
    {
        TrafTimeData odw = (TrafTimeData) e.ObjectInstance;
        SetParameters(odw);
    }

    private void CreateGraph()
    {
        // Each graph gets its own row and cell appended to tblData, so graphs stack in the order
        // they are created.
        HtmlTableRow ccTr = new HtmlTableRow();
        HtmlTableCell ccTdBig = new HtmlTableCell();
        // Gisto
        ccCSG = new ZedGraphWeb {ID = "ccCSG" + igCntGraph++.ToString(),
            RenderMode = RenderModeType.ImageTag, Width = 1000, Height = 240};
        ccTdBig.Controls.Add(ccCSG);
        ccTr.Cells.Add(ccTdBig);
        tblData.Rows.Add(ccTr);
    }

    protected override void ShowRep()
    {
        Page.Validate();
        if(Page.IsValid)
        {
            // Проверка
            if(lbSelectedCounters.Items.Count == 0)
            {
                // With no counters selected there is nothing to chart, so the data block is hidden
                // and a prompt is shown.
                divData.Visible = false;
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_SelectCounters);
                return;
            }
            else
            {
                divData.Visible = true;
            }
            // Формируем таблицу отчета для отображения

            // SQL-строка
            string strSql = "";

            // Определяем типы трафика
            CheckBox[] cbArr = new CheckBox[]
                { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };
            // Counts the checked traffic types. Zero stops the report, and the count later sets
            // the page size.
            int iClmSum = 0;
            for(int i = 0; i < cbArr.Length; i++)
            {
                if(cbArr[i].Checked)
                {
                    iClmSum++;
                }
            }
            if(iClmSum == 0)
            {
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_SelectTypeData);
                divData.Visible = false;
                return;
            }
            // Проверяем даты
            string strErrDate= null;
            DateTime dtDateS = DateTime.Parse(Period.strDate1);
            DateTime dtDateE = DateTime.Parse(Period.strDate2);
            // Hourly grouping needs exactly one day. Within a month the end day must be the start
            // day plus one. Across a month boundary the end must be the 1st and the start must be
            // the previous day; for example, start 31st and end 1st gives AddDays(-1).Day = 31,
            // which passes.
            if(rblGrTime.SelectedIndex == 0)
            {
                if((dtDateE.Month == dtDateS.Month && dtDateE.Day - dtDateS.Day != 1) ||
                    (dtDateE.Month != dtDateS.Month && (dtDateE.Day > 1 ||
                    dtDateS.Day < dtDateE.AddDays(-1).Day)))
                {
                    strErrDate = Resources.tiportal.Form_SelectDate1;
                }
            }
            else
            {
                // Daily grouping stays inside one month; the end may fall in the next month only
                // on its 1st, which is exclusive.
                if(dtDateE.Month != dtDateS.Month && dtDateE.Day > 1)
                {
                    strErrDate = Resources.tiportal.Form_SelectDate2;
                }
            }
            if(strErrDate != null)
            {
                PageUI.SetInfo(lblNoInfo, strErrDate);
                divData.Visible = false;
                return;
            }

            TrafTimeData odsGr = new TrafTimeData();
            ArrayList alInterval = new ArrayList();
            // The profile is saved before querying, so it matches the report shown.
            SaveProfile();
            SetParameters(odsGr);

            DataSet dts = odsGr.GetData(strSql);
            dtData = dts.Tables[0];
            dbType = odsGr.GetDBType();
            lblCapData.Text = SetCaption();

            dtDataArr = new ArrayList();

            if(rblGrTime.SelectedIndex > 0)
            {
                dtDateS = DateTime.Parse(Period.strDate1);
                dtDateE = DateTime.Parse(Period.strDate2);
                // Daily keys are the month plus a two-digit day, and the month is padded only for
                // MySQL. For 3 to 6 March, MySQL gives "0303", "0304", "0305"; other databases
                // give "303", "304", "305".
                string strm = dtDateS.Month.ToString(dbType == APIDBType.apiMySQL ? "d2" : "");
                int idS, idE;
                idS = dtDateS.Day;
                // The end date is exclusive. Across a month boundary, the last day is the last day
                // of the start month.
                idE = dtDateE.Day - 1;
                if(dtDateS.Month != dtDateE.Month)
                {
                    idE = dtDateE.AddDays(-1).Day;
                }
                for(int i = idS; i <= idE; i++)
                {
                    alInterval.Add(strm + (i < 10 ? "0" + i.ToString() : i.ToString()));
                }
            }
            else
            {
                // Hourly keys are the day plus a two-digit hour, 24 in all: "0500" to "0523" on
                // the 5th with MySQL, or "500" to "523" otherwise.
                int idS = dtDateS.Day;
                string strm = idS.ToString(dbType == APIDBType.apiMySQL ? "d2" : "");
                for(int i = 0; i < 24; i++)
                {
                    alInterval.Add(strm + (i < 10 ? "0" + i.ToString() : i.ToString()));
                }
            }
            foreach(ListItem li in lbSelectedCounters.Items)
            {
                // Quotes are doubled so the GUID stays a literal in the Select filter.
                DataRow[] drSin = dtData.Select("GUID='" + li.Value.Replace("'", "''") + "'");
                DataTable di = dtData.Clone();
                string strKey = "Interval";
                // Fills the cloned schema with one row per interval, in key order. A matching row
                // is copied whole; otherwise only Interval is set. Row positions therefore match
                // interval positions for every counter.
                for(int i = 0; i < alInterval.Count; i++)
                {
                    DataRow dr = di.NewRow();
                    bool bAddRow = false;
                    foreach(DataRow dri in drSin)
                    {
                        if((string) dri[strKey] == (string) alInterval[i])
                        {
                            foreach(DataColumn dct in dri.Table.Columns)
                            {
                                dr[dct.ColumnName] = dri[dct.ColumnName];
                            }
                            bAddRow = true;
                            break;
                        }
                    }
                    if(!bAddRow)
                    {
                        dr[strKey] = alInterval[i];
                    }
                    di.Rows.Add(dr);
                }
                // The graph, its handler and the table are added in the same step, which keeps
                // graph, table and counter order aligned for OnRenderGisto.
                CreateGraph();
                InitializeComponent();
                dtDataArr.Add(di);
            }

            // Перенастраиваем навигационную панель

            iObjPerPage = 30;
            // Paging runs over interval positions. More bar series per interval mean fewer
            // intervals per page: 30 for up to two types, then 20, 15 and 12 for three, four and
            // five.
            iMaxCount = alInterval.Count;
            if(iClmSum > 2)
            {
                if(iClmSum == 3)
                {
                    iObjPerPage = 20;
                }
                else
                {
                    if(iClmSum == 4)
                    {
                        iObjPerPage = 15;
                    }
                    else
                    {
                        if(iClmSum == 5)
                        {
                            iObjPerPage = 12;
                        }
                    }
                }
            }
            nvBarG.SetPanel(iMaxCount, iObjPerPage);
            // определяем максимальное значение для всего графика и единицу измерения данных
            ulong ulMax = GetMax();
            strUnit = TiUtil.GetUnitAuto(ulMax, ref ulfactor);
            lblAxisX.Text = Resources.tiportal.Rep_AxisX + ": " +
                (rblGrTime.SelectedIndex == 0 ? Resources.tiportal.Rep_HourText :
                Resources.tiportal.Rep_DayText);
            lblAxisY.Text = Resources.tiportal.Rep_AxisY + ": " + strUnit;

            // The maximum in the chosen unit; FloorMax adds headroom above it.
            dMaxX = ((double) ulMax) / ulfactor;
            dMaxXFloor = FloorMax(dMaxX);

            // Reset so rendering starts with the first counter and table.
            igCntGraph = 0;
        }
    }

    protected override string SetCaption()
    {
        // Adds the external-base note when the data came from MSSQL.
        string strRes = base.SetCaption() +
            (dbType == APIDBType.apiMSSQL ? ", " + Resources.tiportal.Rep_ExtBaseText : "");
        return strRes;
    }

    private void OnRenderGisto(ZedGraphWeb zgw, Graphics g, MasterPane masterPane)
    {
        // Reads the counter name and table at the shared index, then advances it.
        string strClientText = lbSelectedCounters.Items[igCntGraph].Text;
        GraphPane gp = masterPane[0];
        gp.Border.IsVisible = false; // Не выводить границу графика
        gp.IsFontsScaled = false;
        DataTable dt = (DataTable)dtDataArr[igCntGraph];
        igCntGraph++;
        if(dt != null && dt.Rows.Count > 0)
        {
            string[] strAxisElem = new string[nvBarG.iCountPerPage];
            double[] dRx = null, dTx = null, dCache = null, dRxMail = null, dAccured = null;
            // The entries start null; only checked traffic types get a page-sized value array and
            // a point list.
            double[][] dArr = new double[5][] { dRx, dTx, dCache, dRxMail, dAccured };
            PointPairList ppRx = null, ppTx = null, ppCache = null, ppRxMail = null,
                ppAccured = null;
            PointPairList[] plArr = new PointPairList[5] { ppRx, ppTx, ppCache, ppRxMail,
                ppAccured };

            CheckBox[] cbArr = new CheckBox[]
                { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };

            DataRow[] drClient = dt.Select();

            for(int i = 0; i < cbArr.Length; i++)
            {
                if(cbArr[i].Checked)
                {
                    dArr[i] = new double[nvBarG.iCountPerPage];
                    plArr[i] = new PointPairList();
                }
            }

            gp.Title.Text = strClientText;
            for(int ii = nvBarG.iStartElem; ii < nvBarG.iEndElem; ii++)
            {
                int i = ii - nvBarG.iStartElem;
                // Turns a key into an axis label by dropping the prefix and the leading zero. Two
                // characters are dropped for MySQL or for keys longer than three, one otherwise:
                // "0305" gives "5" and "303" gives "3".
                string strh = (string) drClient[ii]["Interval"];
                strh = strh.Substring(dbType == APIDBType.apiMySQL || strh.Length > 3 ? 2 : 1);
                strh = int.Parse(strh).ToString();
                strAxisElem[i] = strh;
                for(int j = 0; j < cbArr.Length; j++)
                {
                    if(cbArr[j].Checked)
                    {
                        // Получаем данные трафика для одного типа
                        if(drClient[ii][strClmArr[j]].GetType() == typeof(System.DBNull) ||
                            !double.TryParse((string) drClient[ii][strClmArr[j]],
                            out dArr[j][i]))
                        {
                            // Null or unparseable values are drawn as zero.
                            dArr[j][i] = 0;
                        }
                        // Byte values are divided by the unit factor. Accrued values are in
                        // 1048576 units and are rescaled to the current unit: accrued 2 with
                        // factor 1024 becomes 2 * 1048576 / 1024 = 2048.
                        if(cbArr[j] != cbAccrued && ulfactor > 1)
                        {
                            dArr[j][i] /= ulfactor;
                        }
                        else
                        {
                            if(cbArr[j] == cbAccrued && ulfactor != 1048576)
                            {
                                dArr[j][i] = dArr[j][i] * 1048576 / ulfactor;
                            }
                        }
                        // X is the position within the page, matching its text label index.
                        plArr[j].Add(i, dArr[j][i]);
                    }
                }
            }
            // Создаем графу
            for(int i = 0; i < cbArr.Length; i++)
            {
                if(cbArr[i].Checked)
                {
                    // The label and colour arrays share the checkbox index, so all of them must
                    // keep the Rx, Tx, Cache, RxMail, Accrued order.
                    gp.AddBar(strClmLblArr[i], plArr[i], clrClmArr[i]);
                }
            }
            // Настройка оси Х
            gp.XAxis.Type = AxisType.Text;
            gp.XAxis.Scale.TextLabels = strAxisElem;
            gp.XAxis.Scale.FontSpec.Size = 12;

            // Настройка оси Y
            RectangleF rChart = gp.CalcChartRect(g);
            RectangleF rClient = gp.CalcClientRect(g, gp.CalcScaleFactor());
            // The Y maximum is the data maximum plus the FloorMax headroom, scaled by 1.5 times
            // the ratio of client height to chart height.
            double db = dMaxXFloor - dMaxX;
            double scl = rClient.Height / rChart.Height;
            db *= 1.5 * scl;
            gp.YAxis.Scale.Max = dMaxX + db;
        }
        else
        {
            // A counter without rows still gets a graph, titled with an empty-data note.
            gp.Title.Text = strClientText + ",  " + Resources.tiportal.Rep_EmptyData;
        }
        gp.Chart.Fill = new Fill(System.Drawing.Color.White,
            System.Drawing.Color.LightSteelBlue, 270.0F);
        // Fill the axis background with a gradient
        masterPane.AxisChange(g);
        // The resource number format is used only when values were scaled.
        string strCurFormat = "";
        if(ulfactor > 1)
            strCurFormat = Resources.tiportal.CurFormatString;
        BarItem.CreateBarLabels(gp, false, strCurFormat);
    }

    /// <summary>
    /// Rounds dMax to the nearest integer and takes its leading digit and that digit's place value.
    /// It then returns dMax plus a third of their product: 457.2 gives 4 at place 100, so the
    /// result is 457.2 + 400/3 ≈ 590.5. A dMax of zero or less returns dMax + 10/3.
    /// </summary>
    double FloorMax(double dMax)
    {
        Byte a = 0, a1 = 0;
        ulong ul = (ulong) dMax;
        ulong mn = 1;
        double res;
        double dFloor = 10;

        if(dMax > 0)
        {
            if(dMax - ul > 0.5)
                ul++;
            do
            {
                a = (Byte) (ul % 10);
                ul /= 10;
                a1 = a;
                if(ul > 0)
                    mn *= 10;
            }
            while(ul > 0);
            dFloor = a1;
        }
        res = dMax + dFloor * mn / 3;
        return res;
    }

    /// <summary>
    /// Largest value of one column over every row of dtData. The accrued column, strClmArr[4], is
    /// fractional in 1048576 units and is converted to bytes (1.5 gives 1572864). Negative values
    /// count as 0.
    /// </summary>
    protected override ulong GetMaxColumn2(string strRow, int iStart, int iEnd)
    {
        ulong ulRes = 0;
        if(dtData != null && dtData.Rows.Count > 0)
        {
            ulong ul = 0;
            for(int i = 0; i < dtData.Rows.Count; i++)
            {
                string strVal = (string) dtData.Rows[i][strRow];
                if(strRow == strClmArr[4])
                {
                    double decVal;
                    if(double.TryParse(strVal, out decVal))
                    {
                        decVal *= 1048576;
                        ul = (ulong) ((decVal < 0) ? 0 : Convert.ToUInt64(decVal));
                    }
                }
                else
                {
                    long lv;
                    long.TryParse(strVal, out lv);
                    ul = (ulong) ((lv < 0) ? 0 : Convert.ToUInt64(lv));
                }
                if(ulRes < ul)
                {
                    ulRes = ul;
                }
            }
        }
        return ulRes;
    }

    /// <summary>
    /// Same scan as GetMaxColumn2, but the other columns are parsed as ulong, so negative or
    /// unparseable text counts as 0.
    /// </summary>
    protected override ulong GetMaxColumn(string strRow, int iStart, int iEnd)
    {
        ulong ulRes = 0;
        if(dtData != null && dtData.Rows.Count > 0)
        {
            ulong ul = 0;
            for(int i = 0; i < dtData.Rows.Count; i++)
            {
                string strVal = (string) dtData.Rows[i][strRow];
                if(strRow == strClmArr[4])
                {
                    double decVal;
                    if(double.TryParse(strVal, out decVal))
                    {
                        decVal *= 1048576;
                        ul = (ulong) decVal;
                    }
                }
                else
                {
                    ulong.TryParse(strVal, out ul);
                }
                if(ulRes < ul)
                {
                    ulRes = ul;
                }
            }
        }
        return ulRes;
    }

    ulong GetMax()
    {
        // Uses the full interval range, not just the current page.
        return GetMax(0, iMaxCount);
    }

    protected override void btnStart_Click(object sender, EventArgs e)
    {
        // The base handling and base report run before this page rebuilds its graphs.
        base.btnStart_Click(sender, e);
        base.ShowRep();
        ShowRep();
    }

    protected override void btnDef_Click(object sender, EventArgs e)
    {
        // Restores day grouping, the first-request default, before the base reset.
        rblGrTime.SelectedIndex = 1;
        base.btnDef_Click(sender, e);
    }
}
