/*
 * Builds the SQL behind paged GridViews of mail messages. BasicLetterDataObject takes a
 * FROM-subquery template and, in its constructor, fills its slots with dialect-specific "top 1" or
 * "Limit 1" text and the time filter. It also formats the field list returned by BuildFields.
 * GetSQL wraps these in an outer select over ResTable, adding the index hint, WHERE, GROUP BY and
 * ORDER BY, or it builds a count query when another object asks. LettersListDataObject supplies a
 * subquery with one row per traced message, fields that pick sender, recipient, subject and size
 * from the filter log or the send log, and a WHERE clause built from user filters.
 */
using System;
using System.Web.UI.WebControls;
using TIPortal;
using TIDataObjects;
using TrafInsp;
using Resources;

namespace TIDataObjects
{
	#region BasicLetterDataObject
	/// <summary>
	/// Subclasses change the query only through the virtual Build* methods and SelectDataConverter,
	/// which the constructors call.
	/// </summary>
	public class BasicLetterDataObject:TIPagedDataObject
	{
		public enum ReportType
		{
			AdminNormal,
			AdminDetail,
			User
		}
		//-----
		private string tableName,fields;
		protected string index;
		private string d1,d2;
		private TrafInsp.APIDBType dbtype;
		//-----
		protected BasePages.BasePage page;															//*** Page, в котором используется GridView
		protected GridView gridView;																			//*** GridView, которую нужно заполнять
		protected string repTitleTemplate;																//*** шаблон заголовка отчета
		
