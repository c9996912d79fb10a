/*
 * Offers a from/to pair of date text boxes with calendar pickers and shortcut buttons. It exposes
 * the text boxes and buttons to the host page and re-raises each button's click as a public event.
 * The control does no date arithmetic for the shortcut buttons itself; a subscriber has to set
 * strDate1 and strDate2. Dates are kept only as text, so consumers must parse them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


    public partial class DatePeriod : System.Web.UI.UserControl
{
    protected Label FormFromDate;
    protected TextBox txbFDateStart;
    protected ImageButton imgCal1;
    protected AjaxControlToolkit.CalendarExtender ceCal1;
    protected Label FormToDate;
    protected TextBox txbFDateEnd;
    protected ImageButton imgCal2;
    protected AjaxControlToolkit.CalendarExtender ceCal2;
    protected Button btnShow;
    protected Button btnDateNow;
    protected Button btnDateYest;
    protected Button btnThisMonth;
    protected Button btnLastMonth;
    protected RequiredFieldValidator valFromDate1;
    protected CompareValidator valFromDate2;
    protected RequiredFieldValidator valToDate1;
    protected CompareValidator valToDate2;

    /// <summary>
    /// Reads and writes the start box text directly, with no parsing or checking, so any string set
    /// here appears in the box unchanged.
    /// </summary>
    public string strDate1
    {
        get
        {
            return txbFDateStart.Text;
        }

        set
        {
            txbFDateStart.Text = value;
        }
    }

    public string strDate2
    {
        get
        {
            return txbFDateEnd.Text;
        }

        set
        {
            txbFDateEnd.Text = value;
        }
    }

    /// <summary>
    /// Exposes the text boxes themselves so a host can reach properties beyond Text.
    /// </summary>
    public TextBox tbDateStart
    {
        get { return txbFDateStart; }
    }
    public TextBox tbDateEnd
    {
        get { return txbFDateEnd; }
    }

    public Button BtnShow
    {
        get { return btnShow; }
    }
    public Button BtnDateNow
    {
        get { return btnDateNow; }
    }

    public Button BtnDateYest
    {
        get { return btnDateYest; }
    }

    public Button BtnThisMonth
    {
        get { return btnThisMonth; }
    }

    public Button BtnLastMonth
    {
        get { return btnLastMonth; }
    }


    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);

        // Runs on the first request only, so on postbacks the boxes keep what the user posted and
        // the colon is not appended again.
        if (!IsPostBack)
        {
            // Задать значения по умолчанию
            FormFromDate.Text += ":";
            FormToDate.Text += ":";

            // Uses the current culture's short date format. If today is the 31st of a 31-day
            // month, AddDays(1) rolls over to the 1st of the next month, so the default end date
            // is always valid and one day after the start.
            strDate1 = DateTime.Now.ToString("d");
            strDate2 = DateTime.Now.AddDays(1).ToString("d");
        }
    }

    /// <summary>
    /// Each button has its own delegate type and event.
    /// </summary>
    public delegate void btnShowClickEventHandler(object sender, EventArgs e);

    public event btnShowClickEventHandler BtnShowClick;

    /// <summary>
    /// Passes the clicked button as the sender unchanged and does nothing when no handler is
    /// subscribed; the four handlers below follow the same pattern.
    /// </summary>
    protected void btnShow_Click(object sender, EventArgs e)
    {
        if (BtnShowClick != null)
            BtnShowClick(sender, e);
    }

    public delegate void btnDateNowClickEventHandler(object sender, EventArgs e);
    public event btnDateNowClickEventHandler BtnDateNowClick;
    protected void btnDateNow_Click(object sender, EventArgs e)
    {
        if (BtnDateNowClick != null)
            BtnDateNowClick(sender, e);
    }

    public delegate void btnDateYestClickEventHandler(object sender, EventArgs e);
    public event btnDateYestClickEventHandler BtnDateYestClick;
    protected void btnDateYest_Click(object sender, EventArgs e)
    {
        if (BtnDateYestClick != null)
            BtnDateYestClick(sender, e);
    }

    public delegate void btnThisMonthClickEventHandler(object sender, EventArgs e);
    public event btnThisMonthClickEventHandler BtnThisMonthClick;
    protected void btnThisMonth_Click(object sender, EventArgs e)
    {
        if (BtnThisMonthClick != null)
            BtnThisMonthClick(sender, e);
    }

    public delegate void btnLastMonthClickEventHandler(object sender, EventArgs e);
    public event btnLastMonthClickEventHandler BtnLastMonthClick;
    protected void btnLastMonth_Click(object sender, EventArgs e)
    {
        if (BtnLastMonthClick != null)
            BtnLastMonthClick(sender, e);
    }
}
