<%@ Control Language="C#" Inherits="GalleTia.Portal.UI.Controls.ExcelExport" %>
<asp:LinkButton ID="btExportCurrent" runat="server" OnClick="btExportCurrent_Click" Text="Export the current page" />
<asp:LinkButton ID="btExportAll" runat="server" OnClick="btExportAll_Click" Text="Export all pages" />
