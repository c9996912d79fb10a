/*
 * Lets an administrator credit money to a user or an account group chosen in an account selector.
 * Page_Load hides everything for non-admins. For admins it shows a confirmation built from the
 * query string on a fresh request, then calls BindAccountInfo. BindAccountInfo fills the labels
 * for the current selection and enables or disables the add button by billing state.
 * btnAddCash_Click sends the amount and note to the service in Serv, then redirects back with the
 * amount and currency in the query string, where Page_Load shows them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PubHelper;
using GalleTia.Portal.Infrastructure;
using BasePages;

public partial class Admin_Add_cash : Page
{
    /// <summary>
    /// Taken from the current identity when the page instance is created, so each request gets its
    /// own reference; only btnAddCash_Click uses it here.
    /// </summary>
    TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Joins server name, menu caption and quoted login, e.g. server "gw1" and login "admin"
        // give gw1 - caption - "admin".
        Master.Page.Title = TrafInsp.TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_AdminAddCash + " - \"" + TrafInsp.TIIdentity.Current.LoginName + "\"";

        // если не Админ - скрываем форму вывода
        if (!IsAdmMsgPanel1.IsAdm)
        {
            // Non-admins get the whole data block hidden and BindAccountInfo is never called, so
            // no account data is loaded for them.
            divAllData.Visible = false;
        }
        else
        {
            // Hidden on every request, postbacks included; it shows only on the first request
            // after the redirect from btnAddCash_Click.
            tblrowAddResult.Visible = false;

            if (!this.IsPostBack)
            {
                // Both values come from the redirect URL built in btnAddCash_Click; CurrAdded is
                // empty when the selection was neither a user nor a group.
                string CashAdded = Request.QueryString["CashAdded"];
                string CurrAdded = Request.QueryString["CurrAdded"];

                if (CashAdded != null)
                {
                    // Both query values are HTML-encoded because they come from the URL and go
                    // straight into the label; CashAdded=150 and CurrAdded=EUR give the resource
                    // text followed by " 150 EUR.".
                    lblAddResult.Text = Resources.tiportal.Form_AddCashAddedInfo + " " + HttpUtility.HtmlEncode(CashAdded) + " " + HttpUtility.HtmlEncode(CurrAdded) + ".";
                    tblrowAddResult.Visible = true;
                }
            }

            // запускаем процесс обновления инфо
            BindAccountInfo();
        }
    }

    protected void btnAddCash_Click(object sender, EventArgs e)
    {
        // Continues only if the page's validators passed; otherwise nothing is credited and the
        // form re-renders.
        if (this.Page.IsValid)
        {
            string _TreeNodeGUID = cAccountSelecter.SelectedGUID;

            // With no account selected nothing is credited and no redirect happens.
            if (!String.IsNullOrEmpty(_TreeNodeGUID))
            {
                TrafInsp.APIListType _ListType = cAccountSelecter.SelectedListType;
                // Parsed with the current culture; text that is not a number throws a
                // FormatException here.
                double cashToAdd = Double.Parse(txbFCashToAdd.Text);
                string currency = "";
                // The currency is only used in the redirect message; for any other list type it
                // stays empty.
                if (_ListType == TrafInsp.APIListType.USERS) { currency = AbonData.GetAbAttr(_TreeNodeGUID, "Currency"); }
                else if (_ListType == TrafInsp.APIListType.ACC_GROUPS) { currency = AccGroupData.GetAccGroupAttr(_TreeNodeGUID, "Currency"); }
                string AdmNoteReason = AdmNote.Value;
                if (chbUserVisComment.Checked) 
                {
                    // A checked box marks the note with a leading "!", so "refund" is sent as
                    // "!refund" and an empty note as "!".
                    AdmNoteReason = "!" + AdmNoteReason;
                }   

                // The credit is applied here, before the redirect, so an exception from the
                // service leaves the page without any confirmation.
                Serv.UserAddCash(_ListType, (object)_TreeNodeGUID, (object)cashToAdd, (object)AdmNoteReason);

                // перезагружаем страничку, чтобы избежать перерасчета результата
                Response.Redirect("Add_cash.aspx?CashAdded=" + cashToAdd.ToString() + "&CurrAdded=" + currency);
            }
        }
    }

    // привязать инфо об аккаунте в таблице информации
    private void BindAccountInfo()
    {
        // Reads the selector's current state on each call, so the same method serves Page_Load and
        // the selector's button event.
        string _TreeNodeGUID = cAccountSelecter.SelectedGUID;
        if (!String.IsNullOrEmpty(_TreeNodeGUID))
        {
            // отображаем форму данных
            pAddCashForm.Visible = true;

            if (cAccountSelecter.SelectedListType == TrafInsp.APIListType.USERS)
            {
                UserItem _UserData = UserItem.GetUserItem(_TreeNodeGUID);

                // заполняем поля
                lblDisplayName.Text = _UserData.UiDisplayName;
                lblGroupName.Text = _UserData.UiGroupDisplayName;
                lblStatus.Text = TIPortal.PubFunc.BlockReasonAsStr(_UserData.UiBlockReason);
                // Cash and balance share the resource format string and the account's currency,
                // e.g. 12.5 with format "0.00" and "EUR" shows "12.50 EUR".
                lblCash.Text = _UserData.UiCash.ToString(Resources.tiportal.CurFormatString) + " " + _UserData.UiCurrency;                
                lblBalance.Text = _UserData.UiBalance.ToString(Resources.tiportal.CurFormatString) + " " + _UserData.UiCurrency;
                
                // показываем, отрицательный баланс или нет
                if (_UserData.UiBalance < 0)
                    lblBalance.ForeColor = System.Drawing.Color.Red;
                else
                    lblBalance.ForeColor = System.Drawing.Color.Green;

                InfoBtnText.Text = Resources.tiportal.AdminAddCash_InfoBtnText + ", " + _UserData.UiCurrency;

                // Если учет аккаунта отключен (0), то не начисляем денег.
                if (_UserData.UiBillState == 0)
                {
                    // A billing state of 0 disables the button with an explanatory tooltip; any
                    // other value re-enables it and clears the tooltip, which matters because the
                    // same button is reused after the selection changes.
                    btnAddCash.Enabled = false;
                    btnAddCash.ToolTip = Resources.tiportal.Form_AddCashUserStateError;                    
                }
                else
                {
                    btnAddCash.Enabled = true;
                    btnAddCash.ToolTip = "";                    
                }
            }
            else if (cAccountSelecter.SelectedListType == TrafInsp.APIListType.ACC_GROUPS)
            {
                AccGroupData _GroupData = AccGroupData.GetAccGroupData(_TreeNodeGUID);

                lblDisplayName.Text = _GroupData.AcgDisplayName;
                // A group has no parent group, so this label shows the fixed account-groups title
                // instead.
                lblGroupName.Text = Resources.tiportal.Form_AccGroupsTitle;
                lblStatus.Text = TIPortal.PubFunc.BlockReasonAsStr(_GroupData.AcgBlockReason);
                lblCash.Text = _GroupData.AcgCash.ToString(Resources.tiportal.CurFormatString) + " " + _GroupData.AcgCurrency;
                lblBalance.Text = _GroupData.AcgBalance.ToString(Resources.tiportal.CurFormatString) + " " + _GroupData.AcgCurrency;

                // показываем, отрицательный баланс или нет
                if (_GroupData.AcgBalance < 0)
                    lblBalance.ForeColor = System.Drawing.Color.Red;
                else
                    lblBalance.ForeColor = System.Drawing.Color.Green;

                InfoBtnText.Text = Resources.tiportal.AdminAddCash_InfoBtnText + ", " + _GroupData.AcgCurrency;

                // Если учет аккаунта отключен (0), то не начисляем денег.
                if (_GroupData.AcgBillState == 0)
                {
                    btnAddCash.Enabled = false;
                    btnAddCash.ToolTip = Resources.tiportal.Form_AddCashAccGrStateError;
                }
                else
                {
                    btnAddCash.Enabled = true;
                    btnAddCash.ToolTip = "";
                }
            }
        }
        else
        {
            // иначе скрываем форму
            pAddCashForm.Visible = false;
        }
    }

    /// <summary>
    /// Runs after Page_Load has already bound once, binding again so the labels follow the
    /// selection as it stands after the selector's click.
    /// </summary>
    protected void cAccountSelecter_SelectBtnClicked(object sender, EventArgs e)
    {
        // запускаем процесс обновления инфо
        BindAccountInfo();
    }
}
