/*
 * Shows administrators the SMTP exchange trace for one message. The MessId query value is read on
 * every request, because CreateDataObject needs it on postbacks too. The first request seeds the
 * period from RepDate and RepDateEnd and, when a MessId is present, shows the report at once.
 * Binding gets an SMTPTraceDataObject from ods_ObjectCreating, built from the message id and the
 * period, and RowDataBound formats the time, IP, SMTP text and action cells.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using TIPortal;
using Resources;
using TIDataObjects;
using BasePages;

public partial class Admin_SMTPTrace : BasePage
{
	protected Label lblNoInfo;
	protected AjaxControlToolkit.ToolkitScriptManager ScriptManager1;
	protected DatePeriod Period;
	protected ReportingControl ReportingControl1;
	protected GridView gvRepSMTPTrace;
	protected Panel Panel1;
	protected ObjectDataSource ods;
	protected System.Web.UI.HtmlControls.HtmlGenericControl divCntx;

	private TrafInsp.ITrafInspAdmin Serv
		= TrafInsp.TIIdentity.Current.TIService();

	private string strMessId;

	protected override void OnLoad( EventArgs e )
	{
		Master.Page.Title = PageUI.GetCaption( tiportal.MasterMenu_AdminTraceLetters );

		// Without IsAdmin2 rights the period control is hidden and nothing else runs, base.OnLoad
		// included.
		if( !TI.IsAdmin2() )
		{
			PageUI.PutNoInfo( lblNoInfo );
			Period.Visible = false;
			return;
		}

		strMessId = Request.QueryString["MessId"];

		if( IsPostBack )
		{
			return;
		}

		ApplyDate12Options( this );

		// RepDateEnd must come with RepDate, because DateTime.Parse throws on a missing value. An
		// end before the start becomes the next day: a start of day D with an end of D-1 gives an
		// end of D+1.
		string StrRepDate = Request.QueryString["RepDate"];
		if( StrRepDate != null )
		{
			DateTime dtRepDateStart = DateTime.Parse( StrRepDate );
			Period.strDate1 = dtRepDateStart.ToString( "d" );
			DateTime dtRepDateEnd
				= DateTime.Parse( Request.QueryString["RepDateEnd"] );

			if( dtRepDateEnd < dtRepDateStart )
			{
				dtRepDateEnd = dtRepDateStart.AddDays( 1 );
			}

			Period.strDate2 = dtRepDateEnd.ToString( "d" );
		}

		base.OnLoad( e );

		// This runs after base.OnLoad, so a request that names a message shows its trace without a
		// separate show action.
		if( !string.IsNullOrEmpty( strMessId ) )
		{
			ShowRep();
		}
	}

	protected void ReportingControl_ButtonsClicked( object sender, EventArgs e )
	{
		ReportingControl1.SortExpression = gvRepSMTPTrace.SortExpression;
		ReportingControl1.SortDirection
			= gvRepSMTPTrace.SortDirection.ToString();
		ReportingControl1.GridViewPageIndex = gvRepSMTPTrace.PageIndex;
		ReportingControl1.GridViewPageCount = gvRepSMTPTrace.PageCount;
		ReportingControl1.Caption = gvRepSMTPTrace.Caption;
		ReportingControl1.FormName = FormName.AdminTraceLetters;
		ReportingControl1.RequestingPage = this;
		ReportingControl1.StatisticsDataObject
			= (TIBasicDataObject)CreateDataObject();
	}

	/// <summary>
	/// Only the two period dates go to the profile; the message id always comes from the query
	/// string.
	/// </summary>
	protected override void DoProfileComponent()
	{
		ProfileComponent( Period.tbDateStart, Period.strDate1 );
		ProfileComponent( Period.tbDateEnd, Period.strDate2 );
	}

	protected override void DoShowRep()
	{
		gvRepSMTPTrace.PageIndex = 0;
		SaveProfile();
		ShowRep();
	}

	private void ShowRep()
	{
		Validate();
		if( Page.IsValid )
		{
			// The result panel is made visible here, because this page's ods_ObjectCreating does
			// not touch it.
			Panel1.Visible = true;
			gvRepSMTPTrace.Visible = true;
			gvRepSMTPTrace.PageSize = MainProfile.RowsPerPage;
			DataBind();
		}
		else
		{
			gvRepSMTPTrace.Visible = false;
		}
	}

	protected SMTPTraceDataObject CreateDataObject()
	{
		return new SMTPTraceDataObject( this, gvRepSMTPTrace
			, tiportal.MasterMenu_AdminTraceLetters
			, strMessId
			, Period.strDate1
			, Period.strDate2
		);
	}

	protected void ods_ObjectCreating( object sender
		, ObjectDataSourceEventArgs e )
	{
		dataObject = CreateDataObject();
		e.ObjectInstance = dataObject;
	}

	/// <summary>
	/// Maps each named action to a short label; a value matching none of them gives an empty
	/// string.
	/// </summary>
	protected string GetAction( TrafInsp.TSMTPCheckAction TISMTPCheckAction )
	{
		string strAct = "";

		if( TISMTPCheckAction == TrafInsp.TSMTPCheckAction.amsmNone )
		{
			strAct = "None";
		}
		else if( TISMTPCheckAction == TrafInsp.TSMTPCheckAction.amsmBlock )
		{
			strAct = "Block";
		}
		else if( TISMTPCheckAction == TrafInsp.TSMTPCheckAction.amsmOk )
		{
			strAct = "Accept";
		}
		else if( TISMTPCheckAction == TrafInsp.TSMTPCheckAction.amsmNextTransfer )
		{
			strAct = "SkipNext";
		}
		else if( TISMTPCheckAction == TrafInsp.TSMTPCheckAction.amsmMax )
		{
			strAct = "MAX";
		}

		return strAct;
	}

	protected void gvRepSMTPSend_RowDataBound( object sender
		, GridViewRowEventArgs e )
	{
		if( e.Row.RowType == DataControlRowType.Header )
		{
			string[] headerName = new string[] {
				tiportal.Rep_TimeTitle, "IP", tiportal.Rep_Sender, "Отклик SMTP", tiportal.AdminMonitor_HeaderRxBytes
				,  tiportal.AdminMonitor_HeaderTxBytes, tiportal.Rep_RuleText
				, tiportal.Rep_ActionText, tiportal.Rep_WeightText, tiportal.Rep_Tag1Text};

			PageUI.SetGWHeader( 0, e, headerName );

		}
		else if( e.Row.RowType == DataControlRowType.DataRow )
		{
			string Time = (string)DataBinder.Eval( e.Row.DataItem, "Time" );
			DateTime dTime = DateTime.Parse( Time );
			dTime = dTime.ToLocalTime();

			e.Row.Cells[0].Text = string.Format( "<nobr>{0}</nobr>"
				, dTime.ToShortDateString() + " " + dTime.ToShortTimeString()
			);

			// The signed ClientIP text is cast unchecked to UInt32, so negative numbers map to
			// values of 2147483648 and above. Empty converter output leaves the cell as bound.
			string strIP = DataConverter.IPAddrToStr( (UInt32)(
				int.Parse( (string)DataBinder.Eval( e.Row.DataItem, "ClientIP" ) ) )
			);

			if( strIP.Length > 0 )
			{
				e.Row.Cells[1].Text = strIP;
			}

			// Text over 40 characters is cut to 38 plus "..", and the full text goes into the
			// tooltip. A 55-character reply shows 40 and the tooltip holds all 55. Encoding comes
			// after the cut, so no entity is split.
			string strVal = (string)DataBinder.Eval( e.Row.DataItem, "SMTPRecv" );

			if( strVal.Length > 40 )
			{
				e.Row.Cells[2].ToolTip = strVal;
				strVal = strVal.Substring( 0,38 ) + "..";
			}

			e.Row.Cells[2].Text = Server.HtmlEncode( strVal );

			strVal = (string)DataBinder.Eval( e.Row.DataItem, "SMTPSend" );

			if( strVal.Length > 40 )
			{
				e.Row.Cells[3].ToolTip = strVal;
				strVal = strVal.Substring( 0,38 ) + "..";
			}

			e.Row.Cells[3].Text = Server.HtmlEncode( strVal );

			// The rule goes to cell 6 and the action label to cell 7, matching the rule and action
			// headers.
			strVal = (string)DataBinder.Eval( e.Row.DataItem, "Rule" );

			if( strVal.Length > 40 )
			{
				e.Row.Cells[6].ToolTip = strVal;
				strVal = strVal.Substring( 0,38 ) + "..";
			}

			e.Row.Cells[6].Text = Server.HtmlEncode( strVal );

			e.Row.Cells[7].Text = GetAction( ( TrafInsp.TSMTPCheckAction )
					( int.Parse( ( string )
						DataBinder.Eval( e.Row.DataItem, "Action" ) ) ) );
		}
	}

	/// <summary>
	/// Hides the grid until the report is shown again.
	/// </summary>
	public void ddlUserGroup_SelectedIndexChanged( object sender, EventArgs e )
	{
		gvRepSMTPTrace.Visible = false;
	}
}
