<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <table>
        <tr>
            <td class="lgray1"><asp:HyperLink ID="hlAddCash" runat="server" NavigateUrl="~/Admin/Add_cash.aspx" /></td>
            <td class="lgray2l"><asp:Label ID="lblAddCash" runat="server" /></td>
        </tr>
        <tr>
            <td class="lgray1"><asp:HyperLink ID="hlSendMsg" runat="server" NavigateUrl="~/Admin/sendmsg.aspx" /></td>
            <td class="lgray2l"><asp:Label ID="lblSendMsg" runat="server" /></td>
        </tr>
        <tr>
            <td class="lgray1"><asp:HyperLink ID="hlRep" runat="server" NavigateUrl="~/Admin/reports.aspx" /></td>
            <td class="lgray2l"><asp:Label ID="lblRep" runat="server" /></td>
        </tr>
        <tr>
            <td class="lgray1"><asp:HyperLink ID="hlEvents" runat="server" NavigateUrl="~/Admin/events.aspx" /></td>
            <td class="lgray2l"><asp:Label ID="lblEvents" runat="server" /></td>
        </tr>
    </table>
</asp:Content>
