using System;
using System.Text.RegularExpressions;
using TIPortal;
using TIDataObjects;

public partial class ReportingControl : System.Web.UI.UserControl
{
    #region Перечисления
    /// <summary>
    /// Вид запроса
    /// </summary>
    private enum RequestType
    {
        Export,
        Print
    }

    /// <summary>
    /// Объём отчета
    /// </summary>
    private enum ReportType
    {
        Full,
        Limited
    }
    #endregion

    #region Закрытые поля
    /// <summary>
    /// Константное значение первого элемента списка видимости колонок
    /// </summary>
    private const string _listItem1 = "listItem1";

    /// <summary>
    /// Константное значение второго элемента списка видимости колонок
    /// </summary>
    private const string _listItem2 = "listItem2";

    /// <summary>
    /// Требуемый вид запроса: печать либо экспорт в MS Excel
    /// </summary>
    private RequestType _requestType;

    /// <summary>
    /// Объём отчета: полный либо ограниченный
    /// </summary>
    private ReportType _reportType;

    /// <summary>
    /// Количество строк на одной странице
    /// </summary>
    int _rowsPerPage;

    /// <summary>
    /// Источник данных статистики по программным продуктам
    /// </summary>
    private TIBasicDataObject _statisticsDataObject;

    /// <summary>
    /// Источник данных интернет-трафика без времени
    /// </summary>
    private BaseTrafData _trafficDataObject;

    /// <summary>
    /// Источник данных интернет-трафика с точным интервалом
    /// </summary>
    private TrafTimeData _timeTrafficDataObject;

    /// <summary>
    /// Сессионные параметры для формы с трафиком в интервалах
    /// </summary>
    private TimeTrafficStattisticsParams _timeTrafficParams;

    /// <summary>
    /// Сессионные параметры для формы с биллингом
    /// </summary>
    private BillingParams _billingParams;

    /// <summary>
    /// Сессионные параметры для формы с трафиком
    /// </summary>
    private TrafficStattisticsParams _trafficParams;

    /// <summary>
    /// Текущая страница грида
    /// </summary>
    private int _gridViewPageIndex;

    /// <summary>
    /// Количество страниц грида
    /// </summary>
    private int _gridViewPageCount;

    /// <summary>
    /// Идентификатор формы статистики
    /// </summary>
    private FormName _formName;

    /// <summary>
    /// Страница, на которой размещен контрол
    /// </summary>
    private BasePages.BasePage _requestingPage;

    /// <summary>
    /// Сессионные параметры для формы Сетевая статистика
    /// </summary>
    private NetStattisticsParams _netStatisticsParams;

    /// <summary>
    /// Направление сортировки грида
    /// </summary>
    private string _sortDirection;

    /// <summary>
    /// Выражение сортировки
    /// </summary>
    private string _sortExpression;

    /// <summary>
    /// Значение заголовка отчета
    /// </summary>
    string _caption;

    /// <summary>
    /// Видимость кнопки "Экспорт всего"
    /// </summary>
    private bool _btExportAllVisible = true;

    /// <summary>
    /// Видимость кнопки "Экспорт текущего"
    /// </summary>
    private bool _btExportCurrentVisible = true;

    /// <summary>
    /// Видимость кнопки "Печать текущего"
    /// </summary>
    private bool _btPrintCurrentVisible = true;

    /// <summary>
    /// Видимость кнопки "Печать всего"
    /// </summary>
    private bool _btPrintAllVisible = true;
    #endregion

    #region Открытые свойства
    /// <summary>
    /// Событие нажатия на одну из кнопок
    /// </summary>
    public event EventHandler ButtonsClicked;

    public TIBasicDataObject StatisticsDataObject
    {
        set { _statisticsDataObject = value; }
    }

    public BaseTrafData TrafficDataObject
    {
        set { _trafficDataObject = value; }
    }

    public TrafTimeData TimeTrafficDataObject
    {
        set { _timeTrafficDataObject = value; }
    }

