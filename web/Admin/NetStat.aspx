<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_NetStat" %>
<%@ Register Src="~/Controls/DateTimePeriod.ascx" TagPrefix="uc" TagName="DateTimePeriod" %>
<%@ Register Src="~/Controls/ReportingControl2.ascx" TagPrefix="uc" TagName="ReportingControl2" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Assembly="ZedGraph.Web" Namespace="ZedGraph.Web" TagPrefix="zgw" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <div id="divCntx" runat="server">
        <div class="lgrtit"><asp:Label ID="lblParam" runat="server" /></div>
        <table>
            <tr>
                <td><asp:Label ID="lblTypeRepTitle" runat="server" /></td>
                <td>
                    <asp:DropDownList ID="ddListTypeRep" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTypeRep_Index_Changed">
                        <asp:ListItem>Clients</asp:ListItem>
                        <asp:ListItem>Switches</asp:ListItem>
                        <asp:ListItem>Interfaces</asp:ListItem>
                        <asp:ListItem>Clients by MAC</asp:ListItem>
                    </asp:DropDownList>
                </td>
            </tr>
        </table>
        <div id="TPR2Group" runat="server">
            <asp:Label ID="lblUserGroup" runat="server" />
            <asp:DropDownList ID="ddlUserGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUserGroup_SelectedIndexChanged" />
        </div>
        <div>
            <asp:Label ID="lblList2Title" runat="server" />
            <asp:DropDownList ID="ddList2" runat="server" />
        </div>
        <uc:DateTimePeriod ID="Period" runat="server" />
        <table>
            <tr>
                <td><asp:Label ID="lblHost" runat="server" /></td>
                <td><asp:TextBox ID="tbHost" runat="server" /></td>
                <td><asp:Label ID="lblProto" runat="server" /></td>
                <td><asp:DropDownList ID="ddlProto" runat="server" /> <asp:TextBox ID="ntbProto" runat="server" Width="40" /></td>
                <td><asp:Label ID="lblLocPort" runat="server" /></td>
                <td><asp:TextBox ID="ntbLocPort" runat="server" Width="50" /></td>
                <td><asp:Label ID="lblPeerPort" runat="server" /></td>
                <td><asp:TextBox ID="ntbPeerPort" runat="server" Width="50" /></td>
                <td><asp:Button ID="btnClear" runat="server" CausesValidation="false"
                    OnClientClick="var f = this.form; f.elements[this.name.replace('btnClear', 'tbHost')].value = ''; f.elements[this.name.replace('btnClear', 'ntbProto')].value = ''; f.elements[this.name.replace('btnClear', 'ntbLocPort')].value = ''; f.elements[this.name.replace('btnClear', 'ntbPeerPort')].value = ''; return false;" /></td>
            </tr>
        </table>
        <table>
            <tr>
                <td>Sort by:</td>
                <td><asp:DropDownList ID="ddListSort" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlListSort_Index_Changed" /></td>
                <td>Unit:</td>
                <td>
                    <asp:DropDownList ID="ddlUnit" runat="server">
                        <asp:ListItem>Auto</asp:ListItem>
                        <asp:ListItem>Bytes</asp:ListItem>
                        <asp:ListItem>KB</asp:ListItem>
                        <asp:ListItem>MB</asp:ListItem>
                        <asp:ListItem>GB</asp:ListItem>
                    </asp:DropDownList>
                </td>
                <td>View:</td>
                <td><asp:DropDownList ID="ddlTypeRep" runat="server" /></td>
                <td><asp:CheckBox ID="cbPackets" runat="server" Text="Packets" /></td>
                <td><asp:CheckBox ID="cbExtInfo" runat="server" Text="Extended information" /></td>
                <td><asp:CheckBox ID="cbScale" runat="server" Text="Same scale on every page" /></td>
            </tr>
        </table>
        <asp:Button ID="btnShow" runat="server" Text="Show" OnClick="btnShow_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
        <asp:Panel ID="pnlErrorArea" runat="server" Visible="false" />
        <asp:HiddenField ID="gsView" runat="server" Value="svTable" />
        <asp:HiddenField ID="hfPages" runat="server" Value="0" />
        <asp:HiddenField ID="hfCurrPage" runat="server" Value="0" />
        <asp:HiddenField ID="hfMax" runat="server" Value="0" />
        <asp:HiddenField ID="hfMaxSort" runat="server" Value="0" />
        <asp:HiddenField ID="hfMaxGraf" runat="server" Value="0" />
        <asp:HiddenField ID="hfd1" runat="server" />
        <asp:HiddenField ID="hfd2" runat="server" />
        <asp:HiddenField ID="hfScale" runat="server" Value="1" />
        <asp:HiddenField ID="hfBaseSort" runat="server" Value="0" />
        <div id="divData" runat="server" visible="false">
            <uc:ReportingControl2 ID="ReportingControl1" runat="server" OnButtonsClicked="ReportingControl_ButtonsClicked" />
            <ajaxToolkit:TabContainer ID="Tabs1" runat="server" AutoPostBack="true" OnActiveTabChanged="Tabs1_ActiveTabChanged">
                <ajaxToolkit:TabPanel ID="TabPanel1" runat="server">
                    <ContentTemplate>
                        <asp:GridView ID="gv" runat="server" DataSourceID="ods" AutoGenerateColumns="false" AllowPaging="true"
                            AllowSorting="true" CssClass="gridStyle" OnRowDataBound="gv_RowDataBound">
                            <Columns>
                                <asp:TemplateField />
                                <asp:BoundField DataField="PeerIP" SortExpression="PeerIP" HeaderText="PeerIP" />
                                <asp:TemplateField SortExpression="Host" HeaderText="Host" />
                                <asp:BoundField DataField="IPProto" SortExpression="IPProto" HeaderText="IPProto" />
                                <asp:BoundField DataField="Rx" SortExpression="Rx" HeaderText="Rx" />
                                <asp:TemplateField SortExpression="RxPackets" HeaderText="RxPackets"><ItemTemplate><%# ((System.Data.DataRowView)Container.DataItem).Row.Table.Columns.Contains("RxPackets") ? HttpUtility.HtmlEncode(Eval("RxPackets").ToString()) : "" %></ItemTemplate></asp:TemplateField>
                                <asp:BoundField DataField="Tx" SortExpression="Tx" HeaderText="Tx" />
                                <asp:TemplateField SortExpression="TxPackets" HeaderText="TxPackets"><ItemTemplate><%# ((System.Data.DataRowView)Container.DataItem).Row.Table.Columns.Contains("TxPackets") ? HttpUtility.HtmlEncode(Eval("TxPackets").ToString()) : "" %></ItemTemplate></asp:TemplateField>
                                <asp:TemplateField SortExpression="Tariff" HeaderText="Tariff" />
                                <asp:BoundField DataField="ObjectName" SortExpression="ObjectName" HeaderText="ObjectName" />
                                <asp:TemplateField SortExpression="LocIP" HeaderText="LocIP" />
                                <asp:BoundField DataField="Time1" SortExpression="Time1" HeaderText="Time1" />
                                <asp:TemplateField SortExpression="Route" HeaderText="Route"><ItemTemplate><%# ((System.Data.DataRowView)Container.DataItem).Row.Table.Columns.Contains("Route") ? HttpUtility.HtmlEncode(Eval("Route").ToString()) : "" %></ItemTemplate></asp:TemplateField>
                                <asp:TemplateField SortExpression="LocMAC" HeaderText="LocMAC"><ItemTemplate><%# ((System.Data.DataRowView)Container.DataItem).Row.Table.Columns.Contains("LocMAC") ? HttpUtility.HtmlEncode(Eval("LocMAC").ToString()) : "" %></ItemTemplate></asp:TemplateField>
                                <asp:TemplateField SortExpression="SpeedLimitRx" HeaderText="SpeedLimitRx" />
                            </Columns>
                        </asp:GridView>
                        <asp:ObjectDataSource ID="ods" runat="server" TypeName="TIDataObjects.NetStatData" SelectMethod="GetData"
                            SelectCountMethod="GetCountRecords" EnablePaging="true" SortParameterName="sortExpression"
                            OnObjectCreating="ods_ObjectCreating" />
                    </ContentTemplate>
                </ajaxToolkit:TabPanel>
                <ajaxToolkit:TabPanel ID="TabPanel2" runat="server">
                    <ContentTemplate>
                        <div id="divNavBarG" runat="server" visible="false">
                            <asp:Button ID="btnStartG" runat="server" Text="|&lt;" OnClick="btnStart_Click" />
                            <asp:Button ID="btnPrevG" runat="server" Text="&lt;" OnClick="btnPrev_Click" />
                            <asp:Label ID="lblCap1G" runat="server" />
                            <asp:DropDownList ID="ddlCurrPageG" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCurrPage_SelectedIndexChanged" />
                            <asp:Label ID="lblCap2G" runat="server" />
                            <asp:Button ID="btnNextG" runat="server" Text="&gt;" OnClick="btnNext_Click" />
                            <asp:Button ID="btnEndG" runat="server" Text="&gt;|" OnClick="btnEnd_Click" />
                        </div>
                        <zgw:ZedGraphWeb ID="ccCSG" runat="server" Width="800" Height="450" />
                    </ContentTemplate>
                </ajaxToolkit:TabPanel>
                <ajaxToolkit:TabPanel ID="TabPanel3" runat="server">
                    <ContentTemplate>
                        <zgw:ZedGraphWeb ID="ccCSD" runat="server" Width="800" Height="450" />
                    </ContentTemplate>
                </ajaxToolkit:TabPanel>
            </ajaxToolkit:TabContainer>
        </div>
    </div>
</asp:Content>
