<?xml version="1.0" encoding="utf-8"?>
<!-- Traffic per client, group and counter of the administrator (FormName.AdminTrafficStatistics) as an
     Excel 2003 XML workbook. Input (ExcelBuilder): the Row elements of the report, in which
     AdminTrafficStatisticsDataFormatter has already turned the bytes into MB and added the currency to
     the costs, the Headers the page sends (Header1..Header9) and the ServiceInformation. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns="urn:schemas-microsoft-com:office:spreadsheet"
    xmlns:o="urn:schemas-microsoft-com:office:office"
    xmlns:x="urn:schemas-microsoft-com:office:excel"
    xmlns:ss="urn:schemas-microsoft-com:office:spreadsheet">
  <xsl:output method="xml" indent="yes" omit-xml-declaration="yes"/>

  <xsl:template match="/">
    <xsl:processing-instruction name="mso-application">progid="Excel.Sheet"</xsl:processing-instruction>
    <Workbook>
      <Styles>
        <Style ss:ID="Default" ss:Name="Normal">
          <Alignment ss:Vertical="Bottom"/>
        </Style>
        <Style ss:ID="Title">
          <Font ss:Bold="1" ss:Size="12"/>
        </Style>
        <Style ss:ID="Header">
          <Alignment ss:Horizontal="Center" ss:Vertical="Bottom" ss:WrapText="1"/>
          <Font ss:Bold="1"/>
          <Interior ss:Color="#D9ECF3" ss:Pattern="Solid"/>
        </Style>
        <Style ss:ID="Number">
          <Alignment ss:Horizontal="Right"/>
          <NumberFormat ss:Format="0.00"/>
        </Style>
        <Style ss:ID="Right">
          <Alignment ss:Horizontal="Right"/>
        </Style>
      </Styles>
      <Worksheet ss:Name="Traffic">
        <Table>
          <Column ss:Width="160"/>
          <Column ss:Width="80"/>
          <Column ss:Width="80"/>
          <Column ss:Width="80"/>
          <Column ss:Width="80"/>
          <Column ss:Width="80"/>
          <Column ss:Width="80"/>
          <Column ss:Width="90"/>
          <Column ss:Width="90"/>
          <Row>
            <Cell ss:StyleID="Title"><Data ss:Type="String"><xsl:value-of select="/*/ServiceInformation/ReportTitle"/></Data></Cell>
          </Row>
          <Row>
            <Cell><Data ss:Type="String"><xsl:value-of select="/*/ServiceInformation/CreationDate"/></Data></Cell>
          </Row>
          <Row/>
          <Row>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="1"/><xsl:with-param name="text" select="'Account'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="2"/><xsl:with-param name="text" select="'Received, MB'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="3"/><xsl:with-param name="text" select="'Sent, MB'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="4"/><xsl:with-param name="text" select="'Cache, MB'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="5"/><xsl:with-param name="text" select="'SMTP received, MB'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="6"/><xsl:with-param name="text" select="'SMTP sent, MB'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="7"/><xsl:with-param name="text" select="'Accrued, MB'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="8"/><xsl:with-param name="text" select="'Traffic cost'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="9"/><xsl:with-param name="text" select="'Time cost'"/></xsl:call-template>
          </Row>
          <xsl:for-each select="/*/Row">
            <Row>
              <Cell><Data ss:Type="String"><xsl:value-of select="@DisplayName"/></Data></Cell>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@RxBytes"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@TxBytes"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@CacheBytes"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@RxMailBytes"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@TxMailBytes"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@BillTraffic"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@MoneyTraffic"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@MoneyTime"/></xsl:call-template>
            </Row>
          </xsl:for-each>
        </Table>
      </Worksheet>
    </Workbook>
  </xsl:template>

  <!-- the column header the page sent (Headers/HeaderN), or the default text -->
  <xsl:template name="Header">
    <xsl:param name="n"/>
    <xsl:param name="text"/>
    <xsl:variable name="sent" select="/*/Headers/*[local-name() = concat('Header', $n)]"/>
    <Cell ss:StyleID="Header">
      <Data ss:Type="String">
        <xsl:choose>
          <xsl:when test="string($sent) != ''"><xsl:value-of select="$sent"/></xsl:when>
          <xsl:otherwise><xsl:value-of select="$text"/></xsl:otherwise>
        </xsl:choose>
      </Data>
    </Cell>
  </xsl:template>

  <!-- a number as a number cell; a cost with its currency, or an empty value, as text -->
  <xsl:template name="Cell">
    <xsl:param name="value"/>
    <xsl:choose>
      <xsl:when test="string(number($value)) != 'NaN'">
        <Cell ss:StyleID="Number"><Data ss:Type="Number"><xsl:value-of select="number($value)"/></Data></Cell>
      </xsl:when>
      <xsl:otherwise>
        <Cell ss:StyleID="Right"><Data ss:Type="String"><xsl:value-of select="normalize-space($value)"/></Data></Cell>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
