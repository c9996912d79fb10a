public partial class Admin_Users {
    /// <summary>IsAdmMsgPanel1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::Admin_IsAdmMsgPanelUC IsAdmMsgPanel1;
    
    /// <summary>divAllData control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAllData;
    
    /// <summary>cClientSelecter control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::TIPortalControls.ClientSelecter cClientSelecter;
    
    /// <summary>pUserData control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Panel pUserData;
    
    /// <summary>UserIdTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserIdTitle;
    
    /// <summary>UserIdDisplayName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserIdDisplayName;
    
    /// <summary>lblCreateDate control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblCreateDate;
    
    /// <summary>lblGroupName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblGroupName;
    
    /// <summary>UserIdLoginTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserIdLoginTitle;
    
    /// <summary>UserIDLogonName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserIDLogonName;
    
    /// <summary>UserIDLogonIPTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserIDLogonIPTitle;
    
    /// <summary>UserIDLogonIP control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserIDLogonIP;
    
    /// <summary>UserIDMACTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserIDMACTitle;
    
    /// <summary>UserIDMAC control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserIDMAC;
    
    /// <summary>UserIDEMailTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserIDEMailTitle;
    
    /// <summary>UserIDEMail control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserIDEMail;
    
    /// <summary>UserIDStateTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserIDStateTitle;
    
    /// <summary>UserIDState control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserIDState;
    
    /// <summary>lblStartSession control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label lblStartSession;
    
    /// <summary>UserAccessTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserAccessTitle;
    
    /// <summary>UserAccessTypeTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserAccessTypeTitle;
    
    /// <summary>UserAccessType control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserAccessType;
    
    /// <summary>UserAccessDateLimTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserAccessDateLimTitle;
    
    /// <summary>UserAccessDateLim control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserAccessDateLim;
    
    /// <summary>UserAccessSrvTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserAccessSrvTitle;
    
    /// <summary>UserAccessSrv control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserAccessSrv;
    
    /// <summary>UserBandInTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserBandInTitle;
    
    /// <summary>UserBandInVal control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserBandInVal;
    
    /// <summary>UserBandOutTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserBandOutTitle;
    
    /// <summary>UserBandOutVal control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label UserBandOutVal;
    
    /// <summary>TarifCash control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label TarifCash;
    
    /// <summary>TarifCredit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label TarifCredit;
    
    /// <summary>TarifBalance control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label TarifBalance;
    
    /// <summary>PriceTimeTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label PriceTimeTitle;
    
    /// <summary>PriceTimeTab1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label PriceTimeTab1;
    
    /// <summary>PriceTimeTab1v control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label PriceTimeTab1v;
    
    /// <summary>PriceTimeTab2v control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label PriceTimeTab2v;
    
    /// <summary>PriceTimeTab3v control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label PriceTimeTab3v;
    
    /// <summary>tblrowGroupName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowGroupName;
    
    /// <summary>tblrowLogonName control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowLogonName;
    
    /// <summary>tblrowLogonIP control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowLogonIP;
    
    /// <summary>tblrowMAC control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowMAC;
    
    /// <summary>tblrowDateLim control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowDateLim;
    
    /// <summary>tblrowBandIn control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowBandIn;
    
    /// <summary>tblrowBandOut control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowBandOut;
    
    /// <summary>tblrowCreditLimit control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowCreditLimit;
    
    /// <summary>tblrowPriceTime control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowPriceTime;
    
    /// <summary>tblrowPriceTimev control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowPriceTimev;
    
    /// <summary>tblrowAccGroupsSep control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowAccGroupsSep;
    
    /// <summary>tblrowAccGroupsTitle control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowAccGroupsTitle;
    
    /// <summary>tblrowAccGroups control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tblrowAccGroups;
    
    /// <summary>tblrowGroupNameT control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableCell tblrowGroupNameT;
    
    /// <summary>tblrowGroupNameV control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTableCell tblrowGroupNameV;
    
    /// <summary>lbtnMoneyTotal control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.LinkButton lbtnMoneyTotal;
    
    /// <summary>gvTariffs control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.GridView gvTariffs;
    
    /// <summary>gvAccGroups control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.GridView gvAccGroups;
}
