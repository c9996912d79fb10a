using System;
using System.Data;
using System.IO;
using System.Web.UI.WebControls;
using System.Xml;
using TIPortal;
using TrafInsp;

namespace TIFormattedDataObjects
{
    /// <summary>
    /// Current connections (GetNetStat2) of a user, counter or violation, with the traffic
    /// (RxBytes, TxBytes, MaxRx, MaxTx) in the unit chosen in ddlUnit, or the one that suits the
    /// largest value when there is no choice. The object of the ObjectDataSource of the report.
    /// </summary>
    public class CurrStatFormattedData
    {
        private string objId;
        private APIListType listType;
        private DropDownList ddlUnit;

        private bool loaded;
        private int totalRows;
        private ulong maxRxBytes;
        private ulong maxTxBytes;
        private ulong factor = 1;
        private string unit = TiUtil.Void;

        // The order of the fields sets their priority when the sort expression is matched:
        // a name contained in another one (MacAddr in LocMAC...) must come after it.
        private static readonly SortData[] sortArr = new SortData[]
        {
            new SortData("PeerIP", APISortType.SORT_IP),
            new SortData("Host", APISortType.SORT_STRING),
            new SortData("IPProto", APISortType.SORT_NUMERIC),
            new SortData("RxBytes", APISortType.SORT_NUMERIC),
            new SortData("Tariff", APISortType.SORT_STRING),
            new SortData("RxCost", APISortType.SORT_NUMERIC),
            new SortData("ObjName", APISortType.SORT_STRING),
            new SortData("LocIP", APISortType.SORT_IP),
            new SortData("LastWrite", APISortType.SORT_DATETIME),
            new SortData("Route", APISortType.SORT_STRING),
            new SortData("LocMAC", APISortType.SORT_STRING),
            new SortData("SpeedLimitRx", APISortType.SORT_NUMERIC)
        };

        /// <param name="ddlUnit">unit of the traffic (null, or its first item: the unit that suits)</param>
        /// <param name="cbPackets">packet columns of the admin report: the rows always hold RxPackets and TxPackets</param>
        /// <param name="ddListTypeRep">kind of the objects of the admin report: listType already tells it</param>
        public CurrStatFormattedData(string objId, APIListType listType, DropDownList ddlUnit, CheckBox cbPackets,
            DropDownList ddListTypeRep, bool isUserPages)
        {
            this.objId = objId;
            this.listType = listType;
            this.ddlUnit = ddlUnit;
        }

        /// <summary>
        /// Largest received traffic of the connections, in Unit (rounded up)
        /// </summary>
        public ulong MaxRx
        {
            get
            {
                Load();
                return Scale(maxRxBytes);
            }
        }

        /// <summary>
        /// Largest sent traffic of the connections, in Unit (rounded up)
        /// </summary>
        public ulong MaxTx
        {
            get
            {
                Load();
                return Scale(maxTxBytes);
            }
        }

        /// <summary>
        /// Name of the unit of the traffic columns
        /// </summary>
        public string Unit
        {
            get
            {
                Load();
                return unit;
            }
        }

        /// <summary>
        /// A page of the connections (NetStat rows) sorted by sortExpression, descending by RxBytes by default
        /// </summary>
        public DataSet GetData(string sortExpression, int startRowIndex, int maximumRows)
        {
            XmlDocument doc = Query(sortExpression, startRowIndex, maximumRows);

            XmlElement table = doc.CreateElement("Table");
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("NetStat"))
            {
                XmlElement row = (XmlElement)node.CloneNode(true);
                ScaleAttr(row, "RxBytes");
                ScaleAttr(row, "TxBytes");
                table.AppendChild(row);
            }

            DataSet result = new DataSet();
            result.ReadXml(new StringReader(table.OuterXml));
            if (result.Tables.Count == 0)
            {
                result = new DataSet();
                result.Tables.Add(new DataTable());
            }
            return result;
        }

        /// <summary>
        /// Count of the connections (the count method of the ObjectDataSource)
        /// </summary>
        public int GetCountRecords()
        {
            Load();
            return totalRows;
        }

        /// <summary>
        /// Reads the count and the largest values when this object has not queried yet
        /// (the ObjectDataSource may create one object for the rows and another for the count)
        /// </summary>
        private void Load()
        {
            if (!loaded)
            {
                Query(null, 0, 1);
            }
        }

        private XmlDocument Query(string sortExpression, int startRowIndex, int maximumRows)
        {
            bool isOrderDesc = true;
            SortData sort = sortArr[3];
            if (!string.IsNullOrEmpty(sortExpression))
            {
                sort = GetSortType(sortExpression);
                isOrderDesc = sortExpression.Contains("DESC");
                if (sort == sortArr[4] && listType != APIListType.LIST_USER)
                {
                    sort = sortArr[5];
                }
            }

            ITrafInspAdmin serv = TIIdentity.Current.TIService();
            string xml = serv.GetNetStat2(listType, objId, sort.strName, sort.sortType, isOrderDesc,
                maximumRows, startRowIndex, out totalRows);

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlElement root = doc.DocumentElement;
            ulong.TryParse(root.GetAttribute("MaxRxBytes"), out maxRxBytes);
            ulong.TryParse(root.GetAttribute("MaxTxBytes"), out maxTxBytes);

            factor = 1;
            if (ddlUnit != null && ddlUnit.SelectedIndex > 0)
            {
                unit = PageUI.GetUnit(ddlUnit, ref factor);
            }
            else
            {
                unit = TiUtil.GetUnitAuto(Math.Max(maxRxBytes, maxTxBytes), out factor);
            }
            loaded = true;
            return doc;
        }

        private ulong Scale(ulong bytes)
        {
            return factor <= 1 ? bytes : (ulong)Math.Ceiling((double)bytes / factor);
        }

        private void ScaleAttr(XmlElement row, string name)
        {
            double bytes;
            if (factor > 1 && double.TryParse(row.GetAttribute(name), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out bytes))
            {
                row.SetAttribute(name, (bytes / factor).ToString("F2"));
            }
        }

        private static SortData GetSortType(string sortExpression)
        {
            foreach (SortData sort in sortArr)
            {
                if (sortExpression.Contains(sort.strName))
                {
                    return sort;
                }
            }
            return sortArr[3];
        }

        private class SortData
        {
            public string strName;
            public APISortType sortType;

            public SortData(string strName, APISortType sortType)
            {
                this.strName = strName;
                this.sortType = sortType;
            }
        }
    }
}
