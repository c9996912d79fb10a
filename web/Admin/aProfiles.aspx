<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_profiles" %>
<%@ Register Assembly="eWorld.UI" Namespace="eWorld.UI" TagPrefix="ew" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <div id="divData" runat="server">
        <table>
            <tr>
                <td class="lgray1"><asp:Label ID="lblRowsPerPage" runat="server" /></td>
                <td class="lgray2l"><ew:NumericBox ID="ntbRowsPerPage" runat="server" Width="60" /></td>
            </tr>
            <tr>
                <td class="lgray1"><asp:Label ID="lblTimeout" runat="server" /></td>
                <td class="lgray2l"><ew:NumericBox ID="ntbTimeout" runat="server" Width="60" /></td>
            </tr>
            <tr id="trGold" runat="server" visible="false">
                <td class="lgray1"><asp:Label ID="lblHideGoldRep" runat="server" Text="Hide the reports of the Gold edition" /></td>
                <td class="lgray2l"><asp:CheckBox ID="cbHideGoldRep" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1"><asp:Label ID="lblHideTrafRep" runat="server" Text="Hide the traffic reports" /></td>
                <td class="lgray2l"><asp:CheckBox ID="cbHideTrafRep" runat="server" /></td>
            </tr>
            <tr>
                <td colspan="2" class="lgray2"><asp:Button ID="btnApply" runat="server" OnClick="btnApply_Click" /></td>
            </tr>
            <tr>
                <td class="lgray1"><asp:Button ID="btnReset" runat="server" OnClick="btnReset_Click" /></td>
                <td class="lgray2l"><asp:Label ID="lblResetDescr" runat="server" /></td>
            </tr>
        </table>
    </div>
</asp:Content>
