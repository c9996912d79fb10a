/*
 * Renders the traffic reports index. For admins it fills, on the first request, three link and
 * description pairs for the traffic, traffic-time and traffic-speed reports; other users get the
 * no-info label.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Admin_TrafDef : System.Web.UI.Page
{
    /// <summary>
    /// ASP.NET lets a page choose its master page only in PreInit or earlier, which is why this
    /// runs here.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        TIPortal.PageUI.SetMasterPage(this);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminTrafDef);
        if (TIPortal.TI.IsAdmin())
        {
            // Link and label texts persist in view state, so they are filled only on the first
            // request.
            if (!IsPostBack)
            {
                hlTraf.Text = Resources.tiportal.MasterMenu_AdminTraffic;
                lblTraf.Text = Resources.tiportal.Rep_AboutTrafficRepText;

                hlTrafTime.Text = Resources.tiportal.MasterMenu_AdminTrafTime;
                lblTrafTime.Text = Resources.tiportal.Rep_AboutTrafTimeRepText;

                hlTrafSpeed.Text = Resources.tiportal.MasterMenu_AdminTrafSpeed;
                lblTrafSpeed.Text = Resources.tiportal.Rep_AboutTrafSpeedRepText;
            }
        }
        else
        {
            TIPortal.PageUI.PutNoInfo(lblNoInfo);
        }
    }
}
