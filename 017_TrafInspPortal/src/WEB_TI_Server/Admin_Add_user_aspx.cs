/*
 * Lets an administrator create a user through the service and then edit all of that user's
 * attributes on one tabbed page. The page runs in two modes held in the hidden field hfWrkMode. In
 * mode "0" only the name and group can be entered, and btnAdd_Click either inserts a new user or
 * reuses an existing one with the same display name. In mode "1" the same button validates and
 * saves every tab. After either step ReadData reloads the user from the service into the controls,
 * so the form shows what the server stored. Attribute names, type letters and the value arrays of
 * ReadData and SaveData are matched by position, and the user's GUID survives postbacks only in
 * hfUserGuid.
 */
using System.Net;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.Profile;
using System;
using System.Runtime.CompilerServices;
using System.Web.Security;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using eWorld.UI;
using System.Collections.Generic;
using TrafInsp;

public partial class Admin_Add_user : System.Web.UI.Page
{
    /// <summary>
    /// Service proxy obtained once per page instance, which means once per request. Every insert,
    /// read, update and MAC lookup on this page goes through it.
    /// </summary>
    ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    /// <summary>
    /// These fields hold values for the current request only. strUserGuid is restored from
    /// hfUserGuid before each save, and strDispName is taken from tbName.
    /// </summary>
    string strDispName,strUserGuid,strGroupGuid;
    string strIpAddr1,strIpAddr2,strMAC,strLogin;
    /// <summary>
    /// Schedule helper, created in OnInit on every request for administrators. ReadData and
    /// SaveData use it, so it must exist before btnAdd_Click runs.
    /// </summary>
    TIPortal.Shedule Shed;

    /// <summary>
    /// Server attribute names, 46 entries in a fixed order. Entry i pairs with character i of
    /// strAttrTypes, with arrData[i] in ReadData and with arrFlds[i] in SaveData. SaveData also
    /// removes entries by these original indexes, so inserting or reordering a name means changing
    /// all four places together.
    /// </summary>
    object[] arrAttr = { "User_DisplayName","User_Note","User_IPAddr","User_IPAddr2",
                             "User_MAC","User_LogonName","User_Password","User_Group","User_Email",
                             "User_Date1","User_Date2",
                             "User_BillDefault","User_BillType","User_Price","User_TrafExclude","User_PriceTime",
                             "User_TimeDaily","User_BillMode",
                             "User_StaticARP","User_IsDialIn","User_NetStatDef","User_NetStatInt","User_NetStatTop",
                             "User_Currency","User_VLANDef", "User_VLAN","User_VLANAlterIP","User_VLANAlterMAC",
                             "User_AgentXSLPage",
                             "User_LogStateInt","User_LogProxy","User_CheckAgentTimeStamp",
                             "User_ProxyAutoConfigDef","User_ProxyAutoConfig","User_TxTraffCorr",
                             "User_ProxyCacheCost", "User_MailCost", 
                             "User_Cash0","User_Credit",
                             "User_LockStop",
                             "User_AccessTime",
                             "User_ServiceMaskDef", "User_ServiceMask",
                             "User_BandwidthDef", "User_InBandwidth", "User_OutBandwidth" };
    // types of the arrAttr values: s string, i int, f double, b bool, d DateTime
    string strAttrTypes = "ssss" + "sssss" + "dd" + "bifff" + "bi" + "bbbii" + "sbiss" + "s" + "ibb" + "bbi" + "ii" + "ff" + "b" + "s" + "bi" + "bii";
    
    /// <summary>
    /// Setup runs in OnInit, ahead of Page_Load, so the schedule table and Shed exist before
    /// Page_Load can call btnAdd_Click.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);

	Master.Page.Title = TIPortal.PageUI.GetCaption( Resources.tiportal.MasterMenu_AdminAddClient );

