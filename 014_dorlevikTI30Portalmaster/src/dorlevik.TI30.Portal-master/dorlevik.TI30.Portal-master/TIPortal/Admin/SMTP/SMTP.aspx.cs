/*
 * Backs an admin report page that lists SMTP messages filtered by period, letter type, sender,
 * receiver, IP, subject and size. Building the report saves the form to the profile, validates it
 * and binds the grid. During binding the ObjectDataSource raises ods_Selecting, where
 * PrepareParameters packs the form into an SMTPParams, and then ods_ObjectCreating, which builds
 * the SMTPMain over those parameters. Sort state crosses postbacks in ViewState: the last
 * direction under LastSortDirection, and a clicked grid column under GridSortExpression, which
 * holds until the report is rebuilt. Excel export and printing reuse PrepareParameters and turn
 * the grid's page size, index and count into a row window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using BasePages;
using GalleTia.Portal.Common;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.Infrastructure;
using GalleTia.Portal.BLL.Abonent;
using GalleTia.Portal.BLL.SMTP;

namespace GalleTia.Portal.UI.Admin
{
    /// <summary>
    /// Класс для отображения формы заблокированных писем
    /// </summary>
    public partial class SMTP : global::BasePages.BasePage
    {
        #region Типы данных

        /// <summary>
        /// Тип направления при сортировке отчета
        /// </summary>
        private enum SMTPMessagesSortDirection
        {
            /// <summary>
            /// Values are compared with ddlLettersSortType.SelectedIndex, so each value must equal
            /// the position of its item in that list.
            /// </summary>
            New = 0,
            Old = 1,
            Size = 2,
        }


        #endregion        


        #region Данные

        private int _rowsPerPage;                                                            //переменная хранения строк на странице

        /// <summary>
        /// Column and direction for the query: set by gridView_Sorting in a request where a header
        /// was clicked, otherwise filled from the sort dropdown in PrepareParameters.
        /// </summary>
        private string _sortExpression;
        private string _sortDirection;
        /// <summary>
        /// True only in a request where gridView_Sorting ran; fields are not kept between requests,
        /// so it starts false on every postback.
        /// </summary>
        private bool _isGridSorting;

        private SortParams _sortParams;
        private SMTPFilterParams _filterParams;

        private AdditionalParams _addParams;
        private SMTPParams _smtpParams;

        private DataRequester _dataRequester;                                                 //опрашиваемый сервис при формировании отчета

        /// <summary>
        /// Assigned in ods_ObjectCreating while the grid binds, and read afterwards by ShowRep for
        /// messages and the caption.
        /// </summary>
        private SMTPMain _business;

        /// <summary>
        /// Restored from ViewState in OnLoad; when nothing is stored it keeps the enum default,
        /// Ascending.
        /// </summary>
        private SortDirection _lastSortDirection;

        #endregion



        #region Обработчики событий

        /// <summary>
        /// Создает или меняет отчет, выводя его в виде грида
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btBuildReport_Click(object sender, EventArgs e)
        {
            // Dropping the stored grid column makes PrepareParameters fall back to the sort
            // dropdown, so a new report ignores the header sort used before.
            _isGridSorting = false;
            ViewState.Remove("GridSortExpression");
            Go();            
        }


        

        #endregion



        

        #region Методы


        /// <summary>
        /// Выполняет последовательность действий при формировании отчета
        /// </summary>
        private void Go()
        {
            // The report is only built from a posted form; on the first request nothing is saved
            // or bound.
            if (IsPostBack)
            {
                SaveProfile();
                ShowRep();
            }            
        }


        /// <summary>
        /// Выполняет последовательность действий при формировании отчета
        /// </summary>
        private void ShowRep()
        {
            // Runs both size validators; an invalid page leaves the grid unbound and the panels
            // unchanged.
            Validate();
            
            if (Page.IsValid)
            {
                //подкачка настроек из профиля
                gridView.PageSize = MainProfile.RowsPerPage;

                // Binding drives ods_Selecting and ods_ObjectCreating, so _business and
                // _filterParams exist only after this call.
                gridView.DataBind();

                // The first Information or Error message hides the data and shows its text, and
                // the loop stops there. Messages of other types before it each call ShowData,
                // which that later error then overrides; with no messages the data is shown
                // directly.
                if (_business.Messages.Count != 0)
                {
                    foreach (Message mes in _business.Messages)
                    {
                        if (mes.Type == MessageType.Information || mes.Type == MessageType.Error)
                        {
                            dataPanel.Visible = false;
                            errorPanel.Visible = true;
                            lblErrorMessage.Text = mes.Text;
                            break;
                        }
                        else
                        {
                            ShowData();
                        }
                    }
                }
                else
                {
                    ShowData();
                }
            
            }
            
        }



        /// <summary>
        /// Отображает данные успешного запроса
        /// </summary>
        private void ShowData()
        {

            //Работа с элементами Web-формы, отображающими заголовок запроса
            errorPanel.Visible = false;

            // The caption comes from the business object, so this must run after the grid has been
            // bound.
            lblCaptionFirstPart.Text = _business.Caption.FirstPart;
            lblCaptionSecondPart.Text = _business.Caption.SecondPart;

            dataPanel.Visible = true;
        }



        /// <summary>
        /// Создает новый бизнес-объект
        /// </summary>
        /// <param name="dataRequester"></param>
        /// <returns></returns>
        private SMTPMain CreateBusinessObject(DataRequester dataRequester)
        {
            return new SMTPMain(_smtpParams, dataRequester);
        }

        


        /// <summary>
        /// Подготавливает параметры формы для передачи в BLL
        /// </summary>
        private void PrepareParameters()
        {
            //Подготовка фильтров отчета
            _filterParams = new SMTPFilterParams();

            // Period comes from the base page; the same dates are reused for the trace and filter
            // links built per row.
            _filterParams.DateStart = Period.Start;
            _filterParams.DateEnd = Period.End;

            SMTPMessageType smtpMessageType;

            //Выбор типа писем
            switch (ddlLettersType.SelectedIndex)
            {
                // Letter-type list positions map to message types; an index outside 0..2 also
                // falls back to All.
                case 0:
                    smtpMessageType = SMTPMessageType.All;
                    break;
                case 1:
                    smtpMessageType = SMTPMessageType.Filtered;
                    break;
                case 2:
                    smtpMessageType = SMTPMessageType.BlockedVirus;
                    break;
                default :
                    smtpMessageType = SMTPMessageType.All;
                    break;
            }    

            //Подготовка параметров сортировки и выборки из БД
            _sortParams = new SortParams();

            //Направление сортировки отчета

            SortDirection sortDirection;

            // The direction opposite to the one last shown. Since the stored value starts as
            // Ascending, the first header click sorts Descending and the next one Ascending, so
            // repeated clicks toggle.
            if (_lastSortDirection == SortDirection.Ascending)
            {
                sortDirection = SortDirection.Descending;
            }
            else
            {
                sortDirection = SortDirection.Ascending;
            }

            // Header click: the column comes from the event, and the direction is the flipped one
            // rather than the direction the grid reported.
            if (_isGridSorting == true)
            {
                _sortParams.SortDirection = sortDirection.ToString();
                _sortParams.SortExpression = _sortExpression;
            }
            else if (ViewState["GridSortExpression"] != null)
            {
                //сортировка по столбцу грида держится в показанном направлении до построения нового отчета
                sortDirection = _lastSortDirection;
                // Paging or rebuilding after a header sort keeps the column and the direction
                // already shown, without flipping.
                _sortParams.SortDirection = sortDirection.ToString();
                _sortParams.SortExpression = (string)ViewState["GridSortExpression"];
            }
            else
            {
                // Dropdown sort: New gives Time descending, Old gives Time ascending, Size gives
                // Size descending, and any other index gives Time in the flipped direction. Each
                // is applied only if no direction was set earlier in this request.
                switch (ddlLettersSortType.SelectedIndex)
                {
                    case (int)SMTPMessagesSortDirection.New:
                        if (string.IsNullOrEmpty(_sortDirection))
                        {
                            _sortDirection = SortDirection.Descending.ToString();
                            _sortExpression = "Time";
                        }
                        break;
                    case (int)SMTPMessagesSortDirection.Old:
                        if (string.IsNullOrEmpty(_sortDirection))
                        {
                            _sortDirection = SortDirection.Ascending.ToString();
                            _sortExpression = "Time";
                        }
                        break;
                    case (int)SMTPMessagesSortDirection.Size:
                        if (string.IsNullOrEmpty(_sortDirection))
                        {
                            _sortDirection = SortDirection.Descending.ToString();
                            _sortExpression = "Size";
                        }
                        break;
                    default :
                        if (string.IsNullOrEmpty(_sortDirection))
                        {
                            _sortDirection = sortDirection.ToString();
                            _sortExpression = "Time";
                        }
                        break;
                }
                _sortParams.SortDirection = _sortDirection;
                _sortParams.SortExpression = _sortExpression;
            }

            // Saved on every call, so OnLoad on the next postback can flip it. In the dropdown
            // branch the value saved is still the flipped one, not the dropdown's direction.
            ViewState.Add("LastSortDirection",sortDirection); 
            
            //Подгрузка параметров из фильтра
            _filterParams.SMTPMessageType = smtpMessageType;

            // Text fields go to the business layer as entered, size bounds included as strings;
            // the validators only check the size pair.
            _filterParams.Sender = txtSender.Text;
            _filterParams.Receiver = txtReceiver.Text;
            _filterParams.IP = IPAddressTextBox1.Text;
            _filterParams.Subject = txtSubject.Text;

            _filterParams.ByteSizeFrom = txtByteSizeFrom.Text;
            _filterParams.ByteSizeTo = txtByteSizeTo.Text;                
           
            //Подготовка дополнительных параметров
            _addParams = new AdditionalParams();
            _addParams.ReportName = Resources.tiportal.MasterMenu_AdminSmtpLetters;

            //Создание контейнера параметров
            _smtpParams = new SMTPParams();
            // PrepareParameters must run before CreateBusinessObject, which reads this container.
            _smtpParams.FilterParams = _filterParams;
            _smtpParams.SortParams = _sortParams;
            _smtpParams.AdditionalParams = _addParams;

        }



        /// <summary>
        /// Фабричный метод создания бизнес-объекта для ObjectDataSource
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
        {
            // Handles ObjectDataSource object creation so the grid queries an SMTPMain built from
            // the current form rather than a default instance.
            _business = CreateBusinessObject(DataRequester.WebForm);
            e.ObjectInstance = _business;
        }



        /// <summary>
        /// Подготавливает параметры перед выборкой данных
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ods_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            // Rebuilds all parameters on every select, so paging and sorting always query with the
            // form's current values.
            PrepareParameters();    
        }



        /// <summary>
        /// метод вызывается при сортировке грида
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gridView_Sorting(object sender, GridViewSortEventArgs e)
        {
            _isGridSorting = true;
            _sortExpression = e.SortExpression;
            _sortDirection = e.SortDirection.ToString();
            // Kept in ViewState so later postbacks keep sorting by this column until
            // btBuildReport_Click removes it.
            ViewState["GridSortExpression"] = e.SortExpression;
            
        }



        /// <summary>
        /// Группирует необходимую часть строки после первого паттерна
        /// </summary>
        /// <param name="originalString"></param>
        /// <param name="pattern"></param>
        /// <param name="startSearchIndex"></param>
        /// <returns></returns>
        private string SubstringByPattern(string originalString, string pattern, int startSearchIndex )
        {
            // Returns the text between the first occurrence of pattern and the next one found no
            // earlier than startSearchIndex. For a sender like "Ab" <c> with a quote pattern and
            // start 2, the opening quote is at 0 and the search starts at max(2, 1) = 2. That
            // finds the closing quote at 3, so Substring(1, 2) gives Ab.
            int startPatternIndex = originalString.IndexOf(pattern);
            int searchFrom = Math.Max(startSearchIndex, startPatternIndex + pattern.Length);
            // Searching past the end is skipped so IndexOf is not given a start beyond the string;
            // a missing pattern yields an empty string.
            int endPatternIndex = searchFrom <= originalString.Length ? originalString.IndexOf(pattern, searchFrom) : -1;

            if (startPatternIndex < 0 || endPatternIndex < 0)
            {
                return string.Empty;
            }

            return originalString.Substring(startPatternIndex + pattern.Length, endPatternIndex - startPatternIndex - pattern.Length);
        }



        /// <summary>
        /// Группирует необходимую часть строки между 1-м  и 2-м паттерном
        /// </summary>
        /// <param name="originalString"></param>
        /// <param name="firstPattern"></param>
        /// <param name="secondPattern"></param>
        /// <param name="startSearchIndex"></param>
        /// <returns></returns>
        private string SubstringByPattern(string originalString, string firstPattern, string secondPattern, int startSearchIndex)
        {
            // Here the second pattern is searched from startSearchIndex, not from after the first
            // pattern. For "Ab" <cd> the '<' is at 5 and '>' at 8, giving Substring(6, 2) = cd. If
            // the end lies before the end of the first pattern, the result is empty.
            int startPatternIndex = originalString.IndexOf(firstPattern);
            int endPatternIndex = originalString.IndexOf(secondPattern, startSearchIndex);

            if (startPatternIndex < 0 || endPatternIndex < startPatternIndex + firstPattern.Length)
            {
                return string.Empty;
            }

            return originalString.Substring(startPatternIndex + firstPattern.Length, endPatternIndex - startPatternIndex - firstPattern.Length);
        }



        /// <summary>
        /// события происходят при отображении данных в гриде
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are left as the grid renders them.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Image image = new Image();
                image.ImageUrl = (string)DataBinder.Eval(e.Row.DataItem, "Image");
                // Once a cell holds a control its plain Text is not rendered, so the image takes
                // the place of whatever the column bound there.
                e.Row.Cells[1].Controls.Add(image);

    #region собственный отправитель

                string senderStr = (string)DataBinder.Eval(e.Row.DataItem, "Sender");
                string own, supp1, supp2, senderRealName, senderAddress;

                if (!string.IsNullOrEmpty(senderStr))
                {
                    own = "\"";
                    supp1 = "<";
                    supp2 = ">";

                    //подстрока с реальным именем отправителя
                    if (senderStr.Contains(own))
                    {
                        // The display name is rewritten only when it is quoted and longer than 40
                        // characters; otherwise the cell keeps the value the grid bound.
                        senderRealName = SubstringByPattern(senderStr, own,  2);

                        //приводит отправителя к каноническому виду

                        if (senderRealName.Length > 40)
                        {
                            //подстрока с настоящим адресом отправителя
                            e.Row.Cells[2].ToolTip = senderStr;
                            // A name of 45 characters becomes its first 38 plus "..", 40 in all,
                            // and the tooltip keeps the full sender.
                            senderRealName = senderRealName.Substring(0, 38) + "..";
                            senderAddress = SubstringByPattern(senderStr, supp1, supp2, 0);

                            // The address is taken between < and >; the combined text is
                            // HTML-encoded before it is put into the cell.
                            e.Row.Cells[2].Text = HttpUtility.HtmlEncode(senderRealName + " " + senderAddress);
                        }
                    }

                }                

    #endregion
                    
                //обрезка строки сообщения
                string subject = (string)DataBinder.Eval(e.Row.DataItem,"Subject");

                // Subjects over 40 characters are cut to 38 plus "..", with the full text in the
                // tooltip; a null or empty subject is shown as a dash.
                if (!String.IsNullOrEmpty(subject))
                {
                    if (subject.Length > 40)
                    {
                        e.Row.Cells[4].ToolTip = subject;
                        subject = subject.Substring(0, 38) + "..";
                    }
                    else if (subject.Length == 0)
                    {
                        subject = "-";
                        e.Row.Cells[4].ToolTip = subject;
                    }
                }
                else 
                {
                    subject = "-";
                }
                
                // Encoded because the subject comes from message data and is written as cell HTML.
                e.Row.Cells[4].Text = HttpUtility.HtmlEncode(subject);

                StringBuilder builder = new StringBuilder();
                //добавление к тексту данных в колонку статуса ссылки


                string status = e.Row.Cells[6].Text;


                builder.Append("<table  width='100%' style='border:none' cellpadding=\"0\" cellspacing=\"0\"><tr style='border:none'><td align='left' style='border:none'>");
                builder.Append(status);
                builder.Append("</td>");
                builder.Append("<td align='right' style='border:none'><a href='SMTPTrace.aspx?StartDate="); 
                // _filterParams is the one built by PrepareParameters during this request's
                // binding, so the link carries the report's period.
                builder.Append(_filterParams.DateStart);
                builder.Append("&EndDate=");
                builder.Append(_filterParams.DateEnd);
                builder.Append("&MessId=");
                // The message id is URL-encoded for the query string and then attribute-encoded
                // because it sits inside a single-quoted href.
                builder.Append(HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode((string)DataBinder.Eval(e.Row.DataItem, "MessID"))));
           
                builder.Append("'><img src='../Images/info.gif' style='border:none' alt='Просмотр трассировки по этому письму'/></a></td></tr></table>");
                e.Row.Cells[6].Text = builder.ToString();

                // The builder is emptied before each reuse so the next link does not start with
                // the previous URL.
                builder.Remove(0, builder.Length);

    #region Блокирующие дополнительные ссылки

                // Cell 8 shows a status word; when it matches one of three resource strings, a
                // link to the matching detail page with the period and message id is added.
                // Because the cell then holds a control, the link is shown instead of the plain
                // word.
                if (e.Row.Cells[8].Text == Resources.tiportal.Rep_Letters_BlockReason)
                {
                    //список причин блокировки, установку ссылки производим динамически
                    HyperLink hlBlockReasons = new HyperLink();
                    hlBlockReasons.Text = Resources.tiportal.Rep_Letters_BlockReason; 

                    //строка запроса для перехода на страницу SMTPFilter.aspx
                    builder.Append("SMTPFilter.aspx?StartDate=");
                    builder.Append(_filterParams.DateStart);
                    builder.Append("&EndDate=");
                    builder.Append(_filterParams.DateEnd);
                    builder.Append("&MessId=");
                    builder.Append(HttpUtility.UrlEncode((string)DataBinder.Eval(e.Row.DataItem, "MessID")));
                    hlBlockReasons.NavigateUrl = builder.ToString();

                    builder.Remove(0, builder.Length);

                    e.Row.Cells[8].Controls.Add(hlBlockReasons);
                }
                else if (e.Row.Cells[8].Text == Resources.tiportal.Rep_Letters_PartialBlock)
                {
                    //список причин блокировки, установку ссылки производим динамически
                    HyperLink hlBlockReasons = new HyperLink();
                    hlBlockReasons.Text = Resources.tiportal.Rep_Letters_PartialBlock; 

                    //строка запроса для перехода на страницу SMTPFilter.aspx
                    builder.Append("SMTPFilter.aspx?StartDate=");
                    builder.Append(_filterParams.DateStart);
                    builder.Append("&EndDate=");
                    builder.Append(_filterParams.DateEnd);
                    builder.Append("&MessId=");
                    builder.Append((string)DataBinder.Eval(e.Row.DataItem, "MessID"));
                    hlBlockReasons.NavigateUrl = builder.ToString();

                    builder.Remove(0, builder.Length);

                    e.Row.Cells[8].Controls.Add(hlBlockReasons);
                }

                else if (e.Row.Cells[8].Text == Resources.tiportal.Rep_Letters_VirusInfo)
                {
                    //список причин блокировки, установку ссылки производим динамически
                    HyperLink hlBlockReasons = new HyperLink();
                    hlBlockReasons.Text = Resources.tiportal.Rep_Letters_VirusInfo; 

                    //строка запроса для перехода на страницу antivirus.aspx
                    builder.Append("antivirus.aspx?RepDate=");
                    builder.Append(_filterParams.DateStart);
                    builder.Append("&RepDateEnd=");
                    builder.Append(_filterParams.DateEnd);
                    builder.Append("&MessID=");
                    builder.Append((string)DataBinder.Eval(e.Row.DataItem, "MessID"));

                    hlBlockReasons.NavigateUrl = builder.ToString();

                    builder.Remove(0, builder.Length);

                    e.Row.Cells[8].Controls.Add(hlBlockReasons);
                }

    #endregion
            }



        }



        /// <summary>
        /// Метод вызывающийся при изменении страницы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gridView_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
           
        }



        /// <summary>
        /// Экспорт всех страниц формы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ExcelExport_ButtonExportAllClick(object sender, EventArgs e)
        {
            // Export builds a fresh SMTPMain with the Excel requester instead of reusing the
            // grid's data.
            PrepareParameters();         

            SMTPMain business = new SMTPMain(_smtpParams, DataRequester.Excel);
            // All pages as one window from row 0; with 20 rows per page and 5 pages it asks for
            // 100 rows. PageCount is taken from the grid as last bound.
            int rowsPerPage = MainProfile.RowsPerPage * gridView.PageCount;

            // The cast assumes GetData returns a List of SMTPMessage; a different collection type
            // would throw here.
            List<SMTPMessage> _data = (List<SMTPMessage>)business.GetData(_smtpParams.SortParams.SortExpression, 0, rowsPerPage);

            if (business.IsDataAvailable) 
            {
                ExcelExport1.IsDataAvailable = true;
                ExcelExport1.Data = SMTPMessagesFormatter.GetForExcel(_data);
                ExcelExport1.RequestingPage = this.Page as BasePage;
                ExcelExport1.FormName = FormName.SMTP;
                // Captions and headers are set only when data is available; otherwise only the
                // flag is cleared.
                ExcelExport1.ReportCaption = business.Caption.ToString();
                ExcelExport1.Headers = _headers;
            }
            else
            {
                ExcelExport1.IsDataAvailable = false;
            }
        }



        /// <summary>
        /// Экспорт текущей страницы формы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ExcelExport_ButtonExportCurrentClick(object sender, EventArgs e)
        {
            PrepareParameters();

            SMTPMain business = new SMTPMain(_smtpParams, DataRequester.Excel);
            // Offset of the page on screen: with 20 rows per page and PageIndex 2 the window
            // starts at row 40 and takes 20 rows.
            int startRow = MainProfile.RowsPerPage * gridView.PageIndex;

            List <SMTPMessage> _data = (List<SMTPMessage>)business.GetData(_smtpParams.SortParams.SortExpression, startRow, MainProfile.RowsPerPage);

            if (business.IsDataAvailable)
            {
                ExcelExport1.IsDataAvailable = true;
                ExcelExport1.Data = SMTPMessagesFormatter.GetForExcel(_data);
                ExcelExport1.RequestingPage = this.Page as BasePage;
                ExcelExport1.FormName = FormName.SMTP;
                ExcelExport1.ReportCaption = business.Caption.ToString();
                ExcelExport1.Headers = _headers;
            }
            else
            {
                ExcelExport1.IsDataAvailable = false;
            }
        }



        /// <summary>
        /// Метод передает весь объем параметров для печати всех страниц отчета
        /// </summary>
        protected void Print_ButtonPrintAllClick(object sender, EventArgs e)
        {
            PrepareParameters();

            // The row window travels inside AdditionalParams, because printing gets the whole
            // parameter object rather than fetched data.
            _smtpParams.AdditionalParams.StartRowIndex = 0;
            _smtpParams.AdditionalParams.MaximumRows = MainProfile.RowsPerPage * gridView.PageCount;

            if (TIAspNet.Session.Current["ParametersForPrint"] != null)
            {
                // Any earlier print request is removed first, so the session holds only the
                // parameters of this click.
                TIAspNet.Session.Current.SessRemoveObject("ParametersForPrint");
            }

            TIAspNet.Session.Current["ParametersForPrint"] = _smtpParams;

            Print1.FormName = FormName.SMTP;
        }

        /// <summary>
        /// Метод передает весь объем параметров для печати текущей страницы отчета
        /// </summary>
        protected void Print_ButtonPrintCurrentClick(object sender, EventArgs e)
        {
            PrepareParameters();

            // Same window as the current grid page: page size times PageIndex, for one page of
            // rows.
            _smtpParams.AdditionalParams.StartRowIndex = MainProfile.RowsPerPage * gridView.PageIndex;
            _smtpParams.AdditionalParams.MaximumRows = MainProfile.RowsPerPage;

            if (TIAspNet.Session.Current["ParametersForPrint"] != null)
            {
                TIAspNet.Session.Current.SessRemoveObject("ParametersForPrint");
            }

            TIAspNet.Session.Current["ParametersForPrint"] = _smtpParams;

            Print1.FormName = FormName.SMTP;
        }


        protected override void btnReset_Click(object sender, EventArgs e)
        {
            txtSender.Text = string.Empty;
            txtReceiver.Text = string.Empty;
            IPAddressTextBox1.Text = string.Empty;
            txtSubject.Text = string.Empty;
            txtByteSizeFrom.Text = string.Empty;
            txtByteSizeTo.Text = string.Empty;

            // Index 0 selects All letters and the New sort, the same values PrepareParameters uses
            // as defaults.
            ddlLettersType.SelectedIndex = 0;
            ddlLettersSortType.SelectedIndex = 0;
            

            base.btnReset_Click(sender, e);
        }

        /// <summary>
        /// Column captions handed to the Excel export, seven in this order.
        /// </summary>
        private string[] _headers = new string[] { Resources.tiportal.Rep_Sender, 
            Resources.tiportal.Rep_Receiver, 
            Resources.tiportal.Rep_Subject, 
            Resources.tiportal.Rep_SizeText, 
            "IP", 
            Resources.tiportal.Rep_TimeTitle, 
            Resources.tiportal.Rep_Letters_ColumnStatusName
        };

        #endregion




        #region Запись / чтение профиля



        /// <summary>
        /// Запись значений элементов формы в профиль
        /// </summary>
        protected override void DoProfileComponent()
        {
            // Dropdowns are stored by index and text boxes by text; the IP control is saved as its
            // four separate boxes.
            ProfileComponent(ddlLettersType, ddlLettersType.SelectedIndex);
            ProfileComponent(ddlLettersSortType, ddlLettersSortType.SelectedIndex);
            ProfileComponent(txtByteSizeFrom, txtByteSizeFrom.Text);
            ProfileComponent(txtByteSizeTo, txtByteSizeTo.Text);
            ProfileComponent(IPAddressTextBox1.TextBoxIP1, IPAddressTextBox1.TextBoxIP1.Text);
            ProfileComponent(IPAddressTextBox1.TextBoxIP2, IPAddressTextBox1.TextBoxIP2.Text);
            ProfileComponent(IPAddressTextBox1.TextBoxIP3, IPAddressTextBox1.TextBoxIP3.Text);
            ProfileComponent(IPAddressTextBox1.TextBoxIP4, IPAddressTextBox1.TextBoxIP4.Text);
            ProfileComponent(txtReceiver, txtReceiver.Text);
            ProfileComponent(txtSender, txtSender.Text);
            ProfileComponent(txtSubject, txtSubject.Text);           
                        
            
        }



        /// <summary>
        /// записывает в профиль требуемые параметры формы до перехода назад - на главную
        /// </summary>
        protected override void DoShowRep()
        {
            // Called by the base page before leaving the form, so the current filters are stored
            // first.
            SaveProfile();
        }



        #endregion



        #region ServerValidate

        protected override void OnLoad(EventArgs e)
        {
            Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminSmtpLetters);
            // The base load runs only on the first request, not on postbacks.
            if (!this.Page.IsPostBack)
                base.OnLoad(e);

            // Restoring the last direction here, before the grid binds, is what lets
            // PrepareParameters flip it; without it every postback would start from Ascending.
            if (this.ViewState["LastSortDirection"] != null)
            {
                _lastSortDirection = (SortDirection)this.ViewState["LastSortDirection"];
            }
        }


        /// <summary>
        /// Данный метод осуществляет валидацию на сервере обоих текстбоксов для объема сообщения. 
        /// Проверяется правильность заполнения сразу обоих полей для ввода - заполнены они могут быть 
        /// или и одним или сразу обоими. Если только одно, то ошибка.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void ServerValidateSizeTextBoxes(object sender, ServerValidateEventArgs args)
        {
            // Valid when both size boxes are empty or both are filled; only one filled fails.
            if ((txtByteSizeFrom.Text == string.Empty && txtByteSizeTo.Text != string.Empty) || 
                (txtByteSizeFrom.Text != string.Empty && txtByteSizeTo.Text == string.Empty))
            {
                args.IsValid = false;
            }
            else
            {
                args.IsValid = true;
            }
        }

        /// <summary>
        /// Данный метод осуществляет валидацию на сервере обоих текстбоксов для объема сообщения. 
        /// Проверяется правильность ввода значений в определенный диапазон. Если значение из первого
        /// текстбокса больше , чем значение из второго - это ошибка
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void ServerValidateSizeTextBoxesRange(object sender, ServerValidateEventArgs args)
        {
            long sizeFrom, sizeTo;
            // Passes only when both values parse as long and From is strictly less than To. So 100
            // and 100 fails, and two empty boxes fail too because parsing does not succeed.
            if (long.TryParse(txtByteSizeFrom.Text, out sizeFrom) && long.TryParse(txtByteSizeTo.Text, out sizeTo) && sizeFrom < sizeTo)
            {
                args.IsValid = true;
            }
            else
            {
                args.IsValid = false;
            }
        }
        #endregion
    }



}