    public TimeTrafficStattisticsParams TimeTraffParams
    {
        set { _timeTrafficParams = value; }
    }

    public BillingParams BillingParams
    {
        set { _billingParams = value; }
    }

    public TrafficStattisticsParams TraffParams
    {
        set { _trafficParams = value; }
    }

    public int GridViewPageIndex
    {
        set { _gridViewPageIndex = value; }
    }

    public int GridViewPageCount
    {
        set { _gridViewPageCount = value; }
    }

    public FormName FormName
    {
        set { _formName = value; }
    }

    public BasePages.BasePage RequestingPage
    {
        set { _requestingPage = value; }
    }

    public NetStattisticsParams NetStatisticsParams
    {
        set { _netStatisticsParams = value; }
    }

    /// <summary>
    /// Направление сортировки грида ("Descending" даёт обратный порядок)
    /// </summary>
    public string SortDirection
    {
        set
        {
            _sortDirection = value;
            // Any value other than exactly "Descending", including null, gives ascending order.
            // The stored suffix is " DESC" or empty and is later appended to the sort expression.
            _sortDirection = _sortDirection == "Descending" ? " DESC" : "";
        }
    }

    public string SortExpression
    {
        set { _sortExpression = value; }
    }

    public string Caption
    {
        set { _caption = value; }
    }

    public bool BtExportAllVisible
    {
        set { _btExportAllVisible = value; }
    }

    public bool BtExportCurrentVisible
    {
        set { _btExportCurrentVisible = value; }
    }

    public bool BtPrintCurrentVisible
    {
        set { _btPrintCurrentVisible = value; }
    }

    public bool BtPrintAllVisible
    {
        set { _btPrintAllVisible = value; }
    }
    #endregion

