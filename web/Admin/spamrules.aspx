<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_spamrules" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="divInfo" runat="server" class="lgray1"></div>
    <asp:Label ID="lblNoInfo" runat="server" />
    <div id="divCntx" runat="server">
        <asp:XmlDataSource ID="xdsLst" runat="server" XPath="/Root/Rule" EnableCaching="false" />
        <asp:GridView ID="gvLst" runat="server" DataSourceID="xdsLst" DataKeyNames="context,id" AutoGenerateColumns="false"
            AllowPaging="true" CssClass="gridStyle" SelectedRowStyle-CssClass="lblue3"
            OnRowCommand="gvLst_RowCommand" OnSelectedIndexChanged="gvLst_SelectedIndexChanged"
            OnRowDataBound="gvLst_RowDataBound" OnPageIndexChanged="gvLst_PageIndexChanged">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:LinkButton ID="lbEdit" runat="server" CommandName="EditRule" CommandArgument="EditRule" Text="Edit" />
                        <asp:LinkButton ID="lbDelete" runat="server" CommandName="DeleteRule" CommandArgument="DeleteRule" Text="Delete" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:ButtonField DataTextField="expression" CommandName="Select" />
                <asp:BoundField DataField="context" />
                <asp:BoundField DataField="tag" />
                <asp:BoundField DataField="note" HeaderText="Note" />
            </Columns>
        </asp:GridView>
        <asp:HiddenField ID="hfNewRule" runat="server" />
        <asp:Button ID="btnAddRule" runat="server" OnClick="btnAddRule_Click" />
        <asp:Button ID="btnUpRule" runat="server" OnClick="btnUpRule_Click" />
        <asp:Button ID="btnDownRule" runat="server" OnClick="btnDownRule_Click" />
        <asp:Panel ID="pnlRuleParam" runat="server" Visible="false">
            <asp:Panel ID="pnlContentRule" runat="server">
                <asp:CheckBox ID="cbReceiver" runat="server" />
                <asp:CheckBox ID="cbSender" runat="server" />
                <asp:CheckBox ID="cbSubject" runat="server" />
                <asp:CheckBox ID="cbBody" runat="server" />
            </asp:Panel>
            <asp:Label ID="lblExpr" runat="server" AssociatedControlID="tbExpr" />
            <asp:TextBox ID="tbExpr" runat="server" Width="400" />
            <asp:Panel ID="pnlTag" runat="server">
                <asp:RadioButtonList ID="rblTag" runat="server" />
            </asp:Panel>
            <asp:Button ID="btnSaveRule" runat="server" OnClick="btnSaveRule_Click" />
            <asp:Button ID="btnNoSaveRule" runat="server" OnClick="btnNoSaveRule_Click" />
        </asp:Panel>
    </div>
</asp:Content>
