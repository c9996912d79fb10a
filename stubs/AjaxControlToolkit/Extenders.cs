// Stand-in for the AjaxControlToolkit vendor library, written from the portal's callers.
// The extenders render nothing and leave their target control as it is. They keep the settings
// the code and the markup give them; a markup attribute without a property here is accepted
// and kept as a plain attribute.
using System;
using System.Collections.Generic;
using System.Web.UI;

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
