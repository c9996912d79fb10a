/*
 * Serves an admin report page that lists SMTP letters. The filter controls (period, letter type,
 * sort order, sender, receiver, subject, IP text and a byte-size range) are turned into an
 * SMTPParams object, which drives an SMTPMain business object. Building the report saves the
 * profile, validates and calls gridView.DataBind. The ObjectDataSource then raises ods_Selecting,
 * which runs PrepareParameters, and ods_ObjectCreating, which builds SMTPMain from those
 * parameters. RowDataBound rewrites each row with shortened text, an icon and drill-down links
 * that reuse the filter dates. The export and print handlers rebuild the same parameters
 * themselves, and the last sort direction is kept in ViewState so that header clicks toggle.
 */
using System;

#pragma warning disable 1591

namespace GalleTia.Portal.UI.Admin {
    
    
    public class SMTP : BasePages.BasePage, System.Web.SessionState.IRequiresSessionState {
        private enum SMTPMessagesSortDirection {
            
            New = 0,
            
            Old = 1,
            
            Size = 2,
        }
        
        /// <summary>
        /// Seven column captions given to ExcelExport1 by both export handlers; only the fifth
        /// entry is a literal rather than a resource string.
        /// </summary>
        private string[] _headers = new string[] {
                Resources.tiportal.Rep_Sender,
                Resources.tiportal.Rep_Receiver,
                Resources.tiportal.Rep_Subject,
                Resources.tiportal.Rep_SizeText,
                "IP",
                Resources.tiportal.Rep_TimeTitle,
                Resources.tiportal.Rep_Letters_ColumnStatusName};
        
        protected AjaxControlToolkit.ToolkitScriptManager ScriptManager1;
        
        protected System.Web.UI.WebControls.ImageButton imgParam;
        
        protected System.Web.UI.WebControls.Label lblParam;
        
        protected System.Web.UI.WebControls.Panel pnlParamHeader;
        
        protected GalleTia.Portal.UI.Controls.DateTimePeriod Period;

        protected System.Web.UI.WebControls.DropDownList ddlLettersType;
        
        protected System.Web.UI.WebControls.Panel Panel1;
        
        protected System.Web.UI.WebControls.DropDownList ddlLettersSortType;
        
        protected System.Web.UI.WebControls.Panel Panel3;
        
        protected System.Web.UI.WebControls.Button btBuildReport;
        
        protected System.Web.UI.WebControls.Label lblSender;
        
        protected System.Web.UI.WebControls.TextBox txtSender;
        
        protected System.Web.UI.WebControls.Label lblReceiver;
        
        protected System.Web.UI.WebControls.TextBox txtReceiver;
        
        protected System.Web.UI.WebControls.Label lblSubject;
        
        protected System.Web.UI.WebControls.TextBox txtSubject;
        
        protected System.Web.UI.WebControls.Label lblIP;
        
        protected Controls_IPAddress IP;
        
        protected System.Web.UI.WebControls.Label lblByteSize;
        
        protected System.Web.UI.WebControls.Label lblFrom;
        
        protected System.Web.UI.WebControls.TextBox txtByteSizeFrom;
        
        protected AjaxControlToolkit.FilteredTextBoxExtender txtByteSizeFromExtender;
        
        protected System.Web.UI.WebControls.Label lblTo;
        
        protected System.Web.UI.WebControls.TextBox txtByteSizeTo;
        
        protected AjaxControlToolkit.FilteredTextBoxExtender txtByteSizeToExtender;
        
        protected System.Web.UI.WebControls.CustomValidator SizeTextBoxesValidator;
        
        protected System.Web.UI.WebControls.CustomValidator SizeRangeValidator;
        
        protected System.Web.UI.WebControls.Button btClearFilter;
        
        protected System.Web.UI.WebControls.Panel Panel2;
        
        protected System.Web.UI.WebControls.Label Label8;
        
        protected System.Web.UI.WebControls.DropDownList DropDownList1;
        
        protected System.Web.UI.WebControls.Button btnReset;
        
        protected System.Web.UI.WebControls.Panel pnlParam;
        
