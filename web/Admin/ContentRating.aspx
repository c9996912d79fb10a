<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GalleTia.Portal.UI.Admin.ContentRating" %>
<%@ Register Src="~/Controls/DateTimePeriod.ascx" TagName="DateTimePeriod" TagPrefix="uc" %>
<%@ Register Src="~/Controls/Print.ascx" TagName="Print" TagPrefix="uc" %>
<%@ Register Src="~/Controls/ExcelExport.ascx" TagName="ExcelExport" TagPrefix="uc" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Panel ID="pnlErrorArea" runat="server" Visible="false" />
    <asp:Label ID="lblParam" runat="server" CssClass="lbtitle" />
    <uc:DateTimePeriod ID="Period" runat="server" />
    <table>
        <tr>
            <td><asp:Label ID="lblUserGroup" runat="server" /></td>
            <td>
                <asp:DropDownList ID="ddlUserGroup" runat="server" AutoPostBack="true"
                    OnSelectedIndexChanged="ddlUserGroup_SelectedIndexChanged" />
            </td>
        </tr>
        <tr>
            <td><asp:Label ID="lblUser" runat="server" /></td>
            <td><asp:DropDownList ID="ddlUser" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblHost" runat="server" /></td>
            <td>
                <asp:TextBox ID="txbHost" runat="server" />
                <asp:Button ID="btnHostClear" runat="server" OnClick="btnHostClear_Click" CausesValidation="false" />
            </td>
        </tr>
        <tr>
            <td><asp:Label ID="lblType" runat="server" /></td>
            <td><asp:DropDownList ID="ddListContType" runat="server" /></td>
        </tr>
        <tr>
            <td>Requests:</td>
            <td>
                <asp:DropDownList ID="ddlRequestsType" runat="server">
                    <asp:ListItem Text="All" Value="all" />
                    <asp:ListItem Text="Blocked" Value="blocked" />
                </asp:DropDownList>
            </td>
        </tr>
        <tr>
            <td>Order:</td>
            <td>
                <asp:DropDownList ID="ddlRequestsSortType" runat="server">
                    <asp:ListItem Text="New first" Value="new" />
                    <asp:ListItem Text="Old first" Value="old" />
                </asp:DropDownList>
            </td>
        </tr>
    </table>
    <asp:Button ID="btBuildReport" runat="server" Text="View report" OnClick="btBuildReport_Click" />
    <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
    <asp:Panel ID="errorPanel" runat="server" Visible="false">
        <asp:Label ID="lblErrorMessage" runat="server" ForeColor="Red" />
    </asp:Panel>
    <asp:Panel ID="dataPanel" runat="server" Visible="false">
        <uc:Print ID="Print1" runat="server" OnButtonPrintAllClick="Print_ButtonPrintAllClick"
            OnButtonPrintCurrentClick="Print_ButtonPrintCurrentClick" />
        <uc:ExcelExport ID="ExcelExport1" runat="server" OnButtonExportAllClick="ExcelExport_ButtonExportAllClick"
            OnButtonExportCurrentClick="ExcelExport_ButtonExportCurrentClick" />
        <div class="gridCaption">
            <asp:Label ID="lblCaptionFirstPart" runat="server" CssClass="gridCaptionFirstPart" />
            <asp:Label ID="lblCaptionSecondPart" runat="server" CssClass="gridCaptionSecondPart" />
        </div>
        <asp:GridView ID="gridView" runat="server" DataSourceID="ods" AutoGenerateColumns="false" AllowPaging="true"
            AllowSorting="true" CssClass="gridStyle" EmptyDataText="No data"
            OnRowDataBound="gridView_RowDataBound" OnSorting="gridView_Sorting" OnPageIndexChanging="gridView_PageIndexChanging">
            <Columns>
                <asp:BoundField DataField="Time" HeaderText="Time" SortExpression="Time" />
                <asp:TemplateField />
                <asp:BoundField DataField="UserName" HeaderText="Client" SortExpression="UserName" />
                <asp:BoundField DataField="Host" HeaderText="Host" SortExpression="Host" />
                <asp:TemplateField HeaderText="Request" SortExpression="Request" />
                <asp:BoundField DataField="Engine" HeaderText="Engine" />
                <asp:BoundField DataField="ContentName" HeaderText="Rating" SortExpression="ContentName" />
                <asp:BoundField DataField="FilterName" HeaderText="Filter" SortExpression="FilterName" />
                <asp:BoundField DataField="IsBlocked" HeaderText="Status" SortExpression="IsBlocked" />
            </Columns>
        </asp:GridView>
        <asp:ObjectDataSource ID="ods" runat="server" TypeName="GalleTia.Portal.BLL.ContentRating.ContentRatingMain"
            SelectMethod="GetData" SortParameterName="sortExpression"
            OnObjectCreating="ods_ObjectCreating" OnSelecting="ods_Selecting" />
    </asp:Panel>
</asp:Content>
