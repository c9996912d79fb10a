using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.WebControls;
using TIAspNet;
using TIPortal;
using TrafInsp;

public partial class MasterPage : System.Web.UI.MasterPage 
{
    /// <summary>
    /// Prefix for resource keys of menu captions, so id "Exit" is looked up as "MasterMenu_Exit".
    /// </summary>
    private const string strMM="MasterMenu_";
    private string strPageName;
    private string strMenuID;
    /// <summary>
    /// Set by CreateTreeNode whenever a node matches the current page, so the last matching node
    /// built wins.
    /// </summary>
    private TreeNode treeNodeSelected;

    protected void Page_Load(object sender, EventArgs e)
    {
        bool showPublicMenu = true;
        bool showSecureMenu = true;
        bool bLoggedOn = false;
        TIAspNet.Session sss;
        // For anonymous users both show flags stay true, and the only effect of the logon state is
        // that Exit is hidden.
        if(TIIdentity.Current.IsAuth)
        {
            sss = TIAspNet.Session.Current;
            bLoggedOn = true;
            showPublicMenu = TIIdentity.Current.IsTIUser();
            showSecureMenu = TIIdentity.Current.PermLevel != APIPermLevel.pl_olr_user;
            // One-shot session flag. It is reset at once, so this override of the menu flags
            // applies to a single load only.
            if (sss["USpamLetters_Load"] != null && Convert.ToBoolean(sss["USpamLetters_Load"]) == true)
            {
                sss["USpamLetters_Load"] = false;
                showSecureMenu = Convert.ToBoolean(sss["USpamLetters_Admin"]);
                showPublicMenu = true;                                
            }
        }

        ServerName.Text = TIIdentity.Current.TIServerName;
        ServerTime.Text = Resources.tiportal.Master_TimeLabel +
            DateTime.Now.GetDateTimeFormats('F')[0];
        CopyRight.Text = Resources.tiportal.CopyRight;

        // The application path is lower-cased but StartsWith is case-sensitive, so the prefix is
        // stripped only when PATH_INFO matches in lower case. For example, "/portal" with
        // "/portal/User/Default.aspx" gives "~/User/Default.aspx".
        string urlWithoutExe = HostingEnvironment.ApplicationVirtualPath.ToLower();
        strPageName = this.Request.ServerVariables["PATH_INFO"];
        if (strPageName.StartsWith(urlWithoutExe))
            strPageName = strPageName.Remove(0,urlWithoutExe.Length);
        strPageName ='~' + strPageName;

        // The page reference is inserted as-is into the XPath predicate matched against each
        // page's ref attribute.
        XmlElement xElem = (XmlElement)PortalMenu.XMLMenus.DocumentElement.SelectSingleNode(
            String.Format("mn:pages/mn:page[@ref='{0}']",strPageName),PortalMenu.xnsManager);
        if (xElem != null)
        {
            XmlAttribute xAttr = xElem.Attributes["menuID"];
            if (xAttr != null)
                strMenuID = xAttr.Value;
        }

        // Each load rebuilds the tree from scratch.
        if (tvMM.Nodes.Count > 0)
            tvMM.Nodes.Clear();

        XmlDocument xmlDoc;
        // A non-empty menu XML string cached in the session takes precedence over fetching menus
        // again.
        string xml = (string)TIAspNet.Session.Current["MainMenu"];
        if (!String.IsNullOrEmpty(xml))
        {
            xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
        }
        else
            xmlDoc = TI.GetMenus();
        XmlNode xmlMenus = xmlDoc.DocumentElement.SelectSingleNode("mn:menus",PortalMenu.xnsManager);
        // "child::mn:menu" selects only direct menu children, so nested menus are reached only
        // through AddTreeNodeExtension.
        XmlNodeList xNodeList = xmlMenus.SelectNodes("child::mn:menu", PortalMenu.xnsManager);
        bool addNode;
        bool addTreeNodeExtension;
        for (int i = 0; i < xNodeList.Count; i++)
        {
            addNode = true;
            addTreeNodeExtension = false;
            TreeNode tvNode = null;
            if (xNodeList[i].Attributes["id"].Value == "Exit" && bLoggedOn == false) 
            {
                addNode = false;
            }
            if (bLoggedOn == true)
            {
                if (xNodeList[i].Attributes["id"].Value == "AdminDefault")
                {
                    if (!showSecureMenu)
                    {
                        addNode = false; addTreeNodeExtension = false;
                    }
                    else
                    { addNode = true; addTreeNodeExtension = true; }
                }                
                if (xNodeList[i].Attributes["id"].Value == "UserDefault")
                {
                    // UserDefault is hidden only when both menus are off, for example an olr user
                    // who is not a TI user.
                    if (!showPublicMenu && !showSecureMenu)
                    {
                        addNode = false; addTreeNodeExtension = false;
                    }
                    else
                    { addNode = true; addTreeNodeExtension = true; }
                }
            }
            if (addNode)
            {
                tvNode = CreateTreeNode(xNodeList[i]);
                tvMM.Nodes.Add(tvNode);
            }

            // In the shown branches addTreeNodeExtension is set only together with addNode, so
            // tvNode is already built here.
            if (addTreeNodeExtension)
            {
                AddTreeNodeExtension(xNodeList[i], tvNode);
            }
        }
        if (treeNodeSelected != null)
        {
            // Expanding every ancestor makes a nested selected node visible in the collapsed tree.
            if (treeNodeSelected.Depth > 0)
            {
                TreeNode tnParent;
                for (tnParent = treeNodeSelected.Parent; tnParent != null; tnParent = tnParent.Parent)
                {
                    tnParent.Expand();
                }
            }
            if (treeNodeSelected.ChildNodes.Count > 0)
                treeNodeSelected.Expand();
        }
    }

