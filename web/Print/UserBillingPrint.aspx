<%@ Page Language="C#" Inherits="Print_UserBillingPrint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Billing events</title>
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
            <asp:TemplateField Visible="false" />
            <asp:TemplateField />
            <asp:TemplateField ItemStyle-HorizontalAlign="Right" />
            <asp:TemplateField ItemStyle-HorizontalAlign="Right" />
            <asp:TemplateField ItemStyle-HorizontalAlign="Right" />
            <asp:TemplateField ItemStyle-HorizontalAlign="Right" />
            <asp:TemplateField />
        </Columns>
    </asp:GridView>
</body>
</html>
