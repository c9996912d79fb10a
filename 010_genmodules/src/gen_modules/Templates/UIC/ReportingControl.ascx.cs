using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using TIPortal;
using System.Web.Security;
using TIDataObjects;
using System.Web.SessionState;
using HttpApplicationState = System.Web.HttpApplicationState;


public partial class ReportingControl2 : System.Web.UI.UserControl
{
    #region Перечисления
    /// <summary>
    /// Перечисляемый тип значений типа запроса
    /// </summary>
    private enum RequestType
    {
        Export,
        Print
    }

    /// <summary>
    /// Перечисляемый тип значений entety-типа запроса на печать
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
    /// Необходимый тип запроса на печать: полный либо ограниченный
    /// </summary>
    private ReportType _reportType;

    /// <summary>
    /// Количество строк на одной странице
    /// </summary>
    int _rowsPerPage;

    /// <summary>
    /// Источник данных для контрола статистики по программным продуктам
    /// </summary>
    private TIDataObjects.TIBasicDataObject _statisticsDataObject;

    /// <summary>
    /// Источник данных для контрола интернет-трафика без времени
    /// </summary>
    private BaseTrafData _trafficDataObject;

    /// <summary>
    /// Источник данных для контрола интернет-трафика с точным интервалом
    /// </summary>
    private BaseTrafData _timeTrafficDataObject;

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
    /// Текущая страница DataGridView, с которой произошел вызов контрола
    /// </summary>
    private int _gridViewPageIndex;

    /// <summary>
    /// Номер страницы GridView
    /// </summary>
    private int _gridViewPageCount;

    /// <summary>
    /// Идентификатор формы статистики, выведенной на печать
    /// </summary>
    private FormName _formName;

    /// <summary>
    /// Ссылка на страницу, с которой была вызвана текущая страница
    /// </summary>
    private BasePages.BasePage _requestingPage;

    /// <summary>
    /// Cессионные параметры для формы Сетевая статистика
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
    /// Значение заголовока отчета
    /// </summary>
    string _caption;

    
    
    #endregion

    #region Открытые свойства
    /// <summary>
    /// Заголовок грида
    /// </summary>

    public Label GridCaption
    {
        get
        {
            // Exposes the label itself, so callers can change its text or style directly.
            return lblCaption;
        }
    }

    /// <summary>
    /// Визуализация секции с кнопками печати и экспорта
    /// </summary>
    public bool VisiblePrintAndExportCtrl
    {
        get
        {
            return pnlPrintAndExport.Visible;
        }
        set
        {
            // Sets the panel's visibility directly, independent of the per-button flags applied in
            // Page_Load.
            pnlPrintAndExport.Visible = value;
        }
    }
    /// <summary>
    /// Динамическое добавление контрола
    /// </summary>
    /// <param name="Ctrl">контрол</param>
    public string AddControl(System.Web.UI.Control Ctrl)
    {
        // Stays null when the control is added; otherwise it holds the exception message, so a
        // non-null return means failure.
        string _controlName = null;

        try
        {
            MainContent.Controls.Add(Ctrl);
        }
        catch (Exception ex)
        {
            // The exception does not propagate, and the caller learns of it only from the returned
            // message.
            _controlName = ex.Message;
        }
        return _controlName;
    }

    /// <summary>
    /// Событие нажатия на одну из кнопок
    /// </summary>
    public event EventHandler ButtonsClicked;

    /// <summary>
    /// Источник данных для контрола статистики по программным продуктам
    /// </summary>
    public TIDataObjects.TIBasicDataObject StatisticsDataObject
    {
        set { _statisticsDataObject = value; }
    }

    /// <summary>
    /// Источник данных для контрола интернет-трафика без времени
    /// </summary>
    public BaseTrafData TrafficDataObject
    {
        set { _trafficDataObject = value; }
    }

    /// <summary>
    /// Источник данных для контрола интернет-трафика с точным интервалом
    /// </summary>
    public BaseTrafData TimeTrafficDataObject
    {
        set { _timeTrafficDataObject = value; }
    }

