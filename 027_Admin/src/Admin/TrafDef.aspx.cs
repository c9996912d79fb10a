/*
 * Builds the admin traffic-reports start page. PreInit picks the master page before the controls
 * are created, and Load fills three link and description pairs from resource strings for
 * administrators, or puts the no-info message into lblNoInfo for anyone else.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TIPortal;
using Resources;

public partial class Admin_TrafDef : System.Web.UI.Page
{
	protected Label lblNoInfo;
	protected HyperLink hlTraf;
	protected Label lblTraf;
	protected HyperLink hlTrafTime;
	protected Label lblTrafTime;
	protected HyperLink hlTrafSpeed;
	protected Label lblTrafSpeed;

	protected void Page_PreInit(object sender, EventArgs e)
	{
		PageUI.SetMasterPage( this );
	}
	protected void Page_Load( object sender, EventArgs e )
	{
		Master.Page.Title = PageUI.GetCaption( tiportal.MasterMenu_AdminTrafDef );

		if( TI.IsAdmin() )
		{
			// The texts are filled only on the first request; later postbacks keep them through
			// view state.
			if( !IsPostBack )
			{
				hlTraf.Text = tiportal.MasterMenu_AdminTraffic;
				lblTraf.Text = tiportal.Rep_AboutTrafficRepText;
				hlTrafTime.Text = tiportal.MasterMenu_AdminTrafTime;
				lblTrafTime.Text = tiportal.Rep_AboutTrafTimeRepText;
				hlTrafSpeed.Text = tiportal.MasterMenu_AdminTrafSpeed;
				lblTrafSpeed.Text = tiportal.Rep_AboutTrafSpeedRepText;
			}
		}
		else
		{
			PageUI.PutNoInfo( lblNoInfo );
		}
	}
}
