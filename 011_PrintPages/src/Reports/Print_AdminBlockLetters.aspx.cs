/*
 * Renders a printable grid of blocked mail records. Page_Load binds an XML string kept in the
 * session to XmlDataSource1 and builds a two-part caption from the session title. It then fills a
 * lookup of block reasons from the server configuration. As GridView1 binds,
 * GridView1_RowDataBound replaces the header texts and rewrites each data row: it formats the time
 * and IP, shortens the subject, names the check state through GetState and swaps the reason id for
 * its caption from that lookup. The lookup is only filled in Page_Load, so it has to run before
 * rows are bound.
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
using System.Xml;
using System.IO;
using TrafInsp;


///////////////////////////////////////////////////////////////////////////////

public partial class Print_AdminBlockLettersPrint : System.Web.UI.Page
{
    /// <summary>
    /// Service handle for the current identity; FillSmtpStringReasonArray uses it to fetch the
    /// server configuration.
    /// </summary>
    private ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    /// <summary>
    /// Reason captions as text with reason ids as values, rebuilt on every request and read while
    /// rows bind to translate the Reason field.
    /// </summary>
    private ListItemCollection listSMTPBlockReason;

    protected void Page_Load(object sender, EventArgs e)
    {
        // устанавливаем данные - одна строка ХМЛ-документа
        XmlDataSource1.Data = TIAspNet.Session.Current["dataObject"].ToString();
        // The title is split where the localized Rep_FormedText begins: the text before it goes to
        // the first caption block and the rest to the second. For example, if that text starts at
        // index 9, the first part is the first 9 characters. When it is absent, i is 0, the first
        // part is empty and the whole title lands in the second part.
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

        // Must run here so listSMTPBlockReason exists before GridView1_RowDataBound looks up
        // reasons.
        FillSmtpStringReasonArray();

    }

    /// <summary>
    /// Maps an SMTP check state to its member name without the ps prefix; any value outside the
    /// listed cases yields an empty string.
    /// </summary>
    protected string GetState(TSMTPCheckState TISMTPCheckState)
    {
        string strReturn = "";
        switch (TISMTPCheckState)
        {
            case TSMTPCheckState.psConnect:
                strReturn = "Connect";
                break;
            case TSMTPCheckState.psHelo:
                strReturn = "Helo";
                break;
            case TSMTPCheckState.psMailFrom:
                strReturn = "MailFrom";
                break;
            case TSMTPCheckState.psRcptTo:
                strReturn = "RcptTo";
                break;
            case TSMTPCheckState.psHeaders:
                strReturn = "Headers";
                break;
            case TSMTPCheckState.psDataComplete:
                strReturn = "DataComplete";
                break;
            case TSMTPCheckState.psMAX:
                strReturn = "MAX";
                break;
        }
        return strReturn;
    }//GetState

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            // Ten header texts in column order, handed to SetGWHeader with 0 as its first
            // argument.
            string[] strHeaderArr = { Resources.tiportal.Rep_TimeTitle,
                                        "IP",
                                        Resources.tiportal.Rep_SizeText,
                                        Resources.tiportal.Rep_Sender,
                                        Resources.tiportal.Rep_Receiver,
                                        Resources.tiportal.Rep_Subject,
                                        Resources.tiportal.Rep_Event,
                                        Resources.tiportal.Rep_RuleText,
                                        Resources.tiportal.Rep_ReasonText,
                                        Resources.tiportal.MasterMenu_Root};
            TIPortal.PageUI.SetGWHeader(0, e, strHeaderArr);
            return;
        }

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string timeStr = (string)DataBinder.Eval(e.Row.DataItem, "Time");
            // The time text from the XML is parsed and converted to local time, then shown as
            // short date plus short time inside nobr so the cell does not wrap.
            DateTime Time = DateTime.Parse(timeStr);
            Time = Time.ToLocalTime();
            e.Row.Cells[0].Text = string.Format("<nobr>{0}</nobr>", Time.ToShortDateString() + " " + Time.ToShortTimeString());
            // ClientIP is stored as signed decimal text; parsing it as int and casting to uint
            // keeps the bits, so -1 becomes 4294967295 before IPAddrToStr formats it. An empty
            // result leaves the bound cell text.
            string strIP = DataConverter.IPAddrToStr((uint)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "ClientIP")));
            if (strIP.Length > 0)
            {
                e.Row.Cells[1].Text = strIP;
            }
            string strSubject = (string)DataBinder.Eval(e.Row.DataItem, "Subject");
            // Subjects over 40 characters are cut to 38 plus '..', so a 60-character subject shows
            // 40 characters, and the full text goes to the tooltip. An empty subject shows '-'.
            // Either way the text is HTML-encoded before display.
            if (strSubject.Length > 40)
            {
                e.Row.Cells[5].ToolTip = strSubject;
                strSubject = strSubject.Substring(0, 38) + "..";
            }
            else if (strSubject.Length == 0)
            {
                strSubject = "-";
                e.Row.Cells[5].ToolTip = strSubject;
            }
            e.Row.Cells[5].Text = HttpUtility.HtmlEncode(strSubject);
            // State is integer text in the XML, cast to TSMTPCheckState and named by GetState.
            string strstate = GetState((TSMTPCheckState)(int.Parse((string)DataBinder.Eval(e.Row.DataItem, "State"))));
            e.Row.Cells[6].Text = strstate;
            // The reason id is matched by value; with no match, column 8 keeps its bound text.
            ListItem li = listSMTPBlockReason.FindByValue((string)DataBinder.Eval(e.Row.DataItem, "Reason"));
            if (li != null)
            {
                e.Row.Cells[8].Text = li.Text;
            }
        }//DataRow
    }//GridView1_RowDataBound

    protected void FillSmtpStringReasonArray()
    {
        // Fetches the settings-kind configuration as an XML string and reads every node. Each node
        // named SMTPServBlock adds one item with its Caption attribute as text and its Id
        // attribute as value.
        string strReturn = (string)Serv.APIGetServerConfig(
            ConfigRequestType.APIGetServerConfig_SettingsKind, 0, 0);

        XmlTextReader reader = new XmlTextReader(new StringReader(strReturn));
        // With no resolver, the reader does not fetch external DTDs or entities.
        reader.XmlResolver = null;
        // A new collection per call, so calling again does not add duplicate entries.
        listSMTPBlockReason = new ListItemCollection();
        while (reader.Read())
        {
                if (reader.Name == "SMTPServBlock")
                {
                    listSMTPBlockReason.Add(new ListItem(
                        reader.GetAttribute("Caption"),
                        reader.GetAttribute("Id")));
                }
        }
    }//FillSmtpStringReasonArray

}//Print_AdminBlockLettersPrint
