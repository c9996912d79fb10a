/*
 * Shows a no-access message panel unless the current identity has a service connection and passes
 * the user check. Page_Init chooses the message and sets IsCl, which the host page reads
 * afterwards to decide what to render.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using TIPortal;
using TrafInsp;

public partial class Controls_IsClMsgPanelUC : System.Web.UI.UserControl
{
    ITrafInspAdmin Serv = TIIdentity.Current.TIService();

    protected void Page_Init(object sender, EventArgs e)
    {
      if (Serv != null && TIPortal.TI.IsUser())
      {
        divNoInfo.Visible = false;
        this.isCl = true;
        return;
      }

      this.isCl = false;
      // Checks run in this order: an unauthenticated identity first, then a forbidden permission
      // level. Anything else gets the not-a-user text with the login name in the middle.
      if (!TrafInsp.TIIdentity.Current.IsAuthenticated)
        lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
      else if (TrafInsp.TIIdentity.Current.PermLevel == TrafInsp.APIPermLevel.Forbidden)
        lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;
      else
        lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIUser1 + " " + TrafInsp.TIIdentity.Current.LoginName + " " + Resources.tiportal.NoInfo_NotTIUser2;

      divNoInfo.Visible = true;
    }

    private bool isCl;
    public bool IsCl { get { return isCl; } }
}
