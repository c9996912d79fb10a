/*
 * Builds the root page from a localized resource, titled with the current server name.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using TrafInsp;

public class _Default : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.HtmlControls.HtmlGenericControl txtRootPage;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The title reads as the server name, a dash, then the root menu caption.
        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_Root;
        
        /* Выводим Текст на форму */
        txtRootPage.InnerHtml = Resources.tiportal.RootPage.ToString();
    }
}
