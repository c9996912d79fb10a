/*
 * Shows an admin report of SMTP letters in a paged, sortable grid, filtered by period, letter
 * type, sender, receiver, IP, subject and size range. Clicking the build button saves the profile,
 * validates and binds the grid; while binding, the data source's Selecting handler builds the
 * sort, filter and extra parameters, and its ObjectCreating handler builds the business object
 * from them. After binding, the report messages decide whether the data panel or the error panel
 * is shown. The sort direction toggles between postbacks through view state. The Excel export and
 * print buttons rebuild the same parameters and fetch or store them for either all pages or the
 * current page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using GalleTia.Portal.Common;
using GalleTia.Portal.UI.BasePages;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.BLL.SMTP;

namespace GalleTia.Portal.UI.Admin
{
    public partial class SMTP : BasePage
    {
        
        #region Private Fields
        
        /// <summary>
        /// Holds the column and direction chosen by the grid's Sorting event, or those derived from
        /// the sort dropdown; both are empty at the start of every request.
        /// </summary>
        private int _rowsPerPage;
        private string _sortExpression;
        private string _sortDirection;
        /// <summary>
        /// True only when the bind was triggered by a grid header click, so that the column comes
        /// from the grid rather than the sort dropdown.
        /// </summary>
        private bool _isGridSorting;
        private SortParams _sortParams;
        private SMTPFilterParams _filterParams;
        private AdditionalParams _addParams;
        /// <summary>
        /// Filled by PrepareParameters and read by the business object, the export handlers and the
        /// print handlers; it must be rebuilt before any of them use it.
        /// </summary>
        private SMTPParams _smtpParams; //обертка для сортировки, фильтрации, дополнительных парамеров

        private DataRequester _dataRequester;//тип получателя данных
        /// <summary>
        /// Set by ods_ObjectCreating during DataBind, so it is available in ShowRep only after
        /// gridView.DataBind has run.
        /// </summary>
        private SMTPMain _business;
        /// <summary>
        /// Restored from view state in OnLoad; its default, Ascending, makes the first toggled
        /// direction Descending.
        /// </summary>
        private SortDirection _lastSortDirection;



        /// <summary>
        /// The numeric values must follow the order of the items in ddlLettersSortType, because
        /// PrepareParameters compares the selected index against them.
        /// </summary>
        private enum SMTPMessagesSortDirection

        {
            New,
            Old,
            Size
        }


        #endregion Private Fields

        #region Events definition

        protected void Page_Load(object sender, EventArgs e)
        {
            // Sets the browser title from the localized menu caption of this report.
            Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminSmtpLetters);
        }

        protected void btBuildReport_Click(object sender, EventArgs e)
        {
            // Clears the grid-sorting flag so that PrepareParameters takes the sort from the
            // dropdown instead.
            _isGridSorting = false;
            Go();
        }

        /// <summary>
        /// Сохранение профиля и построение отчета при обратной передаче
        /// </summary>
        private void Go()
        {
            if (IsPostBack)
            {
                // Save profile
                SaveProfile();

                // Выполним построение отчета
                ShowRep();
            }
        }

        /// <summary>
        /// Binding the grid raises the data source events, which prepare parameters and create
        /// _business; only then can its messages be read.
        /// </summary>
        private void ShowRep() 
        {
            this.Validate();
            if (this.Page.IsValid)
            {
                this.gridView.PageSize = MainProfile.RowsPerPage;
                this.gridView.DataBind();
                ReportMessages reportMessages = _business.Messages;
                // Each message is handled in turn, so the panel visibility is set by the last
                // message in the list: an Error or NoData message shows the error panel with its
                // text, and any other type shows the data panel.
                if (reportMessages.MessageList.Count != 0)
                {
                    foreach (GalleTia.Portal.Infrastructure.Message m in reportMessages.MessageList)
                    {
                        if (m.MessageType == GalleTia.Portal.Infrastructure.MessageType.Error
                         || m.MessageType == GalleTia.Portal.Infrastructure.MessageType.NoData)
                        {
                            this.dataPanel.Visible = false;
                            this.errorPanel.Visible = true;
                            this.lblErrorMessage.Text = m.Text;
                        }
                        else
                        {
                            ShowData(reportMessages);
                        }
                    }
                }

                else
                {
                    ShowData(reportMessages);
                }
            }
        }

        /// <summary>
        /// Hides the error panel and shows the two caption parts that the business object produced
        /// for the current filter.
        /// </summary>
        private void ShowData(ReportMessages messages)
        {
            this.errorPanel.Visible = false;
            this.lblCaptionFirstPart.Text = messages.ReportCaptionFirstPart;
            this.lblCaptionSecondPart.Text = messages.ReportCaptionSecondPart;
            this.dataPanel.Visible = true;
        }
        /// <summary>
        /// Фабричный метод создания объекта бизнес объекта
        /// </summary>
        /// <param name="dataRequester">значение перечисления, указывающего кто получает данные с Бизнес объекта</param>
        /// <returns>экземпляр необходимого объекта</returns>
        private SMTPMain CreateBusinessObject(DataRequester dataRequester)
        {
            return new SMTPMain(_smtpParams, dataRequester);
        }

        /// <summary>
        /// Формирует структуры с параметрами сортировки,фильтра, дополнительных параметров
        /// </summary>
        private void PrepareParameters()
        {
            //создать объект для хранения параметров фильтра
            _filterParams = new SMTPFilterParams();

            //заполоняем свойства для параметров фильтра
            _filterParams.DateStart = DateTimePeriod1.Start.ToShortDateString();
            _filterParams.DateEnd = DateTimePeriod1.End.ToShortDateString();

            SMTPMessageType messageType;

            // The selected index is compared with the numeric values of SMTPMessageType, so the
            // order of the dropdown items must match that enum; an index that matches none of the
            // cases falls back to All.
            switch (ddlLettersType.SelectedIndex)
            {
                case (int)SMTPMessageType.All:
                    {
                        messageType = SMTPMessageType.All;
                        break;
                    }
                case (int)SMTPMessageType.Blocked:
                    {
                        messageType = SMTPMessageType.Blocked;
                        break;
                    }
                case (int)SMTPMessageType.VirusInfected:
                    {
                        messageType = SMTPMessageType.VirusInfected;
                        break;
                    }
                default:
                    {
                        messageType = SMTPMessageType.All;
                        break;
                    }                
            }


            //создать объект для хранения параметров сортировки
            _sortParams = new SortParams();

            SortDirection sortDir;

            // Inverts the direction saved on the previous postback; for example, Ascending last
            // time gives Descending now, and that value is saved below for the next toggle.
            if (_lastSortDirection == SortDirection.Ascending)
            {
                sortDir = SortDirection.Descending;
            }
            else
            {
                sortDir = SortDirection.Ascending;
            } 
                      

            // A grid header click uses the toggled direction rather than the one the grid
            // reported, together with the clicked column.
            if (_isGridSorting)
            {
                _sortParams.SortDirection = sortDir.ToString();
                _sortParams.SortExpression = _sortExpression;
            }
            else
            {                
                // Each case fills the direction and column only when no direction has been set in
                // this request. For example, with New and nothing set, the result is Time
                // Descending, and with Old it is Time Ascending. Size and unknown indexes use the
                // toggled direction on Size or Time.
                switch (ddlLettersSortType.SelectedIndex)
                {
                    case (int)SMTPMessagesSortDirection.New:
                        {
							if (String.IsNullOrEmpty(_sortDirection))
							{
								_sortDirection = SortDirection.Descending.ToString();
								_sortExpression = "Time";
							}
                            break;
                        }
                    case (int)SMTPMessagesSortDirection.Old:
                        {
							if (String.IsNullOrEmpty(_sortDirection))
							{
								_sortDirection = SortDirection.Ascending.ToString();
								_sortExpression = "Time";
							}
                            break;
                        }
                    case (int)SMTPMessagesSortDirection.Size:
                        {
							if (String.IsNullOrEmpty(_sortDirection))
							{
								_sortDirection = sortDir.ToString();
								_sortExpression = "Size";
							}
                            break;
                        }
                    default:
                        {
							if (String.IsNullOrEmpty(_sortDirection))
							{
								_sortDirection = sortDir.ToString();
								_sortExpression = "Time";
							}
                            break;
                        }
                }

                //заполоняем свойства для параметров сортировки
               
                _sortParams.SortDirection = _sortDirection;
                _sortParams.SortExpression = _sortExpression;
            }

            //сохраним направление сортировки для изменения направления сортировки при следующей передаче
            ViewState.Add("LastSortDirection", sortDir);

            //заполним параметры фильтра
            _filterParams.SMTPMessageType = messageType;
            // The size bounds are passed on as raw text; the server validators below check that
            // they are both present or both empty, and that they form an integer range.
            _filterParams.Sender = this.txtSender.Text;
            _filterParams.Receiver = this.txtReceiver.Text;
            _filterParams.IP = this.IPAddressTextBox1.Text;
            _filterParams.Subject = this.txtSubject.Text;
            _filterParams.ByteSizeFrom = this.txtByteSizeFrom.Text;
            _filterParams.ByteSizeTo = this.txtByteSizeTo.Text;

            //заполнить объект с дополнительными параметрами
            _addParams = new AdditionalParams();
            _addParams.ReportName = Resources.tiportal.MasterMenu_AdminSmtpLetters;

            //объект-обертка параметров сортировки и фильтрации
            _smtpParams = new SMTPParams();
            _smtpParams.FilterParams = _filterParams;
            _smtpParams.SortParams = _sortParams;
            _smtpParams.AdditionalParams = _addParams;
            
        }

        /// <summary>
        /// The data source raises Selecting before ObjectCreating, so by this point _smtpParams has
        /// already been filled by ods_Selecting.
        /// </summary>
        protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
        {
            // Keeps the created instance in _business so that ShowRep can read its messages after
            // the bind.
            _business = CreateBusinessObject(DataRequester.Forced);
            // сохранить ссылку на объект 
            e.ObjectInstance = _business;
        }

        /// <summary>
        /// Runs on every select the grid performs, so the parameters reflect the current control
        /// values and sort state.
        /// </summary>
        protected void ods_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            PrepareParameters();
        }

        /// <summary>
        /// Only records the sort request; the direction actually used is the toggled one computed
        /// in PrepareParameters during the rebind.
        /// </summary>
        protected void gridView_Sorting(object sender, GridViewSortEventArgs e)
        {
            _isGridSorting = true;
            _sortExpression = e.SortExpression;
            _sortDirection = e.SortDirection.ToString();               
        }

        /// <summary>
        /// Returns the text between the first occurrence of pattern and the next occurrence found
        /// at or after the larger of startSearchIndex and the end of the first match. For example,
        /// with the text "\"John Smith\" &amp;lt;j@x&amp;gt;" and a quote as pattern, the first
        /// quote is at 0, the search starts at 2, the next quote is at 11, the length is 10, and
        /// the result is John Smith.
        /// </summary>
        private string SubstringByPattern(string originalString, string pattern, int startSearchIndex)
        {
            int firstChar = originalString.IndexOf(pattern);
            int lastChar = originalString.IndexOf(pattern, Math.Max(startSearchIndex, firstChar + pattern.Length));
            int length = lastChar - firstChar - pattern.Length;
            return originalString.Substring(firstChar + pattern.Length, length);
        }

        /// <summary>
        /// Returns the text between firstPattern and secondPattern, or an empty string if either is
        /// missing. The second pattern is searched from startSearchIndex regardless of where the
        /// first one lies. For example, "\"A\" &amp;lt;a@b&amp;gt;" with &amp;lt; at 4 and &amp;gt;
        /// at 11 gives a length of 11-4-4=3, which is a@b.
        /// </summary>
        private string SubstringByPattern(string originalString, string firstPattern, string secondPattern, int startSearchIndex)
        {
            int firstChar = originalString.IndexOf(firstPattern);
            int lastChar = originalString.IndexOf(secondPattern, startSearchIndex);
            if (firstChar < 0 || lastChar < 0)
                return string.Empty;
            int length = lastChar - firstChar - firstPattern.Length;
            return originalString.Substring(firstChar + firstPattern.Length, length);
        }


        protected void gridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Cell 1 shows the row's image from the Image field.
                Image im = new Image(); 
                im.ImageUrl = (string) DataBinder.Eval(e.Row.DataItem, "Image");
                e.Row.Cells[1].Controls.Add(im);

                string sender_string = (string)DataBinder.Eval(e.Row.DataItem, "Sender");
                // The sender text is only rewritten when it has a quoted display name longer than
                // 40 characters. The name is then cut to 38 characters plus "..", followed by the
                // address taken from between the escaped angle brackets, and the full sender
                // becomes the tooltip.
                if (!String.IsNullOrEmpty(sender_string))
                {
                    string symbolQuote = "\"";
                    string symbolUpLow = "&lt;";
                    string symbolDownLow = "&gt;";
                    if (sender_string.Contains(symbolQuote))
                    {
                        string substring = SubstringByPattern(sender_string, symbolQuote, 2);
                        if (substring.Length > 40)
                        {
                            e.Row.Cells[2].ToolTip = sender_string;
                            substring = substring.Substring(0, 38) + "..";
                            string substringUpLow = SubstringByPattern(sender_string, symbolUpLow, symbolDownLow, 0);
                            e.Row.Cells[2].Text = HttpUtility.HtmlEncode(substring + " " + substringUpLow);
                        }
                    }
                }

                string subject_string = (string)DataBinder.Eval(e.Row.DataItem, "Subject");
                if (!String.IsNullOrEmpty(subject_string))
                {
                    // Long subjects are cut the same way, to 38 characters plus "..", with the
                    // full text kept as the tooltip; an empty subject is shown as "-".
                    if ( subject_string.Length > 40)
                    {
                        e.Row.Cells[4].ToolTip = subject_string;
                        subject_string = subject_string.Substring(0, 38) + "..";
                    }
                }
                else
                {
                    subject_string = "-";
                }
                // Encode to prevent cross-site scripting
                e.Row.Cells[4].Text = HttpUtility.HtmlEncode(subject_string);

                // Wraps the time cell in a borderless table with an info icon on the right that
                // links to the trace page for this letter. The link uses the same period as the
                // current filter, which PrepareParameters set earlier in this bind.
                string timeValue = e.Row.Cells[6].Text;
                StringBuilder tempSb = new StringBuilder();

                tempSb.Append("<table  width='100%' style='border:none' cellpadding=\"0\" cellspacing=\"0\"><tr style='border:none'><td align='left' style='border:none'>");
                tempSb.Append(timeValue);
                tempSb.Append("</td>");

                tempSb.Append("<td align='right' style='border:none'><a href='SMTPTrace.aspx?StartDate=");
                tempSb.Append(_filterParams.DateStart);
                tempSb.Append("&EndDate=");
                tempSb.Append(_filterParams.DateEnd);
                tempSb.Append("&MessId=");
                tempSb.Append(HttpUtility.UrlEncode((string)DataBinder.Eval(e.Row.DataItem, "MessID")));
                tempSb.Append("'><img src='../Images/info.gif' style='border:none' alt='Просмотр трассировки по этому письму'/></a></td></tr></table>");

                e.Row.Cells[6].Text = tempSb.ToString();

                // Clears the builder so that it can be reused for the link in cell 8.
                tempSb.Remove(0, tempSb.Length);

                // Cell 8 text is compared with localized status strings; a match adds a hyperlink
                // carrying the period and MessID, and the return ensures at most one link is added
                // per row.
                if (e.Row.Cells[8].Text == Resources.tiportal.Rep_Letters_BlockReason)
                {
                    HyperLink hl = new HyperLink();
                    hl.Text = Resources.tiportal.Rep_Letters_BlockReason;

                    tempSb.Append("SMTPFilter.aspx?StartDate=");
                    tempSb.Append(_filterParams.DateStart);
                    tempSb.Append("&EndDate=");
                    tempSb.Append(_filterParams.DateEnd);
                    tempSb.Append("&MessId=");
                    tempSb.Append((string)DataBinder.Eval(e.Row.DataItem, "MessID"));

                    hl.NavigateUrl = tempSb.ToString();

                    tempSb.Remove(0, tempSb.Length);

                    e.Row.Cells[8].Controls.Add(hl);
                    return;
                }


                if (e.Row.Cells[8].Text == Resources.tiportal.Rep_Letters_PartialBlock)
                {
                    HyperLink hl = new HyperLink();
                    hl.Text = Resources.tiportal.Rep_Letters_PartialBlock;

                    tempSb.Append("SMTPFilter.aspx?StartDate=");
                    tempSb.Append(_filterParams.DateStart);
                    tempSb.Append("&EndDate=");
                    tempSb.Append(_filterParams.DateEnd);
                    tempSb.Append("&MessId=");
                    tempSb.Append((string)DataBinder.Eval(e.Row.DataItem, "MessID"));

                    hl.NavigateUrl = tempSb.ToString();

                    tempSb.Remove(0, tempSb.Length);

                    e.Row.Cells[8].Controls.Add(hl);
                    return;
                }

                if (e.Row.Cells[8].Text == Resources.tiportal.Rep_Letters_VirusInfo)
                {
                    HyperLink hl = new HyperLink();
                    hl.Text = Resources.tiportal.Rep_Letters_VirusInfo;

                    // A virus status links to the antivirus report, which takes differently named
                    // date parameters than the filter page.
                    tempSb.Append("antivirus.aspx?RepDate=");
                    tempSb.Append(_filterParams.DateStart);
                    tempSb.Append("&RepDateEnd=");
                    tempSb.Append(_filterParams.DateEnd);
                    tempSb.Append("&MessID=");
                    tempSb.Append((string)DataBinder.Eval(e.Row.DataItem, "MessID"));

                    hl.NavigateUrl = tempSb.ToString();

                    tempSb.Remove(0, tempSb.Length);

                    e.Row.Cells[8].Controls.Add(hl);
                }               
            }
        }


        protected void gridView_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            
        }

        protected void ExcelExport_ButtonExportAllClick(object sender, EventArgs e)
        {
            PrepareParameters();
            SMTPMain tempBusinessObject = new SMTPMain(_smtpParams, DataRequester.Excel);
            // Covers every page from row 0; for example, 20 rows per page and 5 pages request 100
            // rows.
            int count = MainProfile.RowsPerPage * gridView.PageCount;

            List<SMTPMessage> data =
                (List<SMTPMessage>)tempBusinessObject.GetData(_smtpParams.SortParams.SortExpression,0,count);

            // When the business object reports no data, the export control is only flagged as
            // having no data and receives nothing else.
            if (tempBusinessObject.IsDataAvailable)
            {
                ExcelExport1.IsDataAvailable = true;
                ExcelExport1.Data = SMTPMessagesFormatter.GetForExcel(data);
                ExcelExport1.RequestingPage = this;
                ExcelExport1.FormName = FormName.SMTP;
                ExcelExport1.ReportCaption = tempBusinessObject.Messages.ReportCaptionFirstPart +
                                             tempBusinessObject.Messages.ReportCaptionSecondPart;
            }
            else
                ExcelExport1.IsDataAvailable = false;
        }

        protected void ExcelExport_ButtonExportCurrentClick(object sender, EventArgs e)
        {
            PrepareParameters();
            SMTPMain tempBusinessObject = new SMTPMain(_smtpParams, DataRequester.Excel);
            // Starts at the first row of the visible page; for example, page index 2 with 20 rows
            // per page starts at row 40 and takes 20 rows.
            int startRowIndex = MainProfile.RowsPerPage * gridView.PageIndex;

            List<SMTPMessage> data = (List<SMTPMessage>)tempBusinessObject.GetData(_smtpParams.SortParams.SortExpression, startRowIndex, MainProfile.RowsPerPage);

            if (tempBusinessObject.IsDataAvailable)
            {
                ExcelExport1.IsDataAvailable = true;
                ExcelExport1.Data = SMTPMessagesFormatter.GetForExcel(data);
                ExcelExport1.RequestingPage = this;
                ExcelExport1.FormName = FormName.SMTP;
                ExcelExport1.ReportCaption = tempBusinessObject.Messages.ReportCaptionFirstPart +
                                             tempBusinessObject.Messages.ReportCaptionSecondPart;
            }
            else
                ExcelExport1.IsDataAvailable = false;
        }

        protected void Print_ButtonPrintAllClick(object sender, EventArgs e)
        {
            PrepareParameters();
           // Requests all rows from the first one; the count is rows per page times the grid's
           // page count.
           _smtpParams.AdditionalParams.StartRowIndex = 0;
           _smtpParams.AdditionalParams.MaximumRows = MainProfile.RowsPerPage * gridView.PageCount;
           
           // Replaces any parameters stored earlier under ParametersForPrint in the session with
           // this request's set.
           if (TIAspNet.Session.Current["ParametersForPrint"] != null)
                   TIAspNet.Session.Current.SessRemoveObject("ParametersForPrint");

               TIAspNet.Session.Current["ParametersForPrint"] = _smtpParams;
               Print1.FormName = FormName.SMTP;
        }

        protected void Print_ButtonPrintCurrentClick(object sender, EventArgs e)
        {
            PrepareParameters();

            // Restricts printing to the rows of the currently shown page, computed the same way as
            // the current-page export.
            _smtpParams.AdditionalParams.StartRowIndex = MainProfile.RowsPerPage * gridView.PageIndex ;
            _smtpParams.AdditionalParams.MaximumRows = MainProfile.RowsPerPage;

            if (TIAspNet.Session.Current["ParametersForPrint"] != null)
                TIAspNet.Session.Current.SessRemoveObject("ParametersForPrint");

            TIAspNet.Session.Current["ParametersForPrint"] = _smtpParams;
            Print1.FormName = FormName.SMTP;
        }

        //Reset fields
        protected override void btnReset_Click(object sender, EventArgs e)
        {
            //Reset all filter fields
            txtSender.Text = string.Empty;
            txtReceiver.Text = string.Empty;
            IPAddressTextBox1.Text = string.Empty;
            txtSubject.Text = string.Empty;
            txtByteSizeFrom.Text = string.Empty;
            txtByteSizeTo.Text = string.Empty;

            //Reset all dropdown list
            ddlLettersType.SelectedIndex = 0;
            ddlLettersSortType.SelectedIndex = 0;

            // Runs the base page's reset after the page-specific fields have been cleared.
            base.btnReset_Click(sender, e);

        }

        #endregion Events definition

        #region Abstract

        /// <summary>
        /// Registers each filter control with its current value for profile storage; the IP box is
        /// registered as its four separate part boxes.
        /// </summary>
        protected override void DoProfileComponent()
        {
            ProfileComponent(ddlLettersType, ddlLettersType.SelectedIndex);
            ProfileComponent(ddlLettersSortType, ddlLettersSortType.SelectedIndex);
            ProfileComponent(txtByteSizeFrom, txtByteSizeFrom.Text);
            ProfileComponent(txtByteSizeTo, txtByteSizeTo.Text);
            ProfileComponent(this.IPAddressTextBox1.TextBoxIP1, this.IPAddressTextBox1.TextBoxIP1.Text);
            ProfileComponent(this.IPAddressTextBox1.TextBoxIP2, this.IPAddressTextBox1.TextBoxIP2.Text);
            ProfileComponent(this.IPAddressTextBox1.TextBoxIP3, this.IPAddressTextBox1.TextBoxIP3.Text);
            ProfileComponent(this.IPAddressTextBox1.TextBoxIP4, this.IPAddressTextBox1.TextBoxIP4.Text);
            ProfileComponent(txtReceiver, txtReceiver.Text);
            ProfileComponent(txtSender, txtSender.Text);
            ProfileComponent(txtSubject, txtSubject.Text);
        }

        
        /// <summary>
        /// Saves the profile without binding the grid; the report itself is built by ShowRep.
        /// </summary>
        protected override void DoShowRep()
        {
            SaveProfile();
        }
        #endregion

        #region Overrides

        protected override void OnLoad(EventArgs e)
        {
            // The base page's load logic runs only on the first request, not on postbacks.
            if (!Page.IsPostBack)
            {
                base.OnLoad(e);
            }


            // Runs on every request, so that PrepareParameters can invert the direction saved on
            // the previous postback.
            if (ViewState["LastSortDirection"] != null)
            {
                _lastSortDirection = (SortDirection)ViewState["LastSortDirection"];
            }
}


        protected void ServerValidateSizeTextBoxes(object sender, ServerValidateEventArgs args)
        {

            // Fails when exactly one of the two size boxes is filled; both empty or both filled
            // passes.
            if((txtByteSizeFrom.Text == string.Empty && txtByteSizeTo.Text != string.Empty) || (txtByteSizeFrom.Text != string.Empty && txtByteSizeTo.Text == string.Empty))
            {
                args.IsValid = false;
            }
            else
            {
                args.IsValid = true;
            }
        }

        protected void ServerValidateSizeTextBoxesRange(object sender, ServerValidateEventArgs args)
        {
            int sizeFrom, sizeTo;
            // Passes only when both values parse as int and From is strictly less than To; for
            // example, 100 to 100 fails, and so does an empty box.
            if (int.TryParse(txtByteSizeFrom.Text, out sizeFrom) && int.TryParse(txtByteSizeTo.Text, out sizeTo) && sizeFrom < sizeTo)
            {
                args.IsValid = true;
            }
            else
            {
                args.IsValid = false;
            }
        }

    }
}
#endregion Overrides
