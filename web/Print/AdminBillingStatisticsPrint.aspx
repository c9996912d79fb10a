<%@ Page Language="C#" Inherits="Print_AdminBillingStatisticsPrint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Billing events</title>
    <link href="~/Styles.css" rel="stylesheet" type="text/css" runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <asp:XmlDataSource ID="XmlDataSource1" runat="server" XPath="/*/Row" EnableCaching="false" />
        <asp:GridView ID="GridView1" runat="server" DataSourceID="XmlDataSource1" AutoGenerateColumns="false"
            CssClass="gridStyle" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:TemplateField />
                <asp:TemplateField />
                <asp:TemplateField />
                <asp:BoundField DataField="DisplayName" />
                <asp:TemplateField />
                <asp:TemplateField />
                <asp:TemplateField />
                <asp:TemplateField />
                <asp:TemplateField />
                <asp:BoundField DataField="AdminName" />
                <asp:TemplateField />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
