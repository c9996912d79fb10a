using System;
using System.Resources;
using TIPortal;
using TIDataObjects;
using TrafInsp;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.DAL.Converters;
using GalleTia.Portal.BLL.SMTP;

namespace TIPortal
{
    /// <summary>
    /// Builds table cells for pages that assemble HTML tables in code.
    /// </summary>
    public class HtmlUtil
    {
        /// <summary>
        /// Creates Html cell and fill it with text
        /// </summary>
        public static HtmlTableCell CreateHtmlCell(string cellText)
        {
            // An empty style means no style value is assigned.
            return CreateHtmlCell(cellText, String.Empty);
        }

        /// <summary>
        /// Creates Html cell, fill it with text and set style
        /// </summary>
        public static HtmlTableCell CreateHtmlCell(string cellText, string styleValue)
        {
            HtmlTableCell newCell = new HtmlTableCell();

            // The text is held in a Label that becomes the cell's only child control.
            System.Web.UI.WebControls.Label newLabel = new System.Web.UI.WebControls.Label();
            newLabel.Text = cellText;
            newCell.Controls.Add(newLabel);

            // A null or empty style leaves the cell's Style untouched.
            if (!String.IsNullOrEmpty(styleValue))
            {
                newCell.Style.Value = styleValue;
            }

            return newCell;	
        }
    }
}