    /// <summary>
    /// Сессионные параметры для формы с трафиком в интервалах
    /// </summary>
    public TimeTrafficStattisticsParams TimeTraffParams
    {
        set { _timeTrafficParams = value; }
    }

    /// <summary>
    /// Сессионные параметры для формы с биллингом
    /// </summary>
    public BillingParams BillingParams
    {
        set { _billingParams = value; }
    }

    /// <summary>
    /// Сессионные параметры для формы с трафиком
    /// </summary>
    public TrafficStattisticsParams TraffParams
    {
        set { _trafficParams = value; }
    }

    /// <summary>
    /// Текущая страница DataGridView, с которой произошел вызов контрола
    /// </summary>
    public int GridViewPageIndex
    {
        set { _gridViewPageIndex = value; }
    }

    /// <summary>
    /// Номер страницы GridView
    /// </summary>
    public int GridViewPageCount
    {
        set { _gridViewPageCount = value; }
    }

    /// <summary>
    /// Идентификатор формы статистики, выведенной на печать
    /// </summary>
    public FormName FormName
    {
        set { _formName = value; }
    }

    /// <summary>
    /// Ссылка на страницу, с которой была вызвана текущая страница
    /// </summary>
    public BasePages.BasePage RequestingPage
    {
        set { _requestingPage = value; }
    }

    /// <summary>
    /// Cессионные параметры для формы Сетевая статистика
    /// </summary>
    public NetStattisticsParams NetStatisticsParams
    {
        set { _netStatisticsParams = value; }
    }

    /// <summary>
    /// Направление сортировки грида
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

    /// <summary>
    /// Выражение сортировки
    /// </summary>
    public string SortExpression
    {
        set { _sortExpression = value; }
    }

    /// <summary>
    /// Значение заголовка отчета
    /// </summary>
    public string Caption
    {
        set { _caption = value; }
    }

    /// <summary>
    /// Видимость кнопки "Экспорт всего"
    /// </summary>
    public bool BtExportAllVisible
    {
        set { _btExportAllVisible = value; }
    }

    /// <summary>
    /// Видимость кнопки "Экспорт текущего"
    /// </summary>
    public bool BtExportCurrentVisible
    {
        set { _btExportCurrentVisible = value; }
    }

    /// <summary>
    /// Видимость кнопки "Печать текущего"
    /// </summary>
    public bool BtPrintCurrentVisible
    {
        set { _btPrintCurrentVisible = value; }
    }

    /// <summary>
    /// Видимость кнопки "Печать всего"
    /// </summary>
    public bool BtPrintAllVisible
    {
        set { _btPrintAllVisible = value; }
    }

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

    #region Обработчики событий страницы
    /// <summary>
    /// Обработчик события Page_Load
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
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
    protected void btExportAll_Click(object sender, System.EventArgs e)
    {
        // The page's handler runs first, so it can set the data sources, parameters, paging and
        // caption that the steps below read.
        ButtonsClicked(this, e);
        // Clearing happens before any new value is written, so a print page never sees entries
        // left by another form.
        PurgeSession();

        _requestType = RequestType.Export;
        _reportType = ReportType.Full;

        // здесь должен определяется необходимый метод в зависимости от типа объекта
        // DataObject необходимо привести к типу, важному для конкретного контрола
        // либо метод выполнения должен определяться в методе страницы, который общий
        // для обеих форм

        if (_formName == FormName.TrafficStat)
        {
            // Only the plain traffic form comes here. It reads TrafficDataObject and TraffParams
            // and ignores the paging fields.
            PrepareParametersForTrafficAndGo();
        }
        else if (_formName == FormName.TrafficStatPro)
        // блок для формы c трафиком в интервалах
        {
            // The time-interval traffic form reads TimeTrafficDataObject and TimeTraffParams
            // instead.
            PrepareParametersForTimeTrafficAndGo();
        }
        else
        {
            PrepareParameters();
        }
    }

