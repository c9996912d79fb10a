public partial class Admin_Add_user {
    /// <summary>lblNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    
    /// <summary>lblClientName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblClientName;
    
    /// <summary>lblClientGroup control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblClientGroup;
    
    /// <summary>lblInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblInfo;
    
    /// <summary>pnlClientInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlClientInfo;
    
    /// <summary>hfWrkMode control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfWrkMode;
    
    /// <summary>hfUserGuid control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hfUserGuid;
    
    /// <summary>Tabs control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::AjaxControlToolkit.TabContainer Tabs;
    
    /// <summary>tblParamName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTable tblParamName;
    
    /// <summary>tblShedule control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTable tblShedule;
    
    /// <summary>lblName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblName;
    
    /// <summary>lblGroup control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblGroup;
    
    /// <summary>lblNote control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNote;
    
    /// <summary>tbName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox tbName;
    
    /// <summary>tbNote control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox tbNote;
    
    /// <summary>ddlUserGroup control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlUserGroup;
    
    /// <summary>pnlAutorizName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlAutorizName;
    
    /// <summary>pnlAutorizAddr control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlAutorizAddr;
    
    /// <summary>lblLogin control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblLogin;
    
    /// <summary>lblPswd control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblPswd;
    
    /// <summary>lblPswdNote control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblPswdNote;
    
    /// <summary>lblIPAddr1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblIPAddr1;
    
    /// <summary>lblIPAddr2 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblIPAddr2;
    
    /// <summary>lblMAC control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblMAC;
    
    /// <summary>lblStaticARP control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblStaticARP;
    
    /// <summary>lblVlanDef control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblVlanDef;
    
    /// <summary>lblIpVpn control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblIpVpn;
    
    /// <summary>lblMacVpn control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblMacVpn;
    
    /// <summary>lblXslAg control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblXslAg;
    
    /// <summary>tbLogin control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox tbLogin;
    
    /// <summary>tbPswd control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox tbPswd;
    
    /// <summary>tbXslAg control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox tbXslAg;
    
    /// <summary>mtbIPAddr1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.MaskedTextBox mtbIPAddr1;
    
    /// <summary>mtbIPAddr2 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.MaskedTextBox mtbIPAddr2;
    
    /// <summary>mtbMAC control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.MaskedTextBox mtbMAC;
    
    /// <summary>mtbIpVpn control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.MaskedTextBox mtbIpVpn;
    
    /// <summary>mtbMacVpn control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.MaskedTextBox mtbMacVpn;
    
    /// <summary>btnMAC control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnMAC;
    
    /// <summary>btnMacVpn control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnMacVpn;
    
    /// <summary>cbStaticARP control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbStaticARP;
    
    /// <summary>cbVlanDef control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbVlanDef;
    
    /// <summary>ntbVlan control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbVlan;
    
    /// <summary>rblAccess control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.RadioButtonList rblAccess;
    
    /// <summary>lblIsDialIn control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblIsDialIn;
    
    /// <summary>lblEmail control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblEmail;
    
    /// <summary>lblDate1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblDate1;
    
    /// <summary>lblDate2 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblDate2;
    
    /// <summary>cbIsDialIn control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbIsDialIn;
    
    /// <summary>tbEmail control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox tbEmail;
    
    /// <summary>cpDate1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.CalendarPopup cpDate1;
    
    /// <summary>cpDate2 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.CalendarPopup cpDate2;
    
    /// <summary>lblBillDef control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblBillDef;
    
    /// <summary>lblUnit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblUnit;
    
    /// <summary>lblPrice control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblPrice;
    
    /// <summary>lblTrafEx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTrafEx;
    
    /// <summary>lblTxTraffCorr control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTxTraffCorr;
    
    /// <summary>lblPCC control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblPCC;
    
    /// <summary>lblMailCost control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblMailCost;
    
    /// <summary>lblCash0 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblCash0;
    
    /// <summary>lblCredit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblCredit;
    
    /// <summary>lblPriceTime control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblPriceTime;
    
    /// <summary>lblLockStop control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblLockStop;
    
    /// <summary>cbBillDefault control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbBillDefault;
    
    /// <summary>cbLockStop control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbLockStop;
    
    /// <summary>pnlBillProp control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlBillProp;
    
    /// <summary>pnlPriceTime control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlPriceTime;
    
    /// <summary>rblBillType control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.RadioButtonList rblBillType;
    
    /// <summary>rblTimeDaily control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.RadioButtonList rblTimeDaily;
    
    /// <summary>tbUnit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox tbUnit;
    
    /// <summary>ntbPrice control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbPrice;
    
    /// <summary>ntbTrafEx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbTrafEx;
    
    /// <summary>ntbTxTraffCorr control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbTxTraffCorr;
    
    /// <summary>ntbPCC control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbPCC;
    
    /// <summary>ntbMailCost control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbMailCost;
    
    /// <summary>ntbCash0 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbCash0;
    
    /// <summary>ntbCredit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbCredit;
    
    /// <summary>ntbPriceTime control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbPriceTime;
    
    /// <summary>pnlStat control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlStat;
    
    /// <summary>lblNSDef control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNSDef;
    
    /// <summary>lblNSInt control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNSInt;
    
    /// <summary>lblNSTop control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNSTop;
    
    /// <summary>cbNSDef control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbNSDef;
    
    /// <summary>ntbNSInt control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbNSInt;
    
    /// <summary>ntbNSTop control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbNSTop;
    
    /// <summary>pnlWCS control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlWCS;
    
    /// <summary>pnlChkTimeAg control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlChkTimeAg;
    
    /// <summary>pnlWQP control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlWQP;
    
    /// <summary>pnlAutoConfIE control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlAutoConfIE;
    
    /// <summary>lblIntWCS control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblIntWCS;
    
    /// <summary>lblChkTimeAg control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblChkTimeAg;
    
    /// <summary>lblWQP control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblWQP;
    
    /// <summary>ddlIntWCS control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlIntWCS;
    
    /// <summary>cbChkTimeAg control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbChkTimeAg;
    
    /// <summary>cbWQP control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbWQP;
    
    /// <summary>rblAutoConfIE control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.RadioButtonList rblAutoConfIE;
    
    /// <summary>pnlServ control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlServ;
    
    /// <summary>pnlBand control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pnlBand;
    
    /// <summary>lblServDef control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblServDef;
    
    /// <summary>lblDirect control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblDirect;
    
    /// <summary>lblProxy control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblProxy;
    
    /// <summary>lblSocks control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblSocks;
    
    /// <summary>lblSocksIn control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblSocksIn;
    
    /// <summary>lblWebServ control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblWebServ;
    
    /// <summary>lblBandDef control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblBandDef;
    
    /// <summary>lblInBand control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblInBand;
    
    /// <summary>lblOutBand control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblOutBand;
    
    /// <summary>cbServDef control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbServDef;
    
    /// <summary>cbDirect control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbDirect;
    
    /// <summary>cbProxy control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbProxy;
    
    /// <summary>cbSocks control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbSocks;
    
    /// <summary>cbSocksIn control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbSocksIn;
    
    /// <summary>cbWebServ control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbWebServ;
    
    /// <summary>cbBandDef control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CheckBox cbBandDef;
    
    /// <summary>ntbInBand control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbInBand;
    
    /// <summary>ntbOutBand control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::eWorld.UI.NumericBox ntbOutBand;
    
    /// <summary>btnAdd control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnAdd;
    
    /// <summary>btnCancel control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnCancel;
}
