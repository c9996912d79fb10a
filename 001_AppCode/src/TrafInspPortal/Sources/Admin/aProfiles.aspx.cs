/*
 * Code-behind base for the profile settings pages, where a user or an admin sets rows per page,
 * database timeout and whether the traffic report is hidden. A derived page passes its controls in
 * through InitControls, which must run before OnLoad reads them. OnLoad checks access, then fills
 * the label and button texts on the first request. Apply and Reset hand off to SaveProfile and
 * ProfileAllReset, and DoProfileComponent registers the three controls with their defaults.
 */
#region Using directives

using System;
using System.Web.UI.WebControls;
using eWorld.UI;
using System.Web.UI.HtmlControls;
using GalleTia.Tools;

#endregion

namespace TIPortal
{
    public class ProfilesUI : BasePages.BasePage
    {
        /// <summary>
        /// Read from the DBTimeout setting each time a page instance is created, with 180 passed as
        /// the fallback; it becomes the timeout control's default.
        /// </summary>
        public int iDefTimeout = Config.ReadInt("DBTimeout", 180);

        public const string cstrDefRowsPerPage = "25";

        private string strPageCaption;

        private HtmlGenericControl divData;
        private Label lblNoInfo;
        private Label lblRowsPerPage;
        private Label lblResetDescr;
        private Label lblTimeout;
        private Label lblHideTrafRep;
        private Button btnReset;
        private Button btnApply;
        private NumericBox ntbRowsPerPage;
        private NumericBox ntbTimeout;
        private CheckBox cbHideTrafRep;

        protected void InitControls (string strPageCaption, HtmlGenericControl divData, Label lblNoInfo,
                                     Label lblRowsPerPage, Label lblResetDescr, Label lblTimeout, Button btnReset,
                                     NumericBox ntbRowsPerPage, NumericBox ntbTimeout, Label lblHideTrafRep, CheckBox cbHideTrafRep, Button btnApply)
        {
            this.strPageCaption = strPageCaption;
            this.divData = divData;
            this.lblNoInfo = lblNoInfo;
            this.lblRowsPerPage = lblRowsPerPage;
            this.lblResetDescr = lblResetDescr;
            this.lblTimeout = lblTimeout;
            this.lblHideTrafRep = lblHideTrafRep;
            this.btnReset = btnReset;
            this.ntbRowsPerPage = ntbRowsPerPage;
            this.ntbTimeout = ntbTimeout;
            this.cbHideTrafRep = cbHideTrafRep;
            this.btnApply = btnApply;
        }
        #region Page event handlers

        protected override void OnLoad(EventArgs e)
        {
            Master.Page.Title = PageUI.GetCaption(strPageCaption);

            // User pages require TI.IsUser and admin pages require TI.IsAdmin. On failure the
            // no-info label is shown, the data block is hidden, and base.OnLoad is skipped.
            if (TIUserPages() ? !TI.IsUser() : !TI.IsAdmin())
            {
                PageUI.PutNoInfo(lblNoInfo);
                divData.Visible = false;
                return;
            }

            if (!IsPostBack)
            {
                lblRowsPerPage.Text = Resources.tiportal.Form_RowsPerPage + ":";
                lblRowsPerPage.ToolTip = Resources.tiportal.Form_RowsPerPageToolTip;
                lblTimeout.Text = Resources.tiportal.Form_Timeout + ", " + Resources.tiportal.Rep_SekText + ":";
                lblTimeout.ToolTip = Resources.tiportal.Form_TimeoutToolTip;
                // Appended rather than assigned, so the caption set in markup is kept.
                lblHideTrafRep.Text += ":";
                btnReset.Text = Resources.tiportal.Rep_ResetText;
                lblResetDescr.Text = Resources.tiportal.Rep_ResetProfilesDescr;
                btnApply.Text = Resources.tiportal.Form_ApplyText;

                // Called only on the first request, so the base OnLoad work and the Load event do
                // not run on postbacks or after a failed access check.
                base.OnLoad(e);
            }
        }
        #endregion // Page events

        protected void btnApply_Click(object sender, EventArgs e)
        {
            SaveProfile();
        }

        protected void btnReset_Click(object sender, EventArgs e)
        {
            ProfileAllReset();
        }

        #region Abstract methods

        protected override void DoProfileComponent()
        {
            // These defaults match the ones GlobalProfile falls back to when reading, and the
            // casts select the TextBox overload of ProfileComponent.
            ProfileComponent((TextBox)ntbRowsPerPage, cstrDefRowsPerPage);
            ProfileComponent((TextBox)ntbTimeout, iDefTimeout.ToString());
            ProfileComponent(cbHideTrafRep, true);
        }

        #endregion // Abstract methods
    }
}
