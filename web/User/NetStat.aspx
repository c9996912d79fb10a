<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="UserNetStat" %>
<%@ Register Src="~/Controls/DatePeriod.ascx" TagPrefix="uc" TagName="DatePeriod" %>
<%@ Register Src="~/Controls/ReportingControl.ascx" TagPrefix="uc" TagName="ReportingControl" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Assembly="ZedGraph.Web" Namespace="ZedGraph.Web" TagPrefix="zgw" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <div id="divCntx" runat="server">
        <div class="lgrtit"><asp:Label ID="lblParam" runat="server" /></div>
        <uc:DatePeriod ID="Period" runat="server" OnBtnShowClick="btnShow_Click" OnBtnDateNowClick="btnDateNow_Click"
            OnBtnDateYestClick="btnDateYest_Click" OnBtnThisMonthClick="btnThisMonth_Click" OnBtnLastMonthClick="btnLastMonth_Click" />
        <ajaxToolkit:TabContainer ID="Tabs" runat="server" ActiveTabIndex="1">
            <ajaxToolkit:TabPanel ID="tpFilter" runat="server">
                <ContentTemplate>
                    <table>
                        <tr>
                            <td class="lgray1"><asp:Label ID="lblHost" runat="server" /></td>
                            <td class="lgray2l"><asp:TextBox ID="tbHost" runat="server" /></td>
                            <td class="lgray1"><asp:Label ID="lblProto" runat="server" /></td>
                            <td class="lgray2l">
                                <asp:DropDownList ID="ddlProto" runat="server" />
                                <asp:TextBox ID="ntbProto" runat="server" Width="40" />
                            </td>
                        </tr>
                        <tr>
                            <td class="lgray1"><asp:Label ID="lblLocPort" runat="server" /></td>
                            <td class="lgray2l"><asp:TextBox ID="ntbLocPort" runat="server" Width="60" /></td>
                            <td class="lgray1"><asp:Label ID="lblPeerPort" runat="server" /></td>
                            <td class="lgray2l"><asp:TextBox ID="ntbPeerPort" runat="server" Width="60" /></td>
                        </tr>
                        <tr>
                            <td colspan="4">
                                <asp:Button ID="btnClear" runat="server" UseSubmitBehavior="false" CausesValidation="false"
                                    OnClientClick="var ids=['tbHost','ntbProto','ntbLocPort','ntbPeerPort'];for(var i=0;i<ids.length;i++){var b=document.querySelector('input[id$=_'+ids[i]+']');if(b)b.value='';}var p=document.querySelector('select[id$=_ddlProto]');if(p)p.selectedIndex=0;return false;" />
                            </td>
                        </tr>
                    </table>
                </ContentTemplate>
            </ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="tpSettings" runat="server">
                <ContentTemplate>
                    <table>
                        <tr>
                            <td class="lgray1"><asp:Label ID="lblSortTitle" runat="server" /></td>
                            <td class="lgray2l"><asp:DropDownList ID="ddListSort" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlListSort_Index_Changed" /></td>
                            <td class="lgray1"><asp:Label ID="lblScale" runat="server" /></td>
                            <td class="lgray2l"><asp:CheckBox ID="cbScale" runat="server" Checked="true" /></td>
                        </tr>
                        <tr>
                            <td class="lgray1"><asp:Label ID="lblTypeRep" runat="server" /></td>
                            <td class="lgray2l"><asp:DropDownList ID="ddlTypeRep" runat="server" /></td>
                            <td class="lgray1"><asp:Label ID="lblUnit" runat="server" /></td>
                            <td class="lgray2l"><asp:DropDownList ID="ddlUnit" runat="server" /></td>
                        </tr>
                    </table>
                </ContentTemplate>
            </ajaxToolkit:TabPanel>
        </ajaxToolkit:TabContainer>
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
        <div id="divData" runat="server">
            <ajaxToolkit:TabContainer ID="Tabs1" runat="server" Visible="false" AutoPostBack="true" OnActiveTabChanged="Tabs1_ActiveTabChanged">
                <ajaxToolkit:TabPanel ID="TabPanel1" runat="server">
                    <ContentTemplate>
                        <uc:ReportingControl ID="ReportingControl1" runat="server" OnButtonsClicked="ReportingControl_ButtonsClicked" />
                        <asp:ObjectDataSource ID="ods" runat="server" TypeName="TIDataObjects.NetStatData" SelectMethod="GetData"
                            EnablePaging="true" SelectCountMethod="GetCountRecords" SortParameterName="sortExpression"
                            StartRowIndexParameterName="startRowIndex" MaximumRowsParameterName="maximumRows"
                            OnObjectCreating="ods_ObjectCreating" />
                        <asp:GridView ID="gv" runat="server" DataSourceID="ods" AutoGenerateColumns="false" AllowPaging="true"
                            AllowSorting="true" CssClass="gridStyle" OnRowDataBound="gv_RowDataBound">
                            <Columns>
                                <asp:TemplateField />
                                <asp:TemplateField HeaderText="IP address" SortExpression="PeerIP" />
                                <asp:TemplateField HeaderText="Host" SortExpression="Host" />
                                <asp:BoundField DataField="IPProto" HeaderText="Protocol" SortExpression="IPProto" />
                                <asp:TemplateField HeaderText="Received" SortExpression="Rx" ItemStyle-HorizontalAlign="Right" />
                                <asp:TemplateField HeaderText="Sent" SortExpression="Tx" ItemStyle-HorizontalAlign="Right" />
                                <asp:TemplateField HeaderText="Tariff" SortExpression="Tariff" />
                                <asp:TemplateField HeaderText="Period" SortExpression="Time1" />
                            </Columns>
                        </asp:GridView>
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
                        <zgw:ZedGraphWeb ID="ccCSG" runat="server" Width="800" Height="400" RenderMode="ImageTag" Visible="false" />
                    </ContentTemplate>
                </ajaxToolkit:TabPanel>
                <ajaxToolkit:TabPanel ID="TabPanel3" runat="server">
                    <ContentTemplate>
                        <zgw:ZedGraphWeb ID="ccCSD" runat="server" Width="800" Height="400" RenderMode="ImageTag" Visible="false" />
                    </ContentTemplate>
                </ajaxToolkit:TabPanel>
            </ajaxToolkit:TabContainer>
        </div>
    </div>
</asp:Content>
