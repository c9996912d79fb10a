/*
 * Lets an administrator edit the common client billing defaults kept in the server configuration,
 * with a tab for tariffs and a tab for the paid-access schedule. ReadData fetches the whole
 * config, reads the attributes named in arrAttr into the controls, and SaveData collects the
 * controls into an array and writes it back as XML. Cancel reloads from the server, discarding
 * unsaved edits.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.SessionState;
using System.Resources;

using eWorld.UI;
using TrafInsp;
using TIDB;

using TIPortal;

public partial class Admin_cln_cmn : System.Web.UI.Page, IRequiresSessionState
{

    private TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();
    /// <summary>
    /// Twelve attribute names, matched one to one with the twelve letters of the type string
    /// "ifffbiifssfi" in ReadData; the casts there expect each BillAttrs index to point at a name
    /// whose letter fits the cast, for example b for the bool of TimeDaily.
    /// </summary>
    private Object[] arrAttr = new Object[] {"BillCommon_BillType", "BillCommon_Price", "BillCommon_TrafExclude", "BillCommon_PriceTime", "BillCommon_TimeDaily", "BillCommon_ProxyCacheCost", "BillCommon_MailCost", "BillCommon_Cash0", "BillCommon_AccessTime", "BillCommon_Currency", "BillCommon_Credit", "BillCommon_TxTraffCorr"};
    private TIPortal.Shedule Shed;

    protected void Page_Load(object sender, EventArgs e)
    {
	Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminClientCommon);
	if ( TI.IsAdmin() )
	{
	    // The schedule table is built on every request, not only the first, so its controls exist
	    // when SaveData reads them on a postback.
	    Shed = new Shedule();
	    Shed.Fill(tblShedule, PageUI.GetSpecificCulture(Request.UserLanguages), "addbut");
	    if ( !IsPostBack )
	    {
		btnSave.Text = Resources.tiportal.Rep_SaveText;
		btnCancel.Text = Resources.tiportal.Rep_CancelText;
		Tabs.Tabs[0].HeaderText = Resources.tiportal.Admin_UserTariffication; 
		// propeties
		pnlBillProp.GroupingText = Resources.tiportal.AddUser_BillTrafTypeText;
		// Item values 0 to 3 match their positions, which ReadData relies on when it sets
		// SelectedIndex straight from the stored bill type.
		rblBillType.Items.Clear();
		rblBillType.Items.Add(new ListItem(Resources.tiportal.AddUser_BillTypeInText, "0"));
		rblBillType.Items.Add(new ListItem(Resources.tiportal.AddUser_BillTypeOutText, "1"));
		rblBillType.Items.Add(new ListItem(Resources.tiportal.AddUser_BillTypeSummText, "2"));
		rblBillType.Items.Add(new ListItem(Resources.tiportal.AddUser_BillTypeMaxText, "3"));
		lblUnit.Text = Resources.tiportal.Rep_UnitText + ":"; 
		lblPrice.Text = Resources.tiportal.AdminMonitor_HeaderPrice + ":"; 
		lblTrafEx.Text = Resources.tiportal.UserDefault_TarExTitle + ":"; 
		pnlPriceTime.GroupingText = Resources.tiportal.UserDefault_PriceTimeTitle;
		lblPriceTime.Text = Resources.tiportal.Rep_SumText + ":"; 
		// paid access interval
		rblTimeDaily.Items.Add(new ListItem(Resources.tiportal.AddClient_HourWorkTimeText, "0"));
		rblTimeDaily.Items.Add(new ListItem(Resources.tiportal.AddClient_DaylyWorkTimeText, "1"));
		lblTxTraffCorr.Text = Resources.tiportal.AddClient_TxTrafCorr + ":";
		lblPCC.Text = Resources.tiportal.AddClient_PCCText + ":"; 
		lblMailCost.Text = Resources.tiportal.AddClient_MailCostText + ":"; 
		lblCash0.Text = Resources.tiportal.AddClient_Cash0Text + ":"; 
		lblCredit.Text = Resources.tiportal.Form_CreditText + ":";
		// paid access days  
		Tabs.Tabs[1].HeaderText = Resources.tiportal.Rep_SheduleText; 
		ReadData();
	    }
	}
	else
	{
	    PageUI.PutNoInfo(lblNoInfo);
	    divCntx.Visible = false;
	}
    }

    public bool ReadData()
    {
	Object[] cfgdata;
	try
	{
	    // On a read or parse failure the error text goes to lblInfo and the controls keep whatever
	    // they already held.
	    cfgdata = ItemAttrs.Read((string)Serv.APIGetServerConfig(ConfigRequestType.ReadAll, null, null), "ServerConfig", arrAttr, "ifffbiifssfi", false);
	}
	catch (Exception ex)
	{
	    PageUI.SetInfo(lblInfo, ex.Message);
	    return false;
	}
	
	// set data  
	rblBillType.SelectedIndex = (int)cfgdata[(int)UserDefault.BillAttrs.TrafficType];
	// Money values show two decimals; the traffic exclusion shows three.
	ntbPrice.Text = ((double)cfgdata[(int)UserDefault.BillAttrs.OverPrice]).ToString("f2");
	ntbTrafEx.Text = ((double)cfgdata[(int)UserDefault.BillAttrs.TrafficCorr]).ToString("f3");
	ntbPriceTime.Text = ((double)cfgdata[(int)UserDefault.BillAttrs.SumOverTime]).ToString("f2");
	// True selects the daily item at index 1, false the hourly one at index 0.
	rblTimeDaily.SelectedIndex = ((bool)cfgdata[(int)UserDefault.BillAttrs.DailyAccess])?1:0;
	ntbPCC.Text = ((int)cfgdata[(int)UserDefault.BillAttrs.PCC]).ToString();
	ntbMailCost.Text = ((int)cfgdata[(int)UserDefault.BillAttrs.SMTPMsgCost]).ToString();
	ntbCash0.Text = ((double)cfgdata[(int)UserDefault.BillAttrs.Cash0]).ToString("f2");
	// The schedule string is handed to Shed one character per element.
	Shed.SetValues(((string)cfgdata[(int)UserDefault.BillAttrs.FreeOverTime]).ToCharArray());
	tbUnit.Text = (string) cfgdata[(int)UserDefault.BillAttrs.CurrencyName];
	ntbCredit.Text = ((double)cfgdata[(int)UserDefault.BillAttrs.Credit]).ToString("f2");
	ntbTxTraffCorr.Text = ((int)cfgdata[(int)UserDefault.BillAttrs.Traff3Corr]).ToString();
	return true;
    }

    // this function must raise exception on error
    public bool SaveData()
    {
	Object[] cfgdata = new Object[15];
	// set from controls
	cfgdata[(int)UserDefault.BillAttrs.TrafficType] = int.Parse(rblBillType.SelectedValue);
	cfgdata[(int)UserDefault.BillAttrs.OverPrice] = double.Parse(ntbPrice.Text);
	cfgdata[(int)UserDefault.BillAttrs.TrafficCorr] = double.Parse(ntbTrafEx.Text);
	cfgdata[(int)UserDefault.BillAttrs.SumOverTime] = double.Parse(ntbPriceTime.Text);
	// Index 1, the daily item, is stored as true.
	cfgdata[(int)UserDefault.BillAttrs.DailyAccess] = (rblTimeDaily.SelectedIndex==1);
	cfgdata[(int)UserDefault.BillAttrs.PCC] = int.Parse(ntbPCC.Text);
	cfgdata[(int)UserDefault.BillAttrs.SMTPMsgCost] = int.Parse(ntbMailCost.Text);
	cfgdata[(int)UserDefault.BillAttrs.Cash0] = double.Parse(ntbCash0.Text);
	// GetValues refreshes arrValues from the schedule controls before it is turned back into a
	// string.
	Shed.GetValues();
	cfgdata[(int)UserDefault.BillAttrs.FreeOverTime] = new string(Shed.arrValues);
	cfgdata[(int)UserDefault.BillAttrs.CurrencyName] = tbUnit.Text;
	cfgdata[(int)UserDefault.BillAttrs.Credit] = double.Parse(ntbCredit.Text);
	cfgdata[(int)UserDefault.BillAttrs.Traff3Corr] = int.Parse(ntbTxTraffCorr.Text);
	// Written back under the same ServerConfig element and the same attribute names as ReadData
	// uses.
	Serv.APISetServerConfig(ConfigRequestType.ReadAll, null, ItemAttrs.ToXml("ServerConfig", null, null, arrAttr, cfgdata, false));
	return true;
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
	if (!SaveData()) return;
	PageUI.SetInfo(lblInfo, Resources.tiportal.Rep_DataUpdatedText);
    }
    
    protected void btnCancel_Click(object sender, EventArgs e)
    {
	// Switches back to the first tab and reloads the stored values over any edits.
	Tabs.ActiveTab = Tabs.Tabs[0];
	ReadData();
    }
}
