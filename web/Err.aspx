<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Err" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="txtErrPage" runat="server"></div>
</asp:Content>
