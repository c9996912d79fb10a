/*
 * Builds the style and template text for a SpreadsheetML (Excel XML) export of billing data
 * through XSLT. The export has a user variant and an admin variant, chosen at construction.
 * GetStyles defines two styles: s21 for plainly centered columns and s38 for bold italic bordered
 * header cells. GetTemplates uses those styles to emit a worksheet with one column per field and a
 * header row. It then adds a separate xsl:template that turns each Data element into a spreadsheet
 * row.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using GalleTia.Portal.Common;
using GalleTia.Portal.Common.Parameters;

namespace GalleTia.Portal.Export.MSOffice.Xslt.Excel
{
  public class Billing : BaseRules
  {
    /// <summary>
    /// When true, the user report is built, with user header labels and six data columns. Otherwise
    /// the admin headers and all nine columns are used.
    /// </summary>
    bool _userRep;
    public Billing(bool userRep)
    {
      _userRep = userRep;
    }

    protected override string GetStyles()
    {
      string styles = @"
        <Style ss:ID=""s21"">
          <Alignment ss:Horizontal=""Center"" ss:Vertical=""Bottom""/>
        </Style>
        <Style ss:ID=""s38"">
          <Alignment ss:Horizontal=""Center"" ss:Vertical=""Bottom""/>
          <Borders>
            <Border ss:Position=""Bottom"" ss:LineStyle=""Continuous"" ss:Weight=""2""/>
            <Border ss:Position=""Left"" ss:LineStyle=""Continuous"" ss:Weight=""2""/>
            <Border ss:Position=""Right"" ss:LineStyle=""Continuous"" ss:Weight=""2""/>
            <Border ss:Position=""Top"" ss:LineStyle=""Continuous"" ss:Weight=""2""/>
          </Borders>
          <Font x:CharSet=""204"" x:Family=""Swiss"" ss:Bold=""1"" ss:Italic=""1""/>
        </Style>";

      return styles;
    }

    protected override string GetTemplates()
    {
      string[] headers = _userRep ? TIPortal.BillUI2.UserHeaderLabels : TIPortal.BillUI2.AdminHeaderLabels;

      string[] labels = new string[9] { "Time", "DisplayName", "Events", "Balance", "Cash", "MoneyTraffic", "MoneyTime", "AdminName", "AdminNote" };
      // Takes indexes 0 and 2 to 6 from labels, leaving out DisplayName, AdminName and AdminNote.
      // A user sheet therefore has six columns: Time, Events, Balance, Cash, MoneyTraffic,
      // MoneyTime.
      string[] userLabels = new string[6] { labels[0], labels[2], labels[3], labels[4], labels[5], labels[6] };

      string[] realLabels = _userRep ? userLabels : labels;

      // ExpandedColumnCount is the size of the chosen field set, 6 or 9, which matches the Column
      // elements the loop below adds.
      string templates = @"
          <Worksheet ss:Name=""" + Resources.tiportal.PageText + @""">
            <Table ss:ExpandedColumnCount=""" + realLabels.Length.ToString() + @"""  x:FullColumns=""1"" x:FullRows=""1"">";

      for (int i = 0; i < realLabels.Length; i++)
      {
          templates = templates + @"
              <Column ss:StyleID=""s21"" ss:Width=""81""/>
              "; 
      }
        
        templates = templates + AddCaption() + @"
              <Row ss:Height=""13.5"">";

          foreach (string header in headers)
          {
          templates = templates + @"
                  <Cell ss:StyleID=""s38"">
                    <Data ss:Type=""String"">" + header + @"</Data>
                  </Cell>";
          }

          // This text closes Table, Worksheet, Workbook and an xsl:template without opening them,
          // so it only fits after content that opens those elements. The xsl:apply-templates
          // placed after the header row lets the Data template below add the data rows.
          templates += @"
              </Row>
              <xsl:apply-templates/>
              <!--<Row ss:StyleID=""s23"">
              </Row>-->
            </Table>
          </Worksheet>
        </Workbook>
      </xsl:template>

      <xsl:template match=""Data"">
        <Row>";
          foreach (string label in realLabels)
          {
        // Each cell reads the attribute of the matched Data element that the label names, e.g.
        // @Balance, and always types it as String.
        templates = templates + @"<Cell>
            <Data ss:Type=""String"">
              <xsl:value-of select=""@" + label + @""" />
            </Data>
          </Cell>";
          }

          templates += @"</Row>
      </xsl:template>";

          return templates;
    } 
  }
}
