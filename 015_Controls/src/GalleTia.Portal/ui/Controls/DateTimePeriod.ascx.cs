/*
 * Lets a user pick a date-and-time range through four text boxes, with quick-range buttons for
 * today, yesterday, this month and last month. Each button fills all four boxes through SetDate,
 * which also copies the values into the backing fields. The user's own edits reach those fields
 * only when the host calls PrepareData, so a host should call it before reading DateStart,
 * DateEnd, TimeStart or TimeEnd on a postback.
 */
namespace GalleTia.Portal.UI.Controls
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.WebControls.WebParts;
	using System.Web.UI.HtmlControls;

	using AjaxControlToolkit;
	
	public partial class DateTimePeriod : System.Web.UI.UserControl
	{
        private string _dateStart;

		public string DateStart
		{
			set { _dateStart = value; }
			get { return _dateStart; }
		}
		
		private string _dateEnd;

		public string DateEnd
		{
			set { _dateEnd = value; }
			get { return _dateEnd; }
		}

		private string _timeStart;

		public string TimeStart
		{
			set { _timeStart = value; }
			get { return _timeStart; }
		}

		private string _timeEnd;

		public string TimeEnd
		{
			set { _timeEnd = value; }
			get { return _timeEnd; }
		}

		public TextBox txDateStart
		{
			get { return txtDateStart; }
		}

		public TextBox txDateEnd
		{
			get { return txtDateEnd; }
		}

		public TextBox txTimeStart
		{
			get { return txtTimeStart; }
		}

		public TextBox txTimeEnd
		{
			get { return txtTimeEnd; }
		}
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (IsPostBack)
                return;

			lblDateStart.Text += ":";
			lblDateEnd.Text += ":";
			
			// If either box is empty on first load, the Today range is applied.
			if (string.IsNullOrEmpty(txtDateStart.Text) || string.IsNullOrEmpty(txtDateEnd.Text)) 
				this.btToday_Click(sender, e);
		}

		private void SetDate( string startDate, string endDate)
		{
			_dateStart = startDate;
			_dateEnd = endDate;

			// Every preset resets both times to midnight, so a range runs from midnight of the
			// start date to midnight of the end date.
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
		
		protected void btToday_Click(object sender, System.EventArgs e)
		{
			SetDate(DateTime.Now.ToString("d"), 
				DateTime.Now.AddDays(1).ToString("d"));
		}

		protected void btMonth_Click(object sender, System.EventArgs e)
		{
			DateTime time = DateTime.Now;

			// AddDays(1 - Day) steps back to the first of the month; on day 17 it adds -16. The
			// end is tomorrow, so today is included.
			SetDate(time.AddDays(1-DateTime.Now.Day).ToString("d"),
				DateTime.Now.AddDays(1).ToString("d"));
		}

		protected void btYesterday_Click(object sender, System.EventArgs e)
		{
			SetDate(DateTime.Now.AddDays(-1).ToString("d"),
				DateTime.Now.ToString("d"));
		}

		protected void btYesterdayMonth_Click(object sender, System.EventArgs e)
		{
			DateTime time = DateTime.Now;
			// Moves to the first of this month, then back one month for the start; on day 17 the
			// range runs from the first of the previous month to the first of this one.
			time = time.AddDays(1-DateTime.Now.Day);
			SetDate(time.AddMonths(-1).ToString("d"), time.ToString("d"));
		}
	}
}
