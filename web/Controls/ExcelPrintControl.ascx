<%@ Control Language="C#" Inherits="GalleTia.Portal.UI.Controls.ExcelPrintControl" %>
<div class="gridCaption"><asp:Label ID="lblCaption" runat="server" /></div>
<asp:Panel ID="pnlPrintAndExport" runat="server">
    <asp:LinkButton ID="btPrintCurrent" runat="server" OnClick="ButtonPrintCurrentClick" Text="Print the current page" />
    <asp:LinkButton ID="btPrintAll" runat="server" OnClick="ButtonPrintAllClick" Text="Print all pages" />
    <asp:LinkButton ID="btExportCurrent" runat="server" OnClick="ButtonExportExcelCurrentClick" Text="Export the current page" />
    <asp:LinkButton ID="btExportAll" runat="server" OnClick="ButtonExportExcelAllClick" Text="Export all pages" />
</asp:Panel>
<div id="MainContent" runat="server"></div>
