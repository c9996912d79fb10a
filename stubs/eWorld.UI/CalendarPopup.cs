// Stand-in for the eWorld.UI vendor library, written from the portal's callers.
// A date picker shown as a plain text box holding the date in the current culture's short
// date format; an empty or unreadable box has no date.
using System;
using System.Globalization;
using System.Web.UI.WebControls;

namespace eWorld.UI
{
    public class CalendarPopup : TextBox
    {
        // DateTime.MinValue clears the box.
        public DateTime SelectedDate
        {
            get
            {
                DateTime? value = SelectedValue;
                return value.HasValue ? value.Value : DateTime.MinValue;
            }
            set
            {
                Text = value == DateTime.MinValue
                    ? string.Empty
                    : value.ToString("d", CultureInfo.CurrentCulture);
            }
        }

        public DateTime? SelectedValue
        {
            get
            {
                DateTime value;
                string text = (Text ?? string.Empty).Trim();
                if (text.Length > 0
                    && (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value)
                        || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out value)))
                {
                    return value.Date;
                }
                return null;
            }
        }
    }
}
