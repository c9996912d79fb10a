<%@ Page Language="C#" Inherits="UserProxyPrint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Proxy log</title>
    <link href="~/Styles.css" rel="stylesheet" type="text/css" runat="server" />
</head>
<body>
    <asp:XmlDataSource ID="XmlDataSource1" runat="server" EnableCaching="false" />
    <asp:GridView ID="GridView1" runat="server" DataSourceID="XmlDataSource1" AutoGenerateColumns="false"
        CssClass="gridStyle" OnRowDataBound="GridView1_RowDataBound">
        <Columns>
            <asp:TemplateField />
            <asp:TemplateField />
            <asp:BoundField DataField="Method" />
            <asp:BoundField DataField="RespStatus" />
            <asp:BoundField DataField="Rx" ItemStyle-HorizontalAlign="Right" />
            <asp:BoundField DataField="Tx" ItemStyle-HorizontalAlign="Right" />
            <asp:BoundField DataField="CacheRead" ItemStyle-HorizontalAlign="Right" />
            <asp:TemplateField />
        </Columns>
    </asp:GridView>
</body>
</html>
