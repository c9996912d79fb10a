/*
 * Builds the admin start page. PreInit picks the master page before the page's controls are
 * created, and Load fills four link and description pairs from resource strings for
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

public partial class Admin_Default : System.Web.UI.Page
{
	protected Label lblNoInfo;
	protected HyperLink hlAddCash;
	protected Label lblAddCash;
	protected HyperLink hlSendMsg;
	protected Label lblSendMsg;
	protected HyperLink hlRep;
	protected Label lblRep;
	protected HyperLink hlEvents;
	protected Label lblEvents;

	protected void Page_PreInit( object sender, EventArgs e )
	{
		PageUI.SetMasterPage( this );
	}
	protected void Page_Load( object sender, EventArgs e )
	{
		Master.Page.Title = PageUI.GetCaption( tiportal.MasterMenu_AdminDefault );

		if( TI.IsAdmin() )
		{
			// The texts are set only on the first request; on postbacks the controls keep them
			// through view state.
			if( !IsPostBack )
			{
				hlAddCash.Text = tiportal.MasterMenu_AdminAddCash;
				lblAddCash.Text = tiportal.Rep_AboutAddCashRepText;
				hlSendMsg.Text = tiportal.MasterMenu_AdminSendMsg;
				lblSendMsg.Text = tiportal.Rep_AboutSendMsgRepText;
				hlRep.Text = tiportal.MasterMenu_AdminReports;
				lblRep.Text = tiportal.Rep_AboutReportsText;
				hlEvents.Text = tiportal.MasterMenu_AdminEvents;
				lblEvents.Text = tiportal.Rep_AboutEventsRepText;
			}
		}
		else
		{
			PageUI.PutNoInfo( lblNoInfo );
		}
	}
}
