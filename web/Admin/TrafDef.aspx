<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_TrafDef" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" Visible="false" />
    <table>
        <tr><td class="lbtitle"><asp:HyperLink ID="hlTraf" runat="server" NavigateUrl="~/Admin/traff.aspx" /></td></tr>
        <tr><td><asp:Label ID="lblTraf" runat="server" /></td></tr>
        <tr><td class="lbtitle"><asp:HyperLink ID="hlTrafTime" runat="server" NavigateUrl="~/Admin/atraf_time.aspx" /></td></tr>
        <tr><td><asp:Label ID="lblTrafTime" runat="server" /></td></tr>
        <tr><td class="lbtitle"><asp:HyperLink ID="hlTrafSpeed" runat="server" NavigateUrl="~/Admin/atraf_speed.aspx" /></td></tr>
        <tr><td><asp:Label ID="lblTrafSpeed" runat="server" /></td></tr>
    </table>
</asp:Content>
