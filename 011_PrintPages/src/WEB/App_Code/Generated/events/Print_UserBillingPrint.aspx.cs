/*
 * Builds a printable billing-event grid for the signed-in user from XML kept in session state.
 * Page_Load loads that XML into the data source and turns the session title into an HTML caption
 * split into two styled parts. As the grid binds, the header row gets icons and column titles and
 * also loads the user's currency into the UserCurr field. Each data row then turns its flag bits
 * into one event icon and text, and writes time, balance and amounts with that currency. The
 * header must bind before any data row, because UserCurr is set only there.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Print_UserBillingPrint : System.Web.UI.Page
{
    //данные пользователя
    private string UserID;
    //валюта данных пользователя
    private string UserCurr;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Upper-cased user GUID, kept so the header handler can look up this user's tariff
        // currency.
        UserID = TrafInsp.TIIdentity.Current.Permissions().TIUserGUID().ToUpper();
        // The grid's XML comes straight from the session as a string; a missing "dataObject" entry
        // makes ToString throw here.
        XmlDataSource1.Data = (TIAspNet.Session.Current["dataObject"]).ToString();

        string gvCaption = ((TIAspNet.Session.Current["sessionTitle"]).ToString());
        // index stays 0 when the marker text is absent, so the first caption part is empty and the
        // whole title goes into the second part.
        int index = 0;
        if (gvCaption.Contains(Resources.tiportal.Rep_FormedText))
        {
            index = gvCaption.IndexOf(Resources.tiportal.Rep_FormedText);
        }
        // Splits at the start of the marker; e.g. "Report A" + marker + " date" gives "Report A"
        // and marker + " date", so the marker begins the second part.
        string gvCaptionFirstPart = gvCaption.Substring(0, index);
        string gvCaptionSecondPart = gvCaption.Substring(index, gvCaption.Length - index);

        string myCaptionStart = "<div width='100%' class='gridCaption'><table ><tr><td>";
        string myCaptionEnd = "</td></tr></table></div>";
        // The caption is raw HTML: a one-row table whose first cell holds the text before the
        // marker and whose second cell holds the rest, each in its own CSS class.
        GridView1.Caption = myCaptionStart + "<div class='gridCaptionFirstPart'>" 
            + gvCaptionFirstPart + "</td><td style='padding-top:2px;'></div><div class='gridCaptionSecondPart'>" 
            + gvCaptionSecondPart + "</div>" + myCaptionEnd;
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // The header row binds before the data rows, so the currency fetched here is ready for
        // every ProcessRow call that follows.
        if (e.Row.RowType == DataControlRowType.Header)
        {
            ProcessHeader(e);
            // Takes the first value returned for the "Currency" attribute; if the header handler
            // never ran, UserCurr stays null and amounts print with only a trailing space.
            UserCurr = TIPortal.ClientUI.GetDBTariffAttr(UserID, new string[] { "Currency" })[0];
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            ProcessRow(e, UserCurr);
        }
    }

    /// <summary>
    /// Puts icons in header cells 0 and 1 and passes the eight titles with a start index of 2,
    /// matching the data cells 2 to 9 that ProcessRow fills; ProcessRow leaves cell 3 (client)
    /// empty.
    /// </summary>
    protected void ProcessHeader(GridViewRowEventArgs e)
    {
        string[] columnNames = { Resources.tiportal.Rep_TimeTitle, Resources.tiportal.Rep_ClientText, Resources.tiportal.Rep_Event, Resources.tiportal.Rep_Balance, Resources.tiportal.Rep_Pay, Resources.tiportal.Rep_TrafCost, Resources.tiportal.Rep_TimeCost, Resources.tiportal.Rep_Comment };

        Image imgEvent = new Image();
        imgEvent.ImageUrl = "~/Images/event.gif";
        e.Row.Cells[0].Controls.Add(imgEvent);

        Image imgUser = new Image();
        imgUser.ImageUrl = "~/Images/user.gif";
        e.Row.Cells[1].Controls.Add(imgUser);

        TIPortal.PageUI.SetGWHeader(2, e, columnNames);
    }

    protected void ProcessRow(GridViewRowEventArgs e, string strUserCurr)
    {
        // Both values must be integer strings; a missing or non-numeric field throws and stops the
        // binding of the grid.
        Int32 blockReason = Int32.Parse((string)DataBinder.Eval(e.Row.DataItem, "BlockReason"));
        Int32 ChangeFlag = Int32.Parse((string)DataBinder.Eval(e.Row.DataItem, "ChangeFlag"));

        Image imgEventType = new Image();
        imgEventType.ImageUrl = "~/Images/bill_ev.gif";
        Label lblEvent = new Label();

        // Starts as the raw flags, so a row with no known bit set (e.g. 0) matches no case,
        // keeping the bill_ev icon and an empty event label.
        int changeFlagType = ChangeFlag;

        // Picks a single bit by fixed priority 10, 9, 8, 7, 6, 0, 1, 5, 2, 3, 4; e.g. ChangeFlag
        // 36 (bits 2 and 5) is shown as a cash event. Bit 8 can be picked but has no case below,
        // so it also gets the default icon and no text.
        if ((ChangeFlag & (1 << 10)) == (1 << 10)) changeFlagType = (1 << 10); //CFlag=1024
        else if ((ChangeFlag & (1 << 9)) == (1 << 9)) changeFlagType = (1 << 9); //CFlag=512
        else if ((ChangeFlag & (1 << 8)) == (1 << 8)) changeFlagType = (1 << 8); //CFlag=256
        else if ((ChangeFlag & (1 << 7)) == (1 << 7)) changeFlagType = (1 << 7); //CFlag=128
        else if ((ChangeFlag & (1 << 6)) == (1 << 6)) changeFlagType = (1 << 6); //CFlag=64
        else if ((ChangeFlag & (1 << 0)) == (1 << 0)) changeFlagType = (1 << 0); //CFlag=1
        else if ((ChangeFlag & (1 << 1)) == (1 << 1)) changeFlagType = (1 << 1); //CFlag=2
        else if ((ChangeFlag & (1 << 5)) == (1 << 5)) changeFlagType = (1 << 5); //CFlag=32
        else if ((ChangeFlag & (1 << 2)) == (1 << 2)) changeFlagType = (1 << 2); //CFlag=4
        else if ((ChangeFlag & (1 << 3)) == (1 << 3)) changeFlagType = (1 << 3); //CFlag=8
        else if ((ChangeFlag & (1 << 4)) == (1 << 4)) changeFlagType = (1 << 4); //CFlag=16

        switch (changeFlagType)
        {
            //#define CF_APP_ACTIVE   0x0000001 //продлить
            case (1 << 0):
                // The stop icon is shown for flag 1 and the play icon for flag 2.
                imgEventType.ToolTip = Resources.tiportal.Rep_EventTypeInfo1;
                imgEventType.ImageUrl = "~/Images/b_stop.gif";
                lblEvent.Text = Resources.tiportal.Rep_EventTypeInfo1;
                break;
            //#define CF_APP_STOP     0x0000002 //остановить
            case (1 << 1):
                imgEventType.ToolTip = Resources.tiportal.Rep_EventTypeInfo2;
                imgEventType.ImageUrl = "~/Images/b_play.gif";
                lblEvent.Text = Resources.tiportal.Rep_EventTypeInfo2;
                break;
            //#define CF_APP_CHANGESTATE    0x0000004 //статус лицевого счета
            case (1 << 2):
                imgEventType.ToolTip = Resources.tiportal.Rep_EventTypeInfo3;
                // BillState is read only for this event type; values other than 0, 1 or 2 leave
                // the image as bill_ev and the label empty.
                Int32 BillState = Int32.Parse((string)DataBinder.Eval(e.Row.DataItem, "BillState"));
                switch (BillState)
                {
                    // BillStateStop 0
                    case 0:
                        imgEventType.ImageUrl = "~/Images/b_stop.gif";
                        lblEvent.Text = Resources.tiportal.Rep_BillStateInfo0; break;
                    //BillStateSleep 1
                    case 1:
                        imgEventType.ImageUrl = "~/Images/b_pause.gif";
                        lblEvent.Text = Resources.tiportal.Rep_BillStateInfo1;
                        break;
                    //BillStateActive 2
                    case 2:
                        imgEventType.ImageUrl = "~/Images/b_play.gif";
                        lblEvent.Text = Resources.tiportal.Rep_BillStateInfo2;
                        break;
                }
                break;
            //#define CF_APP_TARIFF   0x0000008 //сменить тариф
            case (1 << 3):
                imgEventType.ToolTip = Resources.tiportal.Rep_EventTypeInfo4;
                imgEventType.ImageUrl = "~/Images/b_tarif.gif";
                lblEvent.Text = Resources.tiportal.Rep_EventTypeInfo4;
                break;
            //#define CF_APP_BLOCKREASON    0x0000010 //причина блокировки
            case (1 << 4):
                imgEventType.ToolTip = Resources.tiportal.Rep_EventTypeInfo5;
                imgEventType.ImageUrl = "~/Images/bill_ev.gif";
                //причина блокировки счета
                switch (blockReason)
                {
                    //BLOCK_NO_REASON  0  причина не определена
                    case 0:
                        lblEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo0; break;
                    //BLOCK_DEMO 1  исчерпание демо-доступа
                    case 1:
                        lblEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo1; break;
                    //BLOCK_LIMIT_VOL    2  исчерпан лимит по объёму трафика
                    case 2:
                        lblEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo2; break;
                    //BLOCK_LIMIT_TIME   3  исчерпан лимит по времени
                    case 3:
                        lblEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo3; break;
                    //BLOCK_LIMIT_MONEYTRA   4  исчерпан лимит по деньгам трафика
                    case 4:
                        lblEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo4; break;
                    //BLOCK_LIMIT_MONEYTIME  5  исчерпан лимит по деньгам времени
                    case 5:
                        lblEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo5; break;
                    //BLOCK_NEGATIVE_BALANCE 6  отрицательный баланс
                    case 6:
                        lblEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo6; break;
                    //BLOCK_BILL_STOPPED 7      расчетный счет не активен
                    case 7:
                        lblEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo7; break;
                    //BLOCK_PERIOD_EXPIRED 8    истек срок действия тарифа
                    case 8:
                        lblEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo8; break;
                    //BLOCK_CREDIT_LIMIT   9    исчерпан кредитный лимит
                    case 9:
                        lblEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo9; break;
                    //BLOCK_NOPAYED_TIME_TI_TARIFF    10 истек полученный доступ    
                    case 10:
                        lblEvent.Text = Resources.tiportal.UserDefault_BlockReasonInfo10; break;
                }
                break;
            //#define CF_APP_CASH   0x0000020 //внести деньги
            case (1 << 5):
                imgEventType.ToolTip = Resources.tiportal.Rep_EventTypeInfo6;
                imgEventType.ImageUrl = "~/Images/b_cash.gif";
                double pay = 0;
                // On a missing or unparsable amount, TryParse leaves pay at 0, so the row shows a
                // zero payment and does not fail.
                double.TryParse((string)DataBinder.Eval(e.Row.DataItem, "AddCash"), out pay); ;
                // Label text is the event name, the amount in the resource currency format, and
                // the user's currency, e.g. name + ": 100.00 " + currency.
                lblEvent.Text = Resources.tiportal.Rep_EventTypeInfo6 + ": " + pay.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;
                break;
            //#define CF_APP_PAY_METHOD 0x0000040 //изменить метод списания оплаты доступа
            case (1 << 6):
                imgEventType.ToolTip = Resources.tiportal.Rep_EventTypeInfo7;
                imgEventType.ImageUrl = "~/Images/b_credit.gif";
                lblEvent.Text = Resources.tiportal.Rep_EventTypeInfo7;
                break;
            //#define CF_APP_PERIOD 0x0000080 //учетный период
            case (1 << 7):
                imgEventType.ToolTip = Resources.tiportal.Rep_EventTypeInfo8;
                imgEventType.ImageUrl = "~/Images/b_clock.gif";
                lblEvent.Text = Resources.tiportal.Rep_EventTypeInfo8;
                // Each date is parsed on its own and failures are swallowed, so a bad or missing
                // date just drops its line and the event text stays.
                try
                {
                    DateTime date1 = DateTime.Parse((string)DataBinder.Eval(e.Row.DataItem, "Date1"));
                    // Only dates with a year after 1899 are appended.
                    if (date1.Year > 1899)
                    {
                        // The date is converted to local time and appended as HTML markup in a
                        // small navy font on its own line.
                        lblEvent.Text += "<font size='-2' color='navy'><br/>От - " + date1.ToLocalTime().ToShortDateString() + "</font>";
                    }
                }
                catch { }
                try
                {
                    DateTime date2 = DateTime.Parse((string)DataBinder.Eval(e.Row.DataItem, "Date2"));
                    if (date2.Year > 1899)
                    {
                        lblEvent.Text += "<font size='-2' color='navy'><br/>До - " + date2.ToLocalTime().ToShortDateString() + "</font>";
                    }
                }
                catch { }
                break;
            //#define CF_APP_DFLT_TARIF  0x0000200 //данные о принадлежности к учетной записи
            case (1 << 9):
                imgEventType.ToolTip = Resources.tiportal.Rep_EventTypeInfo11;
                imgEventType.ImageUrl = "~/Images/group.gif";
                lblEvent.Text = Resources.tiportal.Rep_EventTypeInfo11;
                break;
            //#define CF_APP_DFLT_TARIF   0x0000400 //тариф по умолчанию
            case (1 << 10):
                imgEventType.ToolTip = Resources.tiportal.Rep_EventTypeInfo10;
                imgEventType.ImageUrl = "~/Images/b_tarif.gif";
                lblEvent.Text = Resources.tiportal.Rep_EventTypeInfo10;
                break;
        }
        // Cell 0 always gets an icon: the one chosen above, or bill_ev when no case set it.
        e.Row.Cells[0].Controls.Add(imgEventType);

        Image imgUserState = new Image();
        // Any nonzero "Active" value counts as active; a non-integer value throws.
        bool activeState = !((int.Parse((string)DataBinder.Eval(e.Row.DataItem, "Active"))) == 0);
        if (!activeState)
        {
            imgUserState.ImageUrl = "~/Images/user_inactive.gif";
        }
        else
        {
            imgUserState.ImageUrl = "~/Images/user_active.gif";
        }
        e.Row.Cells[1].Controls.Add(imgUserState);
        
        Label lblTime = new Label();
        // The event time string is parsed and passed to the shared helper, which formats it for
        // display.
        lblTime.Text = TIPortal.CommonUtil.GetLocalDateTimeString(DateTime.Parse((string)DataBinder.Eval(e.Row.DataItem, "Time")));
        e.Row.Cells[2].Controls.Add(lblTime);

        e.Row.Cells[4].Controls.Add(lblEvent);

        Label lblBalance = new Label();
        // double.Parse uses the current culture, so the XML numbers must match its decimal
        // separator or binding throws.
        double balance = double.Parse((string)DataBinder.Eval(e.Row.DataItem, "Balance"));
        lblBalance.Text = balance.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;
        e.Row.Cells[5].Controls.Add(lblBalance);

        Label lblCash = new Label();
        double cash = double.Parse((string)DataBinder.Eval(e.Row.DataItem, "Cash"));
        lblCash.Text = cash.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;
        e.Row.Cells[6].Controls.Add(lblCash);

        Label lblMoneyTraf = new Label();
        double moneyTraf = double.Parse((string)DataBinder.Eval(e.Row.DataItem, "MoneyTraffic"));
        lblMoneyTraf.Text = moneyTraf.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;
        e.Row.Cells[7].Controls.Add(lblMoneyTraf);

        Label lblMoneyTime = new Label();
        double moneyTime = double.Parse((string)DataBinder.Eval(e.Row.DataItem, "MoneyTime"));
        // Zero or negative time cost leaves cell 8 empty, not showing "0".
        if (moneyTime > 0)
        {
            lblMoneyTime.Text = moneyTime.ToString(Resources.tiportal.CurFormatString) + " " + strUserCurr;
            e.Row.Cells[8].Controls.Add(lblMoneyTime);
        }

        Label lblComment = new Label();
        string comment = (string)DataBinder.Eval(e.Row.DataItem, "AdminNote");
        // Only notes starting with "!" are printed; the marker is stripped and the rest is
        // HTML-encoded, e.g. "!Refund" shows "Refund", while "Refund" shows nothing.
        if (comment.StartsWith("!"))
        {
            lblComment.Text = HttpUtility.HtmlEncode(comment.Substring(1));
            e.Row.Cells[9].Controls.Add(lblComment);
        }
    }
}
