/*
 * Lets an administrator add money to a selected client's account and see the client's current
 * state. Page_Load hides everything from non-admins. Otherwise it fills captions and calls
 * BindUserInfo, which loads the client chosen in cClientSelecter into the labels and enables or
 * disables the add button. On a valid submit, btnAddCash_Click posts the amount and comment to
 * AbonentsData.AddCash, then redirects to this page with the amount and currency in the query
 * string. The next non-postback load reads those values back and shows the confirmation row.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

using System.Security;
using System.Security.Principal;
using System.Resources;
using System.ComponentModel.Design;
using System.Security.Cryptography;
using System.Web;
using System.ComponentModel;

using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using System.Web.Configuration;
using System.Web.Caching;
using System.Web.Profile;
using System.Web.SessionState;

using AttrDescription = System.ComponentModel.DescriptionAttribute;
using AttrDefaultValue = System.ComponentModel.DefaultValueAttribute;
using AttrCategory = System.ComponentModel.CategoryAttribute;
using AttrDefaultEvent = System.ComponentModel.DefaultEventAttribute;
using AttrDesignerSer = System.ComponentModel.Design.Serialization.DesignerSerializerAttribute;

using AjaxControlToolkit;
using TrafInsp;

public partial class Admin_Add_cash : System.Web.UI.Page, IRequiresSessionState
{
    protected Admin_IsAdmMsgPanelUC IsAdmMsgPanel1;
    protected TIPortalControls.ClientSelecter cClientSelecter;
    protected Label ClientTitle;
    protected Label DisplayNameTitle;
    protected Label DisplayName;
    protected Label TarifGroup;
    protected Label UserGroupName;
    protected Label UserStatusTitle;
    protected Label UserStatus;
    protected Label TarifCashTitle;
    protected Label TarifCash;
    protected Label TarifBalanceTitle;
    protected Label TarifBalance;
    protected Label AddResult;
    protected HtmlTableRow tblrowAddResult;
    protected Label InfoBtnText;
    protected TextBox txbFCashToAdd;
    protected Button btnAddCash;
    protected RequiredFieldValidator valCashToAdd1;
    protected CompareValidator valCashToAdd2;
    protected CompareValidator valCashToAdd3;
    protected Label InfoComText;
    protected HtmlTextArea AdmNote;
    protected Label CharRem;
    protected HtmlInputText NoteLen;
    protected CheckBox chbUserVisComment;
    protected Panel pAddCashForm;
    protected HtmlGenericControl divAllData;

    private ITrafInspAdmin Serv = TIIdentity.Current.TIService();

    protected void Page_Load(object sender, EventArgs e)
    {
        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_AdminAddCash + " - \"" + TIIdentity.Current.LoginName + "\"";

        if (!IsAdmMsgPanel1.IsAdm)
        {
            divAllData.Visible = false;
            return;
        }

        // The confirmation row is hidden on every request. It becomes visible only on a first load
        // whose query string carries CashAdded, which is the redirect made after a successful add.
        tblrowAddResult.Visible = false;
    
        if (!this.Page.IsPostBack)
        {
            string cashAdded = Request.QueryString["CashAdded"];
            string currAdded = Request.QueryString["CurrAdded"];
            if (cashAdded != null)
            {
                // Both query values are HTML-encoded before display because they come from the
                // URL. A missing CurrAdded encodes to an empty string, and the text still renders.
                AddResult.Text = Resources.tiportal.Form_AddCashAddedInfo + " " + HttpUtility.HtmlEncode(cashAdded) + " " + HttpUtility.HtmlEncode(currAdded) + ".";
                tblrowAddResult.Visible = true;
            }
        }

        // Runs on every load, postbacks included, so the labels and button state are current
        // before any click handler of this request runs.
        BindUserInfo();

        // GUI
        ClientTitle.Text = Resources.tiportal.AdminAddCash_ClientTitle;
        DisplayNameTitle.Text = Resources.tiportal.AdminAddCash_DisplayNameTitle;
        TarifGroup.Text = Resources.tiportal.Form_GroupTitle;
        UserStatusTitle.Text = Resources.tiportal.Admin_UserStatus;
        TarifCashTitle.Text = Resources.tiportal.UserDefault_TarifCashTitle;
        TarifBalanceTitle.Text = Resources.tiportal.UserDefault_TarifBalanceTitle;

        btnAddCash.Text = Resources.tiportal.Form_btnAddCashTitle;
        InfoComText.Text = Resources.tiportal.AdminAddCash_InfoComText;
        CharRem.Text = Resources.tiportal.AdminAddCash_CharRem;

        valCashToAdd1.ErrorMessage = Resources.tiportal.Form_AddCashError;
        valCashToAdd2.ErrorMessage = Resources.tiportal.Form_AddCashError;
        valCashToAdd3.ErrorMessage = Resources.tiportal.Form_AddCashError;
    }

    protected void btnAddCash_Click(object sender, EventArgs e)
    {
        // When validation fails nothing is posted, and the validators show Form_AddCashError.
        if (this.Page.IsValid)
        {
            string guid = cClientSelecter.SelectedGUID;
            // Parsing uses the server's current culture, so the decimal separator the validators
            // accept must match it.
            double fCashToAdd = Double.Parse(txbFCashToAdd.Text);
            string currency = AbonData.GetAbAttr(guid, "Currency");
            string Comment = AdmNote.Value;

            if (chbUserVisComment.Checked)
            {
                // The checkbox state reaches AddCash only as a leading "!" on the comment text. An
                // empty note therefore becomes just "!".
                Comment = "!" + Comment;
            }

            AbonentsData.AddCash(
                guid,
                fCashToAdd,
                Comment);

            // Redirecting turns the POST into a GET, so refreshing the result page does not add
            // the cash again. For example, adding 150.5 to a client whose Currency attribute is
            // RUB leads to Add_cash.aspx?CashAdded=150.5&CurrAdded=RUB.
            Response.Redirect("Add_cash.aspx?CashAdded=" + fCashToAdd + "&CurrAdded=" + currency);
        }
    }

    /// <summary>
    /// An empty SelectedGUID hides the whole form. Otherwise the form is shown and filled from
    /// UserItem.GetUserItem for that GUID.
    /// </summary>
    private void BindUserInfo()
    {
        string guid = cClientSelecter.SelectedGUID;

        if (!String.IsNullOrEmpty(guid))
        {
            pAddCashForm.Visible = true;

            UserItem ui = UserItem.GetUserItem(guid);
            this.DisplayName.Text = ui.UiDisplayName;
            this.UserGroupName.Text = ui.UiGroupDisplayName;
            this.UserStatus.Text = TIPortal.PubFunc.BlockReasonAsStr(ui.UiBlockReason);

            this.TarifCash.Text = ui.UiCash.ToString(Resources.tiportal.CurFormatString) + " " + ui.UiCurrency;
            this.TarifBalance.Text = ui.UiBalance.ToString(Resources.tiportal.CurFormatString) + " " + ui.UiCurrency;

            // Only a negative balance is red; zero and positive balances are green.
            if (ui.UiBalance < 0)
            {
                this.TarifBalance.ForeColor = Color.Red;
            }
            else
            {
                this.TarifBalance.ForeColor = Color.Green;
            }

            this.InfoBtnText.Text = Resources.tiportal.AdminAddCash_InfoBtnText + ", " + ui.UiCurrency;

            // Проверка состояния пользователя
            // 0 - заблокирован
            if (ui.UiBillState == 0)
            {
                // Both branches set Enabled and ToolTip explicitly because control state persists
                // between postbacks. A client selected after a blocked one would otherwise keep
                // the disabled button and its tooltip.
                btnAddCash.Enabled = false;
                btnAddCash.ToolTip = Resources.tiportal.Form_AddCashUserStateError;
            }
            else
            {
                btnAddCash.Enabled = true;
                btnAddCash.ToolTip = "";
            }
        }
        else
        {
            pAddCashForm.Visible = false;
        }

        return;
    }

    /// <summary>
    /// Fires in the postback event phase, after Page_Load, so this second bind refreshes the labels
    /// for the client picked in this request.
    /// </summary>
    protected void cClientSelecter_SelectBtnClicked(object sender, EventArgs e)
    {
        BindUserInfo();
    }
}
