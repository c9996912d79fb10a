/*
 * Shows the traffic of each selected counter over one day by hour or over one month by day, as one
 * ZedGraph bar chart per counter. ShowRep checks the selections and the date range, fetches data
 * through TrafTimeData2, pads each counter's rows to a full set of interval keys and creates a
 * chart control per counter with OnRenderGisto attached. The charts are drawn later, as each
 * control renders, so igCntGraph is reset to 0 at the end of ShowRep and advanced once per render
 * to pick the matching counter and table; creation and rendering must keep the same order. Page
 * size, unit factor and axis maximum are fields set in ShowRep and read by every render.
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
    #region fields

    /// <summary>
    /// Counter shared by chart creation and rendering: CreateGraph uses it for unique control IDs,
    /// ShowRep resets it, and OnRenderGisto uses it as the index of the counter being drawn.
    /// </summary>
    private int igCntGraph;
    /// <summary>
    /// Most recently created chart; InitializeComponent attaches the render handler to whatever
    /// this holds, so it must run after CreateGraph.
    /// </summary>
    private ZedGraphWeb ccCSG;
    /// <summary>
    /// Full query result for all counters, which GetMaxColumn scans.
    /// </summary>
    private DataTable dtData;
    /// <summary>
    /// One padded DataTable per selected counter, in lbSelectedCounters order.
    /// </summary>
    private ArrayList dtDataArr;
    private ArrayList iCntPerPageArr;
    private ArrayList iStartElemArr;
    private ArrayList iEndElemArr;
    /// <summary>
    /// Database kind reported by the data object; it decides key padding and the caption suffix.
    /// </summary>
    private APIDBType dbType;

    #endregion

    #region constructor

    private void InitializeComponent()
    {
        this.ccCSG.RenderGraph += new ZedGraphWebControlEventHandler(OnRenderGisto);
    }

    #endregion

    #region page load

    protected override void OnLoad(EventArgs e)
    {
        WebControl[] ctrlWebsArr = { ddlUserGroup, ddlExtGroup, Period.BtnShow, 
            Period.BtnDateNow, Period.BtnDateYest, Period.BtnThisMonth, 
            Period.BtnLastMonth, btnStartG, btnPrevG, btnNextG, btnEndG};
        base.InitControls(Resources.tiportal.Form_TraffTime, lblNoInfo, Tabs, ddlUserGroup, ddlExtGroup,
            Period.tbDateStart, Period.tbDateEnd, hfLsts, cbRx, cbTx, cbCache, cbRxMail,
            cbAccrued, lbSelectedCounters, lbExistClients, lbExistGroups, lbExistCounters,
            divCntx, divData, ctrlWebsArr, (GridView)null);
        if (TI.IsAdmin())
        {
            nvBarG.InitControls(divNavBarG, ddlCurrPageG, lblCap1G, lblCap2G, 
                btnStartG, btnPrevG, btnNextG, btnEndG, hfPages, hfCurrPage);

            // Default page size; ShowRep lowers it when more series are shown.
            iObjPerPage = 30;

            if (!IsPostBack)
            {
                pnlGrTime.GroupingText = Resources.tiportal.Form_Group;
                rblGrTime.Items.Clear();
                rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntHours, "0"));
                rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntDays, "1"));
                // Grouping by days (index 1) is the default; btnDef_Click restores the same
                // choice.
                rblGrTime.SelectedIndex = 1;
            }
            base.FillElements(TrafParamUI.TypeRep.rtTfTime);
        }
        base.OnLoad(e);
    }
    #endregion

    #region profile 

    protected override void DoProfileComponent()
    {
        base.DoProfileComponent();
        // Saves the grouping choice along with the rest of the profile.
        ProfileComponent(rblGrTime, rblGrTime.SelectedIndex);
    }
    #endregion

    #region params and reports

    protected override void SetParameters(BaseTrafData od)
    {
        base.SetParameters(od);

        // The grouping index reaches the data object only on a valid page; 0 means hours, 1 days.
        if (Page.IsValid)
        {
            ((TrafTimeData2)od)._iGrTime = rblGrTime.SelectedIndex;
        }
    }

    /// <summary>
    /// Applies the page parameters to the data object the ObjectDataSource creates.
    /// </summary>
    protected void ods_ObjectCreated(object sender, ObjectDataSourceEventArgs e)
    {
        TrafTimeData2 od = (TrafTimeData2)e.ObjectInstance;
        this.SetParameters(od);
    }

    #region graphs

    /// <summary>
    /// Adds a new 1000x240 chart, rendered as an image tag, in its own row of tblData and makes it
    /// the current ccCSG.
    /// </summary>
    private void CreateGraph()
    {
        HtmlTableRow row = new HtmlTableRow();
        HtmlTableCell Cel1 = new HtmlTableCell();
        this.ccCSG = new ZedGraphWeb();
        #region ZedGraph
        this.ccCSG.ID = "ccCSG" + (igCntGraph++).ToString();
        this.ccCSG.RenderMode = ZedGraph.RenderModeType.ImageTag;
        this.ccCSG.Width = 1000;
        this.ccCSG.Height = 240;
        #endregion
        Cel1.Controls.Add(this.ccCSG);
        row.Cells.Add(Cel1);
        this.tblData.Rows.Add(row);
    }

    protected override void ShowRep()
    {
        this.Validate();
        if (IsValid)
        {
            if (lbSelectedCounters.Items.Count == 0)
            {
                divData.Visible = false;
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_SelectCounters);
                return;
            }
            divData.Visible = true;
            string strInc = "";

            CheckBox[] cbArr = { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };
            int iCheck = 0;
            for (int i = 0; i < cbArr.Length; i++)
            {
                if (cbArr[i].Checked)
                {
                    iCheck++;
                }
            }
            // At least one of the five series must be chosen.
            if (iCheck == 0)
            {
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_SelectTypeData);
                divData.Visible = false;
                return;
            }

            String strErr = null;

            DateTime d1 = DateTime.Parse(Period.strDate1);
            DateTime d2 = DateTime.Parse(Period.strDate2);
            // Hourly grouping needs exactly one day: the 5th to the 6th passes, and 31 Jan to 1
            // Feb passes because d2 is the 1st and the day before it is d1's day. Daily grouping
            // needs at most one month: 3 Mar to 20 Mar passes, and 3 Mar to 1 Apr passes since 1
            // Apr minus one day is still in March.
            if (rblGrTime.SelectedIndex == 0)
            {
                if ((d2.Month == d1.Month && d2.Day - d1.Day != 1) ||
                    (d2.Month != d1.Month && (d2.Day > 1 || d1.Day < d2.AddDays(-1).Day)))
                {
                    strErr = Resources.tiportal.Form_SelectDate1;
                }
            }
            else if ((d2.Month != d1.Month || d2.Year != d1.Year) && (d2.Day > 1 || d2.AddDays(-1).Month != d1.Month ||
                d2.AddDays(-1).Year != d1.Year))
            {
                strErr = Resources.tiportal.Form_SelectDate2;
            }
            if (strErr != null)
            {
                PageUI.SetInfo(lblNoInfo, strErr);
                divData.Visible = false;
                return;
            }

            TrafTimeData2 od = new TrafTimeData2();
            ArrayList alDates = new ArrayList();
            base.SaveProfile();

            this.SetParameters(od);

            DataSet ds = od.GetData(strInc);
            dtData = ds.Tables[0];

            dbType = od.GetDBType();
            // SQL Server keys are zero-padded in both parts, other databases leave the first part
            // unpadded, so the keys can equal the rows' Interval strings.
            string dFrmt = (dbType == APIDBType.dbtSQLServer) ? "d2" : "";

            // dbType must be set before this call, since SetCaption reads it.
            lblCapData.Text = this.SetCaption();

            dtDataArr = new ArrayList();
            // Daily keys are month plus two-digit day over d1.Day..d2.Day-1, e.g. 3 Mar to 10 Mar
            // gives "0303" to "0309" on SQL Server and "303" to "309" elsewhere. Hourly keys are
            // the day plus hours 00..23, e.g. "0500" to "0523".
            if (rblGrTime.SelectedIndex > 0) // по _дням 
            {
                string strM = d1.Month.ToString(dFrmt);
                int iBegin = d1.Day;
                int iEnd;
                if (d1.Month == d2.Month)
                {
                    iEnd = d2.Day - 1;
                }
                else
                {
                    iEnd = d2.AddDays(-1).Day;
                }
                for (int i = iBegin; i <= iEnd; i++)
                {
                    alDates.Add(strM + i.ToString("d2"));
                }
            }
            else  //по часам
            {
                string strM = d1.Day.ToString(dFrmt);
                for (int i = 0; i < 24; i++)
                {
                    alDates.Add(strM + i.ToString("d2"));
                }
            }

            // Each counter gets a table with exactly one row per key, in alDates order; a missing
            // interval becomes a row holding only Interval, which the renderer plots as zero.
            foreach (ListItem li in this.lbSelectedCounters.Items)
            {
                DataRow[] drArr = dtData.Select("Guid='" + li.Value + "'");
                DataTable dt = dtData.Clone();

                string strKye = "Interval";
                DataRow dr;
                bool bFound;
                for (int i = 0; i < alDates.Count; i++)
                {
                    dr = dt.NewRow();
                    bFound = false;
                    foreach (DataRow dor in drArr)
                    {
                        if ((string)dor[strKye] == (string)(alDates[i]))
                        {
                            foreach (DataColumn dc in dor.Table.Columns)
                            {
                                dr[dc.ColumnName] = dor[dc.ColumnName];
                            }
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                    {
                        dr[strKye] = alDates[i];
                    }
                    dt.Rows.Add(dr);
                }

                // CreateGraph must come first so the handler is attached to the new control.
                CreateGraph();
                InitializeComponent();

                dtDataArr.Add(dt);
            }


            iObjPerPage = 30;
            iMaxCount = alDates.Count;
            // Fewer intervals fit per page as more series share each one: 1 or 2 series keep 30, 3
            // give 20, 4 give 15, 5 give 12.
            if (iCheck > 2)
            {
                if (iCheck == 3)
                {
                    iObjPerPage = 20;
                }
                else if (iCheck == 4)
                {
                    iObjPerPage = 15;
                }
                else if (iCheck == 5)
                {
                    iObjPerPage = 12;
                }
            }

            nvBarG.SetPanel(iMaxCount, iObjPerPage);
            // One maximum over the whole range picks the unit and factor for every chart, and each
            // chart takes its Y maximum from the same dMaxX and dMaxXFloor.
            UInt64 uiMax = GetMax();
            strUnit = TiUtil.GetUnitAuto(uiMax, ref ulfactor);
            lblAxisX.Text = Resources.tiportal.Rep_AxisX + ": " + (rblGrTime.SelectedIndex == 0 ?
                    Resources.tiportal.Rep_HourText : Resources.tiportal.Rep_DayText);
            lblAxisY.Text = Resources.tiportal.Rep_AxisY + ": " + strUnit;
            dMaxX = uiMax / (double)ulfactor;
            dMaxXFloor = FloorMax(dMaxX);
            // Reset after creation so the render callbacks, which run later, start from the first
            // counter.
            igCntGraph = 0;
        }
    }

    /// <summary>
    /// Extended databases get an extra suffix after the base caption.
    /// </summary>
    protected override String SetCaption()
    {
        string strRes = base.SetCaption() +
            ((dbType == APIDBType.dbtExtended) ? Resources.tiportal.Rep_ExtBaseText : "");
        return strRes;
    }
    /// <summary>
    /// Draws one counter's chart for the current page: rows iStartElem..iEndElem-1 of its padded
    /// table become bars for each checked series, labelled by hour or day number.
    /// </summary>
    private void OnRenderGisto(ZedGraphWeb zgw, Graphics g, MasterPane masterPane)
    {
        string strCounter = this.lbSelectedCounters.Items[igCntGraph].Text;

        GraphPane myPane = masterPane[0];
        myPane.Border.IsVisible = false;
        myPane.IsFontsScaled = false;
 
        DataTable dt = (DataTable)(this.dtDataArr[igCntGraph]);
        igCntGraph++;
        if (dt != null && dt.Rows.Count > 0)
        {
            String[] strX = new String[nvBarG.iCountPerPage];

            double[] dRxBits = null;
            double[] dTxBits = null;
            double[] dAcCache = null;
            double[] dRxMailBits = null;
            double[] dAccFee = null;
            PointPairList rxBar = null;
            PointPairList txBar = null;
            PointPairList accCache = null;
            PointPairList rxMailBar = null;
            PointPairList accFee = null;

            // Slots follow the checkbox order, and index j also selects strClmArr, strClmLblArr
            // and clrClmArr, so those arrays must share that order with accrued charges at 4.
            double[][] arrdDates = { dRxBits, dTxBits, dAcCache, dRxMailBits, dAccFee };
            PointPairList[] ppArr = { rxBar, txBar, accCache, rxMailBar, accFee };
            CheckBox[] cbArr = { cbRx, cbTx, cbCache, cbRxMail, cbAccrued };

            DataRow[] drArr = dt.Select();

            for (int j = 0; j < cbArr.Length; j++)
            {
                if (cbArr[j].Checked)
                {
                    arrdDates[j] = new double[nvBarG.iCountPerPage];
                    ppArr[j] = new PointPairList();
                }
            }

            myPane.Title.Text = strCounter;

            for (int i = nvBarG.iStartElem, iR = 0; i < nvBarG.iEndElem; i++, iR++)
            {
                // The label drops the month or day prefix: "0305" on SQL Server skips two
                // characters, "305" elsewhere skips one and "1205" (length 4) skips two, each
                // leaving "05", which Int32.Parse turns into "5".
                string strRes = (string)(drArr[i]["Interval"]);
                strRes = strRes.Substring((dbType == APIDBType.dbtSQLServer) ? 2 :
                    ((strRes.Length > 3) ? 2 : 1));
                strRes = Int32.Parse(strRes).ToString();
                strX[iR] = strRes;

                for (int j = 0; j < cbArr.Length; j++)
                {
                    if (cbArr[j].Checked)
                    {
                        // Null or non-numeric cells plot as zero.
                        if (drArr[i][strClmArr[j]].GetType() == Type.GetType("System.DBNull") ||
                            !Double.TryParse((String)drArr[i][strClmArr[j]], out arrdDates[j][iR]))
                        {
                            arrdDates[j][iR] = 0;
                        }
                        // Traffic is divided by the chosen byte factor; accrued charges are scaled
                        // as if in units of 1048576 to match GetMaxColumn, so with factor 1024 a
                        // charge of 2 plots as 2*1048576/1024 = 2048, and with factor 1048576 it
                        // stays 2.
                        if (cbArr[j] != cbAccrued && ulfactor > 1)
                            arrdDates[j][iR] /= ulfactor;
                        else if (cbArr[j] == cbAccrued && ulfactor != 1048576)
                            arrdDates[j][iR] = (arrdDates[j][iR] * 1048576) / ulfactor;

                        ppArr[j].Add(iR, arrdDates[j][iR]);
                    }
                }
            }

            for (int i = 0; i < cbArr.Length; i++)
            {
                if (cbArr[i].Checked)
                    myPane.AddBar(strClmLblArr[i], ppArr[i], clrClmArr[i]);
            }

            myPane.XAxis.Type = AxisType.Text;
            myPane.XAxis.Scale.TextLabels = strX;
            myPane.XAxis.Scale.FontSpec.Size = 12f;

            RectangleF rectR = myPane.CalcChartRect(g);
            RectangleF rectG = myPane.CalcClientRect(g, myPane.CalcScaleFactor());

            // Headroom: the gap from FloorMax's value to the real maximum, times 1.5 and the ratio
            // of pane to chart height, is added above the top bar.
            double dDelt = dMaxXFloor - dMaxX;
            double dHFactor = (rectG.Height / rectR.Height);
            dDelt *= 1.5 * dHFactor;

            myPane.YAxis.Scale.Max = dMaxX + dDelt;
        }
        else
        {
            myPane.Title.Text = strCounter + ",  " + Resources.tiportal.Rep_EmptyData;
        }

        myPane.Chart.Fill = new Fill(System.Drawing.Color.White,
            System.Drawing.Color.LightSteelBlue, 270);
        masterPane.AxisChange(g); // this is needed to assure the bars are sized properly

        string strFrmtStr = "";
        // Bar labels get the resource format only when values have been scaled.
        if( ulfactor > 1) strFrmtStr = Resources.tiportal.CurFormatString;
        BarItem.CreateBarLabels(myPane, false, strFrmtStr);
    }

    /// <summary>
    /// Returns dMax plus a third of its leading digit's place value. E.g. 347.6 rounds to 348
    /// (fraction above .5), the loop ends with leading digit 3 and place 100, giving 347.6 +
    /// 3*100/3 = 447.6. Zero or negative input adds 10/3.
    /// </summary>
    private double FloorMax(double dMax)
    {
        Byte bVal = 0;
        Byte bVal1 = 0;
        UInt64 lMax;
        UInt64 lMax1 = 1;
        double dDelt = 10;

        double res = 0;
        if (dMax > 0)
        {
            lMax = (UInt64)(dMax);
            if (dMax - lMax > .5) lMax++;

            do
            {
                bVal = (byte)(lMax % 10);
                lMax /= 10;
                bVal1 = bVal;
                if (lMax > 0) lMax1 *= 10;
            } while (lMax > 0);
            dDelt = bVal1;
        }
        res = dMax + dDelt * lMax1/3;
        return res;
    }


    #endregion

    /// <summary>
    /// Maximum of one column over every row of dtData. The accrued column (strClmArr[4]) is cut to
    /// a whole number and multiplied by 1048576 to compare on the scale OnRenderGisto uses, e.g.
    /// 2.7 counts as 2097152.
    /// </summary>
    protected override ulong GetMaxColumn(string strRow, int iStart, int iEnd)
    {
        UInt64 uiRes = 0, uiVal = 0;
        if (dtData != null && dtData.Rows.Count > 0)
        {
            for (int j = 0; j < dtData.Rows.Count; j++)
            {
                string strCur = (string)(dtData.Rows[j][strRow]);
                if (strRow == strClmArr[4])
                {
                    Double dRes;
                    if (Double.TryParse(strCur, out dRes))
                    {
                        uiVal = (UInt64)dRes * 1048576;
                    }
                }
                else
                {
                    UInt64.TryParse(strCur, out uiVal);
                }
                if (uiRes < uiVal)
                {
                    uiRes = uiVal;
                }
            }
        }
        return uiRes;
    }

    /// <summary>
    /// Asks the base for the maximum over 0..iMaxCount, the full interval count rather than one
    /// page.
    /// </summary>
    private UInt64 GetMax()
    {
        return base.GetMax(0, iMaxCount);
    }

    #endregion

    #region button on press

    /// <summary>
    /// Runs the base report step before this page's own ShowRep.
    /// </summary>
    protected override void btnStart_Click(object sender, System.EventArgs e)
    {
        base.ShowRep();
        ShowRep();
    }
    /// <summary>
    /// Restores daily grouping before the base defaults run.
    /// </summary>
    protected override void btnDef_Click(object sender, EventArgs e)
    {
        rblGrTime.SelectedIndex = 1;
        base.btnDef_Click(sender, e);
    }
    #endregion

}
