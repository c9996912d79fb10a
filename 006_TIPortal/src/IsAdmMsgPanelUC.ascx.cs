/*
 * Shows a no-access message panel unless the current identity has a service connection and passes
 * the admin check. Page_Init picks the message and sets IsAdm, which the host page reads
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

public partial class Admin_IsAdmMsgPanelUC : System.Web.UI.UserControl
{
  /// <summary>
  /// Taken from the current request's identity when the control is constructed.
  /// </summary>
  ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    protected void Page_Init(object sender, EventArgs e)
    {
      if (Serv != null && TIPortal.TI.IsAdmin())
      {
        divNoInfo.Visible = false;
        this.isAdm = true;
        return;
      }

      this.isAdm = false;
      if (!TrafInsp.TIIdentity.Current.IsAuthenticated)
        lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
      else if (TrafInsp.TIIdentity.Current.IsTIUser())
        lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIAdmin1 + " " + TrafInsp.TIIdentity.Current.LoginName + " " + Resources.tiportal.NoInfo_NotTIAdmin2;
      else
        lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;

      divNoInfo.Visible = true;
    }

    private bool isAdm;
    public bool IsAdm { get { return isAdm; } }
}
