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

        public SerialListBox(SerializationInfo info, StreamingContext context)
        {
            string str3;
            string str = info.GetString("ItemList");
            char[] separator = new char[] { ';' };
            string[] strArray = str.Split(separator);
            base.Items.Clear();
            for (int i = 0; i < (strArray.Length - 1); i++)
            {
                string str2 = strArray[i];
                string @string = info.GetString("Item-Value-" + str2);
                if (HasEntry(info, "Attr-TypeList-" + str2) && !string.IsNullOrEmpty(str3 = info.GetString("Attr-TypeList-" + str2)))
                {
                    ListItem item = new ListItem(str2, @string);
                    item.Attributes.Add("TypeList", str3);
                    base.Items.Add(item);
                }
                else
                {
                    base.Items.Add(new ListItem(str2, @string));
                }
            }
            base.SelectedIndex = info.GetInt32("SelItem");
        }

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

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            string value = "";
            foreach (ListItem item in base.Items)
            {
                value = value + item.Text + ";";
                info.AddValue("Item-Value-" + item.Text, item.Value);
                string strAttr = item.Attributes["TypeList"];
                if (!string.IsNullOrEmpty(strAttr))
                {
                    info.AddValue("Attr-TypeList-" + item.Text, strAttr);
                }
            }
            info.AddValue("ItemList", value);
            info.AddValue("SelItem", base.SelectedIndex);
        }
    }

    public class SerialControls
    {
        private const string cstrItem = "Item";
        private const string cstrItems = "Items";
        private const string cstrSelItem = "SelItem";
        private const string cstrText = "Text";
        private const string cstrValue = "Value";
        private static string[] Attributes = new string[] { "TypeList", "VirtCntGuid" };

        public static void ListBox_DeSerialize(ListBox lb, string strXmlData)
        {
            if (!string.IsNullOrEmpty(strXmlData))
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(strXmlData);
                XmlNodeList list = document.SelectNodes("//Items/Item");
                lb.Items.Clear();
                for (int i = 0; i < list.Count; i++)
                {
                    XmlNode node = list[i];
                    XmlAttributeCollection attributes = list[i].Attributes;
                    ListItem item = new ListItem(node.ChildNodes[0].InnerText, node.ChildNodes[1].InnerText);
                    foreach (string str in Attributes)
                    {
                        if (attributes[str] != null)
                        {
                            item.Attributes.Add(str, attributes[str].Value);
                        }
                    }
                    lb.Items.Add(item);
                }
                XmlNode documentElement = document.DocumentElement;
                lb.SelectedIndex = int.Parse(documentElement.Attributes["SelItem"].Value);
            }
        }

        public static string ListBox_Serialize(ListBox lb)
        {
            string outerXml = string.Empty;
            if (lb.Items.Count > 0)
            {
                XmlDocument document = new XmlDocument();
                XmlNode parentNode = document.CreateNode(XmlNodeType.Element, "Items", null);
                XmlAttribute attribute = document.CreateAttribute("SelItem");
                foreach (ListItem item in lb.Items)
                {
                    XmlNode node2 = document.CreateNode(XmlNodeType.Element, "Item", null);
                    XmlNode newChild = document.CreateNode(XmlNodeType.Element, "Text", null);
                    newChild.InnerText = item.Text;
                    XmlNode node5 = document.CreateNode(XmlNodeType.Element, "Value", null);
                    node5.InnerText = item.Value;
                    node2.AppendChild(newChild);
                    node2.AppendChild(node5);
                    foreach (string str2 in Attributes)
                    {
                        string str = item.Attributes[str2];
                        if (!string.IsNullOrEmpty(str))
                        {
                            XmlAttribute node = document.CreateAttribute(str2);
                            node.Value = str;
                            node2.Attributes.Append(node);
                        }
                    }
                    parentNode.AppendChild(node2);
                }
                attribute.Value = lb.SelectedIndex.ToString();
                parentNode.Attributes.Append(attribute);
                outerXml = parentNode.OuterXml;
            }
            return outerXml;
        }
    }
}
