/*
 * Loads one accounting group's settings from the traffic inspector admin service and exposes them
 * as typed properties. GetAccGroupData requests the group's XML with APIGetListXML and finds the
 * AccGroup element whose GUID matches. It copies each attribute that is present into a field, then
 * turns the member groups, member users and tariff entries into one-table DataSets.
 * GetAccGroupAttr and GetAccGroupAttrs run the same request and lookup but return raw attribute
 * strings. Each call makes its own service request, and no method keeps the fetched document for a
 * later call.
 */
using System;
using System.Data;
using System.Xml;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;
using TrafInsp;

/// <summary>
/// Класс для получения данных об учетных группах
/// </summary>
public class AccGroupData
{
/// <summary>
/// GetAccGroupData fills only the fields whose XML attribute is present, so every other field keeps
/// the value the constructor gives it.
/// </summary>
private string acgGUID;
private string acgDisplayName;
private string acgNote;
private string acgTariff;
private string acgTariffDisplayName;
private bool acgUseAddTariff;
private bool acgUnlimMode;
private bool acgBlockUserIfNoWork;
private int acgBillMode;
private int acgUserCount;
private int acgBlockReason;
private int acgBillState;
/// <summary>
/// If the attribute is absent, the value stays default(DateTime), which is DateTime.MinValue.
/// </summary>
private DateTime acgStartSession;
private DateTime acgStartActiveSess;
private double acgCash;
private double acgMoneyTraffic;
private double acgBillTime;
private double acgMoneyTime;
private double acgBalance;
private string acgCurrency;
/// <summary>
/// Each of these three DataSets holds a single table and is built only when the XML has at least
/// one matching child element. Otherwise it stays null, so a caller must test for null rather than
/// for an empty table.
/// </summary>
private DataSet acgGroups;
private DataSet acgUsers;
private DataSet acgTariffs;

	#region Properties 
	public string AcgGUID
	{
		get { return acgGUID; }
		set { acgGUID = value; }
	}
	
	public string AcgDisplayName
	{
		get { return acgDisplayName; }
		set { acgDisplayName = value; }
	}

	public string AcgNote
	{
		get { return acgNote; }
		set { acgNote = value; }
	}

	public string AcgTariff
	{
		get { return acgTariff; }
		set { acgTariff = value; }
	}

	public string AcgTariffDisplayName
	{
		get { return acgTariffDisplayName; }
		set { acgTariffDisplayName = value; }
	}

	public bool AcgUseAddTariff
	{
		get { return acgUseAddTariff; }
		set { acgUseAddTariff = value; }
	}

	public bool AcgUnlimMode
	{
		get { return acgUnlimMode; }
		set { acgUnlimMode = value; }
	}

	public bool AcgBlockUserIfNoWork
	{
		get { return acgBlockUserIfNoWork; }
		set { acgBlockUserIfNoWork = value; }
	}

	public int AcgBillMode
	{
		get { return acgBillMode; }
		set { acgBillMode = value; }
	}

	public int AcgUserCount
	{
		get { return acgUserCount; }
		set { acgUserCount = value; }
	}

	public int AcgBlockReason
	{
		get { return acgBlockReason; }
		set { acgBlockReason = value; }
	}

	public int AcgBillState
	{
		get { return acgBillState; }
		set { acgBillState = value; }
	}

	public DateTime AcgStartSession
	{
		get { return acgStartSession; }
		set { acgStartSession = value; }
	}

	public DateTime AcgStartActiveSess
	{
		get { return acgStartActiveSess; }
		set { acgStartActiveSess = value; }
	}

	public double AcgCash
	{
		get { return acgCash; }
		set { acgCash = value; }
	}

	public double AcgMoneyTraffic
	{
		get { return acgMoneyTraffic; }
		set { acgMoneyTraffic = value; }
	}

	public double AcgBillTime
	{
		get { return acgBillTime; }
		set { acgBillTime = value; }
	}

	public double AcgMoneyTime
	{
		get { return acgMoneyTime; }
		set { acgMoneyTime = value; }
	}

	public double AcgBalance
	{
		get { return acgBalance; }
		set { acgBalance = value; }
	}

	public string AcgCurrency
	{
		get { return acgCurrency; }
		set { acgCurrency = value; }
	}

