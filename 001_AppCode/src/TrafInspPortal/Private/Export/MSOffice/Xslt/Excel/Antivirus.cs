/*
 * Builds the antivirus sheet's parts of the Excel stylesheet that BaseRules.Get wraps: two styles,
 * then a worksheet with one column per field, the caption rows, a header row, and a template that
 * turns each Data element into a row of string cells. The worksheet text closes the Workbook and
 * root template that Get opened, so its closing tags must match Get.
 */
#region

using System;

#endregion

namespace GalleTia.Portal.Export.MSOffice.Xslt.Excel
{
    /// <summary>
    /// Excel sheet of the antivirus log: the rows of BLL.Antivirus.ListData.ToXml()
    /// </summary>
    public class Antivirus : BaseRules
    {
        protected override string GetStyles()
        {
            var sbStyles = @"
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

            return sbStyles;
        }

        protected override string GetTemplates()
        {
            //Columns
            string[] arrHeader = new string[] {
                global::Resources.tiportal.Rep_TimeTitle,
                global::Resources.tiportal.AdminAddCash_ClientTitle,
                global::Resources.tiportal.Rep_EngineText,
                global::Resources.tiportal.Rep_ServiceText,
                global::Resources.tiportal.Form_RepTypeTitle,
                global::Resources.tiportal.Form_ViewText,
                global::Resources.tiportal.AdminMonitor_HeaderName,
                global::Resources.tiportal.Rep_ActionText,
                global::Resources.tiportal.Rep_SrcText
            };
            // Attribute names read from each Data element, paired by position with arrHeader; both
            // arrays must keep the same length and order, or headers label the wrong columns.
            string[] arrColumn = new string[] {
                "Time",
                "Client",
                "Engine",
                "Service",
                "VirType",
                "VirSubType",
                "VirName",
                "Action",
                "Source"
            };

            //Templates
            /* ATTENTION: Look heredoc carefully */
            string sbTemplates = @"
          <Worksheet ss:Name=""" + global::Resources.tiportal.PageText + @""">
            <Table ss:ExpandedColumnCount=""" + arrColumn.Length + @""" " + @" x:FullColumns=""1"" x:FullRows=""1"">";

            // Nine fields give nine Column elements, each centered by style s21 and 81 wide.
            for (int i = 0; i < arrColumn.Length; i++)
            {
                sbTemplates += @"
              <Column ss:StyleID=""s21"" ss:Width=""81""/>
              ";
            }

            // AddCaption writes two caption rows and an empty row, so the header lands in the
            // fourth row.
            sbTemplates += AddCaption() + @"
              <Row ss:Height=""13.5"">";

            foreach (string sColumn in arrHeader)
            {
                // Resource texts go into XML, so characters such as < or & are escaped.
                sbTemplates += @"
                  <Cell ss:StyleID=""s38"">
                    <Data ss:Type=""String"">" + System.Security.SecurityElement.Escape(sColumn) + @"</Data>
                  </Cell>";
            }

            // apply-templates sends each child of Root to a template: Data rows below, Caption to
            // the empty template in Get.
            sbTemplates += @"
              </Row>
              <xsl:apply-templates/>
            </Table>
          </Worksheet>
        </Workbook>
      </xsl:template>

      <xsl:template match=""Data"">
        <Row>";

            foreach (string sColumn in arrColumn)
            {
                // Every cell is typed String, Time included; a missing attribute gives an empty
                // cell.
                sbTemplates += @"<Cell>
            <Data ss:Type=""String"">
              <xsl:value-of select=""@" + sColumn + @""" />
            </Data>
          </Cell>";
            }

            sbTemplates += @"</Row>
      </xsl:template>";

            return sbTemplates;
        }
    }
}
