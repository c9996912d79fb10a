<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="Admin_monitor" ValidateRequest="false" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">
        // The client half of the monitor: the column lists of the settings (saved by the Apply
        // callback) and the answer of the callback, which refreshes the clients of the table.
        var xmlLib, gv, lb1, lb2, btnApply, hfDefBtn, iIntervalId, arg = null;

        function SoftXMLLib() {
            this.parse = function (text) {
                return new DOMParser().parseFromString(text, "text/xml");
            };
            this.quote = function (text) {
                return String(text).replace(/&/g, "&amp;").replace(/</g, "&lt;").replace(/>/g, "&gt;").replace(/"/g, "&quot;");
            };
        }

        // <lbs><lb selected="n"><item text="..." value="..."/>...</lb>...</lbs>: the lists as the server reads them
        function ListsXml() {
            var lists = [lb1, lb2], s = "<lbs>";
            for (var j = 0; j < lists.length; j++) {
                s += "<lb selected=\"" + lists[j].selectedIndex + "\">";
                for (var i = 0; i < lists[j].options.length; i++)
                    s += "<item text=\"" + xmlLib.quote(lists[j].options[i].text) + "\" value=\"" + xmlLib.quote(lists[j].options[i].value) + "\"/>";
                s += "</lb>";
            }
            return s + "</lbs>";
        }

        // a column goes from one list to the other
        function MoveItem(from, to) {
            var i = from.selectedIndex;
            if (i < 0) return false;
            var o = from.options[i];
            from.remove(i);
            to.add(new Option(o.text, o.value));
            to.selectedIndex = to.options.length - 1;
            from.selectedIndex = Math.min(i, from.options.length - 1);
            btnApply.disabled = false;
            return false;
        }

        // a visible column goes up (-1) or down (1)
        function MoveColumn(step) {
            var i = lb2.selectedIndex, k = i + step;
            if (i < 0 || k < 0 || k >= lb2.options.length) return false;
            var a = lb2.options[i], b = lb2.options[k], text = a.text, value = a.value;
            a.text = b.text; a.value = b.value; b.text = text; b.value = value;
            lb2.selectedIndex = k;
            btnApply.disabled = false;
            return false;
        }

        // The server answers nothing when it saved the columns, and the clients (<Persons bChange><Person .../>)
        // on a refresh: the table is shown again when its rows or the lists of the page changed.
        function ClientCallBack(result) {
            var refresh = document.getElementById("<%= btnRefresh.ClientID %>");
            if (!result) { refresh.click(); return; }
            var root = xmlLib.parse(result).documentElement;
            var persons = root.getElementsByTagName("Person");
            if (root.getAttribute("bChange") == "1" || gv == null || gv.rows.length - 1 != persons.length) { refresh.click(); return; }
            for (var i = 0; i < persons.length; i++) {
                var cells = gv.rows[i + 1].cells, attrs = persons[i].attributes;
                for (var k = 0; k < attrs.length && k + 1 < cells.length; k++)
                    cells[k + 1].textContent = attrs[k].value;
            }
        }
    </script>
    <asp:Label ID="lblNoInfo" runat="server" />
    <asp:Panel ID="pnlParamHeader" runat="server" CssClass="lgrtit"><asp:Label ID="lblParam" runat="server" /></asp:Panel>
    <asp:Panel ID="pnlParam" runat="server">
        <table>
            <tr>
                <td><asp:Label ID="lblUserGroup" runat="server" /></td>
                <td><asp:DropDownList ID="ddlUserGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUserGroup_SelectedIndexChanged" /></td>
                <td><asp:Label ID="lblUserTitle" runat="server" /></td>
                <td><asp:DropDownList ID="ddlUser" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUser_SelectedIndexChanged" /></td>
            </tr>
        </table>
    </asp:Panel>
    <ajaxToolkit:TabContainer ID="Tabs" runat="server" OnActiveTabChanged="Tabs_ActiveTabChanged">
        <ajaxToolkit:TabPanel ID="Panel1" runat="server">
            <ContentTemplate>
                <table id="tblTBar" runat="server">
                    <tr>
                        <td><asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="~/Images/auto1.gif" OnClick="btnRefresh_Click" /></td>
                        <td><asp:ImageButton ID="btnSendMsg" runat="server" ImageUrl="~/Images/event.gif" Enabled="false" OnClick="btnSendMsg_Click" /></td>
                        <td><asp:ImageButton ID="btnClientEdit" runat="server" ImageUrl="~/Images/user.gif" Enabled="false" OnClick="btnClientEdit_Click" /></td>
                        <td><asp:ImageButton ID="btnClientAddCash" runat="server" ImageUrl="~/Images/b_cash.gif" Enabled="false" OnClick="btnClientAddCash_Click" /></td>
                        <td><asp:ImageButton ID="btnClientStart" runat="server" ImageUrl="~/Images/b_play.gif" Enabled="false" OnClick="btnClientStart_Click" /></td>
                        <td><asp:ImageButton ID="btnClientPause" runat="server" ImageUrl="~/Images/b_pause.gif" Enabled="false" OnClick="btnClientPause_Click" /></td>
                        <td><asp:ImageButton ID="btnClientStop" runat="server" ImageUrl="~/Images/b_stop.gif" Enabled="false" OnClick="btnClientStop_Click" /></td>
                    </tr>
                </table>
                <asp:Panel ID="pnlGv" runat="server" Visible="false" ScrollBars="Auto">
                    <asp:GridView ID="gv" runat="server" DataSourceID="ods" AutoGenerateColumns="true" CssClass="gridStyle"
                        OnRowDataBound="gv_RowDataBound" OnDataBound="gv_DataBound">
                        <Columns>
                            <asp:TemplateField>
                                <ItemTemplate><asp:CheckBox ID="cbSelRow" runat="server" /></ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                </asp:Panel>
                <asp:ObjectDataSource ID="ods" runat="server" TypeName="TIMonitor.Data" SelectMethod="GetData" OnObjectCreated="ods_ObjectCreated" />
            </ContentTemplate>
        </ajaxToolkit:TabPanel>
        <ajaxToolkit:TabPanel ID="Panel2" runat="server">
            <ContentTemplate>
                <table>
                    <tr>
                        <td><asp:Label ID="lblExistColumns" runat="server" /><br />
                            <asp:ListBox ID="lbExistColumns" runat="server" Rows="12" ondblclick="MoveItem(lb1, lb2)" /></td>
                        <td>
                            <input type="button" value="&gt;" onclick="MoveItem(lb1, lb2)" /><br />
                            <input type="button" value="&lt;" onclick="MoveItem(lb2, lb1)" />
                        </td>
                        <td><asp:Label ID="lblVisibleColumns" runat="server" /><br />
                            <asp:ListBox ID="lbVisibleColumns" runat="server" Rows="12" ondblclick="MoveItem(lb2, lb1)" /></td>
                        <td>
                            <asp:Button ID="btnUp" runat="server" OnClientClick="return MoveColumn(-1);" /><br />
                            <asp:Button ID="btnDown" runat="server" OnClientClick="return MoveColumn(1);" />
                        </td>
                    </tr>
                </table>
                <asp:Button ID="btnDef" runat="server" OnClick="btnDef_Click" />
                <asp:Button ID="btnApply" runat="server" onmousedown="arg = ListsXml();" onkeydown="arg = ListsXml();" />
                <asp:HiddenField ID="hfClickDefBtn" runat="server" Value="false" />
                <table>
                    <tr>
                        <td><asp:Label ID="lblAutoUpdate" runat="server" /></td>
                        <td><asp:DropDownList ID="ddlAutoUpdate" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAutoUpdate_SelectedIndexChanged" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="lblTableHeight" runat="server" /></td>
                        <td><asp:DropDownList ID="ddlTableHeight" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTableHeight_SelectedIndexChanged" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="lblTableWidth" runat="server" /></td>
                        <td><asp:DropDownList ID="ddlTableWidth" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTableWidth_SelectedIndexChanged" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="lblTblShow" runat="server" /></td>
                        <td><asp:CheckBox ID="cbTblShow" runat="server"
                            onclick="document.cookie = 'Mon1=cbTblShow=' + this.checked + '; path=/; expires=' + new Date(new Date().getTime() + 31536000000).toUTCString();" /></td>
                    </tr>
                </table>
            </ContentTemplate>
        </ajaxToolkit:TabPanel>
    </ajaxToolkit:TabContainer>
</asp:Content>
