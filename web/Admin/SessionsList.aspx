<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_SessionsList" %>
<%@ Register Src="~/Admin/IsAdmMsgPanelUC.ascx" TagPrefix="uc" TagName="IsAdmMsgPanel" %>
<%@ Register Assembly="TIPortal" Namespace="TIPortalControls" TagPrefix="ti" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <uc:IsAdmMsgPanel ID="IsAdmMsgPanel1" runat="server" />
    <div id="divAllData" runat="server">
        <ti:ClientSelecter ID="cClientSelecter" runat="server" OnSelectBtnClicked="cClientSelecter_SelectBtnClicked" />
        <asp:Label ID="lblErr" runat="server" Visible="false" ForeColor="Red" />
        <asp:ObjectDataSource ID="dsSessionsList" runat="server" TypeName="SessionsListData" SelectMethod="GetSessions"
            OnSelecting="dsSessionsList_Selecting" OnSelected="dsSessionsList_Selected">
            <SelectParameters>
                <asp:Parameter Name="UserID" Type="String" />
                <asp:Parameter Name="ErrMsg" Type="String" Direction="Output" />
            </SelectParameters>
        </asp:ObjectDataSource>
        <asp:GridView ID="gvSessionsList" runat="server" DataSourceID="dsSessionsList" DataKeyNames="StartSession"
            AutoGenerateColumns="false" CssClass="gridStyle" OnSelectedIndexChanged="gvSessionsList_SelectedIndexChanged">
            <Columns>
                <asp:BoundField DataField="StartSession" HeaderText="Session start (UTC)" />
                <asp:BoundField DataField="LastTime" HeaderText="Last event (UTC)" />
                <asp:CommandField ShowSelectButton="true" SelectText="Figures" />
            </Columns>
        </asp:GridView>
    </div>
</asp:Content>