    /// <summary>
    /// Обработчик события нажатия на кнопку "Печать текущего"
    /// </summary>
    protected void btPrintCurrent_Click(object sender, System.EventArgs e)
    {
        ButtonsClicked(this, e);
        PurgeSession();

        _requestType = RequestType.Print;
        _reportType = ReportType.Limited;
        // Printing the current page always uses the paged path, even for the traffic forms.
        PrepareParameters();
    }

    /// <summary>
    /// Обработчик события нажатия на кнопку "Экспорт текущего"
    /// </summary>
    protected void btExportCurrent_Click(object sender, System.EventArgs e)
    {
        ButtonsClicked(this, e);
        PurgeSession();

        _requestType = RequestType.Export;
        _reportType = ReportType.Limited;
        PrepareParameters();
    }

    /// <summary>
    /// Обработчик события нажатия на кнопку "Печать всего"
    /// </summary>
    protected void btPrintAll_Click(object sender, System.EventArgs e)
    {
        ButtonsClicked(this, e);
        PurgeSession();

        _requestType = RequestType.Print;
        _reportType = ReportType.Full;

        // Здесь определяется необходимый метод в зависимости от типа формы
        // отдельный блок только для формы с трафиком из-за старых данных биллинга,
        // и по ТЗ - либо переписать все страницы вывода, что может обойтись дороже
        if (_formName == FormName.TrafficStat)
        {
            PrepareParametersForTrafficAndGo();
        }
        else if (_formName == FormName.TrafficStatPro) // блок для формы c трафиком в интервалах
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
    /// Очистка сессии
    /// </summary>
    private void PurgeSession()
    {
        // удаляем сессионный объект с данными
        if (TIAspNet.Session.Current["dataObject"] != null)
        {
            // Every key the export and print paths write is cleared in this method first, so a new
            // key written there needs a matching removal here.
            TIAspNet.Session.Current.SessRemoveObject("dataObject");
        }
        // удаляем сессионный объект с параметрами запроса биллинга
        if (TIAspNet.Session.Current["sessionBillingParams"] != null)
        {
            TIAspNet.Session.Current.SessRemoveObject("sessionBillingParams");
        }
        // удаляем сессионный объект с параметрами запроса сетевой статистики
        if (TIAspNet.Session.Current["sessionNetStatParams"] != null)
        {
            TIAspNet.Session.Current.SessRemoveObject("sessionNetStatParams");
        }
        // удаляем сессионный объект с параметрами запроса трафика с точным интервалом
        if (TIAspNet.Session.Current["sessionTimeTrafficParams"] != null)
        {
            TIAspNet.Session.Current.SessRemoveObject("sessionTimeTrafficParams");
        }
        if (TIAspNet.Session.Current["sessionTitle"] != null)
        {
            TIAspNet.Session.Current.SessRemoveObject("sessionTitle");
        }
        // удаляем сессионны объект с параметрами запроса трафика
        if (TIAspNet.Session.Current["sessionTrafficParams"] != null)
        {
            TIAspNet.Session.Current.SessRemoveObject("sessionTrafficParams");
        }

    }

    /// <summary>
    /// Основной метод
    /// </summary>
    /// <param name="xml">Строка запроса</param>
    /// <param name="title">Строка заголовка отчета</param>
    private void DoMainWork(string xml, string title)
    {
        switch (_requestType)
        {
            case RequestType.Export:
            {
                // блок для Сетевой статистики
                if (_formName == FormName.NetStatAgent || _formName == FormName.NetStatUsers)
                {
                    // меняем заголовок
                    if (title.Contains("Мб"))
                    {
                        // Only the title text changes here. "Объём (Мб)" becomes "Объём ( Кб)"
                        // because the replacement starts with a space.
                        title = title.Replace("Мб", " Кб");
                    }
                    if (title.Contains("Гб"))
                    {
                        title = title.Replace("Гб", " Кб");
                    }
                    if (title.Contains("байт"))
                    {
                        title = title.Replace("байт", " Кб");
                    }

                    // Network statistics parameters are stored for export as well, and only for
                    // the two network statistics forms.
                    TIAspNet.Session.Current["sessionNetStatParams"] = _netStatisticsParams;
                }
                ExcelBuilder.CreateExcel(_requestingPage, xml, _formName, title);
                break;
            }
            case RequestType.Print:
            {
                // удаляем сессионный объект с данными
                if (TIAspNet.Session.Current["dataObject"] != null)
                {
                    // Removes the previous data right before the new xml is stored under the same
                    // key.
                    TIAspNet.Session.Current.SessRemoveObject("dataObject");
                }

                if (_formName == FormName.NetStatAgent || _formName == FormName.NetStatUsers)
                {
                    TIAspNet.Session.Current["sessionNetStatParams"] = _netStatisticsParams;

                }

                // Billing parameters are stored only for the two billing forms; for other forms
                // the key stays cleared by PurgeSession.
                if (_formName == FormName.BillingData || _formName == FormName.BillingByRow)
                {
                    TIAspNet.Session.Current["sessionBillingParams"] = _billingParams;
                }

                // добавляем объект с данными
                TIAspNet.Session.Current["dataObject"] = xml;
                TIAspNet.Session.Current["sessionTitle"] = title;

                // Server.Transfer ends this request, so every session write must come before it.
                Server.Transfer(PrintFormsList.GetPrintFormName(_formName));
                break;
            }
        }
    }

    /// <summary>
    /// Общий обработчик подготовки параметров, использующий тип источника данных статистики по программным продуктам
    /// </summary>
    private void PrepareParameters()
    {
        GlobalProfile userOptions = new GlobalProfile(_requestingPage.TIUserPages());
        // Rows per page come from a GlobalProfile built from the requesting page, so
        // RequestingPage must be set before a click.
        _rowsPerPage = userOptions.RowsPerPage;

        // считаем, что тип отчета известен - ограниченный либо полный

        // грохаем из заголовка все теги и содержимое между ними, попадающее в дальнейшие выборки, но без учета регистра
        if (String.IsNullOrEmpty(_caption))
        {
            // A null or empty caption yields an empty title instead of an exception from
            // Regex.Replace.
            _caption = String.Empty;
        }
        // Removes tags but keeps the text between them, so "<b>Трафик</b>, Мб" becomes "Трафик,
        // Мб".
        string newTitle = Regex.Replace(_caption, @"<[^>]*?>", String.Empty,
                                        RegexOptions.IgnoreCase);

        // Appends the direction to the sort column, so "Name" with a descending direction becomes
        // "Name DESC".
        _sortExpression += _sortDirection;

        // There is no default branch, so any other report type produces no output.
        switch (_reportType)
        {
            case ReportType.Limited:
                // блок ограниченного респорта - определяются первый элемент и количество строк с каждой страницы
                int currentPage = _gridViewPageIndex * _rowsPerPage;

                // Example: page index 3 with 25 rows per page starts at row 75 and takes 25 rows.
                string xmlCulp
                        = _statisticsDataObject.GetData(_sortExpression, currentPage, _rowsPerPage).GetXml();
                // An empty "<NewDataSet />" in the result means no rows, and the click then ends
                // without export or print.
                if (xmlCulp.Contains("<NewDataSet />"))
                {
                    return;
                }
                DoMainWork(xmlCulp, newTitle);
                break;

            case ReportType.Full:
                // блок полного респорта - определяются первый элемент (0) и общее количество строк, которое равно
                // количеству строк на одной странице евида умноженному на количество страниц в gridView
                int fullReportLenth = _rowsPerPage * _gridViewPageCount;
                // Example: 25 rows per page times 4 pages requests 100 rows from row 0.
                string xmlFull
                        = _statisticsDataObject.GetData(_sortExpression, 0, fullReportLenth).GetXml();
                if (xmlFull.Contains("<NewDataSet />"))
                {
                    return;
                }
                DoMainWork(xmlFull, newTitle);
                break;
        }
    }

    /// <summary>
    /// Обработчик подготовки параметров, использующий тип источника данных об интернет-трафике
    /// </summary>
    private void PrepareParametersForTrafficAndGo()
    {
        // считаем, что тип отчета известен - ограниченный либо полный

        // грохаем из заголовка все теги и содержимое между ними, попадающее в дальнейшие выборки, но без учета регистра
        if (String.IsNullOrEmpty(_caption))
        {
            _caption = String.Empty;
        }
        string newTitle = Regex.Replace(_caption, @"<[^>]*?>", String.Empty,
                                        RegexOptions.IgnoreCase);
        _sortExpression += _sortDirection;

        // The traffic source is queried without a row range, so the grid paging fields play no
        // part here.
        string xml = _trafficDataObject.GetData(_sortExpression).GetXml();
        // When the result is empty, the whole switch is skipped and the click ends without output.
        if (!xml.Contains("<NewDataSet />"))
        {
            switch (_requestType)
            {
                case RequestType.Export:
                {

                    // добавляем в сессию объект параметров запроса, если таковой имеется,
                    // параметры для экспорта не нужны
                    if (!_trafficParams.Equals(null))
                    {
                        TIAspNet.Session.Current["sessionTrafficParams"] = _trafficParams;
                    }
                    ExcelBuilder.CreateExcel(_requestingPage, xml, _formName, newTitle);
                    break;
                }
                case RequestType.Print:
                {
                    // удаляем сессионный объект с данными
                    if (TIAspNet.Session.Current["dataObject"] != null)
                    {
                        TIAspNet.Session.Current.SessRemoveObject("dataObject");
                    }

                    // добавляем в сессию объект параметров запроса
                    TIAspNet.Session.Current["sessionTrafficParams"] = _trafficParams;
                    // добавляем объект с данными
                    TIAspNet.Session.Current["dataObject"] = xml;
                    TIAspNet.Session.Current["sessionTitle"] = newTitle;


                    // Server.Transfer ends this request, so the parameters, data and title are
                    // written before it.
                    Server.Transfer(PrintFormsList.GetPrintFormName(_formName));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Follows the same flow as the plain traffic method but for the time-interval form, with its
    /// own session key for parameters.
    /// </summary>
    private void PrepareParametersForTimeTrafficAndGo()
    {
        // считаем, что тип отчета известен - ограниченный либо полный

        // грохаем из заголовка все теги и содержимое между ними, попадающее в дальнейшие выборки, но без учета регистра
        if (String.IsNullOrEmpty(_caption))
        {
            _caption = String.Empty;
        }
        string newTitle = Regex.Replace(_caption, @"<[^>]*?>", String.Empty,
                                        RegexOptions.IgnoreCase);
        _sortExpression += _sortDirection;

        // The time-interval source is queried with only a sort expression and no row range.
        string xml = _timeTrafficDataObject.GetData(_sortExpression).GetXml();
        // When the result is empty, the whole switch is skipped and the click ends without output.
        if (!xml.Contains("<NewDataSet />"))
        {
            switch (_requestType)
            {
                case RequestType.Export:
                    {
                        // добавляем в сессию объект параметров запроса, если таковой имеется,
                        // параметры для экспорта не нужны
                        if (!_timeTrafficParams.Equals(null))
                        {
                            TIAspNet.Session.Current["sessionTimeTrafficParams"] = _timeTrafficParams;
                        }
                        ExcelBuilder.CreateExcel(_requestingPage, xml, _formName, newTitle);
                        break;
                    }
                case RequestType.Print:
                    {
                        // удаляем сессионный объект с данными
                        if (TIAspNet.Session.Current["dataObject"] != null)
                        {
                            TIAspNet.Session.Current.SessRemoveObject("dataObject");
                        }

                        // добавляем в сессию объект параметров запроса
                        TIAspNet.Session.Current["sessionTimeTrafficParams"] = _timeTrafficParams;
                        // добавляем объект с данными
                        TIAspNet.Session.Current["dataObject"] = xml;
                        TIAspNet.Session.Current["sessionTitle"] = newTitle;

                        // Server.Transfer ends this request, so the parameters, data and title are
                        // written before it.
                        Server.Transfer(PrintFormsList.GetPrintFormName(_formName));
                        break;
                    }
            }
        }
    }
    #endregion
}
