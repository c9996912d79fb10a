<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_SMTPFiltered" %>
<%@ Register TagPrefix="uc" TagName="DatePeriod" Src="~/Controls/DatePeriod.ascx" %>
<%@ Register TagPrefix="uc" TagName="ReportingControl" Src="~/Controls/ReportingControl.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" Visible="false" />
    <div id="divCntx" runat="server">
        <div class="lgrtit"><asp:Label ID="lblParam" runat="server" /></div>
        <table>
            <tr>
                <td><asp:Label ID="lblSender" runat="server" /></td>
                <td><asp:TextBox ID="txbSender" runat="server" /></td>
                <td><asp:Label ID="lblStrongSender" runat="server" /></td>
                <td><asp:CheckBox ID="cbStrongSender" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblRecipient" runat="server" /></td>
                <td><asp:TextBox ID="txbRecipient" runat="server" /></td>
                <td><asp:Label ID="lblStrongRecipient" runat="server" /></td>
                <td><asp:CheckBox ID="cbStrongRecipient" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblSubject" runat="server" /></td>
                <td><asp:TextBox ID="txbSubject" runat="server" /></td>
                <td><asp:Label ID="lblStrongSubject" runat="server" /></td>
                <td><asp:CheckBox ID="cbStrongSubject" runat="server" /></td>
            </tr>
        </table>
        <asp:Button ID="btnClear" runat="server" CausesValidation="false"
            OnClientClick="var e=this.form.elements;for(var i=0;i!=e.length;i++){if(/txb(Sender|Recipient|Subject)$/.test(e[i].id))e[i].value='';if(/cbStrong/.test(e[i].id))e[i].checked=false;}return false;" />
        <uc:DatePeriod ID="Period" runat="server" OnBtnShowClick="btnShow_Click" OnBtnDateNowClick="btnDateNow_Click"
            OnBtnDateYestClick="btnDateYest_Click" OnBtnThisMonthClick="btnThisMonth_Click" OnBtnLastMonthClick="btnLastMonth_Click" />
        <asp:Panel ID="Panel1" runat="server" Visible="false">
            <uc:ReportingControl ID="ReportingControl1" runat="server" OnButtonsClicked="ReportingControl_ButtonsClicked" />
        </asp:Panel>
        <asp:GridView ID="gvRepSMTPFiltered" runat="server" DataSourceID="ods" Visible="false" AutoGenerateColumns="false"
            AllowPaging="true" AllowSorting="true" CssClass="gridStyle" Width="100%"
            EmptyDataText="There are no data" OnRowDataBound="gvRepSMTPSend_RowDataBound">
            <Columns>
                <asp:BoundField DataField="Time" HeaderText="Time" SortExpression="Time" />
                <asp:BoundField DataField="ClientIP" HeaderText="IP" SortExpression="ClientIP" />
                <asp:BoundField DataField="MessSize" HeaderText="Size" SortExpression="MessSize" />
                <asp:BoundField DataField="MailFrom" HeaderText="Sender" SortExpression="MailFrom" />
                <asp:BoundField DataField="RcptTo" HeaderText="Recipient" SortExpression="RcptTo" />
                <asp:BoundField DataField="Subject" HeaderText="Subject" SortExpression="Subject" />
                <asp:BoundField DataField="State" HeaderText="Event" SortExpression="State" />
                <asp:BoundField DataField="Rule" HeaderText="Rule" SortExpression="Rule" />
                <asp:BoundField DataField="Reason" HeaderText="Reason" SortExpression="Reason" />
                <asp:BoundField DataField="ReasonInfo" HeaderText="Details" SortExpression="ReasonInfo" />
            </Columns>
        </asp:GridView>
        <asp:ObjectDataSource ID="ods" runat="server" TypeName="TIDataObjects.SMTPFilteredDataObject"
            SelectMethod="GetData" SelectCountMethod="GetCountRecords" EnablePaging="true"
            SortParameterName="sortExpression" StartRowIndexParameterName="startRowIndex"
            MaximumRowsParameterName="maximumRows" OnObjectCreating="ods_ObjectCreating" />
    </div>
</asp:Content>
