<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="WebAg" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
</asp:Content>
