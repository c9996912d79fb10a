/*
 * Decides on each load whether the current identity is a portal user; if so, the message block is
 * hidden and IsCl becomes true. Otherwise the label text depends on whether the visitor is signed
 * in and on their permission level.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using TrafInsp;

    public partial class Controls_IsClMsgPanelUC : System.Web.UI.UserControl
{
    protected Label lblNoInfo;
    protected HtmlGenericControl divNoInfo;

    /// <summary>
    /// Obtained at construction; when it is null, even a valid user sees the message.
    /// </summary>
    TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Serv != null && TIPortal.TI.IsUser())
        {
            this.divNoInfo.Visible = false;
            isCl = true;
        }
        else
        {
            isCl = false;
            // Signed-in users at the apiRoleTI level get the no-data text, and every other level
            // gets the text that includes their login name.
            if (!TIIdentity.Current.IsAuthenticated)
            {
                lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
            }
            else if (TIIdentity.Current.PermLevel == APIPermLevel.apiRoleTI)
                lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;
            else
                lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIUser1 + " " + TIIdentity.Current.LoginName + " " + Resources.tiportal.NoInfo_NotTIUser2;
            this.divNoInfo.Visible = true;
        }
    }

    private bool isCl;
    /// <summary>
    /// Holds the default false until Page_Load has run.
    /// </summary>
    public bool IsCl { get { return isCl; } }
    
}
