using System;
using System.Web;
using System.Xml;

namespace TrafInsp
{
    /// <summary>
    /// The visitor of the portal and his connection to the TI server.
    /// The login comes from HTTP authentication (REMOTE_USER) of the Login page and is kept
    /// in the session until Logoff; without it the visitor is the TI user with the client's IP.
    /// </summary>
    public class TIIdentity : IPermissions
    {
        private const string cstrLogin = "TIIdentity_Login";
        private const string cstrNoGuid = "";

        private ITrafInspAdmin service;
        private string loginName;
        private string userGuid = cstrNoGuid;
        private string adminGroup = cstrNoGuid;
        // who is no administrator of the server's data has the rights of a client
        private APIPermLevel permLevel = APIPermLevel.User;
        private bool isAuth;
        private string serverName;
        // made before the session state was there (a page's field initializer): made again once it is
        private bool withoutSession;

        public static TIIdentity Current
        {
            get
            {
                HttpContext context = HttpContext.Current;
                TIIdentity identity = (TIIdentity)context.Items[typeof(TIIdentity)];
                if (identity == null || (identity.withoutSession && context.Session != null))
                {
                    identity = new TIIdentity(context);
                    context.Items[typeof(TIIdentity)] = identity;
                }
                return identity;
            }
        }

        public static void Logoff(bool abandon)
        {
            HttpContext context = HttpContext.Current;
            context.Session.Remove(cstrLogin);
            context.Items.Remove(typeof(TIIdentity));
            if (abandon)
                context.Session.Abandon();
        }

        private TIIdentity(HttpContext context)
        {
            // one connection a request: a page that took it before the session was there keeps it
            TIIdentity before = (TIIdentity)context.Items[typeof(TIIdentity)];
            service = before == null ? new TrafInspAdminClass() : before.service;
            withoutSession = context.Session == null;

            string remoteUser = context.Request.ServerVariables["REMOTE_USER"];
            if (!String.IsNullOrEmpty(remoteUser) && context.Session != null)
                context.Session[cstrLogin] = remoteUser;
            string login = context.Session == null ? null : (string)context.Session[cstrLogin];

            if (!String.IsNullOrEmpty(login))
            {
                loginName = login;
                isAuth = true;
                XmlDocument admin = new XmlDocument();
                admin.LoadXml(service.DBQuery(APIDBType.GDBBase, "select PermLevel, AdminGroup from Admins where Login='" + login.Replace("'", "''") + "'", 0));
                XmlElement row = (XmlElement)admin.DocumentElement.SelectSingleNode("Row");
                if (row != null)
                {
                    permLevel = (APIPermLevel)Enum.Parse(typeof(APIPermLevel), row.GetAttribute("PermLevel"));
                    adminGroup = row.GetAttribute("AdminGroup");
                    ((TrafInspAdminClass)service).CallerName = login;
                    return;
                }
                FindUser("@LogonName='" + login.Replace("'", "") + "'");
            }
            else
                FindUser("@UserIPAddr='" + context.Request.UserHostAddress + "' or @UserIPAddr2='" + context.Request.UserHostAddress + "'");
        }

        private void FindUser(string condition)
        {
            XmlDocument users = new XmlDocument();
            users.LoadXml((string)service.APIGetListXML(APIListType.Users, null, null, ConfigAttrLevelType.All));
            XmlElement user = (XmlElement)users.DocumentElement.SelectSingleNode("UserItem[" + condition + "]");
            if (user == null)
                return;
            userGuid = user.GetAttribute("GUID");
            if (loginName == null)
                loginName = user.GetAttribute("LogonName") != "" ? user.GetAttribute("LogonName") : user.GetAttribute("DisplayName");
            isAuth = true;
        }

        public ITrafInspAdmin TIService()
        {
            return service;
        }

        public IPermissions Permissions()
        {
            return this;
        }

        public APIPermLevel PermLevel
        {
            get { return permLevel; }
        }

        APIPermLevel IPermissions.PermLevel()
        {
            return permLevel;
        }

        string IPermissions.AdminGroup()
        {
            return adminGroup;
        }

        string IPermissions.TIUserGUID()
        {
            return userGuid;
        }

        public string TIServerName
        {
            get
            {
                if (serverName == null)
                    serverName = TIPortal.XmlUtil.GetAttrValue((string)service.APIGetServerConfig(ConfigRequestType.ReadAll, null, null), "ServerInfo", "ServerName") ?? "";
                return serverName;
            }
        }

        public string LoginName
        {
            get { return loginName; }
        }

        public bool IsAuthenticated
        {
            get { return isAuth; }
        }

        public bool IsAuth
        {
            get { return isAuth; }
        }

        public bool IsTIUser()
        {
            return userGuid != cstrNoGuid;
        }

        /// <summary>
        /// Privileged calls: the server stand-in checks no rights per call, so nothing to raise
        /// </summary>
        public void ElevatePerm()
        {
        }

        /// <summary>
        /// Portal menus of the loaded plug-ins: &lt;PlugIns&gt;&lt;PlugIn GUID after|before|child&gt;&lt;menus&gt;...
        /// </summary>
        public string GetPluginPortalMenu()
        {
            XmlDocument plugins = new XmlDocument();
            plugins.LoadXml((string)service.APIGetListXML(APIListType.PluginList, null, null, ConfigAttrLevelType.UserVisible));
            string menus = "";
            foreach (XmlElement plugin in plugins.DocumentElement.SelectNodes("PlugIn[@Loaded='-1']/PlugIn"))
                menus += plugin.OuterXml;
            return menus == "" ? null : "<PlugIns>" + menus + "</PlugIns>";
        }
    }
}
