/*
 * Renders printable traffic statistics grouped by hour or by day, followed by a totals row.
 * Page_Load binds the session's XML string, builds the caption, and copies the grouping choice and
 * database type from the stored parameters into fields. Binding must begin with the header row,
 * because that is where dValSumArr is created. Each data row then adds its raw values into that
 * array before showing them scaled, and the footer prints the scaled sums.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using TIAspNet;
using TIPortal;

using Resources;
using DebugUtils;


using TrafInsp;

public partial class Print_UserTrafficPrint : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        XmlDataSource1.Data = TIAspNet.Session.Current["dataObject"].ToString();

        String strCaption = TIAspNet.Session.Current["sessionTitle"].ToString();
        int n = 0;
        if (strCaption.Contains(Resources.tiportal.Rep_FormedText)) n = strCaption.IndexOf(Resources.tiportal.Rep_FormedText);
        String s = strCaption.Substring(0, n);
        String str = strCaption.Substring(n, strCaption.Length - n);

        String stGrTopLeft = "<div width='100%' class='gridCaption'><table><tr><td>";
        String stGrBottomRigth = "</td></tr></table></div>";
        GridView1.Caption = stGrTopLeft + "<div class='gridCaptionFirstPart'>" + s + "</td><td style='padding-top:2px;'></div><div class='gridCaptionSecondPart'>" + str + "</div>" + stGrBottomRigth;

        // The parameters must be in the session under this key, otherwise the cast result is null
        // and the next line throws.
        _tp = (TimeTrafficStattisticsParams)TIAspNet.Session.Current["sessionTimeTrafficParams"];

        rblGrTime = _tp.rblGrTime;

        dbType = _tp.dbType;
    }

    /// <summary>
    /// Sums are indexed by cell index. Index 0 belongs to the interval column and is never summed.
    /// </summary>
    private double[] dValSumArr;

    /// <summary>
    /// These fields are only set at their declarations, so every sum starts at zero.
    /// </summary>
    private double dRx = 0.0;
    private double dTx = 0.0;
    private double dCashe = 0.0;

    private double dSmtpRx = 0.0;
    private double dSmtpTx = 0.0;
    private double aAccur = 0.0;

    private int rblGrTime = 0;

    private TrafInsp.APIDBType dbType;

    private TimeTrafficStattisticsParams _tp;

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {

            // A grouping value of 0 labels the first column as hours, and any other value labels
            // it as days.
            string[] hdrsNames = { (rblGrTime == 0 ? Resources.tiportal.Rep_HourText : Resources.tiportal.Rep_DayText),
                                   Resources.tiportal.Rep_RxTitle,
                                   Resources.tiportal.Rep_TxTitle,
                                   Resources.tiportal.Rep_CacheReadTitle,
                                   "SMTP " + Resources.tiportal.Rep_RxTitle,
                                   "SMTP " + Resources.tiportal.Rep_TxTitle,
                                   Resources.tiportal.UserDefault_PriceTimeTab3
                                 };
            TIPortal.PageUI.SetGWHeader(0, e, hdrsNames);

            dValSumArr = new double[7] { 0, dRx, dTx, dCashe, dSmtpRx, dSmtpTx, aAccur };
            return;
        }

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            String str = (String)DataBinder.Eval(e.Row.DataItem, "Interval");

            // Leading characters of Interval are dropped: always 2 for MsSQL, otherwise 2 when the
            // text is longer than 3 characters, else 1. For example, a non-MsSQL "1205" shows "05"
            // and "105" shows "05".
            e.Row.Cells[0].Text = str.Substring(dbType == TrafInsp.APIDBType.MsSQLDB ? 2 : str.Length > 3 ? 2 : 1);

           
            double d;
            for (int i = 1; i < e.Row.Cells.Count; i++)
            {
                // Cells that do not parse keep their text and add nothing to the sums. The raw
                // value is summed before scaling.
                if (Double.TryParse(e.Row.Cells[i].Text, out d))
                {
                    dValSumArr[i] += d;
                    // Cells 1 to 5 are divided by 1048576: for example, 3145728 is shown as
                    // "3.00". Cell 6 keeps its value and only gets two decimals.
                    if (i < 6 ) d = d / (1024 * 1024);
                    e.Row.Cells[i].Text = d.ToString("f2");
                }
            }

            return;
        }

        if (e.Row.RowType == DataControlRowType.Footer)
        {
            e.Row.CssClass = "gridFooterSumm";

            e.Row.Cells[0].Text = "<div align='center'>" + Resources.tiportal.Rep_Total + ":</div>";

            for (int i = 1; i < e.Row.Cells.Count; i++)
            {
                // The totals are scaled the same way as the data cells, so they match the sum of
                // the raw values.
                if ( i < 6 ) dValSumArr[i] = dValSumArr[i] / (1024 * 1024);
                e.Row.Cells[i].Text = dValSumArr[i].ToString("f2");
            }
        }
    }

}
