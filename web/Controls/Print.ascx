<%@ Control Language="C#" Inherits="GalleTia.Portal.UI.Controls.Print" %>
<asp:LinkButton ID="btPrintCurrent" runat="server" OnClick="btPrintCurrent_Click" Text="Print the current page" />
<asp:LinkButton ID="btPrintAll" runat="server" OnClick="btPrintAll_Click" Text="Print all pages" />
