/*
 * Admin page for adding cash to a user or an account group chosen in cAccountSelecter. Page_Load
 * hides everything from non-admins, shows the result message after a redirect, and rebinds the
 * account details on every request. btnAddCash_Click reads the amount and the entity's currency,
 * sends the credit through the service, then redirects back to this page with the amount and
 * currency in the query string. BindAccountInfo fills the summary labels and enables or disables
 * the add button from the entity's bill state. The selector's select-button event calls
 * BindAccountInfo again, so the form updates as soon as an account is chosen.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Drawing;
using GalleTia.Portal.UI;

using TrafInsp;
using TIDataObjects;

public partial class Admin_Add_cash : System.Web.UI.Page
{
    #region "Declaration"

    /// <summary>
    /// The service proxy is taken from the current identity when the page object is built; only
    /// btnAddCash_Click uses it.
    /// </summary>
    ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();

    #endregion

    #region "Properties"


    #endregion

    #region Interface Events

    protected void Page_Load(object sender, EventArgs e)
    {
        Master.Page.Title = TrafInsp.TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_AdminAddCash + " - \"" +
            TrafInsp.TIIdentity.Current.LoginName + "\"";

        // Non-admins get an empty page, and the early return skips binding.
        if (!(IsAdmMsgPanel1.IsAdm))
        {
            this.divAllData.Visible = false;
            return;
        }

        // Hidden by default, so the result row shows only on the first GET after the redirect that
        // carries CashAdded.
        this.tblrowAddResult.Visible = false;

        if (!(this.Page.IsPostBack))
        {
            // These values come from the redirect in btnAddCash_Click and are HTML-encoded before
            // they reach the label; a missing CurrAdded concatenates as empty text.
            string strCashAdded = this.Request.QueryString["CashAdded"];
            string strCurrAdded = this.Request.QueryString["CurrAdded"];
            if (strCashAdded != null)
            {
                this.lblAddResult.Text = Resources.tiportal.Form_AddCashAddedInfo + " " + HttpUtility.HtmlEncode(strCashAdded) + " " + HttpUtility.HtmlEncode(strCurrAdded) + ".";
                this.tblrowAddResult.Visible = true;
            }
        }

        // Runs on postbacks too, so the labels and button state always follow the current
        // selection.
        BindAccountInfo();
    }

    protected void btnAddCash_Click(object sender, EventArgs e)
    {
        if (this.Page.IsValid)
        {
            // With nothing selected, the click does nothing.
            string ent_guid = cAccountSelecter.SelectedGUID;
            if (!string.IsNullOrEmpty(ent_guid))
            {
                APIListType ent_type = cAccountSelecter.SelectedListType;
                // double.Parse throws on text that is not a number in the current culture, so this
                // depends on the page validators having accepted the field.
                double cash_add = double.Parse(this.txbFCashToAdd.Text);
                // Stays empty for any list type other than the two handled, and the redirect then
                // carries no currency.
                string strCurr = "";

                if (ent_type == APIListType.UserList)
                {
                    strCurr = AbonData.GetAbAttr(ent_guid, "Currency");
                }
                else if (ent_type == APIListType.AccGroupList)
                {
                    strCurr = AccGroupData.GetAccGroupAttr(ent_guid, "Currency");
                }

                string cash_admNote = AdmNote.Value;
                // The checkbox affects only this leading "!" on the note passed to UserAddCash.
                if (chbUserVisComment.Checked)
                {
                    cash_admNote = "!" + cash_admNote;
                }

                Serv.UserAddCash(ent_type, ent_guid, cash_add, cash_admNote);
                // Redirecting after the post stops a browser refresh from crediting the cash
                // again; for example, 50 in EUR gives Add_cash.aspx?CashAdded=50&CurrAdded=EUR,
                // and Page_Load turns that into the message.
                this.Response.Redirect("Add_cash.aspx?CashAdded=" + cash_add.ToString()
                        + "&CurrAdded=" + strCurr);
            }
        }
    }

    #endregion
    #region "Func"

    /// <summary>
    /// Shows or hides the add form and fills it from the user or group record that matches the
    /// selector's list type.
    /// </summary>
    private void BindAccountInfo()
    {
        string strEnt_guid = cAccountSelecter.SelectedGUID;
        if (!string.IsNullOrEmpty(strEnt_guid))
        {
            pAddCashForm.Visible = true;
            if (cAccountSelecter.SelectedListType == APIListType.UserList)
            {
                UserItem ab = UserItem.GetUserItem(strEnt_guid);

                this.lblDisplayName.Text = ab.UiDisplayName;
                this.lblGroupName.Text = ab.UiGroupDisplayName;

                this.lblStatus.Text = TIPortal.PubFunc.BlockReasonAsStr(ab.UiBlockReason);
                this.lblCash.Text = ab.UiCash.ToString(Resources.tiportal.CurFormatString) + " " + ab.UiCurrency;
                this.lblBalance.Text = ab.UiBalance.ToString(Resources.tiportal.CurFormatString) + " " + ab.UiCurrency;
                // A negative balance shows in red; zero or positive shows in green.
                if (ab.UiBalance < 0)
                {
                    this.lblBalance.ForeColor = Color.Red;
                }
                else
                {
                    this.lblBalance.ForeColor = Color.Green;
                }
                this.InfoBtnText.Text = Resources.tiportal.AdminAddCash_InfoBtnText + ", " + ab.UiCurrency;

                // A bill state of 0 disables the button with an explanatory tooltip; any other
                // value re-enables it, because the state persists across postbacks and must be
                // reset every time.
                if (ab.UiBillState == 0)
                {
                    this.btnAddCash.Enabled = false;
                    this.btnAddCash.ToolTip = Resources.tiportal.Form_AddCashUserStateError;
                }
                else
                {
                    this.btnAddCash.Enabled = true;
                    this.btnAddCash.ToolTip = "";
                }
            }
            else if (cAccountSelecter.SelectedListType == APIListType.AccGroupList)
            {
                AccGroupData ag = AccGroupData.GetAccGroupData(strEnt_guid);
                this.lblDisplayName.Text = ag.AcgDisplayName;
                // A group has no parent group, so this label shows the account-groups title
                // instead.
                this.lblGroupName.Text = Resources.tiportal.Form_AccGroupsTitle;

                this.lblStatus.Text = TIPortal.PubFunc.BlockReasonAsStr(ag.AcgBlockReason);
                this.lblCash.Text = ag.AcgCash.ToString(Resources.tiportal.CurFormatString) + " " + ag.AcgCurrency;
                this.lblBalance.Text = ag.AcgBalance.ToString(Resources.tiportal.CurFormatString) + " " + ag.AcgCurrency;
                if (ag.AcgBalance < 0)
                {
                    this.lblBalance.ForeColor = Color.Red;
                }
                else
                {
                    this.lblBalance.ForeColor = Color.Green;
                }
                this.InfoBtnText.Text = Resources.tiportal.AdminAddCash_InfoBtnText + ", " + ag.AcgCurrency;

                if (ag.AcgBillState == 0)
                {
                    this.btnAddCash.Enabled = false;
                    this.btnAddCash.ToolTip = Resources.tiportal.Form_AddCashAccGrStateError;
                }
                else
                {
                    this.btnAddCash.Enabled = true;
                    this.btnAddCash.ToolTip = "";
                }
            }
        }
        else
        {
            // The form stays hidden until an account is selected.
            pAddCashForm.Visible = false;
        }
    }

    #endregion

    #region "AJAX events"
    protected void cAccountSelecter_SelectBtnClicked(object sender, EventArgs e)
    {
        BindAccountInfo();
    }

    #endregion
}
