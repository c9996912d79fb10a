/*
 * Builds and runs paged SQL queries over SMTP mail logs and returns a data set with the total
 * record count. GetData stores the filter and sort parameters in fields and then calls the base
 * paged GetData. GetSQL reads those stored fields, so GetData has to set them before a query is
 * built. BuildSelectClause groups SMTPTraceLog rows per message within the date range and optional
 * client IP, and links each message to one row of the filter, send and antivirus logs. It then
 * appends the conditions from BuildWhereClause and the ordering from BuildOrderByClause.
 */
using System;
using System.Data;
using System.Web;
using GalleTia.Portal.Common;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.DAL.Converters;

namespace GalleTia.Portal.DAL.DataProviders
{
  public class SMTP : PagedDataProvider
  {
    /// <summary>
    /// Supplies the server ID condition and the date-to-SQL-literal conversion used by
    /// BuildSelectClause. Init sets it from the inherited converter.
    /// </summary>
    SqlSyntaxConverter _converter;
    SMTPFilterParams filterParams;
    SortParams sortParams;
    /// <summary>
    /// Total record count from the last GetData call, which ItemsCount returns.
    /// </summary>
    int _itemsCount;
    ReportMessages _messages;

    public int ItemsCount()
    {
      return _itemsCount;
    }

    public ReportMessages Messages
    {
      get { return _messages; }
      set { _messages = value; }
    }

    /// <summary>
    /// Text of the last query built by GetSQL.
    /// </summary>
    string _query = String.Empty;

    /// <param name="startDate">Начало временного отрезка</param>
    /// <param name="endDate">Конец временного отрезка</param>
    public SMTP(AdditionalParams addParams, DateTime startDate, DateTime endDate)
      : base(PageCounterMode.Numeric, startDate, endDate, TrafInsp.APIDBType.SMTPUsers)
    {
      Init();
    }

    /// <summary>
    /// Copies the inherited converter into _converter, so the constructor must run this before any
    /// query is built.
    /// </summary>
    void Init()
    {
      _converter = converter;
    }

    /// <summary>
    /// Rebuilds the query from the filterParams and sortParams fields that GetData set. The sort
    /// expression and paging arguments passed in are not used here. The secondary flag is true when
    /// the caller is a provider other than this instance.
    /// </summary>
    protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, BaseDataProvider sender)
    {
      _query = BuildSelectClause(filterParams, sortParams, sender != this);
      return _query;
    }

    #region интерфейс IDataProvider

    public OutputParams GetData(SMTPParams smtpParams)
    {
      filterParams = smtpParams.FilterParams;
      sortParams = smtpParams.SortParams;
      AdditionalParams addParams = smtpParams.AdditionalParams;
      int startRowIndex = addParams.StartRowIndex;
      int maximumRows = addParams.MaximumRows;

      // Runs the paged query. Afterwards the inherited recordsCount holds the total, and the check
      // below treats both 0 and -1 as no data, returning only the messages.
      DataSet ds = base.GetData(sortParams.SortExpression, startRowIndex, maximumRows);

      _itemsCount = recordsCount;

      OutputParams op = new OutputParams();
      if (recordsCount != 0 && recordsCount != -1)
      {
        op.IsDataAvailable = true;
        op.Dataset = ds;
        op.ItemsCount = recordsCount;
        op.Messages = messages;
      }
      else
      {
        op.IsDataAvailable = false;
        op.Messages = messages;
      }
      return op;
    }
    #endregion

