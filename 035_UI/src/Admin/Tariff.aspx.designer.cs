public partial class Admin_Tariff {
    /// <summary>IsAdmMsgPanel1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::Admin_IsAdmMsgPanelUC IsAdmMsgPanel1;
    
    /// <summary>divNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNoInfo;
    
    /// <summary>divAllData control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAllData;
    
    /// <summary>lblNoInfo control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblNoInfo;
    
    /// <summary>lblUserDisplayName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblUserDisplayName;
    
    /// <summary>lblTariff control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTariff;
    
    /// <summary>lblBillType control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblBillType;
    
    /// <summary>lblTrafPriceTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTrafPriceTitle;
    
    /// <summary>lblTrafPrice control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTrafPrice;
    
    /// <summary>lblTrafOverExclTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTrafOverExclTitle;
    
    /// <summary>lblTrafExp control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTrafExp;
    
    /// <summary>lblTrafAcc control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTrafAcc;
    
    /// <summary>lblTrafExclGiven control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTrafExclGiven;
    
    /// <summary>lblTrafExclSpent control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTrafExclSpent;
    
    /// <summary>lblTrafExclRem control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTrafExclRem;
    
    /// <summary>lblSMTPPrice control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblSMTPPrice;
    
    /// <summary>lblSMTPRx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblSMTPRx;
    
    /// <summary>lblProxyTotal control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblProxyTotal;
    
    /// <summary>lblCachePrice control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblCachePrice;
    
    /// <summary>lblCacheEff control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblCacheEff;
    
    /// <summary>lblCacheRx control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblCacheRx;
    
    /// <summary>lblRxBytes control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblRxBytes;
    
    /// <summary>lblRxMb control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblRxMb;
    
    /// <summary>lblTxBytes control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTxBytes;
    
    /// <summary>lblTxMb control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblTxMb;
    
    /// <summary>lblDayLimit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblDayLimit;
    
    /// <summary>lblDayRemainder control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblDayRemainder;
    
    /// <summary>lblWeekLimit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblWeekLimit;
    
    /// <summary>lblWeekRemainder control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblWeekRemainder;
    
    /// <summary>lblMonthLimit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblMonthLimit;
    
    /// <summary>lblMonthRemainder control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblMonthRemainder;
    
    /// <summary>tblrowTarfExcl control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowTarfExcl;
    
    /// <summary>tblrowTrafExclT control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowTrafExclT;
    
    /// <summary>tblrowTrafExclV control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowTrafExclV;
    
    /// <summary>tblrowSMTPT control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowSMTPT;
    
    /// <summary>tblrowSMTPV control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowSMTPV;
    
    /// <summary>tblrowProxyT control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowProxyT;
    
    /// <summary>tblrowIncomProxyT control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowIncomProxyT;
    
    /// <summary>tblrowProxyCacheT control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowProxyCacheT;
    
    /// <summary>tblrowProxyV control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowProxyV;
    
    /// <summary>tblrowDayLimit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowDayLimit;
    
    /// <summary>tblrowWeekLimit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowWeekLimit;
    
    /// <summary>tblrowMonthLimit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowMonthLimit;
    
    /// <summary>tblrowBillTypeT control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableCell tblrowBillTypeT;
    
    /// <summary>tblLimits control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTable tblLimits;
}
