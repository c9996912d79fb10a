/*
 * Index page for the traffic reports: PreInit picks the master page, and on the first request an
 * admin sees captions and descriptions for the three report links, while anyone else gets the
 * no-info label.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Resources;

using TIPortal;

public partial class Admin_TrafDef : System.Web.UI.Page, IRequiresSessionState
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
	PageUI.SetMasterPage(this);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
	Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminTrafDef);
	if ( TI.IsAdmin() )
	{
	    // Texts are assigned only on the first request and are not set again on postbacks.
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
	    PageUI.PutNoInfo(lblNoInfo);
	}
    }
}
