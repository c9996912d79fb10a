<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_AccGroup" %>
<%@ Register TagPrefix="uc" TagName="IsAdmMsgPanel" Src="~/Admin/IsAdmMsgPanelUC.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <uc:IsAdmMsgPanel ID="IsAdmMsgPanel1" runat="server" />
    <div id="divAllData" runat="server">
        <table class="color" align="center">
            <tr><td class="lgrtit" colspan="4"><asp:Label ID="lblDisplayName" runat="server" /></td></tr>
            <tr><td class="lgray1" colspan="2">State</td><td class="lgray2l" colspan="2"><asp:Label ID="lblState" runat="server" /></td></tr>
            <tr><td class="lgray1" colspan="2">Access</td><td class="lgray2l" colspan="2"><asp:Label ID="lblBillMode" runat="server" /></td></tr>
            <tr><td class="lgray1" colspan="2">Block users when the account stops</td><td class="lgray2l" colspan="2"><asp:Label ID="lblStateBlockType" runat="server" /></td></tr>
            <tr><td class="lgray1" colspan="2">Session started</td><td class="lgray2l" colspan="2"><asp:Label ID="lblStartSession" runat="server" /></td></tr>
            <tr><td class="lgray1" colspan="2">Active session started</td><td class="lgray2l" colspan="2"><asp:Label ID="lblStartActiveSess" runat="server" /></td></tr>
            <tr><td class="lgray1" colspan="2">Cash</td><td class="lgray2l" colspan="2"><asp:Label ID="TarifCash" runat="server" /></td></tr>
            <tr id="tblrowCreditLimit" runat="server"><td class="lgray1" colspan="2">Credit</td><td class="lgray2l" colspan="2"><asp:Label ID="TarifCredit" runat="server" /></td></tr>
            <tr><td class="lgray1" colspan="2">Balance</td><td class="lgray2l" colspan="2"><asp:Label ID="TarifBalance" runat="server" /></td></tr>
            <tr><td class="lgray1" colspan="2">Spent</td><td class="lgray2l" colspan="2"><asp:Label ID="lblMoneyTotal" runat="server" /></td></tr>
            <tr id="tblrowPriceTime" runat="server"><td class="lgrtit" colspan="4"><asp:Label ID="PriceTimeTitle" runat="server" /></td></tr>
            <tr id="tblrowPriceTimev" runat="server">
                <td class="lgray1"><asp:Label ID="PriceTimeTab1" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="PriceTimeTab1v" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="PriceTimeTab2v" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="PriceTimeTab3v" runat="server" /></td></tr>
            <tr><td colspan="4">
                <asp:GridView ID="gvTariffs" runat="server" AutoGenerateColumns="false" DataKeyNames="Tariff" ShowFooter="true"
                    CssClass="gridStyle" OnRowDataBound="gvTariffs_RowDataBound" OnSelectedIndexChanged="gvTariffs_SelectedIndexChanged">
                    <Columns>
                        <asp:TemplateField HeaderText="Tariff"><ItemTemplate><%# GetTariffName(Container.DataItem) %></ItemTemplate></asp:TemplateField>
                        <asp:TemplateField HeaderText="Traffic cost"><ItemTemplate><%# GetMoneyTraff(Container.DataItem) %></ItemTemplate></asp:TemplateField>
                        <asp:CommandField ShowSelectButton="true" SelectText="Details" />
                    </Columns>
                </asp:GridView>
            </td></tr>
        </table>
    </div>
</asp:Content>
