/*
 * Fills the agent download page with localized text on load and titles it with the current server
 * name.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using TrafInsp;

public class AgentDownload : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.HtmlControls.HtmlGenericControl txtDownloadPage;

    protected void Page_Load(object sender, EventArgs e)
    {
        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_LoadAgent;
        
        // InnerHtml takes the resource text as markup, not as escaped plain text.
        txtDownloadPage.InnerHtml = Resources.tiportal.AgDownload.ToString();
    }
}
