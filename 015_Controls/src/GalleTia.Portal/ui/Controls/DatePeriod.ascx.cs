/*
 * Shows a start-date and end-date text box pair with a Show button and four quick-range buttons,
 * for use inside a host page. On first load the boxes get a one-day default range; after that
 * their text changes only through user input or through the host using strDate1, strDate2 or the
 * exposed controls. Each button click is passed on unchanged as a public event, so the host page
 * decides what the quick-range buttons do to the dates.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public partial class DatePeriod : System.Web.UI.UserControl
{
    // Properties
    public string strDate1
    {
        // Reads and writes the start box's text directly, so the value is whatever the box holds
        // on the current request and nothing is parsed or checked.
        set { txbFDateStart.Text = value; }
        get { return txbFDateStart.Text; }
    }

    public string strDate2
    {
        set { txbFDateEnd.Text = value; }
        get { return txbFDateEnd.Text; }
    }
 
    /// <summary>
    /// Exposes the inner boxes and buttons so the host can change their properties directly instead
    /// of going through the string properties.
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

    // Methods
    override protected void OnInit(EventArgs e)
    {
        base.OnInit(e);
        if (!IsPostBack)
        {
            // Adds the colon to the label captions at runtime, and only on the first request.
            FormFromDate.Text += ":";
            FormToDate.Text += ":";

            // Start is today and end is tomorrow, so the default range covers today; "d" is the
            // short-date pattern of the current culture.
            this.strDate1 = DateTime.Now.ToString("d");
            this.strDate2 = DateTime.Now.AddDays(1).ToString("d");
        }
    }

    // Events

    public delegate void btnShowClickEventHandler(object sender, EventArgs e);
    public event btnShowClickEventHandler BtnShowClick;
    protected void btnShow_Click(object sender, System.EventArgs e)
    {
        // Raises the host's handler only when one is attached, passing the clicked button as
        // sender.
        if(BtnShowClick != null)
            BtnShowClick(sender, e);
    }

    public delegate void btnDateNowClickEventHandler(object sender, System.EventArgs e);
    public event btnDateNowClickEventHandler BtnDateNowClick;
    protected void btnDateNow_Click(object sender, EventArgs e)
    {
        if(BtnDateNowClick != null)
            BtnDateNowClick( sender, e);
    }

    public delegate void btnDateYestClickEventHandler(object sender, System.EventArgs e);
    public event btnDateYestClickEventHandler BtnDateYestClick;
    protected void btnDateYest_Click(object sender, EventArgs e)
    {
        if(BtnDateYestClick != null)
            BtnDateYestClick( sender, e);
    }

    public delegate void btnThisMonthClickEventHandler(object sender, System.EventArgs e);
    public event btnThisMonthClickEventHandler BtnThisMonthClick;
    protected void btnThisMonth_Click(object sender, EventArgs e)
    {
        if(BtnThisMonthClick != null)
            BtnThisMonthClick( sender, e);
    }

    public delegate void btnLastMonthClickEventHandler(object sender, System.EventArgs e);
    public event btnLastMonthClickEventHandler BtnLastMonthClick;
    protected void btnLastMonth_Click(object sender, EventArgs e)
    {
        if(BtnLastMonthClick != null)
            BtnLastMonthClick( sender, e);
    }
}
