/*
 * Menu page of the admin reports. On the first request an admin sees fixed links to the traffic,
 * network, current, billing and proxy reports. The letters, antispam and antivirus entries appear
 * only when the feature is enabled and the permission level is plRead; otherwise their rows are
 * removed from tblRep.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Resources;

using TIPortal;
using TrafInsp;

public partial class Admin_reports : System.Web.UI.Page, IRequiresSessionState
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
	PageUI.SetMasterPage(this);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
	Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminReports);
	if ( TI.IsAdmin() )
	{
	    if (!IsPostBack)
	    {
		IPermissions Perms = TIIdentity.Current.Permissions();
		APIPermLevel otchLevel = Perms.PermLevel();
		// Each optional entry takes two rows of tblRep, starting at row 10; a kept entry moves
		// nRow on by 2 and a dropped one is removed in place. With letters off and antispam on,
		// rows 10-11 go, antispam moves to 10-11, nRow becomes 12 and antivirus is found at 12.
		int nRow = 10;
		hlTraf.Text = Resources.tiportal.MasterMenu_AdminTrafDef;
		lblTraf.Text = Resources.tiportal.Rep_AboutTrafDefRepText;
		hlNetStat.Text = Resources.tiportal.MasterMenu_AdminNetStat;
		lblNetStat.Text = Resources.tiportal.Rep_AboutNetStatRepText;
		hlCurrStat.Text = Resources.tiportal.MasterMenu_AdminCurrStat;
		lblCurrStat.Text = Resources.tiportal.Rep_AboutCurrStatRepText;
		hlBill.Text = Resources.tiportal.MasterMenu_AdminBilling;
		lblBill.Text = Resources.tiportal.Rep_AboutBillRepText;
		hlProxy.Text = Resources.tiportal.MasterMenu_AdminProxy;
		lblProxy.Text = Resources.tiportal.Rep_AboutProxyRepText;
		if (PortalMenu.IsSMTPEnabled && otchLevel == APIPermLevel.plRead)
		{
		    hlLetters.Text = Resources.tiportal.MasterMenu_AdminSmtpLetters;
		    lblLetters.Text = Resources.tiportal.Rep_AboutLettersText;
		    nRow += 2;
		}
		else
		{
		    // The same index is removed twice because the second row shifts down into it after the
		    // first removal.
		    tblRep.Rows.RemoveAt(nRow);
		    tblRep.Rows.RemoveAt(nRow);
		}
		if (PortalMenu.IsASEnabled && otchLevel == APIPermLevel.plRead)
		{
		    hlAntispam.Text = Resources.tiportal.MasterMenu_AdminAntispam;
		    lblAntispam.Text = Resources.tiportal.Rep_AboutAntispamText;
		    nRow += 2;
		}
		else
		{
		    tblRep.Rows.RemoveAt(nRow);
		    tblRep.Rows.RemoveAt(nRow);
		}
		if (PortalMenu.IsAVEnabled && otchLevel == APIPermLevel.plRead)
		{
		    hlAntiVirus.Text = Resources.tiportal.MasterMenu_AdminAntiVirus;
		    lblAntiVirus.Text = Resources.tiportal.Rep_AboutAntiVirus;
		}
		else
		{
		    tblRep.Rows.RemoveAt(nRow);
		    tblRep.Rows.RemoveAt(nRow);
		}
	    }
	}
	else
	{
	    PageUI.PutNoInfo(lblNoInfo);
	}
    }
}
