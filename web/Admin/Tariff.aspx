<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_Tariff" %>
<%@ Register TagPrefix="uc" TagName="IsAdmMsgPanel" Src="~/Admin/IsAdmMsgPanelUC.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <uc:IsAdmMsgPanel ID="IsAdmMsgPanel1" runat="server" />
    <div id="divNoInfo" runat="server" visible="false" class="lgray1"><asp:Label ID="lblNoInfo" runat="server" /></div>
    <div id="divAllData" runat="server">
        <table class="color" align="center">
            <tr><td class="lgrtit" colspan="3"><asp:Label ID="lblUserDisplayName" runat="server" /> - <asp:Label ID="lblTariff" runat="server" /></td></tr>
            <tr id="tblrowTarfExcl" runat="server"><td class="lgrtit" colspan="3">Included traffic</td></tr>
            <tr>
                <td id="tblrowBillTypeT" runat="server" class="lgray1"><asp:Label ID="lblBillType" runat="server" /></td>
                <td class="lgray1"><asp:Label ID="lblTrafPriceTitle" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblTrafPrice" runat="server" /></td></tr>
            <tr><td class="lgray1"><asp:Label ID="lblTrafOverExclTitle" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblTrafExp" runat="server" /></td></tr>
            <tr><td class="lgray1">Accrued</td>
                <td class="lgray2l"><asp:Label ID="lblTrafAcc" runat="server" /></td></tr>
            <tr id="tblrowTrafExclT" runat="server"><td class="lgray1">Included</td>
                <td class="lgray2l"><asp:Label ID="lblTrafExclGiven" runat="server" /></td></tr>
            <tr id="tblrowTrafExclV" runat="server"><td class="lgray1">Spent / remaining</td>
                <td class="lgray2l"><asp:Label ID="lblTrafExclSpent" runat="server" /> / <asp:Label ID="lblTrafExclRem" runat="server" /></td></tr>
            <tr id="tblrowSMTPT" runat="server"><td class="lgrtit" colspan="3">Mail</td></tr>
            <tr id="tblrowSMTPV" runat="server"><td class="lgray1">Price</td>
                <td class="lgray2l"><asp:Label ID="lblSMTPPrice" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblSMTPRx" runat="server" /></td></tr>
            <tr id="tblrowProxyT" runat="server"><td class="lgrtit" colspan="3">Proxy</td></tr>
            <tr id="tblrowIncomProxyT" runat="server"><td class="lgray1">Received through the proxy</td>
                <td class="lgray2l" colspan="2"><asp:Label ID="lblProxyTotal" runat="server" /></td></tr>
            <tr id="tblrowProxyCacheT" runat="server"><td class="lgray1">Cache price</td>
                <td class="lgray2l" colspan="2"><asp:Label ID="lblCachePrice" runat="server" /></td></tr>
            <tr id="tblrowProxyV" runat="server"><td class="lgray1">Cache</td>
                <td class="lgray2l"><asp:Label ID="lblCacheEff" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblCacheRx" runat="server" /></td></tr>
            <tr><td class="lgray1">Received</td>
                <td class="lgray2l"><asp:Label ID="lblRxBytes" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblRxMb" runat="server" /></td></tr>
            <tr><td class="lgray1">Sent</td>
                <td class="lgray2l"><asp:Label ID="lblTxBytes" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblTxMb" runat="server" /></td></tr>
        </table>
        <table id="tblLimits" runat="server" class="color" align="center">
            <tr><td class="lgrtit">Limit</td><td class="lgrtit">Value</td><td class="lgrtit">Remaining</td></tr>
            <tr id="tblrowDayLimit" runat="server"><td class="lgray1">Day</td>
                <td class="lgray2l"><asp:Label ID="lblDayLimit" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblDayRemainder" runat="server" /></td></tr>
            <tr id="tblrowWeekLimit" runat="server"><td class="lgray1">Week</td>
                <td class="lgray2l"><asp:Label ID="lblWeekLimit" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblWeekRemainder" runat="server" /></td></tr>
            <tr id="tblrowMonthLimit" runat="server"><td class="lgray1">Month</td>
                <td class="lgray2l"><asp:Label ID="lblMonthLimit" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblMonthRemainder" runat="server" /></td></tr>
        </table>
    </div>
</asp:Content>
