/*
 * Wraps report content with print and export link buttons and reports which button was clicked.
 * Each click handler records the choice in _typeReport and then raises ButtonsClicked. A host
 * therefore reads TypeReport inside its handler to learn what was requested. Content is placed
 * through AddControl, and the visibility setters let a host hide single buttons or the whole
 * button panel.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace GalleTia.Portal.UI.Controls
{	
    public partial class ExcelPrintControl : System.Web.UI.UserControl
    {
        private ReportType _typeReport;
        public Label GridCaption
        {
            get { return lblCaption; }
        }

        public bool VisiblePrintAndExportCtrl
        {
            set { pnlPrintAndExport.Visible = value; }
            get { return pnlPrintAndExport.Visible; }
        }

        /// <summary>
        /// Returns null on success, or the exception message if adding fails, instead of throwing.
        /// </summary>
        public string AddControl(Control Ctrl)
        {
            string ex = null;
            try { MainContent.Controls.Add(Ctrl); } catch (Exception exp) { ex = exp.Message; }
            return ex;
        }

        public bool BtExportAllVisible { set { btExportAll.Visible = value; } }
        public bool BtExportCurrentVisible { set { btExportCurrent.Visible = value; } }
        public bool BtPrintAllVisible { set { btPrintAll.Visible = value; } }
        public bool BtPrintCurrentVisible { set { btPrintCurrent.Visible = value; } }
        public ReportType TypeReport { get { return _typeReport; } }
        public event EventHandler ButtonsClicked;
        protected void Page_Load(object sender, EventArgs e) {}

        protected void ButtonPrintAllClick(object sender, EventArgs e)
        {
            _typeReport = ReportType.PrintAll;
            // The type is stored before the event fires so handlers see the current choice; the
            // event is invoked directly, so a host must subscribe to it.
            ButtonsClicked(this, e);
        }

        protected void ButtonPrintCurrentClick(object sender, EventArgs e)
        {
            _typeReport = ReportType.PrintCurrent;
            ButtonsClicked(this, e);
        }

        protected void ButtonExportExcelAllClick(object sender, EventArgs e)
        {
            _typeReport = ReportType.ExcelExportAll;
            ButtonsClicked(this, e);
        }

        protected void ButtonExportExcelCurrentClick(object sender, EventArgs e)
        {
            _typeReport = ReportType.ExcelExportCurrent;
            ButtonsClicked(this, e);
        }
}

public enum ReportType
{
    Absent, PrintAll, PrintCurrent, ExcelExportAll, ExcelExportCurrent,
    /// <summary>
    /// The alias names reuse the first five values, e.g. Export equals PrintCurrent, so a switch
    /// cannot list an alias and its target as separate cases; Absent is the implicit zero default.
    /// </summary>
    Print = PrintAll, Export = PrintCurrent, Reset = PrintCurrent, PrintAndExport = ExcelExportAll
}

}
