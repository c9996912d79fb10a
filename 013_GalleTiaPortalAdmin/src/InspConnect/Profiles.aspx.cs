/*
 * Admin profile page that passes its labels, inputs and buttons to the ProfilesUI base through
 * InitControls, and adds the cbHideGoldRep checkbox to the profile components.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using eWorld.UI;
using TIPortal;




public partial class Admin_profiles : ProfilesUI
{

    protected override void OnLoad(EventArgs e)
    {
        InitControls(Resources.tiportal.MasterMenu_AdminProfiles, divData, lblNoInfo, lblRowsPerPage, 
            lblResetDescr, lblTimeout, btnReset, ntbRowsPerPage, ntbTimeout, btnApply);
        base.OnLoad(e);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!TI.IsGoldEnabled)
        {
            trGold.Visible = true;
        }

        // The colon is appended only on the first, non-postback request.
        if (!IsPostBack)
        { 
        lblHideGoldRep.Text += ":";
    }
    }

    protected override void DoProfileComponent()
    {
        base.DoProfileComponent();
        // The base components are handled first, then cbHideGoldRep with false.
        ProfileComponent(cbHideGoldRep, false);
    }
}
