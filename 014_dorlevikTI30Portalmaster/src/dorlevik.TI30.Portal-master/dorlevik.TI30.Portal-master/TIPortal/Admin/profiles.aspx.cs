/*
 * Admin profile settings page. OnLoad hands its controls to the ProfilesUI base before running the
 * base load. Page_Load shows the trGold row when gold is not enabled, and the profile list gains
 * the hide-gold checkbox.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using eWorld.UI;

using BasePages;

public partial class Admin_profiles : TIPortal.ProfilesUI
{
    protected override void OnLoad(EventArgs e)
    {
        base.InitControls(Resources.tiportal.MasterMenu_AdminProfiles,
            divData,
            lblNoInfo,
            lblRowsPerPage,
            lblResetDescr,
            lblTimeout,
            btnReset, ntbRowsPerPage, ntbTimeout, btnApply);

        base.OnLoad(e);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!TIPortal.TI.IsGoldEnabled)
        {
            trGold.Visible = true;
        }

        if (!IsPostBack)
        {
            // Label text is kept in view state, so appending only on the first request avoids a
            // growing run of colons.
            lblHideGoldRep.Text += ":";
        }
    }

    protected override void DoProfileComponent()
    {
        base.DoProfileComponent();
        // Adds the hide-gold checkbox to the base list with false as its value.
        ProfileComponent(cbHideGoldRep, false);
    }
}
