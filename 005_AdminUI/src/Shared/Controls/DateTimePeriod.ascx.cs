/*
 * Holds a start/end date-and-time period control. On the first render it adds a colon to both date
 * labels and fills the dates with today and tomorrow. Only the two labels and the two date text
 * boxes are touched here.
 */
using System;
using System.Web.UI;
using GalleTia.Portal.UI.Controls;
using System.Web.UI.WebControls;

namespace GalleTia.Portal.UI.Controls
{
    public class DateTimePeriod : System.Web.UI.UserControl
    {
        protected Label lblDateStart;
        protected TextBox txtDateStart;
        protected ImageButton imgCalendarStart;
        protected eWorld.UI.MaskedTextBox mtbTimeStart;
        protected Button btnDay;
        protected Label lblDateEnd;
        protected TextBox txtDateEnd;
        protected ImageButton imgCalendarEnd;
        protected eWorld.UI.MaskedTextBox mtbTimeEnd;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbMonth;
        protected Button btnMonth;
        protected AjaxControlToolkit.CalendarExtender calendarStart;
        protected AjaxControlToolkit.CalendarExtender calendarEnd;
        protected AjaxControlToolkit.CalendarExtender CalendarExtenderDay;
        protected AjaxControlToolkit.CalendarExtender CalendarExtenderMonth;
        protected RequiredFieldValidator valDateStart;
        protected CompareValidator compvalDateStart;
        protected RequiredFieldValidator valDateEnd;
        protected CompareValidator compvalDateEnd;
        protected Panel Panel1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Returning early on postback keeps the dates the user entered and stops another colon
            // being added on each round trip.
            if (IsPostBack) 
                return;

            lblDateStart.Text += ":";
            lblDateEnd.Text += ":";

            // The "d" format is the short date pattern of the current culture. AddDays(1) rolls
            // over month and year ends, so 31 December gives 1 January.
            txtDateStart.Text = DateTime.Now.ToString("d");
            txtDateEnd.Text = DateTime.Now.AddDays(1).ToString("d");
        }
    }
}
