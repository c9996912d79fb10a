<%@ Page Language="C#" Inherits="Print_AdminTrafficPrint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Traffic</title>
    <link href="~/Styles.css" rel="stylesheet" type="text/css" runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <asp:XmlDataSource ID="XmlDataSource1" runat="server" XPath="/*/Row" EnableCaching="false" />
        <asp:GridView ID="GridView1" runat="server" DataSourceID="XmlDataSource1" AutoGenerateColumns="false"
            CssClass="gridStyle" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:BoundField DataField="DisplayName" />
                <asp:BoundField DataField="RxBytes" ItemStyle-HorizontalAlign="Right" />
                <asp:BoundField DataField="TxBytes" ItemStyle-HorizontalAlign="Right" />
                <asp:BoundField DataField="CacheBytes" ItemStyle-HorizontalAlign="Right" />
                <asp:BoundField DataField="RxMailBytes" ItemStyle-HorizontalAlign="Right" />
                <asp:BoundField DataField="TxMailBytes" ItemStyle-HorizontalAlign="Right" />
                <asp:BoundField DataField="BillTraffic" ItemStyle-HorizontalAlign="Right" />
                <asp:BoundField DataField="MoneyTraffic" ItemStyle-HorizontalAlign="Right" />
                <asp:BoundField DataField="MoneyTime" ItemStyle-HorizontalAlign="Right" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
