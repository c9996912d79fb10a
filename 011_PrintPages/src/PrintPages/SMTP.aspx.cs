/*
 * Renders a print view of SMTP messages using SMTPParams stored in the session under
 * "ParametersForPrint". Page_Load requests the selected page of messages from SMTPMain in print
 * mode. When data is available, it shows the panel, binds the grid to the formatted list and fills
 * both caption labels. Otherwise the panel is hidden, and neither the grid nor the labels are set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TIAspNet;

using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.BLL.SMTP;
using System.Net.Mail;
using GalleTia.Portal.Common;
using GalleTia.Portal.BLL;


namespace GalleTia.Portal.UI.Print
{
    public partial class SMTP : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            SMTPParams parameters = (SMTPParams)TIAspNet.Session.Current["ParametersForPrint"];
            SMTPMain businessObject = new SMTPMain(parameters, Common.DataRequester.Print);
            // The sort expression comes from SortParams, and the start row and row count come from
            // AdditionalParams, so the printout covers the page the saved parameters describe.
            List<SMTPMessage> data = (List<SMTPMessage>)businessObject.GetData
                (parameters.SortParams.SortExpression, parameters.AdditionalParams.StartRowIndex, parameters.AdditionalParams.MaximumRows);
            
            if (businessObject.IsDataAvailable)
            {
                dataPanel.Visible = true;
                // The messages go through SMTPMessagesFormatter.GetForPrint before binding. The
                // caption labels are filled only in this branch.
                gridView.DataSource = SMTPMessagesFormatter.GetForPrint(data);
                gridView.DataBind();
                lblCaptionFirstPart.Text = businessObject.Caption.FirstPart;
                lblCaptionSecondPart.Text = businessObject.Caption.SecondPart;
            }
            else
            {
                dataPanel.Visible = false;
            }
        }
    }
}
