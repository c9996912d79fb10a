<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="_auinfo" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="txtAuPage" runat="server"></div>
</asp:Content>
