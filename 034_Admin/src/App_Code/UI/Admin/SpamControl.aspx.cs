/*
 * Answers plain-text requests that drive an anti-spam plug-in through query-string actions.
 * Page_Load elevates permissions, gets the admin service, then dispatches on the action value. No
 * action returns a fixed liveness text, get_config returns the plug-in's general configuration
 * rules, and tag_message marks one message as spam or ham. Every reply, including caught
 * exceptions, goes through GenTextResponse, which replaces any buffered output.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace GalleTia.Portal.UI.Admin
{
	/// <summary>
	/// Web handler for external spam management processes.
	/// </summary>
	public class SpamControl : BasePages.BasePage
	{
		#region Const

		/// <summary>
		/// Plug-in number passed to GetPluginIntf by both actions.
		/// </summary>
		private const int PlugInID_AntiSpamPlugIn = 7;

		private const string QueryParameterName_Action = "action";

		private const string Action_GetConfig = "get_config";
		private const string Action_TagMessage = "tag_message";

		private const string QueryParameterName_MessageID = "message_id";

		private const string QueryParameterName_Tag = "tag";
		private const int Tag_Invalid = 13;
		/// <summary>
		/// Only -1 (spam) and 1 (ham) pass the tag check; any other parsed value is rejected.
		/// </summary>
		private const int Tag_Spam = -1;
		private const int Tag_Ham = 1;

		private const string RuleID_GeneralConfig = ":config:";

		private const string SuccessText_Online = "Beep... Beep... It's Lunohod-1";
		private const string SuccessText_MessageTagged = "Success: message is tagged";

		#endregion Const
		#region User properties

		#endregion Properties

		protected void GenTextResponse(string Text)
		{
			// Clearing first makes the reply consist only of this text.
			Response.Clear();
			Response.ContentType = "text/plain; charset=utf-8";
			Response.Write(Text);
		}

		protected void GenErrorResponse(string ErrorMessage)
		{
			GenTextResponse("SpamControl Error: " + ErrorMessage);
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			try
			{
				TrafInsp.TIIdentity.Current.ElevatePerm();
				TrafInsp.ITrafInspAdmin A = TrafInsp.TIIdentity.Current.TIService();

				string Action = Request.QueryString[QueryParameterName_Action];
				// A missing or empty action works as a liveness probe.
				if (string.IsNullOrEmpty(Action))
				{
					GenTextResponse(SuccessText_Online);
					return;
				}

				// An action matching neither case writes nothing and ends the handler.
				switch (Action)
				{
					case Action_GetConfig:
						if (TIPortal.TI.IsAntiSpamOn())
						{
							Interop.TIAntiSpam.ITIAntiSpamController AntiSpamCtrl = (Interop.TIAntiSpam.ITIAntiSpamController)A.GetPluginIntf(PlugInID_AntiSpamPlugIn);
							GenTextResponse(AntiSpamCtrl.ListRules(RuleID_GeneralConfig, string.Empty));
						}
						else
						{
							GenTextResponse("Plugin disabe");
						}
						return;
					case Action_TagMessage:
						string Message_ID = Request.QueryString[QueryParameterName_MessageID];
						if (string.IsNullOrEmpty(Message_ID))
						{
							GenErrorResponse("No message id");
							return;
						}

						int Tag = Tag_Invalid;
						// On a missing or non-numeric tag, TryParse sets Tag to 0 rather than
						// leaving 13, and 0 still fails the check below; tag=-1 passes as spam.
						int.TryParse(Request.QueryString[QueryParameterName_Tag], out Tag);
						if (Tag != Tag_Spam && Tag != Tag_Ham)
						{
							GenErrorResponse("Bad tag");
							return;
						}

						Interop.TIAntiSpam.ITIAntiSpamController AntiSpamCtrl_Tag = (Interop.TIAntiSpam.ITIAntiSpamController)A.GetPluginIntf(PlugInID_AntiSpamPlugIn);
						bool Res = AntiSpamCtrl_Tag.TagMessage(Message_ID, Tag);
						if (Res)
						{
							GenTextResponse("Success: message is tagged_" + Message_ID);
						}
						else
						{
							GenErrorResponse("Plug-in failed to tag the message");
						}

						return;
				}
			}
			catch (Exception Err)
			{
				// Any exception above becomes a text error reply carrying its message.
				GenErrorResponse(Err.Message);
			}
		}
	}
}
