/*
 * Wraps a single address text box, exposing its text and width directly so a host page sets and
 * reads the entry through this control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public partial class Controls_IPAddress : System.Web.UI.UserControl
{
    public string Text
    {
        get
        {
            return txb.Text;
        }
        set
        {
            txb.Text = value;
        }
    }

    public Unit Width
    {
        get
        {
            return txb.Width;
        }
        set
        {
            txb.Width = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
