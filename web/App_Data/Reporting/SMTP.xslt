<?xml version="1.0" encoding="utf-8"?>
<!-- Excel export of the report "SMTP letters": the Row elements of SMTPMessagesFormatter (ExcelBuilder: Root with
     optional Headers/HeaderN and ServiceInformation) as an XML Spreadsheet 2003 workbook. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns="urn:schemas-microsoft-com:office:spreadsheet"
    xmlns:ss="urn:schemas-microsoft-com:office:spreadsheet"
    xmlns:o="urn:schemas-microsoft-com:office:office"
    xmlns:x="urn:schemas-microsoft-com:office:excel">
  <xsl:output method="xml" indent="yes" omit-xml-declaration="yes"/>

  <xsl:template match="/">
    <xsl:processing-instruction name="mso-application">progid="Excel.Sheet"</xsl:processing-instruction>
    <Workbook>
      <Styles>
        <Style ss:ID="Default" ss:Name="Normal"><Font ss:FontName="Arial" ss:Size="10"/></Style>
        <Style ss:ID="Title"><Font ss:FontName="Arial" ss:Size="12" ss:Bold="1"/></Style>
        <Style ss:ID="Header"><Font ss:FontName="Arial" ss:Size="10" ss:Bold="1"/><Interior ss:Color="#C0C0C0" ss:Pattern="Solid"/></Style>
      </Styles>
      <Worksheet ss:Name="Letters">
        <Table>
          <Row><Cell ss:StyleID="Title"><Data ss:Type="String"><xsl:value-of select="/*/ServiceInformation/ReportTitle"/></Data></Cell></Row>
          <Row><Cell><Data ss:Type="String"><xsl:value-of select="/*/ServiceInformation/CreationDate"/></Data></Cell></Row>
          <Row/>
          <Row>
              <Cell ss:StyleID="Header"><Data ss:Type="String"><xsl:call-template name="header"><xsl:with-param name="index" select="1"/><xsl:with-param name="text">Sender</xsl:with-param></xsl:call-template></Data></Cell>
              <Cell ss:StyleID="Header"><Data ss:Type="String"><xsl:call-template name="header"><xsl:with-param name="index" select="2"/><xsl:with-param name="text">Recipient</xsl:with-param></xsl:call-template></Data></Cell>
              <Cell ss:StyleID="Header"><Data ss:Type="String"><xsl:call-template name="header"><xsl:with-param name="index" select="3"/><xsl:with-param name="text">Subject</xsl:with-param></xsl:call-template></Data></Cell>
              <Cell ss:StyleID="Header"><Data ss:Type="String"><xsl:call-template name="header"><xsl:with-param name="index" select="4"/><xsl:with-param name="text">Size</xsl:with-param></xsl:call-template></Data></Cell>
              <Cell ss:StyleID="Header"><Data ss:Type="String"><xsl:call-template name="header"><xsl:with-param name="index" select="5"/><xsl:with-param name="text">IP</xsl:with-param></xsl:call-template></Data></Cell>
              <Cell ss:StyleID="Header"><Data ss:Type="String"><xsl:call-template name="header"><xsl:with-param name="index" select="6"/><xsl:with-param name="text">Time</xsl:with-param></xsl:call-template></Data></Cell>
              <Cell ss:StyleID="Header"><Data ss:Type="String"><xsl:call-template name="header"><xsl:with-param name="index" select="7"/><xsl:with-param name="text">Status</xsl:with-param></xsl:call-template></Data></Cell>
          </Row>
          <xsl:for-each select="/*/Row">
            <Row>
                <xsl:call-template name="cell"><xsl:with-param name="value" select="@Sender"/><xsl:with-param name="number" select="false()"/></xsl:call-template>
                <xsl:call-template name="cell"><xsl:with-param name="value" select="@Recipient"/><xsl:with-param name="number" select="false()"/></xsl:call-template>
                <xsl:call-template name="cell"><xsl:with-param name="value" select="@Subject"/><xsl:with-param name="number" select="false()"/></xsl:call-template>
                <xsl:call-template name="cell"><xsl:with-param name="value" select="@Size"/><xsl:with-param name="number" select="true()"/></xsl:call-template>
                <xsl:call-template name="cell"><xsl:with-param name="value" select="@ClientIP"/><xsl:with-param name="number" select="false()"/></xsl:call-template>
                <xsl:call-template name="cell"><xsl:with-param name="value" select="@Time"/><xsl:with-param name="number" select="false()"/></xsl:call-template>
                <xsl:call-template name="cell"><xsl:with-param name="value" select="@Status"/><xsl:with-param name="number" select="false()"/></xsl:call-template>
            </Row>
          </xsl:for-each>
        </Table>
      </Worksheet>
    </Workbook>
  </xsl:template>

  <!-- the column header the page passed (Headers/HeaderN), or the default text -->
  <xsl:template name="header">
    <xsl:param name="index"/>
    <xsl:param name="text"/>
    <xsl:variable name="given" select="/*/Headers/*[position() = $index]"/>
    <xsl:choose>
      <xsl:when test="string($given) != ''"><xsl:value-of select="$given"/></xsl:when>
      <xsl:otherwise><xsl:value-of select="$text"/></xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <!-- a cell: a number when the column is numeric and the value is one, text otherwise -->
  <xsl:template name="cell">
    <xsl:param name="value"/>
    <xsl:param name="number"/>
    <Cell>
      <xsl:choose>
        <xsl:when test="$number and string($value) != '' and string(number($value)) != 'NaN'">
          <Data ss:Type="Number"><xsl:value-of select="$value"/></Data>
        </xsl:when>
        <xsl:otherwise>
          <Data ss:Type="String"><xsl:value-of select="$value"/></Data>
        </xsl:otherwise>
      </xsl:choose>
    </Cell>
  </xsl:template>
</xsl:stylesheet>