    /// <summary>
    /// Column list for the outermost SELECT. Sender, recipient, subject and size each appear twice:
    /// from SMTPSendLog as the Send* aliases and from SMTPFltLog as the Flt* aliases. Either set is
    /// null when the message has no row in that log.
    /// </summary>
    string BuildFieldsClause(bool secondaryQuery)
    {
      string strSQL = " messtable1.messid, messtable1.ClientIP as \"clientip\", messtable1.Time as \"time\", messtable1.MessSend as \"messsend\", messtable1.MessFlt as \"messflt\", messtable1.AVState as \"avstate\", SMTPSendLog.MailFrom as \"SendFrom\", SMTPSendLog.RcptTo as \"SendTo\", SMTPSendLog.Subject as \"SendSubj\", SMTPSendLog.Size as \"SendSize\",  SMTPFltLog.MailFrom as \"FltFrom\", SMTPFltLog.RcptTo as \"FltTo\", SMTPFltLog.Subject as \"FltSubj\", SMTPFltLog.MessSize as \"FltSize\" ";

      if (secondaryQuery) // Вторичный (темповый) запрос
      {
        return strSQLSecondary;
      }
      return strSQL;
    }

    string BuildSelectClause(SMTPFilterParams filterParams, SortParams sortParams, bool secondaryQuery)
    {
      SMTPFilterParams smftp = filterParams;
      DateTime dateStart = smftp.DateStart;
      DateTime dateEnd = smftp.DateEnd;

      string strIPAdd;

      // If IPAddressToInt32 throws on a malformed IP, the IP condition is dropped and the query
      // runs unfiltered by address. A valid IP is compared as its int value.
      if (!String.IsNullOrEmpty(filterParams.IP))
      {
        try
        {
          strIPAdd = " AND ClientIP='" + (int)DataConverter.IPAddressToInt32(filterParams.IP) + "'";
        }
        catch (Exception)
        {
          strIPAdd = String.Empty;
        }
      }
      else
      {
        strIPAdd = String.Empty;
      }
      
      // The innermost query gives one row per MessID and ClientIP with the earliest trace time in
      // range; the start is inclusive and the end exclusive. The middle query takes the minimum
      // ROWID per message from SMTPFltLog, SMTPSendLog and AVLog, so each message keeps at most
      // one row from each log, and a null means none. The outer joins fetch those single rows by
      // ROWID, which is why the WHERE and ORDER BY clauses can refer to MessFlt, MessSend and
      // AVState.
      string query = "SELECT "
        + BuildFieldsClause(secondaryQuery)
        + " FROM ( SELECT  messtable.MessID as messid, messtable.time as \"Time\", messtable.clientip as ClientIP, min(SMTPFltLog.ROWID) as MessFlt, min(SMTPSendLog.ROWID) as MessSend, min(AVLog.ROWID) as AVState  FROM ( select min(Time) as time, MessID, ClientIP FROM SMTPTraceLog WHERE "
        + _converter.WhereServerID()
        + " AND (Time >= '" + _converter.DateTimeToSqlString(dateStart) + "') AND (Time < '" + _converter.DateTimeToSqlString(dateEnd) + "') "
        + strIPAdd 
        // Using AVLog.SrcID (msg ID) to match AV's events
        + " group by MessID, ClientIP ) as messtable"
        + " LEFT JOIN AVLog on messtable.MessID = AVLog.SrcID " +
        " LEFT JOIN SMTPFltLog on messtable.MessID = SMTPFltLog.MessID " +
        " LEFT JOIN SMTPSendLog on messtable.MessID = SMTPSendLog.MessID " +
        " LEFT JOIN SMTPTraceLog on messtable.MessID = SMTPTraceLog.MessID " +
        " group by messtable.time, messtable.MessID, messtable.ClientIP ) as messtable1"
        + " LEFT JOIN SMTPFltLog on messtable1.MessFlt = SMTPFltLog.ROWID LEFT JOIN SMTPSendLog on messtable1.MessSend = SMTPSendLog.ROWID"
        + BuildWhereClause(filterParams)
        + BuildOrderByClause(filterParams, sortParams);

      return query;
    }