	public DataSet AcgGroups
	{
		get { return acgGroups; }
		set { acgGroups = value; }
	}

	public DataSet AcgUsers
	{
		get { return acgUsers; }
		set { acgUsers = value; }
	}

	public DataSet AcgTariffs
	{
		get { return acgTariffs; }
		set { acgTariffs = value; }
	}
	#endregion // Properties 

	/// <summary>
	/// Конструктор
	/// </summary>
	public AccGroupData()
	{
		// The explicit values match the CLR defaults. A caller can read null, zero, false or
		// MinValue as "attribute not supplied".
		acgGUID = null;
		acgDisplayName = null;
		acgNote = null;
		acgTariff = null;
		acgTariffDisplayName = null;
		acgUseAddTariff = false;
		acgUnlimMode = false;
		acgBlockUserIfNoWork = false;
		acgBillMode = 0;
		acgUserCount = 0;
		acgBlockReason = 0;
		acgBillState = 0;
		acgStartSession = new System.DateTime();
		acgStartActiveSess = new System.DateTime();
		acgCash = 0;
		acgMoneyTraffic = 0;
		acgBillTime = 0;
		acgMoneyTime = 0;
		acgBalance = 0;
		acgCurrency = null;
		acgGroups = null;
		acgUsers = null;
		acgTariffs = null;
	}

