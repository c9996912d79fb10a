/*
 * Shows admins a description page from resources under a title that includes the server name.
 * Other visitors get a message chosen by their login state.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TIPortal;
using TrafInsp;

public partial class Admin_Descr : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{
        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_AdminDescr; 
		if (TI.IsAdmin())
		{
			lblNoInfo.Visible = false;
			// InnerHtml renders the resource text as markup, not encoded text.
			txtDescrPage.InnerHtml =Resources.tiportal.DescrPage.ToString();
		}
		else
		{
            // Three cases: not signed in gets the need-auth text, a portal user who is not an
            // admin gets a message naming their login, and anyone else gets the no-data text.
            if (!TIIdentity.Current.IsAuthenticated)
                lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
            else if (TIIdentity.Current.IsTIUser())
                lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIAdmin1 + " " + TIIdentity.Current.LoginName + " " + Resources.tiportal.NoInfo_NotTIAdmin2;
            else
                lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;
 			lblNoInfo.Visible= true;
		}
	}
}
