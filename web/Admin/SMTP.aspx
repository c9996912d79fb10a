<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GalleTia.Portal.UI.Admin.SMTP" %>
<%@ Register Src="~/Admin/IsAdmMsgPanelUC.ascx" TagPrefix="uc" TagName="IsAdmMsgPanel" %>
<%@ Register Src="~/Controls/DateTimePeriod.ascx" TagPrefix="uc" TagName="DateTimePeriod" %>
<%@ Register Src="~/Controls/IPAddressTextBox.ascx" TagPrefix="uc" TagName="IPAddressTextBox" %>
<%@ Register Src="~/Controls/Print.ascx" TagPrefix="uc" TagName="Print" %>
<%@ Register Src="~/Controls/ExcelExport.ascx" TagPrefix="uc" TagName="ExcelExport" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <uc:IsAdmMsgPanel ID="IsAdmMsgPanel1" runat="server" />
    <asp:Panel ID="pnlParam" runat="server">
        <uc:DateTimePeriod ID="Period" runat="server" />
        <table>
            <tr>
                <td>Letters:</td>
                <td>
                    <asp:DropDownList ID="ddlLettersType" runat="server">
                        <asp:ListItem>All</asp:ListItem>
                        <asp:ListItem>Blocked</asp:ListItem>
                        <asp:ListItem>With viruses</asp:ListItem>
                    </asp:DropDownList>
                </td>
                <td>Sort:</td>
                <td>
                    <asp:DropDownList ID="ddlLettersSortType" runat="server">
                        <asp:ListItem>Newest first</asp:ListItem>
                        <asp:ListItem>Oldest first</asp:ListItem>
                        <asp:ListItem>By size</asp:ListItem>
                    </asp:DropDownList>
                </td>
                <td><asp:Button ID="btBuildReport" runat="server" Text="Show" OnClick="btBuildReport_Click" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblSender" runat="server" Text="Sender:" /></td>
                <td><asp:TextBox ID="txtSender" runat="server" /></td>
                <td><asp:Label ID="lblReceiver" runat="server" Text="Recipient:" /></td>
                <td><asp:TextBox ID="txtReceiver" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblSubject" runat="server" Text="Subject:" /></td>
                <td><asp:TextBox ID="txtSubject" runat="server" /></td>
                <td><asp:Label ID="lblIP" runat="server" Text="IP:" /></td>
                <td><uc:IPAddressTextBox ID="IPAddressTextBox1" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblByteSize" runat="server" Text="Size, bytes:" /></td>
                <td colspan="3">
                    <asp:Label ID="lblFrom" runat="server" Text="from" />
                    <asp:TextBox ID="txtByteSizeFrom" runat="server" Width="80" />
                    <asp:Label ID="lblTo" runat="server" Text="to" />
                    <asp:TextBox ID="txtByteSizeTo" runat="server" Width="80" />
                    <asp:CustomValidator ID="SizeTextBoxesValidator" runat="server" OnServerValidate="ServerValidateSizeTextBoxes"
                        Display="Dynamic" Text="*" ErrorMessage="Fill in both sizes or none." />
                    <asp:CustomValidator ID="SizeRangeValidator" runat="server" OnServerValidate="ServerValidateSizeTextBoxesRange"
                        ControlToValidate="txtByteSizeFrom" Display="Dynamic" Text="*" ErrorMessage="The first size must be less than the second." />
                    <asp:Button ID="btnReset" runat="server" Text="Clear the filter" OnClick="btnReset_Click" CausesValidation="false" />
                </td>
            </tr>
        </table>
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    </asp:Panel>
    <asp:Panel ID="dataPanel" runat="server" Visible="false">
        <div class="gridCaption">
            <asp:Label ID="lblCaptionFirstPart" runat="server" CssClass="gridCaptionFirstPart" />
            <asp:Label ID="lblCaptionSecondPart" runat="server" CssClass="gridCaptionSecondPart" />
        </div>
        <uc:Print ID="Print1" runat="server" OnButtonPrintAllClick="Print_ButtonPrintAllClick" OnButtonPrintCurrentClick="Print_ButtonPrintCurrentClick" />
        <uc:ExcelExport ID="ExcelExport1" runat="server" OnButtonExportAllClick="ExcelExport_ButtonExportAllClick" OnButtonExportCurrentClick="ExcelExport_ButtonExportCurrentClick" />
        <asp:GridView ID="gridView" runat="server" DataSourceID="ods" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true"
            CssClass="gridStyle" EmptyDataText="No letters in this period."
            OnRowDataBound="gridView_RowDataBound" OnSorting="gridView_Sorting" OnPageIndexChanging="gridView_PageIndexChanging">
            <Columns>
                <asp:BoundField DataField="ClientIP" HeaderText="IP" SortExpression="ClientIP" />
                <asp:TemplateField />
                <asp:BoundField DataField="Sender" HeaderText="Sender" SortExpression="Sender" />
                <asp:BoundField DataField="Recipient" HeaderText="Recipient" SortExpression="Recipient" />
                <asp:BoundField DataField="Subject" HeaderText="Subject" SortExpression="Subject" />
                <asp:BoundField DataField="Size" HeaderText="Size" SortExpression="Size" />
                <asp:BoundField DataField="Time" HeaderText="Time" SortExpression="Time" />
                <asp:BoundField DataField="MessID" Visible="false" />
                <asp:BoundField DataField="Status" HeaderText="Status" />
            </Columns>
        </asp:GridView>
    </asp:Panel>
    <asp:Panel ID="errorPanel" runat="server" Visible="false">
        <asp:Label ID="lblErrorMessage" runat="server" />
    </asp:Panel>
    <asp:ObjectDataSource ID="ods" runat="server" TypeName="GalleTia.Portal.BLL.SMTP.SMTPMain" SelectMethod="GetData"
        SelectCountMethod="GetItemsCount" EnablePaging="true" SortParameterName="sortExpression"
        OnObjectCreating="ods_ObjectCreating" OnSelecting="ods_Selecting" />
</asp:Content>
