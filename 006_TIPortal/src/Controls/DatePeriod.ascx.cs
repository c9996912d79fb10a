/*
 * A date-range control for the host page. On the first request it adds a colon to both date labels
 * and fills the start and end boxes with today and tomorrow. It exposes the boxes, their raw text
 * and five buttons to the host. Each button's click is re-raised as a public event. The host reads
 * strDate1 and strDate2 after one of these events, since this class never parses or compares the
 * dates.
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
  protected override void OnInit(EventArgs e)
  {
    base.OnInit(e);   
    
    // This runs only on the first request. The defaults use the current culture's short date
    // format "d", so the text the host reads back is in that same format.
    if (!IsPostBack)
    {
      FormFromDate.Text += ":";
      FormToDate.Text += ":";

      strDate1 = DateTime.Now.ToString("d");
      strDate2 = DateTime.Now.AddDays(1).ToString("d");
    }
  }

  /// <summary>
  /// Holds the raw text of the start box, not a parsed date. Setting it replaces whatever the user
  /// typed.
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
    get { return this.btnShow; }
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
  /// Each click handler below passes the click on to its matching public event, with the button as
  /// the sender rather than this control. It does nothing when the host has not subscribed.
  /// </summary>
  public delegate void btnShowClickEventHandler(object sender, EventArgs e);
  public event btnShowClickEventHandler BtnShowClick;
  protected void btnShow_Click(object sender, EventArgs e)
  {
    if (BtnShowClick != null)
    {
      BtnShowClick(sender, e);
    }
  }

  public delegate void btnDateNowClickEventHandler(object sender, EventArgs e);
  public event btnDateNowClickEventHandler BtnDateNowClick;
  protected void btnDateNow_Click(object sender, EventArgs e)
  {
    if (BtnDateNowClick != null)
    {
      BtnDateNowClick(sender, e);
    }
  }

  public delegate void btnDateYestClickEventHandler(object sender, EventArgs e);
  public event btnDateYestClickEventHandler BtnDateYestClick;
  protected void btnDateYest_Click(object sender, EventArgs e)
  {
    if (BtnDateYestClick != null)
    {
      BtnDateYestClick(sender, e);
    }
  }

  public delegate void btnThisMonthClickEventHandler(object sender, EventArgs e);
  public event btnThisMonthClickEventHandler BtnThisMonthClick;
  protected void btnThisMonth_Click(object sender, EventArgs e)
  {
    if (BtnThisMonthClick != null)
    {
      BtnThisMonthClick(sender, e);
    }
  }

  public delegate void btnLastMonthClickEventHandler(object sender, EventArgs e);
  public event btnLastMonthClickEventHandler BtnLastMonthClick;
  protected void btnLastMonth_Click(object sender, EventArgs e)
  {
    if (BtnLastMonthClick != null)
    {
      BtnLastMonthClick(sender, e);
    }
  }
}
