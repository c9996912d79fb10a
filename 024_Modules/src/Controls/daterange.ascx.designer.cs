public partial class DatePeriod {
    
    /// <summary>FormFromDate control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label FormFromDate;
    
    /// <summary>txbFDateStart control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox txbFDateStart;
    
    /// <summary>imgCal1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ImageButton imgCal1;
    
    /// <summary>ceCal1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::AjaxControlToolkit.CalendarExtender ceCal1;
    
    /// <summary>FormToDate control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Label FormToDate;
    
    /// <summary>txbFDateEnd control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.TextBox txbFDateEnd;
    
    /// <summary>imgCal2 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.ImageButton imgCal2;
    
    /// <summary>ceCal2 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::AjaxControlToolkit.CalendarExtender ceCal2;
    
    /// <summary>btnShow control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnShow;
    
    /// <summary>btnDateNow control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnDateNow;
    
    /// <summary>btnDateYest control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnDateYest;
    
    /// <summary>btnThisMonth control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnThisMonth;
    
    /// <summary>btnLastMonth control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.Button btnLastMonth;
    
    /// <summary>valFromDate1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.RequiredFieldValidator valFromDate1;
    
    /// <summary>valFromDate2 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CompareValidator valFromDate2;
    
    /// <summary>valToDate1 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.RequiredFieldValidator valToDate1;
    
    /// <summary>valToDate2 control.</summary>
    /// <remarks>Auto-generated field.</remarks>
    protected global::System.Web.UI.WebControls.CompareValidator valToDate2;
}