        protected AjaxControlToolkit.CollapsiblePanelExtender cpePanel;

        protected System.Web.UI.WebControls.Label lblCaptionFirstPart;
        
        protected System.Web.UI.WebControls.Label lblCaptionSecondPart;
        
        protected GalleTia.Portal.UI.Controls.Print Print1;
        
        protected GalleTia.Portal.UI.Controls.ExcelExport ExcelExport1;
        
        protected System.Web.UI.WebControls.GridView gridView;
        
        protected System.Web.UI.WebControls.Panel dataPanel;
        
        protected System.Web.UI.WebControls.Label lblErrorCaptionFirstPart;
        
        protected System.Web.UI.WebControls.Label lblErrorCaptionSecondPart;
        
        protected System.Web.UI.WebControls.Label lblErrorMessage;
        
        protected System.Web.UI.WebControls.ObjectDataSource ods;
        
        protected System.Web.UI.WebControls.Panel errorPanel;
        
        private int _rowsPerPage;
        
        private string _sortExpression;
        
        private string _sortDirection;
        
        /// <summary>
        /// True only in a request where gridView_Sorting fired; PrepareParameters then takes the
        /// column and the toggled direction from the header click instead of from the sort
        /// dropdown. Each request gets a new page instance, so the flag starts false.
        /// </summary>
        private bool _isGridSorting;
        
        private GalleTia.Portal.Common.Parameters.SortParams _sortParams;
        
        private GalleTia.Portal.Common.Parameters.SMTPFilterParams _filterParams;
        
        private GalleTia.Portal.Common.Parameters.AdditionalParams _addParams;
        
        private GalleTia.Portal.Common.Parameters.SMTPParams _smtpParams;
        
        private GalleTia.Portal.Common.DataRequester _dataRequester;
        
        private GalleTia.Portal.BLL.SMTP.SMTPMain _business;
        
        /// <summary>
        /// Direction sent with the previous query, read back from ViewState in OnLoad;
        /// PrepareParameters sends the opposite one. With nothing stored the field keeps its
        /// default Ascending, so the first toggle sends Descending.
        /// </summary>
        private System.Web.UI.WebControls.SortDirection _lastSortDirection;
        
        protected override void OnLoad(System.EventArgs e) {
            Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminSmtpLetters);
            if (!Page.IsPostBack) {
                base.OnLoad(e);
            }
            // Restores the direction PrepareParameters stored on the previous request so the next
            // query can toggle from it; on a first request nothing is stored.
            if ((ViewState["LastSortDirection"] != null)) {
                this._lastSortDirection = ((System.Web.UI.WebControls.SortDirection)(ViewState["LastSortDirection"]));
            }
        }

        protected void btBuildReport_Click(object sender, System.EventArgs e) {
            // Clearing the flag makes PrepareParameters use the sort dropdown rather than a header
            // sort.
            _isGridSorting = false;
            Go();
        }
        
        private void Go() {
            // Runs only on postback, and the profile is saved before the report is bound.
            if (IsPostBack) {
                SaveProfile();
                ShowRep();
            }
        }

        private void ShowRep() {
            // Validate runs the two size validators below; if either fails, the grid is not bound
            // and both panels keep their current visibility.
            Validate();
            if (Page.IsValid) {
                gridView.PageSize = MainProfile.RowsPerPage;
                // DataBind makes the ObjectDataSource raise ods_Selecting and ods_ObjectCreating,
                // so _business has been set by the time its Messages are read on the next line.
                gridView.DataBind();
                if ((_business.Messages.Count != 0)) {
                    // A Critical or Fault message hides the data panel, shows its text and ends
                    // the loop. Any other message shows the data again, so a non-critical message
                    // that comes before a critical one still ends in the error view.
                    foreach (GalleTia.Portal.Infrastructure.Message msg in _business.Messages) {
                        if (((msg.Type == GalleTia.Portal.Infrastructure.MessageType.Critical) 
                                    || (msg.Type == GalleTia.Portal.Infrastructure.MessageType.Fault))) {
                            dataPanel.Visible = false;
                            errorPanel.Visible = true;
                            lblErrorMessage.Text = msg.Text;
                            break;
                        }
                        else {
                            ShowData();
                        }
                    }
                }
                else {
                    ShowData();
                }
            }
        }
        /// <summary>
        /// Hides the error panel and fills the two-part caption from the business object that
        /// served the last bind.
        /// </summary>
        private void ShowData() {
            errorPanel.Visible = false;
            lblCaptionFirstPart.Text = _business.Caption.FirstPart;
            lblCaptionSecondPart.Text = _business.Caption.SecondPart;
            dataPanel.Visible = true;
        }
        
