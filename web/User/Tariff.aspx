<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="User_Tariff" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="divNoInfo" runat="server" class="lgray1"><asp:Label ID="lblNoInfo" runat="server" /></div>
    <div id="divAllData" runat="server">
        <table class="report_c">
            <tr>
                <td class="lgray1">Account</td>
                <td class="lgray2l" colspan="2"><asp:Label ID="lblUserDisplayName" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1">Tariff</td>
                <td class="lgray2l" colspan="2"><asp:Label ID="lblTariff" runat="server" /></td>
            </tr>
            <tr>
                <td id="tblrowBillTypeT" runat="server" class="lgray1" rowspan="3"><asp:Label ID="lblBillType" runat="server" /></td>
                <td class="lgray1"><asp:Label ID="lblTrafPriceTitle" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblTrafPrice" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1"><asp:Label ID="lblTrafOverExclTitle" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblTrafExp" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1">Charged</td>
                <td class="lgray2l"><asp:Label ID="lblTrafAcc" runat="server" /></td>
            </tr>
            <tr id="tblrowTarfExcl" runat="server">
                <td class="lgray1" colspan="2">Traffic without charge</td>
            </tr>
            <tr id="tblrowTrafExclT" runat="server">
                <td class="lgray1">Given</td>
                <td class="lgray1">Spent</td>
            </tr>
            <tr id="tblrowTrafExclV" runat="server">
                <td class="lgray2l"><asp:Label ID="lblTrafExclGiven" runat="server" /><br /><asp:Label ID="lblTrafExclRem" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblTrafExclSpent" runat="server" /></td>
            </tr>
            <tr id="tblrowSMTPT" runat="server">
                <td class="lgray1">SMTP</td>
                <td class="lgray1">Price</td>
                <td class="lgray1">Received</td>
            </tr>
            <tr id="tblrowSMTPV" runat="server">
                <td class="lgray2l"></td>
                <td class="lgray2l"><asp:Label ID="lblSMTPPrice" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblSMTPRx" runat="server" /></td>
            </tr>
            <tr id="tblrowProxyT" runat="server">
                <td class="lgray1">Proxy</td>
                <td class="lgray1">Received</td>
                <td class="lgray2l"><asp:Label ID="lblProxyTotal" runat="server" /></td>
            </tr>
            <tr id="tblrowProxyCacheT" runat="server">
                <td class="lgray1">Cache</td>
                <td class="lgray1">Price</td>
                <td class="lgray2l"><asp:Label ID="lblCachePrice" runat="server" /></td>
            </tr>
            <tr id="tblrowIncomProxyT" runat="server">
                <td class="lgray1"></td>
                <td class="lgray1">Efficiency</td>
                <td class="lgray2l"><asp:Label ID="lblCacheEff" runat="server" /></td>
            </tr>
            <tr id="tblrowProxyV" runat="server">
                <td class="lgray1"></td>
                <td class="lgray1">Read from the cache</td>
                <td class="lgray2l"><asp:Label ID="lblCacheRx" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1">Received</td>
                <td class="lgray2l"><asp:Label ID="lblRxBytes" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblRxMb" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1">Sent</td>
                <td class="lgray2l"><asp:Label ID="lblTxBytes" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblTxMb" runat="server" /></td>
            </tr>
        </table>
        <table id="tblLimits" runat="server" class="report_c">
            <tr>
                <td class="lbtitle">Limit</td>
                <td class="lbtitle">Value</td>
                <td class="lbtitle">Remainder</td>
            </tr>
            <tr id="tblrowDayLimit" runat="server">
                <td class="lgray1">Day</td>
                <td class="lgray2l"><asp:Label ID="lblDayLimit" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblDayRemainder" runat="server" /></td>
            </tr>
            <tr id="tblrowWeekLimit" runat="server">
                <td class="lgray1">Week</td>
                <td class="lgray2l"><asp:Label ID="lblWeekLimit" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblWeekRemainder" runat="server" /></td>
            </tr>
            <tr id="tblrowMonthLimit" runat="server">
                <td class="lgray1">Month</td>
                <td class="lgray2l"><asp:Label ID="lblMonthLimit" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="lblMonthRemainder" runat="server" /></td>
            </tr>
        </table>
    </div>
</asp:Content>
