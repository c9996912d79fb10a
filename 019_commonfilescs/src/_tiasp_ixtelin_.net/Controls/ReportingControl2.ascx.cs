using System;
using System.Web;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;

using BasePages;
using TIAspNet;
using TIDataObjects;
using TIServices;
using TIPortal;
using ASP;

/// <summary>
/// Same print and export bar as ReportingControl, plus a caption label, a panel around the buttons
/// and a content area for host controls. Unlike ReportingControl, an empty result is still exported
/// or printed as an empty "&lt;Root&gt;&lt;/Root&gt;" document, and the title is never rewritten.
/// </summary>
public class ReportingControl2 : System.Web.UI.UserControl
{
    enum RequestType
    {
        Export = 0,
        Print = 1
    }

    enum ReportType
    {
        Full = 0,
        Limited = 1
    }

    #region Declarations
    /* bool flags to control the visibility of
     * buttons */
    private bool _btExportAllVisible = true;
    private bool _btExportCurrentVisible = true;
    private bool _btPrintCurrentVisible = true;
    private bool _btPrintAllVisible = true;

    private RequestType _requestType;
    private ReportType _reportType;
    private int _rowsPerPage = 0;

    private TIDataObjects.TIBasicDataObject _statisticsDataObject;
    private TIDataObjects.BaseTrafData _trafficDataObject;
    /// <summary>
    /// Typed as BaseTrafData here, the same type as the traffic object.
    /// </summary>
    private TIDataObjects.BaseTrafData _timeTrafficDataObject;
    private TimeTrafficStattisticsParams _timeTrafficParams;
    private TIInpOutCtrl.BillingParams _billingParams;
    private TrafficStattisticsParams _trafficParams;
    private int _gridViewPageIndex;
    private int _gridViewPageCount;
    private FormName _formName;
    private BasePage _requestingPage;
    private NetStattisticsParams _netStatisticsParams;
    private string _sortDirection;
    private string _sortExpression;
    private string _caption;

    /* constants for better readability of the code */
    private const string _listItem1 = "listItem1";
    private const string _listItem2 = "listItem2";

    protected System.Web.UI.WebControls.Label lblCaption;

    protected System.Web.UI.WebControls.LinkButton btPrintCurrent;

    protected System.Web.UI.WebControls.LinkButton btPrintAll;

    protected System.Web.UI.WebControls.LinkButton btExportCurrent;

    protected System.Web.UI.WebControls.LinkButton btExportAll;

    protected System.Web.UI.WebControls.Panel pnlPrintAndExport;

    protected System.Web.UI.HtmlControls.HtmlGenericControl MainContent;

    /// <summary>
    /// Column headers passed to the Excel export.
    /// </summary>
    public string[] Headers;

    #endregion

    #region Properties
    

    public Label GridCaption
    {
        get
        {
            // Exposes the label itself, so the host sets the caption text through it.
            return lblCaption;
        }
    }

    public bool VisiblePrintAndExportCtrl
    {
        get
        {
            // Reads and writes the panel directly, so it works only once child controls exist.
            // Hiding the panel hides all four buttons regardless of their own flags.
            return pnlPrintAndExport.Visible;
        }
        set
        {
            pnlPrintAndExport.Visible = value;
        }
    }


    /// <summary>
    /// Method to add control into the main content of the control.
    /// </summary>
    /// <param name="Ctrl">Control</param>
    /// <returns>Error string</returns>
    public string AddControl(Control Ctrl)
    {
        // Returns null on success, or the exception message on failure. Exceptions from Add are
        // caught and never reach the caller.
        string res = null;
        try
        {
            this.MainContent.Controls.Add(Ctrl);
        }
        catch (Exception ex)
        {
            res = ex.Message;
        }

        return res;
    }

    /// <summary>
    /// Data object to access statistics.
    /// </summary>
    public TIDataObjects.TIBasicDataObject StatisticsDataObject
    {
        set
        {
            _statisticsDataObject = value;
        }
    }

    /// <summary>
    /// Data object to access traffic data.
    /// </summary>
    public TIDataObjects.BaseTrafData TrafficDataObject
    {
        set
        {
            _trafficDataObject = value;
        }
    }

    /// <summary>
    /// Data object to access time traffic data.
    /// </summary>
    public TIDataObjects.BaseTrafData TimeTrafficDataObject
    {
        set
        {
            _timeTrafficDataObject = value;
        }
    }

