<?xml version="1.0" encoding="utf-8"?>
<!-- Content-rating log (FormName.ContentRating) as an Excel workbook (SpreadsheetML).
     Input: <Root><Headers><Header1/>..<Header8/></Headers><ServiceInformation><ReportTitle/><CreationDate/></ServiceInformation>
     <Row Time Host Request Engine UserName ContentName IsBlocked FilterName/>...</Root>;
     the columns follow the headers: time, host, request, engine, client, rating, status, filter. -->
<xsl:stylesheet version="1.0"
    xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns="urn:schemas-microsoft-com:office:spreadsheet"
    xmlns:o="urn:schemas-microsoft-com:office:office"
    xmlns:x="urn:schemas-microsoft-com:office:excel"
    xmlns:ss="urn:schemas-microsoft-com:office:spreadsheet"
    xmlns:html="http://www.w3.org/TR/REC-html40">
  <xsl:output method="xml" encoding="utf-8" indent="yes" omit-xml-declaration="yes"/>

  <xsl:template match="/">
    <xsl:processing-instruction name="mso-application">progid="Excel.Sheet"</xsl:processing-instruction>
    <Workbook>
      <Styles>
        <Style ss:ID="Default" ss:Name="Normal">
          <Alignment ss:Vertical="Bottom"/>
          <Font x:CharSet="204"/>
        </Style>
        <Style ss:ID="sTitle">
          <Font x:CharSet="204" ss:Bold="1" ss:Size="12"/>
        </Style>
        <Style ss:ID="sDate">
          <Font x:CharSet="204" ss:Italic="1"/>
        </Style>
        <Style ss:ID="sHeader">
          <Alignment ss:Horizontal="Center" ss:Vertical="Bottom" ss:WrapText="1"/>
          <Borders>
            <Border ss:Position="Bottom" ss:LineStyle="Continuous" ss:Weight="2"/>
            <Border ss:Position="Left" ss:LineStyle="Continuous" ss:Weight="2"/>
            <Border ss:Position="Right" ss:LineStyle="Continuous" ss:Weight="2"/>
            <Border ss:Position="Top" ss:LineStyle="Continuous" ss:Weight="2"/>
          </Borders>
          <Font x:CharSet="204" ss:Bold="1"/>
        </Style>
      </Styles>
      <Worksheet ss:Name="ContentRating">
        <Table ss:ExpandedColumnCount="8" x:FullColumns="1" x:FullRows="1">
          <Column ss:Width="110"/>
          <Column ss:Width="120"/>
          <Column ss:Width="250"/>
          <Column ss:Width="80"/>
          <Column ss:Width="100"/>
          <Column ss:Width="120"/>
          <Column ss:Width="70"/>
          <Column ss:Width="100"/>
          <Row>
            <Cell ss:StyleID="sTitle"><Data ss:Type="String"><xsl:value-of select="/Root/ServiceInformation/ReportTitle"/></Data></Cell>
          </Row>
          <Row>
            <Cell ss:StyleID="sDate"><Data ss:Type="String"><xsl:value-of select="/Root/ServiceInformation/CreationDate"/></Data></Cell>
          </Row>
          <Row/>
          <Row>
            <xsl:for-each select="/Root/Headers/*">
              <Cell ss:StyleID="sHeader"><Data ss:Type="String"><xsl:value-of select="."/></Data></Cell>
            </xsl:for-each>
          </Row>
          <xsl:apply-templates select="/Root/Row"/>
        </Table>
      </Worksheet>
    </Workbook>
  </xsl:template>

  <xsl:template match="Row">
    <Row>
      <Cell><Data ss:Type="String"><xsl:value-of select="@Time"/></Data></Cell>
      <Cell><Data ss:Type="String"><xsl:value-of select="@Host"/></Data></Cell>
      <Cell><Data ss:Type="String"><xsl:value-of select="@Request"/></Data></Cell>
      <Cell><Data ss:Type="String"><xsl:value-of select="@Engine"/></Data></Cell>
      <Cell><Data ss:Type="String"><xsl:value-of select="@UserName"/></Data></Cell>
      <Cell><Data ss:Type="String"><xsl:value-of select="@ContentName"/></Data></Cell>
      <Cell><Data ss:Type="String"><xsl:value-of select="@IsBlocked"/></Data></Cell>
      <Cell><Data ss:Type="String"><xsl:value-of select="@FilterName"/></Data></Cell>
    </Row>
  </xsl:template>
</xsl:stylesheet>
