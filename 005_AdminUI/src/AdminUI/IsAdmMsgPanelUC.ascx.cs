/*
 * Decides at page initialization whether the current identity may see admin content. When a
 * service object was obtained and the portal reports an admin, the message panel is hidden and
 * IsAdm becomes true. Otherwise the panel is shown, with a reason picked from the identity's
 * state.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

public class Admin_IsAdmMsgPanelUC : System.Web.UI.UserControl
{
    protected Label lblNoInfo;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divNoInfo;

    /// <summary>
    /// Fetched once per control instance when the control is constructed, so it is set before
    /// Page_Init reads it.
    /// </summary>
    private TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();

    private bool isAdm;

    protected void Page_Init(object sender, EventArgs e)
    {
        if (Serv != null && TIPortal.TI.IsAdmin())
        {
            divNoInfo.Visible = false;
            isAdm = true;
        }
        else
        {
            isAdm = false;
            if (!TrafInsp.TIIdentity.Current.IsAuthenticated)
               lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
            else if (TrafInsp.TIIdentity.Current.IsTIUser())
                lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIAdmin1 + " " + TrafInsp.TIIdentity.Current.LoginName + " " + Resources.tiportal.NoInfo_NotTIAdmin2;
            else
                lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;

            divNoInfo.Visible = true;
        }
    }


    /// <summary>
    /// Reads false until Page_Init has run.
    /// </summary>
    public bool IsAdm
    {
        get
        {
            return isAdm;
        }
    }
}