    /// <summary>
    /// Object containing input parameters for the time traffic stattistics requests
    /// </summary>
    public TimeTrafficStattisticsParams TimeTraffParams
    {
        set
        {
            _timeTrafficParams = value;
        }
    }

    /// <summary>
    /// Object containing input parameters for the billing requests
    /// </summary>
    public TIInpOutCtrl.BillingParams BillingParams
    {
        set
        {
            _billingParams = value;
        }
    }

    /// <summary>
    /// Object containing input parameters for the traffic stattistics requests
    /// </summary>
    public TrafficStattisticsParams TraffParams
    {
        set
        {
            _trafficParams = value;
        }
    }
    
    /// <summary>
    /// Index of the current GridView page.
    /// </summary>
    public int GridViewPageIndex
    {
        set
        {
            _gridViewPageIndex = value;
        }
    }

    /// <summary>
    /// Total number of GridView pages.
    /// </summary>
    public int GridViewPageCount
    {
        set
        {
            _gridViewPageCount = value;
        }
    }

    /// <summary>
    /// Report type.
    /// </summary>
    public FormName FormName
    {
        set
        {
            _formName = value;
        }
    }

    /// <summary>
    /// Reference to the page requesting the reports generation.
    /// </summary>
    public BasePage RequestingPage
    {
        set
        {
            _requestingPage = value;
        }
    }

    /// <summary>
    /// Object containing input parameters for the net stattistics requests
    /// </summary>
    public NetStattisticsParams NetStatisticsParams
    {
        set
        {
            _netStatisticsParams = value;
        }
    }

    /// <summary>
    /// Sorting information for the current report.
    /// </summary>
    public string SortDirection
    {
        set
        {
            _sortDirection = value;
            // Only the exact value "Descending" counts. It becomes " DESC" with a leading space
            // for appending, e.g. "Date DESC". Any other value, null included, gives an empty
            // suffix.
            _sortDirection = _sortDirection == "Descending" ? " DESC" : "";
        }
    }

    /// <summary>
    /// Expression to sort the current report.
    /// </summary>
    public string SortExpression
    {
        set
        {
            _sortExpression = value;
        }
    }

    /// <summary>
    /// Caption ot the current report.
    /// </summary>
    public string Caption
    {
        set
        {
            _caption = value;
        }
    }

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
    #endregion

    #region Delegates and events

    /// <summary>
    /// Delegate to process events.
    /// </summary>
    public event EventHandler ButtonsClicked;

    #endregion

    #region Methods

    protected void Page_Load(object sender, System.EventArgs e)
    {
        btExportAll.Visible = _btExportAllVisible;
        btExportCurrent.Visible = _btExportCurrentVisible;
        btPrintAll.Visible = _btPrintAllVisible;
        btPrintCurrent.Visible = _btPrintCurrentVisible;
    }

    /// <summary>
    /// Event handler for the button to export all data.
    /// Calls ButtonsClicked event handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btExportAll_Click(object sender, System.EventArgs e)
    {
        // A subscriber is required. The host's handler runs first, so it can set the data objects,
        // params and page numbers this click reads.
        this.ButtonsClicked(this, e);
        // Clears values left by an earlier print or export so none of them carry into this one.
        PurgeSession();
        
        _requestType = RequestType.Export;
        _reportType = ReportType.Full;
        
        // The two traffic forms read unpaged data from their own data objects. All other forms use
        // the statistics object with paging.
        if (_formName == FormName.AdminTrafficStatistics)
        {
            PrepareParametersForTrafficAndGo();
        }
        else if (_formName == FormName.UserTrafficStatistics)
        {
            PrepareParametersForTimeTrafficAndGo();
        }
        else
        {
            PrepareParameters();
        }
    }
    /// <summary>
    /// Event handler for the button to export current data.
    /// Calls ButtonsClicked event handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btExportCurrent_Click(object sender, System.EventArgs e)
    {
        // The "current" clicks always use PrepareParameters and the statistics object, whatever
        // the form.
        this.ButtonsClicked(this, e);
        PurgeSession();

        _requestType = RequestType.Export;
        _reportType = ReportType.Limited;

        PrepareParameters();

    }
    /// <summary>
    /// Event handler for the button to print current data.
    /// Calls ButtonsClicked event handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btPrintCurrent_Click(object sender, System.EventArgs e)
    {
        this.ButtonsClicked(this, e);
        PurgeSession();
        
        _requestType = RequestType.Print;
        _reportType = ReportType.Limited;

        PrepareParameters();
    }
    /// <summary>
    /// Event handler for the button to print all data.
    /// Calls ButtonsClicked event handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btPrintAll_Click(object sender, System.EventArgs e)
    {
        this.ButtonsClicked(this, e);
        PurgeSession();

        _requestType = RequestType.Print;
        _reportType = ReportType.Full;
        
        if (_formName == FormName.AdminTrafficStatistics)
        {
            PrepareParametersForTrafficAndGo();
        }
        else if (_formName == FormName.UserTrafficStatistics)
        {
            PrepareParametersForTimeTrafficAndGo();
        }
        else
        {
            PrepareParameters();
        }
    }

