/*
 * Renders a printable history of billing events. Page_Load binds the XML string stored in the
 * session to the grid's data source and splits the session title into two caption parts. As the
 * grid binds, the header row gets localized column titles. Each data row looks up the tariff
 * currency for its GUID, then ProcessRow picks one event kind from the ChangeFlag bits and fills
 * cells with the event text, time, money amounts and admin note. The session keys dataObject and
 * sessionTitle must be set before the page loads, because ToString is called on them directly.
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

public partial class Print_AdminBillingStatisticsPrint : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // The session holds the report as an XML string, and the grid binds to it through
        // XmlDataSource1.
        XmlDataSource1.Data = TIAspNet.Session.Current["dataObject"].ToString();
        TIInpOutCtrl.BillingParams bp = (TIInpOutCtrl.BillingParams)TIAspNet.Session.Current["sessionBillingParams"];
        String strCaption = TIAspNet.Session.Current["sessionTitle"].ToString();

        int n = 0;
        // If the title lacks the marker text, n stays 0, so s is empty and str holds the whole
        // title. Otherwise the title is split at the marker's first occurrence: a title
        // "ABCmarkerDEF" with the marker at index 3 gives s = "ABC" and str = "markerDEF".
        if (strCaption.Contains(Resources.tiportal.Rep_FormedText)) n = strCaption.IndexOf(Resources.tiportal.Rep_FormedText);
        String s = strCaption.Substring(0, n);
        String str = strCaption.Substring(n, strCaption.Length - n);

        String stGrTopLeft = "<div width='100%' class='gridCaption'><table ><tr><td>";
        String stGrBottomRigth = "</td></tr></table></div>";
        // The caption is raw HTML, with the text before the marker and the text from the marker
        // onward placed in two separately styled divs inside one table.
        GridView1.Caption = stGrTopLeft + "<div class='gridCaptionFirstPart'>" + s + "</td><td style='padding-top:2px;'></div><div class='gridCaptionSecondPart'>" + str + "</div>" + stGrBottomRigth;
    }

    /// <summary>
    /// Overwritten for every data row, so after binding it holds the currency of the last row
    /// bound.
    /// </summary>
    private String UserCurr;

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            ProcessHeader(e);
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The row's GUID selects whose tariff the currency is read from.
            String strUrlId = (String)DataBinder.Eval(e.Row.DataItem, @"GUID");

            // Only one attribute is requested, so element 0 of the returned array is the currency.
            // This means one lookup is made per data row.
            UserCurr = TIPortal.ClientUI.GetDBTariffAttr( strUrlId, new string[] { "Currency" })[0];

            ProcessRow(e, UserCurr);
        }

    }

    protected void ProcessHeader(GridViewRowEventArgs e)
    {
        string[] hdrsNames = {  Resources.tiportal.Rep_TimeTitle,
                                Resources.tiportal.Rep_ClientText,
                                Resources.tiportal.Rep_Event,
                                Resources.tiportal.Rep_Balance,
                                Resources.tiportal.Rep_Pay,
                                Resources.tiportal.Rep_TrafCost,
                                Resources.tiportal.Rep_TimeCost,
                                Resources.tiportal.Form_UserTitle,
                                Resources.tiportal.Rep_Comment
                             };
        // There are nine titles, and ProcessRow writes into cells in the range 2 to 10, which is
        // nine cells.
        TIPortal.PageUI.SetGWHeader(2, e, hdrsNames);
    }

    protected void ProcessRow(GridViewRowEventArgs e, String strUserCurr)
    {
        // BlockReason and ChangeFlag are parsed for every row and must be integer text, or
        // Int32.Parse throws and binding stops.
        int nBlockCode = Int32.Parse((String)DataBinder.Eval(e.Row.DataItem, @"BlockReason"));
        int nChangeFlag = Int32.Parse((String)DataBinder.Eval(e.Row.DataItem, @"ChangeFlag"));

        Image img = new Image();
        img.ImageUrl = @"~/Images/bill_ev.gif";

        Label labEvent = new Label();
        labEvent.Font.Bold = true;

        // Only one flag decides the event, chosen by the fixed priority order below rather than by
        // bit value. For example, ChangeFlag 0x24 (0x20 | 0x4) yields x = 0x20, because 0x20 is
        // tested before 0x4. If none of the tested bits is set, x keeps the raw value, and a value
        // matching no case leaves the event label empty.
        int x = nChangeFlag;

        if ((nChangeFlag & 0x400) == 0x400)
            x = 0x400;
        else if ((nChangeFlag & 0x200) == 0x200)
            x = 0x200;
        else if ((nChangeFlag & 0x100) == 0x100)
            x = 0x100;
        else if ((nChangeFlag & 0x80) == 0x80)
            x = 0x80;
        else if ((nChangeFlag & 0x40) == 0x40)
            x = 0x40;
        else if ((nChangeFlag & 0x1) == 0x1)
            x = 0x1;
        else if ((nChangeFlag & 0x2) == 0x2)
            x = 0x2;
        else if ((nChangeFlag & 0x20) == 0x20)
            x = 0x20;
        else if ((nChangeFlag & 0x4) == 0x4)
            x = 0x4;
        else if ((nChangeFlag & 0x8) == 0x8)
            x = 0x8;
        else if ((nChangeFlag & 0x10) == 0x10)
            x = 0x10;

        switch (x)
        {
            case 0x001:
                labEvent.Text = Resources.tiportal.Rep_EventTypeInfo1;
                break;

            case 0x002:
                labEvent.Text = Resources.tiportal.Rep_EventTypeInfo2;
                break;

            case 0x004:
                {
                    img.ToolTip = Resources.tiportal.Rep_EventTypeInfo3;

                    // BillState is read only for this event kind. Values other than 0, 1 or 2
                    // leave the label text empty.
                    int nBillState = Int32.Parse((String)DataBinder.Eval(e.Row.DataItem, @"BillState"));
                    switch (nBillState)
                    {
                        case 0:
                            labEvent.Text = Resources.tiportal.Rep_BillStateInfo0;
                            break;

                        case 1:
                            labEvent.Text = Resources.tiportal.Rep_BillStateInfo1;
                            break;

                        case 2:
                            labEvent.Text = Resources.tiportal.Rep_BillStateInfo2;
                            break;
                    }

                    break;
                }

            case 0x008:
                labEvent.Text = Resources.tiportal.Rep_EventTypeInfo4;
                break;

            case 0x010:
                {
                    img.ToolTip = Resources.tiportal.Rep_EventTypeInfo5;

                    // Block codes outside 0 to 10 leave the label text empty.
                    switch (nBlockCode)
                    {
                        case 0:
                            labEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo0;
                            break;

                        case 1:
                            labEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo1;
                            break;

                        case 2:
                            labEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo2;
                            break;

                        case 3:
                            labEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo3;
                            break;

                        case 4:
                            labEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo4;
                            break;

                        case 5:
                            labEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo5;
                            break;

                        case 6:
                            labEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo6;
                            break;

                        case 7:
                            labEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo7;
                            break;

                        case 8:
                            labEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo8;
                            break;

                        case 9:
                            labEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo9;
                            break;

                        case 10:
                            labEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo10;
                            break;
                    }

                    break;
                }

            case 0x020:
                {
                    double fCash = 0.0;
                    // On a missing or malformed AddCash value, TryParse sets fCash to 0, so the
                    // row shows a zero amount instead of failing.
                    Double.TryParse((String)DataBinder.Eval(e.Row.DataItem, @"AddCash"), out fCash);
                    labEvent.Text = Resources.tiportal.Rep_EventTypeInfo6;
                    // The result looks like "<event text>: <amount> <currency>", with the amount
                    // formatted by the localized currency format string.
                    labEvent.Text = labEvent.Text + ": " + fCash.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;
                    break;
                }

            case 0x040:
                labEvent.Text = Resources.tiportal.Rep_EventTypeInfo7;
                break;

            case 0x080:
                {
                    labEvent.Text = Resources.tiportal.Rep_EventTypeInfo8;

                    try
                    {
                        // A parse failure is swallowed, so a missing or malformed Date1 just omits
                        // this line. Dates whose year is 1899 or earlier are not shown.
                        DateTime dtStart = DateTime.Parse((String)DataBinder.Eval(e.Row.DataItem, @"Date1"));
                        if (dtStart.Year > 1899)
                            labEvent.Text = labEvent.Text + @"<font size='-2' color='navy'><br/>От - " + dtStart.ToLocalTime().ToShortDateString() + @"</font>";
                    }
                    catch { }

                    try
                    {
                        // Date2 is handled the same way, and its line is appended after the Date1
                        // line.
                        DateTime dtStart = DateTime.Parse((String)DataBinder.Eval(e.Row.DataItem, @"Date2"));
                        if (dtStart.Year > 1899)
                            labEvent.Text = labEvent.Text + @"<font size='-2' color='navy'><br/>До - " + dtStart.ToLocalTime().ToShortDateString() + @"</font>";
                    }
                    catch { }

                    break;
                }

            case 0x200:
                labEvent.Text = Resources.tiportal.Rep_EventTypeInfo11;
                break;

            case 0x400:
                labEvent.Text = Resources.tiportal.Rep_EventTypeInfo10;
                break;
        }

        Label labTime = new Label();

        // Time must parse as a date, otherwise DateTime.Parse throws. CommonUtil turns it into the
        // local display string.
        labTime.Text = TIPortal.CommonUtil.GetLocalDateTimeString(DateTime.Parse((String)DataBinder.Eval(e.Row.DataItem, @"Time")));

        // Cell 2 holds the time and cell 4 the event label. Nothing is written into cell 3 here.
        e.Row.Cells[2].Controls.Add(labTime);
        e.Row.Cells[4].Controls.Add(labEvent);

        Label labBalance = new Label();
        Label labPay = new Label();
        Label labTraffic = new Label();
        Label labTime2 = new Label();

        // These money columns use double.Parse, which throws on malformed text, unlike AddCash
        // above.
        double fBillBalance = double.Parse((String)DataBinder.Eval(e.Row.DataItem, @"Balance"));
        labBalance.Text = fBillBalance.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;

        double fBillCash = double.Parse((String)DataBinder.Eval(e.Row.DataItem, @"Cash"));
        labPay.Text = fBillCash.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;

        double fBillMoneyTraffic = double.Parse((String)DataBinder.Eval(e.Row.DataItem, @"MoneyTraffic"));
        labTraffic.Text = fBillMoneyTraffic.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;

        double fBillMoneyTime = double.Parse((String)DataBinder.Eval(e.Row.DataItem, @"MoneyTime"));
        // The time-cost cell is filled only for a positive amount, so a zero or negative cost
        // leaves cell 8 blank.
        if (fBillMoneyTime > 0.0)
        {
            labTime2.Text = fBillMoneyTime.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;
            e.Row.Cells[8].Controls.Add(labTime2);
        }

        e.Row.Cells[5].Controls.Add(labBalance);
        e.Row.Cells[6].Controls.Add(labPay);
        e.Row.Cells[7].Controls.Add(labTraffic);

        Label labComment = new Label();

        String strAdminNote = (String)DataBinder.Eval(e.Row.DataItem, @"AdminNote");
        // A leading "!" is stripped before display: "!paid" is shown as "paid".
        bool bDelete = strAdminNote.StartsWith(@"!");
        // HtmlEncode makes the note display as literal text, even though the Label renders its
        // Text as HTML.
        labComment.Text = HttpUtility.HtmlEncode(bDelete ? strAdminNote.Substring(1) : strAdminNote);

        e.Row.Cells[10].Controls.Add(labComment);
    }
}
