/*
 * Checks on each page load whether the current identity may see admin content. When a service
 * connection exists and the portal reports an admin, the message block is hidden and IsAdm becomes
 * true. Otherwise IsAdm is false and the label explains why, based on sign-in state and user kind.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using TrafInsp;

    public partial class Admin_IsAdmMsgPanelUC : System.Web.UI.UserControl
{
    protected Label lblNoInfo;
    protected HtmlGenericControl divNoInfo;

    /// <summary>
    /// Evaluated once per control instance by the field initializer, before Page_Load; a null
    /// service always leads to the message branch.
    /// </summary>
    TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Serv != null && TIPortal.TI.IsAdmin())
        {
            this.divNoInfo.Visible = false;
            isAdm = true;
        }
        else
        {
            isAdm = false;
            // The sign-in test comes first, so the login name is only shown to signed-in users who
            // pass IsTIUser; other signed-in users get the no-data text.
            if (!TIIdentity.Current.IsAuthenticated)
            {
                lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
            }
            else if (TIIdentity.Current.IsTIUser()) 
                lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIAdmin1 + " " + TIIdentity.Current.LoginName + " " + Resources.tiportal.NoInfo_NotTIAdmin2;
            else
            {
                lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;
            }
            this.divNoInfo.Visible = true;
        }
    }

    private bool isAdm;
    /// <summary>
    /// Holds the default false until Page_Load has run.
    /// </summary>
    public bool IsAdm { get { return isAdm; } }
    
}
