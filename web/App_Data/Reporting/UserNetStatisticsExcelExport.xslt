<?xml version="1.0" encoding="utf-8"?>
<!-- The user's network statistics (User/NetStat.aspx): rows of UserNetStatisticsDataFormatter -> SpreadsheetML -->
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
            <Worksheet ss:Name="Network statistics">
                <Table>
                    <Row><Cell ss:StyleID="title"><Data ss:Type="String"><xsl:value-of select="/*/ServiceInformation/ReportTitle"/></Data></Cell></Row>
                    <Row><Cell><Data ss:Type="String"><xsl:value-of select="/*/ServiceInformation/CreationDate"/></Data></Cell></Row>
                    <Row/>
                    <Row>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header1"/><xsl:with-param name="default" select="'IP address'"/></xsl:call-template>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header2"/><xsl:with-param name="default" select="'Host'"/></xsl:call-template>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header3"/><xsl:with-param name="default" select="'Protocol'"/></xsl:call-template>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header4"/><xsl:with-param name="default" select="'Received, KB'"/></xsl:call-template>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header5"/><xsl:with-param name="default" select="'Sent, KB'"/></xsl:call-template>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header6"/><xsl:with-param name="default" select="'Tariff'"/></xsl:call-template>
                        <xsl:call-template name="header"><xsl:with-param name="text" select="/*/Headers/Header7"/><xsl:with-param name="default" select="'Period'"/></xsl:call-template>
                    </Row>
                    <xsl:for-each select="/*/Row">
                        <Row>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@PeerIP"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@Host"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@PeerPort"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@Rx"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@Tx"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@Tariff"/></xsl:call-template>
                            <xsl:call-template name="cell"><xsl:with-param name="value" select="@Time2"/></xsl:call-template>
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
