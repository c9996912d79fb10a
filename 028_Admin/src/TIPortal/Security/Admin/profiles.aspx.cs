/*
 * Sets up the admin profile settings page through ProfilesUI and adds the hide-Gold-report option,
 * showing its row only when Gold is not enabled.
 */
using System;
using System.Web.UI.HtmlControls;
using eWorld.UI;
using TIPortal;

public partial class Admin_profiles : TIPortal.ProfilesUI {
  protected override void OnLoad(EventArgs e) {

    base.InitControls(Resources.tiportal.MasterMenu_AdminProfiles, divData, lblNoInfo, lblRowsPerPage, lblResetDescr, lblTimeout,
      btnReset, ntbRowsPerPage, ntbTimeout, lblHideTrafRep, cbHideTrafRep, btnApply);
    base.OnLoad(e);
  }

  protected void Page_Load(object sender, EventArgs e) {
    if (!TI.IsGoldEnabled) {
      this.trGold.Visible = true;
    }

    if (!Page.IsPostBack) {
      this.lblHideGoldRep.Text += ":";
    }
  }

  protected override void DoProfileComponent() {
    base.DoProfileComponent();

    // Stores the Gold-report checkbox with the other profile settings.
    ProfileComponent(cbHideGoldRep, false);
  }
}
