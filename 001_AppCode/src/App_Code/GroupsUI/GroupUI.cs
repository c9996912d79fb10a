/*
 * Builds group and user lists for the portal's drop-down filters. The lists come either from SQL
 * run through SimpleDataset against the base database or from XML returned by the service's
 * APIGetListXML, and each result becomes a ListItemCollection whose values are GUIDs. Permission
 * level sets the scope: full access sees every row, while other users are limited to the groups
 * that GetAllowedGroups reports for their admin group. FillGroupList and FillUserList pass the
 * output of a Get method to FillddList, which replaces the drop-down contents.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Xml;
using System.Xml.Xsl;
using System.IO;
using TIAspNet;
using TrafInsp;
using TIDataObjects;

namespace TIPortal
{
	public class GroupUI
	{
		/// <summary>
		/// WHERE fragment that keeps only non-group rows; it starts with " from" so GetUserList can
		/// append it straight after its column list.
		/// </summary>
		private static string strQuery0 = " from UsersAndGroups where IsGroup=0";
        /// <summary>
        /// Value of the "out of group" list item; GetUserList turns it back into a filter on an
        /// empty OwnerGroup.
        /// </summary>
        public const string cstrOutOfGroupGuid = TiUtil.NullGuid;
        public GroupUI()
		{
		}

		/// <summary>
		/// Returns null for full access, so callers add no GUID restriction. Otherwise the text of
		/// each Group element is quoted for an SQL IN list: A and O'B give 'A', 'O''B'. When there
		/// are no Group elements the result is also null.
		/// </summary>
		public static string GetAllowedGroups()
		{
			IPermissions perms = TIIdentity.Current.Permissions();
			APIPermLevel pl = perms.PermLevel();
			string strGroupSet = null;
			if (pl != APIPermLevel.PermFullAccess)
			{
				ITrafInspAdmin ti = TIIdentity.Current.TIService();
				string strAdminGroup = perms.AdminGroup();
                string result = (string)ti.APIGetListXML(APIListType.ListGroups, strAdminGroup, null, ConfigAttrLevelType.CALExternal);
				XmlDocument xd = new XmlDocument();
				xd.LoadXml(result);
				XmlNodeList xnl = xd.GetElementsByTagName("Group"); 
				int iCount = xnl.Count;
				for (int i = 0; i < iCount; i++)
				{
					// Doubling each apostrophe keeps the value inside its single-quoted literal.
					strGroupSet += "'" + xnl.Item(i).InnerText.Replace("'", "''") + "'";
					if (i < iCount - 1)
						strGroupSet += TiUtil.Comma;
				}
			}
			return strGroupSet;
		}

		/// <summary>
		/// The drop-down is cleared first, so a null or empty collection leaves it empty; a null
		/// drop-down is ignored.
		/// </summary>
		public static void FillddList(DropDownList ddList, ListItemCollection lic)
		{
			if (ddList == null)
				return;
			ddList.Items.Clear();
			if (lic != null && lic.Count > 0)
			{ 
				ListItem[] lia = new ListItem[lic.Count];
				lic.CopyTo(lia, 0);
				ddList.Items.AddRange(lia); 
			}
		}
		
		/// <summary>
		/// Generates assortment group list
		/// </summary>
		/// <returns>Group list with all records</returns>
		public static ListItemCollection GetGroupList()
		{
			return GetGroupList(true);
		}

		/// <summary>
		/// The query keeps only top-level rows, meaning those with an empty or null OwnerGroup.
		/// Among these, a group is kept only if at least one row names it as owner. When
		/// IsWithAccGroup is false, rows with IsAccGroup set are dropped too.
		/// </summary>
		public static ListItemCollection GetGroupList(bool IsWithAccGroup)
		{
			IPermissions perms = TIIdentity.Current.Permissions();
			APIPermLevel pl = perms.PermLevel();
            string strQuery = "select GUID, DisplayName, IsGroup from UsersAndGroups t1 where " + (pl == APIPermLevel.PermFullAccess ? "" : "GUID in(" + GroupUI.GetAllowedGroups() + ") and ") +
                (IsWithAccGroup ? "" : "IsAccGroup=0 and ") + "coalesce(OwnerGroup, '') = '' and (IsGroup=0 or (select count(*) from UsersAndGroups t2 where t1.GUID=t2.OwnerGroup) > 0) order by DisplayName";

			ListItemCollection lic = new ListItemCollection();
			XmlDocument d = SimpleDataset.Query(APIDBType.GDBBase, strQuery);
			if (d == null) 
				return lic;
			
			// Only group rows become list entries; user rows only decide whether the extra items
			// are offered.
			XmlNodeList xnlGroups = d.DocumentElement.SelectNodes(@"*[@IsGroup=1]"); //записи групп
			XmlNodeList xnlUsers  = d.DocumentElement.SelectNodes(@"*[@IsGroup=0]"); //записи пользователей

			// "All" is offered for two or more groups, or for one group when a full-access user
			// also has ungrouped users, since there is still a choice then. Example: one group and
			// no users gives just that group.
			if (xnlGroups.Count > 1 || (xnlGroups.Count == 1 && xnlUsers.Count > 0 && pl == APIPermLevel.PermFullAccess))
				lic.Add(new ListItem(Resources.tiportal.Form_AllText, ""));
            //Еси есть записи вне групп, добавить в список элемент "Вне групп"
            if (xnlUsers.Count > 0 && pl == APIPermLevel.PermFullAccess)
                lic.Add(new ListItem(Resources.tiportal.Admin_OutOfGroup, cstrOutOfGroupGuid));
			// Groups follow the optional All and out-of-group items, in the DisplayName order set
			// by the query.
			int irc = xnlGroups.Count;
			for (int i=0; i < irc; i++)
			{
                XmlAttributeCollection xac = xnlGroups[i].Attributes;
                lic.Add(new ListItem(xac.GetNamedItem("DisplayName").Value,
                    xac.GetNamedItem("GUID").Value));
			}
			return lic;
		}
        /// <summary>
        /// Генерирует список групп
        /// </summary>
        /// <returns></returns>
        public static ListItemCollection GetGroupListWithEmtpy()
        {
            // Unlike GetGroupList, no permission filter is applied here. The out-of-group item
            // comes first, then every UserGroupItem element of the ListClient list, in the order
            // the service returns them.
            ITrafInspAdmin ti = TIIdentity.Current.TIService();
            string result = (string)ti.APIGetListXML(TrafInsp.APIListType.ListClient, null, null, ConfigAttrLevelType.CALExternal);
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(result);
            XmlNodeList xnl = xd.GetElementsByTagName("UserGroupItem");

            ListItemCollection lic = new ListItemCollection();
            lic.Add(new ListItem(Resources.tiportal.Admin_OutOfGroup,cstrOutOfGroupGuid));
            for (int i = 0; i < xnl.Count; i++)
            {
                string strGUID = xnl.Item(i).Attributes.GetNamedItem("GUID").Value;
                string strDispName = xnl.Item(i).Attributes.GetNamedItem("DisplayName").Value;
                lic.Add(new ListItem(strDispName, strGUID));
            }
            return lic;
        }
		/// <summary>
		/// Get List of all groups
		/// </summary>
		/// <param name="ddlUserGroup">Drop Down List of Groups</param>
		public static void FillGroupList(DropDownList ddlUserGroup)
		{
			if (ddlUserGroup == null)
				return;
			// Accounting groups are included because the parameterless overload passes true.
			ListItemCollection lic = GetGroupList();
			FillddList(ddlUserGroup, lic);
		}

		/// <summary>
		/// Generate assortment user list
		/// </summary>
		/// <returns></returns>
		public static ListItemCollection GetUserList(string GrGUID)
		{
			return GetUserList(GrGUID, true);
		}

		/// <summary>
		/// GrGUID sets the scope. An empty string means all users, limited to allowed groups
		/// without full access. cstrOutOfGroupGuid means users with an empty OwnerGroup, and any
		/// other value matches that exact owner. A null GrGUID also ends up as OwnerGroup=''.
		/// </summary>
		public static ListItemCollection GetUserList(string GrGUID, bool IsWithAccGroup)
		{   
			string strQuery = "select DisplayName, GUID" + GroupUI.strQuery0 + (IsWithAccGroup ? "" : " and IsAccGroup=0");
			if(GrGUID != "")
			{
                if (GrGUID == cstrOutOfGroupGuid)
                    GrGUID = "";
				strQuery += " and OwnerGroup='" + (GrGUID != null ? GrGUID.Replace("'", "''") : GrGUID) + "'";
			}
			else
			{
				IPermissions perms = TIIdentity.Current.Permissions();
				APIPermLevel pl = perms.PermLevel();
				if (pl != APIPermLevel.PermFullAccess) // for admins
					strQuery += " and OwnerGroup in(" + GroupUI.GetAllowedGroups() + ")";
			}
			
			// Returns null, not an empty collection, when the query fails or matches no row. An
			// All item leads only when there are at least two users.
			XmlDocument xmlResult = SimpleDataset.Query(APIDBType.GDBBase, strQuery);
			if (xmlResult == null) return null;
			
			XmlNodeList xnList = xmlResult.SelectNodes("//Row");
			if(xnList.Count > 0)
			{
				ListItemCollection lic = new ListItemCollection();
				if(xnList.Count > 1)
					lic.Add(new ListItem(Resources.tiportal.Form_AllText,""));
				BasePages.BasePage.DBFillList(xnList, lic);
				return lic;
			}
			return null;
		}
		
		/// <summary>
		/// Get List of all users belonging to group
		/// </summary>
		/// <param name="ddlUser">Drop Down List of Users</param>
		/// <param name="GrGUID">Identifier of Group</param>
		public static void FillUserList(DropDownList ddlUser, string GrGUID)
		{
			// If GetUserList yields null, FillddList still clears ddlUser, leaving it empty.
			ListItemCollection lic = GetUserList(GrGUID);
			FillddList(ddlUser, lic);
		}

		public static  ListItemCollection GetExtCountList(APIListType ExtCountType)
		{
			ITrafInspAdmin ti = TIIdentity.Current.TIService(); 
			// The List column is matched against 6 unless ListExtCountV2 is asked for, which uses
			// 7.
			int iList = 6;
			if (ExtCountType == APIListType.ListExtCountV2)
				iList = 7;
			string strQuery = string.Format("select DisplayName, GUID from ExtCounterDesc where List={0}", iList);
			SimpleDataset sds = new SimpleDataset(APIDBType.GDBBase, strQuery);
			StringReader srRet = sds.DoQuery(null, 0, 0);
			if (srRet != null)
			{
				XmlDocument xd = new XmlDocument();
				xd.LoadXml(srRet.ReadToEnd());
				XmlNode xn = xd.DocumentElement;
				XmlNodeList xnl = null;
				xnl = xn.SelectNodes("Row");
				// As in GetUserList, null means no rows, and All leads only when at least two
				// counters exist.
				if (xnl != null && xnl.Count > 0)
				{
					ListItemCollection lic = new ListItemCollection();
					if(xnl.Count > 1)
						lic.Add(new ListItem(Resources.tiportal.Form_AllText,""));
					for (int i = 0; i < xnl.Count; i++) 
					{
						XmlNode xnAttr = xnl.Item(i);
						string strText = xnAttr.Attributes.GetNamedItem("DisplayName").Value;
						string strValue = xnAttr.Attributes.GetNamedItem("GUID").Value;
						lic.Add(new ListItem(strText, strValue));
					}
					return lic;
				}
			}
			return null;
		}

        public static string GetGroupGuidByClientName(string strClientName)
        {
            ITrafInspAdmin ti = TIIdentity.Current.TIService();
            // Returns the OwnerGroup of the row whose DisplayName equals the client name, read
            // from the Row element by XmlUtil.GetAttrValue, or null when the query gives no
            // reader. Apostrophes in the name are doubled, and a null name becomes DisplayName=''.
            string strQuery = "select OwnerGroup from UsersAndGroups where DisplayName='" + (strClientName != null ? strClientName.Replace("'", "''") : strClientName) + "';";
            SimpleDataset sds = new SimpleDataset(APIDBType.GDBBase, strQuery);
            StringReader sr = sds.DoQuery(null, 0, 0);
            if (sr != null) 
            {
                return XmlUtil.GetAttrValue(sr, "Row", "OwnerGroup");
            }
            return null;
        }

        /// <summary>
        /// Asks the service's ListClient list for one group and attribute, then returns that
        /// attribute from the Row element of the reply.
        /// </summary>
        public static object GetAttr(string strGroup, string strAttr)
        {
            ITrafInspAdmin ti = TIIdentity.Current.TIService();            
            string result = (string)ti.APIGetListXML(TrafInsp.APIListType.ListClient, strGroup, strAttr, ConfigAttrLevelType.CALExternal);
            return XmlUtil.GetAttrValue(result, "Row", strAttr);            
        }
    }
}