	// Non-administrators get only the no-information label. None of the setup below runs for them,
	// and Shed stays null.
	if ( TIPortal.TI.IsAdmin() )
        {
            // Texts and list items are set only on the first request. On postbacks the controls
            // keep them from the earlier request.
            if (!IsPostBack)
            {
                Tabs.Tabs[0].HeaderText = Resources.tiportal.Rep_ClientText;
                lblName.Text = Resources.tiportal.AdminAddCash_DisplayNameTitle+":";
                lblGroup.Text = Resources.tiportal.AdminMonitor_HeaderGroup+":";
                lblNote.Text = Resources.tiportal.Admin_GrNote+":";

                TIPortal.GroupUI.FillddList(ddlUserGroup, TIPortal.GroupUI.GetGroupListWithEmtpy() );

                Tabs.Tabs[1].HeaderText = Resources.tiportal.AdminMonitor_HeaderAutoriz;
                pnlAutorizName.GroupingText = Resources.tiportal.Rep_AutorizName;
            
                lblLogin.Text = Resources.tiportal.AdminMonitor_HeaderName+":";
                lblPswd.Text = Resources.tiportal.Rep_PasswordText+":";
                lblPswdNote.Text = Resources.tiportal.AddClient_NTLMAutentText;
            
                pnlAutorizAddr.GroupingText = Resources.tiportal.Rep_AddrAutorizText;
            
                lblIPAddr1.Text = lblIpVpn.Text = Resources.tiportal.UserDefault_UserIDLogonIPTitle+":";
                lblIPAddr2.Text = Resources.tiportal.Form_ToDateShort+":";
                lblMAC.Text = lblMacVpn.Text = Resources.tiportal.UserDefault_UserIDMACTitle+":";
                lblStaticARP.Text = Resources.tiportal.AddClient_StaticARP+":";
			
                lblXslAg.Text = Resources.tiportal.Rep_XslAgTemplateText+":";

                Tabs.Tabs[2].HeaderText = Resources.tiportal.Rep_AccessText;

                // The item values "0", "1" and "2" equal their positions. This lets ReadData store
                // the access number as SelectedIndex and lets SaveData read it back through
                // SelectedValue. Position 1 is preselected for a new form.
                rblAccess.Items.Clear();
                rblAccess.Items.Add(new ListItem(Resources.tiportal.UserDefault_UserAccessTypeInfo0,"0"));
                rblAccess.Items.Add(new ListItem(Resources.tiportal.UserDefault_UserAccessTypeInfo1,"1"));
                rblAccess.Items.Add(new ListItem(Resources.tiportal.UserDefault_UserAccessTypeInfo2,"2"));
                rblAccess.SelectedIndex = 1;
                
                lblIsDialIn.Text = Resources.tiportal.AddClient_IsDialInText+":";
                lblEmail.Text = Resources.tiportal.Rep_EmailText+":";
			
                lblDate1.Text = Resources.tiportal.AdminMonitor_HeaderAccessDate+":";
                lblDate2.Text = Resources.tiportal.Form_ToDateShort+":";

                Tabs.Tabs[3].HeaderText = Resources.tiportal.Admin_UserTariffication;

                pnlBillProp.GroupingText = Resources.tiportal.AddUser_BillTrafTypeText;

                lblBillDef.Text = Resources.tiportal.AddUser_BillDefaultText+":";
                rblBillType.Items.Clear();
                // The item values are BillModType numbers, and SaveData sends the selected one as
                // User_BillType.
                rblBillType.Items.Add(new ListItem(Resources.tiportal.AddUser_BillTypeInText,((int)TIPortal.ClTarifCtl.BillModType.mtInput ).ToString()));
                rblBillType.Items.Add(new ListItem(Resources.tiportal.AddUser_BillTypeOutText,((int)TIPortal.ClTarifCtl.BillModType.mtOutput ).ToString()));
                rblBillType.Items.Add(new ListItem(Resources.tiportal.AddUser_BillTypeSummText,((int)TIPortal.ClTarifCtl.BillModType.mtSumm ).ToString()));
                rblBillType.Items.Add(new ListItem(Resources.tiportal.AddUser_BillTypeMaxText,((int)TIPortal.ClTarifCtl.BillModType.mtMaxIO ).ToString()));
			
                lblTxTraffCorr.Text = Resources.tiportal.AddClient_TxTrafCorr+":";
			
                lblPCC.Text = Resources.tiportal.AddClient_PCCText+":";
                lblMailCost.Text = Resources.tiportal.AddClient_MailCostText+":";
                lblCash0.Text = Resources.tiportal.AddClient_Cash0Text+":";
                lblCredit.Text = Resources.tiportal.Form_CreditText+":";

                lblUnit.Text = Resources.tiportal.Rep_UnitText+":";
                lblPrice.Text = Resources.tiportal.AdminMonitor_HeaderPrice+":";
                lblTrafEx.Text = Resources.tiportal.UserDefault_TarExTitle+":";

                pnlPriceTime.GroupingText = Resources.tiportal.UserDefault_PriceTimeTitle;

                lblPriceTime.Text = Resources.tiportal.Rep_SumText+":";
                // Position 0 stands for User_TimeDaily false and position 1 for true, both in
                // ReadData and in SaveData.
                rblTimeDaily.Items.Add(new ListItem(Resources.tiportal.AddClient_HourWorkTimeText,"0"));
                rblTimeDaily.Items.Add(new ListItem(Resources.tiportal.AddClient_DaylyWorkTimeText,"1"));

                lblLockStop.Text = Resources.tiportal.AddClient_LockStopText+":";

                Tabs.Tabs[4].HeaderText = Resources.tiportal.AddClient_StatisticsText;

                pnlStat.GroupingText = Resources.tiportal.MasterMenu_AdminNetStat;

                lblNSDef.Text = Resources.tiportal.Rep_NetStatDefText;

                lblNSInt.Text = Resources.tiportal.AddClient_IntInMinText+":";
                lblNSTop.Text = Resources.tiportal.AddClient_NetStatTopText+":";

                Tabs.Tabs[5].HeaderText = Resources.tiportal.Form_AdditionalText;

                pnlWCS.GroupingText = Resources.tiportal.AddClient_WriteStateText;
                lblIntWCS.Text = Resources.tiportal.AddClient_IntInMinText+":";

                // SetWCSInt and GetWCSInt hard-code this item order. Positions 0 to 8 stand for 0
                // (off), 1, 2, 5, 10, 15, 20, 30 and 60. Adding or moving an item means changing
                // both switches.
                ddlIntWCS.Items.Clear();
                ddlIntWCS.Items.Add(new ListItem(Resources.tiportal.Form_TurnOffText,"0"));
                ddlIntWCS.Items.Add(new ListItem("1"));
                ddlIntWCS.Items.Add(new ListItem("2"));
                ddlIntWCS.Items.Add(new ListItem("5"));
                ddlIntWCS.Items.Add(new ListItem("10"));
                ddlIntWCS.Items.Add(new ListItem("15"));
                ddlIntWCS.Items.Add(new ListItem("20"));
                ddlIntWCS.Items.Add(new ListItem("30"));
                ddlIntWCS.Items.Add(new ListItem("60"));

                pnlChkTimeAg.GroupingText = Resources.tiportal.AddClient_CheckTimeAg;
                lblChkTimeAg.Text = Resources.tiportal.Form_TurnOnText+":";

                pnlWQP.GroupingText = Resources.tiportal.AddClient_WQPText;
                lblWQP.Text = Resources.tiportal.Form_TurnOnText+":";

                pnlAutoConfIE.GroupingText = Resources.tiportal.AddClient_AutoCnfgIE;
                // Position 0 maps to User_ProxyAutoConfigDef true, position 1 to
                // User_ProxyAutoConfig true, and position 2 to both false. ReadData and SaveData
                // depend on this order.
                rblAutoConfIE.Items.Clear();
                rblAutoConfIE.Items.Add(new ListItem(Resources.tiportal.Admin_TarifDef,"0"));
                rblAutoConfIE.Items.Add(new ListItem(Resources.tiportal.Form_TurnOnText,"1"));
                rblAutoConfIE.Items.Add(new ListItem(Resources.tiportal.Form_TurnOffText,"2"));

                Tabs.Tabs[6].HeaderText = Resources.tiportal.Rep_SheduleText;
                Tabs.Tabs[7].HeaderText = Resources.tiportal.UserDefault_UserAccessTitle;

                pnlServ.GroupingText = Resources.tiportal.Rep_AllowWorkText;
                lblServDef.Text = Resources.tiportal.Admin_TarifDef+":";
                lblDirect.Text = Resources.tiportal.UserDefault_ServiseMskBit1+":";
                lblProxy.Text = Resources.tiportal.UserDefault_ServiseMskBit2+":";
                lblSocks.Text = Resources.tiportal.UserDefault_ServiseMskBit4+":";
                lblSocksIn.Text = Resources.tiportal.UserDefault_ServiseMskBit8+":";
                lblWebServ.Text = Resources.tiportal.Rep_WebServerText+":";

                pnlBand.GroupingText = Resources.tiportal.AddClient_LimitBandText;
                lblBandDef.Text = Resources.tiportal.Admin_TarifDef+":";
                lblInBand.Text = Resources.tiportal.Rep_InBand+":";
                lblOutBand.Text = Resources.tiportal.Rep_OutBand+":";

                // Mode "0" is the add step. btnAdd_Click switches the page to "1" once a user
                // exists, and btnCancel_Click sets it back to "0".
                hfWrkMode.Value = "0";

                btnAdd.Text = Resources.tiportal.Form_btnAddCashTitle;
                btnCancel.Text = Resources.tiportal.Rep_CancelText;

                // Every tab after the first stays disabled until a user has been created or found,
                // because those tabs edit attributes of a user GUID that does not exist yet.
                for (int i = 1; i < Tabs.Tabs.Count; i++)
                    Tabs.Tabs[i].Enabled = false;

                // The third row of tblParamName is shown only in edit mode, together with the
                // other tabs.
                tblParamName.Rows[2].Visible = false;

                lblVlanDef.Text = Resources.tiportal.Admin_TarifDef + ":";
            }

            // The info label is hidden on every request. SetInfo makes it visible again when a
            // handler has a message to show.
            lblInfo.Visible = false;

            // The schedule table is filled on every request, postbacks included, so Shed is ready
            // when Page_Load or a button handler calls ReadData or SaveData later in the same
            // request.
            Shed = new TIPortal.Shedule();
            Shed.Fill(tblShedule, TIPortal.PageUI.GetSpecificCulture(Request.UserLanguages), "addbut");
	        Shed.SetState( false );            
        }
        else
            TIPortal.PageUI.PutNoInfo( lblNoInfo );
        
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Entry from another page. On a first request with action=client and a name in
        // Session["ClientName"], the name goes into tbName and the add step runs at once, creating
        // or opening that user without a click. hfWrkMode is "0" here because OnInit has just set
        // it.
        if (!IsPostBack && Request.QueryString["action"] == "client" && Session["ClientName"] != null)
        {
            tbName.Text = strDispName = (string)Session["ClientName"];

            btnAdd_Click(sender, e);
        }

