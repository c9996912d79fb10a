<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_SMTPTrace" %>
<%@ Register TagPrefix="uc" TagName="DatePeriod" Src="~/Controls/DatePeriod.ascx" %>
<%@ Register TagPrefix="uc" TagName="ReportingControl" Src="~/Controls/ReportingControl.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" Visible="false" />
    <div id="divCntx" runat="server">
        <uc:DatePeriod ID="Period" runat="server" OnBtnShowClick="btnShow_Click" OnBtnDateNowClick="btnDateNow_Click"
            OnBtnDateYestClick="btnDateYest_Click" OnBtnThisMonthClick="btnThisMonth_Click" OnBtnLastMonthClick="btnLastMonth_Click" />
        <asp:Panel ID="Panel1" runat="server" Visible="false">
            <uc:ReportingControl ID="ReportingControl1" runat="server" OnButtonsClicked="ReportingControl_ButtonsClicked" />
        </asp:Panel>
        <asp:GridView ID="gvRepSMTPTrace" runat="server" DataSourceID="ods" Visible="false" AutoGenerateColumns="false"
            AllowPaging="true" AllowSorting="true" CssClass="gridStyle" Width="100%"
            EmptyDataText="There are no data" OnRowDataBound="gvRepSMTPSend_RowDataBound">
            <Columns>
                <asp:BoundField DataField="Time" HeaderText="Time" SortExpression="Time" />
                <asp:BoundField DataField="ClientIP" HeaderText="IP" SortExpression="ClientIP" />
                <asp:BoundField DataField="SMTPRecv" HeaderText="Sender" SortExpression="SMTPRecv" />
                <asp:BoundField DataField="SMTPSend" HeaderText="SMTP response" SortExpression="SMTPSend" />
                <asp:BoundField DataField="Rx" HeaderText="Received" SortExpression="Rx" />
                <asp:BoundField DataField="Tx" HeaderText="Sent" SortExpression="Tx" />
                <asp:BoundField DataField="Rule" HeaderText="Rule" SortExpression="Rule" />
                <asp:BoundField DataField="Action" HeaderText="Action" SortExpression="Action" />
                <asp:BoundField DataField="Weigh" HeaderText="Weight" SortExpression="Weigh" />
                <asp:BoundField DataField="Tag" HeaderText="Tag" SortExpression="Tag" />
            </Columns>
        </asp:GridView>
        <asp:ObjectDataSource ID="ods" runat="server" TypeName="TIDataObjects.SMTPTraceDataObject"
            SelectMethod="GetData" SelectCountMethod="GetCountRecords" EnablePaging="true"
            SortParameterName="sortExpression" StartRowIndexParameterName="startRowIndex"
            MaximumRowsParameterName="maximumRows" OnObjectCreating="ods_ObjectCreating" />
    </div>
</asp:Content>
