<%@ Control Language="C#" Inherits="DatePeriod" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<table>
    <tr>
        <td><asp:Label ID="FormFromDate" runat="server" /></td>
        <td>
            <asp:TextBox ID="txbFDateStart" runat="server" Width="90" />
            <asp:ImageButton ID="imgCal1" runat="server" ImageUrl="~/Images/white.gif" CausesValidation="false" OnClientClick="return false;" />
            <ajaxToolkit:CalendarExtender ID="ceCal1" runat="server" TargetControlID="txbFDateStart" PopupButtonID="imgCal1" />
            <asp:RequiredFieldValidator ID="valFromDate1" runat="server" ControlToValidate="txbFDateStart" Display="Dynamic" Text="*" />
            <asp:CompareValidator ID="valFromDate2" runat="server" ControlToValidate="txbFDateStart" Operator="DataTypeCheck" Type="Date" Display="Dynamic" Text="*" />
        </td>
        <td><asp:Label ID="FormToDate" runat="server" /></td>
        <td>
            <asp:TextBox ID="txbFDateEnd" runat="server" Width="90" />
            <asp:ImageButton ID="imgCal2" runat="server" ImageUrl="~/Images/white.gif" CausesValidation="false" OnClientClick="return false;" />
            <ajaxToolkit:CalendarExtender ID="ceCal2" runat="server" TargetControlID="txbFDateEnd" PopupButtonID="imgCal2" />
            <asp:RequiredFieldValidator ID="valToDate1" runat="server" ControlToValidate="txbFDateEnd" Display="Dynamic" Text="*" />
            <asp:CompareValidator ID="valToDate2" runat="server" ControlToValidate="txbFDateEnd" Operator="DataTypeCheck" Type="Date" Display="Dynamic" Text="*" />
        </td>
        <td>
            <asp:Button ID="btnShow" runat="server" OnClick="btnShow_Click" />
            <asp:Button ID="btnDateNow" runat="server" OnClick="btnDateNow_Click" CausesValidation="false" />
            <asp:Button ID="btnDateYest" runat="server" OnClick="btnDateYest_Click" CausesValidation="false" />
            <asp:Button ID="btnThisMonth" runat="server" OnClick="btnThisMonth_Click" CausesValidation="false" />
            <asp:Button ID="btnLastMonth" runat="server" OnClick="btnLastMonth_Click" CausesValidation="false" />
        </td>
    </tr>
</table>
