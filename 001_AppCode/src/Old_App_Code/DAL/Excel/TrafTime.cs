/*
 * Produces the text pieces of an XSLT stylesheet that renders a traffic-by-time report as an Excel
 * XML spreadsheet. GetStyles returns the named cell styles, and GetTemplates returns the worksheet
 * table plus the templates for Record and Data elements. The per-metric columns appear only where
 * the matching _fields flag is set. The header block and the data block test the same flags in the
 * same order, which keeps every header over its values.
 */
using System;
using System.Web;

using GalleTia.Portal.Common;
/// <summary>
/// Summary description for TrafTime
/// </summary>
/// 
namespace GalleTia.Portal.Export.MSOffice.Xslt.Excel
{
    public class TrafTime : BaseRules
    {

        /// <summary>
        /// Column flags read by index: 0 Rx, 1 Tx, 2 Cache, 3 Mail, 4 Accrued. At least five
        /// elements are required, because indices 0 to 4 are read directly.
        /// </summary>
        private bool[] _fields;
        /// <summary>
        /// Picks the first header: Hour grouping shows the time title, and any other grouping shows
        /// the date title.
        /// </summary>
        private GalleTia.Portal.Common.Traffic.GroupingType _groupingType;

        public TrafTime(bool[] fields, GalleTia.Portal.Common.Traffic.GroupingType groupingType)
        {
            _fields = fields;
            _groupingType = groupingType;
        }
        #region BaseRules implementation
        /// <summary>
        /// Style IDs used by GetTemplates: s21 is the bold bordered record-name cell, s22 the
        /// right-aligned column default, s23 the top-bordered closing row, s32 the bordered data
        /// cells and s38 the bold fully bordered header cells.
        /// </summary>
        protected override string GetStyles()
        {
            string t = "\r\n" + @"        <Style ss:ID=""s21"">
          <Alignment ss:Horizontal=""Left"" ss:Vertical=""Bottom""/>
          <Borders>
            <Border ss:Position=""Top"" ss:LineStyle=""Continuous"" ss:Weight=""1""/>
            <Border ss:Position=""Left"" ss:LineStyle=""Continuous"" ss:Weight=""1""/>
            <Border ss:Position=""Right"" ss:LineStyle=""Continuous"" ss:Weight=""1""/>
          </Borders>
          <Font ss:Bold=""1""/>
        </Style>
        <Style ss:ID=""s22"">
          <Alignment ss:Horizontal=""Right"" ss:Vertical=""Bottom""/>
        </Style>
        <Style ss:ID=""s23"">
          <Borders>
            <Border ss:Position=""Top"" ss:LineStyle=""Continuous"" ss:Weight=""1""/>
          </Borders>
        </Style>
        <Style ss:ID=""s32"">
          <Alignment ss:Horizontal=""Right"" ss:Vertical=""Bottom""/>
          <Borders>
            <Border ss:Position=""Left"" ss:LineStyle=""Continuous"" ss:Weight=""1""/>
            <Border ss:Position=""Right"" ss:LineStyle=""Continuous"" ss:Weight=""1""/>
          </Borders>
          <NumberFormat/>
        </Style>
        <Style ss:ID=""s38"">
          <Alignment ss:Horizontal=""Right"" ss:Vertical=""Bottom""/>
          <Borders>
            <Border ss:Position=""Bottom"" ss:LineStyle=""Continuous"" ss:Weight=""1""/>
            <Border ss:Position=""Left"" ss:LineStyle=""Continuous"" ss:Weight=""1""/>
            <Border ss:Position=""Right"" ss:LineStyle=""Continuous"" ss:Weight=""1""/>
            <Border ss:Position=""Top"" ss:LineStyle=""Continuous"" ss:Weight=""1""/>
          </Borders>
          <Font x:CharSet=""204"" x:Family=""Swiss"" ss:Bold=""1""/> <!--ss:Italic=""1""-->
        </Style>";
            return t;
        }

