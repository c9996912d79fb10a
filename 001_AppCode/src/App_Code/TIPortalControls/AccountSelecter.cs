/*
 * Renders a two-list picker: choosing a group in the first drop-down refills the account list in
 * the browser through an ASP.NET client callback, and a Select button stores the chosen account in
 * session. CreateChildControls builds the table and lists, and OnPreRender restores the previous
 * choice from session on the first request and wires the onChange callback. RaiseCallbackEvent and
 * GetCallbackResult answer that callback with a pipe-delimited list, and Render registers the
 * possible values for event validation. OnSelectBtnClicked reads the posted account, saves it and
 * its group in session and raises SelectBtnClicked. AccountSelecterDesigner supplies static markup
 * for the visual designer.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Data;
using System.Security.Principal;

using System.Text;

using TrafInsp;
using TIAspNet;

namespace TIPortalControls {
    [Designer(typeof(TIPortalControls.AccountSelecterDesigner))] 
public class AccountSelecter : CompositeControl, ICallbackEventHandler
    {
        /// <summary>
        /// Session keys: the account key holds the chosen GUID and the group key the group it was
        /// chosen from. The client key is read only as a fallback when no account was chosen.
        /// </summary>
        private string sessClientVarID = "ClientGUID";
        private string sessAccountVarID = "AccountGUID";
        private string sessAccountGroupID = "AccountGroupID";
        protected Label lblAccountSelecterTitle;
        protected Label lblGroupTitle;
        protected DropDownList ddlGroups;
        protected Label lblAccountTitle;
        protected DropDownList ddlAccounts;
        protected Button btnSelect;
        
        /// <summary>
        /// Default list type; recomputed by SelectedListType and set by OnSelectBtnClicked from the
        /// chosen group.
        /// </summary>
        APIListType selectedListType = APIListType.TI_ABON;
        protected RequiredFieldValidator valAccounts;

        string selectedGUID;

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        [Browsable(false)]
        public string SelectedGUID
        {
            get
            {
                return (string)Session.Current[sessAccountVarID];
            }
            
        }
        [Browsable(false)]
        public APIListType SelectedListType
        {
            // Derived on each read from the session GUID. A GUID known to AbonData.AbonExists is
            // an account (TI_ABON), any other non-empty GUID is treated as an account group, and
            // an empty one falls back to TI_ABON.
            get
            {
                if (!string.IsNullOrEmpty(SelectedGUID))
                {
                    if (AbonData.AbonExists(SelectedGUID))
                    {
                        selectedListType = APIListType.TI_ABON;
                    }
                    else
                    {
                        selectedListType = APIListType.TI_ACCOUNT_GROUP;
                    }
                }
                else
                {
                    selectedListType = APIListType.TI_ABON;
                }
                return selectedListType;
            }
        }

      protected override void OnInit(EventArgs e)
      {
        base.OnInit(e);
        // Asks the page to encrypt view state while this control is on it.
        this.Page.RegisterRequiresViewStateEncryption();
      }

        protected override void OnPreRender(EventArgs e)
        {
            // The selection is restored only on the initial request; on postbacks and callbacks
            // the lists keep their posted or view-state values.
            if (!Page.IsPostBack && !Page.IsCallback)
            {
                // Binds the lists with the sources set in CreateChildControls, where the account
                // source came from the first group item, All.
                DataBind();
                selectedGUID = (string)Session.Current[sessAccountVarID];
                if (!string.IsNullOrEmpty(selectedGUID))
                {
                    if (AbonData.AbonExists(selectedGUID))
                    {
                        string selectedGroupID = (string)Session.Current[sessAccountGroupID];
                        if (!string.IsNullOrEmpty(selectedGroupID))
                        {
                            ddlGroups.SelectedValue = selectedGroupID;
                            // The account list is rebound for the stored group so that the stored
                            // GUID exists in it before it is selected below.
                            ddlAccounts.DataSource = AbonentsData.GetAccountNames(selectedGroupID);
                            ddlAccounts.DataBind();
                        }
                        else
                        {
                            ddlGroups.SelectedValue = "All";
                        }
                    }
                    else
                    {
                        // A GUID that is not an account is taken to be an account group, so the
                        // list is filled from the AccGroups entry.
                        ddlGroups.SelectedValue = "AccGroups";
                        ddlAccounts.DataSource = AbonentsData.GetAccountNames("AccGroups");
                        ddlAccounts.DataBind();
                        selectedListType = APIListType.TI_ACCOUNT_GROUP;
                    }
                    ddlAccounts.SelectedValue = selectedGUID;
                }
                else
                {
                    // With no stored account, the client GUID is preselected under All.
                    selectedGUID = (string)Session.Current[sessClientVarID];
                    if (!string.IsNullOrEmpty(selectedGUID))
                    {
                        ddlGroups.SelectedValue = "All";
                        ddlAccounts.SelectedValue = selectedGUID;
                    }
                }
            }

            // The callback result has the form GUID|Name||GUID|Name||. Splitting on || leaves an
            // empty last element, so the loop stops one short; for example g1|Ann||g2|Bob|| yields
            // two options.
            string script = @"<script language='JavaScript'> 
function AccountSelecterClCallBack(result, context)
{   
    var lstAccounts = document.forms[0].elements['" + ddlAccounts.ClientID + @"'];
    if (!lstAccounts) return;

    lstAccounts.innerHTML = '';
    //alert(result);
    var rows = result.split('||');
    for (var i = 0; i < rows.length - 1; ++i)
    {
        var fields = rows[i].split('|');
        var GUID = fields[0];
        var DisplayName = fields[1];
        var option = document.createElement('option');
        option.value = GUID;
        option.text = DisplayName;
        lstAccounts.appendChild(option);
    }
}
</script>";
            if (this.Page.ClientScript.IsClientScriptBlockRegistered("ClientSelecterScript") == false)
            {
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "AccountSelecterScript", script);
                
            }
            // Each change of the group list sends its current value to RaiseCallbackEvent and
            // passes the returned string to AccountSelecterClCallBack.
            string callbackEventReference = this.Page.ClientScript.GetCallbackEventReference(this, "document.forms[0].elements['" + ddlGroups.ClientID + "'].value", "AccountSelecterClCallBack", "null");
            ddlGroups.Attributes["onChange"] = callbackEventReference; 
            
            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Event validation values can only be registered during Render. Group values and
            // account GUIDs are registered because the account options are built in the browser
            // and the group value is checked by ValidateEvent in the callback.
            base.Render(writer);
            foreach (ListItem item in ddlGroups.Items)
            {
                this.Page.ClientScript.RegisterForEventValidation(ddlGroups.UniqueID, item.Value);
            }
            DataSet dsAbonents = AbonentsData.GetAllAccountSelecterGUIDs();
            if (dsAbonents != null)
            {
                foreach (DataRow row in dsAbonents.Tables[0].Rows)
                {
                    this.Page.ClientScript.RegisterForEventValidation(ddlAccounts.UniqueID, row["GUID"].ToString());
                }
            }
        }
      protected override void CreateChildControls()
      {
          Controls.Add(new LiteralControl("<table class='color' align='center'>"));
          Controls.Add(new LiteralControl("<tr>"));

          Controls.Add(new LiteralControl("<td class='lgrtit' align='center' colspan='2'>"));
          lblAccountSelecterTitle = new Label();
          lblAccountSelecterTitle.ID = "lblAccountSelecterTitle";
          lblAccountSelecterTitle.EnableViewState = false;
          lblAccountSelecterTitle.Text = Resources.tiportal.AccountSelecter_AccountChooseTitle;
          Controls.Add(lblAccountSelecterTitle);
          Controls.Add(new LiteralControl("</td>"));
          Controls.Add(new LiteralControl("</tr>"));

          Controls.Add(new LiteralControl("<tr>"));
          Controls.Add(new LiteralControl("<td class='lgray1' align='right'>"));
          lblGroupTitle = new Label();
          lblGroupTitle.ID = "lblGroupTitle";
          lblGroupTitle.EnableViewState = false;
          lblGroupTitle.Text = Resources.tiportal.Form_GroupTitle;
          Controls.Add(lblGroupTitle);
          Controls.Add(new LiteralControl("</td>"));
          Controls.Add(new LiteralControl("<td class='lgray2l'>"));
          ddlGroups = new DropDownList();
          ddlGroups.ID = "ddlGroups";
          ddlGroups.DataSource = TarGroupsData.GetGroupNames1();
          ddlGroups.DataValueField = "GUID";
          ddlGroups.DataTextField = "DisplayName";
          // Fixed entries come first: All for everyone, AccGroups for every level except
          // supervisor, and NotInGroup for administrators only. AppendDataBoundItems keeps them
          // ahead of the bound groups.
          ddlGroups.Items.Add(new ListItem(Resources.tiportal.Form_AllClients, "All"));
          if (TIIdentity.Current.PermLevel != APIPermLevel.TI_PL_SUPERVISOR)
          {
              ddlGroups.Items.Add(new ListItem(Resources.tiportal.Form_AccGroupsTitle, "AccGroups"));
          }
          if (TIIdentity.Current.PermLevel == APIPermLevel.TI_PL_ADMINISTRATOR)
          {
              ddlGroups.Items.Add(new ListItem(Resources.tiportal.Admin_OutOfGroup, "NotInGroup"));
          }
          ddlGroups.AppendDataBoundItems = true;


          Controls.Add(ddlGroups);


          Controls.Add(new LiteralControl("</td>"));
          Controls.Add(new LiteralControl("</tr>"));

          Controls.Add(new LiteralControl("<tr>"));
          Controls.Add(new LiteralControl("<td class='lgray1' align='right'>"));
          lblAccountTitle = new Label();
          lblAccountTitle.ID = "lblAccountTitle";
          lblAccountTitle.EnableViewState = false;
          lblAccountTitle.Text = Resources.tiportal.Form_ClientAccGrTitle;
          Controls.Add(lblAccountTitle);
          Controls.Add(new LiteralControl("</td>"));
          Controls.Add(new LiteralControl("<td class='lgray2l'>"));
          ddlAccounts = new DropDownList();
          ddlAccounts.ID = "ddlAccounts";
          // No group has been chosen yet, so SelectedValue is the first fixed item, All.
          ddlAccounts.DataSource = AbonentsData.GetAccountNames(ddlGroups.SelectedValue.ToString());
          ddlAccounts.DataValueField = "GUID";
          ddlAccounts.DataTextField = "DisplayName";
          Controls.Add(ddlAccounts);

          Controls.Add(new LiteralControl("</td>"));
          Controls.Add(new LiteralControl("</tr>"));

          {
              Controls.Add(new LiteralControl("<tr>"));
              Controls.Add(new LiteralControl("<td class='lgray2' align='center' colspan='2'>"));
              btnSelect = new Button();
              btnSelect.ID = "btnSelect";
              btnSelect.Text = Resources.tiportal.Form_btnSelectTitle;
              // The button and the validator share a validation group, so an empty account list
              // blocks the click and shows the error message.
              btnSelect.ValidationGroup = "vgAccountSel";
              btnSelect.Click += new EventHandler(OnSelectBtnClicked);
              Controls.Add(btnSelect);

              valAccounts = new RequiredFieldValidator();
              valAccounts.ID = "valAccounts";
              valAccounts.ValidationGroup = "vgAccountSel";
              valAccounts.Display = ValidatorDisplay.Dynamic;
              valAccounts.SetFocusOnError = true;
              valAccounts.ErrorMessage = "<br/>" + Resources.tiportal.AccountSelecter_NoElemToSelErrMsg;
              valAccounts.ControlToValidate = ddlAccounts.ID;
              Controls.Add(valAccounts);
              Controls.Add(new LiteralControl("</td>"));
              Controls.Add(new LiteralControl("</tr>"));
          }

          Controls.Add(new LiteralControl("</table>"));
      }
      public override void DataBind()
      {
          // Creates the child controls first so the lists exist before they are bound.
          EnsureChildControls();
          base.DataBind();
      }
      protected string returnvalue;
      public virtual void RaiseCallbackEvent(string eventArgument)
      {
          try
          {
              // Throws when the group value was not registered during Render; the catch then
              // returns one option with an empty value and the text Not valid!.
              Page.ClientScript.ValidateEvent(ddlGroups.UniqueID, eventArgument);

              StringBuilder outputstring = new StringBuilder();

              // Each account row becomes GUID|DisplayName followed by ||, the format the client
              // script parses; a null DataSet gives an empty string and so an empty list.
              DataSet dsGroups = AbonentsData.GetAccountNames(eventArgument);
              if (dsGroups != null)
              {
                  foreach (DataRow group in dsGroups.Tables[0].Rows)
                  {
                      outputstring.Append(group["GUID"]);
                      outputstring.Append('|');
                      outputstring.Append(group["DisplayName"]);
                      outputstring.Append("||");
                  }
              }

              returnvalue = outputstring.ToString();
          }
          catch
          {
              returnvalue = "|Not valid!||";
          }
      }
      public virtual string GetCallbackResult()
      {
          // Returns the string stored by the RaiseCallbackEvent call that precedes it in the same
          // callback.
          return returnvalue;
      }

        event EventHandler SelectBtnClickedHandler;

        /// <summary>
        /// Subscribers are kept in a private delegate; OnSelectBtnClicked checks it for null before
        /// reading the posted account.
        /// </summary>
        public event EventHandler SelectBtnClicked
        {
            add
            {
                SelectBtnClickedHandler += value;
            }
            remove
            {
                SelectBtnClickedHandler -= value;
            }
        }

        public void OnSelectBtnClicked(object sender, EventArgs e)
        {
            if (SelectBtnClickedHandler != null)
            {
                // The account is read straight from the posted form because its options may have
                // been added by the client script. With no subscribers, the field keeps whatever
                // value it already had.
                selectedGUID = Page.Request.Form[ddlAccounts.UniqueID];
            }
            if (selectedGUID != null)
            {
                // AccGroups marks the choice as an account group; every other group entry yields
                // TI_ABON.
                string groupID = ddlGroups.SelectedValue.ToString();
                if (groupID == "AccGroups")
                {
                    selectedListType = APIListType.TI_ACCOUNT_GROUP;
                }
                else
                {
                    selectedListType = APIListType.TI_ABON;
                }
                Session.Current[sessAccountVarID] = selectedGUID;
                Session.Current[sessAccountGroupID] = groupID;
                
                // The list is rebound for the chosen group so the posted GUID can be selected on
                // the server side.
                ddlAccounts.Items.Clear();
                ddlAccounts.DataSource = AbonentsData.GetAccountNames(groupID);
                ddlAccounts.DataBind();
                try
                {
                    // Selecting a GUID missing from the rebound list throws, and the empty catch
                    // swallows it, so the event is then not raised. The catch also swallows
                    // anything thrown by subscribers.
                    ddlAccounts.SelectedValue = selectedGUID;
                    SelectBtnClickedHandler(this, e);
                }
                catch
                {}
            }
            else
            {
                selectedListType = APIListType.TI_ABON;
            }
        }

    }

    public class AccountSelecterDesigner : ControlDesigner
    {
        protected override string GetEmptyDesignTimeHtml()
        {
            // Static copy of the runtime table with empty lists, shown by the designer;
            // GetDesignTimeHtml always returns it.
            String sTestString = 
@"<div>
  <table class='color' align='center'>
    <tr>
      <td class='lgrtit' align='center' colspan='2'>
        <span>"
        + Resources.tiportal.AccountSelecter_AccountChooseTitle
        + @"</span>
      </td>
  </tr>
  <tr>
    <td class='lgray1' align='right'>
      <span>" + Resources.tiportal.Form_GroupTitle + @"</span>
    </td>
    <td class='lgray2l'>
      <select></select>
    </td>
  </tr>
  <tr>
    <td class='lgray1' align='right'>
      <span>"
        + Resources.tiportal.Form_ClientAccGrTitle
        + @"</span>
    </td>
    <td class='lgray2l'>
      <select></select>
    </td>
  </tr>
  <tr>
    <td class='lgray2' align='center' colspan='2'>
      <input type='submit' value='" + Resources.tiportal.Form_btnSelectTitle + @"' />
      <span style='color:Red;display:none;'><br/>" + Resources.tiportal.AccountSelecter_NoElemToSelErrMsg + @"</span>
    </td>
  </tr>
</table>
</div>";
            return CreatePlaceHolderDesignTimeHtml(sTestString);
        }
        protected override string GetErrorDesignTimeHtml(Exception e)
        {
            // Shows the exception message in the designer placeholder instead of the control.
            String sErrorMessage = String.Format("Component cannot displayed.<br/>Exception: {0}", e.Message);
            return CreatePlaceHolderDesignTimeHtml(sErrorMessage);
        }
        public override string GetDesignTimeHtml()
        {
            return GetEmptyDesignTimeHtml();
        }
    }
}
