<%@ Control Language="C#" Inherits="Controls_IsClMsgPanelUC" %>
<div id="divNoInfo" runat="server" class="lgray1"><asp:Label ID="lblNoInfo" runat="server" /></div>