    /// <summary>
    /// Reduces any sort direction to exactly DESC, ASC or an empty string, trimmed and
    /// case-insensitive. For example, " desc " gives DESC, while "down" or a null value gives
    /// empty, which leaves the database default order.
    /// </summary>
    static string NormalizeSortDirection(object sortDirection)
    {
      string value = Convert.ToString(sortDirection);
      if (value == null)
        return String.Empty;
      value = value.Trim();
      if (String.Equals(value, "DESC", StringComparison.OrdinalIgnoreCase))
        return "DESC";
      if (String.Equals(value, "ASC", StringComparison.OrdinalIgnoreCase))
        return "ASC";
      return String.Empty;
    }

    /// <summary>
    /// Accepts only non-empty strings made of letters, digits, underscores and dots. For example,
    /// "SMTPSendLog.Size" passes, while "Size desc" fails because of the space.
    /// </summary>
    static bool IsColumnName(string value)
    {
      if (String.IsNullOrEmpty(value))
        return false;
      foreach (char c in value)
      {
        if (!(Char.IsLetterOrDigit(c) || c == '_' || c == '.'))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Maps the UI sort keys Time, ClientIP, Sender, Recipient, Subject and Size to SQL
    /// expressions, adding the normalized direction. An empty key sorts by time.
    /// </summary>
    string BuildOrderByClause(SMTPFilterParams filterParams, SortParams sortParams)
    {
      string orderBy = " order by ";
      string direction = NormalizeSortDirection(sortParams.SortDirection);

      #region Если не задана сортировка
      if (String.IsNullOrEmpty(sortParams.SortExpression))
      {  orderBy += " MessTable1.Time " + direction;  }
      #endregion
      else
      {
        SMTPMessageType mType = filterParams.SMTPMessageType;
        // For filtered messages, sorting uses only the Flt* aliases. The checks are separate ifs,
        // but the keys are distinct, so at most one appends.
        if (mType == SMTPMessageType.Filtered) // Отфильтрованные сообщения
        {
          #region Time
          if (sortParams.SortExpression == "Time")
          {
            orderBy += " MessTable1.Time " + direction;
          }
          #endregion
          #region Client IP
          if (sortParams.SortExpression == "ClientIP")
          {
            orderBy += " ClientIP " + direction;
          }
          #endregion
          #region Sender
          if (sortParams.SortExpression == "Sender")
          {
            orderBy += " FltFrom " + direction;
          }
          #endregion
          #region Recipient
          if (sortParams.SortExpression == "Recipient")
          {
            orderBy += " FltTo " + direction;
          }
          #endregion
          #region Subject
          if (sortParams.SortExpression == "Subject")
          {
            orderBy += " FltSubj " + direction;
          }
          #endregion
          #region Message size
          if (sortParams.SortExpression == "Size")
          {
            orderBy += " FltSize " + direction;
          }
          #endregion
          // No key matched, so orderBy is still exactly " order by " and the sort falls back to
          // time.
          if (orderBy == " order by ")
          {
            orderBy += " MessTable1.Time " + direction;
          }
        }
        else  // Все или отправленные сообщения
        {
          #region Time
          if (sortParams.SortExpression == "Time")
          {
            orderBy += " MessTable1.Time " + direction;
          }
          #endregion
          #region Client IP
          else if (sortParams.SortExpression == "ClientIP")
          {
            orderBy += " ClientIP " + direction;
          }
          #endregion
          #region Sender
          else if (sortParams.SortExpression == "Sender")
          {
            // Coalesce prefers the send log value and falls back to the filter log value, so a
            // message found only in SMTPFltLog still sorts by its own sender.
            orderBy += " coalesce(SMTPSendLog.MailFrom, SMTPFltLog.MailFrom) " + direction;
          }
          #endregion
          #region Recipient
          else if (sortParams.SortExpression == "Recipient")
          {
            orderBy += " coalesce(SMTPSendLog.RcptTo, SMTPFltLog.RcptTo) " + direction;
          }
          #endregion
          #region Subject
          else if (sortParams.SortExpression == "Subject")
          {
            orderBy += " coalesce(SMTPSendLog.Subject, SMTPFltLog.Subject) " + direction;
          }
          #endregion
          #region Message size
          else if (sortParams.SortExpression == "Size")
          {
            orderBy += " coalesce(SMTPSendLog.Size, SMTPFltLog.MessSize) " + direction;
          }
          #endregion
          else if (IsColumnName(sortParams.SortExpression))
          {
            orderBy += sortParams.SortExpression;
          }
          else
          {
            orderBy += " MessTable1.Time " + direction;
          }
        }
      }

      return orderBy;
    }

    /// <summary>
    /// Doubles single quotes so the value fits inside a quoted SQL literal; for example, O'Neil
    /// becomes O''Neil. The LIKE wildcards % and _ in the value pass through unchanged.
    /// </summary>
    static string EscapeSqlLiteral(string value)
    {
      return value.Replace("'", "''");
    }

    string BuildWhereClause(SMTPFilterParams filterParams)
    {
      #region 1) Тип сообщения

      SMTPMessageType mType = filterParams.SMTPMessageType;
      // (0=0) is always true, so every later condition can start with AND whichever filters apply.
      // All and unknown message types keep only this condition.
      string strMessageTypeClause = " where (0=0) ";
      switch (mType)
      {
        case SMTPMessageType.All:
          strMessageTypeClause = " where (0=0) ";
          break;
        case SMTPMessageType.Filtered:
          strMessageTypeClause += " AND MessFlt is not null ";
          break;
        case SMTPMessageType.Sended:
          strMessageTypeClause += " AND MessSend is not null ";
          break;
        case SMTPMessageType.BlockedVirus:
          strMessageTypeClause += " AND AVState is not null ";
          break;
        default:
          strMessageTypeClause = " where (0=0) ";
          break;
      }
      #endregion
      #region 2) WHERE Sender LIKE...
      // Each text filter matches a substring in either log. For example, Sender "bob" keeps
      // messages whose send or filter log MailFrom contains bob.
      if (!string.IsNullOrEmpty(filterParams.Sender))
      {
        string sender = EscapeSqlLiteral(filterParams.Sender);
        strMessageTypeClause += " and ((SMTPSendLog.MailFrom like '%" + sender + "%')"
        + " or (SMTPFltLog.MailFrom like '%" + sender + "%'))";
      }
      #endregion
      #region 3) WHERE Receiver LIKE...
      if (!string.IsNullOrEmpty(filterParams.Receiver))
      {
        string receiver = EscapeSqlLiteral(filterParams.Receiver);
        strMessageTypeClause += " and ((SMTPSendLog.RcptTo like '%" + receiver + "%')"
        + " or (SMTPFltLog.RcptTo like '%" + receiver + "%'))";
      }
      #endregion
      #region 4) WHERE Subject LIKE...
      if (!string.IsNullOrEmpty(filterParams.Subject))
      {
        string subject = EscapeSqlLiteral(filterParams.Subject);
        strMessageTypeClause += " and ((SMTPSendLog.Subject like '%" + subject + "%')"
        + " or (SMTPFltLog.Subject like '%" + subject + "%'))";
      }
      #endregion
      #region 5) WHERE Message size between...

      long byteSizeFrom, byteSizeTo;
      // The size filter applies only when both bounds are present and parse as long. BETWEEN is
      // inclusive, so 100 and 200 keep sizes 100 through 200, and a From larger than To matches no
      // row.
      if (!string.IsNullOrEmpty(filterParams.ByteSizeFrom) && !string.IsNullOrEmpty(filterParams.ByteSizeTo)
        && long.TryParse(filterParams.ByteSizeFrom, out byteSizeFrom) && long.TryParse(filterParams.ByteSizeTo, out byteSizeTo))
      {
        strMessageTypeClause += " and ((SMTPSendLog.Size between " + byteSizeFrom + " and " + byteSizeTo
        + ") or (SMTPFltLog.MessSize between " + byteSizeFrom + " and " + byteSizeTo + "))";
      }

      #endregion

      if (!String.IsNullOrEmpty(strMessageTypeClause))
        return strMessageTypeClause;
      else
        return String.Empty;
    }
  }
}
