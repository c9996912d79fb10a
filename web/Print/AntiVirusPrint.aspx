<%@ Page Language="C#" Inherits="GalleTia.Portal.UI.Print.AntiVirus" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Traffic Inspector</title>
    <link href="~/Styles.css" rel="stylesheet" type="text/css" runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <div id="divData" runat="server">
            <asp:GridView ID="gv" runat="server" AutoGenerateColumns="false" CssClass="gridStyle" Width="100%"
                OnRowDataBound="GridView_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="Time" HeaderText="Time" />
                    <asp:BoundField DataField="Client" HeaderText="Client" />
                    <asp:BoundField DataField="Engine" HeaderText="Engine" />
                    <asp:BoundField DataField="Service" HeaderText="Service" />
                    <asp:BoundField DataField="VirType" HeaderText="Type" />
                    <asp:BoundField DataField="VirSubType" HeaderText="Kind" />
                    <asp:BoundField DataField="VirName" HeaderText="Name" />
                    <asp:BoundField DataField="Action" HeaderText="Action" />
                    <asp:BoundField DataField="Source" HeaderText="Source" />
                </Columns>
            </asp:GridView>
        </div>
    </form>
</body>
</html>