        protected override string GetTemplates()
        {
            // MergeAcross counts the extra cells to the right of the first one. The title
            // therefore spans the period column plus one cell per chosen metric: three flags set
            // give MergeAcross 3, covering four cells. Every true element is counted, including
            // any past index 4.
            int mergeAcross = 0;
            foreach (bool field in _fields)
                if (field)
                    mergeAcross++;
            // The worksheet is named from the PageText resource, and ExpandedColumnCount stays 8
            // whatever columns are chosen. The text closes Workbook and an xsl:template that it
            // never opens, so it is valid only when inserted after stylesheet text that opens
            // them.
            string t = "\r\n" + @"          <Worksheet ss:Name=""" + Resources.tiportal.PageText + @""">
            <Table ss:ExpandedColumnCount=""8""  x:FullColumns=""1"" x:FullRows=""1"">

              <Column ss:StyleID=""s22"" ss:Width=""80""/>
              <Column ss:StyleID=""s22"" ss:AutoFitWidth=""0"" ss:Width=""80""/>
              <Column ss:StyleID=""s22"" ss:AutoFitWidth=""0"" ss:Width=""80""/>
              <Column ss:StyleID=""s22"" ss:AutoFitWidth=""0"" ss:Width=""80""/>
              <Column ss:StyleID=""s22"" ss:AutoFitWidth=""0"" ss:Width=""80""/>
              <Column ss:StyleID=""s22"" ss:AutoFitWidth=""0"" ss:Width=""80""/>
              <Column ss:AutoFitWidth=""0"" ss:Width=""80""/>" +

              AddCaption()
              +
              @"
              <xsl:apply-templates/>
              <Row ss:StyleID=""s23"">
              </Row>
            </Table>
          </Worksheet>
        </Workbook>
      </xsl:template>

      <xsl:template match=""Record"">
        <Row ss:AutoFitHeight=""0"" ss:Height=""15.75"">
          <Cell ss:MergeAcross=""" + mergeAcross
              + @""" ss:StyleID=""s21"">
              <Data ss:Type=""String"">
                <xsl:value-of select=""@Name"" />
              </Data>
          </Cell>
        </Row>
        <Row ss:Height=""13.5"">
          <Cell ss:StyleID=""s38"">
            <Data ss:Type=""String"">" + 
                (_groupingType == GalleTia.Portal.Common.Traffic.GroupingType.Hour ? Resources.tiportal.Rep_TimeTitle : Resources.tiportal.Rep_DateTitle)
            + "</Data>\r\n          </Cell>";

            #region Optional columns
            // Header cells, added under the same flags and in the same order as the data cells
            // below; a column added or removed here must also change there.
            if( _fields[0] )
                t += "\r\n"+@"          <Cell ss:StyleID=""s38"">
            <Data ss:Type=""String"">"+ GalleTia.Portal.Common.Traffic.TrafTimeCommon.ColumnLabels[0] +@"</Data>
          </Cell>";
            if (_fields[1])
                t += "\r\n" + @"          <Cell ss:StyleID=""s38"">
            <Data ss:Type=""String"">" + GalleTia.Portal.Common.Traffic.TrafTimeCommon.ColumnLabels[1] + @"</Data>
          </Cell>";
            if (_fields[2])
                t += "\r\n" + @"          <Cell ss:StyleID=""s38"">
            <Data ss:Type=""String"">" + GalleTia.Portal.Common.Traffic.TrafTimeCommon.ColumnLabels[2] + @"</Data>
          </Cell>";
            if (_fields[3])
                t += "\r\n" + @"          <Cell ss:StyleID=""s38"">
            <Data ss:Type=""String"">" + GalleTia.Portal.Common.Traffic.TrafTimeCommon.ColumnLabels[3] + @"</Data>
          </Cell>";
            if (_fields[4])
                t += "\r\n" + @"          <Cell ss:StyleID=""s38"">
            <Data ss:Type=""String"">" + GalleTia.Portal.Common.Traffic.TrafTimeCommon.ColumnLabels[4] + @"</Data>
          </Cell>";
            #endregion //Optional columns

            // Closes the header row, then lets the Record's child Data elements produce one row
            // each.
            t += 
@"
        </Row>
        <xsl:apply-templates/>
      </xsl:template>
      
      <xsl:template match=""Data"">
      <Row>
        <Cell ss:StyleID=""s32"">
          <Data ss:Type=""String"">
            <xsl:value-of select=""@Period"" />
          </Data>
        </Cell>";

            #region Optional data columns
            // Each Data row starts with @Period and adds the chosen metric attributes as string
            // cells.
            if( _fields[0] )
                t +=
        "\r\n"+@"        <Cell ss:StyleID=""s32"">
          <Data ss:Type=""String"">
            <xsl:value-of select=""@Rx"" />
          </Data>
        </Cell>";
            if( _fields[1] )
                t +=
        "\r\n"+@"        <Cell ss:StyleID=""s32"">
          <Data ss:Type=""String"">
            <xsl:value-of select=""@Tx"" />
          </Data>
        </Cell>";
            if( _fields[2] )
                t +=
        "\r\n"+@"        <Cell ss:StyleID=""s32"">
          <Data ss:Type=""String"">
            <xsl:value-of select=""@Cache"" />
          </Data>
        </Cell>";
            if( _fields[3] )
                t +=
        "\r\n"+@"        <Cell ss:StyleID=""s32"">
          <Data ss:Type=""String"">
            <xsl:value-of select=""@Mail"" />
          </Data>
        </Cell>";
            if( _fields[4] )
                t +=
        "\r\n"+@"        <Cell ss:StyleID=""s32"">
          <Data ss:Type=""String"">
            <xsl:value-of select=""@Accrued"" />
          </Data>
        </Cell>";
            #endregion //Optional data columns
            t += "\r\n"+@"      </Row>
      </xsl:template>
      ";
            return t;
        }

        #endregion //BaseRules
    }
}
