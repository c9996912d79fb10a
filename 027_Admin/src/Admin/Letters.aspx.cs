/*
 * Shows administrators a filtered, paged list of mail letters. OnLoad checks rights and, on the
 * first request only, fills the labels and the filter drop-down and can seed the period from the
 * RepDate query value. Showing a report resets the grid to page one, saves the filter profile and
 * binds; the data source then gets a LettersListDataObject from ods_ObjectCreating, built by
 * CreateDataObject from the current filter controls. RowDataBound rewrites each row's time, IP,
 * status and antivirus cells, linking to related pages with the period and the row's MessID.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using TIPortal;
using Resources;
using TIDataObjects;
using BasePages;

public partial class Admin_Letters : BasePages.BasePage
{
	private TrafInsp.ITrafInspAdmin Serv
		= TrafInsp.TIIdentity.Current.TIService();

	protected override void OnLoad( EventArgs e )
	{
		Master.Page.Title = PageUI.GetCaption( tiportal.MasterMenu_AdminSmtpLetters );

		// Without IsAdmin2 rights the content block is hidden and the rest of setup, base.OnLoad
		// included, is skipped.
		if( !TI.IsAdmin2() )
		{
			PageUI.PutNoInfo( lblNoInfo );
			divCntx.Visible = false;
			return;
		}

		// Postbacks also return before base.OnLoad, so everything below runs only on the first
		// request.
		if( IsPostBack )
		{
			return;
		}

		lblParam.Text = tiportal.Form_ParamTitle;
		lblSender.Text = tiportal.Rep_Sender  + ":";
		lblStrongSender.Text = tiportal.Rep_StrongMatch + ":";
		lblRecipient.Text = tiportal.Rep_Receiver + ":";
		lblStrongRecipient.Text = tiportal.Rep_StrongMatch + ":";
		lblSubject.Text = tiportal.Rep_Subject + ":";
		lblStrongSubject.Text = tiportal.Rep_StrongMatch + ":";
		lblClientIP.Text = tiportal.UserDefault_UserIDLogonIPTitle + ":";
		lblSize.Text = tiportal.Rep_SizeText + ", " + tiportal.Form_ByteText + ":";
		lblLetterFiltered.Text = tiportal.Rep_FilterText + ":";

		// The item order fixes the index sent to the data object: 0 is all letters, 1 is filtered
		// and 2 is sent. Index 0 is preselected.
		ddlLetterFiltered.Items.Clear();
		ddlLetterFiltered.Items.Add( tiportal.AdminLetter_AllLetters );
		ddlLetterFiltered.Items.Add( tiportal.AdminLetter_FilteredLetters );
		ddlLetterFiltered.Items.Add( tiportal.AdminLetter_SendedLetters );

		ddlLetterFiltered.SelectedIndex = 0;

		btnClear.Text = tiportal.Rep_btnClearText;

		ApplyDate12Options( this );

		lblParam.Text = tiportal.Form_ParamTitle;

		// A RepDate value sets a one-day period, from that date to the following day, both in
		// short date format. Text that DateTime.Parse cannot read throws.
		string StrRepDate = Request.QueryString["RepDate"];
		if( StrRepDate != null )
		{
			DateTime dtRepDateStart = System.DateTime.Parse( StrRepDate );
			Period.tbDateStart.Text = dtRepDateStart.ToString( "d" );

			DateTime dtRepDateEnd = dtRepDateStart.AddDays( 1 );
			Period.tbDateEnd.Text = dtRepDateEnd.ToString( "d" );
		}

		base.OnLoad( e );
	}

	/// <summary>
	/// Hands each filter control to the base page's ProfileComponent, paired with its current text,
	/// check state or selected index, and adds both Period dates.
	/// </summary>
	protected override void DoProfileComponent()
	{
		ProfileComponent( txbSender, txbSender.Text );
		ProfileComponent( txbRecipient, txbRecipient.Text );
		ProfileComponent( txbSubject, txbSubject.Text );
		ProfileComponent( txbClientIP, txbClientIP.Text );
		ProfileComponent( txbSizeMin, txbSizeMin.Text );
		ProfileComponent( txbSizeMax, txbSizeMax.Text );
		ProfileComponent( cbStrongSender, cbStrongSender.Checked );
		ProfileComponent( cbStrongRecipient, cbStrongRecipient.Checked );
		ProfileComponent( cbStrongSubject, cbStrongSubject.Checked );
		ProfileComponent( ddlLetterFiltered, ddlLetterFiltered.SelectedIndex );
		
		ProfileComponent( Period.tbDateStart, Period.strDate1 );
		ProfileComponent( Period.tbDateEnd, Period.strDate2 );
	}

	/// <summary>
	/// Page index 0 keeps new filters from landing on a page beyond the new result's end. The
	/// profile is saved before the report is shown.
	/// </summary>
	protected override void DoShowRep()
	{
		gvRepLetters.PageIndex = 0;
		SaveProfile();
		ShowRep();
	}

	private void ShowRep()
	{
		// Validation gates binding, and an invalid form hides the grid. The page size comes from
		// the profile's rows-per-page setting.
		Validate();
		if( Page.IsValid )
		{
			gvRepLetters.Visible = true;
			gvRepLetters.PageSize = MainProfile.RowsPerPage;
			DataBind();
		}
		else
		{
			gvRepLetters.Visible = false;
		}
	}

	protected void ReportingControl_ButtonsClicked( object sender, EventArgs e )
	{
		// Copies the grid's sort, paging and caption into the reporting control and gives it a
		// fresh data object from the current filters, so its output matches the grid.
		ReportingControl1.SortExpression = gvRepLetters.SortExpression;
		ReportingControl1.SortDirection
			= gvRepLetters.SortDirection.ToString();
		ReportingControl1.GridViewPageIndex = gvRepLetters.PageIndex;
		ReportingControl1.GridViewPageCount = gvRepLetters.PageCount;
		ReportingControl1.Caption = gvRepLetters.Caption;
		ReportingControl1.FormName = FormName.fnLetters;
		ReportingControl1.RequestingPage = this;
		ReportingControl1.StatisticsDataObject
			= (TIBasicDataObject)CreateDataObject();
	}

	protected LettersListDataObject CreateDataObject()
	{
		// An empty size box means 0. Any other text must be a whole number or int.Parse throws.
		// Text filters are trimmed before use.
		int sizeRangeMin = 0;
		if( txbSizeMin.Text != "" )
		{
			sizeRangeMin = int.Parse( txbSizeMin.Text );
		}

		int sizeRangeMax = 0;
		if( txbSizeMax.Text != "" )
		{
			sizeRangeMax = int.Parse( txbSizeMax.Text );
		}

		return new LettersListDataObject( this, gvRepLetters
			, tiportal.MasterMenu_AdminSmtpLetters
			, txbSender.Text.Trim()
			, cbStrongSender.Checked
			, txbRecipient.Text.Trim()
			, cbStrongRecipient.Checked
			, txbSubject.Text.Trim()
			, cbStrongSubject.Checked
			, txbClientIP.Text.Trim()
			, sizeRangeMin
			, sizeRangeMax
			, ddlLetterFiltered.SelectedIndex
		);
	}

	protected void ods_ObjectCreating( object sender
		, ObjectDataSourceEventArgs e )
	{
		// The object is also kept in the base page's dataObject field, and the result panel is
		// shown once data is requested.
		dataObject = CreateDataObject();
		e.ObjectInstance = dataObject;
		Panel1.Visible = true;
	}

	public enum LettersState
	{
		lsReset, //Close connection
		lsFiltered,  //Filtered
		lsSended
	};

	/// <summary>
	/// Members number 0, 1 and 2 in order, matching StatusLetter. Reset and sent give plain words,
	/// filtered gives a BlockLetters.aspx link with the period and MessID, and any other number
	/// gives an empty string.
	/// </summary>
	protected string LetterStateToStr( LettersState letterState
		, GridViewRowEventArgs e
	)
	{
		string strAct = "";

		if( letterState == LettersState.lsReset )
		{
			strAct = "Close connection";
		}
		else if( letterState == LettersState.lsFiltered )
		{
			strAct = String.Format( "<a "
				+ "href=\"BlockLetters.aspx?RepDate={0}&RepDateEnd={1}&MessID={2}\">"
				+ "Filtered</a>"
				, Period.strDate1
				, Period.strDate2
				, DataBinder.Eval( e.Row.DataItem, "MessID" )
			);
		}
		else if( letterState == LettersState.lsSended )
		{
			strAct = "Sended";
		}

		return strAct;
	}

	public enum AVLettersState
	{
		asNone,
		asVirusFind,
	};

	/// <summary>
	/// asNone yields a line break rather than empty text, and a found virus yields an
	/// antivirus.aspx link with the period and MessID. Any other value gives an empty string.
	/// </summary>
	protected string AVStateToStr( AVLettersState avLetterState
		, GridViewRowEventArgs e
	)
	{
		string strAct = "";

		if( avLetterState == AVLettersState.asNone )
			{
			strAct = "<br/>";
			}
		else if( avLetterState == AVLettersState.asVirusFind )
		{
			strAct = String.Format( "<a"
				+ " href=\"antivirus.aspx?RepDate={0}&RepDateEnd={1}&MessID={2}\""
				+ ">Virus</a>"
				, Period.strDate1
				, Period.strDate2
				, DataBinder.Eval( e.Row.DataItem, "MessID" )
			);
		}

		return strAct;
	}

	protected void gvRepLetters_RowDataBound( object sender, GridViewRowEventArgs e )
	{
		if( e.Row.RowType == DataControlRowType.Header )
		{
			string[] headerName = new string[] {
				tiportal.Rep_TimeTitle, "IP", tiportal.Rep_Sender, tiportal.Rep_Receiver, tiportal.Rep_Subject, tiportal.Rep_TagText
				, tiportal.MasterMenu_AdminAntiVirus, tiportal.Rep_SizeText
			};

			PageUI.SetGWHeader( 0, e, headerName );

		}
		else if( e.Row.RowType == DataControlRowType.DataRow )
		{
			// A time string without zone info parses with Unspecified kind, which ToLocalTime
			// treats as UTC before converting.
			string Time = (string)DataBinder.Eval( e.Row.DataItem, "Time" );
			DateTime dTime = DateTime.Parse( Time );
			dTime = dTime.ToLocalTime();

			e.Row.Cells[0].Text = string.Format( "<nobr>{0}</nobr>"
				, dTime.ToShortDateString() + " " + dTime.ToShortTimeString()
			);

			// ClientIP is parsed as a signed int and cast to UInt32, so in an unchecked context -1
			// becomes 4294967295. The cell is replaced only when the converter returns text.
			string strIP = DataConverter.IPAddrToStr( (UInt32)(
				int.Parse( (string)DataBinder.Eval( e.Row.DataItem, "ClientIP" ) ) )
			);

			if( strIP.Length > 0 )
			{
				e.Row.Cells[1].Text = String.Format(
						@"<table  width='100%' style='border:none' cellpadding=""0"" cellspacing=""0""><tr "
					+@"style='border:none'><td align='left' style='border:none'>{0} </td>"
					+@"<td align='right' style='border:none'><a "
					+@"href='TraceLetters.aspx?RepDate={1}&RepDateEnd={2}&MessId={3}'><img"
					+@" src='../Images/info.gif' style='border:none'/></a></td></tr></table>"
					, strIP
					, Period.strDate1
					, Period.strDate2
					, DataBinder.Eval( e.Row.DataItem, "MessID" )
				);
			};

			// Cells 5 and 6 are the tag and antivirus columns in the header order above.
			string statusSmtp
				= LetterStateToStr( ( LettersState )
					( int.Parse( ( string )
						DataBinder.Eval( e.Row.DataItem, "StatusLetter" ) ) )
					, e );

			e.Row.Cells[5].Text = statusSmtp;

			string avStatus = AVStateToStr( ( AVLettersState )
					( int.Parse( ( string )
						DataBinder.Eval( e.Row.DataItem, "AvState" ) ) )
				, e );

			e.Row.Cells[6].Text = avStatus;
		}
	}

	/// <summary>
	/// Hides the grid so that old results stay hidden until the report is shown again.
	/// </summary>
	public void ddlUserGroup_SelectedIndexChanged( object sender, EventArgs e )
	{
		gvRepLetters.Visible = false;
	}
}
