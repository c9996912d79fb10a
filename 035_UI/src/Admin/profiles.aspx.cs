/*<FILESTART name="TrafInspPortal/Admin/Config/profiles.aspx.cs">*/
namespace ASP {
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using TIPortal;
    using TrafInsp.PortalConfig;
    using TrafInsp;

    /// <summary>
    /// Settings page for per-user profile options: rows per page, timeout, and hiding of the
    /// traffic and gold reports. The base class does the work with the controls handed to it in
    /// OnLoad. InitControls must run before base.OnLoad so the controls are registered when the
    /// base lifecycle uses them. Page_Load only adjusts the gold-report row and label, and
    /// DoProfileComponent adds the gold checkbox to the controls the base class profiles.
    /// </summary>
    public class Admin_profiles : ProfilesUI, System.Web.SessionState.IRequiresSessionState {
        protected Label lblNoInfo;
        
        protected Label lblRowsPerPage;
        
        protected eWorld.UI.NumericBox ntbRowsPerPage;
        
        protected Label lblTimeout;
        
        protected eWorld.UI.NumericBox ntbTimeout;
        
        protected Label lblHideGoldRep;
        
        protected CheckBox cbHideGoldRep;
        
        protected HtmlTableRow trGold;
        
        protected Label lblHideTrafRep;
        
        protected CheckBox cbHideTrafRep;
        
        protected HtmlTableRow trTraf;
        
        protected Button btnApply;
        
        protected Button btnReset;
        
        protected Label lblResetDescr;
        
        protected HtmlGenericControl divData;
        
        protected override void OnLoad(EventArgs e) {
            // cbHideGoldRep and lblHideGoldRep are left out of this list; Page_Load and
            // DoProfileComponent handle them on their own.
            base.InitControls(Resources.tiportal.MasterMenu_AdminProfiles, divData, lblNoInfo, lblRowsPerPage, lblResetDescr,
                lblTimeout, btnReset, ntbRowsPerPage, ntbTimeout, lblHideTrafRep, cbHideTrafRep, btnApply);
            base.OnLoad(e);
        }
        
        protected void Page_Load(object sender, EventArgs e) {
            // trGold is made visible only when IsGoldEnabled is false; otherwise it keeps its
            // visibility from the markup.
            if (!TI.IsGoldEnabled) {
                trGold.Visible = true;
            }
            if (!IsPostBack) {
                // Appended on the first request only. On postback view state already holds the
                // colon, so appending again would double it.
                lblHideGoldRep.Text += ":";
            }
        }
        
        protected override void DoProfileComponent() {
            base.DoProfileComponent();
            // Runs after the base set and profiles the gold checkbox with false as its value.
            ProfileComponent(cbHideGoldRep, false);
        }
        
        protected new System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
    }
}
/*<FILEEND name="TrafInspPortal/Admin/Config/profiles.aspx.cs">*/
