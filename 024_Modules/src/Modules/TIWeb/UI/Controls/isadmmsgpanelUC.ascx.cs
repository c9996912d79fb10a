/*
 * Decides during Page_Init whether the current identity may see admin content, and shows a message
 * panel when it may not. Access needs both a service handle and TI.IsAdmin() returning true. In
 * every other case one message is chosen: for unauthenticated visitors, for users who are not
 * admins (named by login), or for no data. Hosts should read IsAdm only after Init.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using TIPortal;
using TrafInsp;

public partial class Admin_IsAdmMsgPanelUC : System.Web.UI.UserControl
{
    private bool isAdm;
        /// <summary>
        /// Fetched when the control is constructed, before Page_Init runs.
        /// </summary>
        private TrafInsp.ITrafInspAdmin Serv = TIIdentity.Current.TIService();
        protected void Page_Init(object sender, EventArgs e)
        {
            if (((object)Serv != null) && TI.IsAdmin())
            {
                divNoInfo.Visible = false;
                isAdm = true;
            }
            else
            {
                isAdm = false;
                if (!TIIdentity.Current.IsAuthenticated)
                {
                    lblNoInfo.Text = Resources.tiportal.NoInfo_NeedAuth;
                }
                else if (TIIdentity.Current.IsTIUser())
                {
                    lblNoInfo.Text = Resources.tiportal.NoInfo_NotTIAdmin1 + " " + TIIdentity.Current.LoginName + " " +
                        Resources.tiportal.NoInfo_NotTIAdmin2;
                }
                else lblNoInfo.Text = Resources.tiportal.NoInfo_NoData;
                divNoInfo.Visible = true;
            }
        }
        public bool IsAdm { get { return isAdm; } }
}
