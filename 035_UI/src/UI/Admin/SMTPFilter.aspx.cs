/*
 * An admin page that lists blocked letters for a period and message id taken from the query
 * string. On the first load OnLoad builds the filter parameters, sorted by Time. Only when MessId
 * is present does ShowRep create the business object, bind the grid directly and pick the error or
 * data panel from the object's messages. Row binding shortens long subjects.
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
    public partial class SMTPFilter : BasePages.BasePage
    {
        /// <summary>
        /// Built only on the first load, so it stays null on postbacks.
        /// </summary>
        private SMTPTraceFilterParams _filterParams;
        private GalleTia.Portal.BLL.SMTP.SMTPFilter _business;

        protected override void OnLoad(EventArgs e)
        {
            Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminBlockLetters);
            // Non-admins return with only the title set, skipping base.OnLoad.
            if (!TI.IsAdmin2())
                return;
            if (Page.IsPostBack)
                return;
            
            _filterParams = new SMTPTraceFilterParams();
            // StartDate and EndDate must both be present and parseable, or DateTime.Parse throws.
            _filterParams.StartDate = DateTime.Parse(Request.QueryString["StartDate"]);
            _filterParams.EndDate = DateTime.Parse(Request.QueryString["EndDate"]);
            _filterParams.MessID = Request.QueryString["MessId"];

            AdditionalParams _additionalParams = new AdditionalParams();
            _additionalParams.ReportName = Resources.tiportal.MasterMenu_AdminBlockLetters;

            SortParams _sortParams = new SortParams();
            _sortParams.SortExpression = "Time";

            _filterParams.AdditionalParams = _additionalParams;
            _filterParams.SortParams = _sortParams;

            base.OnLoad(e);

            // Without a message id nothing is bound, and both panels keep their markup defaults.
            if (!string.IsNullOrEmpty(_filterParams.MessID))
            {
                ShowRep();
            }
        }

        private void ShowRep()
        {
            gridView.PageSize = this.MainProfile.RowsPerPage;

            _business = new GalleTia.Portal.BLL.SMTP.SMTPFilter(_filterParams, DataRequester.Manual);

            gridView.DataSource = _business.GetData(_filterParams.SortParams.SortExpression);
            gridView.DataBind();

            // The loop has no break, so the last message decides the panels. For example, an
            // Exception followed by a message of another type ends with the data panel shown and
            // the error panel hidden, while lblErrorMessage keeps the error text.
            if (_business.Messages.Count > 0)
            {
                foreach (Message msg in _business.Messages)
                {
                    if ((msg.Type == MessageType.Information) || (msg.Type == MessageType.Exception))
                    {
                        dataPanel.Visible = false;
                        errorPanel.Visible = true;
                        lblErrorMessage.Text = msg.Text;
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
        /// A null or empty subject shows "-". One over 40 characters is cut to 38 plus "..", with
        /// the full text as a tooltip.
        /// </summary>
        protected void gridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string subject = (string)DataBinder.Eval(e.Row.DataItem, "Subject");
                if (!string.IsNullOrEmpty(subject))
                {
                    if (subject.Length > 40)
                    {
                        e.Row.Cells[5].ToolTip = subject;
                        subject = subject.Substring(0, 38) + "..";
                    }
                }
                else
                {
                    subject = "-";
                }
                e.Row.Cells[5].Text = Server.HtmlEncode(subject);
            }
        }

    }
}
