<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_Descr" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <div id="txtDescrPage" runat="server"></div>
</asp:Content>
