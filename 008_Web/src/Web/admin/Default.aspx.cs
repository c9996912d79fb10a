/*
 * Sets the page title and, for an administrator, fills four link-and-description pairs on the
 * admin start page from localized resources; any other user sees only the no-info label.
 */
using System;
using System.Web.UI.WebControls;
using TIDataObjects;
using TIPortal;
using TIValidators;
using BasePages;
using TrafInsp;
using Resources;
using ZedGraph;

public partial class Admin_Default : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{
		Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminDefault);
		if (TI.IsAdmin())
		{
			// Texts are assigned only on the first request; on postbacks view state keeps them.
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
		} else PageUI.PutNoInfo(lblNoInfo);

	} // Page_Load
}
