#pragma warning disable 1591

/// <summary>
///Err 的静态相关
///</summary>
public partial class Err : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    ///txtErrPage 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移动到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtErrPage;
}
#pragma warning restore 1591
