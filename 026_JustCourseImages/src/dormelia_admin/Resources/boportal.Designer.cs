namespace Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class boportal {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal boportal() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resources.boportal", typeof(boportal).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Abon_AbonTitle {
            get {
                return ResourceManager.GetString("Abon_AbonTitle", resourceCulture);
            }
        }

        public static string Abon_All {
            get {
                return ResourceManager.GetString("Abon_All", resourceCulture);
            }
        }

        public static string Abon_BalanceFilter {
            get {
                return ResourceManager.GetString("Abon_BalanceFilter", resourceCulture);
            }
        }

        public static string Abon_BillBallTitle {
            get {
                return ResourceManager.GetString("Abon_BillBallTitle", resourceCulture);
            }
        }

        public static string Abon_BillSummaTimeTitle {
            get {
                return ResourceManager.GetString("Abon_BillSummaTimeTitle", resourceCulture);
            }
        }

        public static string Abon_BillSummaTitle {
            get {
                return ResourceManager.GetString("Abon_BillSummaTitle", resourceCulture);
            }
        }

        public static string Abon_BillTimeTitle {
            get {
                return ResourceManager.GetString("Abon_BillTimeTitle", resourceCulture);
            }
        }

        public static string Abon_BillTrafficTitle {
            get {
                return ResourceManager.GetString("Abon_BillTrafficTitle", resourceCulture);
            }
        }

        public static string Abon_btnBillStateTitle {
            get {
                return ResourceManager.GetString("Abon_btnBillStateTitle", resourceCulture);
            }
        }

        public static string Abon_btnCheckUnicContrTitle {
            get {
                return ResourceManager.GetString("Abon_btnCheckUnicContrTitle", resourceCulture);
            }
        }

        public static string Abon_btnDebtorsTitle {
            get {
                return ResourceManager.GetString("Abon_btnDebtorsTitle", resourceCulture);
            }
        }

        public static string Abon_btnServiceTitle {
            get {
                return ResourceManager.GetString("Abon_btnServiceTitle", resourceCulture);
            }
        }

        public static string Abon_CashTitle {
            get {
                return ResourceManager.GetString("Abon_CashTitle", resourceCulture);
            }
        }

        public static string Abon_ContractFilter {
            get {
                return ResourceManager.GetString("Abon_ContractFilter", resourceCulture);
            }
        }

        public static string Abon_ContractTitle {
            get {
                return ResourceManager.GetString("Abon_ContractTitle", resourceCulture);
            }
        }

        public static string Abon_DebtorsTitle {
            get {
                return ResourceManager.GetString("Abon_DebtorsTitle", resourceCulture);
            }
        }

        public static string Abon_DisplayNameTitle {
            get {
                return ResourceManager.GetString("Abon_DisplayNameTitle", resourceCulture);
            }
        }

        public static string Abon_EMailTitle {
            get {
                return ResourceManager.GetString("Abon_EMailTitle", resourceCulture);
            }
        }

        public static string Abon_ErrPayAddStopState {
            get {
                return ResourceManager.GetString("Abon_ErrPayAddStopState", resourceCulture);
            }
        }

        public static string Abon_FullNameTitle {
            get {
                return ResourceManager.GetString("Abon_FullNameTitle", resourceCulture);
            }
        }

        public static string Abon_GroupNameTitle {
            get {
                return ResourceManager.GetString("Abon_GroupNameTitle", resourceCulture);
            }
        }

        public static string Abon_INNKPPTitle {
            get {
                return ResourceManager.GetString("Abon_INNKPPTitle", resourceCulture);
            }
        }

        public static string Abon_LogonNameTitle {
            get {
                return ResourceManager.GetString("Abon_LogonNameTitle", resourceCulture);
            }
        }

        public static string Abon_MarkedDeleted {
            get {
                return ResourceManager.GetString("Abon_MarkedDeleted", resourceCulture);
            }
        }

        public static string Abon_NameFilter {
            get {
                return ResourceManager.GetString("Abon_NameFilter", resourceCulture);
            }
        }

        public static string Abon_NoClient {
            get {
                return ResourceManager.GetString("Abon_NoClient", resourceCulture);
            }
        }

        public static string Abon_NoteTitle {
            get {
                return ResourceManager.GetString("Abon_NoteTitle", resourceCulture);
            }
        }

        public static string Abon_NotFound {
            get {
                return ResourceManager.GetString("Abon_NotFound", resourceCulture);
            }
        }

        public static string Abon_NotInGroup {
            get {
                return ResourceManager.GetString("Abon_NotInGroup", resourceCulture);
            }
        }

        public static string Abon_NotUnicContrMsg {
            get {
                return ResourceManager.GetString("Abon_NotUnicContrMsg", resourceCulture);
            }
        }

        public static string Abon_PassportTitle {
            get {
                return ResourceManager.GetString("Abon_PassportTitle", resourceCulture);
            }
        }

        public static string Abon_PayAdded {
            get {
                return ResourceManager.GetString("Abon_PayAdded", resourceCulture);
            }
        }

        public static string Abon_PhoneTitle {
            get {
                return ResourceManager.GetString("Abon_PhoneTitle", resourceCulture);
            }
        }

        public static string Abon_RepBillStateTitle {
            get {
                return ResourceManager.GetString("Abon_RepBillStateTitle", resourceCulture);
            }
        }

        public static string Abon_RepCurSessTitle {
            get {
                return ResourceManager.GetString("Abon_RepCurSessTitle", resourceCulture);
            }
        }

        public static string Abon_RepNote {
            get {
                return ResourceManager.GetString("Abon_RepNote", resourceCulture);
            }
        }

        public static string Abon_RepServiceTitle {
            get {
                return ResourceManager.GetString("Abon_RepServiceTitle", resourceCulture);
            }
        }

        public static string Abon_RepTotal {
            get {
                return ResourceManager.GetString("Abon_RepTotal", resourceCulture);
            }
        }

        public static string Abon_RepОнTitle {
            get {
                return ResourceManager.GetString("Abon_RepОнTitle", resourceCulture);
            }
        }

        public static string Abon_RxTitle {
            get {
                return ResourceManager.GetString("Abon_RxTitle", resourceCulture);
            }
        }

        public static string Abon_ServBillTitle {
            get {
                return ResourceManager.GetString("Abon_ServBillTitle", resourceCulture);
            }
        }

        public static string Abon_StartActiveSessTitle {
            get {
                return ResourceManager.GetString("Abon_StartActiveSessTitle", resourceCulture);
            }
        }

        public static string Abon_StartSessTitle {
            get {
                return ResourceManager.GetString("Abon_StartSessTitle", resourceCulture);
            }
        }

        public static string Abon_TotalTitle {
            get {
                return ResourceManager.GetString("Abon_TotalTitle", resourceCulture);
            }
        }

        public static string Abon_TxTitle {
            get {
                return ResourceManager.GetString("Abon_TxTitle", resourceCulture);
            }
        }

        public static string AdminAnonymousAPI_APIPass {
            get {
                return ResourceManager.GetString("AdminAnonymousAPI_APIPass", resourceCulture);
            }
        }

        public static string AdminAnonymousAPI_APIPassEntered {
            get {
                return ResourceManager.GetString("AdminAnonymousAPI_APIPassEntered", resourceCulture);
            }
        }

        public static string AdminAnonymousAPI_APIPassNotEntered {
            get {
                return ResourceManager.GetString("AdminAnonymousAPI_APIPassNotEntered", resourceCulture);
            }
        }

        public static string AdminAnonymousAPI_btnPassEnterTitle {
            get {
                return ResourceManager.GetString("AdminAnonymousAPI_btnPassEnterTitle", resourceCulture);
            }
        }

        public static string AdminAnonymousAPI_EmptyAPIPassErr {
            get {
                return ResourceManager.GetString("AdminAnonymousAPI_EmptyAPIPassErr", resourceCulture);
            }
        }

        public static string AdminAnonymousAPI_Instr {
            get {
                return ResourceManager.GetString("AdminAnonymousAPI_Instr", resourceCulture);
            }
        }

        public static string AdminAnonymousAPI_WhereAPI {
            get {
                return ResourceManager.GetString("AdminAnonymousAPI_WhereAPI", resourceCulture);
            }
        }

        public static string AtrName_Bank {
            get {
                return ResourceManager.GetString("AtrName_Bank", resourceCulture);
            }
        }

        public static string AtrName_Contract {
            get {
                return ResourceManager.GetString("AtrName_Contract", resourceCulture);
            }
        }

        public static string AtrName_DelMark {
            get {
                return ResourceManager.GetString("AtrName_DelMark", resourceCulture);
            }
        }

        public static string AtrName_DelMarkG {
            get {
                return ResourceManager.GetString("AtrName_DelMarkG", resourceCulture);
            }
        }

        public static string AtrName_FIO {
            get {
                return ResourceManager.GetString("AtrName_FIO", resourceCulture);
            }
        }

        public static string AtrName_INNKPP {
            get {
                return ResourceManager.GetString("AtrName_INNKPP", resourceCulture);
            }
        }

        public static string AtrName_JAddr {
            get {
                return ResourceManager.GetString("AtrName_JAddr", resourceCulture);
            }
        }

        public static string AtrName_PAddr {
            get {
                return ResourceManager.GetString("AtrName_PAddr", resourceCulture);
            }
        }

        public static string AtrName_Passport {
            get {
                return ResourceManager.GetString("AtrName_Passport", resourceCulture);
            }
        }

        public static string AtrName_Phone {
            get {
                return ResourceManager.GetString("AtrName_Phone", resourceCulture);
            }
        }

        public static string AtrName_TarMark {
            get {
                return ResourceManager.GetString("AtrName_TarMark", resourceCulture);
            }
        }

        public static string AtrNote_Bank {
            get {
                return ResourceManager.GetString("AtrNote_Bank", resourceCulture);
            }
        }

        public static string AtrNote_Contract {
            get {
                return ResourceManager.GetString("AtrNote_Contract", resourceCulture);
            }
        }

        public static string AtrNote_DelMark {
            get {
                return ResourceManager.GetString("AtrNote_DelMark", resourceCulture);
            }
        }

        public static string AtrNote_DelMarkG {
            get {
                return ResourceManager.GetString("AtrNote_DelMarkG", resourceCulture);
            }
        }

        public static string AtrNote_FIO {
            get {
                return ResourceManager.GetString("AtrNote_FIO", resourceCulture);
            }
        }

        public static string AtrNote_INNKPP {
            get {
                return ResourceManager.GetString("AtrNote_INNKPP", resourceCulture);
            }
        }

        public static string AtrNote_JAddr {
            get {
                return ResourceManager.GetString("AtrNote_JAddr", resourceCulture);
            }
        }

        public static string AtrNote_PAddr {
            get {
                return ResourceManager.GetString("AtrNote_PAddr", resourceCulture);
            }
        }

        public static string AtrNote_Passport {
            get {
                return ResourceManager.GetString("AtrNote_Passport", resourceCulture);
            }
        }

        public static string AtrNote_Phone {
            get {
                return ResourceManager.GetString("AtrNote_Phone", resourceCulture);
            }
        }

        public static string AtrNote_TarMark {
            get {
                return ResourceManager.GetString("AtrNote_TarMark", resourceCulture);
            }
        }

        public static string BO_AdvAttrsGeneratedMsg {
            get {
                return ResourceManager.GetString("BO_AdvAttrsGeneratedMsg", resourceCulture);
            }
        }

        public static string BO_btnGenerateAdvAttrsTitle {
            get {
                return ResourceManager.GetString("BO_btnGenerateAdvAttrsTitle", resourceCulture);
            }
        }

        public static string BO_btnGenUnicContrNumsTitle {
            get {
                return ResourceManager.GetString("BO_btnGenUnicContrNumsTitle", resourceCulture);
            }
        }

        public static string BO_NotRegistered {
            get {
                return ResourceManager.GetString("BO_NotRegistered", resourceCulture);
            }
        }

        public static string BO_RegistrationTitle {
            get {
                return ResourceManager.GetString("BO_RegistrationTitle", resourceCulture);
            }
        }

        public static string BO_RegKeyError {
            get {
                return ResourceManager.GetString("BO_RegKeyError", resourceCulture);
            }
        }

        public static string BO_RegNum {
            get {
                return ResourceManager.GetString("BO_RegNum", resourceCulture);
            }
        }

        public static string BO_UnicContrNumGeneratedMsg {
            get {
                return ResourceManager.GetString("BO_UnicContrNumGeneratedMsg", resourceCulture);
            }
        }

        public static string BODocs_AmountTitle {
            get {
                return ResourceManager.GetString("BODocs_AmountTitle", resourceCulture);
            }
        }

        public static string BODocs_btnDelDocTitle {
            get {
                return ResourceManager.GetString("BODocs_btnDelDocTitle", resourceCulture);
            }
        }

        public static string BODocs_btnNewDocTitle {
            get {
                return ResourceManager.GetString("BODocs_btnNewDocTitle", resourceCulture);
            }
        }

        public static string BODocs_btnNewPayTitle {
            get {
                return ResourceManager.GetString("BODocs_btnNewPayTitle", resourceCulture);
            }
        }

        public static string BODocs_btnOpenDocTitle {
            get {
                return ResourceManager.GetString("BODocs_btnOpenDocTitle", resourceCulture);
            }
        }

        public static string BODocs_btnPrintDocTitle {
            get {
                return ResourceManager.GetString("BODocs_btnPrintDocTitle", resourceCulture);
            }
        }

        public static string BODocs_btnSalesBookTitle {
            get {
                return ResourceManager.GetString("BODocs_btnSalesBookTitle", resourceCulture);
            }
        }

        public static string BODocs_CommentTitle {
            get {
                return ResourceManager.GetString("BODocs_CommentTitle", resourceCulture);
            }
        }

        public static string BODocs_Cur1 {
            get {
                return ResourceManager.GetString("BODocs_Cur1", resourceCulture);
            }
        }

        public static string BODocs_Cur2 {
            get {
                return ResourceManager.GetString("BODocs_Cur2", resourceCulture);
            }
        }

        public static string BODocs_Cur3 {
            get {
                return ResourceManager.GetString("BODocs_Cur3", resourceCulture);
            }
        }

        public static string BODocs_Cur4 {
            get {
                return ResourceManager.GetString("BODocs_Cur4", resourceCulture);
            }
        }

        public static string BODocs_Cur5 {
            get {
                return ResourceManager.GetString("BODocs_Cur5", resourceCulture);
            }
        }

        public static string BODocs_CurTitle {
            get {
                return ResourceManager.GetString("BODocs_CurTitle", resourceCulture);
            }
        }

        public static string BODocs_DocDeletedMes {
            get {
                return ResourceManager.GetString("BODocs_DocDeletedMes", resourceCulture);
            }
        }

        public static string BODocs_DocItemTitle {
            get {
                return ResourceManager.GetString("BODocs_DocItemTitle", resourceCulture);
            }
        }

        public static string BODocs_DocType1 {
            get {
                return ResourceManager.GetString("BODocs_DocType1", resourceCulture);
            }
        }

        public static string BODocs_DocType2 {
            get {
                return ResourceManager.GetString("BODocs_DocType2", resourceCulture);
            }
        }

        public static string BODocs_DocType3 {
            get {
                return ResourceManager.GetString("BODocs_DocType3", resourceCulture);
            }
        }

        public static string BODocs_DocTypeTitle {
            get {
                return ResourceManager.GetString("BODocs_DocTypeTitle", resourceCulture);
            }
        }

        public static string BODocs_EmptyDocType {
            get {
                return ResourceManager.GetString("BODocs_EmptyDocType", resourceCulture);
            }
        }

        public static string BODocs_FullNameTitle {
            get {
                return ResourceManager.GetString("BODocs_FullNameTitle", resourceCulture);
            }
        }

        public static string BODocs_inVATTitle {
            get {
                return ResourceManager.GetString("BODocs_inVATTitle", resourceCulture);
            }
        }

        public static string BODocs_NoVAT {
            get {
                return ResourceManager.GetString("BODocs_NoVAT", resourceCulture);
            }
        }

        public static string BODocs_Number {
            get {
                return ResourceManager.GetString("BODocs_Number", resourceCulture);
            }
        }

        public static string BODocs_PriceTitle {
            get {
                return ResourceManager.GetString("BODocs_PriceTitle", resourceCulture);
            }
        }

        public static string BODocs_SelectDocTitle {
            get {
                return ResourceManager.GetString("BODocs_SelectDocTitle", resourceCulture);
            }
        }

        public static string BODocs_SumTitle {
            get {
                return ResourceManager.GetString("BODocs_SumTitle", resourceCulture);
            }
        }

        public static string BODocs_Title {
            get {
                return ResourceManager.GetString("BODocs_Title", resourceCulture);
            }
        }

        public static string BODocs_TotalTitle {
            get {
                return ResourceManager.GetString("BODocs_TotalTitle", resourceCulture);
            }
        }

        public static string BODocs_TotalVATTitle {
            get {
                return ResourceManager.GetString("BODocs_TotalVATTitle", resourceCulture);
            }
        }

        public static string BODocs_VATTitle {
            get {
                return ResourceManager.GetString("BODocs_VATTitle", resourceCulture);
            }
        }

        public static string BOOrg_BankAddrTitle {
            get {
                return ResourceManager.GetString("BOOrg_BankAddrTitle", resourceCulture);
            }
        }

        public static string BOOrg_BankNameTitle {
            get {
                return ResourceManager.GetString("BOOrg_BankNameTitle", resourceCulture);
            }
        }

        public static string BOOrg_BIKTitle {
            get {
                return ResourceManager.GetString("BOOrg_BIKTitle", resourceCulture);
            }
        }

        public static string BOOrg_BkkrTitle {
            get {
                return ResourceManager.GetString("BOOrg_BkkrTitle", resourceCulture);
            }
        }

        public static string BOOrg_CshrTitle {
            get {
                return ResourceManager.GetString("BOOrg_CshrTitle", resourceCulture);
            }
        }

        public static string BOOrg_DirektorTitle {
            get {
                return ResourceManager.GetString("BOOrg_DirektorTitle", resourceCulture);
            }
        }

        public static string BOOrg_FirmNameTitle {
            get {
                return ResourceManager.GetString("BOOrg_FirmNameTitle", resourceCulture);
            }
        }

        public static string BOOrg_FullNameTitle {
            get {
                return ResourceManager.GetString("BOOrg_FullNameTitle", resourceCulture);
            }
        }

        public static string BOOrg_INNTitle {
            get {
                return ResourceManager.GetString("BOOrg_INNTitle", resourceCulture);
            }
        }

        public static string BOOrg_JurAddrTitle {
            get {
                return ResourceManager.GetString("BOOrg_JurAddrTitle", resourceCulture);
            }
        }

        public static string BOOrg_KAccTitle {
            get {
                return ResourceManager.GetString("BOOrg_KAccTitle", resourceCulture);
            }
        }

        public static string BOOrg_PhoneTitle {
            get {
                return ResourceManager.GetString("BOOrg_PhoneTitle", resourceCulture);
            }
        }

        public static string BOOrg_PostAddrTitle {
            get {
                return ResourceManager.GetString("BOOrg_PostAddrTitle", resourceCulture);
            }
        }

        public static string BOOrg_RAccTitle {
            get {
                return ResourceManager.GetString("BOOrg_RAccTitle", resourceCulture);
            }
        }

        public static string BOOrg_Title {
            get {
                return ResourceManager.GetString("BOOrg_Title", resourceCulture);
            }
        }

        public static string BOOrg_UseVATTitle {
            get {
                return ResourceManager.GetString("BOOrg_UseVATTitle", resourceCulture);
            }
        }

        public static string BOPayments_AddPayConfirm {
            get {
                return ResourceManager.GetString("BOPayments_AddPayConfirm", resourceCulture);
            }
        }

        public static string BOPayments_AddPayConfirm1 {
            get {
                return ResourceManager.GetString("BOPayments_AddPayConfirm1", resourceCulture);
            }
        }

        public static string BOPayments_AddPayConfirm2 {
            get {
                return ResourceManager.GetString("BOPayments_AddPayConfirm2", resourceCulture);
            }
        }

        public static string BOPayments_AddPayConfirm3 {
            get {
                return ResourceManager.GetString("BOPayments_AddPayConfirm3", resourceCulture);
            }
        }

        public static string BOPayments_AddPayTitle {
            get {
                return ResourceManager.GetString("BOPayments_AddPayTitle", resourceCulture);
            }
        }

        public static string BOPayments_btnAddPayTitle {
            get {
                return ResourceManager.GetString("BOPayments_btnAddPayTitle", resourceCulture);
            }
        }

        public static string BOPayments_PayerNameTitle {
            get {
                return ResourceManager.GetString("BOPayments_PayerNameTitle", resourceCulture);
            }
        }

        public static string BOPayments_PayRecognTitle {
            get {
                return ResourceManager.GetString("BOPayments_PayRecognTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepApplTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepApplTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepBkTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepBkTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepC1Title {
            get {
                return ResourceManager.GetString("BOPayments_RepC1Title", resourceCulture);
            }
        }

        public static string BOPayments_RepC3Title {
            get {
                return ResourceManager.GetString("BOPayments_RepC3Title", resourceCulture);
            }
        }

        public static string BOPayments_RepC4Title {
            get {
                return ResourceManager.GetString("BOPayments_RepC4Title", resourceCulture);
            }
        }

        public static string BOPayments_RepC5Title {
            get {
                return ResourceManager.GetString("BOPayments_RepC5Title", resourceCulture);
            }
        }

        public static string BOPayments_RepC6Title {
            get {
                return ResourceManager.GetString("BOPayments_RepC6Title", resourceCulture);
            }
        }

        public static string BOPayments_RepC7Title {
            get {
                return ResourceManager.GetString("BOPayments_RepC7Title", resourceCulture);
            }
        }

        public static string BOPayments_RepCodes {
            get {
                return ResourceManager.GetString("BOPayments_RepCodes", resourceCulture);
            }
        }

        public static string BOPayments_RepCreditTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepCreditTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepDocDateTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepDocDateTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepDocNumTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepDocNumTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepFormNum {
            get {
                return ResourceManager.GetString("BOPayments_RepFormNum", resourceCulture);
            }
        }

        public static string BOPayments_RepFormOKUD {
            get {
                return ResourceManager.GetString("BOPayments_RepFormOKUD", resourceCulture);
            }
        }

        public static string BOPayments_RepFormTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepFormTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepOKPO {
            get {
                return ResourceManager.GetString("BOPayments_RepOKPO", resourceCulture);
            }
        }

        public static string BOPayments_RepOrdTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepOrdTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepReceipt {
            get {
                return ResourceManager.GetString("BOPayments_RepReceipt", resourceCulture);
            }
        }

        public static string BOPayments_RepRecFromTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepRecFromTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepRecСTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepRecСTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepSignDescTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepSignDescTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepSignTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepSignTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepStampTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepStampTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepSumTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepSumTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepTitle {
            get {
                return ResourceManager.GetString("BOPayments_RepTitle", resourceCulture);
            }
        }

        public static string BOPayments_RepToPKO1Title {
            get {
                return ResourceManager.GetString("BOPayments_RepToPKO1Title", resourceCulture);
            }
        }

        public static string BOPayments_RepToPKO2Title {
            get {
                return ResourceManager.GetString("BOPayments_RepToPKO2Title", resourceCulture);
            }
        }

        public static string BOPayments_TarifGroupTitle {
            get {
                return ResourceManager.GetString("BOPayments_TarifGroupTitle", resourceCulture);
            }
        }

        public static string BOPayments_Title {
            get {
                return ResourceManager.GetString("BOPayments_Title", resourceCulture);
            }
        }

        public static string BOPayments_TotalPaySumTitle {
            get {
                return ResourceManager.GetString("BOPayments_TotalPaySumTitle", resourceCulture);
            }
        }

        public static string btnCancelTitle {
            get {
                return ResourceManager.GetString("btnCancelTitle", resourceCulture);
            }
        }

        public static string btnDeleteTitle {
            get {
                return ResourceManager.GetString("btnDeleteTitle", resourceCulture);
            }
        }

        public static string btnEditTitle {
            get {
                return ResourceManager.GetString("btnEditTitle", resourceCulture);
            }
        }

        public static string btnInsertTitle {
            get {
                return ResourceManager.GetString("btnInsertTitle", resourceCulture);
            }
        }

        public static string btnNewTitle {
            get {
                return ResourceManager.GetString("btnNewTitle", resourceCulture);
            }
        }

        public static string btnUpdateTitle {
            get {
                return ResourceManager.GetString("btnUpdateTitle", resourceCulture);
            }
        }

        public static string CardClient_AdressTitle {
            get {
                return ResourceManager.GetString("CardClient_AdressTitle", resourceCulture);
            }
        }

        public static string CardClient_btnClientRegTitle {
            get {
                return ResourceManager.GetString("CardClient_btnClientRegTitle", resourceCulture);
            }
        }

        public static string CardClient_CardActInstr {
            get {
                return ResourceManager.GetString("CardClient_CardActInstr", resourceCulture);
            }
        }

        public static string CardClient_CardActMes1 {
            get {
                return ResourceManager.GetString("CardClient_CardActMes1", resourceCulture);
            }
        }

        public static string CardClient_CardActMes2 {
            get {
                return ResourceManager.GetString("CardClient_CardActMes2", resourceCulture);
            }
        }

        public static string CardClient_ErrEmptyAdress {
            get {
                return ResourceManager.GetString("CardClient_ErrEmptyAdress", resourceCulture);
            }
        }

        public static string CardClient_ErrEmptyFIO {
            get {
                return ResourceManager.GetString("CardClient_ErrEmptyFIO", resourceCulture);
            }
        }

        public static string CardClient_FillAttrInstr {
            get {
                return ResourceManager.GetString("CardClient_FillAttrInstr", resourceCulture);
            }
        }

        public static string CardClient_FIOTitle {
            get {
                return ResourceManager.GetString("CardClient_FIOTitle", resourceCulture);
            }
        }

        public static string CardClient_INNKPPTitle {
            get {
                return ResourceManager.GetString("CardClient_INNKPPTitle", resourceCulture);
            }
        }

        public static string CardClient_NoAPIPass {
            get {
                return ResourceManager.GetString("CardClient_NoAPIPass", resourceCulture);
            }
        }

        public static string CardClient_PhoneTitle {
            get {
                return ResourceManager.GetString("CardClient_PhoneTitle", resourceCulture);
            }
        }

        public static string CardClient_SuchAccExists {
            get {
                return ResourceManager.GetString("CardClient_SuchAccExists", resourceCulture);
            }
        }

        public static string CardClient_TarTitle {
            get {
                return ResourceManager.GetString("CardClient_TarTitle", resourceCulture);
            }
        }

        public static string CardSyst_ActDateСTitle {
            get {
                return ResourceManager.GetString("CardSyst_ActDateСTitle", resourceCulture);
            }
        }

        public static string CardSyst_AdminNameFilter {
            get {
                return ResourceManager.GetString("CardSyst_AdminNameFilter", resourceCulture);
            }
        }

        public static string CardSyst_AmountSTitle {
            get {
                return ResourceManager.GetString("CardSyst_AmountSTitle", resourceCulture);
            }
        }

        public static string CardSyst_ApplDateTitle {
            get {
                return ResourceManager.GetString("CardSyst_ApplDateTitle", resourceCulture);
            }
        }

        public static string CardSyst_ApplEDateTitle {
            get {
                return ResourceManager.GetString("CardSyst_ApplEDateTitle", resourceCulture);
            }
        }

        public static string CardSyst_btnApplExShowTitle {
            get {
                return ResourceManager.GetString("CardSyst_btnApplExShowTitle", resourceCulture);
            }
        }

        public static string CardSyst_btnApplShowTitle {
            get {
                return ResourceManager.GetString("CardSyst_btnApplShowTitle", resourceCulture);
            }
        }

        public static string CardSyst_btnDelSeriesTitle {
            get {
                return ResourceManager.GetString("CardSyst_btnDelSeriesTitle", resourceCulture);
            }
        }

        public static string CardSyst_btnLogaShowTitle {
            get {
                return ResourceManager.GetString("CardSyst_btnLogaShowTitle", resourceCulture);
            }
        }

        public static string CardSyst_btnLognaShowTitle {
            get {
                return ResourceManager.GetString("CardSyst_btnLognaShowTitle", resourceCulture);
            }
        }

        public static string CardSyst_btnNewSeriesTitle {
            get {
                return ResourceManager.GetString("CardSyst_btnNewSeriesTitle", resourceCulture);
            }
        }

        public static string CardSyst_btnParUpdateTitle {
            get {
                return ResourceManager.GetString("CardSyst_btnParUpdateTitle", resourceCulture);
            }
        }

        public static string CardSyst_btnPrintSeriesTitle {
            get {
                return ResourceManager.GetString("CardSyst_btnPrintSeriesTitle", resourceCulture);
            }
        }

        public static string CardSyst_btnSeriesGenTitle {
            get {
                return ResourceManager.GetString("CardSyst_btnSeriesGenTitle", resourceCulture);
            }
        }

        public static string CardSyst_btnSeriesParTitle {
            get {
                return ResourceManager.GetString("CardSyst_btnSeriesParTitle", resourceCulture);
            }
        }

        public static string CardSyst_btnSeriesToFileTitle {
            get {
                return ResourceManager.GetString("CardSyst_btnSeriesToFileTitle", resourceCulture);
            }
        }

        public static string CardSyst_CardsAmountInstr {
            get {
                return ResourceManager.GetString("CardSyst_CardsAmountInstr", resourceCulture);
            }
        }

        public static string CardSyst_CardSNTitle {
            get {
                return ResourceManager.GetString("CardSyst_CardSNTitle", resourceCulture);
            }
        }

        public static string CardSyst_CDateSTitle {
            get {
                return ResourceManager.GetString("CardSyst_CDateSTitle", resourceCulture);
            }
        }

        public static string CardSyst_ClientNameFilter {
            get {
                return ResourceManager.GetString("CardSyst_ClientNameFilter", resourceCulture);
            }
        }

        public static string CardSyst_ClientTitle {
            get {
                return ResourceManager.GetString("CardSyst_ClientTitle", resourceCulture);
            }
        }

        public static string CardSyst_CommentFilter {
            get {
                return ResourceManager.GetString("CardSyst_CommentFilter", resourceCulture);
            }
        }

        public static string CardSyst_CrDateInstr {
            get {
                return ResourceManager.GetString("CardSyst_CrDateInstr", resourceCulture);
            }
        }

        public static string CardSyst_CSLogShowTitle {
            get {
                return ResourceManager.GetString("CardSyst_CSLogShowTitle", resourceCulture);
            }
        }

        public static string CardSyst_CurApplTitle {
            get {
                return ResourceManager.GetString("CardSyst_CurApplTitle", resourceCulture);
            }
        }

        public static string CardSyst_DateActSTitle {
            get {
                return ResourceManager.GetString("CardSyst_DateActSTitle", resourceCulture);
            }
        }

        public static string CardSyst_DateDeactSTitle {
            get {
                return ResourceManager.GetString("CardSyst_DateDeactSTitle", resourceCulture);
            }
        }

        public static string CardSyst_DateTitle {
            get {
                return ResourceManager.GetString("CardSyst_DateTitle", resourceCulture);
            }
        }

        public static string CardSyst_DocTypeFilter {
            get {
                return ResourceManager.GetString("CardSyst_DocTypeFilter", resourceCulture);
            }
        }

        public static string CardSyst_EmptyCardsAmountErr {
            get {
                return ResourceManager.GetString("CardSyst_EmptyCardsAmountErr", resourceCulture);
            }
        }

        public static string CardSyst_EmptyCardsValErr {
            get {
                return ResourceManager.GetString("CardSyst_EmptyCardsValErr", resourceCulture);
            }
        }

        public static string CardSyst_EmptyPINLErr {
            get {
                return ResourceManager.GetString("CardSyst_EmptyPINLErr", resourceCulture);
            }
        }

        public static string CardSyst_EmptySerLErr {
            get {
                return ResourceManager.GetString("CardSyst_EmptySerLErr", resourceCulture);
            }
        }

        public static string CardSyst_EmptySymbErr {
            get {
                return ResourceManager.GetString("CardSyst_EmptySymbErr", resourceCulture);
            }
        }

        public static string CardSyst_GenSerNumErr {
            get {
                return ResourceManager.GetString("CardSyst_GenSerNumErr", resourceCulture);
            }
        }

        public static string CardSyst_GroupNameFilter {
            get {
                return ResourceManager.GetString("CardSyst_GroupNameFilter", resourceCulture);
            }
        }

        public static string CardSyst_KeyTitle {
            get {
                return ResourceManager.GetString("CardSyst_KeyTitle", resourceCulture);
            }
        }

        public static string CardSyst_NewSerGenerated1 {
            get {
                return ResourceManager.GetString("CardSyst_NewSerGenerated1", resourceCulture);
            }
        }

        public static string CardSyst_NewSerGenerated2 {
            get {
                return ResourceManager.GetString("CardSyst_NewSerGenerated2", resourceCulture);
            }
        }

        public static string CardSyst_NewSerInstr {
            get {
                return ResourceManager.GetString("CardSyst_NewSerInstr", resourceCulture);
            }
        }

        public static string CardSyst_NoCurrentAppls {
            get {
                return ResourceManager.GetString("CardSyst_NoCurrentAppls", resourceCulture);
            }
        }

        public static string CardSyst_NoSeriesData {
            get {
                return ResourceManager.GetString("CardSyst_NoSeriesData", resourceCulture);
            }
        }

        public static string CardSyst_NoValidErr {
            get {
                return ResourceManager.GetString("CardSyst_NoValidErr", resourceCulture);
            }
        }

        public static string CardSyst_NumberSTitle {
            get {
                return ResourceManager.GetString("CardSyst_NumberSTitle", resourceCulture);
            }
        }

        public static string CardSyst_NumberСTitle {
            get {
                return ResourceManager.GetString("CardSyst_NumberСTitle", resourceCulture);
            }
        }

        public static string CardSyst_OperationTitle {
            get {
                return ResourceManager.GetString("CardSyst_OperationTitle", resourceCulture);
            }
        }

        public static string CardSyst_PINLInstr {
            get {
                return ResourceManager.GetString("CardSyst_PINLInstr", resourceCulture);
            }
        }

        public static string CardSyst_PINSymb {
            get {
                return ResourceManager.GetString("CardSyst_PINSymb", resourceCulture);
            }
        }

        public static string CardSyst_RangePINLErr {
            get {
                return ResourceManager.GetString("CardSyst_RangePINLErr", resourceCulture);
            }
        }

        public static string CardSyst_RangeSerLErr {
            get {
                return ResourceManager.GetString("CardSyst_RangeSerLErr", resourceCulture);
            }
        }

        public static string CardSyst_ResultTitle {
            get {
                return ResourceManager.GetString("CardSyst_ResultTitle", resourceCulture);
            }
        }

        public static string CardSyst_SaleDateСTitle {
            get {
                return ResourceManager.GetString("CardSyst_SaleDateСTitle", resourceCulture);
            }
        }

        public static string CardSyst_SaveToFileTitle {
            get {
                return ResourceManager.GetString("CardSyst_SaveToFileTitle", resourceCulture);
            }
        }

        public static string CardSyst_SeriesCards {
            get {
                return ResourceManager.GetString("CardSyst_SeriesCards", resourceCulture);
            }
        }

        public static string CardSyst_SeriesDelErr {
            get {
                return ResourceManager.GetString("CardSyst_SeriesDelErr", resourceCulture);
            }
        }

        public static string CardSyst_SeriesDeletedMes {
            get {
                return ResourceManager.GetString("CardSyst_SeriesDeletedMes", resourceCulture);
            }
        }

        public static string CardSyst_SeriesNumFilter {
            get {
                return ResourceManager.GetString("CardSyst_SeriesNumFilter", resourceCulture);
            }
        }

        public static string CardSyst_SeriesParInstr {
            get {
                return ResourceManager.GetString("CardSyst_SeriesParInstr", resourceCulture);
            }
        }

        public static string CardSyst_SeriesPrintLogMes {
            get {
                return ResourceManager.GetString("CardSyst_SeriesPrintLogMes", resourceCulture);
            }
        }

        public static string CardSyst_SeriesTitle {
            get {
                return ResourceManager.GetString("CardSyst_SeriesTitle", resourceCulture);
            }
        }

        public static string CardSyst_SerLInstr {
            get {
                return ResourceManager.GetString("CardSyst_SerLInstr", resourceCulture);
            }
        }

        public static string CardSyst_SerNotActDelMsg {
            get {
                return ResourceManager.GetString("CardSyst_SerNotActDelMsg", resourceCulture);
            }
        }

        public static string CardSyst_SerPageSize {
            get {
                return ResourceManager.GetString("CardSyst_SerPageSize", resourceCulture);
            }
        }

        public static string CardSyst_SerPageSizeSet {
            get {
                return ResourceManager.GetString("CardSyst_SerPageSizeSet", resourceCulture);
            }
        }

        public static string CardSyst_SerPageSizeToolTip {
            get {
                return ResourceManager.GetString("CardSyst_SerPageSizeToolTip", resourceCulture);
            }
        }

        public static string CardSyst_SerParDefault {
            get {
                return ResourceManager.GetString("CardSyst_SerParDefault", resourceCulture);
            }
        }

        public static string CardSyst_SerParErrNoData {
            get {
                return ResourceManager.GetString("CardSyst_SerParErrNoData", resourceCulture);
            }
        }

        public static string CardSyst_SerParUpdateMes {
            get {
                return ResourceManager.GetString("CardSyst_SerParUpdateMes", resourceCulture);
            }
        }

        public static string CardSyst_SerSymb {
            get {
                return ResourceManager.GetString("CardSyst_SerSymb", resourceCulture);
            }
        }

        public static string CardSyst_SerToDelMsg {
            get {
                return ResourceManager.GetString("CardSyst_SerToDelMsg", resourceCulture);
            }
        }

        public static string CardSyst_StatbtnActShowTitle {
            get {
                return ResourceManager.GetString("CardSyst_StatbtnActShowTitle", resourceCulture);
            }
        }

        public static string CardSyst_StatbtnBlockShowTitle {
            get {
                return ResourceManager.GetString("CardSyst_StatbtnBlockShowTitle", resourceCulture);
            }
        }

        public static string CardSyst_StatbtnSaleShowTitle {
            get {
                return ResourceManager.GetString("CardSyst_StatbtnSaleShowTitle", resourceCulture);
            }
        }

        public static string CardSyst_StateCTitle {
            get {
                return ResourceManager.GetString("CardSyst_StateCTitle", resourceCulture);
            }
        }

        public static string CardSyst_StateSTitle {
            get {
                return ResourceManager.GetString("CardSyst_StateSTitle", resourceCulture);
            }
        }

        public static string CardSyst_SummaFilter {
            get {
                return ResourceManager.GetString("CardSyst_SummaFilter", resourceCulture);
            }
        }

        public static string CardSyst_SymbLenErr {
            get {
                return ResourceManager.GetString("CardSyst_SymbLenErr", resourceCulture);
            }
        }

        public static string CardSyst_SymbSpErr {
            get {
                return ResourceManager.GetString("CardSyst_SymbSpErr", resourceCulture);
            }
        }

        public static string CardSyst_TableTitle {
            get {
                return ResourceManager.GetString("CardSyst_TableTitle", resourceCulture);
            }
        }

        public static string CardSyst_UserGroupTitle {
            get {
                return ResourceManager.GetString("CardSyst_UserGroupTitle", resourceCulture);
            }
        }

        public static string CardSyst_UserTitle {
            get {
                return ResourceManager.GetString("CardSyst_UserTitle", resourceCulture);
            }
        }

        public static string CardSyst_ValInstr {
            get {
                return ResourceManager.GetString("CardSyst_ValInstr", resourceCulture);
            }
        }

        public static string CardSyst_ValueFilter {
            get {
                return ResourceManager.GetString("CardSyst_ValueFilter", resourceCulture);
            }
        }

        public static string CardSyst_ValueSTitle {
            get {
                return ResourceManager.GetString("CardSyst_ValueSTitle", resourceCulture);
            }
        }

        public static string CurFormatString {
            get {
                return ResourceManager.GetString("CurFormatString", resourceCulture);
            }
        }

        public static string ErrorMsg {
            get {
                return ResourceManager.GetString("ErrorMsg", resourceCulture);
            }
        }

        public static string Form_BalError {
            get {
                return ResourceManager.GetString("Form_BalError", resourceCulture);
            }
        }

        public static string Form_BDErr {
            get {
                return ResourceManager.GetString("Form_BDErr", resourceCulture);
            }
        }

        public static string Form_btnSendChTarOrderTitle {
            get {
                return ResourceManager.GetString("Form_btnSendChTarOrderTitle", resourceCulture);
            }
        }

        public static string Form_ChooseRepDateTitle {
            get {
                return ResourceManager.GetString("Form_ChooseRepDateTitle", resourceCulture);
            }
        }

        public static string Form_ChooseRepParTitle {
            get {
                return ResourceManager.GetString("Form_ChooseRepParTitle", resourceCulture);
            }
        }

        public static string Form_DateError {
            get {
                return ResourceManager.GetString("Form_DateError", resourceCulture);
            }
        }

        public static string Form_DatesError {
            get {
                return ResourceManager.GetString("Form_DatesError", resourceCulture);
            }
        }

        public static string Form_DBErrorMessage {
            get {
                return ResourceManager.GetString("Form_DBErrorMessage", resourceCulture);
            }
        }

        public static string Form_DelConfirm {
            get {
                return ResourceManager.GetString("Form_DelConfirm", resourceCulture);
            }
        }

        public static string Form_DelDocConfirm {
            get {
                return ResourceManager.GetString("Form_DelDocConfirm", resourceCulture);
            }
        }

        public static string Form_EmptyDocTypeErr {
            get {
                return ResourceManager.GetString("Form_EmptyDocTypeErr", resourceCulture);
            }
        }

        public static string Form_EnterSearchStr {
            get {
                return ResourceManager.GetString("Form_EnterSearchStr", resourceCulture);
            }
        }

        public static string Form_From {
            get {
                return ResourceManager.GetString("Form_From", resourceCulture);
            }
        }

        public static string Form_FromDate {
            get {
                return ResourceManager.GetString("Form_FromDate", resourceCulture);
            }
        }

        public static string Form_MaxDate {
            get {
                return ResourceManager.GetString("Form_MaxDate", resourceCulture);
            }
        }

        public static string Form_MinDate {
            get {
                return ResourceManager.GetString("Form_MinDate", resourceCulture);
            }
        }

        public static string Form_NoValidError {
            get {
                return ResourceManager.GetString("Form_NoValidError", resourceCulture);
            }
        }

        public static string Form_NumSignValidChars {
            get {
                return ResourceManager.GetString("Form_NumSignValidChars", resourceCulture);
            }
        }

        public static string Form_NumValidChars {
            get {
                return ResourceManager.GetString("Form_NumValidChars", resourceCulture);
            }
        }

        public static string Form_PriceError {
            get {
                return ResourceManager.GetString("Form_PriceError", resourceCulture);
            }
        }

        public static string Form_SearchTitle {
            get {
                return ResourceManager.GetString("Form_SearchTitle", resourceCulture);
            }
        }

        public static string Form_SumError {
            get {
                return ResourceManager.GetString("Form_SumError", resourceCulture);
            }
        }

        public static string Form_To {
            get {
                return ResourceManager.GetString("Form_To", resourceCulture);
            }
        }

        public static string Form_ToDate {
            get {
                return ResourceManager.GetString("Form_ToDate", resourceCulture);
            }
        }

        public static string Msg_Attention {
            get {
                return ResourceManager.GetString("Msg_Attention", resourceCulture);
            }
        }

        public static string NoInfo_NotEnoughRights {
            get {
                return ResourceManager.GetString("NoInfo_NotEnoughRights", resourceCulture);
            }
        }

        public static string Rep_NoData {
            get {
                return ResourceManager.GetString("Rep_NoData", resourceCulture);
            }
        }

        public static string Rep_NoDataDateRange {
            get {
                return ResourceManager.GetString("Rep_NoDataDateRange", resourceCulture);
            }
        }

        public static string Rep_Total {
            get {
                return ResourceManager.GetString("Rep_Total", resourceCulture);
            }
        }

        public static string Rep_TotalAct {
            get {
                return ResourceManager.GetString("Rep_TotalAct", resourceCulture);
            }
        }

        public static string Rep_TotalAppl {
            get {
                return ResourceManager.GetString("Rep_TotalAppl", resourceCulture);
            }
        }

        public static string Rep_TotalAtt {
            get {
                return ResourceManager.GetString("Rep_TotalAtt", resourceCulture);
            }
        }

        public static string RepCards_Period {
            get {
                return ResourceManager.GetString("RepCards_Period", resourceCulture);
            }
        }

        public static string RepCards_TotalAllCards {
            get {
                return ResourceManager.GetString("RepCards_TotalAllCards", resourceCulture);
            }
        }

        public static string RepCards_TotalCards {
            get {
                return ResourceManager.GetString("RepCards_TotalCards", resourceCulture);
            }
        }

        public static string RepCards_TotalCardsSum {
            get {
                return ResourceManager.GetString("RepCards_TotalCardsSum", resourceCulture);
            }
        }

        public static string RepDoc_FIOTitle {
            get {
                return ResourceManager.GetString("RepDoc_FIOTitle", resourceCulture);
            }
        }

        public static string RepDoc_FromTitle {
            get {
                return ResourceManager.GetString("RepDoc_FromTitle", resourceCulture);
            }
        }

        public static string RepDoc_IETitle {
            get {
                return ResourceManager.GetString("RepDoc_IETitle", resourceCulture);
            }
        }

        public static string RepDoc_ReqTitle {
            get {
                return ResourceManager.GetString("RepDoc_ReqTitle", resourceCulture);
            }
        }

        public static string RepDoc_SignTitle {
            get {
                return ResourceManager.GetString("RepDoc_SignTitle", resourceCulture);
            }
        }

        public static string RepDoc1_AdressTitle {
            get {
                return ResourceManager.GetString("RepDoc1_AdressTitle", resourceCulture);
            }
        }

        public static string RepDoc1_ApplDocTitle {
            get {
                return ResourceManager.GetString("RepDoc1_ApplDocTitle", resourceCulture);
            }
        }

        public static string RepDoc1_BkTitle {
            get {
                return ResourceManager.GetString("RepDoc1_BkTitle", resourceCulture);
            }
        }

        public static string RepDoc1_BuyerINNTitle {
            get {
                return ResourceManager.GetString("RepDoc1_BuyerINNTitle", resourceCulture);
            }
        }

        public static string RepDoc1_BuyerTitle {
            get {
                return ResourceManager.GetString("RepDoc1_BuyerTitle", resourceCulture);
            }
        }

        public static string RepDoc1_C10Title {
            get {
                return ResourceManager.GetString("RepDoc1_C10Title", resourceCulture);
            }
        }

        public static string RepDoc1_C11Title {
            get {
                return ResourceManager.GetString("RepDoc1_C11Title", resourceCulture);
            }
        }

        public static string RepDoc1_C1Title {
            get {
                return ResourceManager.GetString("RepDoc1_C1Title", resourceCulture);
            }
        }

        public static string RepDoc1_C2Title {
            get {
                return ResourceManager.GetString("RepDoc1_C2Title", resourceCulture);
            }
        }

        public static string RepDoc1_C3Title {
            get {
                return ResourceManager.GetString("RepDoc1_C3Title", resourceCulture);
            }
        }

        public static string RepDoc1_C4Title {
            get {
                return ResourceManager.GetString("RepDoc1_C4Title", resourceCulture);
            }
        }

        public static string RepDoc1_C5Title {
            get {
                return ResourceManager.GetString("RepDoc1_C5Title", resourceCulture);
            }
        }

        public static string RepDoc1_C6Title {
            get {
                return ResourceManager.GetString("RepDoc1_C6Title", resourceCulture);
            }
        }

        public static string RepDoc1_C7Title {
            get {
                return ResourceManager.GetString("RepDoc1_C7Title", resourceCulture);
            }
        }

        public static string RepDoc1_C8Title {
            get {
                return ResourceManager.GetString("RepDoc1_C8Title", resourceCulture);
            }
        }

        public static string RepDoc1_C9Title {
            get {
                return ResourceManager.GetString("RepDoc1_C9Title", resourceCulture);
            }
        }

        public static string RepDoc1_Country {
            get {
                return ResourceManager.GetString("RepDoc1_Country", resourceCulture);
            }
        }

        public static string RepDoc1_DirTitle {
            get {
                return ResourceManager.GetString("RepDoc1_DirTitle", resourceCulture);
            }
        }

        public static string RepDoc1_FormDesc {
            get {
                return ResourceManager.GetString("RepDoc1_FormDesc", resourceCulture);
            }
        }

        public static string RepDoc1_Note {
            get {
                return ResourceManager.GetString("RepDoc1_Note", resourceCulture);
            }
        }

        public static string RepDoc1_NoVAT {
            get {
                return ResourceManager.GetString("RepDoc1_NoVAT", resourceCulture);
            }
        }

        public static string RepDoc1_ReceiverTitle {
            get {
                return ResourceManager.GetString("RepDoc1_ReceiverTitle", resourceCulture);
            }
        }

        public static string RepDoc1_SellerINNTitle {
            get {
                return ResourceManager.GetString("RepDoc1_SellerINNTitle", resourceCulture);
            }
        }

        public static string RepDoc1_SellerTitle {
            get {
                return ResourceManager.GetString("RepDoc1_SellerTitle", resourceCulture);
            }
        }

        public static string RepDoc1_ShipperTitle {
            get {
                return ResourceManager.GetString("RepDoc1_ShipperTitle", resourceCulture);
            }
        }

        public static string RepDoc1_Title {
            get {
                return ResourceManager.GetString("RepDoc1_Title", resourceCulture);
            }
        }

        public static string RepDoc1_TotalTitle {
            get {
                return ResourceManager.GetString("RepDoc1_TotalTitle", resourceCulture);
            }
        }

        public static string RepDoc2_AccNumTitle {
            get {
                return ResourceManager.GetString("RepDoc2_AccNumTitle", resourceCulture);
            }
        }

        public static string RepDoc2_BIKTitle {
            get {
                return ResourceManager.GetString("RepDoc2_BIKTitle", resourceCulture);
            }
        }

        public static string RepDoc2_BkTitle {
            get {
                return ResourceManager.GetString("RepDoc2_BkTitle", resourceCulture);
            }
        }

        public static string RepDoc2_C1Title {
            get {
                return ResourceManager.GetString("RepDoc2_C1Title", resourceCulture);
            }
        }

        public static string RepDoc2_C2Title {
            get {
                return ResourceManager.GetString("RepDoc2_C2Title", resourceCulture);
            }
        }

        public static string RepDoc2_C3Title {
            get {
                return ResourceManager.GetString("RepDoc2_C3Title", resourceCulture);
            }
        }

        public static string RepDoc2_C4Title {
            get {
                return ResourceManager.GetString("RepDoc2_C4Title", resourceCulture);
            }
        }

        public static string RepDoc2_C5Title {
            get {
                return ResourceManager.GetString("RepDoc2_C5Title", resourceCulture);
            }
        }

        public static string RepDoc2_C6Title {
            get {
                return ResourceManager.GetString("RepDoc2_C6Title", resourceCulture);
            }
        }

        public static string RepDoc2_DirTitle {
            get {
                return ResourceManager.GetString("RepDoc2_DirTitle", resourceCulture);
            }
        }

        public static string RepDoc2_INNTitle {
            get {
                return ResourceManager.GetString("RepDoc2_INNTitle", resourceCulture);
            }
        }

        public static string RepDoc2_KPPTitle {
            get {
                return ResourceManager.GetString("RepDoc2_KPPTitle", resourceCulture);
            }
        }

        public static string RepDoc2_PayerTitle {
            get {
                return ResourceManager.GetString("RepDoc2_PayerTitle", resourceCulture);
            }
        }

        public static string RepDoc2_ReceiverBankTitle {
            get {
                return ResourceManager.GetString("RepDoc2_ReceiverBankTitle", resourceCulture);
            }
        }

        public static string RepDoc2_ReceiverTitle {
            get {
                return ResourceManager.GetString("RepDoc2_ReceiverTitle", resourceCulture);
            }
        }

        public static string RepDoc2_ReceiverСTitle {
            get {
                return ResourceManager.GetString("RepDoc2_ReceiverСTitle", resourceCulture);
            }
        }

        public static string RepDoc2_SampleTitle {
            get {
                return ResourceManager.GetString("RepDoc2_SampleTitle", resourceCulture);
            }
        }

        public static string RepDoc2_SumTotalTitle {
            get {
                return ResourceManager.GetString("RepDoc2_SumTotalTitle", resourceCulture);
            }
        }

        public static string RepDoc2_Title {
            get {
                return ResourceManager.GetString("RepDoc2_Title", resourceCulture);
            }
        }

        public static string RepDoc2_TotalInSumTitle {
            get {
                return ResourceManager.GetString("RepDoc2_TotalInSumTitle", resourceCulture);
            }
        }

        public static string RepDoc2_TotalSumNoVATTitle {
            get {
                return ResourceManager.GetString("RepDoc2_TotalSumNoVATTitle", resourceCulture);
            }
        }

        public static string RepDoc2_TotalSumTitle {
            get {
                return ResourceManager.GetString("RepDoc2_TotalSumTitle", resourceCulture);
            }
        }

        public static string RepDoc2_TotalSumVATTitle {
            get {
                return ResourceManager.GetString("RepDoc2_TotalSumVATTitle", resourceCulture);
            }
        }

        public static string RepDoc2_TotalTitle {
            get {
                return ResourceManager.GetString("RepDoc2_TotalTitle", resourceCulture);
            }
        }

        public static string RepDoc2_TotalVATTitle {
            get {
                return ResourceManager.GetString("RepDoc2_TotalVATTitle", resourceCulture);
            }
        }

        public static string RepDoc3_C1Title {
            get {
                return ResourceManager.GetString("RepDoc3_C1Title", resourceCulture);
            }
        }

        public static string RepDoc3_C2Title {
            get {
                return ResourceManager.GetString("RepDoc3_C2Title", resourceCulture);
            }
        }

        public static string RepDoc3_MP {
            get {
                return ResourceManager.GetString("RepDoc3_MP", resourceCulture);
            }
        }

        public static string RepDoc3_OrderTitle {
            get {
                return ResourceManager.GetString("RepDoc3_OrderTitle", resourceCulture);
            }
        }

        public static string RepDoc3_ProvTitle {
            get {
                return ResourceManager.GetString("RepDoc3_ProvTitle", resourceCulture);
            }
        }

        public static string RepDoc3_ServNote {
            get {
                return ResourceManager.GetString("RepDoc3_ServNote", resourceCulture);
            }
        }

        public static string RepDoc3_Title {
            get {
                return ResourceManager.GetString("RepDoc3_Title", resourceCulture);
            }
        }

        public static string RepDocS_0Kop {
            get {
                return ResourceManager.GetString("RepDocS_0Kop", resourceCulture);
            }
        }

        public static string RepDocS_10 {
            get {
                return ResourceManager.GetString("RepDocS_10", resourceCulture);
            }
        }

        public static string RepDocS_100 {
            get {
                return ResourceManager.GetString("RepDocS_100", resourceCulture);
            }
        }

        public static string RepDocS_11 {
            get {
                return ResourceManager.GetString("RepDocS_11", resourceCulture);
            }
        }

        public static string RepDocS_12 {
            get {
                return ResourceManager.GetString("RepDocS_12", resourceCulture);
            }
        }

        public static string RepDocS_13 {
            get {
                return ResourceManager.GetString("RepDocS_13", resourceCulture);
            }
        }

        public static string RepDocS_14 {
            get {
                return ResourceManager.GetString("RepDocS_14", resourceCulture);
            }
        }

        public static string RepDocS_15 {
            get {
                return ResourceManager.GetString("RepDocS_15", resourceCulture);
            }
        }

        public static string RepDocS_16 {
            get {
                return ResourceManager.GetString("RepDocS_16", resourceCulture);
            }
        }

        public static string RepDocS_17 {
            get {
                return ResourceManager.GetString("RepDocS_17", resourceCulture);
            }
        }

        public static string RepDocS_18 {
            get {
                return ResourceManager.GetString("RepDocS_18", resourceCulture);
            }
        }

        public static string RepDocS_19 {
            get {
                return ResourceManager.GetString("RepDocS_19", resourceCulture);
            }
        }

        public static string RepDocS_20 {
            get {
                return ResourceManager.GetString("RepDocS_20", resourceCulture);
            }
        }

        public static string RepDocS_200 {
            get {
                return ResourceManager.GetString("RepDocS_200", resourceCulture);
            }
        }

        public static string RepDocS_3 {
            get {
                return ResourceManager.GetString("RepDocS_3", resourceCulture);
            }
        }

        public static string RepDocS_30 {
            get {
                return ResourceManager.GetString("RepDocS_30", resourceCulture);
            }
        }

        public static string RepDocS_300 {
            get {
                return ResourceManager.GetString("RepDocS_300", resourceCulture);
            }
        }

        public static string RepDocS_4 {
            get {
                return ResourceManager.GetString("RepDocS_4", resourceCulture);
            }
        }

        public static string RepDocS_40 {
            get {
                return ResourceManager.GetString("RepDocS_40", resourceCulture);
            }
        }

        public static string RepDocS_400 {
            get {
                return ResourceManager.GetString("RepDocS_400", resourceCulture);
            }
        }

        public static string RepDocS_5 {
            get {
                return ResourceManager.GetString("RepDocS_5", resourceCulture);
            }
        }

        public static string RepDocS_50 {
            get {
                return ResourceManager.GetString("RepDocS_50", resourceCulture);
            }
        }

        public static string RepDocS_500 {
            get {
                return ResourceManager.GetString("RepDocS_500", resourceCulture);
            }
        }

        public static string RepDocS_6 {
            get {
                return ResourceManager.GetString("RepDocS_6", resourceCulture);
            }
        }

        public static string RepDocS_60 {
            get {
                return ResourceManager.GetString("RepDocS_60", resourceCulture);
            }
        }

        public static string RepDocS_600 {
            get {
                return ResourceManager.GetString("RepDocS_600", resourceCulture);
            }
        }

        public static string RepDocS_7 {
            get {
                return ResourceManager.GetString("RepDocS_7", resourceCulture);
            }
        }

        public static string RepDocS_70 {
            get {
                return ResourceManager.GetString("RepDocS_70", resourceCulture);
            }
        }

        public static string RepDocS_700 {
            get {
                return ResourceManager.GetString("RepDocS_700", resourceCulture);
            }
        }

        public static string RepDocS_8 {
            get {
                return ResourceManager.GetString("RepDocS_8", resourceCulture);
            }
        }

        public static string RepDocS_80 {
            get {
                return ResourceManager.GetString("RepDocS_80", resourceCulture);
            }
        }

        public static string RepDocS_800 {
            get {
                return ResourceManager.GetString("RepDocS_800", resourceCulture);
            }
        }

        public static string RepDocS_9 {
            get {
                return ResourceManager.GetString("RepDocS_9", resourceCulture);
            }
        }

        public static string RepDocS_90 {
            get {
                return ResourceManager.GetString("RepDocS_90", resourceCulture);
            }
        }

        public static string RepDocS_900 {
            get {
                return ResourceManager.GetString("RepDocS_900", resourceCulture);
            }
        }

        public static string RepDocS_Kop {
            get {
                return ResourceManager.GetString("RepDocS_Kop", resourceCulture);
            }
        }

        public static string RepDocS_M1 {
            get {
                return ResourceManager.GetString("RepDocS_M1", resourceCulture);
            }
        }

        public static string RepDocS_M2 {
            get {
                return ResourceManager.GetString("RepDocS_M2", resourceCulture);
            }
        }

        public static string RepDocS_Mil1 {
            get {
                return ResourceManager.GetString("RepDocS_Mil1", resourceCulture);
            }
        }

        public static string RepDocS_Mil2 {
            get {
                return ResourceManager.GetString("RepDocS_Mil2", resourceCulture);
            }
        }

        public static string RepDocS_Mil3 {
            get {
                return ResourceManager.GetString("RepDocS_Mil3", resourceCulture);
            }
        }

        public static string RepDocS_RUR {
            get {
                return ResourceManager.GetString("RepDocS_RUR", resourceCulture);
            }
        }

        public static string RepDocS_RUR1 {
            get {
                return ResourceManager.GetString("RepDocS_RUR1", resourceCulture);
            }
        }

        public static string RepDocS_RUR2 {
            get {
                return ResourceManager.GetString("RepDocS_RUR2", resourceCulture);
            }
        }

        public static string RepDocS_RUR3 {
            get {
                return ResourceManager.GetString("RepDocS_RUR3", resourceCulture);
            }
        }

        public static string RepDocS_Thous1 {
            get {
                return ResourceManager.GetString("RepDocS_Thous1", resourceCulture);
            }
        }

        public static string RepDocS_Thous2 {
            get {
                return ResourceManager.GetString("RepDocS_Thous2", resourceCulture);
            }
        }

        public static string RepDocS_Thous3 {
            get {
                return ResourceManager.GetString("RepDocS_Thous3", resourceCulture);
            }
        }

        public static string RepDocS_W1 {
            get {
                return ResourceManager.GetString("RepDocS_W1", resourceCulture);
            }
        }

        public static string RepDocS_W2 {
            get {
                return ResourceManager.GetString("RepDocS_W2", resourceCulture);
            }
        }

        public static string RepDocSB_0Title {
            get {
                return ResourceManager.GetString("RepDocSB_0Title", resourceCulture);
            }
        }

        public static string RepDocSB_10Title {
            get {
                return ResourceManager.GetString("RepDocSB_10Title", resourceCulture);
            }
        }

        public static string RepDocSB_18Title {
            get {
                return ResourceManager.GetString("RepDocSB_18Title", resourceCulture);
            }
        }

        public static string RepDocSB_C11Title {
            get {
                return ResourceManager.GetString("RepDocSB_C11Title", resourceCulture);
            }
        }

        public static string RepDocSB_C12Title {
            get {
                return ResourceManager.GetString("RepDocSB_C12Title", resourceCulture);
            }
        }

        public static string RepDocSB_C1Title {
            get {
                return ResourceManager.GetString("RepDocSB_C1Title", resourceCulture);
            }
        }

        public static string RepDocSB_C2Title {
            get {
                return ResourceManager.GetString("RepDocSB_C2Title", resourceCulture);
            }
        }

        public static string RepDocSB_C3Title {
            get {
                return ResourceManager.GetString("RepDocSB_C3Title", resourceCulture);
            }
        }

        public static string RepDocSB_C4Title {
            get {
                return ResourceManager.GetString("RepDocSB_C4Title", resourceCulture);
            }
        }

        public static string RepDocSB_C5Title {
            get {
                return ResourceManager.GetString("RepDocSB_C5Title", resourceCulture);
            }
        }

        public static string RepDocSB_C6Title {
            get {
                return ResourceManager.GetString("RepDocSB_C6Title", resourceCulture);
            }
        }

        public static string RepDocSB_C7Title {
            get {
                return ResourceManager.GetString("RepDocSB_C7Title", resourceCulture);
            }
        }

        public static string RepDocSB_C8Title {
            get {
                return ResourceManager.GetString("RepDocSB_C8Title", resourceCulture);
            }
        }

        public static string RepDocSB_C9Title {
            get {
                return ResourceManager.GetString("RepDocSB_C9Title", resourceCulture);
            }
        }

        public static string RepDocSB_FormDesc {
            get {
                return ResourceManager.GetString("RepDocSB_FormDesc", resourceCulture);
            }
        }

        public static string RepDocSB_InclTitle {
            get {
                return ResourceManager.GetString("RepDocSB_InclTitle", resourceCulture);
            }
        }

        public static string RepDocSB_Period {
            get {
                return ResourceManager.GetString("RepDocSB_Period", resourceCulture);
            }
        }

        public static string RepDocSB_SalTaxTitle {
            get {
                return ResourceManager.GetString("RepDocSB_SalTaxTitle", resourceCulture);
            }
        }

        public static string RepDocSB_Title {
            get {
                return ResourceManager.GetString("RepDocSB_Title", resourceCulture);
            }
        }

        public static string RepSeries_CardCurr {
            get {
                return ResourceManager.GetString("RepSeries_CardCurr", resourceCulture);
            }
        }

        public static string RepSeries_CardTitle {
            get {
                return ResourceManager.GetString("RepSeries_CardTitle", resourceCulture);
            }
        }

        public static string RepSeries_DateActTitle {
            get {
                return ResourceManager.GetString("RepSeries_DateActTitle", resourceCulture);
            }
        }

        public static string RepSeries_DateDeactTitle {
            get {
                return ResourceManager.GetString("RepSeries_DateDeactTitle", resourceCulture);
            }
        }

        public static string RepSeries_PINTitle {
            get {
                return ResourceManager.GetString("RepSeries_PINTitle", resourceCulture);
            }
        }

        public static string RepSeries_SerNumTitle {
            get {
                return ResourceManager.GetString("RepSeries_SerNumTitle", resourceCulture);
            }
        }

        public static string Tarif_BasicTariffTitle {
            get {
                return ResourceManager.GetString("Tarif_BasicTariffTitle", resourceCulture);
            }
        }

        public static string Tarif_BillTraffic0Title {
            get {
                return ResourceManager.GetString("Tarif_BillTraffic0Title", resourceCulture);
            }
        }

        public static string Tarif_BillTypeTitle {
            get {
                return ResourceManager.GetString("Tarif_BillTypeTitle", resourceCulture);
            }
        }

        public static string Tarif_CreditTitle {
            get {
                return ResourceManager.GetString("Tarif_CreditTitle", resourceCulture);
            }
        }

        public static string Tarif_D {
            get {
                return ResourceManager.GetString("Tarif_D", resourceCulture);
            }
        }

        public static string Tarif_H {
            get {
                return ResourceManager.GetString("Tarif_H", resourceCulture);
            }
        }

        public static string Tarif_MarkedDeleted {
            get {
                return ResourceManager.GetString("Tarif_MarkedDeleted", resourceCulture);
            }
        }

        public static string Tarif_NotFound {
            get {
                return ResourceManager.GetString("Tarif_NotFound", resourceCulture);
            }
        }

        public static string Tarif_PriceDays {
            get {
                return ResourceManager.GetString("Tarif_PriceDays", resourceCulture);
            }
        }

        public static string Tarif_PriceHours {
            get {
                return ResourceManager.GetString("Tarif_PriceHours", resourceCulture);
            }
        }

        public static string Tarif_PriceMbTitle {
            get {
                return ResourceManager.GetString("Tarif_PriceMbTitle", resourceCulture);
            }
        }

        public static string Tarif_PriceTimeTitle {
            get {
                return ResourceManager.GetString("Tarif_PriceTimeTitle", resourceCulture);
            }
        }

        public static string Tarif_PriceTimeTypeTitle {
            get {
                return ResourceManager.GetString("Tarif_PriceTimeTypeTitle", resourceCulture);
            }
        }

        public static string Tarif_TariffTitle {
            get {
                return ResourceManager.GetString("Tarif_TariffTitle", resourceCulture);
            }
        }

        public static string Tarif_TarifParTitle {
            get {
                return ResourceManager.GetString("Tarif_TarifParTitle", resourceCulture);
            }
        }

        public static string Tarif_TrafExcludeTitle {
            get {
                return ResourceManager.GetString("Tarif_TrafExcludeTitle", resourceCulture);
            }
        }

        public static string UserChTar_AbonTitle {
            get {
                return ResourceManager.GetString("UserChTar_AbonTitle", resourceCulture);
            }
        }

        public static string UserChTar_AlrOrdered {
            get {
                return ResourceManager.GetString("UserChTar_AlrOrdered", resourceCulture);
            }
        }

        public static string UserChTar_ChTarCancelInstr {
            get {
                return ResourceManager.GetString("UserChTar_ChTarCancelInstr", resourceCulture);
            }
        }

        public static string UserChTar_ChTarInstr {
            get {
                return ResourceManager.GetString("UserChTar_ChTarInstr", resourceCulture);
            }
        }

        public static string UserChTar_ChTarOrderSendedInfo {
            get {
                return ResourceManager.GetString("UserChTar_ChTarOrderSendedInfo", resourceCulture);
            }
        }

        public static string UserChTar_CurrentTar {
            get {
                return ResourceManager.GetString("UserChTar_CurrentTar", resourceCulture);
            }
        }

        public static string UserChTar_NextTarTitle {
            get {
                return ResourceManager.GetString("UserChTar_NextTarTitle", resourceCulture);
            }
        }

        public static string UserChTar_NoChTarOrder {
            get {
                return ResourceManager.GetString("UserChTar_NoChTarOrder", resourceCulture);
            }
        }

        public static string UserChTar_NoTarChError {
            get {
                return ResourceManager.GetString("UserChTar_NoTarChError", resourceCulture);
            }
        }

        public static string UserChTar_NoTarToChError {
            get {
                return ResourceManager.GetString("UserChTar_NoTarToChError", resourceCulture);
            }
        }

        public static string UserChTar_NoteTitle {
            get {
                return ResourceManager.GetString("UserChTar_NoteTitle", resourceCulture);
            }
        }

        public static string UserChTar_PriceTitle {
            get {
                return ResourceManager.GetString("UserChTar_PriceTitle", resourceCulture);
            }
        }

        public static string UserChTar_TarExTitle {
            get {
                return ResourceManager.GetString("UserChTar_TarExTitle", resourceCulture);
            }
        }

        public static string UserNewBill_btnCardEnterTitle {
            get {
                return ResourceManager.GetString("UserNewBill_btnCardEnterTitle", resourceCulture);
            }
        }

        public static string UserNewBill_CardActLog1 {
            get {
                return ResourceManager.GetString("UserNewBill_CardActLog1", resourceCulture);
            }
        }

        public static string UserNewBill_CardActLog2 {
            get {
                return ResourceManager.GetString("UserNewBill_CardActLog2", resourceCulture);
            }
        }

        public static string UserNewBill_CardActLog3 {
            get {
                return ResourceManager.GetString("UserNewBill_CardActLog3", resourceCulture);
            }
        }

        public static string UserNewBill_CardActMes1 {
            get {
                return ResourceManager.GetString("UserNewBill_CardActMes1", resourceCulture);
            }
        }

        public static string UserNewBill_CardActMes2 {
            get {
                return ResourceManager.GetString("UserNewBill_CardActMes2", resourceCulture);
            }
        }

        public static string UserNewBill_CardCodeErr {
            get {
                return ResourceManager.GetString("UserNewBill_CardCodeErr", resourceCulture);
            }
        }

        public static string UserNewBill_ClientRegInstr {
            get {
                return ResourceManager.GetString("UserNewBill_ClientRegInstr", resourceCulture);
            }
        }

        public static string UserNewBill_EmptyNumSerErr {
            get {
                return ResourceManager.GetString("UserNewBill_EmptyNumSerErr", resourceCulture);
            }
        }

        public static string UserNewBill_EmptyPINErr {
            get {
                return ResourceManager.GetString("UserNewBill_EmptyPINErr", resourceCulture);
            }
        }

        public static string UserNewBill_ErrActivateCard {
            get {
                return ResourceManager.GetString("UserNewBill_ErrActivateCard", resourceCulture);
            }
        }

        public static string UserNewBill_ErrAlrActivated {
            get {
                return ResourceManager.GetString("UserNewBill_ErrAlrActivated", resourceCulture);
            }
        }

        public static string UserNewBill_ErrCardBlocked {
            get {
                return ResourceManager.GetString("UserNewBill_ErrCardBlocked", resourceCulture);
            }
        }

        public static string UserNewBill_ErrCardDate {
            get {
                return ResourceManager.GetString("UserNewBill_ErrCardDate", resourceCulture);
            }
        }

        public static string UserNewBill_ErrCardForbidden {
            get {
                return ResourceManager.GetString("UserNewBill_ErrCardForbidden", resourceCulture);
            }
        }

        public static string UserNewBill_ErrIncorrPIN {
            get {
                return ResourceManager.GetString("UserNewBill_ErrIncorrPIN", resourceCulture);
            }
        }

        public static string UserNewBill_ErrNoCardNum {
            get {
                return ResourceManager.GetString("UserNewBill_ErrNoCardNum", resourceCulture);
            }
        }

        public static string UserNewBill_NewBillInstr {
            get {
                return ResourceManager.GetString("UserNewBill_NewBillInstr", resourceCulture);
            }
        }

        public static string UserNewBill_Nomer {
            get {
                return ResourceManager.GetString("UserNewBill_Nomer", resourceCulture);
            }
        }

        public static string UserNewBill_NumSerInstr {
            get {
                return ResourceManager.GetString("UserNewBill_NumSerInstr", resourceCulture);
            }
        }

        public static string UserNewBill_PaymentCardSer {
            get {
                return ResourceManager.GetString("UserNewBill_PaymentCardSer", resourceCulture);
            }
        }

        public static string UserNewBill_PINInstr {
            get {
                return ResourceManager.GetString("UserNewBill_PINInstr", resourceCulture);
            }
        }
    }
}
