<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_Proxy" %>
<%@ Register Src="~/Controls/DateTimePeriod.ascx" TagPrefix="uc" TagName="DateTimePeriod" %>
<%@ Register Src="~/Controls/ExcelPrintControl.ascx" TagPrefix="uc" TagName="ExcelPrintControl" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <div id="divCntx" runat="server">
        <div class="lgrtit"><asp:Label ID="lblParam" runat="server" /></div>
        <table>
            <tr>
                <td><asp:Label ID="lblUserGroup" runat="server" /></td>
                <td><asp:DropDownList ID="ddlUserGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUserGroup_SelectedIndexChanged" /></td>
                <td><asp:Label ID="lblUser" runat="server" /></td>
                <td><asp:DropDownList ID="ddlUser" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblHost" runat="server" /></td>
                <td>
                    <asp:TextBox ID="txbHost" runat="server" />
                    <asp:Button ID="btnHostClear" runat="server" CausesValidation="false"
                        OnClientClick="this.form.elements[this.name.replace('btnHostClear', 'txbHost')].value = ''; return false;" />
                </td>
                <td><asp:Label ID="lblType" runat="server" /></td>
                <td><asp:DropDownList ID="ddListContType" runat="server" /></td>
            </tr>
        </table>
        <uc:DateTimePeriod ID="Period" runat="server" />
        <asp:Button ID="btnShow" runat="server" Text="Show" OnClick="btnShow_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
        <asp:Panel ID="pnlErrorArea" runat="server" Visible="false" />
        <asp:Panel ID="divData" runat="server" Visible="false">
            <uc:ExcelPrintControl ID="ReportingControl1" runat="server" OnButtonsClicked="ReportingControl_ButtonsClicked" />
            <asp:GridView ID="gv" runat="server" DataSourceID="ods" AutoGenerateColumns="false" AllowPaging="true"
                AllowSorting="true" CssClass="gridStyle" OnRowDataBound="gv_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="Time" SortExpression="Time" HeaderText="Time" />
                    <asp:BoundField DataField="UserName" SortExpression="UserName" HeaderText="UserName" />
                    <asp:BoundField DataField="Method" SortExpression="Method" HeaderText="Method" />
                    <asp:BoundField DataField="RespStatus" SortExpression="RespStatus" HeaderText="RespStatus" />
                    <asp:BoundField DataField="Rx" SortExpression="Rx" HeaderText="Rx" />
                    <asp:BoundField DataField="Tx" SortExpression="Tx" HeaderText="Tx" />
                    <asp:BoundField DataField="CacheRead" SortExpression="CacheRead" HeaderText="CacheRead" />
                    <asp:TemplateField SortExpression="RelURI" HeaderText="RelURI" />
                    <asp:BoundField DataField="HostIP" SortExpression="HostIP" HeaderText="HostIP" HtmlEncode="false" />
                    <asp:BoundField DataField="CacheStatus" SortExpression="CacheStatus" HeaderText="CacheStatus" />
                    <asp:BoundField DataField="CacheRule" SortExpression="CacheRule" HeaderText="CacheRule" />
                    <asp:BoundField DataField="ContType" SortExpression="ContType" HeaderText="ContType" />
                    <asp:BoundField DataField="RespContType" SortExpression="RespContType" HeaderText="RespContType" />
                    <asp:BoundField DataField="RespCharSet" SortExpression="RespCharSet" HeaderText="RespCharSet" />
                    <asp:BoundField DataField="RespContentEncoding" SortExpression="RespContentEncoding" HeaderText="RespContentEncoding" />
                    <asp:BoundField DataField="UserAgent" SortExpression="UserAgent" HeaderText="UserAgent" />
                    <asp:BoundField DataField="Redirect" SortExpression="Redirect" HeaderText="Redirect" />
                    <asp:BoundField DataField="Filter" SortExpression="Filter" HeaderText="Filter" />
                    <asp:BoundField DataField="Reffered" SortExpression="Reffered" HeaderText="Reffered" />
                    <asp:BoundField DataField="SpeedLimitRx" SortExpression="SpeedLimitRx" HeaderText="SpeedLimitRx" />
                    <asp:BoundField DataField="SpeedLimitTx" SortExpression="SpeedLimitTx" HeaderText="SpeedLimitTx" />
                    <asp:BoundField DataField="Route" SortExpression="Route" HeaderText="Route" />
                    <asp:BoundField DataField="Forward" SortExpression="Forward" HeaderText="Forward" />
                </Columns>
            </asp:GridView>
            <asp:ObjectDataSource ID="ods" runat="server" TypeName="GalleTia.Portal.BLL.Proxy.BusinessObject"
                SelectMethod="GetData" SelectCountMethod="GetItemsCount" EnablePaging="true" SortParameterName="sortExpression"
                OnObjectCreating="ods_ObjectCreating" />
        </asp:Panel>
    </div>
</asp:Content>
