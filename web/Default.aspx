<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="_Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="txtRootPage" runat="server"></div>
</asp:Content>
