<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_sendmsg" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <asp:Panel ID="pnlErrorArea" runat="server" Visible="false" />
    <div id="divCntx" runat="server">
        <asp:Panel ID="pnlParamHeader" runat="server" CssClass="lgrtit"><asp:Label ID="lblParam" runat="server" /></asp:Panel>
        <asp:Panel ID="pnlParam" runat="server">
            <table>
                <tr><td class="lgray1"><asp:Label ID="lblUserGroup" runat="server" /></td>
                    <td class="lgray2l"><asp:DropDownList ID="ddlUserGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUserGroup_SelectedIndexChanged" /></td></tr>
                <tr><td class="lgray1"><asp:Label ID="lblUser" runat="server" /></td>
                    <td class="lgray2l"><asp:DropDownList ID="ddlUser" runat="server" /></td></tr>
            </table>
        </asp:Panel>
        <asp:Label ID="lblCharEntered" runat="server" /><br />
        <textarea id="txaMsg" runat="server" rows="6" cols="60"></textarea><br />
        <asp:Label ID="lblCharRemained" runat="server" /> <input id="MsgLen" runat="server" type="text" size="4" /><br />
        <asp:Button ID="btnSend" runat="server" OnClick="btnSend_Click" />
        <asp:Label ID="lblInfo" runat="server" Visible="false" />
    </div>
</asp:Content>