    /// <summary>
    /// Method to purge session.
    /// </summary>
    private void PurgeSession()
    {
        // The keys here must cover every key written by DoMainWork and the traffic methods, or a
        // value from an earlier request can reach the next print form.
        if (TIAspNet.Session.Current["dataObject"] != null)
        {
            TIAspNet.Session.Current.SessRemoveObject("dataObject");
        }

        if (TIAspNet.Session.Current["sessionBillingParams"] != null)
        {
            TIAspNet.Session.Current.SessRemoveObject("sessionBillingParams");
        }

        if (TIAspNet.Session.Current["sessionNetStatParams"] != null)
        {
            TIAspNet.Session.Current.SessRemoveObject("sessionNetStatParams");
        }
        
        if (TIAspNet.Session.Current["sessionTimeTrafficParams"] != null)
        {
            TIAspNet.Session.Current.SessRemoveObject("sessionTimeTrafficParams");
        }

        if (TIAspNet.Session.Current["sessionTitle"] != null)
        {
            TIAspNet.Session.Current.SessRemoveObject("sessionTitle");
        }
        
        if (TIAspNet.Session.Current["sessionTrafficParams"] != null)
        {
            TIAspNet.Session.Current.SessRemoveObject("sessionTrafficParams");
        }
        
    }

    /// <summary>
    /// Central place where the main work is done.
    /// </summary>
    /// <param name="xml">Data to be exported or printed.</param>
    /// <param name="title">Title of the report.</param>
    private void DoMainWork(string xml, string title)
    {
        switch (_requestType)
        {
            case RequestType.Export:
                // Net statistics export keeps the title as given. Only the params are put into
                // session.
                if (_formName == FormName.AdminNetStatistics || _formName == FormName.UserNetStatistics)
                {
                    TIAspNet.Session.Current["sessionNetStatParams"] = _netStatisticsParams;
                }
                
                ExcelBuilder.CreateExcel(_requestingPage, xml, _formName, title, Headers);
                
                break;
            case RequestType.Print:
                if (TIAspNet.Session.Current["dataObject"] != null)
                { TIAspNet.Session.Current.SessRemoveObject("dataObject"); }
                
                if (_formName == FormName.AdminNetStatistics || _formName == FormName.UserNetStatistics)
                {
                    TIAspNet.Session.Current["sessionNetStatParams"] = _netStatisticsParams;
                }
                
                if (_formName == FormName.AdminBillingStatistics || _formName == FormName.UserBillingStatistics)
                {
                    TIAspNet.Session.Current["sessionBillingParams"] = _billingParams;
                }

                // Server.Transfer ends this request's processing, so the data, title and params
                // must all be stored before it.
                TIAspNet.Session.Current["dataObject"] = xml;
                TIAspNet.Session.Current["sessionTitle"] = title;
                Server.Transfer(PrintFormsList.GetPrintFormName(_formName));
                break;

            default:
                return;
        }
    }


