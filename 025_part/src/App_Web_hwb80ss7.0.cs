#pragma warning disable 1591

/// <summary>
///AgentDownload 的静态相关
///</summary>
public class AgentDownload : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    ///txtDownloadPage 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移动到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtDownloadPage;
    
    /// <summary>
    ///Profile 属性。
    ///</summary>
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    ///ApplicationInstance 属性。
    ///</summary>
    protected global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    
    protected void Page_Load(object sender, System.EventArgs e) {
        Master.Page.Title = TrafInsp.TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_LoadAgent;
        string pagePath = TIPortal.LangPage.GetLangPage(System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath.ToLower() + "ru/AgDownload.txt");
        if (System.IO.File.Exists(pagePath)) {
            System.IO.StreamReader reader = System.IO.File.OpenText(pagePath);
            System.Text.StringBuilder text = new System.Text.StringBuilder("");
            while (reader.Peek() >= 0) {
                text.Append("<br/>" + reader.ReadLine());
            }
            reader.Close();
            txtDownloadPage.InnerHtml = text.ToString();
        }
    }
}


/// <summary>
///_Default 的静态相关
///</summary>
public class _Default : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    ///txtRootPage 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移动到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtRootPage;
    
    /// <summary>
    ///Profile 属性。
    ///</summary>
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    ///ApplicationInstance 属性。
    ///</summary>
    protected global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    
    protected void Page_Load(object sender, System.EventArgs e) {
        Master.Page.Title = TrafInsp.TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_Root;
        string pagePath = TIPortal.LangPage.GetLangPage(System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath.ToLower() + "ru/RootPage.txt");
        if (System.IO.File.Exists(pagePath)) {
            System.IO.StreamReader reader = System.IO.File.OpenText(pagePath);
            System.Text.StringBuilder text = new System.Text.StringBuilder("");
            while (reader.Peek() >= 0) {
                text.Append("<br/>" + reader.ReadLine());
            }
            reader.Close();
            txtRootPage.InnerHtml = text.ToString();
        }
    }
}


/// <summary>
///Err 的静态相关
///</summary>
public class Err : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    ///txtErrPage 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移动到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtErrPage;
    
    protected void Page_Load(object sender, System.EventArgs e) {
        Master.Page.Title = TrafInsp.TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_Error;
        string pagePath = TIPortal.LangPage.GetLangPage(System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath.ToLower() + "ru/Error.txt");
        if (System.IO.File.Exists(pagePath)) {
            System.IO.StreamReader reader = System.IO.File.OpenText(pagePath);
            System.Text.StringBuilder text = new System.Text.StringBuilder("");
            while (reader.Peek() >= 0) {
                text.Append("<br/>" + reader.ReadLine());
            }
            reader.Close();
            txtErrPage.InnerHtml = text.ToString();
        }
    }
    
    /// <summary>
    ///Profile 属性。
    ///</summary>
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    ///ApplicationInstance 属性。
    ///</summary>
    protected global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
}


/// <summary>
///_auinfo 的静态相关
///</summary>
public class _auinfo : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    ///txtAuPage 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移动到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtAuPage;
    
    protected void Page_Load(object sender, System.EventArgs e) {
        Master.Page.Title = TrafInsp.TIIdentity.Current.TIServerName + " - " + Resources.tiportal.Admin_UserLogin;
        string pagePath = TIPortal.LangPage.GetLangPage(System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath.ToLower() + "ru/AuPage.txt");
        if (System.IO.File.Exists(pagePath)) {
            System.IO.StreamReader reader = System.IO.File.OpenText(pagePath);
            System.Text.StringBuilder text = new System.Text.StringBuilder("");
            while (reader.Peek() >= 0) {
                text.Append("<br/>" + reader.ReadLine());
            }
            reader.Close();
            txtAuPage.InnerHtml = text.ToString();
        }
    }
    
    /// <summary>
    ///Profile 属性。
    ///</summary>
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    ///ApplicationInstance 属性。
    ///</summary>
    protected global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
}
#pragma warning restore 1591