	/// <summary>
	/// Чтение полей класса из XML документа
	/// </summary>
	/// <param name="AccGroupID">GUID учетной группы</param>
	/// <returns>Класс AccGroupData</returns>
	public static AccGroupData GetAccGroupData(string AccGroupID)
	{
		//Получаем структуру класса
		AccGroupData agd = new AccGroupData();

		//Проверяем учетную группу на null
		if ((AccGroupID != null) && (AccGroupID != ""))
		{
			// The GUID is stored before the service call. If no matching element is found, the
			// result still carries the requested ID with every other field at its default. A null
			// or empty ID returns a blank object without contacting the service.
			agd.AcgGUID = AccGroupID;

			//Подсоединяемся
			ITrafInspAdmin insp = TIIdentity.Current.TIService();

			//Получаем документ с атрибутами вида объекта
			string att = (string)insp.APIGetListXML(APIListType.APILIST_ACCGROUPS, AccGroupID, null, ConfigAttrLevelType.AttrsNode);

			//Создаем подходящий XML документ
			XmlDocument xmlAttrsDoc = new XmlDocument();

			//Загружаем атрибуты вида объекта
			xmlAttrsDoc.LoadXml(att);

			//Получаем выбранную строку документа с нужным именем группы
			string xpathName = "AccGroup[@GUID = '" + AccGroupID + "']";

			// The XPath is relative to the document element, so only a direct child AccGroup whose
			// GUID attribute equals the requested ID matches. The ID is spliced in between single
			// quotes.
			XmlNode nodeNameGroup = xmlAttrsDoc.DocumentElement.SelectSingleNode(xpathName);

			//Если строка найдена, записываем её в класс
			if (nodeNameGroup != null)
			{
				if (nodeNameGroup.Attributes.GetNamedItem("DisplayName") != null)
				{ agd.AcgDisplayName = nodeNameGroup.Attributes.GetNamedItem("DisplayName").Value; }

				if (nodeNameGroup.Attributes.GetNamedItem("Note") != null)
				{ agd.AcgNote = nodeNameGroup.Attributes.GetNamedItem("Note").Value; }

				if (nodeNameGroup.Attributes.GetNamedItem("Tariff") != null)
				{ agd.AcgTariff = nodeNameGroup.Attributes.GetNamedItem("Tariff").Value; }

				if (nodeNameGroup.Attributes.GetNamedItem("TariffDisplayName") != null)
				{ agd.AcgTariffDisplayName = nodeNameGroup.Attributes.GetNamedItem("TariffDisplayName").Value; }

				if (nodeNameGroup.Attributes.GetNamedItem("UseAddTariff") != null)
				{
					// Hyphens are removed before XmlConvert.ToBoolean, which accepts only true,
					// false, 1 or 0. For example "-1" becomes "1" and gives true. Any other text
					// throws, and the whole call fails.
					agd.AcgUseAddTariff = XmlConvert.ToBoolean(
						nodeNameGroup.Attributes.GetNamedItem("UseAddTariff").Value.Replace("-", ""));
				}

				if (nodeNameGroup.Attributes.GetNamedItem("UnlimMode") != null)
				{ 
					agd.AcgUnlimMode = XmlConvert.ToBoolean(
						nodeNameGroup.Attributes.GetNamedItem("UnlimMode").Value.Replace("-", "")); 
				}

				if (nodeNameGroup.Attributes.GetNamedItem("BlockUserIfNoWork") != null)
				{ 
					agd.AcgBlockUserIfNoWork = XmlConvert.ToBoolean(
						nodeNameGroup.Attributes.GetNamedItem("BlockUserIfNoWork").Value.Replace("-", "")); 
				}

				// int.Parse throws on non-numeric text, and no partly filled object is returned in
				// that case.
				if (nodeNameGroup.Attributes.GetNamedItem("BillMode") != null)
				{ agd.AcgBillMode = int.Parse(nodeNameGroup.Attributes.GetNamedItem("BillMode").Value); }

				if (nodeNameGroup.Attributes.GetNamedItem("UserCount") != null)
				{ agd.AcgUserCount = int.Parse(nodeNameGroup.Attributes.GetNamedItem("UserCount").Value); }

				if (nodeNameGroup.Attributes.GetNamedItem("BlockReason") != null)
				{ agd.AcgBlockReason = int.Parse(nodeNameGroup.Attributes.GetNamedItem("BlockReason").Value); }

				if (nodeNameGroup.Attributes.GetNamedItem("BillState") != null)
				{ agd.AcgBillState = int.Parse(nodeNameGroup.Attributes.GetNamedItem("BillState").Value); }

				// DateTime.Parse reads the text using the current thread culture.
				if (nodeNameGroup.Attributes.GetNamedItem("StartSession") != null)
				{ agd.AcgStartSession = DateTime.Parse(nodeNameGroup.Attributes.GetNamedItem("StartSession").Value); }

				if (nodeNameGroup.Attributes.GetNamedItem("StartActiveSess") != null)
				{ agd.AcgStartActiveSess = DateTime.Parse(nodeNameGroup.Attributes.GetNamedItem("StartActiveSess").Value); }
				
				// double.Parse also uses the current culture, so the decimal separator it expects,
				// "." or ",", depends on the server's culture settings.
				if (nodeNameGroup.Attributes.GetNamedItem("Cash") != null)
				{ agd.AcgCash = double.Parse(nodeNameGroup.Attributes.GetNamedItem("Cash").Value); }

				if (nodeNameGroup.Attributes.GetNamedItem("MoneyTraffic") != null)
				{ agd.AcgMoneyTraffic = double.Parse(nodeNameGroup.Attributes.GetNamedItem("MoneyTraffic").Value); }

				if (nodeNameGroup.Attributes.GetNamedItem("BillTime") != null)
				{ agd.AcgBillTime = double.Parse(nodeNameGroup.Attributes.GetNamedItem("BillTime").Value); }

				// This line writes the field directly instead of going through the property.
				// Because the setter is trivial, the effect is the same.
				if (nodeNameGroup.Attributes.GetNamedItem("MoneyTime") != null)
				{ agd.acgMoneyTime = double.Parse(nodeNameGroup.Attributes.GetNamedItem("MoneyTime").Value); }

				if (nodeNameGroup.Attributes.GetNamedItem("Balance") != null)
				{ agd.AcgBalance = double.Parse(nodeNameGroup.Attributes.GetNamedItem("Balance").Value); }

				if (nodeNameGroup.Attributes.GetNamedItem("Currency") != null)
				{ agd.AcgCurrency = nodeNameGroup.Attributes.GetNamedItem("Currency").Value; }

				// Columns are Group and GroupDisplayName. A member element without a GUID or
				// DisplayName attribute still adds a row, with DBNull in that column.
				XmlNodeList xmlNL = nodeNameGroup.SelectNodes("Groups/AccGroupMember");
				if (xmlNL.Count > 0)
				{
					DataTable dt = new DataTable();
					DataColumn dc = new DataColumn();

					dc.DataType = System.Type.GetType("System.String");
					dc.ColumnName = "Group";
					dt.Columns.Add(dc);

					dc = new DataColumn();
					dc.DataType = System.Type.GetType("System.String");
					dc.ColumnName = "GroupDisplayName";
					dt.Columns.Add(dc);

					DataSet ds = new DataSet();
					ds.Tables.Add(dt);

					foreach (XmlNode nd in xmlNL)
					{
						DataRow dr = dt.NewRow();

						if (nd.Attributes.GetNamedItem("GUID") != null)
						{ dr["Group"] = nd.Attributes.GetNamedItem("GUID").Value; }

						if (nd.Attributes.GetNamedItem("DisplayName") != null)
						{ dr["GroupDisplayName"] = nd.Attributes.GetNamedItem("DisplayName").Value; }

						dt.Rows.Add(dr);
					}

					agd.AcgGroups = ds;
				}

				// Users are built the same way as groups, with User and UserDisplayName columns.
				xmlNL = nodeNameGroup.SelectNodes("Users/AccGroupMember");

				if(xmlNL.Count > 0)
				{
					DataTable dt = new DataTable();
					DataColumn dc = new DataColumn();

					dc.DataType = System.Type.GetType("System.String");
					dc.ColumnName = "User";
					dt.Columns.Add(dc);

					dc = new DataColumn();
					dc.DataType = System.Type.GetType("System.String");
					dc.ColumnName = "UserDisplayName";
					dt.Columns.Add(dc);

					DataSet ds = new DataSet();
					ds.Tables.Add(dt);

					foreach (XmlNode nd in xmlNL)
					{
						DataRow dr = dt.NewRow();

						if (nd.Attributes.GetNamedItem("GUID") != null)
						{ dr["User"] = nd.Attributes.GetNamedItem("GUID").Value; }

						if (nd.Attributes.GetNamedItem("DisplayName") != null)
						{ dr["UserDisplayName"] = nd.Attributes.GetNamedItem("DisplayName").Value; }

						dt.Rows.Add(dr);
					}

					agd.AcgUsers = ds;
				}

				// The table gets one row per StatTariff child. The display name is not read from
				// the XML. TariffDescData.GetTariffAttr fetches it, so a group with N tariff
				// entries causes N extra lookups.
				xmlNL = nodeNameGroup.SelectNodes("StatTariff");

				if (xmlNL.Count > 0)
				{
					DataTable dt = new DataTable();
					DataColumn dc = new DataColumn();

					dc.DataType = System.Type.GetType("System.String");
					dc.ColumnName = "Tariff";
					dt.Columns.Add(dc);

					dc = new DataColumn();
					dc.DataType = System.Type.GetType("System.String");
					dc.ColumnName = "TariffDisplayName";
					dt.Columns.Add(dc);

					dc = new DataColumn();
					dc.DataType = System.Type.GetType("System.Double");
					dc.ColumnName = "MoneyTraffic";
					dt.Columns.Add(dc);

					dc = new DataColumn();
					dc.DataType = System.Type.GetType("System.Int32");
					dc.ColumnName = "BlockReason";
					dt.Columns.Add(dc);

					DataSet ds = new DataSet();
					ds.Tables.Add(dt);

					foreach (XmlNode nd in xmlNL)
					{
						DataRow dr = dt.NewRow();

						if (nd.Attributes.GetNamedItem("GUID") != null)
						{
							//Название тарифа запрашиваем только при наличии его GUID
							string tariff_guid = nd.Attributes.GetNamedItem("GUID").Value;

							dr["Tariff"] = tariff_guid;
							dr["TariffDisplayName"] = TariffDescData.GetTariffAttr(tariff_guid, "DisplayName");
						}

						if (nd.Attributes.GetNamedItem("MoneyTraffic") != null)
						{ dr["MoneyTraffic"] = nd.Attributes.GetNamedItem("MoneyTraffic").Value; }

						// A missing BlockReason is stored as 0. A missing GUID or MoneyTraffic
						// leaves DBNull in those columns instead.
						if (nd.Attributes.GetNamedItem("BlockReason") != null)
						{dr["BlockReason"] = int.Parse(nd.Attributes.GetNamedItem("BlockReason").Value); }
						else 
						{ dr["BlockReason"] = 0; }

						dt.Rows.Add(dr);
					}

					agd.AcgTariffs = ds;
				}
			}
		}

		return agd;
    }

