/*
 * Renders message lists into a Web Forms Panel. Each Messages call appends one more table built by
 * TIPortal.PageUI.GetMessagesTable and makes the panel visible. When the panel is null, messages
 * are dropped without an error.
 */
using System.Collections.Generic;


using System.Web;
using System.Web.UI.WebControls;

using System.Web.UI;

using GalleTia.Portal.Common;

namespace GalleTia.Portal.Infrastructure
{
    public class WebFormOutput:Output
    {
        private Panel _parentControl;
        public WebFormOutput(Panel panel)
        {
            _parentControl = panel;
        }
        public override void Messages(List<Message> ListMessage)
        {
            if(_parentControl!=null)
            {
                _parentControl.Controls.Add(TIPortal.PageUI.GetMessagesTable(ListMessage));
                _parentControl.Visible = true;
            }
        }
    }
}
