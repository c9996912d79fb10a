<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" Inherits="User_Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="divNoInfo" runat="server" class="lgray1"><asp:Label ID="lblNoInfo" runat="server" /></div>
    <div id="divAllData" runat="server">
        <table id="tblPopupMes" runat="server" class="report_c">
            <tr><td class="lbtitle" colspan="2"><asp:Label ID="PopupMesTitle" runat="server" /></td></tr>
            <tr>
                <td class="lgray1"><asp:Label ID="PopupMesSend" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="MessPopupSend" runat="server" /></td>
            </tr>
            <tr><td class="lgray2l" colspan="2"><asp:Label ID="PopupMesText" runat="server" /></td></tr>
            <tr><td class="lgray1" colspan="2"><asp:Label ID="PopupMesWarn" runat="server" /></td></tr>
        </table>
        <table class="report_c">
            <tr><td class="lbtitle" colspan="4"><asp:Label ID="UserIdTitle" runat="server" /></td></tr>
            <tr>
                <td class="lgray1" colspan="2">Name</td>
                <td class="lgray2l" colspan="2"><asp:Label ID="UserIdDisplayName" runat="server" /></td>
            </tr>
            <tr id="tblrowLogonName" runat="server">
                <td class="lgray1" colspan="2"><asp:Label ID="UserIdLoginTitle" runat="server" /></td>
                <td class="lgray2l" colspan="2"><asp:Label ID="UserIDLogonName" runat="server" /></td>
            </tr>
            <tr id="tblrowLogonIP" runat="server">
                <td class="lgray1" colspan="2"><asp:Label ID="UserIDLogonIPTitle" runat="server" /></td>
                <td class="lgray2l" colspan="2"><asp:Label ID="UserIDLogonIP" runat="server" /></td>
            </tr>
            <tr id="tblrowMAC" runat="server">
                <td class="lgray1" colspan="2"><asp:Label ID="UserIDMACTitle" runat="server" /></td>
                <td class="lgray2l" colspan="2"><asp:Label ID="UserIDMAC" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1" colspan="2"><asp:Label ID="UserIDEMailTitle" runat="server" /></td>
                <td class="lgray2l" colspan="2"><asp:Label ID="UserIDEMail" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1" colspan="2"><asp:Label ID="UserIDStateTitle" runat="server" /></td>
                <td class="lgray2l" colspan="2"><asp:Label ID="UserIDState" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1" colspan="2">Created</td>
                <td class="lgray2l" colspan="2"><asp:Label ID="lblCreateDate" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1" colspan="2">Session started</td>
                <td class="lgray2l" colspan="2"><asp:Label ID="lblStartSession" runat="server" /></td>
            </tr>
            <tr><td class="lbtitle" colspan="4"><asp:Label ID="UserAccessTitle" runat="server" /></td></tr>
            <tr>
                <td class="lgray1" colspan="2"><asp:Label ID="UserAccessTypeTitle" runat="server" /></td>
                <td class="lgray2l" colspan="2"><asp:Label ID="UserAccessType" runat="server" /></td>
            </tr>
            <tr id="tblrowDateLim" runat="server">
                <td class="lgray1" colspan="2"><asp:Label ID="UserAccessDateLimTitle" runat="server" /></td>
                <td class="lgray2l" colspan="2"><asp:Label ID="UserAccessDateLim" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1" colspan="2"><asp:Label ID="UserAccessSrvTitle" runat="server" /></td>
                <td class="lgray2l" colspan="2"><asp:Label ID="UserAccessSrv" runat="server" /></td>
            </tr>
            <tr id="tblrowBandIn" runat="server">
                <td class="lgray1" colspan="2"><asp:Label ID="UserBandInTitle" runat="server" /></td>
                <td class="lgray2l" colspan="2"><asp:Label ID="UserBandInVal" runat="server" /></td>
            </tr>
            <tr id="tblrowBandOut" runat="server">
                <td class="lgray1" colspan="2"><asp:Label ID="UserBandOutTitle" runat="server" /></td>
                <td class="lgray2l" colspan="2"><asp:Label ID="UserBandOutVal" runat="server" /></td>
            </tr>
            <tr><td class="lbtitle" colspan="4">Account</td></tr>
            <tr id="tblrowGroupName" runat="server">
                <td id="tblrowGroupNameT" runat="server" class="lgray1">Group</td>
                <td id="tblrowGroupNameV" runat="server" class="lgray2l"><asp:Label ID="lblGroupName" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1">Cash</td>
                <td class="lgray2l"><asp:Label ID="TarifCash" runat="server" /></td>
                <td class="lgray1">Balance</td>
                <td class="lgray2l"><asp:Label ID="TarifBalance" runat="server" /></td>
            </tr>
            <tr id="tblrowCreditLimit" runat="server">
                <td class="lgray1" colspan="2">Credit</td>
                <td class="lgray2l" colspan="2"><asp:Label ID="TarifCredit" runat="server" /></td>
            </tr>
            <tr>
                <td class="lgray1" colspan="2">Charged</td>
                <td class="lgray2l" colspan="2"><asp:LinkButton ID="lbtnMoneyTotal" runat="server" OnClick="lbtnMoneyTotal_Click" /></td>
            </tr>
            <tr id="tblrowPriceTime" runat="server">
                <td class="lgray1"><asp:Label ID="PriceTimeTitle" runat="server" /></td>
                <td class="lgray1"><asp:Label ID="PriceTimeTab1" runat="server" /></td>
                <td class="lgray1">Time</td>
                <td class="lgray1">Charged for time</td>
            </tr>
            <tr id="tblrowPriceTimev" runat="server">
                <td class="lgray2l"></td>
                <td class="lgray2l"><asp:Label ID="PriceTimeTab1v" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="PriceTimeTab2v" runat="server" /></td>
                <td class="lgray2l"><asp:Label ID="PriceTimeTab3v" runat="server" /></td>
            </tr>
            <tr><td class="lbtitle" colspan="4">Tariffs</td></tr>
            <tr>
                <td colspan="4">
                    <asp:GridView ID="gvTariffs" runat="server" AutoGenerateColumns="false" ShowFooter="true" DataKeyNames="Tariff"
                        CssClass="gridStyle" OnRowDataBound="gvTariffs_RowDataBound" OnSelectedIndexChanged="gvTariffs_SelectedIndexChanged">
                        <Columns>
                            <asp:TemplateField HeaderText="Tariff">
                                <ItemTemplate><asp:LinkButton ID="lbtnTariff" runat="server" CommandName="Select" Text='<%# GetTariffName(Container.DataItem) %>' /></ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="Traffic cost">
                                <ItemTemplate><%# GetMoneyTraff(Container.DataItem) %></ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                </td>
            </tr>
            <tr id="tblrowAccGroupsTitle" runat="server"><td class="lbtitle" colspan="4">Account groups</td></tr>
            <tr id="tblrowAccGroups" runat="server">
                <td colspan="4">
                    <asp:GridView ID="gvAccGroups" runat="server" AutoGenerateColumns="false" DataKeyNames="AccGroup"
                        CssClass="gridStyle" OnRowDataBound="gvAccGroups_RowDataBound" OnSelectedIndexChanged="gvAccGroups_SelectedIndexChanged">
                        <Columns>
                            <asp:ButtonField CommandName="Select" DataTextField="AccGroupDisplayName" HeaderText="Account group" />
                        </Columns>
                    </asp:GridView>
                </td>
            </tr>
            <tr id="tblrowAccGroupsSep" runat="server"><td colspan="4"></td></tr>
        </table>
    </div>
</asp:Content>
