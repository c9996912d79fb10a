<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_atraf_speed" ValidateRequest="false" EnableEventValidation="false" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Src="~/Controls/DatePeriod.ascx" TagPrefix="uc" TagName="DatePeriod" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript" src="TrafParams.js"></script>
    <asp:Label ID="lblNoInfo" runat="server" Visible="false" />
    <div id="divCntx" runat="server">
        <asp:HiddenField ID="hfLsts" runat="server" Value="0" />
        <div class="lbtitle"><asp:Label ID="lblParam" runat="server" /></div>
        <asp:Panel ID="pnlParam" runat="server">
            <asp:Panel ID="pnlCTr" runat="server">
                <asp:CheckBox ID="cbRx" runat="server" Checked="true" />
                <asp:CheckBox ID="cbTx" runat="server" Checked="true" />
                <asp:CheckBox ID="cbCache" runat="server" Checked="true" />
                <asp:CheckBox ID="cbRxMail" runat="server" Checked="true" />
            </asp:Panel>
            <table>
                <tr valign="top">
                    <td>
                        <ajaxToolkit:TabContainer ID="Tabs" runat="server">
                            <ajaxToolkit:TabPanel ID="Panel1" runat="server">
                                <ContentTemplate>
                                    <asp:DropDownList ID="ddlUserGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUserGroup_SelectedIndexChanged" /><br />
                                    <asp:ListBox ID="lbExistClients" runat="server" Rows="10" Width="250" SelectionMode="Multiple" /><br />
                                    <asp:Button ID="btnRightCl" runat="server" Text="&gt;" OnClientClick="return TrafAdd('lbExistClients', false);" />
                                    <asp:Button ID="btnLeftCl" runat="server" Text="&lt;" OnClientClick="return TrafRemove(false);" />
                                    <asp:Button ID="btnAllCl" runat="server" Text="&gt;&gt;" OnClientClick="return TrafAdd('lbExistClients', true);" />
                                    <asp:Button ID="btnFillCl" runat="server" Text="&lt;&lt;" OnClientClick="return TrafReturn('lbExistClients');" />
                                </ContentTemplate>
                            </ajaxToolkit:TabPanel>
                            <ajaxToolkit:TabPanel ID="Panel2" runat="server">
                                <ContentTemplate>
                                    <asp:ListBox ID="lbExistGroups" runat="server" Rows="10" Width="250" SelectionMode="Multiple" /><br />
                                    <asp:Button ID="btnRightGr" runat="server" Text="&gt;" OnClientClick="return TrafAdd('lbExistGroups', false);" />
                                    <asp:Button ID="btnLeftGr" runat="server" Text="&lt;" OnClientClick="return TrafRemove(false);" />
                                    <asp:Button ID="btnAllGr" runat="server" Text="&gt;&gt;" OnClientClick="return TrafAdd('lbExistGroups', true);" />
                                    <asp:Button ID="btnFillGr" runat="server" Text="&lt;&lt;" OnClientClick="return TrafReturn('lbExistGroups');" />
                                </ContentTemplate>
                            </ajaxToolkit:TabPanel>
                            <ajaxToolkit:TabPanel ID="Panel3" runat="server">
                                <ContentTemplate>
                                    <asp:DropDownList ID="ddlExtGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlExtGroup_SelectedIndexChanged" /><br />
                                    <asp:ListBox ID="lbExistCounters" runat="server" Rows="10" Width="250" SelectionMode="Multiple" /><br />
                                    <asp:Button ID="btnRightCnt" runat="server" Text="&gt;" OnClientClick="return TrafAdd('lbExistCounters', false);" />
                                    <asp:Button ID="btnLeftCnt" runat="server" Text="&lt;" OnClientClick="return TrafRemove(false);" />
                                    <asp:Button ID="btnAllCnt" runat="server" Text="&gt;&gt;" OnClientClick="return TrafAdd('lbExistCounters', true);" />
                                    <asp:Button ID="btnFillCnt" runat="server" Text="&lt;&lt;" OnClientClick="return TrafReturn('lbExistCounters');" />
                                </ContentTemplate>
                            </ajaxToolkit:TabPanel>
                        </ajaxToolkit:TabContainer>
                    </td>
                    <td>
                        <asp:Label ID="lblSelectedCounters" runat="server" /><br />
                        <asp:ListBox ID="lbSelectedCounters" runat="server" Rows="12" Width="250" /><br />
                        <asp:Button ID="btnUp" runat="server" OnClientClick="return TrafShift(-1);" />
                        <asp:Button ID="btnDown" runat="server" OnClientClick="return TrafShift(1);" />
                        <asp:Button ID="btnClear" runat="server" Text="X" OnClientClick="return TrafRemove(true);" />
                    </td>
                </tr>
            </table>
            <asp:Button ID="btnDef" runat="server" OnClick="btnDef_Click" CausesValidation="false" />
            <uc:DatePeriod ID="Period" runat="server" OnBtnShowClick="btnShow_Click" OnBtnDateNowClick="btnDateNow_Click"
                OnBtnDateYestClick="btnDateYest_Click" OnBtnThisMonthClick="btnThisMonth_Click" OnBtnLastMonthClick="btnLastMonth_Click"
                BtnShow-Text="Show" BtnDateNow-Text="Today" BtnDateYest-Text="Yesterday" BtnThisMonth-Text="This month" BtnLastMonth-Text="Last month" />
        </asp:Panel>
        <asp:Panel ID="pnlErrorArea" runat="server" />
        <div id="divData" runat="server" visible="false">
            <div class="gridCaption"><asp:Label ID="lblCapData" runat="server" /></div>
            <table id="tblData" runat="server"></table>
        </div>
    </div>
</asp:Content>
