<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="User_traff" %>
<%@ Register Src="~/Controls/DateTimePeriod.ascx" TagPrefix="uc" TagName="DateTimePeriod" %>
<%@ Register Src="~/Controls/ReportingControl2.ascx" TagPrefix="uc" TagName="ReportingControl2" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <div id="divCntx" runat="server">
        <div class="lgrtit"><asp:Label ID="lblParam" runat="server" /></div>
        <table>
            <tr>
                <td><uc:DateTimePeriod ID="Period" runat="server" /></td>
                <td>
                    <asp:Panel ID="pnlGrTime" runat="server">
                        <asp:RadioButtonList ID="rblGrTime" runat="server" RepeatDirection="Horizontal" />
                    </asp:Panel>
                </td>
                <td><asp:Button ID="btnShow" runat="server" Text="Show" OnClick="btnShow_Click" /></td>
            </tr>
        </table>
        <div id="divData" runat="server">
            <asp:Panel ID="Panel1" runat="server" Visible="false">
                <uc:ReportingControl2 ID="ReportingControl1" runat="server" OnButtonsClicked="ReportingControl_ButtonsClicked"
                    BtPrintCurrentVisible="false" BtExportCurrentVisible="false" />
                <asp:ObjectDataSource ID="ods" runat="server" TypeName="TIDataObjects.TrafTimeData" SelectMethod="GetData"
                    SortParameterName="sortExpression" OnObjectCreating="ods_ObjectCreated" />
                <asp:GridView ID="gv" runat="server" DataSourceID="ods" AutoGenerateColumns="false" AllowSorting="true"
                    ShowFooter="true" CssClass="gridStyle" OnRowDataBound="gv_RowDataBound" OnSorting="gv_Sorting">
                    <Columns>
                        <asp:BoundField DataField="Interval" HeaderText="Interval" SortExpression="Interval" />
                        <asp:BoundField DataField="RxBytes" HeaderText="Received" SortExpression="RxBytes" ItemStyle-HorizontalAlign="Right" />
                        <asp:BoundField DataField="TxBytes" HeaderText="Sent" SortExpression="TxBytes" ItemStyle-HorizontalAlign="Right" />
                        <asp:BoundField DataField="CacheBytes" HeaderText="Cache" SortExpression="CacheBytes" ItemStyle-HorizontalAlign="Right" />
                        <asp:BoundField DataField="RxMailBytes" HeaderText="SMTP received" SortExpression="RxMailBytes" ItemStyle-HorizontalAlign="Right" />
                        <asp:BoundField DataField="TxMailBytes" HeaderText="SMTP sent" SortExpression="TxMailBytes" ItemStyle-HorizontalAlign="Right" />
                        <asp:BoundField DataField="BillTraffic" HeaderText="Charged traffic" SortExpression="BillTraffic" ItemStyle-HorizontalAlign="Right" />
                    </Columns>
                </asp:GridView>
            </asp:Panel>
        </div>
    </div>
</asp:Content>
