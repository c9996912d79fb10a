<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_Add_user" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Assembly="eWorld.UI" Namespace="eWorld.UI" TagPrefix="ew" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">
        // buttons of the schedule grid: the first box of the cells clicked gives the new state
        var TiShed = {
            set: function (take) {
                var t = document.querySelector("input[id$='btnCheckAll']"), v;
                while (t && t.tagName != 'TABLE') t = t.parentNode;
                for (var i = 1; i < t.rows.length; i++)
                    for (var j = 1; j < t.rows[i].cells.length; j++) {
                        var cb = t.rows[i].cells[j].getElementsByTagName('input')[0];
                        if (!take(i, j) || cb.disabled) continue;
                        if (v === undefined) v = !cb.checked;
                        cb.checked = v;
                    }
            },
            btnShedCheckAll_Click: function () { TiShed.set(function () { return true; }); },
            btnShedCheckRow_Click: function (r) { TiShed.set(function (i) { return i == r; }); },
            btnShedCheckCol_Click: function (c) { TiShed.set(function (i, j) { return j == c; }); }
        };
    </script>
    <asp:Label ID="lblNoInfo" runat="server" />
    <asp:Panel ID="pnlClientInfo" runat="server" Visible="false">
        <asp:Label ID="lblClientName" runat="server" /><br />
        <asp:Label ID="lblClientGroup" runat="server" />
    </asp:Panel>
    <asp:Label ID="lblInfo" runat="server" ForeColor="Red" />
    <asp:HiddenField ID="hfWrkMode" runat="server" />
    <asp:HiddenField ID="hfUserGuid" runat="server" />
    <ajaxToolkit:TabContainer ID="Tabs" runat="server">
        <ajaxToolkit:TabPanel ID="tpClient" runat="server"><ContentTemplate>
            <table id="tblParamName" runat="server">
                <tr><td><asp:Label ID="lblName" runat="server" /></td><td><asp:TextBox ID="tbName" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblGroup" runat="server" /></td><td><asp:DropDownList ID="ddlUserGroup" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblNote" runat="server" /></td><td><asp:TextBox ID="tbNote" runat="server" TextMode="MultiLine" /></td></tr>
            </table>
        </ContentTemplate></ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="tpAutoriz" runat="server"><ContentTemplate>
            <asp:Panel ID="pnlAutorizName" runat="server">
                <table>
                    <tr><td><asp:Label ID="lblLogin" runat="server" /></td><td><asp:TextBox ID="tbLogin" runat="server" /></td></tr>
                    <tr><td><asp:Label ID="lblPswd" runat="server" /></td><td><asp:TextBox ID="tbPswd" runat="server" /></td></tr>
                    <tr><td colspan="2"><asp:Label ID="lblPswdNote" runat="server" /></td></tr>
                </table>
            </asp:Panel>
            <asp:Panel ID="pnlAutorizAddr" runat="server">
                <table>
                    <tr><td><asp:Label ID="lblIPAddr1" runat="server" /></td><td><ew:MaskedTextBox ID="mtbIPAddr1" runat="server" Mask="999.999.999.999" /></td></tr>
                    <tr><td><asp:Label ID="lblIPAddr2" runat="server" /></td><td><ew:MaskedTextBox ID="mtbIPAddr2" runat="server" Mask="999.999.999.999" /></td></tr>
                    <tr><td><asp:Label ID="lblMAC" runat="server" /></td><td><ew:MaskedTextBox ID="mtbMAC" runat="server" Mask="XX-XX-XX-XX-XX-XX" />
                        <asp:Button ID="btnMAC" runat="server" Text="MAC" OnClick="btnMAC_Click" CssClass="addbut" /></td></tr>
                    <tr><td><asp:Label ID="lblStaticARP" runat="server" /></td><td><asp:CheckBox ID="cbStaticARP" runat="server" /></td></tr>
                </table>
            </asp:Panel>
            <table>
                <tr><td><asp:Label ID="lblVlanDef" runat="server" /></td><td><asp:CheckBox ID="cbVlanDef" runat="server" /></td></tr>
                <tr><td>VLAN:</td><td><ew:NumericBox ID="ntbVlan" runat="server" DecimalPlaces="0" Text="0" /></td></tr>
                <tr><td><asp:Label ID="lblIpVpn" runat="server" /></td><td><ew:MaskedTextBox ID="mtbIpVpn" runat="server" Mask="999.999.999.999" /></td></tr>
                <tr><td><asp:Label ID="lblMacVpn" runat="server" /></td><td><ew:MaskedTextBox ID="mtbMacVpn" runat="server" Mask="XX-XX-XX-XX-XX-XX" />
                    <asp:Button ID="btnMacVpn" runat="server" Text="MAC" OnClick="btnMacVpn_Click" CssClass="addbut" /></td></tr>
                <tr><td><asp:Label ID="lblXslAg" runat="server" /></td><td><asp:TextBox ID="tbXslAg" runat="server" /></td></tr>
            </table>
        </ContentTemplate></ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="tpAccess" runat="server"><ContentTemplate>
            <asp:RadioButtonList ID="rblAccess" runat="server" />
            <table>
                <tr><td><asp:Label ID="lblIsDialIn" runat="server" /></td><td><asp:CheckBox ID="cbIsDialIn" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblEmail" runat="server" /></td><td><asp:TextBox ID="tbEmail" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblDate1" runat="server" /></td><td><ew:CalendarPopup ID="cpDate1" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblDate2" runat="server" /></td><td><ew:CalendarPopup ID="cpDate2" runat="server" /></td></tr>
            </table>
        </ContentTemplate></ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="tpTarif" runat="server"><ContentTemplate>
            <asp:Label ID="lblBillDef" runat="server" /><asp:CheckBox ID="cbBillDefault" runat="server" />
            <asp:Panel ID="pnlBillProp" runat="server">
                <asp:RadioButtonList ID="rblBillType" runat="server" />
                <table>
                    <tr><td><asp:Label ID="lblUnit" runat="server" /></td><td><asp:TextBox ID="tbUnit" runat="server" /></td></tr>
                    <tr><td><asp:Label ID="lblPrice" runat="server" /></td><td><ew:NumericBox ID="ntbPrice" runat="server" DecimalPlaces="2" Text="0" /></td></tr>
                    <tr><td><asp:Label ID="lblTrafEx" runat="server" /></td><td><ew:NumericBox ID="ntbTrafEx" runat="server" DecimalPlaces="3" Text="0" /></td></tr>
                    <tr><td><asp:Label ID="lblTxTraffCorr" runat="server" /></td><td><ew:NumericBox ID="ntbTxTraffCorr" runat="server" DecimalPlaces="0" Text="0" /></td></tr>
                    <tr><td><asp:Label ID="lblPCC" runat="server" /></td><td><ew:NumericBox ID="ntbPCC" runat="server" DecimalPlaces="0" Text="0" /></td></tr>
                    <tr><td><asp:Label ID="lblMailCost" runat="server" /></td><td><ew:NumericBox ID="ntbMailCost" runat="server" DecimalPlaces="0" Text="0" /></td></tr>
                    <tr><td><asp:Label ID="lblCash0" runat="server" /></td><td><ew:NumericBox ID="ntbCash0" runat="server" DecimalPlaces="2" Text="0" /></td></tr>
                    <tr><td><asp:Label ID="lblCredit" runat="server" /></td><td><ew:NumericBox ID="ntbCredit" runat="server" DecimalPlaces="2" Text="0" /></td></tr>
                </table>
            </asp:Panel>
            <asp:Panel ID="pnlPriceTime" runat="server">
                <asp:Label ID="lblPriceTime" runat="server" /><ew:NumericBox ID="ntbPriceTime" runat="server" DecimalPlaces="2" Text="0" />
                <asp:RadioButtonList ID="rblTimeDaily" runat="server" />
            </asp:Panel>
            <asp:Label ID="lblLockStop" runat="server" /><asp:CheckBox ID="cbLockStop" runat="server" />
        </ContentTemplate></ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="tpStat" runat="server"><ContentTemplate>
            <asp:Panel ID="pnlStat" runat="server">
                <asp:Label ID="lblNSDef" runat="server" /><asp:CheckBox ID="cbNSDef" runat="server" /><br />
                <asp:Label ID="lblNSInt" runat="server" /><ew:NumericBox ID="ntbNSInt" runat="server" DecimalPlaces="0" Text="0" /><br />
                <asp:Label ID="lblNSTop" runat="server" /><ew:NumericBox ID="ntbNSTop" runat="server" DecimalPlaces="0" Text="0" />
            </asp:Panel>
        </ContentTemplate></ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="tpAdditional" runat="server"><ContentTemplate>
            <asp:Panel ID="pnlWCS" runat="server"><asp:Label ID="lblIntWCS" runat="server" /><asp:DropDownList ID="ddlIntWCS" runat="server" /></asp:Panel>
            <asp:Panel ID="pnlChkTimeAg" runat="server"><asp:Label ID="lblChkTimeAg" runat="server" /><asp:CheckBox ID="cbChkTimeAg" runat="server" /></asp:Panel>
            <asp:Panel ID="pnlWQP" runat="server"><asp:Label ID="lblWQP" runat="server" /><asp:CheckBox ID="cbWQP" runat="server" /></asp:Panel>
            <asp:Panel ID="pnlAutoConfIE" runat="server"><asp:RadioButtonList ID="rblAutoConfIE" runat="server" /></asp:Panel>
        </ContentTemplate></ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="tpShedule" runat="server"><ContentTemplate>
            <table id="tblShedule" runat="server"></table>
        </ContentTemplate></ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="tpServ" runat="server"><ContentTemplate>
            <asp:Panel ID="pnlServ" runat="server">
                <asp:Label ID="lblServDef" runat="server" /><asp:CheckBox ID="cbServDef" runat="server" /><br />
                <asp:Label ID="lblDirect" runat="server" /><asp:CheckBox ID="cbDirect" runat="server" /><br />
                <asp:Label ID="lblProxy" runat="server" /><asp:CheckBox ID="cbProxy" runat="server" /><br />
                <asp:Label ID="lblSocks" runat="server" /><asp:CheckBox ID="cbSocks" runat="server" /><br />
                <asp:Label ID="lblSocksIn" runat="server" /><asp:CheckBox ID="cbSocksIn" runat="server" /><br />
                <asp:Label ID="lblWebServ" runat="server" /><asp:CheckBox ID="cbWebServ" runat="server" />
            </asp:Panel>
            <asp:Panel ID="pnlBand" runat="server">
                <asp:Label ID="lblBandDef" runat="server" /><asp:CheckBox ID="cbBandDef" runat="server" /><br />
                <asp:Label ID="lblInBand" runat="server" /><ew:NumericBox ID="ntbInBand" runat="server" DecimalPlaces="0" Text="0" /><br />
                <asp:Label ID="lblOutBand" runat="server" /><ew:NumericBox ID="ntbOutBand" runat="server" DecimalPlaces="0" Text="0" />
            </asp:Panel>
        </ContentTemplate></ajaxToolkit:TabPanel>
    </ajaxToolkit:TabContainer>
    <asp:Button ID="btnAdd" runat="server" OnClick="btnAdd_Click" />
    <asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" Visible="false" />
</asp:Content>
