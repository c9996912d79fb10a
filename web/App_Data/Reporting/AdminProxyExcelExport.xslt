<?xml version="1.0" encoding="utf-8"?>
<!-- Proxy log of the administrator (FormName.AdminProxyStatistics) as an Excel 2003 XML workbook.
     Input: the Row elements of the log (AdminProxyStatisticsDataFormatter has already written the local time into
     Time, the dotted address into HostIP and the shortened address of the request into Host), the ServiceInformation
     and, when the page sends them, the Headers (Header1..Header23, in the order of the columns). -->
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
          <Alignment ss:Vertical="Top" ss:WrapText="1"/>
        </Style>
        <Style ss:ID="Title">
          <Font ss:Bold="1" ss:Size="12"/>
        </Style>
        <Style ss:ID="Header">
          <Font ss:Bold="1"/>
          <Interior ss:Color="#D9ECF3" ss:Pattern="Solid"/>
        </Style>
      </Styles>
      <Worksheet ss:Name="Proxy">
        <Table>
          <Column ss:Width="100"/>
          <Column ss:Width="110"/>
          <Column ss:Width="60"/>
          <Column ss:Width="50"/>
          <Column ss:Width="70"/>
          <Column ss:Width="70"/>
          <Column ss:Width="70"/>
          <Column ss:Width="220"/>
          <Column ss:Width="90"/>
          <Column ss:Width="60"/>
          <Column ss:Width="90"/>
          <Column ss:Width="70"/>
          <Column ss:Width="90"/>
          <Column ss:Width="70"/>
          <Column ss:Width="70"/>
          <Column ss:Width="120"/>
          <Column ss:Width="90"/>
          <Column ss:Width="70"/>
          <Column ss:Width="120"/>
          <Column ss:Width="60"/>
          <Column ss:Width="60"/>
          <Column ss:Width="70"/>
          <Column ss:Width="70"/>
          <Row>
            <Cell ss:StyleID="Title"><Data ss:Type="String"><xsl:value-of select="/*/ServiceInformation/ReportTitle"/></Data></Cell>
          </Row>
          <Row>
            <Cell><Data ss:Type="String"><xsl:value-of select="/*/ServiceInformation/CreationDate"/></Data></Cell>
          </Row>
          <Row>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="1"/><xsl:with-param name="text" select="'Time'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="2"/><xsl:with-param name="text" select="'Client'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="3"/><xsl:with-param name="text" select="'Method'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="4"/><xsl:with-param name="text" select="'Status'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="5"/><xsl:with-param name="text" select="'Received'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="6"/><xsl:with-param name="text" select="'Sent'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="7"/><xsl:with-param name="text" select="'From cache'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="8"/><xsl:with-param name="text" select="'Request'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="9"/><xsl:with-param name="text" select="'IP'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="10"/><xsl:with-param name="text" select="'Cache status'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="11"/><xsl:with-param name="text" select="'Cache rule'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="12"/><xsl:with-param name="text" select="'Content type'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="13"/><xsl:with-param name="text" select="'ContType'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="14"/><xsl:with-param name="text" select="'CharSet'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="15"/><xsl:with-param name="text" select="'ContEncoding'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="16"/><xsl:with-param name="text" select="'UserAgent'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="17"/><xsl:with-param name="text" select="'Redirect'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="18"/><xsl:with-param name="text" select="'Filter'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="19"/><xsl:with-param name="text" select="'Reffered'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="20"/><xsl:with-param name="text" select="'SpeedLimitRx'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="21"/><xsl:with-param name="text" select="'SpeedLimitTx'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="22"/><xsl:with-param name="text" select="'Route'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="23"/><xsl:with-param name="text" select="'Forward'"/></xsl:call-template>
          </Row>
          <xsl:for-each select="/*/Row">
            <Row>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Time"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@UserName"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Method"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@RespStatus"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Rx"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Tx"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@CacheRead"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Host"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@HostIP"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@CacheStatus"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@CacheRule"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@ContType"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@RespContType"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@RespCharSet"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@RespContentEncoding"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@UserAgent"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Redirect"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Filter"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Reffered"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@SpeedLimitRx"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@SpeedLimitTx"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Route"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Forward"/></xsl:call-template>
            </Row>
          </xsl:for-each>
        </Table>
      </Worksheet>
    </Workbook>
  </xsl:template>

  <!-- A column header: Headers/HeaderN when the page sends it, else the text given -->
  <xsl:template name="Header">
    <xsl:param name="n"/>
    <xsl:param name="text"/>
    <xsl:variable name="header" select="/*/Headers/*[name() = concat('Header', $n)]"/>
    <Cell ss:StyleID="Header">
      <Data ss:Type="String">
        <xsl:choose>
          <xsl:when test="string($header) != ''"><xsl:value-of select="$header"/></xsl:when>
          <xsl:otherwise><xsl:value-of select="$text"/></xsl:otherwise>
        </xsl:choose>
      </Data>
    </Cell>
  </xsl:template>

  <xsl:template name="Cell">
    <xsl:param name="value"/>
    <Cell><Data ss:Type="String"><xsl:value-of select="normalize-space($value)"/></Data></Cell>
  </xsl:template>
</xsl:stylesheet>
