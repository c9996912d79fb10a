/*
 * A user control with two link buttons that export data to Excel. The host page sets the
 * write-only properties and the public Headers field, and Page_Load applies the two visibility
 * flags to the buttons. A click raises the matching public event, but only when something has
 * subscribed to it. It then calls ExcelBuilder.CreateExcel only if the data-available flag is
 * true. Because that flag is read after the event, a subscriber can set Data and IsDataAvailable
 * inside its handler and have them used in the same click.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using BasePages;
using TIServices;
using ASP;

namespace GalleTia.Portal.UI.Controls
{
	public class ExcelExport: System.Web.UI.UserControl
    {
        private bool _btExportAllVisible = true;
        private bool _btExportCurrentVisible = true;
		private BasePage _requestingPage;
		private string _data;
		private string _reportCaption;
		private FormName _formName;
		/// <summary>
		/// Defaults to false, so nothing is exported unless the host sets IsDataAvailable to true,
		/// either before the click or inside its event handler.
		/// </summary>
		private bool _isDataAvailable;

        protected System.Web.UI.WebControls.LinkButton btExportCurrent;

        protected System.Web.UI.WebControls.LinkButton btExportAll;
        /// <summary>
        /// Column headers passed to the Excel export.
        /// </summary>
        public string[] Headers;



        public bool BtExportAllVisible
        {
            set
            {
                _btExportAllVisible = value;
            }
        }

        public bool BtExportCurrentVisible
        {
            set
            {
                _btExportCurrentVisible = value;
            }
        }

        public BasePage RequestingPage
        {
            set
            {
                _requestingPage = value;
            }
        }

        public string Data
        {
            set
            {
                _data = value;
            }
        }

        public string ReportCaption
        {
            set
            {
                _reportCaption = value;
            }
        }

        public FormName FormName
        {
            set
            {
                _formName = value;
            }
        }

        public bool IsDataAvailable
        {
            set
            {
                _isDataAvailable = value;
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            btExportAll.Visible = _btExportAllVisible;
            btExportCurrent.Visible = _btExportCurrentVisible;
        }

        public event EventHandler ButtonExportAllClick;

        protected void btExportAll_Click(object sender, System.EventArgs e)
        {
            // With no subscriber, the whole click is ignored, including the export.
            if (ButtonExportAllClick != null)
            {
                ButtonExportAllClick(this, e);

                // This is checked only after the event has been raised, so a handler that sets
                // Data and IsDataAvailable takes effect in this same postback.
                if (_isDataAvailable)
                {
                    ExportToExcel();
                }
            }
        }

        public event EventHandler ButtonExportCurrentClick;

        protected void btExportCurrent_Click(object sender, System.EventArgs e)
        {
            if (ButtonExportCurrentClick != null)
            {
                ButtonExportCurrentClick(this, e);
                if (_isDataAvailable)
                {
                    ExportToExcel();
                }
            }
        }

        private void ExportToExcel()
        {
            // Headers stays null unless the host assigns the field; every other argument comes
            // from the property setters.
            ExcelBuilder.CreateExcel(_requestingPage, _data, _formName, _reportCaption, Headers);
        }
	}
}
