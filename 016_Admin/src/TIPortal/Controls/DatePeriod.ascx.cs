/*
 * A date-range selector whose two text boxes start at today and tomorrow on first load. Its five
 * buttons only raise matching events, passing the clicked button as sender. The host page must
 * subscribe to these events and set the range itself.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class DatePeriod : System.Web.UI.UserControl
{
    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        // Defaults are set only on the first request; on postbacks the boxes keep the posted
        // values.
        if (!IsPostBack)
        {
            // Appends a colon to both caption texts.
            FormFromDate.Text += ":";
            FormToDate.Text += ":";
            // Uses the current culture's short-date format, and the end is tomorrow, so the range
            // covers today.
            strDate1 = DateTime.Now.ToString("d");
            strDate2 = DateTime.Now.AddDays(1).ToString("d");
        }
    }

    /// <summary>
    /// Reads and writes the start box's Text directly, so the value is whatever was typed,
    /// unparsed.
    /// </summary>
    public string strDate1
    {
        get { return this.txbFDateStart.Text; }
        set { this.txbFDateStart.Text = value; }
    }

    public string strDate2
    {
        get { return this.txbFDateEnd.Text; }
        set { this.txbFDateEnd.Text = value; }
    }

    /// <summary>
    /// Exposes the inner text boxes and buttons so a host page can reach them directly.
    /// </summary>
    public TextBox tbDateStart
    {
        get { return this.txbFDateStart; }
    }

    public TextBox tbDateEnd
    {
        get { return this.txbFDateEnd; }
    }

    public Button BtnShow
    {
        get { return this.btnShow;}
    }

    public Button BtnDateNow
    {
        get { return this.btnDateNow; }
    }

    public Button BtnDateYest
    {
        get { return this.btnDateYest; }
    }

    public Button BtnThisMonth
    {
        get { return this.btnThisMonth; }
    }

    public Button BtnLastMonth
    {
        get { return this.btnLastMonth; }
    }

    /// <summary>
    /// Each button gets its own delegate type, private field and event, whose add and remove
    /// accessors only combine or detach handlers on that field.
    /// </summary>
    public delegate void btnShowClickEventHandler(object sender, EventArgs e);
    private btnShowClickEventHandler btnShowClick;

    public event btnShowClickEventHandler BtnShowClick
    {
        add
        {
            btnShowClick += value;
        }
        remove
        {
            btnShowClick -= value;
        }
    }

    protected void btnShow_Click(object sender, EventArgs e)
    {
        // The field is null when there are no subscribers, which the check guards; sender and
        // arguments pass through unchanged.
        if (btnShowClick != null)
            btnShowClick(sender, e);
    }

    public delegate void btnDateNowClickEventHandler(object sender, EventArgs e);
    private btnDateNowClickEventHandler btnDateNowClick;

    public event btnDateNowClickEventHandler BtnDateNowClick
    {
        add
        {
            btnDateNowClick += value;
        }
        remove
        {
            btnDateNowClick -= value;
        }
    }

    protected void btnDateNow_Click(object sender, EventArgs e)
    {
        // Forwards the click the same way as btnShow_Click; no dates change here.
        if (btnDateNowClick != null)
            btnDateNowClick(sender, e);
    }

    public delegate void btnDateYestClickEventHandler(object sender, EventArgs e);
    private btnDateYestClickEventHandler btnDateYestClick;

    public event btnDateYestClickEventHandler BtnDateYestClick
    {
        add
        {
            btnDateYestClick += value;
        }
        remove
        {
            btnDateYestClick -= value;
        }
    }

    protected void btnDateYest_Click(object sender, EventArgs e)
    {
        // Only forwards the click, so setting yesterday's range is left to subscribers.
        if (btnDateYestClick != null)
            btnDateYestClick(sender, e);
    }

    public delegate void btnThisMonthClickEventHandler(object sender, EventArgs e);
    private btnThisMonthClickEventHandler btnThisMonthClick;

    public event btnThisMonthClickEventHandler BtnThisMonthClick
    {
        add
        {
            btnThisMonthClick += value;
        }
        remove
        {
            btnThisMonthClick -= value;
        }
    }

    protected void btnThisMonth_Click(object sender, EventArgs e)
    {
        if (btnThisMonthClick != null)
            btnThisMonthClick(sender, e);
    }

    public delegate void btnLastMonthClickEventHandler(object sender, EventArgs e);
    private btnLastMonthClickEventHandler btnLastMonthClick;

    public event btnLastMonthClickEventHandler BtnLastMonthClick
    {
        add
        {
            btnLastMonthClick += value;
        }
        remove
        {
            btnLastMonthClick -= value;
        }
    }

    protected void btnLastMonth_Click(object sender, EventArgs e)
    {
        // Forwards the click to BtnLastMonthClick subscribers, if any, and leaves the text boxes
        // as they are.
        if (btnLastMonthClick != null)
            btnLastMonthClick(sender, e);
    }
}