        private GalleTia.Portal.BLL.SMTP.SMTPMain CreateBusinessObject(GalleTia.Portal.Common.DataRequester dataRequester) {
            // Reads _smtpParams, so PrepareParameters must already have run in the same request.
            return new GalleTia.Portal.BLL.SMTP.SMTPMain(_smtpParams, dataRequester);
        }
        
        private void PrepareParameters() {
            GalleTia.Portal.Common.SMTPMessageType smtpMessageType;
            System.Web.UI.WebControls.SortDirection sortDirection;
            _filterParams = new GalleTia.Portal.Common.Parameters.SMTPFilterParams();
            _filterParams.DateStart = Period.Start;
            _filterParams.DateEnd = Period.End;
            // Maps the dropdown position to a message type: 0 is All, 1 Blocked and 2 Allowed. Any
            // other index, including -1 when nothing is selected, falls back to All.
            int i = ddlLettersType.SelectedIndex;
            switch (i) {
                case 0:
                    smtpMessageType = GalleTia.Portal.Common.SMTPMessageType.All;
                    break;
                case 1:
                    smtpMessageType = GalleTia.Portal.Common.SMTPMessageType.Blocked;
                    break;
                case 2:
                    smtpMessageType = GalleTia.Portal.Common.SMTPMessageType.Allowed;
                    break;
                default:
                    smtpMessageType = GalleTia.Portal.Common.SMTPMessageType.All;
                    break;
            }
            _sortParams = new GalleTia.Portal.Common.Parameters.SortParams();
            // The direction to send is the reverse of the last one: Descending becomes Ascending,
            // and anything else becomes Descending.
            if ((_lastSortDirection == System.Web.UI.WebControls.SortDirection.Descending)) {
                sortDirection = System.Web.UI.WebControls.SortDirection.Ascending;
            }
            else {
                sortDirection = System.Web.UI.WebControls.SortDirection.Descending;
            }
            // A header click uses the toggled direction with the clicked column; the direction the
            // GridView put into the sort event args is not used here.
            if (_isGridSorting) {
                _sortParams.SortDirection = sortDirection.ToString();
                _sortParams.SortExpression = _sortExpression;
            }
            else {
                // Without a header click _sortDirection is empty on a fresh request, so the
                // dropdown chooses the default. Index 0 gives Time descending, 1 Time ascending, 2
                // Size descending, and any other index the toggled direction on Time.
                switch (ddlLettersSortType.SelectedIndex) {
                    case 0:
                        if (String.IsNullOrEmpty(_sortDirection)) {
                            _sortDirection = System.Web.UI.WebControls.SortDirection.Descending.ToString();
                            _sortExpression = "Time";
                        }
                        break;
                    case 1:
                        if (String.IsNullOrEmpty(_sortDirection)) {
                            _sortDirection = System.Web.UI.WebControls.SortDirection.Ascending.ToString();
                            _sortExpression = "Time";
                        }
                        break;
                    case 2:
                        if (String.IsNullOrEmpty(_sortDirection)) {
                            _sortDirection = System.Web.UI.WebControls.SortDirection.Descending.ToString();
                            _sortExpression = "Size";
                        }
                        break;
                    default:
                        if (String.IsNullOrEmpty(_sortDirection)) {
                            _sortDirection = sortDirection.ToString();
                            _sortExpression = "Time";
                        }
                        break;
                }
                _sortParams.SortDirection = _sortDirection;
                _sortParams.SortExpression = _sortExpression;
            }
            // Stored even when the dropdown chose the order, so the next header click toggles from
            // this value. For example, a stored Descending makes the next request send Ascending
            // and store Ascending.
            ViewState.Add("LastSortDirection", sortDirection);
            _filterParams.SMTPMessageType = smtpMessageType;
            _filterParams.Sender = txtSender.Text;
            _filterParams.Receiver = txtReceiver.Text;
            _filterParams.IP = IP.Text;
            _filterParams.Subject = txtSubject.Text;
            // Byte sizes are passed on as raw text; whether they are present and in order is
            // checked only by the two server validators.
            _filterParams.ByteSizeFrom = txtByteSizeFrom.Text;
            _filterParams.ByteSizeTo = txtByteSizeTo.Text;
            // The three parameter groups are bundled into _smtpParams, which CreateBusinessObject,
            // the export handlers and the print handlers all read.
            _addParams = new GalleTia.Portal.Common.Parameters.AdditionalParams();
            _addParams.ReportName = Resources.tiportal.MasterMenu_AdminSmtpLetters;
            _smtpParams = new GalleTia.Portal.Common.Parameters.SMTPParams();
            _smtpParams.FilterParams = _filterParams;
            _smtpParams.SortParams = _sortParams;
            _smtpParams.AdditionalParams = _addParams;
        }
        
