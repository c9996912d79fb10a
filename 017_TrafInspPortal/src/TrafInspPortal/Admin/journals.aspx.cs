/*
 * Menu page of the admin journals: on the first request an admin sees the letters link only when
 * the SMTP gate is on and the antivirus link only when antivirus is enabled. Hidden entries lose
 * both link and description, and non-admins get the no-info label.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Resources;

using TIPortal;

public partial class Admin_journals : System.Web.UI.Page, IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
	Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminJournals);
	if ( TI.IsAdmin() )
	{
	    if (!IsPostBack)
	    {
		if (TI.IsSmtpGateOn())
		{
		    hlLetters.Text = Resources.tiportal.MasterMenu_AdminSmtpLetters;
		    lblLetters.Text = Resources.tiportal.Rep_AboutLettersText;
		}
		else
		{
		    hlLetters.Visible = false;
		    lblLetters.Visible = false;
		}
		if (TI.IsAVEnabled)
		{
		    hlAntiVirus.Text = Resources.tiportal.MasterMenu_AdminAntiVirus;
		    lblAntiVirus.Text = Resources.tiportal.Rep_AboutAntiVirus;
		}
		else
		{
		    hlAntiVirus.Visible = false;
		    lblAntiVirus.Visible = false;
		}
	    }
	}
	else
	{
	    PageUI.PutNoInfo(lblNoInfo);
	}
    }
}
