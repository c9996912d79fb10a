<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_traff" ValidateRequest="false" EnableEventValidation="false" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Assembly="ZedGraph.Web" Namespace="ZedGraph.Web" TagPrefix="zgw" %>
<%@ Register Src="~/Controls/DateTimePeriod.ascx" TagPrefix="uc" TagName="DateTimePeriod" %>
<%@ Register Src="~/Controls/ReportingControl2.ascx" TagPrefix="uc" TagName="ReportingControl2" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript" src="TrafParams.js"></script>
    <asp:Label ID="lblNoInfo" runat="server" Visible="false" />
    <div id="divCntx" runat="server">
        <asp:HiddenField ID="hfLsts" runat="server" Value="0" />
        <div class="lbtitle"><asp:Label ID="lblParam" runat="server" /></div>
        <asp:Panel ID="pnlParam" runat="server">
            <uc:DateTimePeriod ID="Period" runat="server" />
            <table>
                <tr>
                    <td><asp:Label ID="lblTypeRep" runat="server" /></td>
                    <td><asp:DropDownList ID="ddlTypeRep" runat="server" /></td>
                    <td><asp:CheckBox ID="cbSort" runat="server" Checked="true" /></td>
                    <td><asp:CheckBox ID="cbScale" runat="server" Checked="true" /></td>
                    <td><asp:DropDownList ID="ddlTariff" runat="server" /></td>
                </tr>
            </table>
            <asp:Panel ID="pnlCTr" runat="server">
                <asp:CheckBox ID="cbRx" runat="server" Checked="true" />
                <asp:CheckBox ID="cbTx" runat="server" Checked="true" />
                <asp:CheckBox ID="cbCache" runat="server" Checked="true" />
                <asp:CheckBox ID="cbRxMail" runat="server" Checked="true" />
                <asp:CheckBox ID="cbAccrued" runat="server" />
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
            <asp:Button ID="btBuildReport" runat="server" Text="OK" OnClick="btnStart_Click" />
        </asp:Panel>
        <asp:Panel ID="pnlErrorArea" runat="server" />
        <asp:HiddenField ID="gsView" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" Value="0" />
        <asp:HiddenField ID="hfPages" runat="server" Value="0" />
        <asp:HiddenField ID="hfBaseSort" runat="server" />
        <div id="divData" runat="server" visible="false">
            <ajaxToolkit:TabContainer ID="Tabs1" runat="server" AutoPostBack="true" OnActiveTabChanged="Tabs1_ActiveTabChanged">
                <ajaxToolkit:TabPanel ID="TabPanel1" runat="server">
                    <ContentTemplate>
                        <uc:ReportingControl2 ID="ReportingControl1" runat="server" OnButtonsClicked="ReportingControl_ButtonsClicked" BtPrintCurrentVisible="false" BtExportCurrentVisible="false" />
                        <asp:ObjectDataSource ID="ods" runat="server" TypeName="TIDataObjects.TrafData" SelectMethod="GetData" SortParameterName="sortExpression" OnObjectCreated="ods_ObjectCreated" />
                        <asp:GridView ID="gv" runat="server" DataSourceID="ods" AutoGenerateColumns="false" AllowSorting="true" CssClass="gridStyle" OnRowDataBound="gv_RowDataBound">
                            <Columns>
                                <asp:BoundField DataField="DisplayName" SortExpression="DisplayName" />
                                <asp:BoundField DataField="RxBytes" SortExpression="RxBytes" ItemStyle-HorizontalAlign="Right" />
                                <asp:BoundField DataField="TxBytes" SortExpression="TxBytes" ItemStyle-HorizontalAlign="Right" />
                                <asp:BoundField DataField="CacheBytes" SortExpression="CacheBytes" ItemStyle-HorizontalAlign="Right" />
                                <asp:BoundField DataField="RxMailBytes" SortExpression="RxMailBytes" ItemStyle-HorizontalAlign="Right" />
                                <asp:BoundField DataField="TxMailBytes" SortExpression="TxMailBytes" ItemStyle-HorizontalAlign="Right" />
                                <asp:BoundField DataField="BillTraffic" SortExpression="BillTraffic" ItemStyle-HorizontalAlign="Right" />
                                <asp:BoundField DataField="MoneyTraffic" SortExpression="MoneyTraffic" ItemStyle-HorizontalAlign="Right" />
                                <asp:BoundField DataField="MoneyTime" SortExpression="MoneyTime" ItemStyle-HorizontalAlign="Right" />
                            </Columns>
                        </asp:GridView>
                    </ContentTemplate>
                </ajaxToolkit:TabPanel>
                <ajaxToolkit:TabPanel ID="TabPanel2" runat="server">
                    <ContentTemplate>
                        <zgw:ZedGraphWeb ID="ccCSG" runat="server" Width="800" Height="400" RenderMode="ImageTag" />
                        <div id="divNavBarG" runat="server" visible="false">
                            <asp:Button ID="btnStartG" runat="server" Text="|&lt;" OnClick="btnStart_Click" />
                            <asp:Button ID="btnPrevG" runat="server" Text="&lt;" OnClick="btnPrev_Click" />
                            <asp:Label ID="lblCap1G" runat="server" />
                            <asp:DropDownList ID="ddlCurrPageG" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCurrPage_SelectedIndexChanged" />
                            <asp:Label ID="lblCap2G" runat="server" />
                            <asp:Button ID="btnNextG" runat="server" Text="&gt;" OnClick="btnNext_Click" />
                            <asp:Button ID="btnEndG" runat="server" Text="&gt;|" OnClick="btnEnd_Click" />
                        </div>
                    </ContentTemplate>
                </ajaxToolkit:TabPanel>
                <ajaxToolkit:TabPanel ID="TabPanel3" runat="server">
                    <ContentTemplate>
                        <zgw:ZedGraphWeb ID="ccCSD" runat="server" Width="800" Height="400" RenderMode="ImageTag" />
                    </ContentTemplate>
                </ajaxToolkit:TabPanel>
            </ajaxToolkit:TabContainer>
        </div>
    </div>
</asp:Content>
