<%@ Page Language="C#" Inherits="Print_UserNetStatisticsPrint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Network statistics</title>
    <link href="~/Styles.css" rel="stylesheet" type="text/css" runat="server" />
</head>
<body>
    <asp:XmlDataSource ID="XmlDataSource1" runat="server" EnableCaching="false" />
    <asp:GridView ID="GridView1" runat="server" DataSourceID="XmlDataSource1" AutoGenerateColumns="false"
        CssClass="gridStyle" OnRowDataBound="GridView1_RowDataBound">
        <Columns>
            <asp:TemplateField />
            <asp:TemplateField />
            <asp:TemplateField />
            <asp:BoundField DataField="IPProto" />
            <asp:TemplateField ItemStyle-HorizontalAlign="Right" />
            <asp:TemplateField ItemStyle-HorizontalAlign="Right" />
            <asp:TemplateField />
            <asp:TemplateField />
        </Columns>
    </asp:GridView>
</body>
</html>
