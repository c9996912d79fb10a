<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="ASP.Activity" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Assembly="ZedGraph.Web" Namespace="ZedGraph.Web" TagPrefix="zgw" %>
<%@ Register Src="~/Controls/DateTimePeriod.ascx" TagPrefix="uc" TagName="DateTimePeriod" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblNoInfo" runat="server" Visible="false" />
    <div id="divInfo" runat="server" class="lgray1"></div>
    <div id="divCntx" runat="server">
        <uc:DateTimePeriod ID="Period" runat="server" />
        <table>
            <tr>
                <td><asp:Label ID="lblUserGroup" runat="server" /></td>
                <td><asp:DropDownList ID="ddlUserGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUserGroup_SelectedIndexChanged" /></td>
                <td><asp:Label ID="lblUser" runat="server" /></td>
                <td><asp:DropDownList ID="ddlUser" runat="server" /></td>
                <td><asp:Label ID="lblTypeRep" runat="server" /></td>
                <td><asp:DropDownList ID="ddlTypeRep" runat="server">
                        <asp:ListItem Text="Summary" Value="0" />
                        <asp:ListItem Text="Per client" Value="1" />
                    </asp:DropDownList></td>
            </tr>
        </table>
        <asp:Button ID="btBuildReport" runat="server" Text="OK" OnClick="btnShow_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
        <asp:Panel ID="pnlErrorArea" runat="server" />
        <div id="divData" runat="server" visible="false">
            <ajaxToolkit:TabContainer ID="Tabs1" runat="server" AutoPostBack="true" OnActiveTabChanged="Tabs1_ActiveTabChanged">
                <ajaxToolkit:TabPanel ID="TabPanel1" runat="server" HeaderText="Summary">
                    <ContentTemplate>
                        <zgw:ZedGraphWeb ID="ccCSD" runat="server" Width="1000" Height="300" RenderMode="ImageTag" />
                    </ContentTemplate>
                </ajaxToolkit:TabPanel>
                <ajaxToolkit:TabPanel ID="TabPanel2" runat="server" HeaderText="Per client">
                    <ContentTemplate>
                        <div class="gridCaption"><asp:Label ID="lblCapData" runat="server" /></div>
                        <table id="tblData" runat="server"></table>
                    </ContentTemplate>
                </ajaxToolkit:TabPanel>
            </ajaxToolkit:TabContainer>
        </div>
    </div>
</asp:Content>
