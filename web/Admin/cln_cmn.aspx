<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_cln_cmn" %>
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
    <div id="divCntx" runat="server">
        <asp:Label ID="lblInfo" runat="server" ForeColor="Red" />
        <ajaxToolkit:TabContainer ID="Tabs" runat="server">
            <ajaxToolkit:TabPanel ID="tpTarif" runat="server"><ContentTemplate>
                <asp:Panel ID="pnlBillProp" runat="server">
                    <asp:RadioButtonList ID="rblBillType" runat="server" />
                    <table>
                        <tr><td><asp:Label ID="lblUnit" runat="server" /></td><td><asp:TextBox ID="tbUnit" runat="server" /></td></tr>
                        <tr><td><asp:Label ID="lblPrice" runat="server" /></td><td><ew:NumericBox ID="ntbPrice" runat="server" DecimalPlaces="2" /></td></tr>
                        <tr><td><asp:Label ID="lblTrafEx" runat="server" /></td><td><ew:NumericBox ID="ntbTrafEx" runat="server" DecimalPlaces="3" /></td></tr>
                        <tr><td><asp:Label ID="lblTxTraffCorr" runat="server" /></td><td><ew:NumericBox ID="ntbTxTraffCorr" runat="server" DecimalPlaces="0" /></td></tr>
                        <tr><td><asp:Label ID="lblPCC" runat="server" /></td><td><ew:NumericBox ID="ntbPCC" runat="server" DecimalPlaces="0" /></td></tr>
                        <tr><td><asp:Label ID="lblMailCost" runat="server" /></td><td><ew:NumericBox ID="ntbMailCost" runat="server" DecimalPlaces="0" /></td></tr>
                        <tr><td><asp:Label ID="lblCash0" runat="server" /></td><td><ew:NumericBox ID="ntbCash0" runat="server" DecimalPlaces="2" /></td></tr>
                        <tr><td><asp:Label ID="lblCredit" runat="server" /></td><td><ew:NumericBox ID="ntbCredit" runat="server" DecimalPlaces="2" /></td></tr>
                    </table>
                </asp:Panel>
                <asp:Panel ID="pnlPriceTime" runat="server">
                    <asp:Label ID="lblPriceTime" runat="server" /><ew:NumericBox ID="ntbPriceTime" runat="server" DecimalPlaces="2" />
                    <asp:RadioButtonList ID="rblTimeDaily" runat="server" />
                </asp:Panel>
            </ContentTemplate></ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="tpShedule" runat="server"><ContentTemplate>
                <table id="tblShedule" runat="server"></table>
            </ContentTemplate></ajaxToolkit:TabPanel>
        </ajaxToolkit:TabContainer>
        <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" />
    </div>
</asp:Content>