		//-----
		public BasicLetterDataObject(PageCounterMode pageCounterMode,string tableName,
			string fields,
			string d1,string d2, TrafInsp.APIDBType LogDBType):base(pageCounterMode)
		{
			this.d1=d1;
			this.d2=d2;
			converter=SelectDataConverter();
			// An external database reported by the converter overrides the log database type
			// passed in.
			dbtype=converter.f_extdb?TrafInsp.APIDBType.DB_EXTERNAL:LogDBType;
			// Exactly one of top and limit is non-empty. For MSSQL a correlated subquery reads
			// "Select top 1 RowId from ...". For other databases it reads "Select  RowId from ...
			// Limit 1".
			string top=converter.f_extdb && (converter.f_DBExtType==TrafInsp.APIDBExtType.DB_MSSQL)?"top 1":"";
			string limit=converter.f_extdb && (converter.f_DBExtType==TrafInsp.APIDBExtType.DB_MSSQL)?"":"Limit 1";
			// This explicit base call uses the inherited time filter, not a subclass override. It
			// becomes "Where <time clause>", or stays empty when that filter is empty.
			string _logWhere=base.BuildLogWhere(d1,d2);
			if(_logWhere!="") _logWhere=String.Format("Where {0}",_logWhere);
			// The tableName argument is a format string: {0} receives top, {1} receives limit and
			// {2} receives the WHERE clause.
			this.tableName=	String.Format(									/* Из какого подзапроса выбираются данные:
																				SELECT ... FROM <tableName> ... WHERE Time>= ... AND Time<= ... */ 
				tableName,top,limit,_logWhere
				);
			// BuildFields is virtual, so a subclass's field template is used here even during
			// construction. {2} receives the converter's string form of MessId.
			this.fields=String.Format(BuildFields(),
				top,limit,converter.SQLGuidToString("MessId")
				);
		}
		//-----
		public BasicLetterDataObject(string tableName,string fields,BasePages.BasePage page,GridView gridView,
			string repTitleTemplate,TrafInsp.APIDBType LogDBType)
			:this(PageCounterMode.Numeric,tableName,fields,page.FindTextValue("txbFDateStart"),page.FindTextValue("txbFDateEnd"),LogDBType)
		{
			this.page=page;
			this.gridView=gridView;
			this.repTitleTemplate=repTitleTemplate;
			if(gridView!=null) gridView.DataBound+=new EventHandler(GridView_DataBound);
		}
		//-----
		protected virtual DataConverter SelectDataConverter()
		{
			// The converter is picked from the date range, and the constructor reads its
			// external-database flags immediately.
			return DataConverter.SelectDataConverter(d1,d2);
		}
		//-----
		protected override APIDBType GetDBType()
		{
			return dbtype;
		}
		//-----
		protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, TIBasicDataObject sender)
		{
			// A call with sender equal to this builds the data query, with fields and ORDER BY.
			// Any other sender gets a count query.
			string groupBy=BuildGroupBy();
			// groupCount is true only with no GROUP BY in Quick mode. Then the count expression
			// strSQLCount goes straight into the select list instead of wrapping the query.
			bool groupCount=	string.IsNullOrEmpty(groupBy) & (pageCounterMode==PageCounterMode.Quick);
			// In Slow mode the inner select is limited to startRowIndex+maximumRows+1 rows; for
			// example, row 500 with page size 500 gives TOP 1001.
			string sql=String.Format(
				@"Select * from (select {0} {1} from {2} {3} ) as ResTable 
{4} 
{5} 
{6} ",		(pageCounterMode==PageCounterMode.Slow?converter.SelectTOP(startRowIndex+maximumRows+1):"")		/* TOP ~ */,
				this==sender || !groupCount?(fields==null?BuildFields():fields):this.strSQLCount,	/* SELECT *, a,b,c... */
				this.tableName,																		/* Из какого подзапроса выбираются данные:
																		SELECT ... FROM <tableName> ... WHERE Time>= ... AND Time<= ... */ 
				BuildLogIndex(index),																/* INDEXED BY ~ */
				BuildLogWhere(d1,d2), 																/* WHERE Time>= ... AND Time<= ... */
				groupBy,																/* GROUP BY ... */
				this==sender?BuildOrder(sortExpression):""					/* ORDER BY ID */
				);
			// A count without groupCount wraps the whole paged query, so the count respects the
			// same filters and GROUP BY.
			if(this!=sender)
				if(!groupCount) 
					sql="select count(*) as Count from ("+sql+") as CountTables";
			return sql;
		}
		//-----
		protected virtual string BuildFields()
		{
			// Assigns " * " to fields as well as returning it.
			return fields=" * ";
		}
		//-----
		protected virtual string BuildGroupBy()
		{
			return "";
		}
		//-----
		protected virtual string BuildOrder(string sortExpression)
		{
			// An empty sort falls back to the converter's default order. If that is empty too, no
			// ORDER BY is emitted.
			if(string.IsNullOrEmpty(sortExpression)) sortExpression = converter.DefaultOrder();
			if(string.IsNullOrEmpty(sortExpression)) return "";
			return "order by "+converter.GetOrderFields(sortExpression);
		}
		//-----
		protected virtual string BuildLogIndex(string strIndex)
		{
			// The hint is emitted only when an index name is set and the database type is a log
			// database type.
			return !string.IsNullOrEmpty(strIndex) && IsLogDBType(dbtype)?"indexed by "+strIndex:"";
		}
		//-----
		public virtual string GetCaption()
		{
			return PageUI.GetPeriod(repTitleTemplate,d1,d2);
		}
		//-----
		public void GridView_DataBound(
			object sender, EventArgs e
			)
		{
			// The caption is rebuilt after every bind from the current column count, the period
			// text and the external-database flag.
			this.gridView.Caption=PageUI.GetLogCaption(
				gridView.Columns.Count,
				GetCaption(),converter.f_extdb
				);
		}
		//-----
		protected override void SetError(string error)
		{
			base.SetError(error);
			// The error is HTML-encoded before it becomes the grid's empty-data text.
			if(gridView!=null) gridView.EmptyDataText=System.Web.HttpUtility.HtmlEncode(error);
		}
	}
	#endregion

	#region LettersListDataObject
	public class LettersListDataObject:BasicLetterDataObject
	{
		/// <summary>
		/// The *Strong flags select an exact LIKE pattern. When a flag is false, the value is
		/// wrapped in % wildcards.
		/// </summary>
		private string fltSender;
		private bool fltSenderStrong;
		private string fltRecipient;
		private bool fltRecipientStrong;
		private string fltSubject;
		private bool fltSubjectStrong;
		private string fltClientIP;
		private int fltSizeMin,fltSizeMax;
		private int fltType;
		public LettersListDataObject
			(
			BasePages.BasePage page,GridView gridView,string repTitleTemplate,

			string _fltSender, bool _fltSenderStrong,
			string _fltRecipient, bool _fltRecipientStrong,
			string _fltSubject, bool _fltSubjectStrong,
			string _fltClientIP, 
			int _fltSizeMin,int _fltSizeMax,int _fltType,
			TrafInsp.APIDBType LogDBType
			)
			:base(
			GetTables(),null,
			page,gridView,repTitleTemplate,LogDBType
			)
		{
			this.index=null;	//*** Нельзя использовать индексы, т.к. в запросе подставляется LIMIT x,y
			// Filter text is trimmed and lower-cased once here; a null sender, recipient or
			// subject throws.
			this.fltSender = _fltSender.Trim().ToLower();
			this.fltSenderStrong = _fltSenderStrong;
			this.fltRecipient = _fltRecipient.Trim().ToLower();
			this.fltRecipientStrong = _fltRecipientStrong;
			this.fltSubject =  _fltSubject.Trim().ToLower();
			this.fltSubjectStrong = _fltSubjectStrong;
			this.fltClientIP=_fltClientIP;
			this.fltSizeMin=_fltSizeMin;
			this.fltSizeMax=_fltSizeMax;
			this.fltType=_fltType;
		}
		private static string GetTables()
		{
			// The innermost select groups SMTPTraceLog by MessId and ClientIP, keeping the
			// earliest Time, and the time filter in {2} applies before grouping. For each message,
			// one RowId is fetched from SMTPSendLog, SMTPFltLog and AVLog, coalesced to 0 when no
			// row exists.
			string sqlTraceLog="\t(Select MessTable.Time, MessTable.MessId, MessTable.ClientIP,   "+
				" coalesce((Select {0} RowId from SMTPSendLog where SMTPSendLog.MessId=MessTable.MessID {1}), 0) as MessSend,   "+
				" coalesce((Select {0} RowId from SMTPFltLog where SMTPFltLog.MessId=MessTable.MessID {1}), 0) as MessFlt,   "+
				" coalesce((Select {0} RowId from AVLog where AVLog.SrcId=MessTable.MessID {1}), 0) as AVState From "+
				"(select Min(Time) as Time, messId, ClientIP From SMTPTraceLog  {2} Group by MessId, ClientIp) as MessTable ) as MessTable";
			return sqlTraceLog;
		}
		//-----
		protected override string BuildFields()
		{
			string sqlFilteredLog;
			#region Constructing the sql query
// StatusLetter is 1 when a filter-log row exists, otherwise 2 when a send-log row exists,
// otherwise 0. MailFrom, RcptTo, Subject and Size follow the same priority, with '' or 0 when
// neither row exists. The filter log's size column is MessSize, and the send log's is Size.
// AVState collapses to 0 or 1.
sqlFilteredLog=" Time as \"Time\", ClientIP as \"ClientIP\", {2},   "+
	" Case MessFlt when 0 then case MessSend when 0 then 0 else 2 end else 1 end as \"StatusLetter\",   "+
	" Case MessFlt when 0 then case MessSend when 0 then '' else (Select {0} MailFrom from SMTPSendLog where SMTPSendLog.MessId=MessTable.MessID {1}) end   "+
	"    else (Select {0} MailFrom from SMTPFltLog where SMTPFltLog.MessId=MessTable.MessID {1}) end as \"MailFrom\",   "+
	" Case MessFlt when 0 then case MessSend when 0 then '' else (Select {0} RcptTo from SMTPSendLog where SMTPSendLog.MessId=MessTable.MessID {1}) end   "+
	"    else (Select {0} RcptTo from SMTPFltLog where SMTPFltLog.MessId=MessTable.MessID {1}) end as \"RcptTo\",   "+
	" Case MessFlt when 0 then case MessSend when 0 then '' else (Select {0} Subject from SMTPSendLog where SMTPSendLog.MessId=MessTable.MessID {1}) end   "+
	"    else (Select {0} Subject from SMTPFltLog where SMTPFltLog.MessId=MessTable.MessID {1}) end as \"Subject\",   "+
	" Case MessFlt when 0 then case MessSend when 0 then 0 else (Select {0} Size from SMTPSendLog where SMTPSendLog.MessId=MessTable.MessID {1}) end   "+
	"    else (Select {0} MessSize from SMTPFltLog where SMTPFltLog.MessId=MessTable.MessID {1}) end as \"Size\",   "+
	" Case AVState when 0 then 0 else 1 end as \"AVState\" ";
			#endregion
			return sqlFilteredLog;
		}
		//-----
		public override string BuildLogWhere(string d1,string d2)
		{
			string where="";
			// Each active filter appends " and (...)", with single quotes doubled inside patterns.
			// For example, sender "bob" not strong with minimum size 100 gives "where (0=0) and
			// (MailFrom like '%bob%') and (Size>=100)".
			string subj=fltSenderStrong?"":"%";
			if(!string.IsNullOrEmpty(fltSender))
				where=String.Format("{0} and (MailFrom like '{1}{2}{3}')",
					where,subj,fltSender.Replace("'","''"),subj);
			subj=fltRecipientStrong?"":"%";
			if(!string.IsNullOrEmpty(fltRecipient))
				where=String.Format("{0} and (RcptTo like '{1}{2}{3}')",
					where, subj, fltRecipient.Replace("'","''"), subj);
			subj=fltSubjectStrong?"":"%";
			if(!string.IsNullOrEmpty(fltSubject))
				where=String.Format("{0} and (Subject like '{1}{2}{3}')",
					where,subj,fltSubject.Replace("'","''"),subj);
			if(!string.IsNullOrEmpty(fltClientIP))
				where=String.Format("{0} and (ClientIP={1})",
					where,(int)DataConverter.StrToIPAddr(fltClientIP));
			// Size limits of zero or below are ignored.
			if(fltSizeMin>0)
				where=String.Format("{0} and (Size>={1})",
					where,fltSizeMin);
			if(fltSizeMax>0)
				where=String.Format("{0} and (Size<={1})",
					where,fltSizeMax);
			if(fltType>0)
			{
				// Type 1 keeps messages with StatusLetter 0 or 1, that is, messages with no
				// send-log row or with a filter-log row. Any other positive type keeps
				// StatusLetter 2 only.
				string tv=fltType==1?"(ResTable.StatusLetter<2)":"(ResTable.StatusLetter=2)";
				where=String.Format("{0} and {1}",where,tv);
			}
			// The (0=0) term gives the leading " and " something to join. With no filters active,
			// the result is the empty string and no WHERE is emitted.
			if(where!="") where=String.Format("where (0=0){0}",where);
			return where;
		}
	}
	#endregion
}
