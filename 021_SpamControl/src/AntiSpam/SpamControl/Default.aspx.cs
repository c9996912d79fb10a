/*
 * Serves a plain-text control endpoint for an anti-spam plug-in, with the branch chosen by the
 * "action" query parameter. No action returns a fixed online text, and "get_config" returns the
 * plug-in's rule listing for the general config rule id. "tag_message" checks a message id and a
 * spam or ham tag, then passes them to the plug-in. Replies go through GenTextResponse, and a
 * caught exception becomes an error text carrying its message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using System.Data.SqlTypes;

using GalleTia.Portal.UI.BasePages;

using TrafInsp;

namespace GalleTia.Portal.UI.Admin
{
    public partial class SpamControl : BasePage
    {
        private const int PlugInID_AntiSpamPlugIn = 7;

        private const string QueryParameterName_Action = "action";

        private const string Action_GetConfig = "get_config";
        private const string Action_TagMessage = "tag_message";

        private const string QueryParameterName_MessageID = "message_id";
        private const string QueryParameterName_Tag = "tag";

            private const int Tag_Invalid = 13;
            private const int Tag_Spam = -1;
            private const int Tag_Ham = 1;

        private const string RuleID_GeneralConfig = ":config:";

        private const string SuccessText_Online = "Beep... Beep... It's Lunohod-1";
        private const string SuccessText_MessageTagged = "Success: message is tagged";

        protected void GenTextResponse(string Text)
        {
            // Clearing first discards any buffered page output, so the body holds only the given
            // text.
            this.Response.Clear();
            this.Response.ContentType = "text/plain; charset=utf-8";
            this.Response.Write(Text);
        }

        protected void GenErrorResponse(string ErrorMessage)
        {
            // Error replies share this prefix, which sets them apart from the success texts.
            GenTextResponse("SpamControl Error: " + ErrorMessage);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Permissions are raised before the service is fetched, for every action including
                // the bare online reply.
                TIIdentity.Current.ElevatePerm();

                TrafInsp.ITrafInspAdmin TI = TIIdentity.Current.TIService();

                string ActionName = this.Request.QueryString[QueryParameterName_Action];

                // A missing or empty action acts as a liveness check.
                if (String.IsNullOrEmpty(ActionName))
                {
                    GenTextResponse(SuccessText_Online);
                    return;
                }

                if (ActionName == Action_GetConfig)
                {
                    // The argument 7 has the same value as PlugInID_AntiSpamPlugIn.
                    Interop.TIAntiSpam.ITIAntiSpamController TIAS = (Interop.TIAntiSpam.ITIAntiSpamController)TI.GetPluginIntf(7);

                    GenTextResponse(TIAS.ListRules(RuleID_GeneralConfig, String.Empty));
                    return;
                }

                if (ActionName == Action_TagMessage)
                {
                    string id = this.Request.QueryString[QueryParameterName_MessageID];
                    if (String.IsNullOrEmpty(id))
                    {
                        GenErrorResponse("No message id");
                        return;
                    }

                    int tag = Tag_Invalid;
                    // TryParse writes 0 when parsing fails, replacing Tag_Invalid, and 0 fails the
                    // check below. For example, tag=abc or a missing tag gives "Bad tag", while
                    // tag=-1 tags spam and tag=1 tags ham.
                    Int32.TryParse(this.Request.QueryString[QueryParameterName_Tag], out tag);
                    if (tag != Tag_Spam && tag != Tag_Ham)
                    {
                        GenErrorResponse("Bad tag");
                        return;
                    }

                    Interop.TIAntiSpam.ITIAntiSpamController TIAS = (Interop.TIAntiSpam.ITIAntiSpamController)TI.GetPluginIntf(7);

                    // The plug-in's boolean result selects the success text or the failure text.
                    bool result = TIAS.TagMessage(id, tag);

                    if (result)
                        GenTextResponse(SuccessText_MessageTagged);
                    else
                        GenErrorResponse("Plug-in failed to tag the message");

                    return;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from elevation, the service or the plug-in are reported here as text
                // instead of propagating out of the page.
                GenErrorResponse(ex.Message);
            }
        }
    }
}
