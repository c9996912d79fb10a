<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_Billing" %>
<%@ Register Src="~/Controls/DateTimePeriod.ascx" TagPrefix="uc" TagName="DateTimePeriod" %>
<%@ Register Src="~/Controls/ReportingControl2.ascx" TagPrefix="uc" TagName="ReportingControl2" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <div id="divCntx" runat="server">
        <asp:Panel ID="pnlParamHeader" runat="server" CssClass="lgrtit">
            <asp:Label ID="lblParam" runat="server" />
        </asp:Panel>
        <asp:Panel ID="pnlParam" runat="server">
            <table>
                <tr>
                    <td colspan="2"><uc:DateTimePeriod ID="Period" runat="server" /></td>
                </tr>
                <tr>
                    <td class="lgray1"><asp:Label ID="lblUserGroup" runat="server" /></td>
                    <td class="lgray2l"><asp:DropDownList ID="ddlUserGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUserGroup_SelectedIndexChanged" /></td>
                </tr>
                <tr>
                    <td class="lgray1"><asp:Label ID="lblUser" runat="server" /></td>
                    <td class="lgray2l"><asp:DropDownList ID="ddlUser" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUser_SelectedIndexChanged" /></td>
                </tr>
                <tr>
                    <td class="lgray1"><asp:Label ID="lblFlags" runat="server" /></td>
                    <td class="lgray2l"><asp:DropDownList ID="ddlFlags" runat="server" /></td>
                </tr>
                <tr>
                    <td colspan="2" class="lgray2">
                        <asp:Button ID="btBuildReport" runat="server" Text="Build report" OnClick="btnShow_Click" />
                        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
                    </td>
                </tr>
            </table>
        </asp:Panel>
        <asp:HiddenField ID="hfObjectType" runat="server" />
        <asp:HiddenField ID="hfShowObject" runat="server" />
        <asp:Panel ID="pnlSummary" runat="server">
            <asp:LinkButton ID="lbtnGoHome" runat="server" OnClick="lbtnGoHome_Click" CausesValidation="false" />
            <asp:LinkButton ID="lbtnGoUpLevel" runat="server" OnClick="lbtnGoUpLevel_Click" CausesValidation="false" />
            <asp:Button ID="btnSumm" runat="server" OnClick="btnSumm_Click" CausesValidation="false" />
            <asp:CheckBox ID="cbCalcSumm" runat="server" Text="Calculate always" />
            <table id="tblContent" runat="server" class="gridStyle">
                <tr>
                    <td colspan="2" class="lbtitle"><asp:Label ID="lblHeader" runat="server" /></td>
                    <td class="lbtitle"><asp:Label ID="lblPay" runat="server" /></td>
                    <td class="lbtitle"><asp:Label ID="lblSumm" runat="server" /></td>
                    <td class="lbtitle"><asp:Label ID="lblBal" runat="server" /></td>
                    <td class="lbtitle"><asp:Label ID="lblUnit" runat="server" /></td>
                </tr>
            </table>
        </asp:Panel>
        <asp:Panel ID="pBillingRep" runat="server">
            <uc:ReportingControl2 ID="ReportingControl1" runat="server" OnButtonsClicked="ReportingControl_ButtonsClicked" />
            <asp:ObjectDataSource ID="ods" runat="server" TypeName="TIDataObjects.BillingData" SelectMethod="GetData"
                EnablePaging="true" SelectCountMethod="GetCountRecords" SortParameterName="sortExpression"
                StartRowIndexParameterName="startRowIndex" MaximumRowsParameterName="maximumRows"
                OnObjectCreating="ods_ObjectCreating" />
            <asp:GridView ID="gvRepBilling" runat="server" DataSourceID="ods" AutoGenerateColumns="false"
                AllowPaging="true" AllowSorting="true" CssClass="gridStyle" OnRowDataBound="gvRepBilling_RowDataBound">
                <Columns>
                    <asp:TemplateField />
                    <asp:TemplateField />
                    <asp:TemplateField SortExpression="Time" HeaderText="Time" />
                    <asp:BoundField DataField="DisplayName" SortExpression="DisplayName" HeaderText="Client" />
                    <asp:TemplateField SortExpression="ChangeFlag" HeaderText="Event" />
                    <asp:TemplateField SortExpression="Balance" HeaderText="Balance" />
                    <asp:TemplateField SortExpression="Cash" HeaderText="Payments" />
                    <asp:TemplateField SortExpression="MoneyTraffic" HeaderText="Traffic cost" />
                    <asp:TemplateField SortExpression="MoneyTime" HeaderText="Time cost" />
                    <asp:BoundField DataField="AdminName" SortExpression="AdminName" HeaderText="Administrator" />
                    <asp:TemplateField />
                </Columns>
            </asp:GridView>
        </asp:Panel>
    </div>
</asp:Content>
