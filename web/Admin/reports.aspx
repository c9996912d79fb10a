<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_reports" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" Visible="false" />
    <table id="tblRep" runat="server">
        <tr><td class="lbtitle"><asp:HyperLink ID="hlTraf" runat="server" NavigateUrl="~/Admin/TrafDef.aspx" /></td></tr>
        <tr><td><asp:Label ID="lblTraf" runat="server" /></td></tr>
        <tr><td class="lbtitle"><asp:HyperLink ID="hlNetStat" runat="server" NavigateUrl="~/Admin/NetStat.aspx" /></td></tr>
        <tr><td><asp:Label ID="lblNetStat" runat="server" /></td></tr>
        <tr><td class="lbtitle"><asp:HyperLink ID="hlCurrStat" runat="server" NavigateUrl="~/Admin/CurrStat.aspx" /></td></tr>
        <tr><td><asp:Label ID="lblCurrStat" runat="server" /></td></tr>
        <tr><td class="lbtitle"><asp:HyperLink ID="hlBill" runat="server" NavigateUrl="~/Admin/Billing.aspx" /></td></tr>
        <tr><td><asp:Label ID="lblBill" runat="server" /></td></tr>
        <tr><td class="lbtitle"><asp:HyperLink ID="hlProxy" runat="server" NavigateUrl="~/Admin/Proxy.aspx" /></td></tr>
        <tr><td><asp:Label ID="lblProxy" runat="server" /></td></tr>
        <tr><td class="lbtitle"><asp:HyperLink ID="hlActivity" runat="server" NavigateUrl="~/Admin/Activity.aspx" /></td></tr>
        <tr><td><asp:Label ID="lblActivity" runat="server" /></td></tr>
        <tr><td class="lbtitle"><asp:HyperLink ID="hlLetters" runat="server" NavigateUrl="~/Admin/SMTP.aspx" /></td></tr>
        <tr><td><asp:Label ID="lblLetters" runat="server" /></td></tr>
        <tr><td class="lbtitle"><asp:HyperLink ID="hlAntispam" runat="server" NavigateUrl="~/Admin/antispam.aspx" /></td></tr>
        <tr><td><asp:Label ID="lblAntispam" runat="server" /></td></tr>
        <tr><td class="lbtitle"><asp:HyperLink ID="hlAntiVirus" runat="server" NavigateUrl="~/Admin/antivirus.aspx" /></td></tr>
        <tr><td><asp:Label ID="lblAntiVirus" runat="server" /></td></tr>
    </table>
</asp:Content>
