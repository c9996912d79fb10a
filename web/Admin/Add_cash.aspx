<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_Add_cash" %>
<%@ Register TagPrefix="uc" TagName="IsAdmMsgPanel" Src="~/Admin/IsAdmMsgPanelUC.ascx" %>
<%@ Register TagPrefix="ti" Assembly="TIPortal" Namespace="TIPortalControls" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <uc:IsAdmMsgPanel ID="IsAdmMsgPanel1" runat="server" />
    <div id="divAllData" runat="server">
        <table class="color" align="center">
            <tr id="tblrowAddResult" runat="server"><td class="lgray2" colspan="2"><asp:Label ID="lblAddResult" runat="server" /></td></tr>
        </table>
        <ti:AccountSelecter ID="cAccountSelecter" runat="server" OnSelectBtnClicked="cAccountSelecter_SelectBtnClicked" />
        <asp:Panel ID="pAddCashForm" runat="server">
            <table class="color" align="center">
                <tr><td class="lgray1">Account</td><td class="lgray2l"><asp:Label ID="lblDisplayName" runat="server" /></td></tr>
                <tr><td class="lgray1">Group</td><td class="lgray2l"><asp:Label ID="lblGroupName" runat="server" /></td></tr>
                <tr><td class="lgray1">State</td><td class="lgray2l"><asp:Label ID="lblStatus" runat="server" /></td></tr>
                <tr><td class="lgray1">Cash</td><td class="lgray2l"><asp:Label ID="lblCash" runat="server" /></td></tr>
                <tr><td class="lgray1">Balance</td><td class="lgray2l"><asp:Label ID="lblBalance" runat="server" /></td></tr>
                <tr><td class="lgray1"><asp:Label ID="InfoBtnText" runat="server" /></td>
                    <td class="lgray2l"><asp:TextBox ID="txbFCashToAdd" runat="server" />
                        <asp:RequiredFieldValidator ID="valCash1" runat="server" ControlToValidate="txbFCashToAdd" Display="Dynamic" Text="*" ValidationGroup="vgAddCash" />
                        <asp:CompareValidator ID="valCash2" runat="server" ControlToValidate="txbFCashToAdd" Operator="DataTypeCheck" Type="Double" Display="Dynamic" Text="*" ValidationGroup="vgAddCash" /></td></tr>
                <tr><td class="lgray1">Note</td>
                    <td class="lgray2l"><textarea id="AdmNote" runat="server" rows="3" cols="40"></textarea><br />
                        <asp:CheckBox ID="chbUserVisComment" runat="server" Text="The user sees the note" /></td></tr>
                <tr><td class="lgray2" colspan="2"><asp:Button ID="btnAddCash" runat="server" Text="Add" OnClick="btnAddCash_Click" ValidationGroup="vgAddCash" /></td></tr>
            </table>
        </asp:Panel>
    </div>
</asp:Content>
