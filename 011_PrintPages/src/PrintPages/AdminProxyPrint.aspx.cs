/*
 * Renders a print view of proxy request records taken from session XML, with a two-part caption
 * built from the session title. On binding, the header row gets 23 titles: localized resources for
 * the first twelve and fixed English names for the rest. Each data row first goes through
 * ProcessRow for its time, zero counters and request URL. Its logon IP cell is then converted, and
 * three long text columns are shortened.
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

public partial class Print_AdminProxyPrint : System.Web.UI.Page
{
protected void Page_Load(object sender, EventArgs e)
{
        XmlDataSource1.Data = TIAspNet.Session.Current["dataObject"].ToString();
		string strCaption = TIAspNet.Session.Current["sessionTitle"].ToString();
		int	intDelimPos = 0;
		// If the formed-text marker is missing, the position stays 0, so the whole title lands in
		// the second caption part.
		if( strCaption.Contains(Resources.tiportal.Rep_FormedText) ) {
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
                Resources.tiportal.Rep_ProxyMethodTitle,
                Resources.tiportal.Rep_ProxyRespStatTitle,
                Resources.tiportal.Rep_RxTitle,
                Resources.tiportal.Rep_TxTitle,                                
                Resources.tiportal.Rep_CacheReadTitle,
                Resources.tiportal.Rep_RequestTitle,
                Resources.tiportal.UserDefault_UserIDLogonIPTitle,
                Resources.tiportal.Rep_CacheStatus,
                Resources.tiportal.Rep_CacheRule,
                Resources.tiportal.Form_RepTypeTitle,


                "ContType",
                "CharSet",
                "ContEncoding",
                "UserAgent",
                "Redirect",
                "Filter",
                "Reffered",
                "SpeedLimitRx",
                "SpeedLimitTx",
                "Route",
                "Forward"

            };
            ProcessHeader(e, strHeaderArr);
            return;
        }

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // ProcessRow runs first, and the rest of the row is handled afterwards. Cell 8 arrives
            // as an integer in the bound text and is replaced by the IP string, so int.Parse
            // throws if that text is not a whole number. The cache rule, user agent and route
            // cells (10, 15 and 21) are then passed to SetShrinkText with 15 and their raw field
            // values.
            ProcessRow(e);

            // set logonIpf
            e.Row.Cells[8].Text = TIPortal.SQLite.GetIpStringFromInt(int.Parse(e.Row.Cells[8].Text));

            // set CacheRule ShrintText
            TIPortal.PageUI.SetShrinkText(e.Row.Cells[10], (string)DataBinder.Eval(e.Row.DataItem, "CacheRule"), 15);

            // set UserAgentShrintText
            TIPortal.PageUI.SetShrinkText(e.Row.Cells[15], (string)DataBinder.Eval(e.Row.DataItem, "UserAgent"), 15);

            // set RouteShrintText
            TIPortal.PageUI.SetShrinkText(e.Row.Cells[21], (string)DataBinder.Eval(e.Row.DataItem, "Route"), 15);
        }
    }

/// <summary>
/// Hands the titles to SetGWHeader with 0 as its first argument, the same value the other proxy and
/// mail print pages use.
/// </summary>
protected void ProcessHeader(GridViewRowEventArgs e, string[] strHeaderArr)
{
        TIPortal.PageUI.SetGWHeader(0, e, strHeaderArr);
    }

/// <summary>
/// Rewrites the time, counter and request cells of one data row from its bound values.
/// </summary>
protected void ProcessRow(GridViewRowEventArgs e)
{
        // The time string is parsed, converted to local time and shown as short date plus short
        // time, wrapped in nobr.
        string strTime = (string)DataBinder.Eval(e.Row.DataItem, "Time");
        DateTime dt = DateTime.Parse(strTime);
        dt = dt.ToLocalTime();
        strTime = dt.ToShortDateString() + " " + dt.ToShortTimeString();
        e.Row.Cells[0].Text = string.Format("<nobr>{0}</nobr>", strTime);

        // The Rx, Tx and cache-read cells (4–6) are blanked when their text is exactly "0", so
        // only non-zero counts print. The test compares the bound cell text, not a parsed number.
        if (e.Row.Cells[4].Text == "0")
            e.Row.Cells[4].Text = "";
        if (e.Row.Cells[5].Text == "0")
            e.Row.Cells[5].Text = "";
        if (e.Row.Cells[6].Text == "0")
            e.Row.Cells[6].Text = "";

        string strHost = (string)DataBinder.Eval(e.Row.DataItem, "Host");
        string strRelUri = (string)DataBinder.Eval(e.Row.DataItem, "RelURI");

        string strDispRef = strRelUri;

        // A relative URI over 40 characters is shortened to its first 30 characters, "..", and its
        // last 8, which is 40 in total. For example, a 50-character path keeps characters 0–29 and
        // 42–49.
        if (strRelUri.Length > 40)
        {
            strDispRef = strRelUri.Substring(0, 30) + ".." + strRelUri.Substring(strRelUri.Length - 8);
        }
        string strhref = strHost + strDispRef;

        e.Row.Cells[7].Text = "http://" + HttpUtility.HtmlEncode(strhref);
    }
}
