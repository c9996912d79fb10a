/*
 * Shows localized text on load, titled with the current server name.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using TrafInsp;

public class _auinfo : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.HtmlControls.HtmlGenericControl txtAuPage;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The title caption is the admin user login string, not a MasterMenu entry as on the other
        // pages.
        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.Admin_UserLogin;
        
        /* Выводим Текст на форму */
        txtAuPage.InnerHtml = Resources.tiportal.AuPage.ToString();
    }
}
