/*
 * Builds a traffic-speed report: one ZedGraph chart per selected counter, with up to four series
 * chosen by the Rx, Tx, Cache and RxMail checkboxes. OnLoad hands the page's controls to the
 * TrafUI2 base and, for admins, fills the selection lists. btnStart_Click runs the base handlers
 * and then ShowRep. ShowRep fetches TrafSpeedData once, splits the rows by counter GUID into
 * dtDataArr and creates a chart per counter with OnRenderGisto attached. At render time each
 * OnRenderGisto call takes the next table through the shared igCntGraph cursor. Chart order, table
 * order and list order therefore have to match.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Drawing;
using System.Data;
using System.Collections;

using AttrDescription = System.ComponentModel.DescriptionAttribute;
using AttrDefaultValue = System.ComponentModel.DefaultValueAttribute;
using AttrCategory = System.ComponentModel.CategoryAttribute;
using AttrDefaultEvent = System.ComponentModel.DefaultEventAttribute;
using AttrDesignerSer = System.ComponentModel.Design.Serialization.DesignerSerializerAttribute;

using eWorld.UI;
using ZedGraph;
using ZedGraph.Web;
using AjaxControlToolkit;
using TIPortal;

using ComCnst = TIDataObjects.Constants;
using TrafInsp;

public partial class Admin_atraf_speed : TrafUI2, IRequiresSessionState
{
    /// <summary>
    /// Serves two purposes: an ID suffix while ShowRep creates charts, then, after ShowRep resets
    /// it to 0, the index of the chart OnRenderGisto is drawing.
    /// </summary>
    private int igCntGraph = 0;
    /// <summary>
    /// Holds only the most recently created chart; InitializeComponent wires its handler to
    /// whatever this points at.
    /// </summary>
    private ZedGraphWeb ccCSG = null;
    private DataTable dtData = null;
    /// <summary>
    /// One DataTable per entry of lbSelectedCounters, in the same order, filled by ShowRep.
    /// </summary>
    private ArrayList dtDataArr = null;
    private ArrayList iCntPerPageArr = null;
    private ArrayList iStartElemArr = null;
    private ArrayList iEndElemArr = null;
    private TrafInsp.APIDBType dbType;

    /// <summary>
    /// The report period's start and end as XDate doubles, used as the fixed X-axis range of every
    /// chart.
    /// </summary>
    private double dDt1 = 0;
    private double dDt2 = 0;

    protected Label lblNoInfo;
    protected HiddenField hfLsts;
    protected ToolkitScriptManager ScriptManager1;
    protected ImageButton imgParam;
    protected Label lblParam;
    protected Panel pnlParamHeader;
    protected CheckBox cbRx;
    protected CheckBox cbTx;
    protected CheckBox cbCache;
    protected CheckBox cbRxMail;
    protected Panel pnlCTr;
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
    protected Label lblSelectedCounters;
    protected ListBox lbSelectedCounters;
    protected Button btnDef;
    protected Button btnClear;
    protected Button btnUp;
    protected Button btnDown;
    protected Panel pnlParam;
    protected CollapsiblePanelExtender cpePanel;
    protected DatePeriod Period;
    protected Label lblCapData;
    protected HtmlTable tblData;
    protected HtmlGenericControl divData;
    protected HtmlGenericControl divCntx;

    /// <summary>
    /// Must be called right after CreateGraph, because ccCSG is replaced for each counter and only
    /// the current one gets the handler.
    /// </summary>
    private void InitializeComponent()
    {
        this.ccCSG.RenderGraph += new ZedGraphWebControlEventHandler(this.OnRenderGisto);
    }

    protected override void OnLoad(EventArgs e)
    {
        WebControl[] valids = { ddlUserGroup, ddlExtGroup, Period.BtnShow, Period.BtnDateNow, Period.BtnDateYest, Period.BtnThisMonth, Period.BtnLastMonth };
        InitControls( Resources.tiportal.Form_TraffSpeed, lblNoInfo, Tabs, ddlUserGroup, ddlExtGroup, Period.strDate1, Period.strDate2, hfLsts, cbRx, cbTx, cbCache, cbRxMail, null, lbSelectedCounters,
                    lbExistClients, lbExistGroups, lbExistCounters, divCntx, divData, valids, null);
   
        // Non-admins skip FillElements, and the per-page count of 30 is set only for admins.
        if (TIPortal.TI.IsAdmin())
        {
            iObjPerPage = 30;
            FillElements(TIPortal.TrafParamUI.TypeRep.Base);
        }

        base.OnLoad(e);
    }

    protected void ods_ObjectCreated(object sender, ObjectDataSourceEventArgs e)
    {
        // Gives the TrafTimeData instance created by an ObjectDataSource the same report
        // parameters as the page.
        TIDataObjects.TrafTimeData td = (TIDataObjects.TrafTimeData)e.ObjectInstance;
        SetParameters(td);
    }

    #region ZedGraph
    private void CreateGraph()
    {
        HtmlTableRow trData = new HtmlTableRow();
        HtmlTableCell tdData = new HtmlTableCell();

        ccCSG = new ZedGraphWeb();
        // The post-increment yields IDs ccCSG0, ccCSG1 and so on, keeping each chart's control ID
        // unique within the table.
        this.ccCSG.ID = "ccCSG" + igCntGraph++;
        this.ccCSG.RenderMode = ZedGraph.RenderModeType.ImageTag;
        this.ccCSG.Width = 1000;
        this.ccCSG.Height = 240;
        tdData.Controls.Add(ccCSG);
        trData.Cells.Add(tdData);

        tblData.Rows.Add(trData);
    }

    protected override void ShowRep()
    {
        // Validators run explicitly here so IsValid can be read inside this method, which
        // btnStart_Click calls directly.
        Page.Validate();

        if (Page.IsValid)
        {
            if (lbSelectedCounters.Items.Count == 0)
            {
                divData.Visible = false;
                TIPortal.PageUI.SetInfo(lblNoInfo, (string)Resources.tiportal.Form_SelectCounters);
            }
            else
            {
                divData.Visible = true;
                CheckBox[] valids = { cbRx, cbTx, cbCache, cbRxMail };

                // At least one data type must be ticked; with none, a message is shown and nothing
                // is queried.
                int iCount = 0;
                for (int i = 0; i < valids.Length; i++)
                {
                    if (valids[i].Checked)
                    {
                        iCount++;
                    }
                }

                if (iCount == 0)
                {
                    TIPortal.PageUI.SetInfo(lblNoInfo, (string)Resources.tiportal.Form_SelectTypeData);
                    divData.Visible = false;
                    return;
                }

                DateTime dDatStart = DateTime.Parse(Period.strDate1);
                DateTime dDatEnd = DateTime.Parse(Period.strDate2);

                TIDataObjects.TrafSpeedData ts = new TIDataObjects.TrafSpeedData();

                this.SaveProfile();
                this.SetParameters(ts);

                DataSet ds = ts.GetData(null);

                this.dtData = ds.Tables[0];
                this.dbType = ts.dbType;


                this.lblCapData.Text = SetCaption();

                this.dtDataArr = new ArrayList();

                // Same dates as above, converted to ZedGraph's XDate number so the axis scale can
                // use them directly.
                dDt1 = Convert.ToDouble(new XDate(DateTime.Parse(Period.strDate1)));
                dDt2 = Convert.ToDouble(new XDate(DateTime.Parse(Period.strDate2)));

                foreach (ListItem liRes in lbSelectedCounters.Items)
                {
                    // Single quotes in the GUID are doubled so the value stays inside the filter's
                    // quoted literal. For example, a'b becomes GUID='a''b'.
                    DataRow[] drs = this.dtData.Select("GUID='" + liRes.Value.Replace("'", "''") + "'");
                    // Clone copies only the schema; the matching rows are then copied into it one
                    // column at a time.
                    DataTable dtResData = this.dtData.Clone();

                    foreach (DataRow drData in drs)
                    {
                        DataRow drNew = dtResData.NewRow();
                        foreach (DataColumn dc in drData.Table.Columns)
                        {
                            drNew[dc.ColumnName] = drData[dc.ColumnName];
                        }
                        dtResData.Rows.Add(drNew);
                    }
                    // Chart, handler and table are added together per list item, so index i means
                    // the same counter in all three.
                    CreateGraph();
                    InitializeComponent();
                    this.dtDataArr.Add(dtResData);
                }

                // The Y maximum is taken over all rows of all counters, so every chart shares one
                // vertical scale. Resetting igCntGraph lets the render callbacks start at the
                // first chart.
                this.iMaxCount = this.dtData.Rows.Count;
                ulong iMax = GetMax();
                this.dMaxX = iMax;
                this.igCntGraph = 0;
            }
        }
    }

    protected override string SetCaption()
    {
        // The extended-base note is appended only when the data came from a Ver3_2 database.
        string str = TIPortal.PageUI.GetPeriod( Resources.tiportal.Form_TraffSpeed, Period.strDate1, Period.strDate2) + ", " + Resources.tiportal.kbit_sec
                        + (dbType == TrafInsp.APIDBType.Ver3_2 ? (", " + Resources.tiportal.Rep_ExtBaseText) : "");

        return (str);
    }

    /// <summary>
    /// Reads the counter name and table at igCntGraph, then advances it. This relies on the render
    /// callbacks arriving in the order the charts were created.
    /// </summary>
    private void OnRenderGisto(ZedGraphWeb zgw, System.Drawing.Graphics g, MasterPane masterPane)
    {
        string str = lbSelectedCounters.Items[igCntGraph].Text;
        GraphPane pane = masterPane[0];
        pane.Border.IsVisible = false;
        pane.IsFontsScaled = false;

        DataTable dt = (DataTable)dtDataArr[igCntGraph];
        igCntGraph++;

        if (dt != null && dt.Rows.Count > 0)
        {
            //Data arrays
            double[] vclm1Arr = null;
            double[] vclm2Arr = null;
            double[] vclm3Arr = null;
            double[] vclm4Arr = null;

            double max = 0;

            //ordinat pointpairs
            PointPairList oPoints1 = null;
            PointPairList oPoints2 = null;
            PointPairList oPoints3 = null;
            PointPairList oPoints4 = null;

            // The null locals only seed the arrays; the loops below replace array elements, so the
            // locals stay null. Slot i belongs to the i-th checkbox: Rx, Tx, Cache, RxMail.
            double[][] vclmArr = { vclm1Arr, vclm2Arr, vclm3Arr, vclm4Arr };
            PointPairList[] ppArr = { oPoints1, oPoints2, oPoints3, oPoints4 };

            CheckBox[] valids = { cbRx, cbTx, cbCache, cbRxMail };

            //Types in DataTable----------------------
            DataRow[] drrow = dt.Select();
            double[] dblTypes = new double[dt.Rows.Count];
            // Columns 2 to 6 are collected, but the loops index only the first four, one per
            // checkbox. Column 1 holds the time stamp.
            string[] vclmIndex = { dt.Columns[2].ColumnName, dt.Columns[3].ColumnName, dt.Columns[4].ColumnName, dt.Columns[5].ColumnName, dt.Columns[6].ColumnName };
            //-----------------------------

            for (int i = 0; i < valids.Length; i++)
            {
                if (valids[i].Checked)
                {
                    vclmArr[i] = new double[dt.Rows.Count];
                    ppArr[i] = new PointPairList();
                }
            }

            pane.Title.Text = str;

            for (int j = 0; j < dt.Rows.Count; j++)//Строки
            {

                // The time stamp is stored as a string and shown in server local time.
                DateTime dtdateVal = (DateTime.Parse((string)drrow[j][dt.Columns[1].ColumnName])).ToLocalTime();
                dblTypes[j] = Convert.ToDouble(new XDate(dtdateVal));

                for (int i = 0; i < valids.Length; i++)//Колонки
                {
                    if (valids[i].Checked)
                    {
                        // A value that fails to parse is plotted as 0.
                        double.TryParse((string)drrow[j][vclmIndex[i]], out vclmArr[i][j]);
                        ppArr[i].Add(dblTypes[j], vclmArr[i][j]);
                    }
                }

            }

            for (int i = 0; i < valids.Length; i++)//Колонки
            {
                if (valids[i].Checked)
                {
                    // strClmLblArr and clrClmArr come from the base class and use the same slot
                    // order as the checkboxes.
                    pane.AddCurve(this.strClmLblArr[i], ppArr[i], this.clrClmArr[i], SymbolType.None);
                }
            }

            // The X range is the whole requested period, not just the span of the data, so all
            // charts line up.
            pane.XAxis.Type = AxisType.Date;
            pane.XAxis.Scale.Min = this.dDt1;
            pane.XAxis.Scale.Max = this.dDt2;

            RectangleF chartRect = pane.CalcChartRect(g);
            RectangleF clientRect = pane.CalcClientRect(g, pane.CalcScaleFactor());
            //При превышении текста за пределы области, происходит ресайз графика
            double scale = clientRect.Height / chartRect.Height;
            //Окончательная коррекция по ресайзу

            double fix = 1.5 * scale;
            // The top of the Y axis is the shared maximum plus a margin scaled by how much the
            // client area exceeds the chart area. For example, a 240 px client and a 160 px chart
            // give scale 1.5 and a margin of 2.25.
            pane.YAxis.Scale.Max = this.dMaxX + fix;
        }
        else
        {
            pane.Title.Text = str + ",  " + Resources.tiportal.Rep_EmptyData;
        }

            // Applied whether or not there was data, so empty charts get the same background.
            pane.Chart.Fill = new Fill(Color.White, Color.LightSteelBlue, 270.0f);
            masterPane.AxisChange(g);
    }

    /// <summary>
    /// Rounds dMax to an integer (up only when the fraction is above 0.5), finds its leading digit
    /// d and the power of ten p of that digit, and returns dMax + d*p/3. For 47.3: d=4, p=10,
    /// result 47.3+13.33≈60.63. For dMax≤0 it returns dMax+10/3.
    /// </summary>
    private double FloorMax(double dMax)
    {
        byte Order = 0;
        byte lOrder = 0;
        UInt64 dMaxInt = (UInt64)dMax;
        UInt64 mult = 1;
        double res;
        double dFirstEl = 10;

        if (dMax > 0)
        {

            if ((dMax - dMaxInt) > 0.5)
                dMaxInt++;

            //Находим порядок числа
            do
            {
                Order = (byte)(dMaxInt % 10);
                dMaxInt = dMaxInt / 10;
                lOrder = Order;
                if (dMaxInt > 0)
                {
                    mult = mult * 10;
                }
            } while (dMaxInt > 0);

            dFirstEl = lOrder;
        }
        res = (dMax + dFirstEl * mult / 3);

        return res;
    }
    #endregion

    #region StdFunctions
    /// <summary>
    /// Scans every row of dtData regardless of iStart and iEnd. The column strClmArr[4] is scaled
    /// by ComCnst.mByte, and negatives become 0 in both branches. A long that fails to parse counts
    /// as 0.
    /// </summary>
    protected override UInt64 GetMaxColumn2(string strRow, int iStart, int iEnd)
    {
        UInt64 iStandardMax = 0;

        if (this.dtData != null && this.dtData.Rows.Count > 0)
        {
            UInt64 val = 0;

            for (int i = 0; i < this.dtData.Rows.Count; i++)
            {
                string str = (string)this.dtData.Rows[i][strRow];
                if (strRow == strClmArr[4])//значения в мБайт
                {
                    double tmpVal = 0;
                    if (double.TryParse(str, out tmpVal))
                    {
                        tmpVal *= ComCnst.mByte;
                        val = tmpVal < 0 ? 0 : Convert.ToUInt64(tmpVal);
                    }
                }
                else
                {
                    Int64 lVal;
                    long.TryParse(str, out lVal);
                    val = lVal < 0 ? 0 : Convert.ToUInt64(lVal);
                }

                if (iStandardMax < val)
                    iStandardMax = val;
            }
        }

        return (iStandardMax);
    }

    /// <summary>
    /// Like GetMaxColumn2 but without clamping. UInt64.TryParse yields 0 for negative or unparsable
    /// text, and the scaled double is cast straight to ulong.
    /// </summary>
    protected override UInt64 GetMaxColumn(string strRow, int iStart, int iEnd)
    {
        UInt64 iStandardMax = 0;

        if (this.dtData != null && this.dtData.Rows.Count > 0)
        {
            UInt64 val = 0;

            for (int i = 0; i < this.dtData.Rows.Count; i++)
            {
                string str = (string)this.dtData.Rows[i][strRow];
                if (strRow == strClmArr[4])
                {
                    double tmpVal = 0;
                    if (double.TryParse(str, out tmpVal))
                    {
                        val = (ulong)(tmpVal * ComCnst.mByte);
                    }
                }
                else
                {
                    UInt64.TryParse(str, out val);
                }

                if (iStandardMax < val)
                    iStandardMax = val;
            }
        }

        return (iStandardMax);
    }

    private UInt64 GetMax()
    {
        // Covers rows 0 to iMaxCount, which ShowRep sets to the total row count before calling
        // this.
        return (this.GetMax2(0, this.iMaxCount));
    }
    #endregion

    #region EventHandlers
    protected override void btnStart_Click(object sender, EventArgs e)
    {
        base.btnStart_Click(sender, e);     //сохранение профиля осуществляется в ShowRep
        base.ShowRep();
        this.ShowRep();
    }
    #endregion
}
