/*
 * Hands the page's caption, data panel, labels, inputs and buttons to the inherited ProfilesUI
 * through InitControls, then runs the base OnLoad; all other behaviour comes from that base.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using AjaxControlToolkit;
using TrafInsp;
using TIPortal;
using Resources;

public partial class Admin_profiles : ProfilesUI
{
	#region Page processing

	//***************************************
	protected override void OnLoad(EventArgs e)
	{
		InitControls(Resources.tiportal.MasterMenu_AdminProfiles, divData, lblNoInfo, 
			lblRowsPerPage,	lblResetDescr, lblTimeout, btnReset, ntbRowsPerPage, 
			ntbTimeout, btnApply);
		
		base.OnLoad(e);
	}

#endregion Page processing
	
}