    /// <summary>
    /// Method to prepare all the parameters.
    /// </summary>
    private void PrepareParameters()
    {
        /* get rows per page directive from the profile */
        GlobalProfile prof = new GlobalProfile(_requestingPage.TIUserPages());
        _rowsPerPage = prof.RowsPerPage;

        /* prepare parameters */
        if (String.IsNullOrEmpty(_caption))
        {
            // A null caption becomes empty so the tag-stripping Regex.Replace below, which rejects
            // null input, always gets a string. For example, "<b>Отчёт</b>" becomes "Отчёт".
            _caption = String.Empty;
        }
        /* remove all tags from the caption string */
        string title = Regex.Replace(_caption, @"<[^>]*?>", String.Empty, RegexOptions.IgnoreCase);

        string xmlString = null;

        // Appends the direction suffix to the field itself, e.g. "Date DESC". It must therefore
        // run only once per request.
        _sortExpression += _sortDirection;

        // There is no default branch. The click handlers always set one of the two values, so
        // xmlString is never left null here.
        switch (_reportType)
        {
            case ReportType.Limited:
                /* get data from the data object */
                int count = _gridViewPageIndex * _rowsPerPage;
                // The offset is page index times rows per page. Index 2 with 20 rows per page
                // reads 20 rows starting at 40.
                xmlString = _statisticsDataObject.GetData(_sortExpression, count, _rowsPerPage).GetXml();
                break;
            case ReportType.Full:
                /* get data from the data object */
                int countLim = _rowsPerPage * _gridViewPageCount;
                // Reads rows per page times page count, starting at 0. For example, 20 × 5 reads
                // the first 100 rows.
                xmlString = _statisticsDataObject.GetData(_sortExpression, 0, countLim).GetXml();
                break;
        }

        // An empty result is replaced by "<Root></Root>" so export or print still runs and
        // produces an empty report.
        if (xmlString.Contains("<NewDataSet />"))
        {
            xmlString = "<Root></Root>";
        }

        DoMainWork(xmlString, title);
    }

    /// <summary>
    /// Method to prepare all the parameters for export or print.
    /// </summary>
    private void PrepareParametersForTrafficAndGo()
    {
        if (String.IsNullOrEmpty(_caption))
        {
            _caption = String.Empty;
        }
        /* remove all tags from the caption string */
        string title = Regex.Replace(_caption, @"<[^>]*?>", String.Empty, RegexOptions.IgnoreCase);

        _sortExpression += _sortDirection;


        // The traffic object takes only the sort expression, so the whole sorted set is read with
        // no paging.
        string xmlString = _trafficDataObject.GetData(_sortExpression).GetXml();
        
        // An empty result becomes "<Root></Root>" and is still exported or printed.
        if (xmlString.Contains("<NewDataSet />"))
        {
            xmlString = "<Root></Root>";
        }

        switch (_requestType)
        {
            case RequestType.Export:
                if (!_trafficParams.Equals(null))
                {
                    TIAspNet.Session.Current["sessionTrafficParams"] = _trafficParams;
                }
                ExcelBuilder.CreateExcel(_requestingPage, xmlString, _formName, title, Headers);
                break;
            case RequestType.Print:
                if (TIAspNet.Session.Current["dataObject"] != null)
                {
                    TIAspNet.Session.Current.SessRemoveObject("dataObject");
                }
                // Params, data and title must all be in session before the transfer, because the
                // transfer ends this request's processing.
                TIAspNet.Session.Current["sessionTrafficParams"] = _trafficParams;
                TIAspNet.Session.Current["dataObject"] = xmlString;
                TIAspNet.Session.Current["sessionTitle"] = title;
                Server.Transfer(PrintFormsList.GetPrintFormName(_formName));
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Method to prepare all the parameters for export or print.
    /// </summary>
    private void PrepareParametersForTimeTrafficAndGo()
    {
        if (String.IsNullOrEmpty(_caption))
        {
            _caption = String.Empty;
        }
        /* remove all tags from the caption string */
        string title = Regex.Replace(_caption, @"<[^>]*?>", String.Empty, RegexOptions.IgnoreCase);

        _sortExpression += _sortDirection;

        // Only the sort expression is passed, so there is no paging.
        string xmlString = _timeTrafficDataObject.GetData(_sortExpression).GetXml();
        
        // An empty result becomes "<Root></Root>" and is still exported or printed.
        if (xmlString.Contains("<NewDataSet />"))
        {
            xmlString = "<Root></Root>";
        }

        switch (_requestType)
        {
            case RequestType.Export:
                if (!_timeTrafficParams.Equals(null))
                {
                    TIAspNet.Session.Current["sessionTimeTrafficParams"] = _timeTrafficParams;
                }
                ExcelBuilder.CreateExcel(_requestingPage, xmlString, _formName, title, Headers);
                break;
            case RequestType.Print:
                if (TIAspNet.Session.Current["dataObject"] != null)
                {
                    TIAspNet.Session.Current.SessRemoveObject("dataObject");
                }
                // Everything is stored before the transfer, because nothing after it runs.
                TIAspNet.Session.Current["sessionTimeTrafficParams"] = _timeTrafficParams;
                TIAspNet.Session.Current["dataObject"] = xmlString;
                TIAspNet.Session.Current["sessionTitle"] = title;
                Server.Transfer(PrintFormsList.GetPrintFormName(_formName));
                break;
            default:
                return;
        }
    }

    #endregion
}
