<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_journals" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <table>
        <tr>
            <td><asp:HyperLink ID="hlLetters" runat="server" NavigateUrl="SMTP.aspx" /></td>
            <td><asp:Label ID="lblLetters" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:HyperLink ID="hlAntiVirus" runat="server" NavigateUrl="antivirus.aspx" /></td>
            <td><asp:Label ID="lblAntiVirus" runat="server" /></td>
        </tr>
    </table>
</asp:Content>
