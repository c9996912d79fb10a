/*
 * Builds a per-counter traffic histogram report. ShowRep checks the selected counters, data types
 * and period, then fetches one table through TrafTimeData2. It expands that table into one
 * DataTable per counter, with a row for every hour of one day or every day of one month. For each
 * counter it adds a ZedGraphWeb chart to tblData and hooks OnRenderGisto, which later draws the
 * charts using igCntGraph as a shared cursor into lbSelectedCounters and dtDataArr. The Y-axis
 * ceiling and unit come from the maximum over the whole fetched table, so all charts share one
 * scale, while nvBarG pages the X axis.
 */
using Microsoft.VisualBasic;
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
using System.Data.SqlClient;
using TIDataObjects;
using TIPortal;
using TrafInsp;
using System.Configuration.Provider;
using System.Drawing;
using ZedGraph;
using ZedGraph.Web;
using MsSqlProcGen;


public partial class Admin_atraf_time : TrafUI
{
    //счётчик диаграмм на странице
    private int igCntGraph;
    /// <summary>
    /// Holds only the most recently created chart; InitializeComponent subscribes the renderer on
    /// whatever this field holds, so it must run right after CreateGraph.
    /// </summary>
    private ZedGraphWeb ccCSG;

    #region инициализация интерфейса

    /// <summary>
    /// Attaches OnRenderGisto to the chart currently in ccCSG; ShowRep calls it once per chart it
    /// creates.
    /// </summary>
    private void InitializeComponent()
    {
        ccCSG.RenderGraph += new ZedGraphWebControlEventHandler(OnRenderGisto);
    }

    #endregion

   
    #region конструктор, событие инициализации/загрузки страницы

