/*
 * Checks in Page_Init whether the current identity has admin access. If so the notice block is
 * hidden; otherwise it is shown with the reason, and IsAdm exposes the result.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TrafInsp;

public partial class Admin_IsAdmMsgPanelUC : System.Web.UI.UserControl
{
    /// <summary>
    /// Set when the control is constructed, before Page_Init runs; null means no access.
    /// </summary>
    private TrafInsp.ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    private bool isAdm;

    protected void Page_Init(object sender, EventArgs e)
    {
        if (Serv != null && TIPortal.TI.IsAdmin())
        {
            this.divNoInfo.Visible = false;
            isAdm = true;
            return;
        }

        isAdm = false;

        // Reasons are checked in order: not signed in; a portal user without admin rights, with
        // the login name placed between two resource strings; otherwise the no-data text.
        if (!TIIdentity.Current.IsAuthenticated)
            this.lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
        else if (TIIdentity.Current.IsTIUser())
            this.lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIAdmin1 + " "
                + TIIdentity.Current.LoginName + " "
                + Resources.tiportal.NoInfo_NotTIAdmin2;
        else
            this.lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;
        this.divNoInfo.Visible = true;
    }

    public bool IsAdm { get { return this.isAdm; } }
}
