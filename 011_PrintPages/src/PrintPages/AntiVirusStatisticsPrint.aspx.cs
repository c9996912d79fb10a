/*
 * Renders a print view of antivirus statistics from session XML, captioned from the session title
 * split at the formed-text marker. On binding, the header row gets nine localized titles. Each
 * data row is rewritten: the time is localized, the client name encoded, and numeric engine,
 * service, type, subtype and action codes turned into display text through AVUtil. Long virus
 * names and sources are cut down, with the full value kept in the tooltip.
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
using TrafInsp;

public partial class Print_AntiVirusStatisticsPrint : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        XmlDataSource1.Data = TIAspNet.Session.Current["dataObject"].ToString();
        string strCaption = TIAspNet.Session.Current["sessionTitle"].ToString();
        int intDelimPos = 0;
        // Without the marker the position stays 0, so the first caption part is empty and the
        // second holds the whole title.
        if (strCaption.Contains(Resources.tiportal.Rep_FormedText))
        {
            intDelimPos = strCaption.IndexOf(Resources.tiportal.Rep_FormedText);
        }
        string strCaptionFirstPart = strCaption.Substring(0, intDelimPos);
        string strCaptionSecondPart = strCaption.Substring(intDelimPos, strCaption.Length - intDelimPos);
        string strFirstPartRepLabel = "<div width='100%' class='gridCaption'><table ><tr><td>";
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
                Resources.tiportal.AdminAddCash_ClientTitle,
                Resources.tiportal.Rep_EngineText,
                Resources.tiportal.Rep_ServiceText,
                Resources.tiportal.Form_RepTypeTitle,
                Resources.tiportal.Form_ViewText,
                Resources.tiportal.AdminMonitor_HeaderName,
                Resources.tiportal.Rep_ActionText,
                Resources.tiportal.Rep_SrcText
                
            };
            TIPortal.PageUI.SetGWHeader(0, e, strHeaderArr);
            return;
        }

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Change the time format
            string strTime = (string)DataBinder.Eval(e.Row.DataItem, "Time");
            // The parsed time is converted to local time and printed as short date and short time
            // without wrapping.
            DateTime dt = DateTime.Parse(strTime);
            dt = dt.ToLocalTime();
            strTime = dt.ToShortDateString() + " " + dt.ToShortTimeString();
            e.Row.Cells[0].Text = string.Format("<nobr>{0}</nobr>", strTime);

            string strVal;
            strVal = (string)DataBinder.Eval(e.Row.DataItem, "DisplayName");
            // The client display name is HTML-encoded before it is written to cell 1.
            e.Row.Cells[1].Text = HttpUtility.HtmlEncode(strVal);

            // Engine, service, virus type and subtype codes are stored as text. Each is parsed as
            // Int32, cast to its enum and converted to a display string. A non-numeric value makes
            // Int32.Parse throw, which stops the binding.
            e.Row.Cells[2].Text = TIPortal.AVUtil.AVEngineTypeAsString((TIPortal.AVUtil.TAVEngineType)Int32.Parse((string)DataBinder.Eval(e.Row.DataItem, "Engine")));


            e.Row.Cells[3].Text = TIPortal.AVUtil.AVServiceTypeAsString((TAVServiceType)Int32.Parse((string)DataBinder.Eval(e.Row.DataItem, "Service")));

            e.Row.Cells[4].Text = TIPortal.AVUtil.VirTypeAsString((TIPortal.AVUtil.TAVVirType)Int32.Parse((string)DataBinder.Eval(e.Row.DataItem, "VirType")));


            e.Row.Cells[5].Text = TIPortal.AVUtil.VirSubTypeAsString((TIPortal.AVUtil.TAVVirSubType)Int32.Parse((string)DataBinder.Eval(e.Row.DataItem, "VirSubType")));


            // A virus name over 40 characters is cut to 38 plus "..", so a 50-character name
            // prints as 40 characters with the full name in the tooltip.
            strVal = (string)DataBinder.Eval(e.Row.DataItem, "VirName");
            if (strVal.Length > 40)
            {
                e.Row.Cells[6].ToolTip = strVal;
                strVal = strVal.Substring(0, 38) + "..";
            }
            e.Row.Cells[6].Text = HttpUtility.HtmlEncode(strVal);


            // The action code follows the same parse, cast and convert path as the other codes.
            e.Row.Cells[7].Text = TIPortal.AVUtil.VirPerformActionAsString((TIPortal.AVUtil.TAVPerformAction)Int32.Parse((string)DataBinder.Eval(e.Row.DataItem, "Action")));

            // The source follows the same 40/38 rule as the virus name. An empty source is left
            // empty rather than replaced.
            strVal = (string)DataBinder.Eval(e.Row.DataItem, "Src");
            if (strVal.Length > 40)
            {
                e.Row.Cells[8].ToolTip = strVal;
                strVal = strVal.Substring(0, 38) + "..";
            }
            e.Row.Cells[8].Text = HttpUtility.HtmlEncode(strVal);
        }
    }
}
