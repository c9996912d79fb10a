<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_CurrStat" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" />
    <div id="divCntx" runat="server">
        <div class="lgrtit"><asp:Label ID="lblParam" runat="server" /></div>
        <table>
            <tr>
                <td><asp:Label ID="lblTypeRepTitle" runat="server" /></td>
                <td><asp:DropDownList ID="ddListTypeRep" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTypeRep_Index_Changed" /></td>
                <td><asp:Label ID="lblList2Title" runat="server" /></td>
                <td><asp:DropDownList ID="ddList2" runat="server" /></td>
                <td><asp:Label ID="lblUnit" runat="server" /></td>
                <td><asp:DropDownList ID="ddlUnit" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblLocIP" runat="server" /></td>
                <td><asp:CheckBox ID="cbLocIP" runat="server" /></td>
                <td><asp:Label ID="lblPackets" runat="server" /></td>
                <td><asp:CheckBox ID="cbPackets" runat="server" /></td>
                <td><asp:Label ID="lblExtInfo" runat="server" /></td>
                <td><asp:CheckBox ID="cbExtInfo" runat="server" /></td>
            </tr>
        </table>
        <asp:Button ID="btnRefresh" runat="server" Visible="false" OnClick="btnRefresh_Click" />
        <asp:HiddenField ID="hfMaxRx" runat="server" Value="0" />
        <asp:HiddenField ID="hfMaxTx" runat="server" Value="0" />
        <asp:HiddenField ID="gsView" runat="server" Value="svTable" />
        <asp:GridView ID="gvRepNetStat" runat="server" DataSourceID="dsRepNetStat" AutoGenerateColumns="false"
            AllowPaging="true" CssClass="gridStyle" Visible="false"
            OnRowDataBound="gvRepNetStat_RowDataBound" OnPageIndexChanging="gvRepNetStat_PageIndexChanging">
            <Columns>
                <asp:TemplateField />
                <asp:BoundField DataField="PeerIP" />
                <asp:TemplateField />
                <asp:BoundField DataField="IPProto" />
                <asp:TemplateField />
                <asp:TemplateField />
                <asp:TemplateField />
                <asp:BoundField DataField="ObjName" />
                <asp:BoundField DataField="LocIP" />
                <asp:TemplateField />
                <asp:BoundField DataField="Route" />
                <asp:BoundField DataField="LocMAC" />
                <asp:TemplateField />
            </Columns>
        </asp:GridView>
        <asp:XmlDataSource ID="dsRepNetStat" runat="server" XPath="/*/NetStat" EnableCaching="false" />
    </div>
</asp:Content>
