<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_antispam" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <table>
        <tr>
            <td><asp:HyperLink ID="hlSpamLetters" runat="server" NavigateUrl="letters.aspx" /></td>
            <td><asp:Label ID="lblSpamLetters" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:HyperLink ID="hlSpamRules" runat="server" NavigateUrl="spamrules.aspx" /></td>
            <td><asp:Label ID="lblSpamRules" runat="server" /></td>
        </tr>
    </table>
</asp:Content>
