/*
 * Edits a start and end date-time, each as a date text box plus a culture-aware masked time box.
 * On the server it checks that both parse and that start comes before end. On the first request
 * OnInit sets both masked edit extenders to the current culture and to 12- or 24-hour entry. It
 * also fills in today, tomorrow and a midnight time. Start and End go through GetDateTime and
 * SetDateTime. Parse failures become exceptions that Period_ServerValidate turns into the cvPeriod
 * message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace GalleTia.Portal.UI.Controls
{
    [ValidationPropertyAttribute("TimeDisabled")]
    public partial class DateTimePeriod: System.Web.UI.UserControl
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!IsPostBack)
            {
                // Midnight formatted in the current culture is the default time. The loop counts
                // the leading hour digits, so 0:00 gives an hour part of length one and is padded
                // below to 00:00, while 12:00 AM is left as is.
                string s = DateTime.MinValue.ToShortTimeString();
                int hl = 0;
                while (hl < s.Length && char.IsDigit(s[hl])) hl++;
                string h = s.Substring(0, hl);
                string z = null;
                System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Globalization.DateTimeFormatInfo dtfi = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat;
                bool IsTwelveHourCycle = dtfi.ShortTimePattern.Contains("tt");
                // Does it include tt?
                // Set AP abbreviations if it does
                MaskedEditExtender1.AcceptAMPM = IsTwelveHourCycle;
                MaskedEditExtender1.CultureName = ci.Name;
                MaskedEditExtender2.AcceptAMPM = IsTwelveHourCycle;
                MaskedEditExtender2.CultureName = ci.Name;
                txtDateStart.Text = DateTime.Now.ToShortDateString();
                txtDateEnd.Text = DateTime.Now.AddDays(1).ToString("d");
                // z stays null for two-digit hours, and concatenating null adds nothing.
                if (h.Length == 1) z = "0";
                mtbTimeStart.Text = z + s;
                mtbTimeEnd.Text = mtbTimeStart.Text;
                tbDay.Text = txtDateStart.Text;
            }
        }

        protected DateTime GetDateTime(TextBox txtBox, TextBox mtBox)
        {
            DateTime d;
            // The time box is parsed first, using the current culture, so a bad time raises its
            // own parse message instead of Form_TimeError. For example, 2:30 PM gives Hour 14 and
            // Minute 30, which are added to the parsed date.
            DateTime t = Convert.ToDateTime(mtBox.Text);
            if (!DateTime.TryParse(txtBox.Text, out d)) throw new Exception(Resources.tiportal.Form_DateError);
            if (t.Hour > 0) d = d.AddHours(t.Hour);
            if (t.Minute > 0) d = d.AddMinutes(t.Minute);
            return d;
        }

        protected void SetDateTime(TextBox txtBox, TextBox mtBox, DateTime value)
        {
            txtBox.Text = value.ToShortDateString();
            // Writes a two-digit 24-hour hour and minute, e.g. 14:05; seconds are dropped.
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
        /// Held in a plain field for the current request only; the setter toggles both time boxes
        /// together.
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
            // Equal values fail too, so End must be strictly later than Start.
            if (dts >= dte)
            {
                cvPeriod.ErrorMessage = Resources.tiportal.Form_DateError;
                args.IsValid = false;
                return;
            }
        }
}
}
