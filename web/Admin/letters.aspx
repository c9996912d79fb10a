<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_letters" %>
<%@ Register Src="~/Controls/DateTimePeriod.ascx" TagName="DateTimePeriod" TagPrefix="uc" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">
        // the header check box checks or clears the check boxes of all rows
        function chBoxAll_OnClientClick(all) {
            var boxes = document.getElementsByTagName("input");
            for (var i = 0; i < boxes.length; i++)
                if (boxes[i].type == "checkbox" && boxes[i].id.indexOf("chbChange") >= 0)
                    boxes[i].checked = all.checked;
            return true;
        }
    </script>
    <div id="divInfo" runat="server" class="lgray1"></div>
    <asp:Label ID="lblNoInfo" runat="server" />
    <div id="divCntx" runat="server">
        <uc:DateTimePeriod ID="Period" runat="server" />
        <table>
            <tr>
                <td><asp:Label ID="lblUser" runat="server" /></td>
                <td><asp:DropDownList ID="ddlUser" runat="server" /></td>
            </tr>
            <tr>
                <td>Sender:</td>
                <td><asp:TextBox ID="txtSender" runat="server" /></td>
            </tr>
            <tr>
                <td>Receiver:</td>
                <td><asp:TextBox ID="txtReceiver" runat="server" /></td>
            </tr>
            <tr>
                <td>Subject:</td>
                <td><asp:TextBox ID="txtSubject" runat="server" /></td>
            </tr>
            <tr>
                <td>Tag:</td>
                <td>
                    <asp:DropDownList ID="ddlStatusType" runat="server">
                        <asp:ListItem Text="All" Value="" />
                        <asp:ListItem Text="Good" Value="1" />
                        <asp:ListItem Text="Bad" Value="-1" />
                        <asp:ListItem Text="Undefined" Value="0" />
                    </asp:DropDownList>
                </td>
            </tr>
            <tr>
                <td>Order:</td>
                <td>
                    <asp:DropDownList ID="ddlLettersSortType" runat="server">
                        <asp:ListItem Text="New first" Value="new" />
                        <asp:ListItem Text="Old first" Value="old" />
                    </asp:DropDownList>
                </td>
            </tr>
        </table>
        <asp:Button ID="btnShow" runat="server" Text="Show" OnClick="btnShow_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
        <asp:Panel ID="pnlRep" runat="server" Visible="false">
            <asp:Label ID="lblCaption" runat="server" />
            <div id="divHB" runat="server">
                Set the tag of the checked letters:
                <asp:ImageButton ID="imGood" runat="server" ImageUrl="~/Images/mail_good.gif" AlternateText="Good" ToolTip="Good"
                    OnCommand="imGood_Command" CommandName="check" CommandArgument="1" CausesValidation="false" />
                <asp:ImageButton ID="imBad" runat="server" ImageUrl="~/Images/mail_block.gif" AlternateText="Bad" ToolTip="Bad"
                    OnCommand="imGood_Command" CommandName="check" CommandArgument="-1" CausesValidation="false" />
                <asp:ImageButton ID="imUnDef" runat="server" ImageUrl="~/Images/mail_part.gif" AlternateText="Undefined" ToolTip="Undefined"
                    OnCommand="imGood_Command" CommandName="check" CommandArgument="0" CausesValidation="false" />
            </div>
            <asp:GridView ID="gvRep" runat="server" DataSourceID="ods" DataKeyNames="id" AutoGenerateColumns="false"
                AllowPaging="true" AllowSorting="true" CssClass="gridStyle"
                OnRowDataBound="gvRep_RowDataBound" OnRowCommand="gvRep_RowCommand" OnPageIndexChanging="gvRep_PageIndexChanging">
                <Columns>
                    <asp:TemplateField HeaderText="#">
                        <ItemTemplate><%# Container.DataItemIndex + 1 %></ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="from" HeaderText="Sender" SortExpression="from" />
                    <asp:TemplateField>
                        <ItemTemplate><asp:CheckBox ID="chbChange" runat="server" /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField />
                    <asp:BoundField DataField="to" HeaderText="Receiver" SortExpression="to" />
                    <asp:BoundField DataField="subject" HeaderText="Subject" SortExpression="subject" />
                    <asp:BoundField DataField="messid" HeaderText="Message ID" />
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:LinkButton ID="lbTrace" runat="server" CommandName="Trace" CommandArgument='<%# Eval("messid") %>'
                                Text="Trace" CausesValidation="false" />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="date" HeaderText="Date" SortExpression="date" />
                </Columns>
            </asp:GridView>
            <asp:ObjectDataSource ID="ods" runat="server" TypeName="TIDataObjects.TIASLetters" SelectMethod="GetData"
                SelectCountMethod="GetCountRecords" EnablePaging="true" SortParameterName="sortExpression"
                OnObjectCreating="ods_ObjectCreating" />
            <div id="divFooter" runat="server"></div>
        </asp:Panel>
    </div>
</asp:Content>
