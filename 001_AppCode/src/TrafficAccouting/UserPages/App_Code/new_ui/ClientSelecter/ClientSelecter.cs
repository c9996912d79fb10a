/*
 * Composite control that lets a user pick a group, then a client of that group, and keeps the
 * chosen client GUID in the session entry "ClientGUID". Changing the group fires an ASP.NET client
 * callback: RaiseCallbackEvent builds a "GUID|Name||" list for that group, GetCallbackResult hands
 * it back, and the registered script rebuilds the client options in the browser. Because those
 * options are created in the browser, Render registers client GUIDs for event validation so that a
 * postback carrying one of them is accepted. The select button stores the posted GUID and raises
 * SelectBtnClicked, while ClientSelecterDesigner supplies a static mockup for the designer.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Data;
using System.ComponentModel;
using System.ComponentModel.Design;
using Resources;
using TrafInsp;
/// <summary>
/// Summary description for ClientSelecter
/// </summary>
namespace TIPortalControls
{
	[DesignerAttribute(typeof(ClientSelecterDesigner))]
	public class ClientSelecter : CompositeControl, ICallbackEventHandler
	{
		protected Label lblClientSelecterTitle;
		protected Label lblGroupTitle;
		protected DropDownList ddlGroups;
		protected Label lblClientTitle;
		protected DropDownList ddlClients;
		protected Button btnSelect;
		protected RequiredFieldValidator valClients;

		/// <summary>
		/// Holds the callback output between RaiseCallbackEvent and GetCallbackResult, which
		/// ASP.NET calls in that order within one callback request.
		/// </summary>
		protected string returnvalue;
		string selectedGUID = null; //variable for admin selected client from popup menu
		string sessClientVarID = "ClientGUID"; //session var to store selected GUID

		/// <summary>
		/// Renders the control's outer element as a div around the table.
		/// </summary>
		protected override HtmlTextWriterTag TagKey 
		{
			get 
			{
				return HtmlTextWriterTag.Div;
			}
		}

		/// <summary>
		/// Null until a client has been selected in this session.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string SelectedGUID
		{
			get 
			{
                return (string)TIAspNet.Session.Current[sessClientVarID];
			}
		}

		protected override void OnInit(EventArgs e)
		{
            base.OnInit(e);            
			// Makes the page encrypt its view state whenever this control is on it.
			this.Page.RegisterRequiresViewStateEncryption() ;
		}
		protected override void OnPreRender(EventArgs e) 
		{ 
			//assign group combobox contents after initialization
			selectedGUID = (string)TIAspNet.Session.Current[sessClientVarID];
			// The lists are bound only on a first, non-callback request. A client saved in the
			// session is then preselected, with the group set to "All", since the client list was
			// bound for "All" when it was created.
			if (!Page.IsPostBack && !Page.IsCallback) 
			{
				DataBind();
				if (!String.IsNullOrEmpty(selectedGUID) && ddlClients.Items.FindByValue(selectedGUID) != null)
				{
					ddlGroups.SelectedValue = "All";
					ddlClients.SelectedValue = selectedGUID;
				}
			}
            
			//Add call back js function
			if (!Page.ClientScript.IsClientScriptBlockRegistered("ClientSelecterScript"))
			{
				// The callback result is split on "||", and each piece is split on "|". The last
				// piece is skipped because the result ends with "||": for "g1|Ann||g2|Bob||" the
				// pieces are "g1|Ann", "g2|Bob" and "", which gives two options.
				string sJS = "<script language='JavaScript'> \r\n"+
					"function ClientSelecterClCallBack(result, context)\r\n"+
					"{\r\n"+
					"    var lstClients = document.forms[0].elements['" + ddlClients.ClientID + "'];\r\n"+
					"    if (!lstClients) return;\r\n\r\n"+
					"    lstClients.innerHTML = '';\r\n"+
					"    //alert(result);\r\n"+
					"    var rows = result.split('||');\r\n"+
					"    for (var i = 0; i < rows.length - 1; ++i)\r\n"+
					"    {\r\n"+
					"        var fields = rows[i].split('|');\r\n"+
					"        var GUID = fields[0];\r\n"+
					"        var DisplayName = fields[1];\r\n"+
					"        var option = document.createElement('option');\r\n"+
					"        option.value = GUID;\r\n"+
					"        option.innerHTML = DisplayName;\r\n"+
					"        lstClients.appendChild(option);\r\n"+
					"    }\r\n}\r\n</script>";
				Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "ClientSelecterScript", sJS);
			}
			// The browser passes the group drop-down's current value as the callback argument,
			// with null as the context.
			string callbackReference = Page.ClientScript.GetCallbackEventReference(this, 
				"document.forms[0].elements['" + ddlGroups.ClientID + "'].value", 
				"ClientSelecterClCallBack", "null");
			ddlGroups.Attributes["onChange"] = callbackReference;
		
			base.OnPreRender (e);
		}

		// Register dynamically added items with Event Validation to prevent fake ids
		protected override void Render(HtmlTextWriter writer)
		{
			// Event validation values are registered here because ASP.NET accepts such
			// registration only while rendering.
			base.Render(writer);
			foreach (ListItem group in ddlGroups.Items)
			{
				Page.ClientScript.RegisterForEventValidation(ddlGroups.UniqueID, group.Value);
			}

			// Every client GUID from the "All" list is registered, so a client placed in the list
			// by the callback passes validation on postback as long as it appears in that list.
			DataSet ds = AbonentsData.GetClientNames("All");
			if (ds != null)
			{
				foreach (DataRow row in ds.Tables[0].Rows)
				{
					Page.ClientScript.RegisterForEventValidation(ddlClients.UniqueID, row["GUID"].ToString());
				}
			}
		}

		protected override void CreateChildControls()
		{
			// Outer table
			Controls.Add(new LiteralControl("<table class='color' align='center'>"));
				Controls.Add(new LiteralControl("<tr>"));
					Controls.Add(new LiteralControl("<td class='lgrtit' align='center' colspan='2'>"));
						lblClientSelecterTitle = new Label();
						lblClientSelecterTitle.ID = "lblClientSelecterTitle";
						lblClientSelecterTitle.EnableViewState = false;
						lblClientSelecterTitle.Text = tiportal.Form_AbonChooseTitle;
						Controls.Add(lblClientSelecterTitle);
					Controls.Add(new LiteralControl("</td>"));
				Controls.Add(new LiteralControl("</tr>"));
	
				Controls.Add(new LiteralControl("<tr>"));
					Controls.Add(new LiteralControl("<td class='lgray1' align='right'>"));
						lblGroupTitle = new Label();
						lblGroupTitle.ID = "lblGroupTitle";
						lblGroupTitle.EnableViewState = false;
						lblGroupTitle.Text = tiportal.Form_GroupTitle;
						Controls.Add(lblGroupTitle);
					Controls.Add(new LiteralControl("</td>"));
					Controls.Add(new LiteralControl("<td class='lgray2l'>"));
						ddlGroups = new DropDownList();
						ddlGroups.ID = "ddlGroups";
						ddlGroups.DataSource = TarGroupsData.GetGroupNames1(); 
						ddlGroups.DataValueField = "GUID";
						ddlGroups.DataTextField = "DisplayName";
                        
                            // The fixed entries come first, and AppendDataBoundItems below keeps
                            // them when the groups are bound. "NotInGroup" is offered only at the
                            // admin permission level.
                            ddlGroups.Items.Add(new ListItem(tiportal.Form_AllText,"All"));
                      
                         if (TIIdentity.Current.PermLevel == APIPermLevel.APIPermLevel_Admin)
                         { 
                            ddlGroups.Items.Add(new ListItem(tiportal.Admin_OutOfGroup,"NotInGroup"));
                         }

						ddlGroups.AppendDataBoundItems = true;
						Controls.Add(ddlGroups);
					Controls.Add(new LiteralControl("</td>"));
				Controls.Add(new LiteralControl("</tr>"));
				
				Controls.Add(new LiteralControl("<tr>"));
					Controls.Add(new LiteralControl("<td class='lgray1' align='right'>"));
						lblClientTitle = new Label();
						lblClientTitle.ID = "lblClientTitle";
						lblClientTitle.EnableViewState = false;
						lblClientTitle.Text = tiportal.AdminAddCash_ClientTitle;
						Controls.Add(lblClientTitle);
					Controls.Add(new LiteralControl("</td>"));
					Controls.Add(new LiteralControl("<td class='lgray2l'>"));
						ddlClients = new DropDownList();
						ddlClients.ID = "ddlClients";
						// At this point the group list holds only its fixed entries, so
						// SelectedValue is its first item, "All", and the client source is
						// requested for "All".
						ddlClients.DataSource=AbonentsData.GetClientNames(ddlGroups.SelectedValue.ToString());
						ddlClients.DataValueField = "GUID";
						ddlClients.DataTextField = "DisplayName";
						Controls.Add(ddlClients);
					Controls.Add(new LiteralControl("</td>"));
				Controls.Add(new LiteralControl("</tr>"));

				Controls.Add(new LiteralControl("<tr>"));
					Controls.Add(new LiteralControl("<td class='lgray2' align='center' colspan='2'>"));
						btnSelect = new Button();
						btnSelect.ID = "btnSelect";
						btnSelect.Text = tiportal.Form_btnSelectTitle;
						btnSelect.ValidationGroup="vgClientSel";
						btnSelect.Click += new EventHandler(OnSelectBtnClicked);
						Controls.Add(btnSelect);
		
				        // The validator shares the button's validation group, so only the select
				        // button requires a client to be chosen; an empty client list fails it.
				        valClients=new RequiredFieldValidator();
						valClients.ID = "valClients";
						valClients.ValidationGroup="vgClientSel";
						valClients.Display=ValidatorDisplay.Dynamic;
						valClients.SetFocusOnError = true;
						valClients.ErrorMessage = "<br/>"+tiportal.Form_ChAbonError;
						valClients.ControlToValidate=ddlClients.ID; 

						this.Controls.Add(valClients);
					Controls.Add(new LiteralControl("</td>"));
				Controls.Add(new LiteralControl("</tr>"));
			Controls.Add(new LiteralControl("</table>"));
		}
		
		//bind events from child controls to owner
		public override void DataBind()
		{
			// Child controls must exist before binding, otherwise the drop-downs whose data
			// sources are set in CreateChildControls would still be null here.
			EnsureChildControls();
			base.DataBind();
		}

		//methods for client validation
		public virtual void RaiseCallbackEvent(string eventArgument)
		{
			try
			{
				// ValidateEvent throws for a group value not registered in Render. Control then
				// drops to the catch, which returns a single "Not valid!" option with an empty
				// value.
				Page.ClientScript.ValidateEvent(ddlGroups.UniqueID, eventArgument);
				System.Text.StringBuilder res=new System.Text.StringBuilder();
				DataSet ds = AbonentsData.GetClientNames(eventArgument);
				if (ds != null)
				{
					foreach (DataRow row in ds.Tables[0].Rows)
					{
						res.Append(row["GUID"]);
						res.Append("|");
						// Names are HTML-encoded because the script inserts them with innerHTML;
						// the GUID goes in unencoded.
						res.Append(HttpUtility.HtmlEncode(Convert.ToString(row["DisplayName"])));
						res.Append("||");
					}
				}
				returnvalue=res.ToString();
			}
			catch
			{
				returnvalue="|Not valid!||";
			}
		}
		public virtual string GetCallbackResult()
		{
			// Returns whatever RaiseCallbackEvent stored for this request.
			return returnvalue;
		}

		//event for other page snippets overriding
		public event EventHandler SelectBtnClicked;

		public void OnSelectBtnClicked(object sender, EventArgs e)
		{
			// The client is read from the raw form post only when a handler is attached. Without
			// one, selectedGUID is still null here, because the click runs before OnPreRender sets
			// it, so nothing is stored.
			if (SelectBtnClicked!=null)
			{
				selectedGUID = Page.Request.Form[ddlClients.UniqueID];
			}
			if (selectedGUID != null)
			{
				// The session keeps the GUID even if the rebound list below does not contain it.
				TIAspNet.Session.Current[sessClientVarID] = selectedGUID;
				ddlClients.Items.Clear();

				// The list is rebound for the posted group so that its options match what the
				// browser showed after the callback.
				ddlClients.DataSource = AbonentsData.GetClientNames(ddlGroups.SelectedValue.ToString());
				ddlClients.DataBind();
                try
		        {
				    // This throws when the GUID is not in the rebound list; the catch swallows it,
				    // and SelectBtnClicked is not raised.
				    ddlClients.SelectedValue = selectedGUID;
			        //call render event for other snippets with arguments, if SelectBtnClicked!=null
			        SelectBtnClicked(this,e);
		        }
		        catch
		        {
			        // failed to find appropriated value
		        }
			}
		}
	}

	/// <summary>
	/// Custom designer - show class ClientSelecter in IDE
	/// </summary>
	public class ClientSelecterDesigner : System.Web.UI.Design.ControlDesigner 
	{
		/// <summary>
		/// Static HTML that mimics the rendered table, so the designer can show the control without
		/// any data.
		/// </summary>
		protected override string GetEmptyDesignTimeHtml() 
		{
			string str = "<div>\r\n"+
				"  <table class='color' align='center'>\r\n"+
				"    <tr>\r\n"+
				"      <td class='lgrtit' align='center' colspan='2'>\r\n"+
				"        <span>"+
							tiportal.Form_AbonChooseTitle +
						"</span>\r\n"+
				"      </td>\r\n"+
				"  </tr>\r\n"+
				"  <tr>\r\n"+
				"    <td class='lgray1' align='right'>\r\n"+
				"      <span>"+tiportal.Form_GroupTitle +"</span>\r\n"+
				"    </td>\r\n"+
				"    <td class='lgray2l'>\r\n"+
				"      <select></select>\r\n"+
				"    </td>\r\n"+
				"  </tr>\r\n"+
				"  <tr>\r\n"+
				"    <td class='lgray1' align='right'>\r\n"+
				"      <span>"+tiportal.AdminAddCash_ClientTitle+"</span>\r\n"+
				"    </td>\r\n"+
				"    <td class='lgray2l'>\r\n"+
				"      <select></select>\r\n"+
				"    </td>\r\n"+
				"  </tr>\r\n"+
				"  <tr>\r\n"+
				"    <td class='lgray2' align='center' colspan='2'>\r\n"+
				"      <input type='submit' value='"+tiportal.Form_btnSelectTitle+"' />\r\n"+
				"      <span style='color:Red;display:none;'><br/>"+tiportal.Form_ChAbonError+"</span>\r\n" +
				"    </td>\r\n"+
				"  </tr>\r\n"+
				"</table>\r\n" +
				"</div>";
			return this.CreatePlaceHolderDesignTimeHtml(str);
					
		}

		protected override string GetErrorDesignTimeHtml(Exception e) 
		{
			// Shows the exception message inside a placeholder when design-time rendering fails.
			string str = string.Format("Component cannot displayed.<br/>Exception: {0}", e.Message);
			return this.CreatePlaceHolderDesignTimeHtml(str);
		}

		public override string GetDesignTimeHtml() 
		{
			// Always shows the static mockup rather than live output.
			return this.GetEmptyDesignTimeHtml();
		}
	}
}
