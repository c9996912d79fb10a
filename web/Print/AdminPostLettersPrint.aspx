<%@ Page Language="C#" Inherits="Print_AdminPostLettersPrint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Traffic Inspector</title>
    <link href="~/Styles.css" rel="stylesheet" type="text/css" runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <asp:XmlDataSource ID="XmlDataSource1" runat="server" XPath="/*/Row" EnableCaching="false" />
        <asp:GridView ID="GridView1" runat="server" DataSourceID="XmlDataSource1" AutoGenerateColumns="false"
            CssClass="gridStyle" Width="100%" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:BoundField DataField="Time" />
                <asp:BoundField DataField="Size" />
                <asp:BoundField DataField="MailFrom" />
                <asp:BoundField DataField="RcptTo" />
                <asp:BoundField DataField="Subject" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
