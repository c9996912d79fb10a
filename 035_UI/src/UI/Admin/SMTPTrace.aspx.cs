/*
 * An admin page that traces letters over a period and message id taken from the query string. It
 * follows the same flow as the blocked-letters page. The first load builds parameters sorted by
 * Time, and a message id triggers ShowRep. ShowRep binds the grid from the trace business object
 * with the WebForm requester, then shows either the data or an informational or error message. Row
 * binding shortens the receive, send and rule texts.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TIPortal;
using GalleTia.Portal.Infrastructure;
using GalleTia.Portal.Common;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.BLL.SMTP;

namespace GalleTia.Portal.UI.Admin
{
    public partial class SMTPTrace : BasePages.BasePage
    {
        /// <summary>
        /// Built only on the first load, so it stays null on postbacks.
        /// </summary>
        private SMTPTraceFilterParams _traceParams;
        private GalleTia.Portal.BLL.SMTP.SMTPTrace _business;

        protected override void OnLoad(EventArgs e)
        {
            Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminTraceLetters);
            if (!TI.IsAdmin2())
                return;
            if (Page.IsPostBack)
                return;
           
            _traceParams = new SMTPTraceFilterParams();
            // Both dates must be present and parseable, or DateTime.Parse throws.
            _traceParams.StartDate = DateTime.Parse(Request.QueryString["StartDate"]);
            _traceParams.EndDate = DateTime.Parse(Request.QueryString["EndDate"]);
            _traceParams.MessID = Request.QueryString["MessId"];

            AdditionalParams _additionalParams = new AdditionalParams();
            _additionalParams.ReportName = Resources.tiportal.MasterMenu_AdminTraceLetters;

            SortParams _sortParams = new SortParams();
            _sortParams.SortExpression = "Time";

            _traceParams.AdditionalParams = _additionalParams;
            _traceParams.SortParams = _sortParams;

            base.OnLoad(e);

            // Without a message id the grid stays unbound.
            if (!string.IsNullOrEmpty(_traceParams.MessID))
            {
                ShowRep();
            }
        }

        private void ShowRep()
        {
            gridView.PageSize = this.MainProfile.RowsPerPage;

            _business = new GalleTia.Portal.BLL.SMTP.SMTPTrace(_traceParams, DataRequester.WebForm);

            gridView.DataSource = _business.GetData(_traceParams.SortParams.SortExpression);
            gridView.DataBind();

            // The first Information or Error message shows the error panel and stops the loop. A
            // message of any other type, including MessageType.Exception, calls ShowData. For
            // example, with messages of another type and then Error, ShowData runs first and the
            // error panel then replaces the data.
            if (_business.Messages.Count > 0)
            {
                foreach (Message msg in _business.Messages)
                {
                    if ((msg.Type == MessageType.Information) || (msg.Type == MessageType.Error))
                    {
                        dataPanel.Visible = false;
                        errorPanel.Visible = true;
                        lblErrorMessage.Text = msg.Text;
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
        /// Requires _business to be set, since the caption comes from it.
        /// </summary>
        private void ShowData()
        {
            errorPanel.Visible = false;
            lblCaptionFirstPart.Text = _business.Caption.FirstPart;
            lblCaptionSecondPart.Text = _business.Caption.SecondPart;
            dataPanel.Visible = true;
        }

        /// <summary>
        /// Null or empty texts become empty strings. Texts over 40 characters are cut to 38 plus
        /// "..", with the full text kept as a tooltip on cells 2, 3 and 6.
        /// </summary>
        protected void gridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string recv = (string)DataBinder.Eval(e.Row.DataItem, "SMTPRecv");
                if (!string.IsNullOrEmpty(recv))
                {
                    if (recv.Length > 40)
                    {
                        e.Row.Cells[2].ToolTip = recv;
                        recv = recv.Substring(0, 38) + "..";
                    }
                }
                else
                {
                    recv = string.Empty;
                }
                e.Row.Cells[2].Text = Server.HtmlEncode(recv);

                string send = (string)DataBinder.Eval(e.Row.DataItem, "SMTPSend");
                if (!string.IsNullOrEmpty(send))
                {
                    if (send.Length > 40)
                    {
                        e.Row.Cells[3].ToolTip = send;
                        send = send.Substring(0, 38) + "..";
                    }
                }
                else
                {
                    send = string.Empty;
                }
                e.Row.Cells[3].Text = Server.HtmlEncode(send);

                string rule = (string)DataBinder.Eval(e.Row.DataItem, "Rule");
                if (!string.IsNullOrEmpty(rule))
                {
                    if (rule.Length > 40)
                    {
                        e.Row.Cells[6].ToolTip = rule;
                        rule = rule.Substring(0, 38) + "..";
                    }
                }
                else
                {
                    rule = string.Empty;
                }
                e.Row.Cells[6].Text = Server.HtmlEncode(rule);
            }
        }

    }
}
