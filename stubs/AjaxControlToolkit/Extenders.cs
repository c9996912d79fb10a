// Stand-in for the AjaxControlToolkit vendor library, written from the portal's callers.
// The extenders render nothing and leave their target control as it is, but for the filtered text
// box's key-press script. They keep the settings the code and the markup give them; a markup
// attribute without a property here is accepted and kept as a plain attribute.
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public enum MaskedEditType
    {
        None,
        Date,
        Number,
        Time,
        DateTime
    }

    public abstract class ExtenderControlBase : Control, IAttributeAccessor
    {
        private readonly Dictionary<string, string> attributes =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string TargetControlID { get; set; }

        public string GetAttribute(string key)
        {
            string value;
            return attributes.TryGetValue(key, out value) ? value : null;
        }

        public void SetAttribute(string key, string value)
        {
            attributes[key] = value;
        }

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    public class MaskedEditExtender : ExtenderControlBase
    {
        public string Mask { get; set; }

        public MaskedEditType MaskType { get; set; }

        public bool AcceptAMPM { get; set; }

        public string CultureName { get; set; }
    }

    public class MaskedEditValidator : ExtenderControlBase
    {
    }

    public class CalendarExtender : ExtenderControlBase
    {
    }

    public class FilteredTextBoxExtender : ExtenderControlBase
    {
        /// <summary>
        /// Lets the target text box take only the keys its FilterType names: "Numbers" the digits,
        /// "Custom" the ValidChars
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            string filter = GetAttribute("FilterType") ?? "";
            string allowed = (filter.Contains("Numbers") ? "0123456789" : "") + (filter.Contains("Custom") ? GetAttribute("ValidChars") : "");
            WebControl target = NamingContainer.FindControl(TargetControlID) as WebControl;
            if (target != null)
            {
                target.Attributes["onkeypress"] = "var c = event.charCode || event.keyCode; return c < 32 || '" +
                    HttpUtility.JavaScriptStringEncode(allowed) + "'.indexOf(String.fromCharCode(c)) != -1;";
            }
        }
    }

    public class CollapsiblePanelExtender : ExtenderControlBase
    {
    }

    public class ToggleButtonExtender : ExtenderControlBase
    {
        public int ImageHeight { get; set; }

        public int ImageWidth { get; set; }

        public string CheckedImageUrl { get; set; }

        public string UncheckedImageUrl { get; set; }
    }
}
