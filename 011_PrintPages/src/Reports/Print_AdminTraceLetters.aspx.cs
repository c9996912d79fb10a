/*
 * Renders a printable grid of mail trace records. Page_Load binds the session XML string to
 * XmlDataSource1 and builds a two-part caption from the session title. GridView1_RowDataBound
 * replaces the header texts and rewrites each data row. Each row gets a local time, a dotted IP,
 * and shortened, HTML-encoded sender, receiver and rule texts with their full values in tooltips.
 * The action column gets a name from GetAction. No state is kept between the methods beyond the
 * bound data.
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
using TIAspNet;
using TIDataObjects;
using TIExceptions;
using TIPortal;
using com.ixvitra.UI;
using TrafInsp;


///////////////////////////////////////////////////////////////////////////////

public partial class Print_AdminTraceLettersPrint : System.Web.UI.Page
{

    protected void Page_Load(object sender, EventArgs e)
    {
        // устанавливаем данные - одна строка ХМЛ-документа
        XmlDataSource1.Data = TIAspNet.Session.Current["dataObject"].ToString();
        // The title is split at the start of the localized Rep_FormedText. Text before it fills
        // the first caption block and the remainder the second. If the text is absent, i stays 0
        // and the whole title goes to the second block.
        string strTitle = TIAspNet.Session.Current["sessionTitle"].ToString();
        int i;
        if (strTitle.Contains(Resources.tiportal.Rep_FormedText))
        {
            i = strTitle.IndexOf(Resources.tiportal.Rep_FormedText);
        }
        else
        {
            i = 0;
        }
        string strFirstPart = strTitle.Substring(0, i);
        string strSecondPart = strTitle.Substring(i, strTitle.Length - i);
        string strCaptionHeaderDivBeginning = "<div width='100%' class='gridCaption'><table ><tr><td>";
        string strCaptionHeaderDivEnding = "</td></tr></table></div>";

        GridView1.Caption = strCaptionHeaderDivBeginning
            + "<div class='gridCaptionFirstPart'>"
            + strFirstPart
            + "</td><td style='padding-top:2px;'></div><div class='gridCaptionSecondPart'>"
            + strSecondPart
            + "</div>" + strCaptionHeaderDivEnding;

    }

    /// <summary>
    /// Maps an SMTP check action to its member name without the ca prefix; unlisted values give an
    /// empty string.
    /// </summary>
    private string GetAction(TrafInsp.TSMTPCheckAction TISMTPCheckAction)
    {
        string strReturn = "";
        switch (TISMTPCheckAction)
        {
            case TSMTPCheckAction.caNone:
                strReturn = "None";
                break;
            case TSMTPCheckAction.caBlock:
                strReturn = "Block";
                break;
            case TSMTPCheckAction.caAccept:
                strReturn = "Accept";
                break;
            case TSMTPCheckAction.caSkipNext:
                strReturn = "SkipNext";
                break;
            case TSMTPCheckAction.caMAX:
                strReturn = "MAX";
                break;
        }
        return strReturn;
    }//GetAction

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            // Ten header texts in column order, handed to SetGWHeader with 0 as its first
            // argument; the fourth is a fixed literal rather than a resource.
            string[] strHeaderArr = { Resources.tiportal.Rep_TimeTitle,
                                        "IP",
                                        Resources.tiportal.Rep_Sender,
                                        "Отклик SMTP",
                                        Resources.tiportal.AdminMonitor_HeaderRxBytes, 
                                        Resources.tiportal.AdminMonitor_HeaderTxBytes, 
                                        Resources.tiportal.Rep_RuleText,
                                        Resources.tiportal.Rep_ActionText,
                                        Resources.tiportal.Rep_WeightText,
                                        Resources.tiportal.Rep_Tag1Text};
            TIPortal.PageUI.SetGWHeader(0, e, strHeaderArr);
            return;
        }

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string timeStr = (string)DataBinder.Eval(e.Row.DataItem, "Time");
            // The time text is parsed, converted to local time and shown as short date and time
            // inside nobr so the cell stays on one line.
            DateTime Time = DateTime.Parse(timeStr);
            Time = Time.ToLocalTime();
            e.Row.Cells[0].Text = string.Format("<nobr>{0}</nobr>", Time.ToShortDateString() + " " + Time.ToShortTimeString());
            // ClientIP is signed decimal text; the int-to-uint cast keeps its bits, for example -1
            // becomes 4294967295, before IPAddrToStr formats it. An empty result leaves the bound
            // text.
            string strIP = DataConverter.IPAddrToStr((uint)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "ClientIP")));
            if (strIP.Length > 0)
            {
                e.Row.Cells[1].Text = strIP;
            }
            // Column 2 shows the SMTPRecv field. Values over 40 characters are cut to 38 plus
            // '..', so a 50-character value shows 40 characters, and the full value becomes the
            // tooltip. Shorter values pass through unchanged apart from HTML encoding.
            string strSender = (string)DataBinder.Eval(e.Row.DataItem, "SMTPRecv");
            if (strSender.Length > 40)
            {
                e.Row.Cells[2].ToolTip = strSender;
                strSender = strSender.Substring(0, 38) + "..";
            }
            e.Row.Cells[2].Text = HttpUtility.HtmlEncode(strSender);
            // Column 3 shows the SMTPSend field, with the same 40-character cut and tooltip.
            string strReceiver = (string)DataBinder.Eval(e.Row.DataItem, "SMTPSend");
            if (strReceiver.Length > 40)
            {
                e.Row.Cells[3].ToolTip = strReceiver;
                strReceiver = strReceiver.Substring(0, 38) + "..";
            }
            e.Row.Cells[3].Text = HttpUtility.HtmlEncode(strReceiver);
            // The rule text in column 6 follows the same 40-character cut, tooltip and encoding.
            string strRule = (string)DataBinder.Eval(e.Row.DataItem, "Rule");
            if (strRule.Length > 40)
            {
                e.Row.Cells[6].ToolTip = strRule;
                strRule = strRule.Substring(0, 38) + "..";
            }
            e.Row.Cells[6].Text = HttpUtility.HtmlEncode(strRule);
            // Action is integer text, cast to TSMTPCheckAction and named by GetAction.
            e.Row.Cells[7].Text = GetAction((TSMTPCheckAction)(int.Parse((string)DataBinder.Eval(e.Row.DataItem, "Action"))));
        }
    }//GridView1_RowDataBound

}//Print_AdminTraceLettersPrint
