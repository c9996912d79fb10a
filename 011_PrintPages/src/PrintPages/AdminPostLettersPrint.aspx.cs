/*
 * Renders a print view of a message list whose XML data and title come from the session. Page_Load
 * feeds the XML to the data source and splits the title into two styled caption parts. As the grid
 * binds, GridView1_RowDataBound puts localized titles in the header row and reformats each data
 * row's time and subject.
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
using Resources;
using TIAspNet;

public partial class Print_AdminPostLettersPrint : System.Web.UI.Page
{
protected void Page_Load(object sender, EventArgs e)
{
        XmlDataSource1.Data = TIAspNet.Session.Current["dataObject"].ToString();
		string strCaption = TIAspNet.Session.Current["sessionTitle"].ToString();
		int	intDelimPos = 0;
		// The title is split at the first occurrence of the formed-text marker. If the marker is
		// at index 12, characters 0–11 form the first part and the marker onward forms the second.
		// If the marker is absent, the position stays 0, so the first part is empty and the second
		// holds the whole title.
		if( strCaption.Contains(Resources.tiportal.Rep_FormedText) ) {
			intDelimPos = strCaption.IndexOf(Resources.tiportal.Rep_FormedText);
		}
		string strCaptionFirstPart = strCaption.Substring(0, intDelimPos);
		string strCaptionSecondPart = strCaption.Substring(intDelimPos, strCaption.Length - intDelimPos);
		string strFirstPartRepLabel = "<div width='100%' class='gridCaption'><table><tr><td>";
		string strSecondPartRepLabel = "</td></tr></table></div>"; 
		GridView1.Caption = strFirstPartRepLabel + "<div class='gridCaptionFirstPart'>" + strCaptionFirstPart + 
			"</td><td style='padding-top:2px;'></div><div class='gridCaptionSecondPart'>" + strCaptionSecondPart + "</div>" + strSecondPartRepLabel;
	}

protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
{
        if (e.Row.RowType == DataControlRowType.Header)
        {
            string[] strHeaderArr = 
            {
                Resources.tiportal.Rep_TimeTitle,
                Resources.tiportal.Rep_SizeText,
                Resources.tiportal.Rep_Sender,
                Resources.tiportal.Rep_Receiver,
                Resources.tiportal.Rep_Subject
            };
            TIPortal.PageUI.SetGWHeader(0, e, strHeaderArr);
            return;
        }

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string strTime = (string)DataBinder.Eval(e.Row.DataItem, "Time");
            // The stored time string is parsed and converted to the server's local time. It is
            // then shown as short date plus short time, inside nobr so the cell does not wrap.
            DateTime dt = DateTime.Parse(strTime);
            dt = dt.ToLocalTime();
            strTime = dt.ToShortDateString() + " " + dt.ToShortTimeString();
            e.Row.Cells[0].Text = string.Format("<nobr>{0}</nobr>", strTime);

            string strVal = (string)DataBinder.Eval(e.Row.DataItem, "Subject");
            // A subject over 40 characters keeps its full text in the tooltip and is cut to 38
            // characters plus "..", so a 55-character subject shows as 40 characters. An empty
            // subject shows "-", and the result is HTML-encoded before it goes into the cell.
            if (strVal.Length > 40)
            {
                e.Row.Cells[4].ToolTip = strVal;
                strVal = strVal.Substring(0, 38) + "..";
            }
            else if (strVal.Length == 0)
            {
                strVal = "-";
            }
            e.Row.Cells[4].Text = HttpUtility.HtmlEncode(strVal);
        }
    }
}
