<%@ Control Language="C#" Inherits="GalleTia.Portal.UI.Controls.DateTimePeriod" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<table>
    <tr>
        <td><asp:Label ID="lblDateStart" runat="server" Text="From" /></td>
        <td>
            <asp:TextBox ID="txtDateStart" runat="server" Width="90" />
            <asp:TextBox ID="mtbTimeStart" runat="server" Width="50" />
            <ajaxToolkit:MaskedEditExtender ID="MaskedEditExtender1" runat="server" TargetControlID="mtbTimeStart" Mask="99:99" MaskType="Time" />
        </td>
        <td><asp:Label ID="lblDateEnd" runat="server" Text="To" /></td>
        <td>
            <asp:TextBox ID="txtDateEnd" runat="server" Width="90" />
            <asp:TextBox ID="mtbTimeEnd" runat="server" Width="50" />
            <ajaxToolkit:MaskedEditExtender ID="MaskedEditExtender2" runat="server" TargetControlID="mtbTimeEnd" Mask="99:99" MaskType="Time" />
            <asp:TextBox ID="tbDay" runat="server" Visible="false" />
            <asp:CustomValidator ID="cvPeriod" runat="server" OnServerValidate="Period_ServerValidate" Display="Dynamic" />
        </td>
    </tr>
</table>
