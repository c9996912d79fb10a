/*
 * Builds a printable on-time traffic table from parameters kept in the session under
 * "ParametersForPrint". Page_Load hands them to OnTimeBusiness2 and builds an HtmlTable only when
 * data is reported. For each record the table gets a bold name row spanning all columns, a header
 * row, then one row per period. Selected counters are deserialized and walked in step with the
 * records, so each record's counter type decides which column values are printed.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using TIPortal;

using GalleTia.Portal.BLL.Traffic;
using GalleTia.Portal.Common.Parameters.Traffic;
using GalleTia.Portal.Common.Traffic;

namespace GalleTia.Portal.UI.Print.Traffic
{
  public partial class OnTime : System.Web.UI.Page
  {
    /// <summary>
    /// Load
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
      OnTimeParams parameters = (OnTimeParams)TIAspNet.Session.Current["ParametersForPrint"];
      OnTimeBusiness2 business = new OnTimeBusiness2(parameters);
      GalleTia.Portal.BLL.Traffic.OnTime.ListData list = (GalleTia.Portal.BLL.Traffic.OnTime.ListData)business.GetData();

      // When no data is available the panel stays hidden and nothing below is built.
      dataPanel.Visible = business.IsDataAvailable;


      if (dataPanel.Visible)
      {
        // counterindex walks this list in step with the records, so it needs at least as many
        // counters as records, in the same order.
        ListItemCollection counters_list = parameters.DeSerializeListItemCollection(parameters.SelectedCounters);

        int counterindex = 0;
        int numbofcol = 0;
        HtmlTable table;

        table = new HtmlTable();
        table.Attributes.Add("class", "gridStyle");
        table.CellSpacing = 0;
        table.Border = 1;
        table.Style.Value = "width:100%;border-collapse:collapse;";

        dataPanel.Visible = true;

        // numbofcol counts enabled columns; adding one for the period column gives the name row's
        // span, e.g. three true flags give ColSpan 4.
        foreach (bool col in parameters.Columns)
        {
          if (col)
            numbofcol++;
        }

        foreach (GalleTia.Portal.BLL.Traffic.OnTime.Record record in list)
        {
          HtmlTableRow row;

          row = new HtmlTableRow();

          string typeid = counters_list[counterindex].Attributes["TypeList"];
          // Contains is a substring test, so a type id of "7" or "89" matches while "3" does not.
          bool isrunospeed = "2789".Contains(typeid);

          HtmlTableCell tmpcell = HtmlUtil.CreateHtmlCell(record.Name, "text-align:left;font-weight:bold;");
          tmpcell.ColSpan = numbofcol + 1;
          row.Controls.Add(tmpcell);

          table.Rows.Add(row);

          row = new HtmlTableRow();

          // The period column is labelled as a time when grouping by day time period, otherwise as
          // a date.
          row.Controls.Add(HtmlUtil.CreateHtmlCell(parameters.grouping == GroupingType.DayTimePeriod ? Resources.tiportal.Rep_TimeTitle : Resources.tiportal.Rep_DateTitle, "text-align:right;font-weight:bold;"));

          for (int i = 0; i < parameters.Columns.Length; i++)
          {
            if (parameters.Columns[i])
              row.Controls.Add(HtmlUtil.CreateHtmlCell(TrafTimeCommon.ColumnLabels[i], "text-align:right;font-weight:bold;"));
          }

          table.Rows.Add(row);

          for (int i = 0; i < record.ListData.Count; i++)
          {
            row = new HtmlTableRow();

            row.Controls.Add(HtmlUtil.CreateHtmlCell(record.ListData[i].Period, "text-align:right;"));

            for (int j = 0; j < parameters.Columns.Length; j++)
            {
              if (parameters.Columns[j])
              {
                string result = string.Empty;

                // For matching counters only the first two columns get values; the other enabled
                // columns still get empty cells so each row keeps the header's width.
                if (!isrunospeed || j < 2)
                  result = record.ListData[i].GetValue(j);

                row.Controls.Add(HtmlUtil.CreateHtmlCell(result, "text-align:right;"));
              }
            }
            table.Rows.Add(row);
          }
          counterindex++;
        }

        divTable.Controls.Add(table);

        lblCaptionFirstPart.Text = business.Caption.FirstPart;
        lblCaptionSecondPart.Text = business.Caption.SecondPart;
      }// if (dataPanel.Visible)
    }//Page_Load
  }
}
