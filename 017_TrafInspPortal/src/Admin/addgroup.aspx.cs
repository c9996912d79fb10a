/*
 * Creates a user group by name and then edits its billing settings on the other tabs, through one
 * button whose role is kept in the hidden field hfWrkMode ("0" add, "1" edit). On the first click
 * btnAdd_Click looks the name up in the server's group list, inserts a new group via AddGroup only
 * when none matches, stores the group GUID in hfGroupGuid and loads its attributes with ReadData.
 * Later clicks take the GUID back from hfGroupGuid, write the form with SaveData and reload it.
 * strGroupGuid lives only for one request, so the hidden field is what carries the group across
 * postbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Xml.XPath;
using TrafInsp;
using System.Xml;
using TIPortal;
using System.Collections;

public partial class Admin_addgroup : System.Web.UI.Page
{
    /// <summary>
    /// Service handle for the current identity, created with each page instance; every read and
    /// write below goes through it.
    /// </summary>
    ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    /// <summary>
    /// Braced GUID of the group being worked on; AddGroup sets it for a new group, otherwise
    /// btnAdd_Click copies it from a matching existing group or from hfGroupGuid before ReadData or
    /// SaveData use it.
    /// </summary>
    private string strGroupGuid;
    /// <summary>
    /// Attribute names read and written for the group. Positions 0..7 must stay aligned with the
    /// casts in ReadData, the value array in SaveData and the index-based removals SaveData makes
    /// when default billing is on.
    /// </summary>
    private object[] arrAttr = { 
                                   "Group_Note",
                                   "Group_BillDefault",
                                   "Group_BillType",
                                   "Group_Price",
                                   "Group_TrafExclude",
                                   "Group_PriceTime",
                                   "Group_TimeDaily",
                                   "Group_Currency"
                               };
    protected void Page_Load(object sender, EventArgs e)
    {
        Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminAddGroup);
        // Non-admins get only the no-information message; none of the form controls are set up.
        if (TI.IsAdmin())
        {
            if (!IsPostBack)
            {
                Tabs.Tabs[0].HeaderText = Resources.tiportal.Form_GroupTitle;
                lblName.Text = Resources.tiportal.AdminMonitor_HeaderName + ":";
                lblNote.Text = Resources.tiportal.Admin_GrNote + ":";

                // Starts in add mode; btnAdd_Click switches to "1" once the group exists.
                hfWrkMode.Value = "0";
                btnAdd.Text = Resources.tiportal.Form_btnAddCashTitle;
                btnCancel.Text = Resources.tiportal.Rep_CancelText;

                Tabs.Tabs[1].HeaderText = Resources.tiportal.Admin_UserTariffication;
                pnlBillProp.GroupingText = Resources.tiportal.AddUser_BillTrafTypeText;
                lblBillDef.Text = Resources.tiportal.AddUser_BillDefaultText + ":";
                // The values 0..3 are what SaveData parses with int.Parse, while ReadData selects
                // by index, so item order and values must agree.
                rblBillType.Items.Clear();
                rblBillType.Items.Add(new ListItem(Resources.tiportal.AddUser_BillTypeInText, "0"));
                rblBillType.Items.Add(new ListItem(Resources.tiportal.AddUser_BillTypeOutText, "1"));
                rblBillType.Items.Add(new ListItem(Resources.tiportal.AddUser_BillTypeSummText, "2"));
                rblBillType.Items.Add(new ListItem(Resources.tiportal.AddUser_BillTypeMaxText, "3"));

                lblUnit.Text = Resources.tiportal.Rep_UnitText + ":";
                lblPrice.Text = Resources.tiportal.AdminMonitor_HeaderPrice + ":";
                lblTrafEx.Text = Resources.tiportal.UserDefault_TarExTitle + ":";

                pnlPriceTime.GroupingText = Resources.tiportal.UserDefault_PriceTimeTitle;
                lblPriceTime.Text = Resources.tiportal.Rep_SumText + ":";

                rblTimeDaily.Items.Add(new ListItem(Resources.tiportal.AddClient_HourWorkTimeText, "0"));
                rblTimeDaily.Items.Add(new ListItem(Resources.tiportal.AddClient_DaylyWorkTimeText, "1"));

                // Tab 0 holds the name; the other tabs stay disabled until a group has been
                // created or found.
                for (int i = 1; i < Tabs.Tabs.Count; i++)
                {
                    Tabs.Tabs[i].Enabled = false;
                }
            }
        }
        else
        {
            TIPortal.PageUI.PutNoInfo(lblNoInfo);
        }
    }

    /// <summary>
    /// Inserts a new group holding only GUID, DisplayName and, when filled, Note, e.g.
    /// &lt;UserGroupList&gt;&lt;UserGroupItem GUID="{...}"
    /// DisplayName="name"/&gt;&lt;/UserGroupList&gt;; billing attributes are written later by
    /// SaveData. Returns false after showing the service error.
    /// </summary>
    public bool AddGroup()
    {
        XmlDocument xdoc = new XmlDocument();
        XmlNode UserListNode, UserGrNode;
        XmlAttribute attr;
        Guid uGuidV = Guid.NewGuid();

        UserGrNode = xdoc.CreateNode(XmlNodeType.Element, "UserGroupItem", null);
        // A fresh braced GUID is generated on every call and kept in strGroupGuid so the caller
        // can store it in hfGroupGuid.
        strGroupGuid = "{" + uGuidV.ToString() + "}";
        attr = xdoc.CreateAttribute("GUID", null);
        attr.Value = strGroupGuid;
        UserGrNode.Attributes.Append(attr);
        attr = xdoc.CreateAttribute("DisplayName", null);
        attr.Value = tbName.Text;
        UserGrNode.Attributes.Append(attr);
        // An empty note omits the attribute instead of writing an empty value.
        if (tbNote.Text.Length > 0)
        {
            attr = xdoc.CreateAttribute("Note", null);
            attr.Value = tbNote.Text;
            UserGrNode.Attributes.Append(attr);
        }
        UserListNode = xdoc.CreateNode(XmlNodeType.Element, "UserGroupList", null);
        UserListNode.AppendChild(UserGrNode);
        xdoc.AppendChild(UserListNode);

        try
        {
            Serv.APIInsertListXML(APIListType.ltUserGroup, null, xdoc.InnerXml);
        }
        catch (Exception exc)
        {
            PageUI.SetInfo(lblInfo, exc.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Fetches the attributes of the group at strGroupGuid and fills the form. The type string has
    /// one letter per name in arrAttr, and the casts below follow that order: string, bool, int,
    /// three doubles, bool, string.
    /// </summary>
    public bool ReadData()
    {
        object[] arr;
        try
        {
            arr = ItemAttrs.Read((string)Serv.APIGetListXML(APIListType.ltUserGroup, strGroupGuid, null, ConfigAttrLevelType.calCfgList),
                "UserGroupItem", arrAttr, "sbifffbs", true);
        }
        catch (Exception exc)
        {
            PageUI.SetInfo(lblInfo, exc.Message);
            return false;
        }
        tbNote.Text = (string)arr[0];
        cbBillDefault.Checked = (bool)arr[1];
        rblBillType.SelectedIndex = (int)arr[2];

        // Price and time price show two decimals, traffic exclusion three, e.g. 1.5 becomes "1.50"
        // and "1.500".
        ntbPrice.Text = ((double)arr[3]).ToString("f2");
        ntbTrafEx.Text = ((double)arr[4]).ToString("f3");
        ntbPriceTime.Text = ((double)arr[5]).ToString("f2");
        // A stored true selects the daily item (index 1), false the hourly one.
        rblTimeDaily.SelectedIndex = ((bool)arr[6]) ? 1 : 0;
        tbUnit.Text = (string)arr[7];

        return true;
    }

    /// <summary>
    /// Writes the form back to the group at strGroupGuid. Any parse failure, such as an empty price
    /// box making double.Parse throw, lands in the catch, shows the message and returns false.
    /// </summary>
    public bool SaveData()
    {
        ArrayList arrList = new ArrayList();
        ArrayList arrList1 = new ArrayList();
        try
        {
        object[] arr1 = {
                            tbNote.Text, 
                            cbBillDefault.Checked,
                            int.Parse(rblBillType.SelectedValue),
                            double.Parse(ntbPrice.Text),
                            double.Parse(ntbTrafEx.Text),
                            double.Parse(ntbPriceTime.Text),
                            rblTimeDaily.SelectedIndex == 0 ? false : true,
                            tbUnit.Text
                        };
        arrList.AddRange(arrAttr);
        arrList1.AddRange(arr1);

        // With default billing on, only Note and Group_BillDefault are sent: the six names at
        // indices 2..7 are removed by value and RemoveRange(2, 6) drops the six matching values,
        // leaving two names and two values in the same order.
        if (cbBillDefault.Checked)
        {
            arrList.Remove(arrAttr[2]);
            arrList.Remove(arrAttr[3]);
            arrList.Remove(arrAttr[4]);
            arrList.Remove(arrAttr[5]);
            arrList.Remove(arrAttr[6]);
            arrList.Remove(arrAttr[7]);
            arrList1.RemoveRange(2, 6);
        }
        object[] arrNames = arrList.ToArray();
        arr1 = arrList1.ToArray();
        Serv.APIUpdateListXML(APIListType.ltUserGroup, ItemAttrs.ToXml("UserGroupList", "UserGroupItem", strGroupGuid, arrNames, arr1, true));
        }
        catch (Exception exc)
        {
            PageUI.SetInfo(lblInfo, exc.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Add mode needs a non-empty name; a group whose DisplayName equals it exactly (ordinal,
    /// case-sensitive) is reused instead of inserting another.
    /// </summary>
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        if (hfWrkMode.Value == "0")
        {
            if (tbName.Text.Length == 0)
            {
                PageUI.SetInfo(lblInfo, Resources.tiportal.Err_InputName);
                return;
            }
            lblInfo.Visible = false;

            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(
                (string)Serv.APIGetListXML(APIListType.ltUserGroup, null, null, ConfigAttrLevelType.calCfgList));

            XmlNode nodeUserGroup = null;
            foreach (XmlNode nodeItem in xdoc.SelectNodes("//UserGroupList/UserGroupItem"))
            {
                XmlAttribute attrName = nodeItem.Attributes["DisplayName"];
                if (attrName != null && attrName.Value == tbName.Text)
                {
                    nodeUserGroup = nodeItem;
                    break;
                }
            }
            if (nodeUserGroup == null)
            {
                // On insert failure the error is already shown and the mode stays "0", so the next
                // click tries again.
                if (!AddGroup())
                {
                    return;
                }
                PageUI.SetInfo(lblInfo, Resources.tiportal.Rep_ElemAddedText);
            }
            else
            {
                strGroupGuid = nodeUserGroup.Attributes["GUID"].Value;
            }
            // Keeps the GUID for later postbacks, since strGroupGuid is lost when the request
            // ends.
            hfGroupGuid.Value = strGroupGuid;
        }
        else
        {
            strGroupGuid = hfGroupGuid.Value;
            if (!SaveData())
            {
                return;
            }
        }
        // Runs in both modes so the form shows what the server holds after the insert or save.
        if (!ReadData()) return;

        // Only the first successful click changes the layout; later saves just report the update.
        if (hfWrkMode.Value != "1")
        {
            tbName.Enabled = false;
            for (int i = 1; i < Tabs.Tabs.Count; i++)
            {
                Tabs.Tabs[i].Enabled = true;
            }
            btnAdd.Text = Resources.tiportal.Rep_SaveText;
            btnCancel.Visible = true;
            pnlGroupInfo.Visible = true;
            hfWrkMode.Value = "1";
        }
        else
        {
            PageUI.SetInfo(lblInfo, Resources.tiportal.Rep_DataUpdatedText);
        }
        lblGroupName.Text = Resources.tiportal.AdminMonitor_HeaderGroup +
                ": " + tbName.Text;
    }
    /// <summary>
    /// Returns to add mode. hfGroupGuid and the name text are left as they are; the next add click
    /// replaces the GUID.
    /// </summary>
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        Tabs.ActiveTab = Tabs.Tabs[0];
        tbName.Enabled = true;
        hfWrkMode.Value = "0";
        btnAdd.Text = Resources.tiportal.Form_btnAddCashTitle;
        for (int i = 1; i < Tabs.Tabs.Count; i++)
        {
            Tabs.Tabs[i].Enabled = false;
        }
        lblInfo.Visible = false;
        btnCancel.Visible = false;
        pnlGroupInfo.Visible = false;
    }
}