        protected void ods_ObjectCreating(object sender, System.Web.UI.WebControls.ObjectDataSourceEventArgs e) {
            // ObjectDataSource raises Selecting before it creates the instance, so _smtpParams is
            // already prepared here. Keeping the instance in _business lets ShowRep read its
            // messages and caption after the bind.
            _business = CreateBusinessObject(GalleTia.Portal.Common.DataRequester.Grid);
            e.ObjectInstance = _business;
        }
        
        protected void ods_Selecting(object sender, System.Web.UI.WebControls.ObjectDataSourceSelectingEventArgs e) {
            // Rebuilds all parameters from the controls each time the grid selects data, including
            // the binds caused by paging and sorting.
            PrepareParameters();
        }
        
        protected void gridView_Sorting(object sender, System.Web.UI.WebControls.GridViewSortEventArgs e) {
            // Records the clicked column for PrepareParameters; the sort itself is carried out
            // when the GridView rebinds and raises ods_Selecting.
            _isGridSorting = true;
            _sortExpression = e.SortExpression;
            _sortDirection = e.SortDirection.ToString();
        }
        /// <summary>
        /// Returns the text between the first occurrence of pattern and the next occurrence found
        /// from max(startSearchIndex, end of the first match), or empty when either is missing. For
        /// "Sales Team" with the quote as pattern and startSearchIndex 2, the first quote is at 0,
        /// the search resumes at 2 and finds the closing quote at 11, so the 10 characters Sales
        /// Team are returned.
        /// </summary>
        private string SubstringByPattern(string originalString, string pattern, int startSearchIndex) {
            int patternstart = originalString.IndexOf(pattern);
            if ((patternstart < 0)) {
                return string.Empty;
            }
            int patternEnd = originalString.IndexOf(pattern, Math.Max(startSearchIndex, (patternstart + pattern.Length)));
            if ((patternEnd < 0)) {
                return string.Empty;
            }
            return originalString.Substring((patternstart + pattern.Length), (patternEnd - (patternstart + pattern.Length)));
        }
        private string SubstringByPattern(string originalString, string firstPattern, string secondPattern, int startSearchIndex) {
            int patternstart = originalString.IndexOf(firstPattern);
            if ((patternstart < 0)) {
                return string.Empty;
            }
            int patternEnd = originalString.IndexOf(secondPattern, Math.Max(startSearchIndex, (patternstart + firstPattern.Length)));
            if ((patternEnd < 0)) {
                return string.Empty;
            }
            return originalString.Substring((patternstart + firstPattern.Length), (patternEnd - (patternstart + firstPattern.Length)));
        }
        
