<%@ Page Language="C#" Inherits="Print_UserTrafficPrint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Traffic</title>
    <link href="~/Styles.css" rel="stylesheet" type="text/css" runat="server" />
</head>
<body>
    <asp:XmlDataSource ID="XmlDataSource1" runat="server" EnableCaching="false" />
    <asp:GridView ID="GridView1" runat="server" DataSourceID="XmlDataSource1" AutoGenerateColumns="false"
        ShowFooter="true" CssClass="gridStyle" OnRowDataBound="GridView1_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Interval" />
            <asp:BoundField DataField="RxBytes" ItemStyle-HorizontalAlign="Right" />
            <asp:BoundField DataField="TxBytes" ItemStyle-HorizontalAlign="Right" />
            <asp:BoundField DataField="CacheBytes" ItemStyle-HorizontalAlign="Right" />
            <asp:BoundField DataField="RxMailBytes" ItemStyle-HorizontalAlign="Right" />
            <asp:BoundField DataField="TxMailBytes" ItemStyle-HorizontalAlign="Right" />
            <asp:BoundField DataField="BillTraffic" ItemStyle-HorizontalAlign="Right" />
        </Columns>
    </asp:GridView>
</body>
</html>
