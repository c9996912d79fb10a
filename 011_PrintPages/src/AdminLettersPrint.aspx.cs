/*
 * Renders a printable log of mail letters. Page_Load binds the session's XML string to the grid
 * and splits the session title into two caption parts at the formed-text marker. During binding,
 * the header row receives eight column titles. Each data row has its time, client IP, delivery
 * state and antivirus state rewritten from raw column values, and two helper methods turn the
 * state codes into fixed English text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;


using TIAspNet;
using TIPortal;

using Resources;
using DebugUtils;

public partial class Print_AdminLettersPrint : System.Web.UI.Page
{
    /// <summary>
    /// Values correspond to the integer codes in the StatusLetter column, which are cast to this
    /// type after parsing.
    /// </summary>
    public enum LettersState
    {
        lsReset = 0,
        lsFiltered = 1,
        lsSended = 2
    };

    /// <summary>
    /// Values correspond to the integer codes in the AvState column.
    /// </summary>
    public enum AVLettersState
    {
        asNone = 0,
        asVirusFind = 1
    };

    protected void Page_Load(object sender, EventArgs e)
    {
        XmlDataSource1.Data = TIAspNet.Session.Current["dataObject"].ToString();

        String strCaption = TIAspNet.Session.Current["sessionTitle"].ToString();
        int n = 0;
        // If the marker is absent, n stays 0, so the first caption part is empty and the second
        // holds the whole title.
        if (strCaption.Contains(Resources.tiportal.Rep_FormedText)) n = strCaption.IndexOf(Resources.tiportal.Rep_FormedText);
        String s = strCaption.Substring(0, n);
        String str = strCaption.Substring(n, strCaption.Length - n);
        
        String stGrTopLeft = "<div width='100%' class='gridCaption'><table><tr><td>";
        String stGrBottomRigth = "</td></tr></table></div>";
        GridView1.Caption = stGrTopLeft + "<div class='gridCaptionFirstPart'>" + s + "</td><td style='padding-top:2px;'></div><div class='gridCaptionSecondPart'>" + str + "</div>" + stGrBottomRigth;
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            string[] hdrsNames = { Resources.tiportal.Rep_TimeTitle,
                                   "IP",
                                   Resources.tiportal.Rep_Sender,
                                   Resources.tiportal.Rep_Receiver,
                                   Resources.tiportal.Rep_Subject,
                                   Resources.tiportal.Rep_TagText,
                                   Resources.tiportal.MasterMenu_AdminAntiVirus,
                                   Resources.tiportal.Rep_SizeText
                                 };
            TIPortal.PageUI.SetGWHeader(0, e, hdrsNames);
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            String strDate = (String)DataBinder.Eval(e.Row.DataItem, "Time");
            DateTime dtStart = DateTime.Parse(strDate);
            dtStart = dtStart.ToLocalTime();
            // The time is converted to local time and wrapped in nobr so that date and time stay
            // on one line.
            e.Row.Cells[0].Text = "<nobr>" + dtStart.ToShortDateString() + @" " + dtStart.ToShortTimeString() + "</nobr>";

            // ClientIP is parsed as a signed int and then cast to UInt32, so negative text such as
            // "-1" becomes 4294967295 before conversion. The cell is only replaced when the
            // converted string is non-empty.
            String clientIP = TIDataObjects.DataConverter.IPAddrToStr((UInt32)Int32.Parse((String)DataBinder.Eval(e.Row.DataItem, @"ClientIP")));
            if (clientIP.Length > 0) e.Row.Cells[1].Text = clientIP;

            // The cast succeeds even for codes outside the enum, and such codes come back as an
            // empty string.
            String stLettersState = LetterStateToStr((LettersState)Int32.Parse((String)DataBinder.Eval(e.Row.DataItem, @"StatusLetter")), e);
            e.Row.Cells[5].Text = stLettersState;

            String stAVState = AVStateToStr((AVLettersState)Int32.Parse((String)DataBinder.Eval(e.Row.DataItem, @"AvState")), e);
            e.Row.Cells[6].Text = stAVState;

        }
    }

    protected String LetterStateToStr(LettersState letterState, GridViewRowEventArgs e)
    {
        String strState = "";
        // Any state without a case returns the empty string set above.
        switch ( letterState )
        {
            case LettersState.lsReset: 
                strState = "Close connection";
                break;
            case LettersState.lsFiltered:
                strState = "Filtered";
                break;
            case LettersState.lsSended:
                strState = "Sended";
                break;
        }
        return strState;
    }

    protected String AVStateToStr(AVLettersState avLetterState, GridViewRowEventArgs e)
    {
        String strState = "";
        switch (avLetterState)
        {
            case AVLettersState.asNone:
                // A clean letter produces a line break instead of a label.
                strState = "<br/>";
                break;
            case AVLettersState.asVirusFind:
                strState = "Virus";
                break;
        }
        return strState;
    }

}
