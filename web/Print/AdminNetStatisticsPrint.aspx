<%@ Page Language="C#" Inherits="Print_AdminNetStatisticsPrint" %>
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
                <asp:TemplateField />
                <asp:BoundField DataField="PeerIP" />
                <asp:BoundField DataField="Host" />
                <asp:BoundField DataField="IPProto" />
                <asp:BoundField DataField="Rx" />
                <asp:BoundField DataField="Tx" />
                <asp:TemplateField />
                <asp:BoundField DataField="ObjectName" />
                <asp:TemplateField Visible="false" />
                <asp:TemplateField />
                <asp:TemplateField Visible="false"><ItemTemplate><%# HttpUtility.HtmlEncode(XPath("@Route") as string) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField Visible="false"><ItemTemplate><%# HttpUtility.HtmlEncode(XPath("@LocMAC") as string) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField Visible="false" />
            </Columns>
        </asp:GridView>
        <asp:XmlDataSource ID="XmlDataSource1" runat="server" XPath="/*/*" EnableCaching="false" />
    </form>
</body>
</html>
