/*
 * An admin start page that, for admins, fills four links and their descriptions from resources on
 * the first load, and otherwise shows only the no-info message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TIPortal;
using TrafInsp;

public partial class Admin_Default : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{
        Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminDefault); 
		if (TI.IsAdmin())
		{
            // Texts are set only on the first request. On postbacks they persist only through view
            // state.
            if (!IsPostBack)
            {
                hlAddCash.Text = Resources.tiportal.MasterMenu_AdminAddCash;
                lblAddCash.Text = Resources.tiportal.Rep_AboutAddCashRepText;
                hlSendMsg.Text = Resources.tiportal.MasterMenu_AdminSendMsg;
                lblSendMsg.Text = Resources.tiportal.Rep_AboutSendMsgRepText;
                hlRep.Text = Resources.tiportal.MasterMenu_AdminReports;
                lblRep.Text = Resources.tiportal.Rep_AboutReportsText;
                hlEvents.Text = Resources.tiportal.MasterMenu_AdminEvents;
                lblEvents.Text = Resources.tiportal.Rep_AboutEventsRepText;
            }
		}
		else
            PageUI.PutNoInfo(lblNoInfo);
	}
}
