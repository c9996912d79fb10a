/*
 * Does the same job as the admin panel, but for ordinary users. At page init it sets IsCl true and
 * hides the panel only when a service object exists and the portal reports a user. Otherwise it
 * shows the panel with the reason for the refusal.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

public class Controls_IsClMsgPanelUC : System.Web.UI.UserControl
{
    protected Label lblNoInfo;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divNoInfo;

    private TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();

    private bool isCl;

    protected void Page_Init(object sender, EventArgs e)
    {
        if (Serv != null && TIPortal.TI.IsUser())
        {
            divNoInfo.Visible = false;
            isCl = true;
        }
        else
        {
            isCl = false;
            if (!TrafInsp.TIIdentity.Current.IsAuthenticated)
               lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
            else if (TrafInsp.TIIdentity.Current.PermLevel == TrafInsp.APIPermLevel.Denied)
                lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;
            else
                lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIUser1 + " " + TrafInsp.TIIdentity.Current.LoginName + " " + Resources.tiportal.NoInfo_NotTIUser2;

            divNoInfo.Visible = true;
        }
    }


    public bool IsCl
    {
        get
        {
            return isCl;
        }
    }
}
