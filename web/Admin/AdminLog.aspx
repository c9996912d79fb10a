<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_AdminLog" %>
<%@ Register Src="~/Admin/IsAdmMsgPanelUC.ascx" TagPrefix="uc" TagName="IsAdmMsgPanel" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <uc:IsAdmMsgPanel ID="IsAdmMsgPanel1" runat="server" />
    <div id="divAllData" runat="server">
        <table>
            <tr>
                <td><asp:Label ID="FormFromDate" runat="server" /></td>
                <td>
                    <asp:TextBox ID="txbFDateStart" runat="server" Width="90" />
                    <asp:RequiredFieldValidator ID="valFromDate1" runat="server" ControlToValidate="txbFDateStart" Display="Dynamic" Text="*" />
                    <asp:CompareValidator ID="valFromDate2" runat="server" ControlToValidate="txbFDateStart" Operator="DataTypeCheck" Type="Date" Display="Dynamic" Text="*" />
                </td>
                <td><asp:Label ID="FormToDate" runat="server" /></td>
                <td>
                    <asp:TextBox ID="txbFDateEnd" runat="server" Width="90" />
                    <asp:RequiredFieldValidator ID="valToDate1" runat="server" ControlToValidate="txbFDateEnd" Display="Dynamic" Text="*" />
                    <asp:CompareValidator ID="valToDate2" runat="server" ControlToValidate="txbFDateEnd" Operator="DataTypeCheck" Type="Date" Display="Dynamic" Text="*" />
                </td>
                <td>
                    <asp:Button ID="btnShow" runat="server" />
                    <asp:Button ID="btnDateNow" runat="server" CausesValidation="false" />
                    <asp:Button ID="btnDateYest" runat="server" CausesValidation="false" />
                    <asp:Button ID="btnThisMonth" runat="server" CausesValidation="false" />
                    <asp:Button ID="btnLastMonth" runat="server" CausesValidation="false" />
                </td>
            </tr>
        </table>
        <asp:ObjectDataSource ID="dsAdminLog" runat="server" TypeName="TIDataObjects.AdminLog" SelectMethod="GetData"
            EnablePaging="true" SelectCountMethod="GetCountRecords" SortParameterName="sortExpression"
            StartRowIndexParameterName="startRowIndex" MaximumRowsParameterName="maximumRows"
            OnObjectCreating="dsAdminLog_ObjectCreating" />
        <asp:GridView ID="gvAdminLog" runat="server" DataSourceID="dsAdminLog" AutoGenerateColumns="false"
            AllowPaging="true" CssClass="gridStyle" Visible="false">
            <Columns>
                <asp:TemplateField HeaderText="Time">
                    <ItemTemplate><%# GetLocTime(Container.DataItem) %></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="Login" HeaderText="Administrator" />
                <asp:TemplateField HeaderText="Change">
                    <ItemTemplate><%# GetEventText(Container.DataItem) %></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="PermLevel" HeaderText="Level" />
                <asp:BoundField DataField="AdminGroup" HeaderText="Group" />
            </Columns>
        </asp:GridView>
    </div>
</asp:Content>
