<%@ Control Language="C#" Inherits="Admin_IsAdmMsgPanelUC" %>
<div id="divNoInfo" runat="server" class="lgray1"><asp:Label ID="lblNoInfo" runat="server" /></div>
