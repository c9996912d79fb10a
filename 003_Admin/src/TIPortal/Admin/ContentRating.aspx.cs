/*
 * Builds an administrator report of content-rating records. The user sets a period, message type,
 * sort order, user or group, content type and host, then builds the report. btBuildReport_Click
 * saves the profile and binds the grid through an ObjectDataSource: ods_Selecting assembles the
 * parameters in PrepareParameters, and ods_ObjectCreating then makes the business object that
 * supplies the rows, messages and caption. gridView_RowDataBound formats each row for display. The
 * Excel and print handlers rebuild the same parameters for the current page or for all pages. The
 * column sort and its last direction are kept across postbacks in the view state keys
 * GridSortExpression and LastSortDirection.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace GalleTia.Portal.UI.Admin
{
    public partial class ContentRating : BasePages.BasePage, System.Web.SessionState.IRequiresSessionState
    {
        public ContentRating()
            : base()
        {
            // Headers for the Excel export, built once per page instance from resources. Both
            // export handlers pass this same array to ExcelExport1, and each entry names one
            // export column by position.
            _headers = new string[] { Resources.tiportal.Rep_TimeTitle,
                Resources.tiportal.Rep_Host,
                Resources.tiportal.Rep_RequestTitle,
                Resources.tiportal.Rep_EngineText,
                Resources.tiportal.Rep_ClientText,
                Resources.tiportal.Rep_RatingName,
                Resources.tiportal.Rep_ProxyRespStatTitle,
                Resources.tiportal.Rep_FilterName
            };
        }

        private enum ContentRatingMessagesSortDirection
        {
            New = 0,
            Old = 1,
            Size = 2
        }

        protected void btBuildReport_Click(object sender, EventArgs e)
        {
            // A new report drops any column sort. Clearing the flag and the stored
            // GridSortExpression makes PrepareParameters fall back to the sort chosen in
            // ddlRequestsSortType.
            _isGridSorting = false;
            ViewState.Remove("GridSortExpression");
            Go();
        }

        private void Go()
        {
            // Runs only on postbacks. The profile is saved before the grid is bound, so the stored
            // settings match the report that is then shown.
            if (IsPostBack)
            {
                //save profile here if user clicks "View report" button
                SaveProfile();
                ShowRep();
            }
        }

        private void ShowRep()
        {
            // If any validator fails, nothing is bound and both panels keep their previous
            // visibility.
            Validate();
            if (Page.IsValid)
            {
                // Page size is read from the profile each time. The export and print handlers
                // multiply by the same RowsPerPage, so their row ranges line up with the grid's
                // pages. DataBind makes the ObjectDataSource raise ods_Selecting
                // (PrepareParameters) and then ods_ObjectCreating, which sets _business before it
                // is read below.
                gridView.PageSize = MainProfile.RowsPerPage;
                //calling explicitly the DataBinding event
                gridView.DataBind();

                // Any Error message wins. The loop may call ShowData for earlier non-error
                // messages, but the first error hides dataPanel, shows errorPanel with that
                // message's text and stops the loop. With no messages, or only non-error ones, the
                // data panel is shown.
                if (_business.Messages.Count != 0)
                {
                    foreach (GalleTia.Portal.Infrastructure.Message message in _business.Messages)
                    {
                        if (message.Type == GalleTia.Portal.Infrastructure.MessageType.Error ||
                            message.Type == GalleTia.Portal.Infrastructure.MessageType.Error)
                        {
                            dataPanel.Visible = false;
                            errorPanel.Visible = true;
                            lblErrorMessage.Text = message.Text;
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

        private void ShowData()
        {
            // The caption parts come from the business object filled during the last bind, so this
            // must run after gridView.DataBind.
            errorPanel.Visible = false;
           	
            lblCaptionFirstPart.Text = _business.Caption.FirstPart;
            lblCaptionSecondPart.Text = _business.Caption.SecondPart;

            dataPanel.Visible = true;
        }

        /// <summary>
		/// Создает объект бизнес-логики отчета, наполняет его параметрами
		/// </summary>
		/// <returns>сконфигурированный объект бизнес-логики отчета</returns>
        private GalleTia.Portal.BLL.ContentRating.ContentRatingMain CreateBusinessObject(
            GalleTia.Portal.Common.DataRequester dataRequester)
			{
            // Reads _contentRatingParams, so PrepareParameters must already have run in the same
            // request. On a grid bind, ods_Selecting does that before ods_ObjectCreating calls
            // this method.
            return new GalleTia.Portal.BLL.ContentRating.ContentRatingMain(_contentRatingParams, dataRequester);
			}

        private void PrepareParameters()
        {
            _filterParams = new GalleTia.Portal.Common.Parameters.ContentRatingFilterParams();
            _filterParams.DateStart = Period.Start;
            _filterParams.DateEnd = Period.End;

            GalleTia.Portal.Common.ContentRatingMessageType ContentRatingMessageType;
            // Index 1 limits the report to blocked messages; index 0 and any other index give all
            // messages.
            switch (ddlRequestsType.SelectedIndex)
            {
                case 0:
                    ContentRatingMessageType = GalleTia.Portal.Common.ContentRatingMessageType.All;
                    break;

                case 1:
                    ContentRatingMessageType = GalleTia.Portal.Common.ContentRatingMessageType.Blocked;
                    break;

                default:
                    ContentRatingMessageType = GalleTia.Portal.Common.ContentRatingMessageType.All;
                    break;
            }
            SortDirection sortDirection;
            _sortParams = new GalleTia.Portal.Common.Parameters.SortParams();
            // The candidate direction is the opposite of the last one used, so repeated clicks on
            // a column header alternate. Example: with no LastSortDirection in view state,
            // _lastSortDirection keeps its default Ascending. The first header click then sorts
            // Descending, and the next click reads Descending back and sorts Ascending.
            if (_lastSortDirection == SortDirection.Ascending)
            {
                sortDirection = SortDirection.Descending;
            }
            else
            {
                sortDirection = SortDirection.Ascending;
            }
            // A header was clicked in this postback. The column comes from the click, but the
            // direction is the toggled one, not the direction the GridView passed in.
            if (_isGridSorting)
            {
                _sortParams.SortDirection = sortDirection.ToString();
                _sortParams.SortExpression = _sortExpression;
            }
            else if (ViewState["GridSortExpression"] != null)
            {
                // сортировка по столбцу грида держится в показанном направлении до построения нового отчета
                sortDirection = _lastSortDirection;
                // The direction stays _lastSortDirection, so paging, export and print reuse the
                // shown order, and the same value is written back below.
                _sortParams.SortDirection = sortDirection.ToString();
                _sortParams.SortExpression = (string)ViewState["GridSortExpression"];
            }
            else
            {
                

                // The dropdown sort is always on Time: index 0 gives Descending, index 1
                // Ascending, and any other index the toggled direction. Values are set only while
                // _sortDirection is still empty, so a second call in the same request keeps what
                // the first call chose.
                switch (ddlRequestsSortType.SelectedIndex)
                {
                    case 0: // новые - старые
                        if (string.IsNullOrEmpty(_sortDirection))
                        {
                            _sortDirection = SortDirection.Descending.ToString();
                            _sortExpression = "Time";
                        }
                        break;
                    case 1: // старые - новые
                        if (string.IsNullOrEmpty(_sortDirection))
                        {
                            _sortDirection = SortDirection.Ascending.ToString();
                            _sortExpression = "Time";
                        }
                        break;
                    default:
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
            // Written on every call and read back in OnLoad on the next postback. In the dropdown
            // branch this is the toggled value rather than _sortDirection.
            ViewState.Add("LastSortDirection", sortDirection);

            _filterParams.ContentRatingMessageType = ContentRatingMessageType;
            _filterParams.UserGUID = null;
            _filterParams.GroupGUID = null;
            // A selected user takes precedence over a group. Index 0 in either list means no
            // restriction and leaves that GUID null.
            if (ddlUser.SelectedIndex != 0)
            {
                _filterParams.UserGUID = ddlUser.SelectedValue;
            }
            else if (ddlUserGroup.SelectedIndex != 0)
            {
                _filterParams.GroupGUID = ddlUserGroup.SelectedValue;
            }
            // Index 0 gives an empty ContentTypeId and leaves Unclassified unset here. Index 1
            // asks for unclassified content, and any higher index filters by the selected content
            // type ID.
            if (ddListContType.SelectedIndex > 1)
            {
                _filterParams.ContentTypeId = ddListContType.SelectedValue;
                _filterParams.Unclassified = false;
            }
            else
            {
                _filterParams.ContentTypeId = String.Empty;
                if (ddListContType.SelectedIndex == 1)
                {
                    _filterParams.Unclassified = true;
                }
            }
            _filterParams.Host = txbHost.Text;

            _addParams = new GalleTia.Portal.Common.Parameters.AdditionalParams();
            _addParams.ReportName = Resources.tiportal.MasterMenu_AdminContentRating;

            // All three parameter parts are rebuilt on every call, so each bind, export and print
            // reflects the controls as they stand in this request.
            _contentRatingParams = new GalleTia.Portal.Common.Parameters.ContentRatingParams();
            _contentRatingParams.FilterParams = _filterParams;
            _contentRatingParams.SortParams = _sortParams;
            _contentRatingParams.AdditionalParams = _addParams;
        }
        
        
        protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
        {
            // Also kept in _business, because ShowRep and ShowData read its Messages and Caption
            // after the bind. The export handlers build their own objects with the Excel requester
            // instead.
            _business = CreateBusinessObject(GalleTia.Portal.Common.DataRequester.WebForm);
            e.ObjectInstance = _business;
        }

        protected void ods_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            // Builds _contentRatingParams before the data source creates its object in
            // ods_ObjectCreating.
            PrepareParameters();
        }

        protected void gridView_Sorting(object sender, GridViewSortEventArgs e)
        {
            // The column is kept in view state for later postbacks. _isGridSorting lasts only for
            // this request and tells PrepareParameters to toggle the direction; the _sortDirection
            // stored here is not read in that branch.
            _isGridSorting = true;
            _sortExpression = e.SortExpression;
            _sortDirection = e.SortDirection.ToString();
            ViewState["GridSortExpression"] = e.SortExpression;
            
        }

        #region Вспомогательные функции для разборки строки
		
		/// <summary>
		/// Выделяет подстроку из выбранной строки, по первому вхождению
		/// выбранного шаблона, из указанной позиции.
		/// </summary>
		/// <param name="originalString">Исходная строка.</param>
		/// <param name="pattern">Шаблон для поиска.</param>
		/// <param name="startSearchIndex">Индекс, с которого начинается поиск шаблона.</param>
		/// <returns>Выделенная подстрока.</returns>
		private string SubstringByPattern(string originalString, string pattern, int startSearchIndex)
		{
            //индекс начала шаблона
            int indexBegin = originalString.IndexOf(pattern);
            //индекс конца шаблона
            int indexEnd = originalString.IndexOf(pattern, startSearchIndex);

            // The opening pattern is searched from the start of the string, ignoring
            // startSearchIndex; the closing one is searched from startSearchIndex. Example:
            // "k|val|z" with pattern "|" and start 2 gives begin 1 and end 5, so Substring(2, 3)
            // returns "val". If the closing occurrence is missing, the length is negative and
            // Substring throws ArgumentOutOfRangeException.
            return originalString.Substring(indexBegin + pattern.Length, indexEnd - indexBegin - pattern.Length);
		}

        /// <summary>
        /// Выделяет подстроку из выбранной строки, ограничивающуюся выбранными шаблонами,
        /// начиная с указанного места
        /// </summary>
        /// <param name="originalString">Исходная строка.</param>
        /// <param name="firstPattern">Начальный шаблон для поиска.</param>
        /// <param name="secondPattern">Конечный шаблон для поиска.</param>
        /// <param name="startSearchIndex">Индекс, с которого начинается поиск шаблона.</param>
        /// <returns>Выделенная подстрока.</returns>
        private string SubstringByPattern(string originalString, string firstPattern, string secondPattern, int startSearchIndex)
        {
            //индекс начала шаблона
            int indexBegin = originalString.IndexOf(firstPattern);
            //индекс конца шаблона
            int indexEnd = originalString.IndexOf(secondPattern, startSearchIndex);

            // Same scheme with separate opening and closing patterns. Example: "<b>text</b>" with
            // "<b>", "</b>" and start 0 gives begin 0 and end 7, so Substring(3, 4) returns
            // "text".
            return originalString.Substring(indexBegin + firstPattern.Length, indexEnd - indexBegin - firstPattern.Length);
        }
		
		#endregion
        
        protected void gridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are left as bound.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Service of the current identity, used here only to turn IDN host and request
                // strings into Unicode for display.
                TrafInsp.ITrafInspAdmin ac = TrafInsp.TIIdentity.Current.TIService();

                Image newImg = new Image();
                string img = (string)DataBinder.Eval(e.Row.DataItem, "Image");
                newImg.ImageUrl = img;
                // Cell indexes are fixed positions in the grid layout: 1 image, 3 host, 4 request,
                // 5 engine, 8 status.
                e.Row.Cells[1].Controls.Add(newImg);

                string host = (string)DataBinder.Eval(e.Row.DataItem, "Host");
                host = ac.IDNToUnicode(host);
                // Encoded after conversion because Cell.Text is rendered as raw markup.
                e.Row.Cells[3].Text = HttpUtility.HtmlEncode(host);

                string request = (string)DataBinder.Eval(e.Row.DataItem, "Request");
                string request_deidn = ac.IDNToUnicode(request);
                string request_cut = request_deidn;
                // Requests over 40 characters are cut to 40: the first 30, "..", then the last 8.
                // Example: a 100-character request shows characters 0–29, "..", then 92–99, while
                // the tooltip keeps the full converted text.
                if (request_deidn.Length > 40)
                    request_cut = request_deidn.Substring(0, 30) + ".." + request_deidn.Substring(request_deidn.Length - 8);
                HyperLink linkRequest = new HyperLink();
                linkRequest.Text = HttpUtility.HtmlEncode(request_cut);
                linkRequest.ToolTip = request_deidn;
                // The link uses the unconverted request, and only when IsWebUrl accepts it.
                // Otherwise NavigateUrl stays empty and the HyperLink renders without an href.
                if (IsWebUrl(request))
                    linkRequest.NavigateUrl = request;
                linkRequest.Target = "_blank";
                e.Row.Cells[4].Controls.Add(linkRequest);

                //код антивирусного движка заменяем его названием
                e.Row.Cells[5].Text = TIPortal.AVUtil.AVEngineTypeAsString((TIPortal.AVUtil.TAVEngineType)int.Parse(e.Row.Cells[5].Text));

                //"Статус" 
                string blocked = (string)DataBinder.Eval(e.Row.DataItem, "IsBlocked");
                // IsBlocked is compared as the string "1". Any other value, including null, leaves
                // the status cell empty.
                if (blocked == "1")
                {
                    e.Row.Cells[8].Text = Resources.tiportal.Rep_Blocked;
                }
                else
                {
                    e.Row.Cells[8].Text = "";                    
                }
            }
        }

        private static bool IsWebUrl(string url)
        {
            Uri uri;
            // Null, empty and non-absolute strings are rejected before the scheme is checked.
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
                return false;
            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp;
        }

        protected void gridView_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {

        }

        /// <summary>
        /// Сформировать файл для выгрузки в Excel, когда нажимается кнопка "Выгрузить все страницы и отправить в Excel"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ExcelExport_ButtonExportAllClick(object sender, EventArgs e)
        {
            //заново формируем параметры (все данные, относящиеся к настройке выборки отчета берутся из профайла)
            PrepareParameters();
            //полный результат запроса
            GalleTia.Portal.BLL.ContentRating.ContentRatingMain business = new GalleTia.Portal.BLL.ContentRating.ContentRatingMain(_contentRatingParams, GalleTia.Portal.Common.DataRequester.Excel);
            
            // Covers the whole report from row 0 as page size times page count. Example: 50 rows
            // per page over 7 pages asks for 350 rows.
            int maximumRows = (MainProfile.RowsPerPage * gridView.PageCount);
            // The cast requires GetData to return a List<ContentRatingMessage>; any other type
            // makes it throw InvalidCastException.
            List<GalleTia.Portal.BLL.ContentRating.ContentRatingMessage> messages = (List<GalleTia.Portal.BLL.ContentRating.ContentRatingMessage>) business.GetData(_contentRatingParams.SortParams.SortExpression, 0, maximumRows);

            // Read only after GetData has run on this object. When it is false, only the flag is
            // set, and the export control gets no data, caption or headers.
            if (business.IsDataAvailable)
            {
                ExcelExport1.IsDataAvailable = true;
                ExcelExport1.Data = GalleTia.Portal.BLL.ContentRating.ContentRatingMessagesFormatter.
                    GetForExcel(messages);
                ExcelExport1.RequestingPage = this;
                ExcelExport1.FormName = FormName.ContentRating;
                ExcelExport1.ReportCaption = business.Caption.ToString();
                //в какую колонку какой заголовок писать
                ExcelExport1.Headers = _headers; 
            }
            else
            {
                ExcelExport1.IsDataAvailable = false;
            }
        }
        /// <summary>
        /// Сформировать файл для выгрузки в Excel, когда нажимается кнопка "Выгрузить текущую страницу и отправить в Excel"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ExcelExport_ButtonExportCurrentClick(object sender, EventArgs e)
        {
            //заново формируем параметры (все данные, относящиеся к настройке выборки отчета берутся из профайла)
            PrepareParameters();
            //данные, относящиеся к текущей странице
            GalleTia.Portal.BLL.ContentRating.ContentRatingMain business = new GalleTia.Portal.BLL.ContentRating.ContentRatingMain(_contentRatingParams, GalleTia.Portal.Common.DataRequester.Excel);
            
            // PageIndex is zero-based, so page index 2 at 50 rows per page starts at row 100 and
            // takes 50 rows.
            int startRowIndex = (MainProfile.RowsPerPage * gridView.PageIndex);
            List<GalleTia.Portal.BLL.ContentRating.ContentRatingMessage> messages = (List<GalleTia.Portal.BLL.ContentRating.ContentRatingMessage>) business.GetData(_contentRatingParams.SortParams.SortExpression, startRowIndex, MainProfile.RowsPerPage);

            if (business.IsDataAvailable)
            {
                ExcelExport1.IsDataAvailable = true;
                ExcelExport1.Data = GalleTia.Portal.BLL.ContentRating.ContentRatingMessagesFormatter.
                    GetForExcel(messages);
                ExcelExport1.RequestingPage = this;
                ExcelExport1.FormName = FormName.ContentRating;
                ExcelExport1.ReportCaption = business.Caption.ToString();
                //в какую колонку какой заголовок писать
                ExcelExport1.Headers = _headers; 
            }
            else
            {
                ExcelExport1.IsDataAvailable = false;
            }
        }
        /// <summary>
        /// Сформировать файл для печати, когда нажимается кнопка "Печать всех страниц в отдельном окне"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Print_ButtonPrintAllClick(object sender, EventArgs e)
        {
            //заново формируем параметры (все данные, относящиеся к настройке выборки отчета берутся из профайла)
            PrepareParameters();
            

            //помещаем в параметры выборки указания на начальную строку и максимальное число строк,
            //которое нужно выбрать (все)
            _contentRatingParams.AdditionalParams.StartRowIndex = 0;
            // Same row span as the full Excel export. The parameters go into the session under
            // ParametersForPrint, after any earlier value has been removed.
            _contentRatingParams.AdditionalParams.MaximumRows = MainProfile.RowsPerPage * gridView.PageCount;


            //параметры отчета передаем на страницу печати					    
            if (TIAspNet.Session.Current["ParametersForPrint"] != null)
                TIAspNet.Session.Current.SessRemoveObject("ParametersForPrint");
            // The stored object is the current _contentRatingParams instance. A later
            // PrepareParameters call assigns new objects to the fields and leaves this one as it
            // is.
            TIAspNet.Session.Current["ParametersForPrint"] = _contentRatingParams;

            Print1.FormName = FormName.ContentRating;
        }

        /// <summary>
        /// Сформировать файл для печати, когда нажимается кнопка "Печать текущей страницы в отдельном окне"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Print_ButtonPrintCurrentClick(object sender, EventArgs e)
        {
            //заново формируем параметры (все данные, относящиеся к настройке выборки отчета берутся из профайла)
            PrepareParameters();
            
            
            
            //помещаем в параметры выборки указания на начальную строку и максимальное число строк для печати
            //(все строки, соответствующее текущей странице)
            _contentRatingParams.AdditionalParams.StartRowIndex = MainProfile.RowsPerPage * gridView.PageIndex;
            // Only the current page is printed, using the same row range as
            // ExcelExport_ButtonExportCurrentClick.
            _contentRatingParams.AdditionalParams.MaximumRows = MainProfile.RowsPerPage;

            //параметры отчета передаем на страницу печати					    
            if (TIAspNet.Session.Current["ParametersForPrint"] != null)
                TIAspNet.Session.Current.SessRemoveObject("ParametersForPrint");
            TIAspNet.Session.Current["ParametersForPrint"] = _contentRatingParams;

            Print1.FormName = FormName.ContentRating;
        }

        /// <summary>
        /// перегрузка для установки всех параметров фильтра к умолчательному значению
        /// </summary> 
        protected override void btnReset_Click(object sender, EventArgs e)
        {                                                      
			// Resets the host and all five dropdowns before the base reset runs. For
			// PrepareParameters, index 0 means no user, no group, all messages, descending by Time
			// and no content type.
			txbHost.Text = string.Empty;

            ddlUser.SelectedIndex = 0;
		    ddlUserGroup.SelectedIndex = 0;
		    ddlRequestsType.SelectedIndex = 0;
		    ddlRequestsSortType.SelectedIndex = 0;
		    ddListContType.SelectedIndex = 0;
            

            base.btnReset_Click(sender, e);
        }
        
        protected override void DoProfileComponent()
        {
            // Each filter control is passed with its current index or text; a control not listed
            // here is not passed to ProfileComponent.
            ProfileComponent(ddlRequestsType, ddlRequestsType.SelectedIndex);
            ProfileComponent(ddlRequestsSortType, ddlRequestsSortType.SelectedIndex);
            ProfileComponent(txbHost, txbHost.Text);
            ProfileComponent(ddlUser, ddlUser.SelectedIndex);
            ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);
            ProfileComponent(ddListContType, ddListContType.SelectedIndex);
            
        }
        
        protected override void DoShowRep()
        {
            // Only saves the profile. Unlike Go, it neither validates nor binds the grid here.
            SaveProfile();
        }
        
        /// <summary>
        /// переопределяет базового предка
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Set on every request, postbacks included.
            Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminContentRating);
            
            if (!Page.IsPostBack) // если это первый запуск , либо не постбэк
            {
			    //ставим названия для <asp:Label >        
			    lblUserGroup.Text = Resources.tiportal.Form_GroupTitle + ":";
			    lblUser.Text = Resources.tiportal.Rep_ClientText + ":";

			    // Users are loaded for whichever group ends up selected, and an empty group value
			    // adds the unknown-user entry. ddlUserGroup_SelectedIndexChanged repeats these
			    // steps when the group changes.
			    TIPortal.GroupUI.FillddList(ddlUserGroup, TIPortal.GroupUI.GetGroupList(false));
                TIPortal.GroupUI.FillddList(ddlUser, TIPortal.GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
                if (ddlUserGroup.SelectedValue == "")
                {
                    TIPortal.PageUI.AddUnknownUser(ddlUser.Items);
                }

				// An empty group list only reports an error; the rest of the setup still runs.
				if (ddlUserGroup.Items.Count == 0)
				{
					output.Error(Resources.tiportal.Form_ErrorNoUsers);
				}

				//ищем и устанавливаем названия и hints для <asp:Label id="...">
                BasePages.BasePage.ApplyLabelProp(this, "lblParam", Resources.tiportal.Form_ParamTitle, null);
                
                BasePages.BasePage.ApplyLabelProp(this, "lblHost", Resources.tiportal.Rep_Host + ":",
                  Resources.tiportal.Rep_hostToolTip);
                BasePages.BasePage.ApplyLabelProp(this, "lblType", Resources.tiportal.Rep_ContentRatingType,
                  Resources.tiportal.Rep_ContentRatingType);
				
				//ищем и устанавливаем кнопкам на форме название
				BasePages.BasePage.ApplyButtonProp(this, "btnHostClear", null, Resources.tiportal.Rep_btnClearText);

                // Fills the content type list whose indexes 0 and 1 PrepareParameters treats as
                // special choices.
                BasePages.BasePage.FillContentRatingList(ddListContType);                                                                         

                base.OnLoad(e);
            }
            // Runs on every request after the first-request setup, so click and sort handlers that
            // call PrepareParameters later in the request see the direction used on the previous
            // postback.
            if (ViewState["LastSortDirection"] != null)
            {
                _lastSortDirection = (SortDirection)ViewState["LastSortDirection"];
            }
        }
        /// <summary>
        /// обработчик на выбор "Группы" - заполняем список пользователей группы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ddlUserGroup_SelectedIndexChanged(Object sender, EventArgs e)
        {
            TIPortal.GroupUI.FillddList(ddlUser, TIPortal.GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
            if (ddlUserGroup.SelectedValue == "")
            {
                TIPortal.PageUI.AddUnknownUser(ddlUser.Items);
            }
        }
		            
		/// <summary>
		/// событие на нажатие кнопки очистки строки Хост
		/// </summary>		
		protected void btnHostClear_Click(object sender, EventArgs e)
		{            
			// Clears only the text box; this handler does not rebind the grid.
			txbHost.Text = "";
		}
        
        /// <summary>
        /// Private fields
        /// </summary>
        private string[] _headers;
        
        private int _rowsPerPage;
        /// <summary>
        /// Column to sort by. It is set by a header click or by the dropdown branch of
        /// PrepareParameters and lasts only for the current request.
        /// </summary>
        private string _sortExpression;
        private string _sortDirection;
        /// <summary>
        /// True only within the postback whose header click ran gridView_Sorting.
        /// </summary>
        private bool _isGridSorting;
        private GalleTia.Portal.Common.Parameters.SortParams _sortParams;
        private GalleTia.Portal.Common.Parameters.ContentRatingFilterParams _filterParams;
        private GalleTia.Portal.Common.Parameters.AdditionalParams _addParams;
        /// <summary>
        /// Combined parameters read by CreateBusinessObject and by the export and print handlers;
        /// every PrepareParameters call replaces them.
        /// </summary>
        private GalleTia.Portal.Common.Parameters.ContentRatingParams _contentRatingParams;
        private GalleTia.Portal.Common.DataRequester _dataRequester;
        

		/// <summary>
		/// Объект бизнес-логики. Хранит параметры отчета, методы работы с данными 
		/// </summary>
		private GalleTia.Portal.BLL.ContentRating.ContentRatingMain _business;
		/// <summary>
		/// Направление последней сортировки
		/// </summary>
        private SortDirection _lastSortDirection;

    }
}
