/*
 * Reports the signed-in user's traffic for the selected period, grouped by hour or by day, in a
 * GridView with a totals footer. OnLoad builds the column headers and, on the first request, fills
 * the grouping list. ShowRep checks that the period fits the chosen grouping before binding. Both
 * the grid's ObjectDataSource and the reporting control get a TrafTimeData built by
 * CreateDataObject and SetParameters, filtered to this user only. gv_RowDataBound converts byte
 * columns to megabytes and builds the footer totals as rows are bound.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using GalleTia.Portal.Common.Parameters;
using TIPortal;
using TrafInsp;
using System.Web.Profile;
using TIDataObjects;

public partial class User_traff : BasePages.BaseUserPage
{
    #region база

    private TrafInsp.ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    private IPermissions Perm = TIIdentity.Current.Permissions();
    private string UserID;
    private string strUserCurr;
    private bool IsBaseSort;

    /// <summary>
    /// These per-column fields seed the running totals when the header row is bound.
    /// </summary>
    private double dRx;
    private double dTx;
    private double dCashe;
    private double dSmtpRx;
    private double dSmtpTx;

    private double aAccur;

    /// <summary>
    /// Running totals indexed by grid column. Index 0 is the interval column and is never summed.
    /// </summary>
    private double[] dValSumArr;

    private APIDBType dbType;

    private string[] strHeaderArr;

    /// <summary>
    /// Copies the grid's sort and paging state, the grouping choice (IsDay when index 1 is
    /// selected), a fresh data object, the caption and the headers to the reporting control, so its
    /// output matches the on-screen report.
    /// </summary>
    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
    {
        ReportingControl1.SortExpression = gv.SortExpression; ;
        ReportingControl1.SortDirection = gv.SortDirection.ToString();
        ReportingControl1.GridViewPageIndex = gv.PageIndex;
        ReportingControl1.GridViewPageCount = gv.PageCount;
        ReportingControl1.FormName = FormName.UserTrafficStatistics;
        TimeTrafficStattisticsParams sp = new TimeTrafficStattisticsParams();
        sp.dbType = dbType;
        sp.rblGrTime = rblGrTime.SelectedIndex;
        if (rblGrTime.SelectedIndex == 1)
            sp.IsDay = true;
        else
            sp.IsDay = false;
        ReportingControl1.TimeTraffParams = sp;
        ReportingControl1.RequestingPage = this;

        dataObject = (BaseTrafData)CreateDataObject();
        ReportingControl1.Caption = SetCaption();
        ReportingControl1.TimeTrafficDataObject = (BaseTrafData)dataObject;
        ReportingControl1.Headers = strHeaderArr;
    }

    protected TrafTimeData CreateDataObject()
    {
        TrafTimeData _obj = new TrafTimeData();
        SetParameters(_obj);
        return _obj;
    }

    /// <summary>
    /// Keeps the created object in dataObject so that gv_RowDataBound can read its dbType when the
    /// header is bound.
    /// </summary>
    protected void ods_ObjectCreated(object sender, ObjectDataSourceEventArgs e)
    {
        dataObject = (TrafTimeData)CreateDataObject();
        e.ObjectInstance = dataObject;
    }

    #endregion

    #region page events

    protected override void OnLoad(EventArgs e)
    {
        this.Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_UserTraffic);
        // The first header follows the current grouping: index 0 gives an hour label, and any
        // other index gives a day label.
        strHeaderArr = new string[] { rblGrTime.SelectedIndex == 0 ? Resources.tiportal.Rep_HourText : Resources.tiportal.Rep_DayText, 
                                      Resources.tiportal.Rep_RxTitle,
                                      Resources.tiportal.Rep_TxTitle, 
                                      Resources.tiportal.Rep_CacheReadTitle,
                                      "SMTP " + Resources.tiportal.Rep_RxTitle,
                                      "SMTP " + Resources.tiportal.Rep_TxTitle,
                                      Resources.tiportal.UserDefault_PriceTimeTab3
        };
        if (TIPortal.TI.IsUser())
        {
            UserID = Perm.TIUserGUID().ToUpper();
            if (!IsPostBack)
            {
                lblParam.Text = Resources.tiportal.Form_ParamTitle;
                pnlGrTime.GroupingText = Resources.tiportal.Form_Group;
                rblGrTime.Items.Clear();
                rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntHours, "0"));
                rblGrTime.Items.Add(new ListItem(Resources.tiportal.Form_GroupIntDays, "1"));
                // Days is the default grouping on the first request.
                rblGrTime.SelectedIndex = 1;

                base.OnLoad(e);
            }
        }
        else
        {
            TIPortal.PageUI.PutNoInfo(lblNoInfo);
            divCntx.Visible = false;
        }
    }

    protected override void DoProfileComponent()
    {
        ProfileComponent(rblGrTime, rblGrTime.SelectedIndex);
    }

    #endregion

    #region методы

    /// <summary>
    /// Only fills the object if the page validates. The user filter is a single item whose value is
    /// the upper-cased user GUID in single quotes.
    /// </summary>
    protected void SetParameters(TrafTimeData od)
    {
        Page.Validate();
        if (Page.IsValid)
        {
            ListItemCollection licTypesLst = new ListItemCollection();
            ListItemCollection licSelectedCounters = new ListItemCollection();

            od._IsAdminRep = false;
            od._IsBaseSort = IsBaseSort;
            od._iGrTime = rblGrTime.SelectedIndex;
            od._Serv = Serv;

            od.SetParameters(null, gv, Period.Start.ToString(), Period.End.ToString());
            licTypesLst.Add(new ListItem("0", "'" + UserID + "'"));
            od._licTypesLst = licTypesLst;
            licSelectedCounters.Add(UserID);
            od._licSelectedCounters = licSelectedCounters;
        }
    }

    private string SetCaption()
    {
        string strCaption = TIPortal.PageUI.GetPeriod(Resources.tiportal.Rep_TrafRepTitle, Period.Start.ToString(), Period.End.ToString());
        strCaption += ", " + Resources.tiportal.Form_MbText;
        strCaption = TIPortal.PageUI.GetLogCaption(strCaption, dbType == APIDBType.atdLog);
        return strCaption;
    }

    #endregion

    #region управление

    protected override void DoShowRep()
    {
        ShowRep();
    }

    /// <summary>
    /// Hourly grouping needs a one-day span. For example, 5 to 6 March passes, and so does 31 Jan
    /// to 1 Feb, because the end is the next month's 1st and the start equals the day before it.
    /// Daily grouping needs the span to stay within one month or to end on the 1st right after that
    /// month. For example, 1 March to 1 April passes, but 1 March to 2 April fails.
    /// </summary>
    private void ShowRep()
    {
        Page.Validate();
        if (Page.IsValid)
        {
            Panel1.Visible = true;
            string strInfo = null;
            DateTime dtStart = this.Period.Start;
            DateTime dtEnd = this.Period.End;
            if (rblGrTime.SelectedIndex == 0)
            {
                if ((dtEnd.Month == dtStart.Month && (dtEnd.Day - dtStart.Day) != 1)
                        ||
                    (dtEnd.Month != dtStart.Month && (dtEnd.Day > 1 || dtStart.Day < dtEnd.AddDays(-1).Day)))
                    strInfo = Resources.tiportal.Form_SelectDate1;
            }
            else if ((dtEnd.Month != dtStart.Month || dtEnd.Year != dtStart.Year) && (dtEnd.Day > 1 || dtEnd.AddDays(-1).Month != dtStart.Month || dtEnd.AddDays(-1).Year != dtStart.Year))
                strInfo = Resources.tiportal.Form_SelectDate2;
            if (strInfo != null)
            {
                TIPortal.PageUI.SetInfo(lblNoInfo, strInfo);
                divData.Visible = false;
                return;
            }

            divData.Visible = true;
            // The page index is reset so that a new period always starts on the first page.
            IsBaseSort = true;
            gv.PageIndex = 0;
            SaveProfile();
            DataBind();
            ReportingControl1.GridCaption.Text = SetCaption();
        }
        else
            divData.Visible = false;
    }

    #endregion

    #region таблица

    protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        string str;
        double val;
        int i;
        if (e.Row.RowType == DataControlRowType.Header)
        {
            // The totals are reset when each header is bound, so footer sums cover only the rows
            // bound after it.
            TIPortal.PageUI.SetGWHeader(0, e, strHeaderArr);
            dValSumArr = new double[] { 0, dRx, dTx, dCashe, dSmtpRx, dSmtpTx, aAccur };
            dbType = ((TrafTimeData)dataObject).dbType;
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            str = (string)DataBinder.Eval(e.Row.DataItem, "interval");
            // Trims the interval prefix: log databases always lose two characters, and others lose
            // one when the value is at most three characters long and two otherwise. For example,
            // "x12" becomes "12".
            str = str.Substring(TIBasicDataObject.IsLogDBType(dbType) ? 2 : (str.Length > 3 ? 2 : 1));
            if (rblGrTime.SelectedIndex == 0)
                str = CommonUtil.ToHourString(str);
            e.Row.Cells[0].Text = str;
            for (i = 1; i < e.Row.Cells.Count; i++)
            {
                if (Double.TryParse(e.Row.Cells[i].Text, out val))
                {
                    // Raw values are summed before scaling, and the footer scales the total once.
                    dValSumArr[i] += val;
                    // Columns 1 to 5 are converted from bytes to megabytes, and column 6 is shown
                    // as is. For example, 2097152 becomes "2.00".
                    if (i < 6)
                        val = val / (1024 * 1024);
                    e.Row.Cells[i].Text = val.ToString("f2");
                }
            }
        }
        else if (e.Row.RowType == DataControlRowType.Footer)
        {
            e.Row.HorizontalAlign = HorizontalAlign.Right;
            e.Row.Font.Bold = true;
            e.Row.Cells[0].Text = Resources.tiportal.Rep_Total + ":";
            for (i = 1; i < e.Row.Cells.Count; i++)
            {
                if (i < 6)
                    dValSumArr[i] = dValSumArr[i] / (1024 * 1024);
                e.Row.Cells[i].Text = dValSumArr[i].ToString("f2");
            }
        }
    }

    protected void gv_Sorting(object sender, GridViewSortEventArgs e)
    {
        // On the first sort of a given expression, the direction is forced to descending and the
        // expression is recorded in ViewState so that later clicks keep the grid's own direction.
        string strSortType = "Sort_" + e.SortExpression;
        if (ViewState[strSortType] == null)
        {
            e.SortDirection = SortDirection.Descending;
            ViewState[strSortType] = "+";
        }
    }
    #endregion
}
