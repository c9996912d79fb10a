<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GalleTia.Portal.UI.Admin.SMTPFilter" %>
<%@ Register Src="~/Admin/IsAdmMsgPanelUC.ascx" TagPrefix="uc" TagName="IsAdmMsgPanel" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <uc:IsAdmMsgPanel ID="IsAdmMsgPanel1" runat="server" />
    <asp:Panel ID="dataPanel" runat="server" Visible="false">
        <div class="gridCaption">
            <asp:Label ID="lblCaptionFirstPart" runat="server" CssClass="gridCaptionFirstPart" />
            <asp:Label ID="lblCaptionSecondPart" runat="server" CssClass="gridCaptionSecondPart" />
        </div>
        <asp:GridView ID="gridView" runat="server" AutoGenerateColumns="false" CssClass="gridStyle" Width="100%"
            EmptyDataText="This letter was not blocked in the period." OnRowDataBound="gridView_RowDataBound">
            <Columns>
                <asp:BoundField DataField="Time" HeaderText="Time" />
                <asp:BoundField DataField="ClientIP" HeaderText="IP" />
                <asp:BoundField DataField="MessSize" HeaderText="Size" />
                <asp:BoundField DataField="MailFrom" HeaderText="Sender" />
                <asp:BoundField DataField="RcptTo" HeaderText="Recipient" />
                <asp:BoundField DataField="Subject" HeaderText="Subject" />
                <asp:BoundField DataField="State" HeaderText="Stage" />
                <asp:BoundField DataField="Rule" HeaderText="Rule" />
                <asp:BoundField DataField="Reason" HeaderText="Reason" />
                <asp:BoundField DataField="ReasonInfo" HeaderText="Details" />
            </Columns>
        </asp:GridView>
    </asp:Panel>
    <asp:Panel ID="errorPanel" runat="server" Visible="false">
        <asp:Label ID="lblErrorMessage" runat="server" />
    </asp:Panel>
</asp:Content>