    #region Обработчики событий страницы
    /// <summary>
    /// Обработчик события Page_Load
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // определяем видимость кнопок
        btExportAll.Visible = _btExportAllVisible;
        btExportCurrent.Visible = _btExportCurrentVisible;
        btPrintAll.Visible = _btPrintAllVisible;
        btPrintCurrent.Visible = _btPrintCurrentVisible;
    }
    #endregion

    #region Обработчики событий контрола
    /// <summary>
    /// Обработчик события нажатия на кнопку "Экспорт всего"
    /// </summary>
    protected void btExportAll_Click(object sender, EventArgs e)
    {
        // The page's handler runs first, so it can set the data sources, parameters, paging and
        // caption that the steps below read.
        ButtonsClicked(this, e);
        // Clears the previous report's session entries before new ones are written, so a print
        // page never sees values left by another form.
        PurgeSession();

        _requestType = RequestType.Export;
        _reportType = ReportType.Full;

        // Only the two traffic forms have their own data paths. They query their source without a
        // row range, so the paging fields play no part there.
        if (_formName == FormName.TrafficStat)
        {
            PrepareParametersForTrafficAndGo();
        }
        else if (_formName == FormName.TrafficStatPro)
        {
            PrepareParametersForTimeTrafficAndGo();
        }
        else
        {
            PrepareParameters();
        }
    }

    /// <summary>
    /// Обработчик события нажатия на кнопку "Экспорт текущего"
    /// </summary>
    protected void btExportCurrent_Click(object sender, EventArgs e)
    {
        ButtonsClicked(this, e);
        PurgeSession();

        _requestType = RequestType.Export;
        _reportType = ReportType.Limited;
        // Exporting the current page always goes through the paged path, even for the traffic
        // forms.
        PrepareParameters();
    }

    /// <summary>
    /// Обработчик события нажатия на кнопку "Печать текущего"
    /// </summary>
    protected void btPrintCurrent_Click(object sender, EventArgs e)
    {
        ButtonsClicked(this, e);
        PurgeSession();

        _requestType = RequestType.Print;
        _reportType = ReportType.Limited;
        PrepareParameters();
    }

    /// <summary>
    /// Обработчик события нажатия на кнопку "Печать всего"
    /// </summary>
    protected void btPrintAll_Click(object sender, EventArgs e)
    {
        ButtonsClicked(this, e);
        PurgeSession();

        _requestType = RequestType.Print;
        _reportType = ReportType.Full;

        if (_formName == FormName.TrafficStat)
        {
            PrepareParametersForTrafficAndGo();
        }
        else if (_formName == FormName.TrafficStatPro)
        {
            PrepareParametersForTimeTrafficAndGo();
        }
        else
        {
            PrepareParameters();
        }
    }
    #endregion

    #region Методы контрола
    /// <summary>
    /// Удаляет из сессии данные и параметры предыдущего отчета
    /// </summary>
    private void PurgeSession()
    {
        // These are all the keys the print and export paths write. A new key written there needs
        // to be listed here too.
        string[] keys = new string[]
        {
            "dataObject",
            "sessionBillingParams",
            "sessionNetStatParams",
            "sessionTimeTrafficParams",
            "sessionTitle",
            "sessionTrafficParams"
        };

        foreach (string key in keys)
        {
            if (TIAspNet.Session.Current[key] != null)
            {
                TIAspNet.Session.Current.SessRemoveObject(key);
            }
        }
    }

    /// <summary>
    /// Убирает из заголовка отчета html-теги
    /// </summary>
    private string GetPlainTitle()
    {
        // A null or empty caption yields an empty title instead of an exception from
        // Regex.Replace.
        if (String.IsNullOrEmpty(_caption))
        {
            _caption = String.Empty;
        }
        // Removes tags but keeps the text between them, so "<b>Трафик</b>, Мб" becomes "Трафик,
        // Мб".
        return Regex.Replace(_caption, @"<[^>]*?>", String.Empty, RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Кладет данные отчета в сессию и передает управление странице печати
    /// </summary>
    private void TransferToPrint(string xml, string title)
    {
        TIAspNet.Session.Current["dataObject"] = xml;
        TIAspNet.Session.Current["sessionTitle"] = title;

        // Server.Transfer ends this request, so both session entries are written before it.
        Server.Transfer(PrintFormsList.GetPrintFormName(_formName));
    }

    /// <summary>
    /// Печать либо экспорт подготовленных данных
    /// </summary>
    /// <param name="xml">Данные отчета</param>
    /// <param name="title">Заголовок отчета</param>
    private void DoMainWork(string xml, string title)
    {
        // Network statistics forms are the only ones in this method whose title units are
        // rewritten and whose parameters go to session.
        bool isNetStat = _formName == FormName.NetStatAgent || _formName == FormName.NetStatUsers;

        switch (_requestType)
        {
            case RequestType.Export:
            {
                if (isNetStat)
                {
                    // единицы в заголовке приводим к килобайтам
                    foreach (string unit in new string[] { "Мб", "Гб", "байт" })
                    {
                        if (title.Contains(unit))
                        {
                            // Only the title text changes here. "Объём (Мб)" becomes "Объём ( Кб)"
                            // because the replacement starts with a space.
                            title = title.Replace(unit, " Кб");
                        }
                    }

                    TIAspNet.Session.Current["sessionNetStatParams"] = _netStatisticsParams;
                }
                ExcelBuilder.CreateExcel(_requestingPage, xml, _formName, title);
                break;
            }
            case RequestType.Print:
            {
                if (TIAspNet.Session.Current["dataObject"] != null)
                {
                    // Removes the previous data before TransferToPrint stores the new xml under
                    // the same key.
                    TIAspNet.Session.Current.SessRemoveObject("dataObject");
                }

                if (isNetStat)
                {
                    TIAspNet.Session.Current["sessionNetStatParams"] = _netStatisticsParams;
                }

                // Billing parameters are stored only for the two billing forms; for other forms
                // the key stays cleared by PurgeSession.
                if (_formName == FormName.BillingData || _formName == FormName.BillingByRow)
                {
                    TIAspNet.Session.Current["sessionBillingParams"] = _billingParams;
                }

                TransferToPrint(xml, title);
                break;
            }
        }
    }

    /// <summary>
    /// Подготовка отчета по источнику данных статистики по программным продуктам
    /// </summary>
    private void PrepareParameters()
    {
        // Rows per page come from a GlobalProfile built from the requesting page, so
        // RequestingPage must be set before a click.
        GlobalProfile userOptions = new GlobalProfile(_requestingPage.TIUserPages());
        _rowsPerPage = userOptions.RowsPerPage;

        string newTitle = GetPlainTitle();
        // Appends the direction to the sort column, so "Name" with a descending direction becomes
        // "Name DESC".
        _sortExpression += _sortDirection;

        int firstRow;
        int rowCount;
        switch (_reportType)
        {
            case ReportType.Limited:
                // только текущая страница грида
                firstRow = _gridViewPageIndex * _rowsPerPage;
                rowCount = _rowsPerPage;
                break;

            case ReportType.Full:
                // все страницы грида
                firstRow = 0;
                // Example: 20 rows per page times 5 pages requests 100 rows from row 0.
                rowCount = _rowsPerPage * _gridViewPageCount;
                break;

            default:
                // Only the two known report types reach the data source; any other value ends
                // without output.
                return;
        }

        string xml = _statisticsDataObject.GetData(_sortExpression, firstRow, rowCount).GetXml();
        // An empty "<NewDataSet />" in the result means no rows, and the click then ends without
        // export or print.
        if (xml.Contains("<NewDataSet />"))
        {
            return;
        }
        DoMainWork(xml, newTitle);
    }

    /// <summary>
    /// Подготовка отчета по источнику данных об интернет-трафике
    /// </summary>
    private void PrepareParametersForTrafficAndGo()
    {
        string newTitle = GetPlainTitle();
        _sortExpression += _sortDirection;

        string xml = _trafficDataObject.GetData(_sortExpression).GetXml();
        if (xml.Contains("<NewDataSet />"))
        {
            return;
        }

        switch (_requestType)
        {
            case RequestType.Export:
                if (!_trafficParams.Equals(null))
                {
                    TIAspNet.Session.Current["sessionTrafficParams"] = _trafficParams;
                }
                ExcelBuilder.CreateExcel(_requestingPage, xml, _formName, newTitle);
                break;

            case RequestType.Print:
                if (TIAspNet.Session.Current["dataObject"] != null)
                {
                    TIAspNet.Session.Current.SessRemoveObject("dataObject");
                }
                TIAspNet.Session.Current["sessionTrafficParams"] = _trafficParams;
                TransferToPrint(xml, newTitle);
                break;
        }
    }

    /// <summary>
    /// Подготовка отчета по источнику данных об интернет-трафике с точным интервалом
    /// </summary>
    private void PrepareParametersForTimeTrafficAndGo()
    {
        string newTitle = GetPlainTitle();
        _sortExpression += _sortDirection;

        // The source is queried through its TIBasicDataObject type, with only a sort expression
        // and no row range.
        string xml = ((TIBasicDataObject)_timeTrafficDataObject).GetData(_sortExpression).GetXml();
        if (xml.Contains("<NewDataSet />"))
        {
            return;
        }

        switch (_requestType)
        {
            case RequestType.Export:
                if (!_timeTrafficParams.Equals(null))
                {
                    TIAspNet.Session.Current["sessionTimeTrafficParams"] = _timeTrafficParams;
                }
                ExcelBuilder.CreateExcel(_requestingPage, xml, _formName, newTitle);
                break;

            case RequestType.Print:
                if (TIAspNet.Session.Current["dataObject"] != null)
                {
                    TIAspNet.Session.Current.SessRemoveObject("dataObject");
                }
                TIAspNet.Session.Current["sessionTimeTrafficParams"] = _timeTrafficParams;
                TransferToPrint(xml, newTitle);
                break;
        }
    }
    #endregion
}
