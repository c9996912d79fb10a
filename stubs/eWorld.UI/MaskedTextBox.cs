// Stand-in for the eWorld.UI vendor library, written from the portal's callers.
// A masked box is a plain text box; the mask is kept but not enforced.
using System.Web.UI.WebControls;

namespace eWorld.UI
{
    public class MaskedTextBox : TextBox
    {
        public string Mask
        {
            get { return (string)ViewState["Mask"] ?? string.Empty; }
            set { ViewState["Mask"] = value; }
        }
    }
}
