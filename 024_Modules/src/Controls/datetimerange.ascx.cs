/*
 * Edits a start and end date-time, each as a date text box plus a masked time box in hours and
 * minutes. On the server it checks that both parse and that start comes before end. Start and End
 * convert between the boxes and DateTime through GetDateTime and SetDateTime. GetDateTime throws
 * an exception carrying a localized message, which Period_ServerValidate catches and shows through
 * cvPeriod. TimeDisabled switches both time boxes on or off and is the property that validators
 * read from this control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace GalleTia.Portal.UI.Controls
{
    [ValidationPropertyAttribute("TimeDisabled")]
    public partial class DateTimePeriod0 : System.Web.UI.UserControl
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // These defaults are set on every request before postback data is loaded, so posted
            // values still replace them.
            txtDateStart.Text = DateTime.Now.ToString("d");
            txtDateEnd.Text = DateTime.Now.AddDays(1).ToString("d");
            mtbTimeStart.Text = "00:00";
            mtbTimeEnd.Text = "00:00";
            tbDay.Text = txtDateStart.Text;
        }

        protected DateTime GetDateTime(TextBox txtBox, eWorld.UI.MaskedTextBox mtBox)
        {
            DateTime d;
            if (!DateTime.TryParse(txtBox.Text, out d)) throw new Exception(Resources.tiportal.Form_DateError);
            // The time text is split at the first colon, e.g. 07:45 adds 7 hours and 45 minutes to
            // the parsed date; text with no colon is rejected.
            int i = mtBox.Text.IndexOf(':');
            if (i != -1)
            {
                double h, mi;
                if (!double.TryParse(mtBox.Text.Substring(0, i), out h))
                    throw new Exception(Resources.tiportal.Form_TimeError);
                if (!double.TryParse(mtBox.Text.Substring(i + 1), out mi))
                    throw new Exception(Resources.tiportal.Form_TimeError);
                // Hours above 23 or minutes above 59 are rejected, so 24:00 and 10:60 both fail.
                if (h > 23 || mi > 59)
                    throw new Exception(Resources.tiportal.Form_TimeError);
                if (h > 0) d = d.AddHours(h);
                if (mi > 0) d = d.AddMinutes(mi);
            }
            else throw new Exception(Resources.tiportal.Form_TimeError);
            return d;
        }

        protected void SetDateTime(TextBox txtBox, eWorld.UI.MaskedTextBox mtBox, DateTime value)
        {
            txtBox.Text = value.ToShortDateString();
            // Writes a two-digit hour and minute, e.g. 9:05 becomes 09:05; seconds are dropped.
            mtBox.Text = value.Hour.ToString("d2") + ":" + value.Minute.ToString("d2");
        }

        public DateTime Start
        {
            get { return GetDateTime(txtDateStart, mtbTimeStart); }
            set { SetDateTime(txtDateStart, mtbTimeStart, value); }
        }

        public DateTime End
        {
            get { return GetDateTime(txtDateEnd, mtbTimeEnd); }
            set { SetDateTime(txtDateEnd, mtbTimeEnd, value); }
        }

        /// <summary>
        /// Kept only in a plain field, so it holds for the current request and has to be set again
        /// on each one.
        /// </summary>
        private bool _TimeDisabled;
        public bool TimeDisabled
        {
            get { return _TimeDisabled; }
            set 
            { 
                _TimeDisabled = value;
                if (_TimeDisabled)
                {
                    mtbTimeStart.Enabled = false;
                    mtbTimeEnd.Enabled = false;
                }
                else
                {
                    mtbTimeStart.Enabled = true;
                    mtbTimeEnd.Enabled = true;
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                lblDateStart.Text += ":";
                lblDateEnd.Text += ":";
            }
        }

        protected void Period_ServerValidate(object source, ServerValidateEventArgs args)
        {
            DateTime dts;
            DateTime dte;
            try
            {
                dts = Start;
                dte = End;
            }
            catch (Exception exc) 
            {
                cvPeriod.ErrorMessage = exc.Message;
                args.IsValid = false;
                return;
            }
            // Equal start and end also fail, so the period must be strictly positive; when neither
            // check fails, args keeps its default valid state.
            if (dts >= dte)
            {
                cvPeriod.ErrorMessage = Resources.tiportal.Form_DateError;
                args.IsValid = false;
                return;
            }
        }
}
}
