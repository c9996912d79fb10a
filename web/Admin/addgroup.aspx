<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_addgroup" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Assembly="eWorld.UI" Namespace="eWorld.UI" TagPrefix="ew" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <asp:Panel ID="pnlGroupInfo" runat="server" Visible="false"><asp:Label ID="lblGroupName" runat="server" /></asp:Panel>
    <asp:Label ID="lblInfo" runat="server" ForeColor="Red" />
    <asp:HiddenField ID="hfWrkMode" runat="server" />
    <asp:HiddenField ID="hfGroupGuid" runat="server" />
    <ajaxToolkit:TabContainer ID="Tabs" runat="server">
        <ajaxToolkit:TabPanel ID="tpGroup" runat="server"><ContentTemplate>
            <table>
                <tr><td><asp:Label ID="lblName" runat="server" /></td><td><asp:TextBox ID="tbName" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblNote" runat="server" /></td><td><asp:TextBox ID="tbNote" runat="server" TextMode="MultiLine" /></td></tr>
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
                </table>
            </asp:Panel>
            <asp:Panel ID="pnlPriceTime" runat="server">
                <asp:Label ID="lblPriceTime" runat="server" /><ew:NumericBox ID="ntbPriceTime" runat="server" DecimalPlaces="2" Text="0" />
                <asp:RadioButtonList ID="rblTimeDaily" runat="server" />
            </asp:Panel>
        </ContentTemplate></ajaxToolkit:TabPanel>
    </ajaxToolkit:TabContainer>
    <asp:Button ID="btnAdd" runat="server" OnClick="btnAdd_Click" />
    <asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" Visible="false" />
</asp:Content>
