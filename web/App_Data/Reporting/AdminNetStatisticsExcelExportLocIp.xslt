<?xml version="1.0" encoding="utf-8"?>
<!-- Network statistics of the administrator with the local IP (cbLocIP) as an Excel 2003 XML workbook.
     Input: the Row elements of the report (AdminNetStatisticsDataFormatter has already written the peer IP,
     the protocol and ports into PeerPort, the units into Rx/Tx, the tariff into Tariff and the period into Time2),
     the ServiceInformation and the Headers the page sends (Header1..Header12 of the extended report). -->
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
      <Worksheet ss:Name="Net statistics">
        <Table>
          <Column ss:Width="90"/>
          <Column ss:Width="160"/>
          <Column ss:Width="110"/>
          <Column ss:Width="80"/>
          <Column ss:Width="80"/>
          <Column ss:Width="100"/>
          <Column ss:Width="120"/>
          <Column ss:Width="90"/>
          <Column ss:Width="150"/>
          <Row>
            <Cell ss:StyleID="Title"><Data ss:Type="String"><xsl:value-of select="/*/ServiceInformation/ReportTitle"/></Data></Cell>
          </Row>
          <Row>
            <Cell><Data ss:Type="String"><xsl:value-of select="/*/ServiceInformation/CreationDate"/></Data></Cell>
          </Row>
          <Row>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="1"/><xsl:with-param name="text" select="'IP'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="2"/><xsl:with-param name="text" select="'Host'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="3"/><xsl:with-param name="text" select="'Protocol'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="4"/><xsl:with-param name="text" select="'Received'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="5"/><xsl:with-param name="text" select="'Sent'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="6"/><xsl:with-param name="text" select="'Tariff'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="7"/><xsl:with-param name="text" select="'Object'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="8"/><xsl:with-param name="text" select="'Local IP'"/></xsl:call-template>
            <xsl:call-template name="Header"><xsl:with-param name="n" select="9"/><xsl:with-param name="text" select="'Period'"/></xsl:call-template>
          </Row>
          <xsl:for-each select="/*/Row">
            <Row>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@PeerIP"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Host"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@PeerPort"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Rx"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Tx"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Tariff"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@ObjectName"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@LocIP"/></xsl:call-template>
              <xsl:call-template name="Cell"><xsl:with-param name="value" select="@Time2"/></xsl:call-template>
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
