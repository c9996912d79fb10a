<%@ Control Language="C#" Inherits="GalleTia.Portal.UI.Controls.IPAddressTextBox" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<nobr>
<asp:TextBox ID="txtIP1" runat="server" MaxLength="3" Width="30" /><asp:Label ID="Label1" runat="server" Text="." />
<ajaxToolkit:FilteredTextBoxExtender ID="txtIP1Extender" runat="server" TargetControlID="txtIP1" FilterType="Numbers" />
<asp:TextBox ID="txtIP2" runat="server" MaxLength="3" Width="30" /><asp:Label ID="Label2" runat="server" Text="." />
<ajaxToolkit:FilteredTextBoxExtender ID="txtIP2Extender" runat="server" TargetControlID="txtIP2" FilterType="Numbers" />
<asp:TextBox ID="txtIP3" runat="server" MaxLength="3" Width="30" /><asp:Label ID="Label3" runat="server" Text="." />
<ajaxToolkit:FilteredTextBoxExtender ID="txtIP3Extender" runat="server" TargetControlID="txtIP3" FilterType="Numbers" />
<asp:TextBox ID="txtIP4" runat="server" MaxLength="3" Width="30" />
<ajaxToolkit:FilteredTextBoxExtender ID="txtIP4Extender" runat="server" TargetControlID="txtIP4" FilterType="Numbers" />
</nobr>
<asp:CustomValidator ID="IPAddressSizeValidator" runat="server" OnServerValidate="ServerCheckIPAddressSize"
    Display="Dynamic" ErrorMessage="Each part of the IP address must be 0-255" />
<asp:CustomValidator ID="EmptyTextBoxesValidator" runat="server" OnServerValidate="ServerCheckEmptyTextBoxes"
    Display="Dynamic" ErrorMessage="Fill in all four parts of the IP address" />
