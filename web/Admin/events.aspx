<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_events" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" Visible="false" />
    <div id="divCntx" runat="server">
        <div class="lgrtit"><asp:Label ID="lblParam" runat="server" /></div>
        <table>
            <tr>
                <td><asp:Label ID="lblEventsType" runat="server" /></td>
                <td><asp:DropDownList ID="ddlEventsType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEventsType_SelectedIndexChanged" /></td>
                <td><asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_Click" /></td>
            </tr>
        </table>
        <asp:GridView ID="gvRep" runat="server" DataSourceID="odsRep" EnableViewState="false" AutoGenerateColumns="false" AllowSorting="true"
            AllowPaging="true" PageSize="25" CssClass="gridStyle" OnRowDataBound="gvRep_RowDataBound">
            <Columns>
                <asp:BoundField DataField="Type" SortExpression="Type" HeaderText="Type" />
                <asp:BoundField DataField="Time" SortExpression="Time" HeaderText="Time" />
                <asp:BoundField DataField="Description" SortExpression="Description" HeaderText="Description" />
            </Columns>
        </asp:GridView>
        <asp:ObjectDataSource ID="odsRep" runat="server" TypeName="TIEvents.edata" SelectMethod="GetData"
            OnObjectCreated="odsRep_ObjectCreated" />
    </div>
</asp:Content>
