#region

using System;

#endregion

namespace GalleTia.Portal.Export.MSOffice.Xslt.Excel
{
    /// <summary>
    /// XSLT that turns the XML of a report (&lt;Root&gt;&lt;Caption&gt;&lt;FirstPart/&gt;&lt;SecondPart/&gt;&lt;/Caption&gt;
    /// and the rows&lt;/Root&gt;) into an Excel workbook (SpreadsheetML).
    /// A subclass gives its styles and its templates: the worksheet, which closes the workbook
    /// and the root template (&lt;/Workbook&gt;&lt;/xsl:template&gt;), then the templates of the rows.
    /// </summary>
    public abstract class BaseRules
    {
        private const string CaptionStyleID = "sCaption";
        private const string SubCaptionStyleID = "sSubCaption";

        /// <summary>
        /// The &lt;Style&gt; elements of the subclass
        /// </summary>
        protected abstract string GetStyles();

        /// <summary>
        /// The worksheet of the subclass, which ends the root template, and its other templates
        /// </summary>
        protected abstract string GetTemplates();

        /// <summary>
        /// The whole stylesheet
        /// </summary>
        public string Get()
        {
            return @"<?xml version=""1.0"" encoding=""utf-8""?>
<xsl:stylesheet version=""1.0""
    xmlns:xsl=""http://www.w3.org/1999/XSL/Transform""
    xmlns=""urn:schemas-microsoft-com:office:spreadsheet""
    xmlns:o=""urn:schemas-microsoft-com:office:office""
    xmlns:x=""urn:schemas-microsoft-com:office:excel""
    xmlns:ss=""urn:schemas-microsoft-com:office:spreadsheet""
    xmlns:html=""http://www.w3.org/TR/REC-html40"">
  <xsl:output method=""xml"" encoding=""utf-8"" indent=""yes"" omit-xml-declaration=""yes""/>

  <xsl:template match=""/"">
    <xsl:processing-instruction name=""mso-application"">progid=""Excel.Sheet""</xsl:processing-instruction>
    <Workbook>
      <Styles>
        <Style ss:ID=""Default"" ss:Name=""Normal"">
          <Alignment ss:Vertical=""Bottom""/>
          <Borders/>
          <Font x:CharSet=""204""/>
          <Interior/>
          <NumberFormat/>
          <Protection/>
        </Style>
        <Style ss:ID=""" + CaptionStyleID + @""">
          <Alignment ss:Horizontal=""Left"" ss:Vertical=""Bottom""/>
          <Font x:CharSet=""204"" ss:Bold=""1"" ss:Size=""12""/>
        </Style>
        <Style ss:ID=""" + SubCaptionStyleID + @""">
          <Alignment ss:Horizontal=""Left"" ss:Vertical=""Bottom""/>
          <Font x:CharSet=""204"" ss:Italic=""1""/>
        </Style>" +
          GetStyles() + @"
      </Styles>" +
          GetTemplates() + @"

  <!-- The caption is written by AddCaption, not where it stands in the data -->
  <xsl:template match=""Caption""/>
</xsl:stylesheet>
";
        }

        /// <summary>
        /// The rows of the caption of the report (its first and second parts) and an empty row
        /// </summary>
        protected string AddCaption()
        {
            return @"
              <Row>
                <Cell ss:StyleID=""" + CaptionStyleID + @""">
                  <Data ss:Type=""String""><xsl:value-of select=""/*/Caption/FirstPart""/></Data>
                </Cell>
              </Row>
              <Row>
                <Cell ss:StyleID=""" + SubCaptionStyleID + @""">
                  <Data ss:Type=""String""><xsl:value-of select=""/*/Caption/SecondPart""/></Data>
                </Cell>
              </Row>
              <Row/>";
        }
    }
}
