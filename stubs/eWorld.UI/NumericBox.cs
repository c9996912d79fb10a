// Stand-in for the eWorld.UI vendor library, written from the portal's callers.
// A numeric box is a plain text box; its settings come from the markup.
using System.Web.UI.WebControls;

namespace eWorld.UI
{
    public class NumericBox : TextBox
    {
        public int DecimalPlaces
        {
            get
            {
                object o = ViewState["DecimalPlaces"];
                return o == null ? -1 : (int)o;
            }
            set
            {
                ViewState["DecimalPlaces"] = value;
            }
        }

        public bool PositiveNumber
        {
            get
            {
                object o = ViewState["PositiveNumber"];
                return o != null && (bool)o;
            }
            set
            {
                ViewState["PositiveNumber"] = value;
            }
        }

        public bool RealNumber
        {
            get
            {
                object o = ViewState["RealNumber"];
                return o == null || (bool)o;
            }
            set
            {
                ViewState["RealNumber"] = value;
            }
        }
    }
}
