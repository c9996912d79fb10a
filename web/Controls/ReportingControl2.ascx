<%@ Control Language="C#" Inherits="ReportingControl2" %>
<div class="gridCaption"><asp:Label ID="lblCaption" runat="server" /></div>
<asp:Panel ID="pnlPrintAndExport" runat="server">
    <asp:LinkButton ID="btPrintCurrent" runat="server" OnClick="btPrintCurrent_Click" Text="Print the current page" />
    <asp:LinkButton ID="btPrintAll" runat="server" OnClick="btPrintAll_Click" Text="Print all pages" />
    <asp:LinkButton ID="btExportCurrent" runat="server" OnClick="btExportCurrent_Click" Text="Export the current page" />
    <asp:LinkButton ID="btExportAll" runat="server" OnClick="btExportAll_Click" Text="Export all pages" />
</asp:Panel>
<div id="MainContent" runat="server"></div>
