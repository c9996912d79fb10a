/*
 * A date-and-time range control. Each end pairs a date box with an "HH:mm" time box: GetDateTime
 * joins them into one DateTime, and SetDateTime writes one back. Start and End reparse the boxes
 * on every read and throw on a bad date or an out-of-range time. Period_ServerValidate catches
 * that and turns the exception text into the custom validator's message. Defaults and label colons
 * are set only on the first request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace GalleTia.Portal.UI.Controls
{
    [ValidationProperty("TimeDisabled")]
    public partial class DateTimePeriod : System.Web.UI.UserControl
    {
        bool _TimeDisabled = false; 

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!IsPostBack)
            {
              txtDateStart.Text = DateTime.Now.ToString("d");
              txtDateEnd.Text = DateTime.Now.AddDays(1).ToString("d");
              mtbTimeStart.Text = "00:00";
              mtbTimeEnd.Text = "00:00";
              tbDay.Text = txtDateStart.Text;
            }
        }

        /// <summary>
        /// Example: a time box holding "14:30" adds 14 hours and 30 minutes to the parsed date,
        /// which is at midnight when the date text carries no time.
        /// </summary>
        protected DateTime GetDateTime(TextBox txtBox, TextBox mtBox)
        {
            DateTime res;
            if (!DateTime.TryParse(txtBox.Text, out res))
                throw new Exception(Resources.tiportal.Form_DateError);

            // Text before the first colon is the hours and text after it the minutes. A part that
            // fails to parse stays 0 and adds nothing. Text with no colon leaves the date at
            // midnight.
            int pos = mtBox.Text.IndexOf(':');
            if (pos != -1)
            {
                double h, m;
                double.TryParse(mtBox.Text.Substring(0, pos), out h);
                double.TryParse(mtBox.Text.Substring(pos + 1), out m);
                if (h > 23 || m > 59)
                    throw new Exception(Resources.tiportal.Form_TimeError);
                if (h > 0)
                    res = res.AddHours(h);
                if (m > 0)
                    res = res.AddMinutes(m);
            }

            return res;
        }

        /// <summary>
        /// Writes the short date and a zero-padded time; for example 9 hours 5 minutes becomes
        /// "09:05", which GetDateTime reads back. Seconds are dropped.
        /// </summary>
        protected void SetDateTime(TextBox txtBox, TextBox mtBox, DateTime value)
        {
            txtBox.Text = value.ToShortDateString();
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
        /// Only switches whether the time boxes can be edited. GetDateTime still reads their text.
        /// </summary>
        public bool TimeDisabled
        {
            get { return _TimeDisabled; }
            set { _TimeDisabled = value;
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
          if (IsPostBack)
            return;

          lblDateStart.Text += ":";
          lblDateEnd.Text += ":";
        }

        /// <summary>
        /// Either property may throw, and its message becomes the validator's error. A start that
        /// is not strictly before the end, such as both at 00:00 on the same day, is also rejected.
        /// </summary>
        protected void Period_ServerValidate(object source, ServerValidateEventArgs args)
        {
            DateTime dstart, dend;

            try
            {
                dstart = this.Start;
                dend = this.End;
            }
            catch (Exception ex)
            {
                cvPeriod.ErrorMessage = ex.Message;
                args.IsValid = false;
                return;
            }

            if (dstart >= dend)
            {
                cvPeriod.ErrorMessage = Resources.tiportal.Form_DateError;
                args.IsValid = false;
            }
        }

    }
}
