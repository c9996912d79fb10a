<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GalleTia.Portal.UI.Admin.AntiVirus" %>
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
        </table>
        <uc:DateTimePeriod ID="Period" runat="server" />
        <asp:Button ID="btnShow" runat="server" Text="Show" OnClick="btnShow_Click" />
        <asp:Panel ID="pnlErrorArea" runat="server" Visible="false" />
        <div id="divData" runat="server" visible="false">
            <uc:ExcelPrintControl ID="ReportingControl1" runat="server" OnButtonsClicked="ReportingControl_ButtonsClicked" />
            <asp:GridView ID="gv" runat="server" DataSourceID="ods" AutoGenerateColumns="false"
                AllowPaging="true" AllowSorting="true" CssClass="gridStyle" Width="100%"
                EmptyDataText="There are no data" OnRowDataBound="gv_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="Time" HeaderText="Time" SortExpression="Time" />
                    <asp:BoundField DataField="Client" HeaderText="Client" SortExpression="Client" />
                    <asp:BoundField DataField="Engine" HeaderText="Engine" SortExpression="Engine" />
                    <asp:BoundField DataField="Service" HeaderText="Service" SortExpression="Service" />
                    <asp:BoundField DataField="VirType" HeaderText="Type" SortExpression="VirType" />
                    <asp:BoundField DataField="VirSubType" HeaderText="Kind" SortExpression="VirSubType" />
                    <asp:BoundField DataField="VirName" HeaderText="Name" SortExpression="VirName" />
                    <asp:BoundField DataField="Action" HeaderText="Action" SortExpression="Action" />
                    <asp:BoundField DataField="Source" HeaderText="Source" SortExpression="Source" />
                </Columns>
            </asp:GridView>
        </div>
        <asp:ObjectDataSource ID="ods" runat="server" TypeName="GalleTia.Portal.BLL.Antivirus.BusinessObject"
            SelectMethod="GetData" SelectCountMethod="GetItemsCount" EnablePaging="true"
            SortParameterName="sortExpression" StartRowIndexParameterName="startRowIndex"
            MaximumRowsParameterName="maximumRows" OnObjectCreating="ods_ObjectCreating" />
    </div>
</asp:Content>
