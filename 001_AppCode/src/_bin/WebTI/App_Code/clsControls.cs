/*
 * Stores ListBox contents in two formats and rebuilds them. SerialListBox implements ISerializable
 * and keeps item texts, values, the TypeList attribute and the selected index as named entries.
 * SerialControls converts any ListBox to and from a small XML string that carries both TypeList
 * and VirtCntGuid; VirtCntGuid is the attribute TrafTimeData2 reads to label summed rows. Each
 * reader expects exactly the layout its own writer produces.
 */
namespace SerializableControls
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Xml;

    /// <summary>
    /// Entries are keyed by item text. Texts therefore act as unique keys and must not contain ';'.
    /// </summary>
    [Serializable]
    public class SerialListBox : ListBox, ISerializable
    {
        private const string cstrAttrTypeList = "Attr-TypeList-";
        private const string cstrItemList = "ItemList";
        private const string cstrItemValue = "Item-Value-";
        private const string cstrSelItem = "SelItem";

        public SerialListBox()
        {
        }

        /// <summary>
        /// Deserialization constructor that rebuilds the items from the entries GetObjectData
        /// wrote.
        /// </summary>
        public SerialListBox(SerializationInfo info, StreamingContext context)
        {
            string typeList;
            string[] itemTexts = info.GetString(cstrItemList).Split(';');
            base.Items.Clear();
            // A stored list "A;B;" splits into "A", "B" and a trailing empty string, so the loop
            // stops one element early.
            for (int i = 0; i < (itemTexts.Length - 1); i++)
            {
                string itemText = itemTexts[i];
                string itemValue = info.GetString(cstrItemValue + itemText);
                // HasEntry is checked first because GetString throws for a missing name. An item
                // gets TypeList only when its entry exists and is non-empty.
                if (HasEntry(info, cstrAttrTypeList + itemText) && !string.IsNullOrEmpty(typeList = info.GetString(cstrAttrTypeList + itemText)))
                {
                    ListItem item = new ListItem(itemText, itemValue);
                    item.Attributes.Add("TypeList", typeList);
                    base.Items.Add(item);
                }
                else
                {
                    base.Items.Add(new ListItem(itemText, itemValue));
                }
            }
            // Restores the saved index; -1 means nothing is selected.
            base.SelectedIndex = info.GetInt32(cstrSelItem);
        }

        /// <summary>
        /// SerializationInfo offers no lookup by name, so this scans every entry on each call.
        /// </summary>
        private static bool HasEntry(SerializationInfo info, string name)
        {
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes one value entry per item and a TypeList entry only when it is non-empty. The
        /// ";"-joined text list and the index are added after the loop.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            string itemTexts = "";
            foreach (ListItem item in base.Items)
            {
                itemTexts = itemTexts + item.Text + ";";
                info.AddValue(cstrItemValue + item.Text, item.Value);
                string typeList = item.Attributes["TypeList"];
                if (!string.IsNullOrEmpty(typeList))
                {
                    info.AddValue(cstrAttrTypeList + item.Text, typeList);
                }
            }
            info.AddValue(cstrItemList, itemTexts);
            info.AddValue(cstrSelItem, base.SelectedIndex);
        }
    }

    /// <summary>
    /// Writes an Items element with a SelItem attribute holding the selected index. Each Item child
    /// holds Text and Value elements, in that order, plus any of the listed attributes.
    /// </summary>
    public class SerialControls
    {
        private const string cstrItem = "Item";
        private const string cstrItems = "Items";
        private const string cstrSelItem = "SelItem";
        private const string cstrText = "Text";
        private const string cstrValue = "Value";
        /// <summary>
        /// Only these attribute names are written and read back; any other item attribute is
        /// dropped.
        /// </summary>
        private static string[] Attributes = new string[] { "TypeList", "VirtCntGuid" };

        /// <summary>
        /// A null or empty string leaves the ListBox untouched, without clearing it.
        /// </summary>
        public static void ListBox_DeSerialize(ListBox lb, string strXmlData)
        {
            if (!string.IsNullOrEmpty(strXmlData))
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, the parser does not fetch external resources referenced from
                // the input.
                document.XmlResolver = null;
                document.LoadXml(strXmlData);
                XmlNodeList list = document.SelectNodes("//Items/Item");
                lb.Items.Clear();
                for (int i = 0; i < list.Count; i++)
                {
                    XmlNode node = list[i];
                    XmlAttributeCollection attributes = list[i].Attributes;
                    // Relies on the order ListBox_Serialize writes: the first child is the text
                    // and the second is the value.
                    ListItem item = new ListItem(node.ChildNodes[0].InnerText, node.ChildNodes[1].InnerText);
                    foreach (string attributeName in Attributes)
                    {
                        if (attributes[attributeName] != null)
                        {
                            item.Attributes.Add(attributeName, attributes[attributeName].Value);
                        }
                    }
                    lb.Items.Add(item);
                }
                // int.Parse throws if the root has no SelItem attribute or its value is not a
                // number.
                lb.SelectedIndex = int.Parse(document.DocumentElement.Attributes[cstrSelItem].Value);
            }
        }

        /// <summary>
        /// An empty ListBox yields an empty string, which ListBox_DeSerialize ignores.
        /// </summary>
        public static string ListBox_Serialize(ListBox lb)
        {
            string outerXml = string.Empty;
            if (lb.Items.Count > 0)
            {
                XmlDocument document = new XmlDocument();
                XmlNode itemsNode = document.CreateNode(XmlNodeType.Element, cstrItems, null);
                XmlAttribute selItemAttribute = document.CreateAttribute(cstrSelItem);
                foreach (ListItem item in lb.Items)
                {
                    XmlNode itemNode = document.CreateNode(XmlNodeType.Element, cstrItem, null);
                    XmlNode textNode = document.CreateNode(XmlNodeType.Element, cstrText, null);
                    textNode.InnerText = item.Text;
                    XmlNode valueNode = document.CreateNode(XmlNodeType.Element, cstrValue, null);
                    valueNode.InnerText = item.Value;
                    itemNode.AppendChild(textNode);
                    itemNode.AppendChild(valueNode);
                    foreach (string attributeName in Attributes)
                    {
                        string attributeValue = item.Attributes[attributeName];
                        if (!string.IsNullOrEmpty(attributeValue))
                        {
                            XmlAttribute attributeNode = document.CreateAttribute(attributeName);
                            attributeNode.Value = attributeValue;
                            itemNode.Attributes.Append(attributeNode);
                        }
                    }
                    itemsNode.AppendChild(itemNode);
                }
                selItemAttribute.Value = lb.SelectedIndex.ToString();
                itemsNode.Attributes.Append(selItemAttribute);
                // The Items element is never appended to the document, so its OuterXml alone is
                // returned, without an XML declaration.
                outerXml = itemsNode.OuterXml;
            }
            return outerXml;
        }
    }
}
