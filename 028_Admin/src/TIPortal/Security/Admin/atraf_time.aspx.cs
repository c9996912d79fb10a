/*
 * Builds an admin traffic-over-time report that draws one ZedGraph bar chart for each selected
 * counter that has data, grouped by hour or by day. ShowRep validates the selection and date
 * range, fetches one DataSet through TrafTimeData2, and splits it into one table per counter,
 * padded to a fixed list of interval keys. It then creates a chart control for each table with
 * OnRenderGisto attached. The scaling state (unit, factor, maxValue, maxFloorValue) is computed
 * once in ShowRep and shared by every render. igCntGraph counts charts while they are created,
 * then is reset to 0 so each render call takes the next table in dtDataArr.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Linq;
using GalleTia.Portal.Gold.TraficReport;
using TIPortal;
using TIDataObjects;
using ZedGraph.Web;
using System.Drawing;
using ZedGraph;
using GalleTia.Portal.Infrastructure;
using TrafInsp;

public partial class Admin_atraf_time : TIPortal.TrafUI {
  protected override void OnLoad(EventArgs e) {
    base.InitControls(Resources.tiportal.Form_TraffTime, lblNoInfo, this.Tabs, this.ddlUserGroup, this.ddlExtGroup, this.ddlTariff, null,
     Period.Start.ToString(), Period.End.ToString(), this.hfLsts, this.cbRx, this.cbTx, this.cbCache, this.cbRxMail, this.cbAccrued,
      this.lbSelectedCounters, this.lbExistClients, this.lbExistGroups, this.lbExistCounters, this.divCntx, this.divData, 
      new WebControl[] { this.ddlUserGroup, this.ddlExtGroup, this.btBuildReport, this.btnStartG, this.btnPrevG, this.btnNextG, this.btnEndG }, null);

    // The accrued series is forced off on every load, so a restored profile or earlier postback
    // cannot leave it checked.
    cbAccrued.Enabled = false;
    cbAccrued.Checked = false;

    if (TI.IsAdmin()) {
      // The navigation bar's current page is posted back in hfCurrPage, so paging survives
      // postbacks.
      this.nvBarG.InitControls(divNavBarG, ddlCurrPageG, lblCap1G, lblCap2G, btnStartG, btnPrevG, btnNextG, btnEndG, hfPages, hfCurrPage);

      objectPerPage = 30;

      if (!IsPostBack) {
        this.pnlGrTime.GroupingText = Resources.tiportal.Form_Group;

        rblGrTime.Items.Clear();
        rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntHours, "0"));
        rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntDays, "1"));
        // Index 0 groups by hours and index 1 by days; the value strings are not read, only
        // SelectedIndex.
        rblGrTime.SelectedIndex = 1; //сутки
      }

      // Runs on every admin load, postbacks included, with the time-report type.
      this.FillElements(TrafParamUI.TypeRep.TIME_REP);
    }

    base.OnLoad(e);
  }

  protected override void DoProfileComponent() {
    base.DoProfileComponent();

    //параметры для restore
    ProfileComponent(rblGrTime, rblGrTime.SelectedIndex);
  }

  /// <summary>
  /// The grouping index reaches the data object only when page validation passed.
  /// </summary>
  protected override void SetParameters(BaseTrafData od) {
    base.SetParameters(od);

    if (Page.IsValid) {
      (od as TrafTimeData2)._iGrTime = rblGrTime.SelectedIndex;
    }
  }

  /// <summary>
  /// Gives a data object created by the ObjectDataSource the same parameters that ShowRep applies
  /// to its own instance.
  /// </summary>
  protected void ods_ObjectCreated(object sender, ObjectDataSourceEventArgs e) {
    TrafTimeData2 od = (TrafTimeData2)e.ObjectInstance;
    SetParameters(od);
  }

  ZedGraphWeb ccCSG;
  /// <summary>
  /// Used as the ID suffix while charts are created, and as the render index after ShowRep resets
  /// it.
  /// </summary>
  int igCntGraph = 0;   //счетчик гистограмм
  /// <summary>
  /// служебный метод создания обьекта ZedGraphWeb
  /// </summary>
  private void CreateGraph() {
    HtmlTableRow htr = new HtmlTableRow();
    HtmlTableCell htc = new HtmlTableCell();

    ccCSG = new ZedGraphWeb();
    // The post-increment keeps IDs unique within one request, for example ccCSG0, ccCSG1.
    ccCSG.ID = "ccCSG" + igCntGraph++.ToString();
    ccCSG.RenderMode = RenderModeType.ImageTag;
    ccCSG.Width = 1000;
    ccCSG.Height = 240;

    htc.Controls.Add(ccCSG);

    htr.Cells.Add(htc);
    tblData.Rows.Add(htr);
  }

  /// <summary>
  /// Holds the unsplit result for all counters; GetMaxColumn and GetMaxColumn2 scan it in full.
  /// </summary>
  DataTable dtData;           //объект таблицы данных для графика
  ArrayList dtDataArr;       //массив таблиц данных для графика
  ArrayList iCntPerPageArr;   //массив кол-ва отображаемых отрезков в графиках
  ArrayList iStartElemArr;    //массив первых элементов отрезков в графиках
  ArrayList iEndElemArr;      //массив последних элементов отрезков в графиках
  APIDBType dbType;

  protected override void ShowRep() {
    Page.Validate();

    if (Page.IsValid) {
      if (lbSelectedCounters.Items.Count == 0) {
        this.divData.Visible = false;
        output.Error(Resources.tiportal.Form_SelectCounters); return;
      }
      this.divData.Visible = true;
      string strError = "";

      // Checkbox order matters: index j here matches columnNames[j], columnLabels[j] and
      // dataColors[j] in OnRenderGisto, with accrued last at index 4.
      CheckBox[] checks = new CheckBox[] { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };

      int cntChk = 0;
      for (int i = 0; i < checks.Length; i++) {
        if (checks[i].Checked) {
          cntChk++;
        }
      }
      if (cntChk == 0) {
        this.divData.Visible = false;
        output.Error(Resources.tiportal.Form_SelectTypeData); return;
      }

      string strErr = null;
      DateTime dtStart = Period.Start;
      DateTime dtEnd = Period.End;

      if (rblGrTime.SelectedIndex == 0) {//1 час
        // Hourly grouping needs exactly one day: end day minus start day is 1 in the same month,
        // or the end is the 1st of the next month and the start is the previous day.
        if ((dtEnd.Month == dtStart.Month && dtEnd.Day - dtStart.Day != 1) || (dtEnd.Month != dtStart.Month && (dtEnd.Day > 1 || dtStart.Day < dtEnd.AddDays(-1).Day))) {
          strErr = Resources.tiportal.Form_SelectDate1;
        }
      } else if (dtEnd.Month != dtStart.Month && dtEnd.Day > 1) { //сутки
        strErr = Resources.tiportal.Form_SelectDate2;
      }
      if (strErr != null) {
        this.divData.Visible = false;
        output.Error(strErr); return;
      }

      TrafTimeData2 od = new TrafTimeData2();
      ArrayList alIntervals = new ArrayList();

      dataObject = od;
      SaveProfile();

      SetParameters(od);

      // A result other than OK or NOTFOUND stops the report before any chart is built.
      DataSet ds = od.GetData(strError);

      if (this.dataObject.queryResult != TIDataObjects.TIBasicDataObject.QueryResult.OK &&
          this.dataObject.queryResult != TIDataObjects.TIBasicDataObject.QueryResult.NOTFOUND)
        return;

      dtData = ds.Tables[0];
      dbType = od.dbType;
      this.lblCapData.Text = SetCaption();

      dtDataArr = new ArrayList();
      if (rblGrTime.SelectedIndex > 0) {
        // Log database types pad the month to two digits; the others do not. For 5 to 8 March, the
        // keys are 305, 306 and 307, or 0305, 0306 and 0307.
        string strMonth = dtStart.Month.ToString(TIDataObjects.TIBasicDataObject.IsLogDBType(dbType) ? "d2" : "");
        int iStart = dtStart.Day;
        // The end date is exclusive: when it is the 1st of the next month, the last day is the
        // last day of the start month.
        int iAll = (dtStart.Month != dtEnd.Month) ? dtEnd.AddDays(-1).Day : dtEnd.Day - 1;

        for (int i = iStart; i <= iAll; i++) { //количество дней в выборке
          alIntervals.Add(strMonth + i.ToString("d2"));
        }
      } else {
        // Hour keys are the day followed by 00 to 23, for example 500 to 523 on the 5th.
        string strDay = dtStart.Day.ToString(TIDataObjects.TIBasicDataObject.IsLogDBType(dbType) ? "d2" : "");
        for (int i = 0; i < 24; i++) {///24 часа
          alIntervals.Add(strDay + i.ToString("d2"));
        }
      }

      foreach (ListItem li in lbSelectedCounters.Items) {
        DataRow[] drow;
        // Single quotes are doubled so the counter value stays one DataTable.Select string
        // literal.
        drow = dtData.Select("_GUID_GUID='" + (li.Value ?? "").Replace("'", "''") + "'");

        if (drow != null && drow.Length > 0) {
          DataTable dtNew = dtData.Clone();
          dtNew.TableName = li.Text;
          string strCol = "Interval";

          // Every counter table gets exactly one row per interval key, in key order, so chart
          // positions match across counters.
          for (int i = 0; i < alIntervals.Count; i++) {
            DataRow drNew = dtNew.NewRow();
            bool isElExist = false;
            for (int j = 0; j < drow.Length; j++) {
              if ((string)drow[j][strCol] == (string)alIntervals[i]) {
                foreach (DataColumn col in drow[j].Table.Columns) {
                  drNew[col.ColumnName] = drow[j][col.ColumnName];
                }
                isElExist = true;
                break;
              }
            }
            // Missing intervals keep only their key, so the other columns are DBNull and later
            // plot as 0.
            if (!isElExist) {
              drNew[strCol] = alIntervals[i];
            }
            dtNew.Rows.Add(drNew);
          }

          CreateGraph();
          // Attaches the render handler to the control just created; ccCSG is overwritten on the
          // next pass.
          this.InitializeComponent();

          dtDataArr.Add(dtNew);
        }
      }
      objectPerPage = 30;
      maxCount = alIntervals.Count;

      // Fewer bars fit on a page as more series are shown: 30 for one or two series, then 20, 15
      // and 12.
      if (cntChk > 2) {
        if (cntChk == 3) {
          objectPerPage = 20;
        } else if (cntChk == 4) {
          objectPerPage = 15;
        } else if (cntChk == 5) {
          objectPerPage = 12;
        }
      }

      nvBarG.iCurrentPage = 1;
      nvBarG.SetPanel(maxCount, objectPerPage);

      //определение масштабирования значений объемов(единица объема)
      ulong maxV = GetMax();
      // Picks a display unit from the largest raw value and sets factor, the divisor used for
      // every plotted value.
      unit = TiUtil.GetUnitAuto(maxV, ref factor);

      lblAxisX.Text = Resources.tiportal.Rep_AxisX + ": " + (this.rblGrTime.SelectedIndex == 0 ? Resources.tiportal.Rep_HourText : Resources.tiportal.Rep_DayText);
      lblAxisY.Text = Resources.tiportal.Rep_AxisY + ": " + unit;

      maxValue = maxV / (double)factor;
      // For a scaled maximum of 347.6, FloorMax returns 447.6, which leaves headroom above the
      // tallest bar.
      maxFloorValue = FloorMax(maxValue);

      // Reset so the render handlers, which run later, start reading dtDataArr from the first
      // table.
      igCntGraph = 0;
    }
  }

  protected override string SetCaption() {
    string strC = base.SetCaption() + (dbType == APIDBType.EXTERNAL1 ? ", " + Resources.tiportal.Rep_ExtBaseText : "");

    return strC;
  }

  private void InitializeComponent() {
    this.ccCSG.RenderGraph += new ZedGraph.Web.ZedGraphWebControlEventHandler(this.OnRenderGisto);
  }

  /// <summary>
  /// обработчик создания графика
  /// </summary>
  /// <param name="zgw">созданный</param>
  /// <param name="g">обьект Graphics контрола</param>
  /// <param name="masterPane">масштабный обьект</param>
  private void OnRenderGisto(ZedGraphWeb zgw, Graphics g, MasterPane masterPane) {
    // Tables are matched to charts by render order, not by control ID.
    string strTitle = ((DataTable)this.dtDataArr[this.igCntGraph]).TableName;
    GraphPane myPane = masterPane[0];
    myPane.Border.IsVisible = false;
    myPane.IsFontsScaled = false;

    DataTable dt = (DataTable)this.dtDataArr[this.igCntGraph];
    this.igCntGraph++;

    if (dt != null && dt.Rows.Count > 0) {
      string[] labels = new string[nvBarG.iCountPerPage];

      double[] accrvalues = null;
      double[] rxvalues = null;
      double[] cachevalues = null;
      double[] rxmailvalues = null;
      double[] txvalues = null;
      PointPairList accrlist = null;
      PointPairList rxlist = null;
      PointPairList cachelist = null;
      PointPairList rxmaillist = null;
      PointPairList txlist = null;
      // The arrays hold copies of null references; only the array slots are assigned below, never
      // the named locals.
      double[][] values = { accrvalues, rxvalues, cachevalues, rxmailvalues, txvalues };
      PointPairList[] lists = { accrlist, rxlist, cachelist, rxmaillist, txlist };

      CheckBox[] checks = new CheckBox[] { this.cbRx, this.cbTx, this.cbCache, this.cbRxMail, this.cbAccrued };

      DataRow[] drows = dt.Select();

      System.Globalization.DateTimeFormatInfo info = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat;
      // Hour labels use a 12-hour format with AM/PM when the current culture's short time pattern
      // does.
      bool amPm = info.ShortTimePattern.Contains("tt");
      string strFormatH = amPm ? "hh tt" : "HH";

      for (int i = 0; i < checks.Length; i++) { //инит значений и points для выбранных
        if (checks[i].Checked) {
          values[i] = new double[this.nvBarG.iCountPerPage];
          lists[i] = new PointPairList();
        }
      }

      myPane.Title.Text = strTitle;
      // Only the rows of the current page are plotted; n is the bar position within the page.
      for (int i = this.nvBarG.iStartElem; i < this.nvBarG.iEndElem; i++) {
        int n = i - this.nvBarG.iStartElem;

        string strTime = (string)drows[i]["Interval"];

        // Strips the month or day prefix: two characters for log databases, otherwise one, or two
        // when the key has four or more characters. Key 305 becomes 05.
        strTime = strTime.Substring(TIDataObjects.TIBasicDataObject.IsLogDBType(dbType) ? 2 : strTime.Length > 3 ? 2 : 1);
        if (rblGrTime.SelectedIndex == 1) { //11 or #11 сутки
          // A day label such as 05 is shown as 5.
          strTime = int.Parse(strTime).ToString();
        } else { //часы 11 или #11 в формате HH:00(из-за неправильной сортировки)
          strTime = DateTime.Parse(CommonUtil.ToHourString(strTime)).ToString(strFormatH);
        }
        labels[n] = strTime;

        for (int j = 0; j < checks.Length; j++) {
          if (checks[j].Checked) {
            // A null cell or text that does not parse is plotted as zero.
            if (drows[i][this.columnNames[j]].GetType() == System.Type.GetType("System.DBNull") ||
              !double.TryParse((string)drows[i][this.columnNames[j]], out values[j][n])) {
              values[j][n] = 0; //в случае отсутствия счета
            }

            // Non-accrued values are divided by the unit factor. Accrued values are stored in
            // units of 1048576, so they are rescaled unless the factor is already 1048576; with
            // factor 1024, 2.5 becomes 2560.
            if (!ReferenceEquals(checks[j], cbAccrued) && factor > 1) {
              values[j][n] /= factor;
            } else if (ReferenceEquals(checks[j], cbAccrued) && factor != 1048576) {
              values[j][n] = values[j][n] * 1048576 / factor; ;
            }

            lists[j].Add(n, values[j][n]);
          }
        }
      }

      for (int i = 0; i < checks.Length; i++) {
        if (checks[i].Checked) {
          myPane.AddBar(this.columnLabels[i], lists[i], this.dataColors[i]);
        }
      }

      myPane.XAxis.Type = AxisType.Text;

      myPane.XAxis.Scale.TextLabels = labels;
      myPane.XAxis.Scale.FontSpec.Size = 12;

      //масштабирование по размеру "области графиков" (только для Y)(умножение на коэффициент видимости "надписей выс.значений"
      RectangleF rChart = myPane.CalcChartRect(g);
      RectangleF rClient = myPane.CalcClientRect(g, myPane.CalcScaleFactor());

      // The gap equals maxFloorValue minus maxValue; it is widened by 1.5 times the
      // client-to-chart height ratio so the value labels above bars stay visible.
      double diff = maxFloorValue - maxValue;
      double func = rClient.Height / rChart.Height;

      diff *= 1.5 * func;

      myPane.YAxis.Scale.Max = maxValue + diff;

    } else {
      // An empty table still yields a titled chart that is marked as having no data.
      myPane.Title.Text = strTitle + ",  " + Resources.tiportal.Rep_EmptyData;
    }
    myPane.Chart.Fill = new Fill(Color.White, Color.LightSteelBlue, 270F);

    masterPane.AxisChange(g);

    string formatingValue = "";
    // Bar labels use the currency-style format only when values were scaled down.
    if (factor > 1) {
      formatingValue = Resources.tiportal.CurFormatString;
    }
    BarItem.CreateBarLabels(myPane, false, formatingValue);

  }

  /// <summary>
  /// метод вычисления верхней границы значения (прибавляет треть старшего разряда числа)
  /// </summary>
  private double FloorMax(double dMax) {
    byte b = 0;
    byte z = 0;
    ulong maxV = (ulong)dMax;
    ulong mult = 1;
    double resFloor;

    double extrF = 10;

    // Rounds half up, then peels off digits: z ends as the leading digit and mult as 10 to the
    // power of the digit count minus 1.
    if (dMax > 0) { //округление до целого числа по правилу 5
      if (dMax - maxV > 0.5) { maxV++; }
      do {
        b = (byte)(maxV % 10);
        maxV /= 10;
        z = b;
        if (maxV > 0) {
          mult *= 10;
        }
      } while (maxV > 0);

      extrF = z;
    }
    // For 347.6 this is 347.6 + 3 × 100 / 3 = 447.6. A non-positive input adds 10/3, and an input
    // below 0.5 adds nothing.
    resFloor = dMax + ((extrF * mult) / 3);

    return resFloor;
  }

  /// <summary>
  /// метод вычисления максимального значения объемов из table из "стандартой" колонки
  /// </summary>
  /// <param name="strRow">колонка для определения максимального значения</param>
  /// <param name="iStart">первый элемент</param>
  /// <param name="iEnd">последний элемент</param>
  protected override ulong GetMaxColumn2(string strRow, int iStart, int iEnd) {
    ulong maxV = 0;

    if (dtData != null && dtData.Rows.Count > 0) {
      ulong maxV2 = 0;

      string strR;
      // Scans every row of dtData, so iStart and iEnd do not narrow the search.
      for (int i = 0; i < dtData.Rows.Count; i++) {
        strR = (string)dtData.Rows[i][strRow];

        // The accrued column holds fractional values in units of 1048576, so it is converted to
        // base units before comparing; negatives are clamped to zero.
        if (strRow == columnNames[4]) {
          double d;
          if (double.TryParse(strR, out d)) {
            d *= 1048576;
            maxV2 = d < 0 ? 0 : Convert.ToUInt64(d);
          }
        } else {
          long l;
          long.TryParse(strR, out l);
          maxV2 = l < 0 ? 0 : Convert.ToUInt64(l);
        }
        if (maxV < maxV2)
          maxV = maxV2;
      }
    }
    return maxV;
  }

  protected override ulong GetMaxColumn(string strRow, int iStart, int iEnd) {
    ulong maxV = 0;


    if (dtData != null && dtData.Rows.Count > 0) {
      ulong maxV2 = 0;

      string strR;
      for (int i = 0; i < dtData.Rows.Count; i++) {
        strR = (string)dtData.Rows[i][strRow];

        if (strRow == columnNames[4]) {
          double d;
          if (double.TryParse(strR, out d)) {
            maxV2 = (ulong)(d * 1048576);
          }
        } else {
          // A failed parse sets maxV2 to zero.
          ulong.TryParse(strR, out maxV2);
        }
        if (maxV < maxV2)
          maxV = maxV2;
      }
    }
    return maxV;
  }

  /// <summary>
  /// Covers every interval, not just the current page, so the scale stays the same across pages.
  /// </summary>
  private ulong GetMax() {
    return GetMax(0, maxCount);
  }

  protected override void btnStart_Click(object sender, EventArgs e) {
    base.btnStart_Click(sender, e);

    // Runs the base report pass first, then rebuilds the time report and its charts.
    base.ShowRep();
    ShowRep();
  }

  /// <summary>
  /// Defaults restore daily grouping before the base defaults are applied.
  /// </summary>
  protected override void btnDef_Click(object sender, EventArgs e) {
    rblGrTime.SelectedIndex = 1;
    base.btnDef_Click(sender, e);
  }
}
