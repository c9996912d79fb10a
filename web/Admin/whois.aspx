<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_whois" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" Visible="false" />
    <div id="divCntx" runat="server">
        <table>
            <tr>
                <td>IP address or host name:</td>
                <td><asp:TextBox ID="ipAddress" runat="server" /></td>
                <td>Source:</td>
                <td>
                    <asp:DropDownList ID="sourceList" runat="server">
                        <asp:ListItem>RIPE</asp:ListItem>
                        <asp:ListItem>ARIN</asp:ListItem>
                        <asp:ListItem>APNIC</asp:ListItem>
                    </asp:DropDownList>
                </td>
                <td>
                    <asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="Query_Click" />
                    <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="Reset_Click" />
                </td>
            </tr>
        </table>
        <div id="divBack" runat="server" visible="false"><a href="javascript:history.back()">Back</a></div>
        <asp:Panel ID="pnlErrorArea" runat="server" Visible="false" />
        <div id="divData" runat="server" visible="false">
            <table id="tableData" runat="server" class="report_c" border="1"></table>
        </div>
    </div>
</asp:Content>
