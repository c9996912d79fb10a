/*
 * Renders a print view of antivirus records using parameters the session holds under
 * "ParametersForPrint". Page_Load asks a business object for the rows those parameters select. It
 * hides the data block when nothing is available; otherwise it binds the grid with a caption.
 * RowDataBound then shortens the virus name and source cells.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TIAspNet;

using GalleTia.Portal.Common;
using GalleTia.Portal.BLL.Antivirus;
using GalleTia.Portal.BLL;
using GalleTia.Portal.Common.Parameters;
using BasePages;


namespace GalleTia.Portal.UI.Print
{
    public partial class AntiVirus : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AntivirusParams Params = (AntivirusParams)TIAspNet.Session.Current["ParametersForPrint"];
            BusinessObject listObj = new BusinessObject(Params);
            // Uses the saved sort expression, start row and row count, so the printout matches the
            // page those parameters describe.
            ListData data = (ListData)listObj.GetData(Params.SortExpression, Params.StartRowIndex, 
                Params.MaximumRows);
            divData.Visible = listObj.IsDataAvailable;
            if (listObj.IsDataAvailable)
            {
                string captionTemplate = "<tr><td colspan='9' class='gridCaption' " +
                                        "style='font-weight:bold;font-size:10pt;'>{0}</td></tr>";

                gv.DataSource = data;
                gv.Caption = string.Format(
                       captionTemplate, BasePage.GetGridCaption(listObj.Caption));
                // The page-level DataBind also binds gv, which raises GridView_RowDataBound for
                // each row. It runs only when data is available.
                DataBind();
            }
        }

        protected void GridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Cells 6 and 8 hold VirName and Source, each passed to SetShrinkText with 40.
                TIPortal.PageUI.SetShrinkText(e.Row.Cells[6], (string)DataBinder.Eval(e.Row.DataItem, "VirName"), 40);
                TIPortal.PageUI.SetShrinkText(e.Row.Cells[8], (string)DataBinder.Eval(e.Row.DataItem, "Source"), 40);
            }
        }
    }
}
