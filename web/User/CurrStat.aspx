<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="User_CurrStat" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <div id="divCntx" runat="server">
        <asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_Click" />
        <asp:ObjectDataSource ID="ods" runat="server" TypeName="TIFormattedDataObjects.CurrStatFormattedData" SelectMethod="GetData"
            EnablePaging="true" SelectCountMethod="GetCountRecords" SortParameterName="sortExpression"
            StartRowIndexParameterName="startRowIndex" MaximumRowsParameterName="maximumRows"
            OnObjectCreating="ods_ObjectCreating" />
        <asp:GridView ID="gvRepNetStat" runat="server" DataSourceID="ods" AutoGenerateColumns="false" AllowPaging="true"
            AllowSorting="true" Visible="false" CssClass="gridStyle" OnRowDataBound="gvRepNetStat_RowDataBound"
            OnPageIndexChanging="gvRepNetStat_PageIndexChanging">
            <Columns>
                <asp:TemplateField />
                <asp:BoundField DataField="PeerIP" HeaderText="Remote address" SortExpression="PeerIP" />
                <asp:TemplateField HeaderText="Host" SortExpression="Host" />
                <asp:BoundField DataField="PeerPort" HeaderText="Port" />
                <asp:BoundField DataField="RxBytes" HeaderText="Received" SortExpression="RxBytes" ItemStyle-HorizontalAlign="Right" />
                <asp:BoundField DataField="TxBytes" HeaderText="Sent" ItemStyle-HorizontalAlign="Right" />
                <asp:BoundField DataField="LastWrite" HeaderText="Last activity" SortExpression="LastWrite" />
            </Columns>
        </asp:GridView>
    </div>
</asp:Content>
