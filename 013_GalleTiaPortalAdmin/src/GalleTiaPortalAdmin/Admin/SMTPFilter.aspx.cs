/*
 * Shows one admin report page. On the first, non-postback request by a user that TI.IsAdmin2
 * accepts, it reads StartDate, EndDate and MessId from the query string into filter parameters
 * sorted by "Time". Only when MessId is non-empty does ShowRep pass these parameters to the SMTP
 * filter business object, bind its rows to gridView, and then show either the error panel or the
 * data panel with the report caption. As each row binds, the Subject column is shortened and
 * HTML-encoded.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using TIPortal;
using GalleTia.Portal.Common;
using GalleTia.Portal.Common.Parameters;
using System.Data.SqlClient;

namespace GalleTia.Portal.UI.Admin
{
    /// <summary>
    /// Страница с информацией о заблокированных письмах.
    /// </summary>
    public partial class SMTPFilter : BasePages.BasePage
    {
        /// <summary>
        /// Built in OnLoad only on the first admin request, and ShowRep reads it, so ShowRep must
        /// not run before OnLoad has filled it.
        /// </summary>
        private GalleTia.Portal.Common.Parameters.SMTPTraceFilterParams _filterParams;

        private GalleTia.Portal.BLL.SMTP.SMTPFilter _business;

        /// <summary>
        /// The title is set before the admin check, so it appears for every visitor; non-admins and
        /// postbacks return before base.OnLoad runs and before any data is loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminBlockLetters);
            if (!TI.IsAdmin2())
            {
                return;
            }


            if (Page.IsPostBack)
            {
                return;
            }

            _filterParams = new GalleTia.Portal.Common.Parameters.SMTPTraceFilterParams();
            _filterParams.StartDate = Request.QueryString["StartDate"];
            _filterParams.EndDate = Request.QueryString["EndDate"];
            _filterParams.MessID = Request.QueryString["MessId"];
            GalleTia.Portal.Common.Parameters.AdditionalParams ap = new GalleTia.Portal.Common.Parameters.AdditionalParams();
            ap.ReportName = Resources.tiportal.MasterMenu_AdminBlockLetters;

            GalleTia.Portal.Common.Parameters.SortParams sp = new GalleTia.Portal.Common.Parameters.SortParams();
            sp.SortExpression = "Time";

            _filterParams.AdditionalParams = ap;
            _filterParams.SortParams = sp;

            base.OnLoad(e);

            // Without a MessId no query runs and the grid stays unbound.
            if (!String.IsNullOrEmpty(_filterParams.MessID))
            {
                ShowRep();
            }
        }

        private void ShowRep()
        {
            gridView.PageSize = MainProfile.RowsPerPage;

            _business = new GalleTia.Portal.BLL.SMTP.SMTPFilter(_filterParams);

            gridView.DataSource = _business.GetData(_filterParams.SortParams.SortExpression);

            gridView.DataBind();

            GalleTia.Portal.Common.ReportMessages messages = _business.Messages;

            // Each message sets the panels in turn, so the last one decides what stays visible:
            // for [DataNotFound, any other type] the error panel is first shown, then ShowData
            // hides it again.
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
                string subj = (string)DataBinder.Eval(e.Row.DataItem, "Subject");
                if (!String.IsNullOrEmpty(subj))
                {
                    // A subject over 40 characters keeps its first 38 plus "..", with the full
                    // text as the tooltip, so a 50-character subject shows 38 characters and "..".
                    // Subjects of 40 characters or fewer are shown whole.
                    if (subj.Length > 40 && !String.IsNullOrEmpty(subj))
                    {
                        e.Row.Cells[5].ToolTip = subj;
                        subj = subj.Substring(0, 38) + "..";
                    }
                    else if(subj.Length == 0)                   
                    {                      
                        subj = "-";
                        e.Row.Cells[5].ToolTip = subj;
                    }
                 }
                else
                {
                    // A null or empty subject is shown as "-".
                    subj = "-";
                }
                // Encoding is needed because a cell's Text is written out as raw HTML, and index 5
                // depends on the grid's column order.
                e.Row.Cells[5].Text = HttpUtility.HtmlEncode(subj);
            }
        }
    }
}
