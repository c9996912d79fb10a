<%@ Page Language="C#" Inherits="GalleTia.Portal.UI.Print.SMTP" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Traffic Inspector</title>
    <link href="~/Styles.css" rel="stylesheet" type="text/css" runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="dataPanel" runat="server">
            <div class="gridCaption">
                <asp:Label ID="lblCaptionFirstPart" runat="server" CssClass="gridCaptionFirstPart" />
                <asp:Label ID="lblCaptionSecondPart" runat="server" CssClass="gridCaptionSecondPart" />
            </div>
            <asp:GridView ID="gridView" runat="server" AutoGenerateColumns="false" CssClass="gridStyle" Width="100%">
                <Columns>
                    <asp:BoundField DataField="Sender" HeaderText="Sender" />
                    <asp:BoundField DataField="Recipient" HeaderText="Recipient" />
                    <asp:BoundField DataField="Subject" HeaderText="Subject" />
                    <asp:BoundField DataField="Size" HeaderText="Size" />
                    <asp:BoundField DataField="ClientIP" HeaderText="IP" />
                    <asp:BoundField DataField="Time" HeaderText="Time" />
                    <asp:BoundField DataField="Status" HeaderText="Status" />
                </Columns>
            </asp:GridView>
        </asp:Panel>
    </form>
</body>
</html>