    /// <summary>
    /// Adds submenus depth-first, so each child's own submenus are attached before its next
    /// sibling.
    /// </summary>
    public void AddTreeNodeExtension(XmlNode xmlNode, TreeNode treeNode)
    {
        XmlNodeList xNodeList = xmlNode.SelectNodes("child::mn:menu", PortalMenu.xnsManager);
        for (int j = 0; j < xNodeList.Count; j++)
        {
            TreeNode tvNode = CreateTreeNode(xNodeList[j]);
            treeNode.ChildNodes.Add(tvNode);
            AddTreeNodeExtension(xNodeList[j], tvNode);
        }
    }

    /// <summary>
    /// The caption comes from resources, with the title attribute as fallback; with neither, the
    /// node text is null.
    /// </summary>
    public TreeNode CreateTreeNode(XmlNode xmlNode)
    {
        string strID = xmlNode.Attributes["id"].Value;
        string strText = Resources.tiportal.ResourceManager.GetString(strMM+strID);
        string strURL = xmlNode.Attributes["ref"].Value;
        XmlAttribute xaImgRef = xmlNode.Attributes["imageRef"];
        XmlAttribute xaTarget = xmlNode.Attributes["target"];
        TreeNode tn;
        if (strText == null)
        {
            XmlAttribute xTitle = xmlNode.Attributes["title"];
            if (xTitle != null)
                strText = xTitle.Value;
        }

        tn = new TreeNode(strText,strID);
        tn.NavigateUrl = strURL;
        if (IsSelectedItem(xmlNode))
        {
            tn.Selected = true;
            treeNodeSelected = tn;
        }
        if (xaImgRef != null)
            tn.ImageUrl = xaImgRef.Value;
        if (xaTarget != null)
            tn.Target = xaTarget.Value;
        return tn;
    }

    /// <summary>
    /// When the page declared a menuID, only the id is compared. Otherwise ref must equal
    /// strPageName exactly, including case.
    /// </summary>
    public bool IsSelectedItem(XmlNode xmlNode)
    {
        if (strMenuID != null)
            return strMenuID == xmlNode.Attributes["id"].Value;

        if (strPageName == xmlNode.Attributes["ref"].Value)
            return true;

        return false;
    }

    /// <summary>
    /// Errors and warnings alike become exceptions, so any schema issue aborts validation.
    /// </summary>
    private static void ValidationEventHandler(object sender, ValidationEventArgs e)
    {
        switch (e.Severity)
        {
            case XmlSeverityType.Error:
                throw new Exception("Schema validation error - " + e.Message);
            case XmlSeverityType.Warning:
                throw new Exception("Schema validation warning - " + e.Message);
        }
    }
}
