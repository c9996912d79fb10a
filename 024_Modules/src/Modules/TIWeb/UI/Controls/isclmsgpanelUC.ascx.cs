/*
 * Decides during Page_Init whether the current identity may see user content. The message panel is
 * hidden when a service handle exists and TI.IsUser() returns true. Otherwise unauthenticated
 * visitors get the need-auth message, super-level identities get the no-data message, and everyone
 * else gets a message naming their login. IsCl is meaningful only after Page_Init.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using TIPortal;
using TrafInsp;

public partial class Controls_IsClMsgPanelUC: System.Web.UI.UserControl
{	
    private bool isCl;
    private TrafInsp.ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    protected void Page_Init(object sender, EventArgs e)
    {
        if (((object)Serv != null) &&  TI.IsUser())
        {
            divNoInfo.Visible = false;
            isCl = true;
        }
        else
        {
            isCl = false;
            if (!TIIdentity.Current.IsAuthenticated)
            {
                lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
            }
            else if (TIIdentity.Current.PermLevel == APIPermLevel.plSuper)
            {
                lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;
            }
            else lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIUser1 + " " + TIIdentity.Current.LoginName + " " +
                Resources.tiportal.NoInfo_NotTIUser2;
            divNoInfo.Visible = true;
        }
    }
    public bool IsCl { get { return isCl; } }
}