    protected override void OnLoad(EventArgs e)
    {
        // These buttons go to the base as one group; the navigation buttons btnStartG to btnEndG
        // are also handed to nvBarG below.
        WebControl[] wc = { ddlUserGroup, ddlExtGroup, Period.BtnShow, Period.BtnDateNow, Period.BtnDateYest, Period.BtnThisMonth, Period.BtnLastMonth,
                                   btnStartG, btnPrevG, btnNextG, btnEndG };

        base.InitControls(Resources.tiportal.Form_TraffTime, lblNoInfo, Tabs, ddlUserGroup, ddlExtGroup, Period.tbDateStart,
                        Period.tbDateEnd, hfLsts, cbRx, cbTx, cbCache, cbRxMail, cbAccrued, lbSelectedCounters, lbExistClients ,
                        lbExistGroups, lbExistCounters, divCntx, divData, wc, (GridView)null );

        // Chart navigation, the grouping choice and element filling are set up only for
        // administrators; base.OnLoad runs either way.
        if (TI.IsAdmin())
        {
            nvBarG.InitControls( divNavBarG, ddlCurrPageG,  lblCap1G, lblCap2G, 
                     btnStartG, btnPrevG, btnNextG, btnEndG, hfPages, hfCurrPage );             
            iObjPerPage = 30;
            // The grouping list is built only on the first request so a posted-back choice
            // survives; value "0" is hourly and "1" is daily, with daily as the default.
            if (!IsPostBack)
            {
                pnlGrTime.GroupingText = Resources.tiportal.Form_Group;
                rblGrTime.Items.Clear();
                rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntHours, "0"));
                rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntDays, "1"));
                rblGrTime.SelectedIndex = 1;
            }
            FillElements(TrafUI.TypeRep.tGisto);
        }

        base.OnLoad(e);
    }

    #endregion

    #region сохранение профиля пользователя, работа с источником данных

    /// <summary>
    /// Adds the grouping radio selection to what the base stores in the user profile.
    /// </summary>
    protected override void DoProfileComponent()
    {
        base.DoProfileComponent();
        ProfileComponent(rblGrTime, rblGrTime.SelectedIndex);
    }

    /// <summary>
    /// The grouping index reaches the data object only when validation passed; 0 requests hourly
    /// intervals and 1 requests daily ones.
    /// </summary>
    protected override void SetParameters(BaseTrafData od)
    {
        base.SetParameters(od);
        if (Page.IsValid)
        {
          ((TrafTimeData2)od)._iGrTime = this.rblGrTime.SelectedIndex;
        }
    }        
       
    /// <summary>
    /// Gives a TrafTimeData2 created by the data source the same parameters as the one ShowRep
    /// creates itself.
    /// </summary>
    protected void ods_ObjectCreated(object sender, ObjectDataSourceEventArgs e)
    {
        TrafTimeData2 od = (TrafTimeData2)e.ObjectInstance;
        SetParameters(od);
    }

    #endregion

    #region функции формирования графиков



    //создаване таблици для гистограым
    private void CreateGraph()
    {
        // Each call adds one table row holding one 1000x240 chart rendered as an image tag; the ID
        // suffix comes from igCntGraph, which is incremented here and reset to 0 at the end of
        // ShowRep.
        HtmlTableRow Row = new HtmlTableRow();
        HtmlTableCell Cell = new HtmlTableCell();
        ccCSG = new ZedGraphWeb();
        ccCSG.ID = "ccCSG" + igCntGraph++;
        ccCSG.RenderMode = RenderModeType.ImageTag;
        ccCSG.Width = 1000;
        ccCSG.Height = 240;
        Cell.Controls.Add(ccCSG);
        Row.Cells.Add(Cell);
        tblData.Rows.Add(Row);
    }

    DataTable dtData;
    /// <summary>
    /// One DataTable per selected counter, in lbSelectedCounters order, consumed by OnRenderGisto.
    /// </summary>
    ArrayList dtDataArr;
    ArrayList iCntPerPageArr;
    ArrayList iStartElemArr;
    ArrayList iEndElemArr;
    /// <summary>
    /// Database kind reported by the data object; it decides how interval keys are padded and
    /// parsed and whether the caption mentions the external base.
    /// </summary>
    TrafInsp.APIDBType dbType;

    //протсмотр отчета гистограммы
    protected override void ShowRep()
    {
        Page.Validate();
        if (Page.IsValid)
        {
            // Without at least one counter nothing is queried and the data area is hidden.
            if ( lbSelectedCounters.Items.Count == 0 )
            {
                divData.Visible = false;
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_SelectCounters );
                return;
            }
            divData.Visible = true;
          
            string strHiddenCode = "";

            // Same order as strClmArr, strClmLblArr and clrClmArr in the render code; iCnt counts
            // the checked data types and later sets the page size.
            CheckBox[] cba = { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };
            int iCnt = 0;
            for (int i = 0; i < cba.Length; i++)
            {
                if (cba[i].Checked)
                {
                    iCnt++;
                    continue;
                }
            }

            if (iCnt == 0)
            {
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_SelectTypeData);
                divData.Visible = false;
                return;
            }

            string strError = null;
            DateTime dtBegin = DateTime.Parse(Period.strDate1);
            DateTime dtEnd = DateTime.Parse(Period.strDate2);
            // Hourly grouping needs exactly one day with an exclusive end: the 5th to the 6th of a
            // month passes, and so does 31 Jan to 1 Feb, because the end is the 1st and the begin
            // day is not below 31, the last day of the previous month.
            if (this.rblGrTime.SelectedIndex == 0)
            {
                if (((dtEnd.Month == dtBegin.Month) && ((dtEnd.Day - dtBegin.Day) != 1))
                     || ((dtEnd.Month != dtBegin.Month) && ((dtEnd.Day > 1) || (dtBegin.Day < dtEnd.AddDays(-1).Day))))
                    strError = Resources.tiportal.Form_SelectDate1; 
            }
            else
            {
                // Daily grouping needs the period inside one month: the same month and year always
                // passes; otherwise the end must be the 1st of the next month, e.g. 1 Mar to 1 Apr
                // passes because the day before 1 Apr is still in March.
                if (((dtEnd.Month != dtBegin.Month) || (dtEnd.Year != dtBegin.Year))
                     && ((dtEnd.Day > 1) || (dtEnd.AddDays(-1).Month != dtBegin.Month) || (dtEnd.AddDays(-1).Year != dtBegin.Year)))
                    strError = Resources.tiportal.Form_SelectDate2; 
            }

            if (strError != null)
            {
                PageUI.SetInfo(lblNoInfo, strError );
                divData.Visible = false;
                return;
            }

            TrafTimeData2 od = new TrafTimeData2();
            ArrayList arab2 = new ArrayList();
            // The profile is saved and the parameters set before GetData, so the query sees the
            // current choices.
            SaveProfile(); //сохранение параметров в профиле пользователя
            SetParameters(od);
            DataSet ds = od.GetData(strHiddenCode); //данные по обмену 
            dtData = ds.Tables[0];
            dbType = od.dbType;
            lblCapData.Text = SetCaption();
            dtDataArr = new ArrayList();

            string strInterv, strDtBegin;
            int iDayStart, iDayEnd, i1;
            // Builds the keys expected in the Interval column as month plus two-digit day,
            // excluding the end day: 3 to 6 March gives 0303, 0304, 0305 on MSSQL and 303, 304,
            // 305 otherwise.
            if (this.rblGrTime.SelectedIndex > 0)//если выбран диапазон
            {
                strInterv = dtBegin.Month.ToString(dbType == APIDBType.MSSQL ? "d2" : "");
                iDayStart = dtBegin.Day;
                iDayEnd = dtEnd.Day - 1;
                // When the end is the 1st of the next month, the last key is the last day of the
                // start month.
                if (dtBegin.Month != dtEnd.Month)
                {
                    iDayEnd = dtEnd.AddDays(-1).Day;
                }
                for (int day = iDayStart; day <= iDayEnd; day++)
                {
                    arab2.Add(strInterv + day.ToString("d2"));
                }
            }
            else
            {
                // Hourly keys are the day plus a two-digit hour, e.g. day 5 on MSSQL gives 0500
                // through 0523.
                strDtBegin = dtBegin.Day.ToString(dbType == APIDBType.MSSQL ? "d2" : "");
                for (int t = 0; t < 24; t++)
                {
                    arab2.Add(strDtBegin + t.ToString("d2"));
                }
            }

            // Rows are matched to each counter by GUID and laid out in key order; a key with no
            // data gets a row with only Interval filled, so every table has exactly arab2.Count
            // rows.
            foreach (ListItem liCount in lbSelectedCounters.Items)
            {
                DataRow[] drCntArr = dtData.Select("GUID='" + liCount.Value + "'");//выбираем из дататейбла нужный грид id и вставляем в дт
                DataTable dt = dtData.Clone();
                string strByWhat = "Interval";


                for (int i = 0; i < arab2.Count; i++)
                {
                    DataRow drNewRow = dt.NewRow();
                    bool blInd = false;
                    foreach (DataRow dr in drCntArr)
                        if ((string)dr[strByWhat] == (string)arab2[i])
                        {
                            foreach (DataColumn dc in dr.Table.Columns)
                                drNewRow[dc.ColumnName] = dr[dc.ColumnName];
                            blInd = true;
                            break;
                        }

                    if (!blInd)
                        drNewRow[strByWhat] = arab2[i];
                    dt.Rows.Add(drNewRow);
                }
                // A chart is created and wired per counter, so chart order matches the order of
                // dtDataArr.
                CreateGraph();
                InitializeComponent();
                dtDataArr.Add(dt);
            }


            // Bars per page shrink as more data types are shown: 30 for one or two, 20 for three,
            // 15 for four, 12 for five.
            iObjPerPage = 30;
            iMaxCount = arab2.Count;
            if (iCnt > 2)
            {
                if (iCnt == 3)
                    iObjPerPage = 20;
                else if (iCnt == 4)
                    iObjPerPage = 15;
                else if (iCnt == 5)
                    iObjPerPage = 12;
            }
            nvBarG.SetPanel(iMaxCount, iObjPerPage); //костыль
            // The maximum over all counters picks the unit and factor through TiUtil.GetUnitAuto;
            // dMaxX is that maximum in the chosen unit, and dMaxXFloor adds the FloorMax margin.
            ulong ulMax = GetMax();
            strUnit = TiUtil.GetUnitAuto(ulMax, ref ulfactor);
            lblAxisX.Text = Resources.tiportal.Rep_AxisX + ": " + (this.rblGrTime.SelectedIndex == 0
                ? Resources.tiportal.Rep_HourText : Resources.tiportal.Rep_DayText);            
            lblAxisY.Text = Resources.tiportal.Rep_AxisY + ": " + strUnit;           
            dMaxX = (double)ulMax / (double)ulfactor;
            dMaxXFloor = FloorMax(dMaxX);
            // Reset so that OnRenderGisto, which runs later once per chart, starts at the first
            // counter.
            igCntGraph = 0;
        }
    }

    protected override string SetCaption()
    {
        // Marks the caption when the data came from an ADODB source.
        string strCaption = base.SetCaption() + (dbType == APIDBType.ADODB ? ", " + Resources.tiportal.Rep_ExtBaseText : "");
        return strCaption;
    }

    /// <summary>
    /// Each call reads the counter name and table at igCntGraph and then advances it, so it relies
    /// on the charts rendering in creation order.
    /// </summary>
    private void OnRenderGisto(ZedGraphWeb zgw, Graphics g, MasterPane masterPane)	//рендер гистограммы, отправленной пользователю
    {
        string strCaption = lbSelectedCounters.Items[igCntGraph].Text;
        GraphPane pane = masterPane[0];
        pane.Border.IsVisible = false;
        pane.IsFontsScaled = false;
        DataTable dt = (DataTable)dtDataArr[igCntGraph++];
        if (dt != null && dt.Rows.Count > 0)
        {
            // Arrays are sized to one page; only rows from nvBarG.iStartElem up to iEndElem are
            // drawn, with k as the position within the page.
            string[] strIntervals = new string[nvBarG.iCountPerPage];
            double[] dValueOut = null, dValueIn = null, dValueProtocol = null, dValueCache = null, dValueAccrued = null;
            PointPairList listPointsOut = null, listPointsIn = null, listPointsProtocol = null, listPointsCache = null, listPointsAccrued = null;

            double[][] dValueArr = { dValueOut, dValueIn, dValueProtocol, dValueCache, dValueAccrued };
            PointPairList[] listPoints = { listPointsOut, listPointsIn, listPointsProtocol, listPointsCache, listPointsAccrued };

            CheckBox[] cba = { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };

            DataRow[] dra = dt.Select();//выбираем строки из датасета
            for (int i = 0; i < cba.Length; i++)
            {
                if (cba[i].Checked)
                {
                    // Only checked data types get value and point lists; unchecked entries stay
                    // null and are skipped below.
                    dValueArr[i] = new double[nvBarG.iCountPerPage];
                    listPoints[i] = new PointPairList();
                }
            }

            pane.Title.Text = strCaption;
            for (int l = nvBarG.iStartElem; l < nvBarG.iEndElem; l++)
            {
                int k = l - nvBarG.iStartElem;
                string interv = (string)dra[l]["Interval"];
                // Strips the key prefix to leave the two-digit hour or day. MSSQL keys always drop
                // 2 characters; other keys drop 2 when longer than 3 (1205 becomes 05), otherwise
                // 1 (303 becomes 03). int.Parse then turns 05 into 5.
                interv = interv.Substring(dbType == APIDBType.MSSQL ? 2 : interv.Length > 3 ? 2 : 1);
                interv = int.Parse(interv).ToString();
                strIntervals[k] = interv;
                for (int i = 0; i < cba.Length; i++)
                {
                    if (cba[i].Checked)
                    {
                        // A DBNull or unparseable cell counts as 0; the DBNull test comes first,
                        // so the string cast is never reached for it.
                        if ((dra[l][strClmArr[i]].GetType()) == ((System.Type.GetType("System.DBNull"))) || !double.TryParse((string)dra[l][strClmArr[i]], out dValueArr[i][k]))
                            dValueArr[i][k] = 0;

                        // Traffic values are divided by the unit factor. Accrued values count in
                        // units of 1024*1024, the same 1048576 used by GetMaxColumn, so they are
                        // multiplied back and divided by the factor unless the factor already
                        // equals it.
                        if (cba[i] != cbAccrued && ulfactor > 1)//выбирается уже конкретное разделение х для данного выборочного или полного списка rx,tx,cch, n, на оcнове них делится длина и вычерчивается гистограмма
                            dValueArr[i][k] /= ulfactor;
                        else if (cba[i] == cbAccrued && ulfactor != 1048576)
                            dValueArr[i][k] = dValueArr[i][k] * 1024 * 1024 / ulfactor;

                        listPoints[i].Add(k, dValueArr[i][k]);
                    }
                }
            }

            for (int i = 0; i < cba.Length; i++)
            {
                if (cba[i].Checked)
                    pane.AddBar(strClmLblArr[i], listPoints[i], clrClmArr[i]);
            }



            pane.XAxis.Type = AxisType.Text;
            pane.XAxis.Scale.TextLabels = strIntervals;
            pane.XAxis.Scale.FontSpec.Size = 12;

            RectangleF rChart = pane.CalcChartRect(g);
            RectangleF rpane = pane.CalcClientRect(g, pane.CalcScaleFactor());

            // Headroom above the shared maximum is the FloorMax margin, enlarged by 1.5 times the
            // ratio of client height to chart height.
            double dFactor = dMaxXFloor - dMaxX;
            double dRatio = rpane.Height / rChart.Height;
            dFactor *= 1.5 * dRatio;

            pane.YAxis.Scale.Max = dMaxX + dFactor;
        }
        else
        {
            // A counter with no rows still gets a chart, titled with an empty-data notice.
            pane.Title.Text = strCaption + ",  " + Resources.tiportal.Rep_EmptyData;
        }

        pane.Chart.Fill = new Fill(Color.White, Color.LightSteelBlue, 270F);//задний фон - бледный, без выбранных объектов
        masterPane.AxisChange(g);//обновление паралаксиса
        string strUnit = "";

        // Bar labels use the currency format only when the values were scaled.
        if (ulfactor > 1)
            strUnit = Resources.tiportal.CurFormatString;
        BarItem.CreateBarLabels(pane, false, strUnit);
    }

    /// <summary>
    /// Adds a margin of the leading digit times its power of ten, divided by three. For example,
    /// 4567.2 rounds to 4567, giving leading digit 4 and dl 1000, so the result is 4567.2 + 1333.33
    /// = 5900.53. Zero or negative input gets a margin of 10/3, and 0.3 gets none because it rounds
    /// to 0.
    /// </summary>
    private double FloorMax(double dMax)
    {
        byte digit = 0;
        byte lastdgt = 0;

        ulong liMax = (ulong)dMax;
        ulong dl = 1;
        double dResult;
        double dFactor = 10;
        if (dMax > 0)
        {
            if ((dMax - liMax) > 0.5)
                liMax++;//округление с учетом дробной части числа

            while (liMax >= 0)
            {
                digit = (byte)(liMax % 10);
                liMax /= 10;
                lastdgt = digit;
                if (liMax > 0)
                    dl *= 10; //длина числа                
                else
                    break;
            }
            dFactor = (double)lastdgt;
        } // if (dMax > 0)

        dResult = dMax + dFactor * dl / 3;//пополняется до следующего л (слетка округление числа)

        return dResult;
    }

    // блок относится к маленьким отчетам (Таблицы, Гистограммы)
    #region функции получения максимальных нагрузок за большой период
    // для vid 2

    protected override ulong GetMaxColumn2(string strRow, int iStart, int iEnd )
    {
        // Scans every row of dtData regardless of iStart and iEnd. The accrued column strClmArr[4]
        // is parsed as a double and multiplied by 1048576, other columns are parsed as long, and
        // negatives count as 0.
        ulong ulMax = 0;
        if (dtData != null && dtData.Rows.Count > 0)
        {
            ulong ul = 0;
            for (int r = 0; r < dtData.Rows.Count; r++)
            {
                string sData = (string)dtData.Rows[r][strRow];
                if (strRow == strClmArr[4])
                {// Type = 4
                    double dData;
                    if (double.TryParse(sData, out dData))
                    {
                        dData *= 1048576d;
                        ul = dData < 0 ? 0 : Convert.ToUInt64(dData);
                    } // double.TryParse(sData, out dData )
                }
                else
                {
                    long liData;
                    long.TryParse(sData, out liData);
                    ul = liData < 0 ? 0 : Convert.ToUInt64(liData);
                }
               
                if (ulMax < ul)
                    ulMax = ul;
            } // for
        }
        return ulMax;
    }

    protected override ulong GetMaxColumn(string strRow, int iStart, int iEnd)
    {
        // Same scan as GetMaxColumn2, except that non-accrued values parse as UInt64, so a
        // negative or unparseable value becomes 0; accrued values are converted by a direct cast.
        ulong ulMax = 0;
        if (dtData != null && dtData.Rows.Count > 0)
        {
            ulong ul = 0;
            string sData;
            for (int r = 0; r < dtData.Rows.Count; r++)
            {
                sData = (string)dtData.Rows[r][strRow];
                if (strRow == strClmArr[4])
                {// Type = 4
                    double dlData;
                    if (double.TryParse(sData, out dlData))
                    {
                        ul = (ulong)(dlData * 1048576);
                    } // double.TryParse(sData, out dData )
                }
                else
                {
                    UInt64.TryParse(sData, out ul);
                }

                if (ulMax < ul)
                    ulMax = ul;
            } // for
        }
        return ulMax;
    }
    // для vid 3
    private ulong GetMax()
    {
        // Covers every interval row from 0 to iMaxCount, not just the current page, so all pages
        // share one Y scale.
        return GetMax( 0, iMaxCount );
    }

    #endregion

    #endregion

    #region клики

    /// <summary>
    /// Runs the base handling and the base report before this page's ShowRep, which rebuilds the
    /// charts.
    /// </summary>
    protected override void btnStart_Click(object sender, EventArgs e)
    {
        base.btnStart_Click( sender, e );		
        base.ShowRep();
        ShowRep();
    }


    #endregion

    protected override void btnDef_Click(object sender, EventArgs e)
    {
        // Restores daily grouping before the base resets its own controls.
        rblGrTime.SelectedIndex = 1;
        base.btnDef_Click(sender, e);
    }
}
