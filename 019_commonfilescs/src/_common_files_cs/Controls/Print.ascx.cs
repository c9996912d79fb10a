/*
 * A user control with two link buttons that lead to a print form. The host sets the two visibility
 * flags and FormName, and Page_Load applies the flags to the buttons. A click raises the matching
 * public event only when it has a subscriber. It then redirects the browser to the page that
 * PrintFormsList.GetPrintFormName returns for the current form name.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using TIServices;
using ASP;

namespace GalleTia.Portal.UI.Controls
{
	public class Print: System.Web.UI.UserControl
    {
        private bool _btPrintCurrentVisible = true;
        private bool _btPrintAllVisible = true;
        private FormName _formName;

        protected System.Web.UI.WebControls.LinkButton btPrintCurrent;

        protected System.Web.UI.WebControls.LinkButton btPrintAll;
        


        public bool BtPrintCurrentVisible
        {
            set
            {
                _btPrintCurrentVisible = value;
            }
        }

        public bool BtPrintAllVisible
        {
            set
            {
                _btPrintAllVisible = value;
            }
        }

        public FormName FormName
        {
            get
            {
                return _formName;
            }
            set
            {
                _formName = value;
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            btPrintAll.Visible = _btPrintAllVisible;
            btPrintCurrent.Visible = _btPrintCurrentVisible;
        }

        public event EventHandler ButtonPrintAllClick;

        protected void btPrintAll_Click(object sender, System.EventArgs e)
        {
            // With no subscriber, the redirect is skipped as well.
            if (ButtonPrintAllClick != null)
            {
                // The clicked LinkButton is passed on as sender, not this control.
                ButtonPrintAllClick(sender, e);
                TransferToPrintPage();
            }
        }

        public event EventHandler ButtonPrintCurrentClick;

        protected void btPrintCurrent_Click(object sender, System.EventArgs e)
        {
            if (ButtonPrintCurrentClick != null)
            {
                ButtonPrintCurrentClick(sender, e);
                TransferToPrintPage();
            }
        }

        private void TransferToPrintPage()
        {
            // With this single-argument overload, Response.Redirect ends the current response, so
            // nothing after the event handler runs for this request.
            Response.Redirect(PrintFormsList.GetPrintFormName(_formName));
        }
    }
}
