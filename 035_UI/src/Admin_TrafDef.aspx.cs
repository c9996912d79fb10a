/*
 * Shows admins a menu of links with descriptions for the traffic, traffic time and traffic speed
 * reports; everyone else gets the no-info message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using GalleTia.Portal.Infrastructure;

public partial class Admin_TrafDef : BasePages.BasePage
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Set in PreInit because ASP.NET accepts a master page change only up to that stage.
        TIPortal.PageUI.SetMasterPage(this);
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminTrafDef);
        if (TIPortal.TI.IsAdmin())
        {
            // Texts are set only on the first request; on postbacks the controls keep them through
            // view state.
            if (!IsPostBack)
            {
                hlTraf.Text = Resources.tiportal.MasterMenu_AdminTraffic2;
                lblTraf.Text = Resources.tiportal.Rep_AboutTrafficRepText;

                hlTrafTime.Text = Resources.tiportal.MasterMenu_AdminTrafTime2;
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