        // Applied on every request, postbacks included.
        TIPortal.CommonUtil.GZipEncodePage();
    }

    /// <summary>
    /// Every message on the page is shown through this one label, so a later call replaces an
    /// earlier text in the same request.
    /// </summary>
    void SetInfo( string strInfo )
    {
        lblInfo.Text = strInfo;
        lblInfo.Visible = true;
    }

    string GetMaskedIp(string strIp)
    {
        string strRes = "";


        if (strIp != null && strIp != "0.0.0.0")
        {
            IPAddress adr = IPAddress.Parse(strIp);
            Byte[] bytes = adr.GetAddressBytes();
            strRes = String.Format("{0:d03}.{1:d03}.{2:d03}.{3:d03}", bytes[0], bytes[1], bytes[2], bytes[3]);
        }

        return strRes;
    }

    string SetMaskedIp(string strIp)
    {
        string strRes = "0.0.0.0";

        if (strIp != null && strIp != "")
            strRes = strIp;

        return strRes;
    }

    /// <summary>
    /// Splits a 12-character MAC string into dash-separated pairs, so "001A2B3C4D5E" gives
    /// "00-1A-2B-3C-4D-5E". Null and "000000000000" give an empty box. Only the first 12 characters
    /// are used, and a shorter string throws IndexOutOfRangeException.
    /// </summary>
    string GetMaskedMac(string strMac)
    {
        string strRes = "";

        if (strMac != null && strMac != "000000000000")
        {
            Char[] c = strMac.ToCharArray();
            strRes = String.Format("{0}{1}-{2}{3}-{4}{5}-{6}{7}-{8}{9}-{10}{11}",
            c[0], c[1], c[2], c[3], c[4], c[5], c[6], c[7], c[8], c[9], c[10], c[11]);
        }

        return strRes;
    }

    /// <summary>
    /// Reverse direction, used when saving. An empty or null box becomes "000000000000", which
    /// IsAutorized treats as no MAC, and other text passes through unchanged.
    /// </summary>
    string SetMaskedMac(string strMac)
    {
        string strRes = "000000000000";

        if (strMac != null && strMac != "")
            strRes = strMac;

        return strRes;
    }

    /// <summary>
    /// Any year below 1900 becomes new DateTime(), which is year 1. Later years pass through
    /// unchanged.
    /// </summary>
    DateTime GetMaskedDate(DateTime dtDate)
    {
        DateTime dtRes = new DateTime();

        if (dtDate.Year > 1899)
            dtRes = dtDate;

        return dtRes;
    }

    /// <summary>
    /// Creates the user with only a display name (entry 0) and a group (entry 7); SaveData writes
    /// every other attribute later. The GUID is generated here in upper case inside braces, and
    /// btnAdd_Click keeps it in hfUserGuid. Service exceptions are not caught, so whenever the
    /// method returns, it returns true.
    /// </summary>
    public bool AddUser()
    {       
        strGroupGuid = ddlUserGroup.SelectedValue;

        // The all-zero GUID choice is sent as an empty group value.
        if (strGroupGuid == "{00000000-0000-0000-0000-000000000000}")
            strGroupGuid = "";

        strUserGuid = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
        Serv.APIInsertListXML(APIListType.Users, null, TIPortal.ItemAttrs.ToXml("UserList", "UserItem", strUserGuid,
            new object[] { arrAttr[0], arrAttr[7] }, new object[] { strDispName, strGroupGuid }, true));
        return true;
    }

    /// <summary>
    /// Selects the dropdown position for a stored interval, so 15 selects position 5. A value not
    /// in the list leaves the selection as it was. objInt must be a boxed int, or the cast throws
    /// InvalidCastException.
    /// </summary>
    protected void SetWCSInt(Object objInt)
    {
        int i = (int)objInt;

        switch (i)
        {
            case 0:
                ddlIntWCS.SelectedIndex = 0;
                return;
            case 1:
                ddlIntWCS.SelectedIndex = 1;
                return;
            case 2:
                ddlIntWCS.SelectedIndex = 2;
                return;
            case 5:
                ddlIntWCS.SelectedIndex = 3;
                return;
            case 10:
                ddlIntWCS.SelectedIndex = 4;
                return;
            case 15:
                ddlIntWCS.SelectedIndex = 5;
                return;
            case 20:
                ddlIntWCS.SelectedIndex = 6;
                return;
            case 30:
                ddlIntWCS.SelectedIndex = 7;
                return;
            case 60:
                ddlIntWCS.SelectedIndex = 8;
                return;
        }

    }

    /// <summary>
    /// Inverse of SetWCSInt: position 3 gives 5. A position outside 0 to 8, such as -1 when nothing
    /// is selected, gives 0.
    /// </summary>
    protected int GetWCSInt()
    {
        int iRes = 0;

        switch (ddlIntWCS.SelectedIndex)
        {
            case 0:
                iRes = 0;
                break;
            case 1:
                iRes = 1;
                break;
            case 2:
                iRes = 2;
                break;
            case 3:
                iRes = 5;
                break;
            case 4:
                iRes = 10;
                break;
            case 5:
                iRes = 15;
                break;
            case 6:
                iRes = 20;
                break;
            case 7:
                iRes = 30;
                break;
            case 8:
                iRes = 60;
                break;
        }

        return iRes;
    }

    /// <summary>
    /// Ticks the checkbox of each flag present in val, so smDirect | smSocks ticks cbDirect and
    /// cbSocks. A missing flag leaves its checkbox as it was instead of clearing it.
    /// </summary>
    protected void SetServices(int val)
    {
        if ((val & (int)TIPortal.User_ServiceMask.smDirect) == (int)TIPortal.User_ServiceMask.smDirect)
            cbDirect.Checked = true;
        if ((val & (int)TIPortal.User_ServiceMask.smProxyWWW) == (int)TIPortal.User_ServiceMask.smProxyWWW)
            cbProxy.Checked = true;
        if ((val & (int)TIPortal.User_ServiceMask.smSocks) == (int)TIPortal.User_ServiceMask.smSocks)
            cbSocks.Checked = true;
        if ((val & (int)TIPortal.User_ServiceMask.smSocksIn) == (int)TIPortal.User_ServiceMask.smSocksIn)
            cbSocksIn.Checked = true;
        if ((val & (int)TIPortal.User_ServiceMask.smWebServ) == (int)TIPortal.User_ServiceMask.smWebServ)
            cbWebServ.Checked = true;

    }

    /// <summary>
    /// Rebuilds the mask from the checkboxes with bitwise OR. With no box ticked the result is 0.
    /// </summary>
    protected int GetServices()
    {
        int iRes = 0;

        if (cbDirect.Checked)
            iRes |= (int)TIPortal.User_ServiceMask.smDirect;

        if (cbProxy.Checked)
            iRes |= (int)TIPortal.User_ServiceMask.smProxyWWW;

        if (cbSocks.Checked)
            iRes |= (int)TIPortal.User_ServiceMask.smSocks;

        if (cbSocksIn.Checked)
            iRes |= (int)TIPortal.User_ServiceMask.smSocksIn;

        if (cbWebServ.Checked)
            iRes |= (int)TIPortal.User_ServiceMask.smWebServ;

        return iRes;
    }

    /// <summary>
    /// Copies the name, IPs, MAC, login and group from the controls into the fields that SaveData
    /// puts into arrFlds, so it must run before that array is built. It returns false when the
    /// second IP repeats a non-empty first IP. It also returns false when no first IP, MAC, login
    /// or e-mail is given at all. Any one of those four is enough to pass.
    /// </summary>
    protected bool IsAutorized()
    {
        bool bHasIp1 = true;
        bool bHasMac = true;
        bool bHasLogon = true, bHasKLSPost = true;

        strDispName = tbName.Text;

        strIpAddr1 = SetMaskedIp(mtbIPAddr1.Text);
        strIpAddr2 = SetMaskedIp(mtbIPAddr2.Text);
        strMAC = SetMaskedMac(mtbMAC.Text);
        strLogin = tbLogin.Text;
        strGroupGuid = ddlUserGroup.SelectedValue;

        if (strIpAddr1 == "0.0.0.0")
            bHasIp1 = false;

        if (strIpAddr2 == strIpAddr1 && strIpAddr1 != "0.0.0.0")
        {
            SetInfo(Resources.tiportal.Err_InputValidIpAddrText);
            return false;
        }

        if (strMAC == "000000000000")
            bHasMac = false;

        if (strLogin == "")
            bHasLogon = false;

        if (tbEmail.Text == "")
            bHasKLSPost = false;

        if (!bHasIp1 && !bHasMac && !bHasLogon && !bHasKLSPost )
            return false;

        return true;
    }
    
    /// <summary>
    /// Fetches the user named by strUserGuid with all attribute levels. ItemAttrs.Read turns the
    /// XML into typed values in arrAttr order, guided by strAttrTypes. Only the fetch and parse are
    /// guarded: a failure there shows its message and returns false, while a cast below on an
    /// unexpected type throws. Both btnAdd_Click paths call this after their write.
    /// </summary>
    public bool ReadData()
    {
        object[] arrData;

        try
        {
            arrData = TIPortal.ItemAttrs.Read((string)Serv.APIGetListXML(APIListType.Users, strUserGuid, null, ConfigAttrLevelType.All),
                "UserItem", arrAttr, strAttrTypes, true);
        }
        catch (Exception eError)
        {
            SetInfo(eError.Message);
            return false;
        }

        tbNote.Text = (string)arrData[1];

        strIpAddr1 = (string)arrData[2];
        mtbIPAddr1.Text = GetMaskedIp(strIpAddr1);

        strIpAddr2 = (string)arrData[3];
        mtbIPAddr2.Text = GetMaskedIp(strIpAddr2);

        strMAC = (string)arrData[4];
        mtbMAC.Text = GetMaskedMac(strMAC);

        tbLogin.Text = (string)arrData[5];
        tbPswd.Text = (string)arrData[6];
        // An empty stored group is shown as the out-of-group dropdown entry.
        ddlUserGroup.SelectedValue = (string)arrData[7] == "" ? TIPortal.GroupUI.cstrOutOfGroupGuid : (string)arrData[7];

        tbEmail.Text = (string)arrData[8];

        DateTime dtDate;
        dtDate = (DateTime)arrData[9];
        cpDate1.SelectedDate = GetMaskedDate(dtDate);

        dtDate = (DateTime)arrData[10];
        cpDate2.SelectedDate = GetMaskedDate(dtDate);

        cbBillDefault.Checked = (bool)arrData[11];

        // The stored number is used directly as a list position, while SaveData writes the
        // selected item's value. Positions 0 to 3 hold the four bill types added in OnInit.
        rblBillType.SelectedIndex = (int)arrData[12];
        ntbPrice.Text = ((Double)arrData[13]).ToString("f2");
        ntbTrafEx.Text = ((Double)arrData[14]).ToString("f3");
        ntbPriceTime.Text = ((Double)arrData[15]).ToString("f2");

        // false selects position 0, and true selects position 1.
        rblTimeDaily.SelectedIndex = (bool)arrData[16] == false ? 0 : 1;

        rblAccess.SelectedIndex = (int)arrData[17];
        cbStaticARP.Checked = (bool)arrData[18];
        cbIsDialIn.Checked = (bool)arrData[19];
        cbNSDef.Checked = (bool)arrData[20];
        int iClInt = (int)arrData[21];
        ntbNSInt.Text = iClInt.ToString();
        int iClTop = (int)arrData[22];
        ntbNSTop.Text = iClTop.ToString();
        tbUnit.Text = (string)arrData[23];

        cbVlanDef.Checked = (bool)arrData[24];
        int iVal = (int)arrData[25];
        ntbVlan.Text = iVal.ToString();
        mtbIpVpn.Text = GetMaskedIp( (string)arrData[26] );
        mtbMacVpn.Text = GetMaskedMac( (string)arrData[27] );

        tbXslAg.Text = (string)arrData[28];
        // Passed as object, because SetWCSInt does the int cast itself.
        SetWCSInt(arrData[29]);
        cbWQP.Checked = (bool)arrData[30];
        cbChkTimeAg.Checked = (bool)arrData[31];

        // Two flags become one choice. The default flag wins, then the explicit flag, and when
        // both are false the third option is chosen.
        if ((bool)arrData[32] == true)
            rblAutoConfIE.SelectedIndex = 0;
        else if ((bool)arrData[33] == true)
            rblAutoConfIE.SelectedIndex = 1;
        else
            rblAutoConfIE.SelectedIndex = 2;

        ntbTxTraffCorr.Text = ((int)arrData[34]).ToString();
        ntbPCC.Text = ((int)arrData[35]).ToString();
        ntbMailCost.Text = ((int)arrData[36]).ToString();
        ntbCash0.Text = ((Double)arrData[37]).ToString("f2");
        ntbCredit.Text = ((Double)arrData[38]).ToString("f2");
        cbLockStop.Checked = (bool)arrData[39];
        // The schedule string is handed to Shed as a character array.
        Shed.SetValues(((string)arrData[40]).ToCharArray());
        cbServDef.Checked = (bool)arrData[41];
        SetServices((int)arrData[42]);
        cbBandDef.Checked = (bool)arrData[43];
        ntbInBand.Text = ((int)arrData[44]).ToString();
        ntbOutBand.Text = ((int)arrData[45]).ToString();

        return true;
    }

    /// <summary>
    /// Builds all 46 values in arrAttr order, then drops the attributes whose default box is
    /// ticked, plus User_AccessTime on every save. The rest goes to the server in one update for
    /// strUserGuid. Every number box is parsed before anything is dropped, so each must hold a
    /// valid number even when its attribute is not sent. A parse failure throws out of the handler.
    /// </summary>
    public bool SaveData()
    {
        // Besides validating, this call fills strDispName, strIpAddr1, strIpAddr2, strMAC and
        // strGroupGuid, which arrFlds reads below.
        if (!IsAutorized())
        {
            Tabs.ActiveTab = Tabs.Tabs[1];
            SetInfo( Resources.tiportal.Err_AutorizText);
            return false;
        }

        List<Object> lstNames = new List<object>();
        List<Object> lstFlds = new List<object>();
        // lstNames is trimmed by name, but lstFlds only by position. iNull counts how many entries
        // before the current original index are already gone, so RemoveAt(original - iNull) hits
        // the same item. iBill is the size of each tariff block that is dropped as a whole.
        int iNull = 0;
        int iBill = 5;

        // Must keep arrAttr's order and length, since the removal below works on original indexes.
        object[] arrFlds = {
                               strDispName, tbNote.Text,
                               strIpAddr1,strIpAddr2,strMAC,
                               tbLogin.Text, tbPswd.Text,
                               strGroupGuid,
                               tbEmail.Text,
                               cpDate1.SelectedValue,cpDate2.SelectedValue,
                               cbBillDefault.Checked,
                               int.Parse( rblBillType.SelectedValue ),
                               double.Parse( ntbPrice.Text ),
                               double.Parse( ntbTrafEx.Text ),
                               double.Parse( ntbPriceTime.Text ),
                               (rblTimeDaily.SelectedIndex == 0 ? false : true),
                               int.Parse( rblAccess.SelectedValue ),
                               cbStaticARP.Checked,cbIsDialIn.Checked,
                               cbNSDef.Checked,int.Parse( ntbNSInt.Text ),int.Parse( ntbNSTop.Text),
                               tbUnit.Text,
                               cbVlanDef.Checked,int.Parse( ntbVlan.Text ),
                               SetMaskedIp( mtbIpVpn.Text ), SetMaskedMac( mtbMacVpn.Text ),
                               tbXslAg.Text,
                               GetWCSInt(),cbWQP.Checked,cbChkTimeAg.Checked,
                               (rblAutoConfIE.SelectedIndex == 0) ? true : false,
                               (rblAutoConfIE.SelectedIndex == 1) ? true : false,
                               int.Parse( ntbTxTraffCorr.Text ), int.Parse( ntbPCC.Text ), int.Parse( ntbMailCost.Text ),
                               double.Parse( ntbCash0.Text ), double.Parse( ntbCredit.Text ),
                               cbLockStop.Checked,
                               Shed.GetValues(),
                               cbServDef.Checked,GetServices(),
                               cbBandDef.Checked,int.Parse( ntbInBand.Text ),
                               int.Parse( ntbOutBand.Text )
                           };

        // Both lists start as parallel copies with 46 entries each.
        lstNames.AddRange(arrAttr);
        lstFlds.AddRange(arrFlds);
        
        //TarifAtributes Cleaning
        if (cbBillDefault.Checked)
        {
            // Original entries 12 to 16 are dropped first, so everything after them shifts by 5.
            // The currency value at original index 23 therefore sits at 18, and iNull becomes 6
            // (the block plus the currency entry).
            lstNames.RemoveRange(12, iBill);
            lstFlds.RemoveRange(12, iBill);

            lstNames.Remove(arrAttr[23]);
            lstFlds.RemoveAt(23 - iBill);
            iNull = iNull + iBill + 1;

            // Original entries 34 to 38 now start at 34 - 6 = 28. iNull stays 6 rather than 11
            // because the later steps for 21, 22, 25 and 33 lie before this block. The missing 5
            // are added once entry 33 has been handled.
            lstNames.RemoveRange(34 - iNull, iBill);
            lstFlds.RemoveRange(34 - iNull, iBill);
        }

        if (cbNSDef.Checked)
        {
            // Worked case with default tariffs: iNull is 6, but only the five entries 12 to 16
            // precede index 21, so 21 - 6 + 1 = 16. After that removal, entry 22 also sits at 22 -
            // 7 + 1 = 16. Without default tariffs both positions are 21.
            lstNames.Remove(arrAttr[21]);
            lstFlds.RemoveAt(21 - iNull++ + (cbBillDefault.Checked ? 1 : 0)); // iNull counts User_Currency (23) already
            lstNames.Remove(arrAttr[22]);
            lstFlds.RemoveAt(22 - iNull++ + (cbBillDefault.Checked ? 1 : 0));
        }

        if (cbVlanDef.Checked)
        {
            // By now iNull counts every removed entry before 25. With both boxes above ticked it
            // is 8, which puts this entry at 17.
            lstNames.Remove(arrAttr[25]);
            lstFlds.RemoveAt(25 - iNull++);
        }

        if (rblAutoConfIE.SelectedIndex == 0)
        {
            // Position 0 sends the default flag at 32 as true, so the explicit flag at 33 is not
            // sent.
            lstNames.Remove(arrAttr[33]);
            lstFlds.RemoveAt(33 - iNull++);
        }

        // Entries 34 to 38 were removed in the first block. They lie before 40, so from here on
        // they count toward the offset.
        if (cbBillDefault.Checked)
            iNull += iBill;

        // The access-time value is dropped on every save, whatever the schedule holds. With every
        // box above ticked, iNull is 15 here, so the value sits at 25.
        lstNames.Remove(arrAttr[40]);
        lstFlds.RemoveAt(40 - iNull++);

        // The mask at 42 is sent only when the default box for services is clear.
        if (cbServDef.Checked)
        {
            lstNames.Remove(arrAttr[42]);
            lstFlds.RemoveAt(42 - iNull++);
        }

        // After 44 is removed, iNull has grown by one, so 45 - iNull points to the next original
        // entry.
        if (cbBandDef.Checked)
        {
            lstNames.Remove(arrAttr[44]);
            lstFlds.RemoveAt(44 - iNull++);

            lstNames.Remove(arrAttr[45]);
            lstFlds.RemoveAt(45 - iNull++);
        }

        object[] arrNames = lstNames.ToArray();
        arrFlds = lstFlds.ToArray();

        // ToXml receives the shortened name and value arrays, which still have equal length and
        // matching order.
        Serv.APIUpdateListXML(APIListType.Users, TIPortal.ItemAttrs.ToXml("UserList", "UserItem", strUserGuid, arrNames, arrFlds, true));
        return true;
    }

    /// <summary>
    /// Looks up the MAC for the text in the first IP box through the service and writes it into the
    /// MAC box. Any error is shown in lblInfo instead of ending the request.
    /// </summary>
    protected void btnMAC_Click(object sender, EventArgs e)
    {
        try
        {
            mtbMAC.Text = Serv.GetMACByIP(mtbIPAddr1.Text);
        }
        catch (Exception err)
        {
            SetInfo( err.Message );
        }
    }

    /// <summary>
    /// Same lookup for the VLAN address pair.
    /// </summary>
    protected void btnMacVpn_Click(object sender, EventArgs e)
    {
        try
        {
            mtbMacVpn.Text = Serv.GetMACByIP(mtbIpVpn.Text);
        }
        catch (Exception err)
        {
            SetInfo(err.Message);
        }
    }

    /// <summary>
    /// Drives both modes. In mode "0" it finds or creates the user by display name, and in mode "1"
    /// it checks the dates and saves. Both paths then reload through ReadData, and the first
    /// successful pass switches the page into mode "1".
    /// </summary>
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        if (hfWrkMode.Value == "0")
        {
            if (tbName.Text.Length == 0)
            {
                SetInfo(Resources.tiportal.Err_InputName);
                return;
            }
            strDispName = tbName.Text;
            strGroupGuid = ddlUserGroup.SelectedValue;


            // Users are matched by exact display text, so a name that already exists opens that
            // user instead of creating a second one.
            ListItemCollection users = TIPortal.GroupUI.GetUserList("");


            // A null list is treated like a list with no match.
            ListItem itemExists = users == null ? null : users.FindByText(strDispName);

            if (itemExists == null)
            {
                if (!AddUser())
                    return;
                SetInfo( Resources.tiportal.Rep_ElemAddedText);
            }
            else
            {
                strUserGuid = itemExists.Value;
            }
            // The GUID is kept in the hidden field because the page fields start empty on every
            // postback.
            hfUserGuid.Value = strUserGuid;
        }
        else
        {
            // The range is checked only when both dates are set. A start after the end switches to
            // the access tab (index 2) and stops before saving.
            if (cpDate1.SelectedValue != null)
            {
                if (cpDate2.SelectedValue != null)
                {
                    if (cpDate1.SelectedValue > cpDate2.SelectedValue)
                    {
                        Tabs.ActiveTabIndex = 2;
                        SetInfo(Resources.tiportal.Form_DateError);
                        return;
                    }
                }
            }

            // strUserGuid must be restored before SaveData and ReadData, since both address the
            // user by it.
            strUserGuid = hfUserGuid.Value;

            if (!SaveData())
                return;
        }

        if (!ReadData())
            return;

        // Only the first pass switches the layout; later saves just report the update.
        if (hfWrkMode.Value != "1")
        {
            tbName.Enabled = false;
            for (int i = 1; i < Tabs.Tabs.Count; i++)
                Tabs.Tabs[i].Enabled = true;

            tblParamName.Rows[2].Visible = true;

            btnAdd.Text = Resources.tiportal.Rep_SaveText;
            btnCancel.Visible = true;
            pnlClientInfo.Visible = true;
            hfWrkMode.Value = "1";
        }
        else
        {
            SetInfo(Resources.tiportal.Rep_DataUpdatedText);
        }

        lblClientName.Text = Resources.tiportal.AdminAddCash_ClientTitle + ": " + strDispName;
        // Shows the group that ReadData selected, which for an existing user comes from the
        // server.
        lblClientGroup.Text = Resources.tiportal.AdminMonitor_HeaderGroup + ": " + ddlUserGroup.SelectedItem.Text;

    }

    /// <summary>
    /// Returns the layout to the add step without clearing the inputs or hfUserGuid. The next add
    /// step overwrites hfUserGuid.
    /// </summary>
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        Tabs.ActiveTab = Tabs.Tabs[0];
        tbName.Enabled = true;
        hfWrkMode.Value = "0";
        btnAdd.Text = Resources.tiportal.Form_btnAddCashTitle;
        for (int i = 1; i < Tabs.Tabs.Count; i++)
            Tabs.Tabs[i].Enabled = false;
        tblParamName.Rows[2].Visible = false;
        btnCancel.Visible = false;
        pnlClientInfo.Visible = false;
    }
}
