<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="User_Billing" %>
<%@ Register Src="~/Controls/DateTimePeriod.ascx" TagPrefix="uc" TagName="DateTimePeriod" %>
<%@ Register Src="~/Controls/ReportingControl2.ascx" TagPrefix="uc" TagName="ReportingControl2" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <div id="divCntx" runat="server">
        <div class="lgrtit"><asp:Label ID="lblParam" runat="server" /></div>
        <table>
            <tr>
                <td colspan="2"><uc:DateTimePeriod ID="Period" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1"><asp:Label ID="lblFlags" runat="server" /></td>
                <td class="lgray2l"><asp:DropDownList ID="ddlFlags" runat="server" /></td>
            </tr>
            <tr>
                <td colspan="2"><asp:Button ID="btnShow" runat="server" Text="Show" OnClick="btnShow_Click" /></td>
            </tr>
        </table>
        <asp:Panel ID="pBillingRep" runat="server" Visible="false">
            <uc:ReportingControl2 ID="ReportingControl1" runat="server" OnButtonsClicked="ReportingControl_ButtonsClicked" />
            <asp:ObjectDataSource ID="ods" runat="server" TypeName="TIDataObjects.BillingData" SelectMethod="GetData"
                EnablePaging="true" SelectCountMethod="GetCountRecords" SortParameterName="sortExpression"
                StartRowIndexParameterName="startRowIndex" MaximumRowsParameterName="maximumRows"
                OnObjectCreating="ods_ObjectCreating" />
            <asp:GridView ID="gvRepBilling" runat="server" DataSourceID="ods" AutoGenerateColumns="false" AllowPaging="true"
                AllowSorting="true" CssClass="gridStyle" OnRowDataBound="gvRepBilling_RowDataBound">
                <Columns>
                    <asp:TemplateField />
                    <asp:TemplateField />
                    <asp:TemplateField HeaderText="Time" SortExpression="Time" />
                    <asp:TemplateField Visible="false" />
                    <asp:TemplateField HeaderText="Event" SortExpression="ChangeFlag" />
                    <asp:TemplateField HeaderText="Balance" SortExpression="Balance" ItemStyle-HorizontalAlign="Right" />
                    <asp:TemplateField HeaderText="Cash" SortExpression="Cash" ItemStyle-HorizontalAlign="Right" />
                    <asp:TemplateField HeaderText="Traffic cost" SortExpression="MoneyTraffic" ItemStyle-HorizontalAlign="Right" />
                    <asp:TemplateField HeaderText="Time cost" SortExpression="MoneyTime" ItemStyle-HorizontalAlign="Right" />
                    <asp:TemplateField Visible="false" />
                    <asp:TemplateField />
                </Columns>
            </asp:GridView>
        </asp:Panel>
    </div>
</asp:Content>
