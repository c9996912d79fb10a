<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Query" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" Visible="false" />
    <div id="divData" runat="server">
        <table>
            <tr>
                <td>Database:</td>
                <td>
                    <asp:DropDownList ID="DBType" runat="server">
                        <asp:ListItem Value="0">Configuration</asp:ListItem>
                        <asp:ListItem Value="1">Traffic log</asp:ListItem>
                        <asp:ListItem Value="2">Antivirus log</asp:ListItem>
                        <asp:ListItem Value="3">Network statistics log</asp:ListItem>
                        <asp:ListItem Value="4">Proxy log</asp:ListItem>
                        <asp:ListItem Value="5">SMTP filter log</asp:ListItem>
                        <asp:ListItem Value="6">SMTP trace log</asp:ListItem>
                        <asp:ListItem Value="7">SMTP log</asp:ListItem>
                        <asp:ListItem Value="8">Content rating log</asp:ListItem>
                        <asp:ListItem Value="9">Billing log</asp:ListItem>
                    </asp:DropDownList>
                </td>
                <td>Limit:</td>
                <td>
                    <asp:TextBox ID="Limit" runat="server" Width="60" />
                    <asp:RequiredFieldValidator ID="valLimit1" runat="server" ControlToValidate="Limit" Display="Dynamic" Text="*" />
                    <asp:CompareValidator ID="valLimit2" runat="server" ControlToValidate="Limit" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Text="*" />
                </td>
                <td>Offset:</td>
                <td>
                    <asp:TextBox ID="Offset" runat="server" Width="60" />
                    <asp:RequiredFieldValidator ID="valOffset1" runat="server" ControlToValidate="Offset" Display="Dynamic" Text="*" />
                    <asp:CompareValidator ID="valOffset2" runat="server" ControlToValidate="Offset" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Text="*" />
                </td>
            </tr>
        </table>
        <asp:TextBox ID="QueryTextBox" runat="server" TextMode="MultiLine" Rows="8" Columns="100" />
        <br />
        <asp:Button ID="ExecButton" runat="server" Text="Execute" OnClick="ExecButton_Click" />
        <asp:Button ID="ResetButton" runat="server" Text="Reset" OnClick="ResetButton_Click" CausesValidation="false" />
        <br />
        <asp:Label ID="ErrLabel" runat="server" Visible="false" />
        <asp:GridView ID="gv" runat="server" DataSourceID="ods" AutoGenerateColumns="true" CssClass="gridStyle"
            OnDataBound="ods_DataBinding" />
        <asp:ObjectDataSource ID="ods" runat="server" TypeName="DemoDataObject" SelectMethod="GetData"
            OnObjectCreating="ods_ObjectCreating" />
    </div>
</asp:Content>
