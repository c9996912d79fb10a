<%@ Control Language="C#" Inherits="GalleTia.Portal.UI.Controls.DateTimePeriod0" %>
<%@ Register Assembly="eWorld.UI" Namespace="eWorld.UI" TagPrefix="ew" %>
<table>
    <tr>
        <td><asp:Label ID="lblDateStart" runat="server" Text="From" /></td>
        <td>
            <asp:TextBox ID="txtDateStart" runat="server" Width="90" />
            <ew:MaskedTextBox ID="mtbTimeStart" runat="server" Mask="99:99" Width="50" />
        </td>
        <td><asp:Label ID="lblDateEnd" runat="server" Text="To" /></td>
        <td>
            <asp:TextBox ID="txtDateEnd" runat="server" Width="90" />
            <ew:MaskedTextBox ID="mtbTimeEnd" runat="server" Mask="99:99" Width="50" />
            <asp:TextBox ID="tbDay" runat="server" Visible="false" />
            <asp:CustomValidator ID="cvPeriod" runat="server" OnServerValidate="Period_ServerValidate" Display="Dynamic" />
        </td>
    </tr>
</table>
