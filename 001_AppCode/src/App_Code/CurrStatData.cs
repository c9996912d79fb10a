/*
 * Fetches one page of live network statistics for an object from the server, sorted by a column
 * picked from the grid's sort expression. GetData performs the request and records the total row
 * count. BindMaxValues, called from GetData, copies the root's MaxRxBytes and MaxTxBytes into
 * public fields and wraps the NetStat nodes in a Table element that DataSet can read.
 * GetCountRecords and the max fields are only meaningful after GetData has run.
 */
using System;
using System.Web.UI.WebControls;
using System.Data;
using System.Xml;
using System.IO;
using TrafInsp;

namespace TIDataObjects
{
	public class CurrStatData
	{
		private ITrafInspAdmin Serv = TIIdentity.Current.TIService();

		private string ObjID;
		private APIListType altType;
		private string strXmlData;
		private int iTotalRows;
		public ulong ulMaxRx;
		public ulong ulMaxTx;

		// Порядок полей по приоритетам определяет порядок строчек в строке сортировки
		// sortExpression НЕ должна содержать такие строчки как 
		//	 'MacAddr, PeerIP, Prof' - так как MacAddr будет восприниматься как момент совпадения полей, 
		// на что может реагировать сервер никак.
		private SortData[] sortArr = new SortData[]{ new SortData("PeerIP", APISortType.SORT_IP),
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

		public CurrStatData(string ObjID, APIListType altType)
		{
			this.ObjID = ObjID;
			this.altType = altType;
		}

		public DataSet GetData(string sortExpression, int startRowIndex, int maximumRows)
		{
			DataSet dsResult = new DataSet();
			bool isOrderDesc;
			// The default sort is RxBytes, and it is descending when no sort expression is given.
			SortData curSortData = sortArr[3];


			if (String.IsNullOrEmpty(sortExpression))
			{
				isOrderDesc = true;
			}
			else
			{
				curSortData = this.GetSortType(sortExpression);
				// Matching is case-sensitive, so only an upper-case DESC anywhere in the
				// expression selects descending order.
				isOrderDesc = sortExpression.Contains("DESC");

				// Tariff sorting is kept only for LIST_USER. For other list types it is replaced
				// by numeric RxCost.
				if (curSortData == sortArr[4] && altType != APIListType.LIST_USER)
				{
					curSortData = new SortData("RxCost", APISortType.SORT_NUMERIC);
				}
			}

			// The server returns only the requested page and reports the full count through
			// iTotalRows.
			strXmlData = this.Serv.GetNetStat2(altType, ObjID,  curSortData.strName, curSortData.sortType, isOrderDesc, maximumRows, startRowIndex, out this.iTotalRows);

			dsResult.ReadXml(new StringReader(this.BindMaxValues(strXmlData)));
			// Guarantees at least one table, so callers can index Tables[0] even when no NetStat
			// rows came back.
			if(dsResult.Tables.Count == 0)
			{
				dsResult.Tables.Add();
			}
			return dsResult;
		}

		protected int GetCountRecords()
		{
			return this.iTotalRows;
		}

		/// <summary>
		/// The first entry in sortArr whose name occurs as a substring of the expression wins, so
		/// array order sets priority. "LocIP DESC" passes PeerIP through LastWrite and stops at
		/// LocIP. With no match, RxBytes is used.
		/// </summary>
		protected SortData GetSortType(string sortExpression)
		{
			SortData respSortData = sortArr[3];

			foreach (SortData curSortData in this.sortArr)
			{
				if (sortExpression.Contains(curSortData.strName))
				{
					respSortData = curSortData;
					break;
				}
			}
			return respSortData;
		}

		protected string BindMaxValues(string TrafXmlData)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(TrafXmlData);

			XmlNode root = xmlDoc.DocumentElement;
			
			
			if (root != null)
			{
				// GetNamedItem returns null for a missing attribute, so both attributes must be
				// present on the root.
				ulMaxRx = UInt64.Parse(root.Attributes.GetNamedItem("MaxRxBytes").Value);
				ulMaxTx = UInt64.Parse(root.Attributes.GetNamedItem("MaxTxBytes").Value);
			}

			// Нужно получить список всех нодов на втором уровне вложенности.
			XmlNodeList lstNodes = root.SelectNodes("NetStat");

			// The node is created but never attached to the document, so its OuterXml holds only
			// what is appended here. With no NetStat nodes the result is an empty Table element.
			XmlNode nodRes = xmlDoc.CreateNode(XmlNodeType.Element, "Table", null);

			string respString = nodRes.OuterXml;
			// Если есть ноды, добавляем их
			if (lstNodes.Count > 0)
			{
				foreach (XmlNode nod in lstNodes)
				{
					// Each node is deep-cloned so it can live under the detached Table element.
					nodRes.AppendChild(nod.Clone());
				}
				respString = nodRes.OuterXml;
			}

			return respString;
		}

		/// <summary>
		/// Pairs a column name sent to the server with the sort type the server should apply to it.
		/// </summary>
		protected class SortData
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
