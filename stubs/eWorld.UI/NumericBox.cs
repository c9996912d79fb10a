// Stand-in for the eWorld.UI vendor library, written from the portal's callers.
// A numeric box is a plain text box whose key-press script lets through only what its settings allow;
// its settings come from the markup.
using System.Globalization;
using System.Web;
using System.Web.UI;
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

        /// <summary>
        /// Digits; the decimal separator when DecimalPlaces > 0; the minus unless PositiveNumber
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            string allowed = "0123456789" + (DecimalPlaces > 0 ? CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator : "") +
                (PositiveNumber ? "" : "-");
            writer.AddAttribute("onkeypress", "var c = event.charCode || event.keyCode; return c < 32 || '" +
                HttpUtility.JavaScriptStringEncode(allowed) + "'.indexOf(String.fromCharCode(c)) != -1;");
        }
    }
}
