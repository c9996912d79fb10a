/*
 * Checks in Page_Init whether the current identity is a portal user with a service. If so the
 * notice block is hidden; otherwise it is shown with the reason, and IsCl exposes the result.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TrafInsp;

public partial class Controls_IsClMsgPanelUC : System.Web.UI.UserControl
{
    private TrafInsp.ITrafInspAdmin Serv = TIIdentity.Current.TIService();

    protected void Page_Init(object sender, EventArgs e)
    {
        if (Serv != null && TIPortal.TI.IsUser())
        {
            this.divNoInfo.Visible = false;
            isCl = true;
            return;
        }

        isCl = false;

        // Reasons are checked in order: not signed in; permission level ApiPermLevelAuth gets the
        // no-data text; any other level gets the not-a-user message with the login name.
        if (!TIIdentity.Current.IsAuthenticated)
            this.lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
        else if (TIIdentity.Current.PermLevel == APIPermLevel.ApiPermLevelAuth)
            this.lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;
        else
            this.lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIUser1 + " "
                + TIIdentity.Current.LoginName + " "
                + Resources.tiportal.NoInfo_NotTIUser2;
        this.divNoInfo.Visible = true;
    }

    /// <summary>
    /// Reads false until Page_Init has run.
    /// </summary>
    private bool isCl;

    public bool IsCl { get { return this.isCl; } }
}
