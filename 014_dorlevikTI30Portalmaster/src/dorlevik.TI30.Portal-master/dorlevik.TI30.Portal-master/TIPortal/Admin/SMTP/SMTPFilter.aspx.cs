/*
 * Shows the filtering details of one SMTP message, opened from the report's block-reason links
 * with StartDate, EndDate and MessId in the query string. On the first request, and only when
 * TIPortal.TI.IsAdmin2 returns true, OnLoad turns those values into SMTPTraceFilterParams sorted
 * by Time and runs the base load. It then calls ShowRep only when an ID is present. ShowRep binds
 * the grid directly from an SMTPFilter business object and picks the data or error panel from its
 * messages, and row binding shortens long subjects.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


using GalleTia.Portal.Common;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.Infrastructure;
using GalleTia.Portal.BLL.Abonent;
using GalleTia.Portal.BLL.SMTP;
using GalleTia.Portal.UI.Controls;

namespace GalleTia.Portal.UI.Admin
{
    /// <summary>
    /// Класс для отображения формы содержания фильтра
    /// </summary>
    public partial class SMTPFilter : global::BasePages.BasePage
    {
        #region Данные

        /// <summary>
        /// Built in OnLoad on the first request only; postbacks return early and never rebuild it.
        /// </summary>
        private SMTPTraceFilterParams _filterParams;
        private GalleTia.Portal.BLL.SMTP.SMTPFilter _business;

        #endregion



        protected override void OnLoad(EventArgs e)
        {
            Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminBlockLetters);
            // Non-admins and postbacks return before base.OnLoad, so they run neither the base
            // load logic nor the report.
            if (!TIPortal.TI.IsAdmin2()) return;
            if (Page.IsPostBack == true) return;

            //фильтры отчета
            _filterParams = new SMTPTraceFilterParams();

            // DateTime.Parse throws for a missing or unparseable StartDate or EndDate value.
            _filterParams.StartDate = DateTime.Parse(Request.QueryString["StartDate"]);
            _filterParams.EndDate = DateTime.Parse(Request.QueryString["EndDate"]);
            _filterParams.MessID = Request.QueryString["MessId"];

            AdditionalParams additionalParams = new AdditionalParams();
            additionalParams.ReportName = Resources.tiportal.MasterMenu_AdminBlockLetters;

            //Начальные параметры сортировки
            SortParams sortParams = new SortParams();
            sortParams.SortExpression = "Time";

            _filterParams.AdditionalParams = additionalParams;
            _filterParams.SortParams = sortParams;

            // The base load runs after the parameters are ready and before the report is shown.
            base.OnLoad(e);
            
            // Without a MessId no report is built.
            if (!string.IsNullOrEmpty(_filterParams.MessID))
            {
                ShowRep();
            }            
        }




        /// <summary>
        /// Выполняет последовательность действий при формировании отчета
        /// </summary>
        private void ShowRep()
        {
            //подкачка настроек из профиля
            gridView.PageSize = MainProfile.RowsPerPage;

            _business = new GalleTia.Portal.BLL.SMTP.SMTPFilter(_filterParams, DataRequester.WebForm);
            // Data is bound straight through DataSource with the Time sort expression, unlike the
            // ObjectDataSource binding of the main report.
            gridView.DataSource = _business.GetData(_filterParams.SortParams.SortExpression);
            gridView.DataBind();

            // As in the main report, an Information or Error message leaves the error panel shown;
            // otherwise the data panel shows the caption.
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



        /// <summary>
        /// Отображает данные успешного запроса
        /// </summary>
        private void ShowData()
        {
            //Работа с элементами Web-формы, отображающими заголовок запроса
            errorPanel.Visible = false;

            lblCaptionFirstPart.Text = _business.Caption.FirstPart;
            lblCaptionSecondPart.Text = _business.Caption.SecondPart;

            dataPanel.Visible = true;
        }



        protected void gridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string subject = (string)DataBinder.Eval(e.Row.DataItem, "Subject");

                if (!String.IsNullOrEmpty(subject))
                {
                    // Subjects longer than 40 characters become 38 characters plus two dots, with
                    // the full text as tooltip. A null or empty subject becomes a dash, and every
                    // result is HTML-encoded into column 5.
                    if (subject.Length > 40)
                    {
                        e.Row.Cells[5].ToolTip = subject;
                        subject = subject.Substring(0, 38) + "..";
                    }
                    else if (subject.Length == 0)
                    {
                        subject = "-";
                        e.Row.Cells[5].ToolTip = subject;
                    }
                }
                else 
                {
                    subject = "-";
                }
                
                e.Row.Cells[5].Text = HttpUtility.HtmlEncode(subject);
            }
        }
    }
}
