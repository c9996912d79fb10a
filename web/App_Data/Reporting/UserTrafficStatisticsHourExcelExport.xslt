<?xml version="1.0" encoding="utf-8"?>
<!-- The user's traffic by hour (User/traff.aspx): rows of UserTrafficStatisticsDataFormatter -> SpreadsheetML -->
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
                <Style ss:ID="Default" ss:Name="Normal"><Font ss:FontName="Arial" ss:Size="10"/></Style>
                <Style ss:ID="title"><Font ss:FontName="Arial" ss:Size="12" ss:Bold="1"/></Style>
                <Style ss:ID="header"><Font ss:FontName="Arial" ss:Size="10" ss:Bold="1"/><Interior ss:Color="#C0C0C0" ss:Pattern="Solid"/></Style>
                <Style ss:ID="total"><Font ss:FontName="Arial" ss:Size="10" ss:Bold="1"/></Style>
            </Styles>
            <Worksheet ss:Name="Traffic">
                <Table>
                    <Row><Cell ss:StyleID="title"><Data ss:Type="String"><xsl:value-of select="/*/ServiceInformation/ReportTitle"/></Data></Cell></Row>
                    <Row><Cell><Data ss:Type="String"><xsl:value-of select="/*/ServiceInformation/CreationDate"/></Data></Cell></Row>
                    <Row/>
                    <Row>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header1"/><xsl:with-param name="default" select="'Hour'"/></xsl:call-template>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header2"/><xsl:with-param name="default" select="'Received, MB'"/></xsl:call-template>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header3"/><xsl:with-param name="default" select="'Sent, MB'"/></xsl:call-template>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header4"/><xsl:with-param name="default" select="'Read from the cache, MB'"/></xsl:call-template>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header5"/><xsl:with-param name="default" select="'SMTP received, MB'"/></xsl:call-template>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header6"/><xsl:with-param name="default" select="'SMTP sent, MB'"/></xsl:call-template>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header7"/><xsl:with-param name="default" select="'Charged traffic, MB'"/></xsl:call-template>
                    </Row>
                    <xsl:for-each select="/*/Row">
                        <Row>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@Interval"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@RxBytes"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@TxBytes"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@CacheBytes"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@RxMailBytes"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@TxMailBytes"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@BillTraffic"/></xsl:call-template>
                        </Row>
                    </xsl:for-each>
                    <xsl:for-each select="/*/Total">
                        <Row>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="'Total'"/><xsl:with-param name="style" select="'total'"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@RxTotal"/><xsl:with-param name="style" select="'total'"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@TxTotal"/><xsl:with-param name="style" select="'total'"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@CacheTotal"/><xsl:with-param name="style" select="'total'"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@RxMailTotal"/><xsl:with-param name="style" select="'total'"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@TxMailTotal"/><xsl:with-param name="style" select="'total'"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@BillTrafficTotal"/><xsl:with-param name="style" select="'total'"/></xsl:call-template>
                        </Row>
                    </xsl:for-each>
                </Table>
            </Worksheet>
        </Workbook>
    </xsl:template>

    <!-- a column title: the page's header when it sent one, else the default -->
    <xsl:template name="header">
        <xsl:param name="text"/>
        <xsl:param name="default"/>
        <Cell ss:StyleID="header">
            <Data ss:Type="String">
                <xsl:choose>
                    <xsl:when test="normalize-space($text) != ''"><xsl:value-of select="normalize-space($text)"/></xsl:when>
                    <xsl:otherwise><xsl:value-of select="$default"/></xsl:otherwise>
                </xsl:choose>
            </Data>
        </Cell>
    </xsl:template>

    <!-- a value: a number when it reads as one (without the spaces that group its digits), else text -->
    <xsl:template name="cell">
        <xsl:param name="value"/>
        <xsl:param name="style"/>
        <xsl:variable name="number" select="translate(normalize-space($value), ' &#160;', '')"/>
        <Cell>
            <xsl:if test="$style != ''"><xsl:attribute name="ss:StyleID"><xsl:value-of select="$style"/></xsl:attribute></xsl:if>
            <xsl:choose>
                <xsl:when test="$number != '' and string(number($number)) != 'NaN'">
                    <Data ss:Type="Number"><xsl:value-of select="number($number)"/></Data>
                </xsl:when>
                <xsl:otherwise>
                    <Data ss:Type="String"><xsl:value-of select="normalize-space($value)"/></Data>
                </xsl:otherwise>
            </xsl:choose>
        </Cell>
    </xsl:template>
</xsl:stylesheet>