	/// <summary>
	/// Получения одного атрибута учетной группы
	/// </summary>
	/// <param name="AccGroupID">GUID учетной группы</param>
	/// <param name="AttrID">ID атрибута</param>
	/// <returns>Один атрибут класса AccGroupData</returns>
    public static string GetAccGroupAttr(string AccGroupID, string AttrID)
    {
		//Проверяем учетную группу и атрибут на null
		string rv = "";

		// The method returns an empty string when either argument is null or empty, when the group
		// is not found, or when the attribute is missing. A caller cannot tell these cases apart
		// from an attribute whose value is empty.
		if ((AccGroupID != null) && (AccGroupID != "") &&
			(AttrID != null) && (AttrID != ""))
		{
			//Подсоединяемся
			ITrafInspAdmin insp = TIIdentity.Current.TIService();

			//Получаем документ с атрибутами вида объекта
			string att = (string)insp.APIGetListXML(APIListType.APILIST_ACCGROUPS, AccGroupID, null, ConfigAttrLevelType.AttrsNode);

			//Создаем подходящий XML документ
			XmlDocument xmlAttrsDoc = new XmlDocument();

			//Загружаем атрибуты вида объекта
			xmlAttrsDoc.LoadXml(att);

			//Получаем выбранную строку документа с нужным именем группы
			string xpathName = "AccGroup[@GUID = '" + AccGroupID + "']";

			XmlNode nodeNameGroup = xmlAttrsDoc.DocumentElement.SelectSingleNode(xpathName);

			//Если строка найдена, читаем из неё атрибут
			if (nodeNameGroup != null)
			{
				if (nodeNameGroup.Attributes.GetNamedItem(AttrID) != null)
				{
					rv = nodeNameGroup.Attributes.GetNamedItem(AttrID).Value;
				}
			}
		}

		return rv;
    }

