/*
 * Shows an admin report of traced letters. On the first, non-postback request by a user that
 * TI.IsAdmin2 accepts, it fills filter parameters from the StartDate, EndDate and MessId query
 * values, with "Time" as the sort key. When MessId is non-empty, ShowRep hands them to the SMTP
 * trace business object, binds its rows to gridView, and then picks the error or data panel from
 * the returned messages. As each row binds, the receiver, sender and rule columns are shortened
 * and HTML-encoded.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;

using TIPortal;

namespace GalleTia.Portal.UI.Admin
{
    /// <summary>
    /// Страница с информацией о письмах, которые инспектор должен был отправить по e-mail.
    /// </summary>
    public partial class SMTPTrace : BasePages.BasePage
    {
        /// <summary>
        /// _traceParams is set only on the first admin load and is read by ShowRep; _business is
        /// created anew on each ShowRep call and supplies both the rows and the messages.
        /// </summary>
        GalleTia.Portal.Common.Parameters.SMTPTraceFilterParams _traceParams;
        GalleTia.Portal.BLL.SMTP.SMTPTrace _business;

        protected override void OnLoad(EventArgs e)
        {
            Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminTraceLetters);
            if (!TI.IsAdmin2())
            {
                return;
            }


            // On postback the method returns before base.OnLoad, so the grid is not rebound here.
            if (Page.IsPostBack)
            {
                return;
            }

            _traceParams = new GalleTia.Portal.Common.Parameters.SMTPTraceFilterParams();
            _traceParams.StartDate = Request.QueryString["StartDate"];
            _traceParams.EndDate = Request.QueryString["EndDate"];
            _traceParams.MessID = Request.QueryString["MessId"];
            GalleTia.Portal.Common.Parameters.AdditionalParams ap = new GalleTia.Portal.Common.Parameters.AdditionalParams();
            ap.ReportName = Resources.tiportal.MasterMenu_AdminTraceLetters;

            GalleTia.Portal.Common.Parameters.SortParams sp = new GalleTia.Portal.Common.Parameters.SortParams();
            sp.SortExpression = "Time";

            _traceParams.AdditionalParams = ap;
            _traceParams.SortParams = sp;

            base.OnLoad(e);

            // No MessId means no query and an unbound grid.
            if (!String.IsNullOrEmpty(_traceParams.MessID))
            {
                ShowRep();
            }
        }

        private void ShowRep()
        {
            gridView.PageSize = MainProfile.RowsPerPage;
            _business = new GalleTia.Portal.BLL.SMTP.SMTPTrace(_traceParams);

            gridView.DataSource = _business.GetData(_traceParams.SortParams.SortExpression);
            gridView.DataBind();

            GalleTia.Portal.Common.ReportMessages messages = _business.Messages;

            // Messages are walked in order and each one sets the panels, so the last message
            // decides what stays visible: after [ErrorConnection, another type] the data panel
            // ends up shown.
            if (messages.MessageList.Count != 0)
            {
                foreach (GalleTia.Portal.Infrastructure.Message mes in messages.MessageList)
                {
                    if (mes.MessageType == GalleTia.Portal.Infrastructure.MessageType.ErrorConnection
                        || mes.MessageType == GalleTia.Portal.Infrastructure.MessageType.DataNotFound)
                    {
                        dataPanel.Visible = false;
                        errorPanel.Visible = true;
                        lblErrorMessage.Text = mes.Text;
                    }
                    else
                    {
                        ShowData(messages);
                    }
                }
            }
            else
            {
                ShowData(messages);
            }
        }

        private void ShowData(GalleTia.Portal.Common.ReportMessages messages)
        {
           
            errorPanel.Visible = false;

            lblCaptionFirstPart.Text = messages.ReportCaptionFirstPart;
            lblCaptionSecondPart.Text = messages.ReportCaptionSecondPart;

            dataPanel.Visible = true;
        }

        protected void gridView_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                // Получатель письма
                string recv = (string)DataBinder.Eval(e.Row.DataItem, "SMTPRecv");
                if (!String.IsNullOrEmpty(recv))
                {
                    // Values over 40 characters keep their first 38 plus "..", with the full value
                    // in the tooltip, so a 45-character address shows 38 characters and "..".
                    if (recv.Length > 40)
                    {
                        e.Row.Cells[2].ToolTip = recv;
                        recv = recv.Substring(0, 38) + "..";
                    }
                }
                else
                {
                    // A null or empty receiver becomes an empty cell; the same rule holds for the
                    // sender and rule below.
                    recv = String.Empty;
                }
                // Cells 2, 3 and 6 depend on the grid's column order, and the text is HTML-encoded
                // because cell Text is written out as raw markup.
                e.Row.Cells[2].Text = HttpUtility.HtmlEncode(recv);

                // Отправитель письма
                string send = (string)DataBinder.Eval(e.Row.DataItem, "SMTPSend");
                if (!String.IsNullOrEmpty(send))
                {
                    if (send.Length > 40)
                    {
                        e.Row.Cells[3].ToolTip = send;
                        send = send.Substring(0, 38) + "..";
                    }
                }
                else
                {
                    send = String.Empty;
                }
                e.Row.Cells[3].Text = HttpUtility.HtmlEncode(send);

                // Правило
                string rule = (string)DataBinder.Eval(e.Row.DataItem, "Rule");
                if (!String.IsNullOrEmpty(rule))
                {
                    if (rule.Length > 40)
                    {
                        e.Row.Cells[6].ToolTip = rule;
                        rule = rule.Substring(0, 38) + "..";
                    }
                }
                else
                {
                    rule = String.Empty;
                }
                e.Row.Cells[6].Text = HttpUtility.HtmlEncode(rule);

            }
        }
    }
}
