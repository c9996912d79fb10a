<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="User_letters" %>
<%@ Register Src="~/Controls/DateTimePeriod.ascx" TagPrefix="uc" TagName="DateTimePeriod" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">
        function chBoxAll_OnClientClick(all) {
            var boxes = document.querySelectorAll("input[type=checkbox][id$=_chbChange]");
            for (var i = 0; i < boxes.length; i++) boxes[i].checked = all.checked;
            return true;
        }
    </script>
    <div id="divInfo" runat="server" class="lgray1"></div>
    <asp:Label ID="lblNoInfo" runat="server" />
    <div id="divCntx" runat="server">
        <table>
            <tr>
                <td colspan="4"><uc:DateTimePeriod ID="Period" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1">Sender</td>
                <td class="lgray2l"><asp:TextBox ID="txtSender" runat="server" /></td>
                <td class="lgray1">Receiver</td>
                <td class="lgray2l"><asp:TextBox ID="txtReceiver" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1">Subject</td>
                <td class="lgray2l"><asp:TextBox ID="txtSubject" runat="server" /></td>
                <td class="lgray1">Tag</td>
                <td class="lgray2l">
                    <asp:DropDownList ID="ddlStatusType" runat="server">
                        <asp:ListItem Text="All" Value="" />
                        <asp:ListItem Text="Good" Value="1" />
                        <asp:ListItem Text="Undefined" Value="0" />
                        <asp:ListItem Text="Spam" Value="-1" />
                    </asp:DropDownList>
                </td>
            </tr>
            <tr>
                <td class="lgray1">Order</td>
                <td class="lgray2l">
                    <asp:DropDownList ID="ddlLettersSortType" runat="server">
                        <asp:ListItem Text="Newest first" />
                        <asp:ListItem Text="Oldest first" />
                    </asp:DropDownList>
                </td>
                <td colspan="2">
                    <asp:Button ID="btnShow" runat="server" Text="Show" OnClick="btnShow_Click" />
                    <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
                </td>
            </tr>
        </table>
        <asp:Panel ID="pnlRep" runat="server" Visible="false">
            <div class="gridCaption"><asp:Label ID="lblCaption" runat="server" /></div>
            <div id="divHB" runat="server">
                <asp:ImageButton ID="imGood" runat="server" ImageUrl="~/Images/mail_good.gif" AlternateText="Good" CommandName="check" CommandArgument="1" OnCommand="imGood_Command" />
                <asp:ImageButton ID="imUndef" runat="server" ImageUrl="~/Images/mail_part.gif" AlternateText="Undefined" CommandName="check" CommandArgument="0" OnCommand="imGood_Command" />
                <asp:ImageButton ID="imBad" runat="server" ImageUrl="~/Images/mail_block.gif" AlternateText="Spam" CommandName="check" CommandArgument="-1" OnCommand="imGood_Command" />
            </div>
            <asp:ObjectDataSource ID="ods" runat="server" TypeName="TIDataObjects.TIASLetters" SelectMethod="GetData"
                EnablePaging="true" SelectCountMethod="GetCountRecords" SortParameterName="sortExpression"
                StartRowIndexParameterName="startRowIndex" MaximumRowsParameterName="maximumRows"
                OnObjectCreating="ods_ObjectCreating" />
            <asp:GridView ID="gvRep" runat="server" DataSourceID="ods" DataKeyNames="id" AutoGenerateColumns="false"
                AllowPaging="true" AllowSorting="true" CssClass="gridStyle" OnRowDataBound="gvRep_RowDataBound"
                OnRowCommand="gvRep_RowCommand" OnPageIndexChanging="gvRep_PageIndexChanging">
                <Columns>
                    <asp:BoundField DataField="from" HeaderText="Sender" SortExpression="from" />
                    <asp:BoundField DataField="to" HeaderText="Receiver" SortExpression="to" />
                    <asp:TemplateField>
                        <ItemTemplate><asp:CheckBox ID="chbChange" runat="server" /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField />
                    <asp:BoundField DataField="subject" HeaderText="Subject" SortExpression="subject" />
                    <asp:BoundField DataField="messid" HeaderText="Message" />
                    <asp:BoundField DataField="user" Visible="false" />
                    <asp:TemplateField>
                        <ItemTemplate><asp:ImageButton ID="imTrace" runat="server" ImageUrl="~/Images/good.gif" CommandName="Trace" CommandArgument='<%# Eval("messid") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="date" HeaderText="Date" SortExpression="date" />
                </Columns>
            </asp:GridView>
            <div id="divFooter" runat="server"></div>
        </asp:Panel>
    </div>
</asp:Content>
