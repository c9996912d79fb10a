<%@ Control Language="C#" Inherits="Controls_IPAddress" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<asp:TextBox ID="txb" runat="server" MaxLength="15" />
<ajaxToolkit:FilteredTextBoxExtender ID="ftxb" runat="server" TargetControlID="txb" FilterType="Custom, Numbers" ValidChars="." />
<asp:RegularExpressionValidator ID="valtxb" runat="server" ControlToValidate="txb" Display="Dynamic" Text="*"
    ValidationExpression="^((25[0-5]|2[0-4]\d|1?\d?\d)\.){3}(25[0-5]|2[0-4]\d|1?\d?\d)$" />
