namespace GalleTia.Portal.UI.Controls {
    
    
    public partial class DateTimePeriod0 {
        
        /// <summary>lblDateStart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblDateStart;
        
        /// <summary>txtDateStart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtDateStart;
        
        /// <summary>imgCalendarStart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.ImageButton imgCalendarStart;
        
        /// <summary>mtbTimeStart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::eWorld.UI.MaskedTextBox mtbTimeStart;
        
        /// <summary>tbDay control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.TextBox tbDay;
        
        /// <summary>btnDay control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnDay;
        
        /// <summary>lblDateEnd control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblDateEnd;
        
        /// <summary>txtDateEnd control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtDateEnd;
        
        /// <summary>imgCalendarEnd control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.ImageButton imgCalendarEnd;
        
        /// <summary>mtbTimeEnd control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::eWorld.UI.MaskedTextBox mtbTimeEnd;
        
        /// <summary>tbMonth control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.TextBox tbMonth;
        
        /// <summary>btnMonth control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Button btnMonth;
        
        /// <summary>calendarStart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.CalendarExtender calendarStart;
        
        /// <summary>calendarEnd control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.CalendarExtender calendarEnd;
        
        /// <summary>CalendarExtenderDay control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtenderDay;
        
        /// <summary>CalendarExtenderMonth control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtenderMonth;
        
        /// <summary>valDateStart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.RequiredFieldValidator valDateStart;
        
        /// <summary>compvalDateStart control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.CompareValidator compvalDateStart;
        
        /// <summary>valDateEnd control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.RequiredFieldValidator valDateEnd;
        
        /// <summary>compvalDateEnd control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.CompareValidator compvalDateEnd;
        
        /// <summary>lblTimeError control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Label lblTimeError;
        
        /// <summary>cvPeriod control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.CustomValidator cvPeriod;
        
        /// <summary>Panel1 control.</summary>
        /// <remarks>Auto-generated field.</remarks>
        protected global::System.Web.UI.WebControls.Panel Panel1;
    }
}
