/*
 * Fills the list boxes that choose clients, groups and external counters for a report, and turns
 * the chosen items into a list of query entries. Every list item carries a TypeList attribute
 * holding a kind code from "0" to "9". The Fill methods rebuild the "available" boxes, leave out
 * items already in lbSelectedCounters, and put virtual "all…" entries at the top. FillListBoxes
 * restores all four boxes from XML. GetTypesList splits the selected items into runs of the same
 * kind, and AddItemTypesLst turns each run into output items: the Text is the kind code and the
 * Value is a GUID list or SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using TrafInsp;
using Resources;

namespace TIPortal
{
    // Класс для заполнения списков ListBox
    // счетчиками, выбираемыми для отчетов
    public class TrafParamUI
    {
        /// <summary>
        /// Admin has the same value as tr_time and Base the same as tr_speed, so they compare
        /// equal. Only tr_traf and tr_time2 change how groups are emitted in AddItemTypesLst.
        /// </summary>
        public enum TypeRep { tr_traf, tr_traf2, tr_time, tr_time2, tr_speed, Admin = tr_time, Base = tr_speed };

        /// <summary>
        /// TypeList names the item attribute that holds the kind code. AttributeName marks virtual
        /// entries in the output of GetTypesList.
        /// </summary>
        public const string TypeList = "TypeList";
        public const string AttributeName = "VirtCntGuid";
        /// <summary>
        /// The virtual "all…" entries use these fixed GUIDs as their list values. FindByValue can
        /// then tell whether one is already in the selected box, exactly as for a real object.
        /// </summary>
        public const string AllClientGuid = "{13C1DB6B-5E3C-4994-AF15-D439E826DB75}";
        public const string AllSelectedClientGuid = "{CE0486A1-B216-4773-BA98-AC9CD3C31091}";
        public const string AllGroupGuid = "{04148472-37F5-4B8C-AE21-DC56C255D862}";
        public const string AllSelectedGroupGuid = "{C2560834-EC5D-431D-B711-04A09AB39BCB}";
        public const string AllControlCounterGuid = "{B0F9BE88-FC7D-44DA-9503-53EE977E5447}";
        public const string AllSelectedExternalCounterGuid = "{B783E85C-0B57-4014-A6F8-69BD9BE40A11}";
        public const string AllSelectedExternalInfoGuid = "{99F18193-2C82-4A96-979B-78329F05006E}";
        
        /// <summary>
        /// These are the codes stored in TypeList. Codes 0–2 mark real clients, groups and external
        /// counters; codes 3–9 mark the virtual aggregate entries. They are strings because they
        /// are compared with attribute text.
        /// </summary>
        public const string ClientCounter = "0";
        public const string GroupCounter = "1";
        public const string ExternalCounter = "2";
        public const string AllClientCounter = "3";
        public const string AllSelectedClientCounter = "4";
        public const string AllGroupCounter = "5";
        public const string AllSelectedGroupCounter = "6";
        public const string AllControlCounter = "7";
        public const string AllSelectedExternalCounter = "8";
        public const string AllSelectedExternalInfoCounter = "9";

        /// <summary>
        /// The constructor only keeps references. The Fill and Get methods change the page's own
        /// controls in place, so the controls must already exist when they are called.
        /// </summary>
        public TrafParamUI(TypeRep typeRep, ListBox lbSelectedCounters,
            ListBox lbExistClients, ListBox lbExistGroups, ListBox lbExistCounters,
            DropDownList ddlUserGroup, DropDownList ddlExtGroup, ListItemCollection licExtInfo,
            ListItemCollection licExtCtrl)
        {
            this.typeRep = typeRep;
            this.lbSelectedCounters = lbSelectedCounters;
            this.lbExistClients = lbExistClients;
            this.lbExistGroups = lbExistGroups;
            this.lbExistCounters = lbExistCounters;
            this.ddlUserGroup = ddlUserGroup;
            this.ddlExtGroup = ddlExtGroup;
            this.licExtInfo = licExtInfo;
            this.licExtCtrl = licExtCtrl;
        }

        public void FillUsersList()
        {
            ListItemCollection licTmp = null;
            ListItem li;
            int InsPos = 0;

            lbExistClients.Items.Clear();
            // Clients come from the user list of the group chosen in ddlUserGroup. They are tagged
            // ClientCounter before the filter, so each copied item carries its kind into the box.
            licTmp = CommonUtil.CopyItemsWithOutAll(licTmp, GroupUI.GetUserList(ddlUserGroup.SelectedValue));
            AddListInfo(licTmp, ClientCounter);

            // An object that is already selected is skipped, so each object appears in only one of
            // the two boxes.
            foreach (ListItem l in licTmp)
            {
                if (lbSelectedCounters.Items.FindByValue(l.Value) == null)
                {
                    lbExistClients.Items.Add(l);
                }
            }

            // InsPos counts up, so the virtual entries land at indexes 0 and 1 in this order,
            // above the real clients. If "all clients" is already selected, "all selected clients"
            // takes index 0 instead. Each entry is tagged through its index after it is inserted.
            li = new ListItem(tiportal.Form_AllClients, AllClientGuid);
            if (lbSelectedCounters.Items.FindByValue(li.Value) == null)
            {
                lbExistClients.Items.Insert(InsPos, li);
                lbExistClients.Items[InsPos++].Attributes.Add(TypeList, AllClientCounter);
            }

            li = new ListItem(tiportal.Form_AllSelClients, AllSelectedClientGuid);
            if (lbSelectedCounters.Items.FindByValue(li.Value) == null)
            {
                lbExistClients.Items.Insert(InsPos, li);
                lbExistClients.Items[InsPos++].Attributes.Add(TypeList, AllSelectedClientCounter);
            }

            // The first item is preselected only when the box is not empty; an empty box keeps no
            // selection.
            if (lbExistClients.Items.Count > 0)
            { lbExistClients.SelectedIndex = 0; }
        }

        public void FillGroupsList()
        {
            ListItemCollection licTmp = null;
            ListItem li;
            int InsPos = 0;

            lbExistGroups.Items.Clear();
            // Groups are taken from the items of ddlUserGroup itself rather than from a service
            // call.
            licTmp = CommonUtil.CopyItemsWithOutAll(licTmp, ddlUserGroup.Items);
            AddListInfo(licTmp, GroupCounter);

            foreach (ListItem l in licTmp)
            {
                if (lbSelectedCounters.Items.FindByValue(l.Value) == null)
                {
                    lbExistGroups.Items.Add(l);
                }
            }

            li = new ListItem(tiportal.Form_AllGroups, AllGroupGuid);
            if (lbSelectedCounters.Items.FindByValue(li.Value) == null)
            {
                lbExistGroups.Items.Insert(InsPos, li);
                lbExistGroups.Items[InsPos++].Attributes.Add(TypeList, AllGroupCounter);
            }

            li = new ListItem(tiportal.Form_AllSelGroups, AllSelectedGroupGuid);
            if (lbSelectedCounters.Items.FindByValue(li.Value) == null)
            {
                lbExistGroups.Items.Insert(InsPos, li);
                lbExistGroups.Items[InsPos++].Attributes.Add(TypeList, AllSelectedGroupCounter);
            }

            if (lbExistGroups.Items.Count > 0)
            { lbExistGroups.SelectedIndex = 0; }
        }

        public void FillExtCntsList()
        {
            ListItemCollection licTmp = null;
            ListItem li;
            int InsPos = 0;
            // ddlExtGroup value "0" shows both control and info counters, "1" only control
            // counters and "2" only info counters. Any other value clears the box and adds
            // nothing.
            bool ctrl = ddlExtGroup.SelectedValue == "0" ||
                ddlExtGroup.SelectedValue == "1";
            bool info = ddlExtGroup.SelectedValue == "0" ||
                ddlExtGroup.SelectedValue == "2";

            lbExistCounters.Items.Clear();

            if (ctrl)
            {
                licTmp = CommonUtil.CopyItems(licTmp, licExtCtrl);
                foreach (ListItem l in licTmp)
                {
                    if (lbSelectedCounters.Items.FindByValue(l.Value) == null)
                    {
                        lbExistCounters.Items.Add(l);
                    }
                }
            }

            if (info)
            {
                licTmp = null;
                licTmp = CommonUtil.CopyItems(licTmp, licExtInfo);
                foreach (ListItem l in licTmp)
                {
                    if (lbSelectedCounters.Items.FindByValue(l.Value) == null)
                    {
                        lbExistCounters.Items.Add(l);
                    }
                }
            }

            // Tagging happens after both sources are merged, so every real external counter gets
            // ExternalCounter whichever source it came from. The virtual entries are inserted
            // afterwards, so they keep their own codes.
            AddListInfo(lbExistCounters.Items, ExternalCounter);

            if (ctrl)
            {
                li = new ListItem(tiportal.Form_AllCtrlCounters, AllControlCounterGuid);
                if (lbSelectedCounters.Items.FindByValue(li.Value) == null)
                {
                    lbExistCounters.Items.Insert(InsPos, li);
                    lbExistCounters.Items[InsPos++].Attributes.Add(TypeList, AllControlCounter);
                }

                li = new ListItem(tiportal.Form_SelCtrlCounters, AllSelectedExternalCounterGuid);
                if (lbSelectedCounters.Items.FindByValue(li.Value) == null)
                {
                    lbExistCounters.Items.Insert(InsPos, li);
                    lbExistCounters.Items[InsPos++].Attributes.Add(TypeList, AllSelectedExternalCounter);
                }
            }

            if (info)
            {
                li = new ListItem(tiportal.Form_SelInfoCounters, AllSelectedExternalInfoGuid);
                if (lbSelectedCounters.Items.FindByValue(li.Value) == null)
                {
                    lbExistCounters.Items.Insert(InsPos, li);
                    lbExistCounters.Items[InsPos++].Attributes.Add(TypeList, AllSelectedExternalInfoCounter);
                }
            }

            if (lbExistCounters.Items.Count > 0)
            {
                lbExistCounters.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The selection is cleared first so that the Fill methods exclude nothing and every
        /// available item is shown.
        /// </summary>
        public void FillLBDefault()
        {
            lbSelectedCounters.Items.Clear();
            FillUsersList();
            FillGroupsList();
            FillExtCntsList();
        }

        /// <summary>
        /// The i-th //lbs/lb element refills listBox[i], in the order selected, clients, groups,
        /// counters. Each child needs text, value and TypeList attributes, and each lb needs a
        /// selected attribute holding an index.
        /// </summary>
        public void FillListBoxes(string strXml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With XmlResolver set to null, no external DTDs or entities are fetched while the
            // string is loaded.
            xmlDoc.XmlResolver = null;
            ListBox[] listBox = new ListBox[4];
            listBox[0] = lbSelectedCounters;
            listBox[1] = lbExistClients;
            listBox[2] = lbExistGroups;
            listBox[3] = lbExistCounters;

            xmlDoc.LoadXml(strXml);
            XmlNodeList xnl = xmlDoc.SelectNodes("//lbs/lb");
            for (int i = 0; i < xnl.Count; i++)
            {
                XmlNodeList lb = xnl[i].ChildNodes;
                listBox[i].Items.Clear();
                for (int j = 0; j < lb.Count; j++)
                {
                    ListItem li = new ListItem();
                    li.Text = lb[j].Attributes["text"].Value;
                    li.Value = lb[j].Attributes["value"].Value;
                    li.Attributes[TypeList] = lb[j].Attributes[TypeList].Value;
                    listBox[i].Items.Add(li);
                }

                XmlNode node = xnl[i];
                String selected = node.Attributes["selected"].Value;
                // The selected attribute is parsed as an integer and used directly as
                // SelectedIndex; -1 leaves nothing selected.
                listBox[i].SelectedIndex = Convert.ToInt32(selected);
            }
        }

        private DropDownList ddlUserGroup, ddlExtGroup;
        private ListBox lbSelectedCounters, lbExistClients,
            lbExistGroups, lbExistCounters;
        private ListItemCollection licExtInfo, licExtCtrl;
        public TypeRep typeRep;
        

        // Помечает элементы списка номером списка
        protected void AddListInfo(ListItemCollection lic, string numList)
        {
            foreach (ListItem l in lic)
            { l.Attributes.Add(TypeList, numList); }
        }

        // Добавляет к графику общий счетчик (все выбранные)
        protected void AddVirtCounter(string strTypeList, string strCntTypeList,
            string strVirtCntGuid, ListItemCollection licSrc, ListItemCollection licDst)
        {
            // When licSrc is the selected box, the method collects the selected items of kind
            // strCntTypeList. Otherwise it collects the items of licSrc that are also in the
            // selected box. If nothing matches, it emits a fixed quoted GUID literal so that the
            // entry still has a value.
            ListItemCollection licTmp = new ListItemCollection();

            foreach (ListItem l in licSrc)
                if (licSrc == lbSelectedCounters.Items)
                {
                    if (l.Attributes[TypeList] == strCntTypeList)
                    {
                        licTmp.Add(new ListItem(l.Text, l.Value));
                    }
                }
                else
                {
                    if (lbSelectedCounters.Items.FindByValue(l.Value) != null)
                    {
                        licTmp.Add(new ListItem(l.Text, l.Value));
                    }
                }
            if (licTmp.Count == 0)
            {
                licDst.Add(new ListItem(strTypeList,
                    "'{00000000-0000-0000-0000-000000000000}'"));
            }
            else
            {
                licDst.Add(new ListItem(strTypeList, SQLite.GetGuidList(licTmp)));
            }
            // The entry just added is tagged with the GUID of its virtual entry, so a consumer can
            // tell it apart from entries for real objects.
            licDst[licDst.Count - 1].Attributes.Add(AttributeName, strVirtCntGuid);
        }

        // По типу выбранного пункта формируем тег и записываем в результирующий список 
        protected void AddItemTypesLst(string strTypeList, ListItemCollection licTmp, ListItemCollection licDst)
        {
            // Clients, external counters, and groups in tr_traf or tr_time2 reports each become
            // one entry whose value joins all the GUIDs through SQLite.GetGuidList. Groups in
            // other report types get one entry per group, further down.
            if ((strTypeList == ClientCounter) ||
                (strTypeList == GroupCounter && (typeRep == TypeRep.tr_traf ||
                typeRep == TypeRep.tr_time2)) ||
                strTypeList == ExternalCounter)
            {
                licDst.Add(new ListItem(strTypeList, SQLite.GetGuidList(licTmp)));
            }
            else
            {
                if (strTypeList == GroupCounter)
                {
                    foreach (ListItem l in licTmp)
                    { licDst.Add(new ListItem(strTypeList, l.Value)); }
                }
                // Формируем запрос ко всем клиентам
                else if (strTypeList == AllClientCounter || strTypeList == AllGroupCounter)
                {
                    // Both "all clients" and "all groups" take their GUIDs from
                    // GroupUI.GetGroupList(); only the tag differs.
                    string strVirtCntGuid = strTypeList == AllClientCounter ? AllClientGuid : AllGroupGuid;
                    licDst.Add(new ListItem(strTypeList,
                        SQLite.GetGuidList(GroupUI.GetGroupList())));
                    licDst[licDst.Count - 1].Attributes.Add(AttributeName, strVirtCntGuid);
                }

                // Формируем запрос ко всем выбранным клиентам
                else if (strTypeList == AllSelectedClientCounter)
                {
                    AddVirtCounter(strTypeList, ClientCounter, AllSelectedClientGuid,
                        lbSelectedCounters.Items, licDst);
                }

                // Формируем запрос ко всем выбранным группам клиентов
                else if (strTypeList == AllSelectedGroupCounter)
                {
                    AddVirtCounter(strTypeList, GroupCounter, AllSelectedGroupGuid,
                        lbSelectedCounters.Items, licDst);
                }

                // Формируем запрос ко всем контрольным внешним счетчикам
                else if (strTypeList == AllControlCounter)
                {
                    // For all control counters the value is SQL text selecting GUIDs, not a GUID
                    // list.
                    licDst.Add(new ListItem(strTypeList,
                        "Select GUID from ExtCounterDesc where List=6"));
                    licDst[licDst.Count - 1].Attributes.Add(AttributeName,
                        TrafParamUI.AllControlCounterGuid);
                }

                // Добавлять надо из контрольных, т.к. нельзя выбрать
                // из информационных
                else if (strTypeList == AllSelectedExternalCounter)
                {
                    AddVirtCounter(strTypeList, ExternalCounter, AllSelectedExternalCounterGuid,
                        licExtCtrl, licDst);
                }

                // Формируем запрос ко всем выбранным информационным внешним счетчикам
                else if (strTypeList == AllSelectedExternalInfoCounter)
                {
                    // This case collects the info counters of licExtInfo that are present in the
                    // selected box.
                    AddVirtCounter(strTypeList, ExternalCounter, AllSelectedExternalInfoGuid,
                        licExtInfo, licDst);
                }
            }
            // The run buffer is emptied so GetTypesList can reuse it for the next run. Output
            // entries hold the copied values, so clearing it does not affect them.
            licTmp.Clear();
        }

        // Формирует список выбранных объектов учета 
        public ListItemCollection GetTypesList(ListItemCollection licSrc)
        {
            // The method walks licSrc in order and flushes a run whenever the kind code changes.
            // For example, codes 0,0,1,0 give three runs, [0,0], [1] and [0], so items of the same
            // kind that are not adjacent produce separate entries. An empty source returns null.
            ListItemCollection licTmp, licDst;
            licTmp = licDst = null;

            string value, strTypeList_o = "";

            for (int i = 0; i < licSrc.Count; i++)
            {
                value = licSrc[i].Attributes[TypeList];

                if (value != strTypeList_o)
                {
                    // On the first item the previous code is "", which no real code equals, so
                    // only the buffer is created and nothing is flushed yet.
                    if (licTmp == null)
                    { licTmp = new ListItemCollection(); }
                    else
                    {
                        if (licDst == null)
                            licDst = new ListItemCollection();
                        AddItemTypesLst(strTypeList_o, licTmp, licDst);
                    }
                    licTmp.Add(new ListItem(licSrc[i].Text, licSrc[i].Value));
                    strTypeList_o = value;
                }
                else
                {
                    licTmp.Add(new ListItem(licSrc[i].Text, licSrc[i].Value));
                }
            }

            // The last run is never followed by a code change, so it is flushed here.
            if (licTmp != null)
            {
                if (licDst == null)
                    licDst = new ListItemCollection();
                AddItemTypesLst(strTypeList_o, licTmp, licDst);
            }

            return licDst;
        }
    }
}
