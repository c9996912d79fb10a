/*
 * Shows the localized error page, titled with the current server name and the error caption.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using TrafInsp;

public class Err : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.HtmlControls.HtmlGenericControl txtErrPage;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Master.Page refers back to this content page, so this sets its own browser title.
        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_Error;
        
        /* Выводим Текст на форму */
        txtErrPage.InnerHtml = Resources.tiportal.Error.ToString();
    }
}
