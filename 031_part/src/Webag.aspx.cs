/*
 * On load, registers a startup script that opens tiagent.xml in a fixed-size popup. If window.open
 * returns nothing, the script alerts the localized popup-blocked message.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Security;
using TIWeb;

public partial class WebAg : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        StringBuilder strBuilder = new StringBuilder("");
        strBuilder.Append("win = window.open('/user/tiagent.xml?Request=0&amp;RespAll=1&amp;RespHint=1', '_blank', 'resizable=yes,scrollbars=yes,status=no,toolbar=no,directories=no,menubar=no,width=450,height=250,left=100,top=100');");
        strBuilder.Append("   if (!win) alert('" + Resources.tiportal.Form_PopupBlockedMes + "');");        
        // Drops the last ten characters of the current URL and appends Default.aspx, navigating
        // this window away after the popup opens.
        strBuilder.Append("   loc_len = location.href.length;   location.href = location.href.substring(0, loc_len - 10) + 'Default.aspx'; ");      

        Page.ClientScript.RegisterStartupScript(GetType(), "LoadWinFunc", strBuilder.ToString(), true);
    }

}
