<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="AgentDownload" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="txtDownloadPage" runat="server"></div>
</asp:Content>