        protected void gridView_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e) {
            if ((e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)) {
                System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
                // Cell 1 gets an image whose URL comes from the row's Image field.
                image.ImageUrl = ((string)(System.Web.UI.DataBinder.Eval(e.Row.DataItem, "Image")));
                e.Row.Cells[1].Controls.Add(image);
                string senderText = ((string)(System.Web.UI.DataBinder.Eval(e.Row.DataItem, "Sender")));
                // The sender cell is rewritten only when it holds a quoted display name longer
                // than 40 characters; shorter names and unquoted senders keep the bound text.
                if ((string.IsNullOrEmpty(senderText) != true)) {
                    string pattern = "\"";
                    string closingTag = "&lt;";
                    string openTag = "&gt;";
                    if (senderText.Contains(pattern)) {
                        string senderName = SubstringByPattern(senderText, pattern, 2);
                        if ((senderName.Length > 40)) {
                            e.Row.Cells[2].ToolTip = senderText;
                            // 38 characters plus ".." keep the shortened name at 40, and the full
                            // sender text stays in the tooltip.
                            senderName = (senderName.Substring(0, 38) + "..");
                            // Takes the part between &lt; and &gt;, so it matches only when the
                            // brackets arrive in that encoded form; otherwise the address part is
                            // empty.
                            string senderAdress = SubstringByPattern(senderText, closingTag, openTag, 0);
                            e.Row.Cells[2].Text = System.Web.HttpUtility.HtmlEncode((senderName + (" " + senderAdress)));
                        }
                    }
                }

                string subject = ((string)(System.Web.UI.DataBinder.Eval(e.Row.DataItem, "Subject")));
                // Null or empty subjects show as "-". Subjects over 40 characters are cut to 38
                // plus "..", with the full subject in the tooltip, and the cell text is
                // HTML-encoded in every case.
                if ((string.IsNullOrEmpty(subject) != true)) {
                    if ((subject.Length > 40)) {
                        e.Row.Cells[4].ToolTip = subject;
                        subject = (subject.Substring(0, 38) + "..");
                    }
                    else {
                        if ((subject.Length == 0)) {
                            subject = "-";
                            e.Row.Cells[4].ToolTip = subject;
                        }
                    }
                }
                else {
                    subject = "-";
                }
                e.Row.Cells[4].Text = System.Web.HttpUtility.HtmlEncode(subject);
                // Cell 6 keeps its bound time text on the left and gets a trace link on the right
                // whose query carries the filter period and the row's MessID. _filterParams is
                // filled because ods_Selecting ran before the rows were bound.
                string timeText = e.Row.Cells[6].Text;
                System.Text.StringBuilder linkUrlBuilder = new System.Text.StringBuilder();
                linkUrlBuilder.Append("<table  width=\'100%\' style=\'border:none\' cellpadding=\"0\" cellspacing=\"0\"><tr style=\'border:none\'><td align=\'left\' style=\'border:none\'>");
                linkUrlBuilder.Append(timeText);
                linkUrlBuilder.Append("</td>");
                linkUrlBuilder.Append("<td align=\'right\' style=\'border:none\'><a href=\'SMTPTrace.aspx?StartDate=");
                linkUrlBuilder.Append(_filterParams.DateStart);
                linkUrlBuilder.Append("&EndDate=");
                linkUrlBuilder.Append(_filterParams.DateEnd);
                linkUrlBuilder.Append("&MessId=");
                linkUrlBuilder.Append(((string)(System.Web.UI.DataBinder.Eval(e.Row.DataItem, "MessID"))));
                linkUrlBuilder.Append("\'><img src=\'../Images/info.gif\' style=\'border:none\' alt=\'Trace\'/></a></td></tr></table>");
                e.Row.Cells[6].Text = linkUrlBuilder.ToString();
                // The builder is emptied so that each status link below starts from a clean
                // string.
                linkUrlBuilder.Remove(0, linkUrlBuilder.Length);
                // Cell 8 gets a link only when its text equals one of three localized status
                // captions. Both block captions lead to SMTPFilter.aspx; the virus caption leads
                // to antivirus.aspx, which uses the parameter names RepDate, RepDateEnd and
                // MessID. Any other status stays plain text.
                if ((e.Row.Cells[8].Text == Resources.tiportal.Rep_Letters_BlockReason)) {
                    System.Web.UI.WebControls.HyperLink href = new System.Web.UI.WebControls.HyperLink();
                    href.Text = Resources.tiportal.Rep_Letters_BlockReason;
                    linkUrlBuilder.Append("SMTPFilter.aspx?StartDate=");
                    linkUrlBuilder.Append(_filterParams.DateStart);
                    linkUrlBuilder.Append("&EndDate=");
                    linkUrlBuilder.Append(_filterParams.DateEnd);
                    linkUrlBuilder.Append("&MessId=");
                    linkUrlBuilder.Append(((string)(System.Web.UI.DataBinder.Eval(e.Row.DataItem, "MessID"))));
                    href.NavigateUrl = linkUrlBuilder.ToString();
                    linkUrlBuilder.Remove(0, linkUrlBuilder.Length);
                    e.Row.Cells[8].Controls.Add(href);
                }
                else {
                    if ((e.Row.Cells[8].Text == Resources.tiportal.Rep_Letters_PartialBlock)) {
                        System.Web.UI.WebControls.HyperLink hrefb = new System.Web.UI.WebControls.HyperLink();
                        hrefb.Text = Resources.tiportal.Rep_Letters_PartialBlock;
                        linkUrlBuilder.Append("SMTPFilter.aspx?StartDate=");
                        linkUrlBuilder.Append(_filterParams.DateStart);
                        linkUrlBuilder.Append("&EndDate=");
                        linkUrlBuilder.Append(_filterParams.DateEnd);
                        linkUrlBuilder.Append("&MessId=");
                        linkUrlBuilder.Append(((string)(System.Web.UI.DataBinder.Eval(e.Row.DataItem, "MessID"))));
                        hrefb.NavigateUrl = linkUrlBuilder.ToString();
                        linkUrlBuilder.Remove(0, linkUrlBuilder.Length);
                        e.Row.Cells[8].Controls.Add(hrefb);
                    }
                    else {
                        if ((e.Row.Cells[8].Text == Resources.tiportal.Rep_Letters_VirusInfo)) {
                            System.Web.UI.WebControls.HyperLink hrefc = new System.Web.UI.WebControls.HyperLink();
                            hrefc.Text = Resources.tiportal.Rep_Letters_VirusInfo;
                            linkUrlBuilder.Append("antivirus.aspx?RepDate=");
                            linkUrlBuilder.Append(_filterParams.DateStart);
                            linkUrlBuilder.Append("&RepDateEnd=");
                            linkUrlBuilder.Append(_filterParams.DateEnd);
                            linkUrlBuilder.Append("&MessID=");
                            linkUrlBuilder.Append(((string)(System.Web.UI.DataBinder.Eval(e.Row.DataItem, "MessID"))));
                            hrefc.NavigateUrl = linkUrlBuilder.ToString();
                            linkUrlBuilder.Remove(0, linkUrlBuilder.Length);
                            e.Row.Cells[8].Controls.Add(hrefc);
                        }
                    }
                }
            }
        }
        
        protected void gridView_PageIndexChanging(object sender, System.Web.UI.WebControls.GridViewPageEventArgs e) {
        }
        
        /// <summary>
        /// Fetches every page at once: rows start at 0, and the count is RowsPerPage times
        /// PageCount, so 50 per page and 4 pages give 200. It uses its own SMTPMain with the
        /// ExcelExport requester rather than the grid's instance.
        /// </summary>
        protected void ExcelExport_ButtonExportAllClick(object sender, System.EventArgs e) {
            PrepareParameters();
            GalleTia.Portal.BLL.SMTP.SMTPMain smtpList = new GalleTia.Portal.BLL.SMTP.SMTPMain(_smtpParams, GalleTia.Portal.Common.DataRequester.ExcelExport);
            int RowsPerPage = (MainProfile.RowsPerPage * gridView.PageCount);
            System.Collections.Generic.List<GalleTia.Portal.BLL.SMTP.SMTPMessage> messages = ((System.Collections.Generic.List<GalleTia.Portal.BLL.SMTP.SMTPMessage>)(smtpList.GetData(_smtpParams.SortParams.SortExpression, 0, RowsPerPage)));
            // When no data is available only the flag is set, and the other export properties keep
            // their earlier values.
            if (smtpList.IsDataAvailable) {
                ExcelExport1.IsDataAvailable = true;
                ExcelExport1.Data = GalleTia.Portal.BLL.SMTP.SMTPMessagesFormatter.GetForExcel(messages);
                ExcelExport1.RequestingPage = this;
                ExcelExport1.FormName = GalleTia.Portal.Common.FormName.AdminSmtpMessages;
                ExcelExport1.ReportCaption = smtpList.Caption.ToString();
                ExcelExport1.Headers = _headers;
            }
            else {
                ExcelExport1.IsDataAvailable = false;
            }
        }
        
        protected void ExcelExport_ButtonExportCurrentClick(object sender, System.EventArgs e) {
            PrepareParameters();
            GalleTia.Portal.BLL.SMTP.SMTPMain smtpList = new GalleTia.Portal.BLL.SMTP.SMTPMain(_smtpParams, GalleTia.Portal.Common.DataRequester.ExcelExport);
            // Current page only: the start row is RowsPerPage times PageIndex, so page index 2 at
            // 50 rows starts at row 100 and reads 50 rows.
            int rowIndex = (MainProfile.RowsPerPage * gridView.PageIndex);
                        System.Collections.Generic.List<GalleTia.Portal.BLL.SMTP.SMTPMessage> messages = ((System.Collections.Generic.List<GalleTia.Portal.BLL.SMTP.SMTPMessage>)(smtpList.GetData(_smtpParams.SortParams.SortExpression, rowIndex, MainProfile.RowsPerPage)));
            if (smtpList.IsDataAvailable) {
                ExcelExport1.IsDataAvailable = true;
                ExcelExport1.Data = GalleTia.Portal.BLL.SMTP.SMTPMessagesFormatter.GetForExcel(messages);
                ExcelExport1.RequestingPage = this;
                ExcelExport1.FormName = GalleTia.Portal.Common.FormName.AdminSmtpMessages;
                ExcelExport1.ReportCaption = smtpList.Caption.ToString();
                ExcelExport1.Headers = _headers;
            }
            else {
                ExcelExport1.IsDataAvailable = false;
            }
        }
        
        protected void Print_ButtonPrintAllClick(object sender, System.EventArgs e) {
            PrepareParameters();
            // For printing, the row window goes into AdditionalParams rather than into a GetData
            // call: it starts at 0 and covers the rows of all pages.
            _smtpParams.AdditionalParams.StartRowIndex = 0;
            _smtpParams.AdditionalParams.MaximumRows = (MainProfile.RowsPerPage * gridView.PageCount);
            //удаление старых объектов в памяти
            if ((TIAspNet.Session.Current["ParametersForPrint"] != null)) {
                TIAspNet.Session.Current.SessRemoveObject("ParametersForPrint");
            }
            //добавление в память нового объекта:
            TIAspNet.Session.Current["ParametersForPrint"] = _smtpParams;
            // Print1 receives only the form name here; the parameters travel through the session
            // key ParametersForPrint, which is replaced on every click.
            Print1.FormName = GalleTia.Portal.Common.FormName.AdminSmtpMessages;
        }
        
        protected void Print_ButtonPrintCurrentClick(object sender, System.EventArgs e) {
            PrepareParameters();
            // Window of the page on screen: page index 3 at 25 rows gives StartRowIndex 75 and
            // MaximumRows 25.
            _smtpParams.AdditionalParams.StartRowIndex = (gridView.PageIndex * MainProfile.RowsPerPage);
            _smtpParams.AdditionalParams.MaximumRows = MainProfile.RowsPerPage;
            //удаление старых объектов в памяти
            if ((TIAspNet.Session.Current["ParametersForPrint"] != null)) {
                TIAspNet.Session.Current.SessRemoveObject("ParametersForPrint");
            }
            //добавление в память нового объекта:
            TIAspNet.Session.Current["ParametersForPrint"] = _smtpParams;
            Print1.FormName = GalleTia.Portal.Common.FormName.AdminSmtpMessages;
        }
        
        /// <summary>
        /// Clears every text filter and sets both dropdowns to index 0, which PrepareParameters
        /// maps to all letters sorted by Time descending, before calling the base reset.
        /// </summary>
        protected override void btnReset_Click(object sender, System.EventArgs e) {
            txtSender.Text = string.Empty;
            txtReceiver.Text = string.Empty;
            IP.Text = string.Empty;
            txtSubject.Text = string.Empty;
            txtByteSizeFrom.Text = string.Empty;
            txtByteSizeTo.Text = String.Empty;
            ddlLettersType.SelectedIndex = 0;
            ddlLettersSortType.SelectedIndex = 0;
            base.btnReset_Click(sender, e);
        }
        protected void ServerValidateSizeTextBoxes(object sender, System.Web.UI.WebControls.ServerValidateEventArgs args) {
            // Valid when both size boxes are empty or both are filled; a single filled box fails.
            if ((((txtByteSizeFrom.Text == String.Empty) 
                        && (txtByteSizeTo.Text != String.Empty)) 
                        || ((txtByteSizeFrom.Text != String.Empty) 
                        && (txtByteSizeTo.Text == String.Empty)))) {
                args.IsValid = false;
            }
            else {
                args.IsValid = true;
            }
        }
        protected void ServerValidateSizeTextBoxesRange(object sender, System.Web.UI.WebControls.ServerValidateEventArgs args) {
            long sizeFrom;
            long sizeTo;
            // Valid only when both texts parse as long and From is strictly smaller: 100 and 200
            // pass, 200 and 200 fail, and text that does not parse fails.
            if ((long.TryParse(txtByteSizeFrom.Text, out sizeFrom) && long.TryParse(txtByteSizeTo.Text, out sizeTo) && (sizeFrom < sizeTo))) {
                args.IsValid = true;
            }
            else {
                args.IsValid = false;
            }
        }
        protected override void DoProfileComponent() {
            // A temporary TextBox takes the IP control's ID and text so it can be passed to
            // ProfileComponent like the other controls. On a first request, its text after that
            // call is copied back into IP.
            System.Web.UI.WebControls.TextBox lbl = new System.Web.UI.WebControls.TextBox();
            ProfileComponent(ddlLettersType, ddlLettersType.SelectedIndex);
            ProfileComponent(ddlLettersSortType, ddlLettersSortType.SelectedIndex);
            ProfileComponent(txtByteSizeFrom, txtByteSizeFrom.Text);
            ProfileComponent(txtByteSizeTo, txtByteSizeTo.Text);
            //Checked from IPAddress control 
            lbl.Text = IP.Text;
            lbl.ID = IP.ID;
            ProfileComponent(lbl, lbl.Text);
            if ((IsPostBack == false)) {
                IP.Text = lbl.Text;
            }
            ProfileComponent(txtReceiver, txtReceiver.Text);
            ProfileComponent(txtSender, txtSender.Text);
            ProfileComponent(txtSubject, txtSubject.Text);
        }
        
        /// <summary>
        /// Only saves the profile; the grid itself is bound in ShowRep.
        /// </summary>
        protected override void DoShowRep() {
            SaveProfile();
        }
        
        /// <summary>
        /// Hides the base Profile with a typed view of Context.Profile; the cast throws if the
        /// context holds a profile of another type.
        /// </summary>
        protected new System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(Context.Profile));
            }
        }
        
        /// <summary>
        /// Typed access to the application instance as ASP.global_asax; the cast throws if the
        /// instance is of another type.
        /// </summary>
        protected new ASP.global_asax ApplicationInstance {
            get {
                return ((ASP.global_asax)(Context.ApplicationInstance));
            }
        }
    }
}

#pragma warning restore 1591
