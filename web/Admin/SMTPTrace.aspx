<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="GalleTia.Portal.UI.Admin.SMTPTrace" %>
<%@ Register Src="~/Admin/IsAdmMsgPanelUC.ascx" TagPrefix="uc" TagName="IsAdmMsgPanel" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <uc:IsAdmMsgPanel ID="IsAdmMsgPanel1" runat="server" />
    <asp:Panel ID="dataPanel" runat="server" Visible="false">
        <div class="gridCaption">
            <asp:Label ID="lblCaptionFirstPart" runat="server" CssClass="gridCaptionFirstPart" />
            <asp:Label ID="lblCaptionSecondPart" runat="server" CssClass="gridCaptionSecondPart" />
        </div>
        <asp:GridView ID="gridView" runat="server" AutoGenerateColumns="false" CssClass="gridStyle" Width="100%"
            EmptyDataText="There is no trace of this letter in the period." OnRowDataBound="gridView_RowDataBound">
            <Columns>
                <asp:BoundField DataField="Time" HeaderText="Time" />
                <asp:BoundField DataField="ClientIP" HeaderText="IP" />
                <asp:BoundField DataField="SMTPRecv" HeaderText="Received" />
                <asp:BoundField DataField="SMTPSend" HeaderText="Sent" />
                <asp:BoundField DataField="Rx" HeaderText="Rx" />
                <asp:BoundField DataField="Tx" HeaderText="Tx" />
                <asp:BoundField DataField="Rule" HeaderText="Rule" />
                <asp:BoundField DataField="Action" HeaderText="Action" />
                <asp:BoundField DataField="Weigh" HeaderText="Weight" />
                <asp:BoundField DataField="Tag" HeaderText="Tag" />
            </Columns>
        </asp:GridView>
    </asp:Panel>
    <asp:Panel ID="errorPanel" runat="server" Visible="false">
        <asp:Label ID="lblErrorMessage" runat="server" />
    </asp:Panel>
</asp:Content>
