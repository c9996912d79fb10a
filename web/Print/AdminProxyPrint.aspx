<%@ Page Language="C#" Inherits="Print_AdminProxyPrint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Traffic Inspector</title>
    <link href="~/Styles.css" rel="stylesheet" type="text/css" runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="GridView1" runat="server" DataSourceID="XmlDataSource1" AutoGenerateColumns="false"
            CssClass="gridStyle" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:BoundField DataField="Time" />
                <asp:BoundField DataField="UserName" />
                <asp:BoundField DataField="Method" />
                <asp:BoundField DataField="RespStatus" />
                <asp:BoundField DataField="Rx" />
                <asp:BoundField DataField="Tx" />
                <asp:BoundField DataField="CacheRead" />
                <asp:BoundField DataField="RelURI" />
                <asp:BoundField DataField="HostIP" />
                <asp:BoundField DataField="CacheStatus" />
                <asp:TemplateField />
                <asp:BoundField DataField="ContType" />
                <asp:BoundField DataField="RespContType" />
                <asp:BoundField DataField="RespCharSet" />
                <asp:BoundField DataField="RespContentEncoding" />
                <asp:TemplateField />
                <asp:BoundField DataField="Redirect" />
                <asp:BoundField DataField="Filter" />
                <asp:BoundField DataField="Reffered" />
                <asp:BoundField DataField="SpeedLimitRx" />
                <asp:BoundField DataField="SpeedLimitTx" />
                <asp:TemplateField />
                <asp:BoundField DataField="Forward" />
            </Columns>
        </asp:GridView>
        <asp:XmlDataSource ID="XmlDataSource1" runat="server" XPath="/*/*" EnableCaching="false" />
    </form>
</body>
</html>