	/// <summary>
	/// Получения нескольких атрибутов учетной группы
	/// </summary>
	/// <param name="AccGroupID">GUID учетной группы</param>
	/// <param name="AttrID">Массив ID атрибутов</param>
	/// <returns>Массив атрибутов класса AccGroupData</returns>
	public static string[] GetAccGroupAttrs(string AccGroupID, string[] AttrID)
	{
		//Проверяем учетную группу на null
		if ((AccGroupID != null) && (AccGroupID != ""))
		{
			// The result array runs parallel to AttrID: rv[i] holds the value of AttrID[i]. An
			// empty AttrID returns null, just as an empty group ID does. For example, asking for
			// ["DisplayName", "X"] where X is absent gives [name, null].
			if (AttrID.Length > 0)
			{
				string[] rv = new string[AttrID.Length];

				//Подсоединяемся
				ITrafInspAdmin insp = TIIdentity.Current.TIService();

				//Получаем документ с атрибутами вида объекта
				string att = (string)insp.APIGetListXML(APIListType.APILIST_ACCGROUPS, AccGroupID, null, ConfigAttrLevelType.AttrsNode);

				//Создаем подходящий XML документ
				XmlDocument xmlAttrsDoc = new XmlDocument();

				//Загружаем атрибуты вида объекта
				xmlAttrsDoc.LoadXml(att);

				//Получаем выбранную строку документа с нужным именем группы
				string xpathName = "AccGroup[@GUID = '" + AccGroupID + "']";

				XmlNode nodeNameGroup = xmlAttrsDoc.DocumentElement.SelectSingleNode(xpathName);

				//Если строка найдена, читаем из неё атрибуты
				if (nodeNameGroup != null)
				{
					for (int i = 0; i < AttrID.Length; i++)
					{
						// A blank or missing attribute name leaves its slot null instead of "",
						// which differs from GetAccGroupAttr.
						if ((AttrID[i] != null) && (AttrID[i] != "") && (nodeNameGroup.Attributes.GetNamedItem(AttrID[i]) != null))
						{
							rv[i] = nodeNameGroup.Attributes.GetNamedItem(AttrID[i]).Value;
						}
					}
				}

				// If the group element was not found, the array is still returned with every slot
				// null.
				return rv;
			}

			return null;
		}

		return null;
	}
}
