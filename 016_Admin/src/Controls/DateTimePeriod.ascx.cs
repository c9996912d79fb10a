/*
 * Keeps a start and end date and time as strings in fields, separate from four text boxes.
 * Quick-range buttons fill both the fields and the boxes through SetDate. PrepareData copies what
 * the user typed back into the fields, so a host calls it before reading the properties.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace GalleTia.Portal.UI.Controls
{
    public partial class DateTimePeriod : System.Web.UI.UserControl
    {
        private string _dateStart;
        private string _dateEnd;
        private string _timeStart;
        private string _timeEnd;

        /// <summary>
        /// These setters change only the field and leave the boxes untouched, so the next
        /// PrepareData overwrites the value.
        /// </summary>
        public string DateStart { get { return _dateStart; } set { _dateStart = value; } }
        public string DateEnd { get { return _dateEnd; } set { _dateEnd = value; } }
        public string TimeStart { get { return _timeStart; } set { _timeStart = value; } }
        public string TimeEnd { get { return _timeEnd; } set { _timeEnd = value; } }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        private void SetDate(string startDate, string endDate)
        {
            _dateStart = startDate;
            _dateEnd = endDate;
            // Both times reset to midnight, so a range ends at the start of its end date.
            _timeStart = "00:00";
            _timeEnd = "00:00";

            txtDateStart.Text = _dateStart;
            txtDateEnd.Text = _dateEnd;
            txtTimeStart.Text = _timeStart;
            txtTimeEnd.Text = _timeEnd;
        }

        private void SetDateFromControls()
        {
            _dateStart = txtDateStart.Text;
            _dateEnd = txtDateEnd.Text;
            _timeStart = txtTimeStart.Text;
            _timeEnd = txtTimeEnd.Text;
        }

        public void PrepareData()
        {
            SetDateFromControls();
        }

        protected void btToday_Click(object sender, EventArgs e)
        {
            // Dates use the current culture's short-date pattern ("d"), and today's range runs
            // until the start of tomorrow.
            SetDate(DateTime.Now.ToString("d"), DateTime.Now.AddDays(1).ToString("d"));
        }

        protected void btMonth_Click(object sender, EventArgs e)
        {
            // AddDays(1 - Day) gives the first of the month: on day 17 it adds -16.
            SetDate(DateTime.Now.AddDays(1 - DateTime.Now.Day).ToString("d"), DateTime.Now.AddDays(1).ToString("d"));
        }

        protected void btYesturday_Click(object sender, EventArgs e)
        {
            SetDate(DateTime.Now.AddDays(-1).ToString("d"), DateTime.Now.ToString("d"));
        }

        protected void btYesterdayMonth_Click(object sender, EventArgs e)
        {
            // cur is the first of this month, so the range covers the whole previous month, from
            // its first day up to cur.
            DateTime cur = DateTime.Now.AddDays(1 - DateTime.Now.Day);
            SetDate(cur.AddMonths(-1).ToString("d"), cur.ToString("d"));
        }
    }
}
