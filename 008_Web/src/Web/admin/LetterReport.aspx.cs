/*
 * Builds the administrator's letter report. A filter form (sender, recipient, subject, client IP,
 * size range, letter state and period) feeds a LettersListDataObject, which the grid's
 * ObjectDataSource uses as its instance. A query runs through DoShowRep, which resets paging,
 * saves the profile, validates and binds. Binding calls ods_ObjectCreating, which builds the
 * object from the current form values. Row binding turns the raw time, IP, letter state and
 * antivirus state into local time, address text and links to the block, antivirus and trace pages,
 * each carrying the period and the message ID.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TIDataObjects;
using TIPortal;
using TIValidators;
using BasePages;
using TrafInsp;
using Resources;
using ZedGraph;
using ZedGraph.Web;

public partial class Admin_Letters : BasePages.BasePage
{
	private TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();
	protected override void OnLoad(EventArgs e)
	{
		Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminSmtpLetters);
		if (TI.IsAdmin2())
		{
			if (!IsPostBack)
			{
				lblParam.Text = Resources.tiportal.Form_ParamTitle;
				lblSender.Text = Resources.tiportal.Rep_Sender + ":";
				lblStrongSender.Text = Resources.tiportal.Rep_StrongMatch + ":";
				lblRecipient.Text = Resources.tiportal.Rep_Receiver + ":";
				lblStrongRecipient.Text = Resources.tiportal.Rep_StrongMatch + ":";
				lblSubject.Text = Resources.tiportal.Rep_Subject + ":";
				lblStrongSubject.Text = Resources.tiportal.Rep_StrongMatch + ":";
				lblClientIP.Text = Resources.tiportal.UserDefault_UserIDLogonIPTitle + ":";
				lblSize.Text = Resources.tiportal.Rep_SizeText + ", " + Resources.tiportal.Form_ByteText+ ":";
				lblLetterFiltered.Text = Resources.tiportal.Rep_FilterText + ":";
				ddlLetterFiltered.Items.Clear();
				ddlLetterFiltered.Items.Add(Resources.tiportal.AdminLetter_AllLetters);
				ddlLetterFiltered.Items.Add(Resources.tiportal.AdminLetter_FilteredLetters);
				ddlLetterFiltered.Items.Add(Resources.tiportal.AdminLetter_SendedLetters);
				ddlLetterFiltered.SelectedIndex = 0;
				btnClear.Text = Resources.tiportal.Rep_btnClearText;

				ApplyDate12Options(this);

				lblParam.Text = Resources.tiportal.Form_ParamTitle;
				// A RepDate in the query string preselects a one-day period: a date D gives start
				// D and end D+1, both in the current culture's short date format. A value
				// DateTime.Parse cannot read throws.
				string strRepDate = Request.QueryString["RepDate"];
				if (strRepDate != null)
				{
					DateTime sRepDate = DateTime.Parse(strRepDate);
					Period.tbDateStart.Text = sRepDate.ToString("d");
					DateTime eRepDate = sRepDate.AddDays(1);
					Period.tbDateEnd.Text = eRepDate.ToString("d");
				}

				base.OnLoad(e);

			}
		}
		else
		{
			PageUI.PutNoInfo(lblNoInfo);
			divCntx.Visible = false;
		}
	}

	//------------------------------------------------
	protected override void DoProfileComponent()
	{
		// Pairs each of the twelve filter inputs, both period bounds included, with its current
		// value; a filter control added to the form needs its own line here.
		ProfileComponent(txbSender, txbSender.Text);
		ProfileComponent(txbRecipient, txbRecipient.Text);
		ProfileComponent(txbSubject, txbSubject.Text);
		ProfileComponent(txbClientIP, txbClientIP.Text);
		ProfileComponent(txbSizeMin, txbSizeMin.Text);
		ProfileComponent(txbSizeMax, txbSizeMax.Text);
		ProfileComponent(cbStrongSender, cbStrongSender.Checked);
		ProfileComponent(cbStrongRecipient, cbStrongRecipient.Checked);
		ProfileComponent(cbStrongSubject, cbStrongSubject.Checked);
		ProfileComponent(ddlLetterFiltered, ddlLetterFiltered.SelectedIndex);
		ProfileComponent(Period.tbDateStart, Period.strDate1);
		ProfileComponent(Period.tbDateEnd, Period.strDate2);
	}

	//-----------------------------------------------------
	protected override void DoShowRep()
	{
		// Resetting to page one makes a new query start at the first page even if the grid was
		// paged further before.
		gvRepLetters.PageIndex = 0;
		SaveProfile();
		ShowRep();
	}

	
	//--------------------------------------------------
	private void ShowRep()
	{
		// Validation runs before binding, so invalid filters never reach the data source; the
		// page-wide DataBind triggers the ObjectDataSource and with it ods_ObjectCreating.
		this.Validate();
		if (Page.IsValid)
		{
			gvRepLetters.Visible = true;
			gvRepLetters.PageSize = MainProfile.RowsPerPage;
			this.DataBind();
		}
		else
			gvRepLetters.Visible = false;
	}

	protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
	{
		// Gives the report control the grid's current sort, paging and caption, plus a data object
		// built from the form as it stands, so its output matches the shown filters.
		ReportingControl1.SortExpression = gvRepLetters.SortExpression;
		ReportingControl1.SortDirection = gvRepLetters.SortDirection.ToString();
		ReportingControl1.GridViewPageIndex = gvRepLetters.PageIndex;
		ReportingControl1.GridViewPageCount = gvRepLetters.PageCount;
		ReportingControl1.Caption = gvRepLetters.Caption;
		ReportingControl1.FormName = FormName.Letters;
		ReportingControl1.RequestingPage = this;
		ReportingControl1.StatisticsDataObject = CreateDataObject();
	}


	//--------------------------------------------------
	public enum LettersState
	{
		/// <summary>
		/// Member order matters: the numeric StatusLetter field is cast straight to this enum, so 0
		/// is lsReset, 1 is lsFiltered and 2 is lsSended.
		/// </summary>
		lsReset,
		lsFiltered,
		lsSended,
	}

	public enum AVLettersState
	{
		asNone,
		asVirusFind,
	}

	protected TIDataObjects.LettersListDataObject CreateDataObject()
	{
		// An empty size box means 0; non-empty text that is not an integer makes int.Parse throw
		// FormatException.
		int iSizeMin = 0;
		if (txbSizeMin.Text != "") iSizeMin = int.Parse(txbSizeMin.Text);

		int iSizeMax = 0;
		if (txbSizeMax.Text != "") iSizeMax = int.Parse(txbSizeMax.Text);

		// The dropdown index is passed as the letter filter: 0 all, 1 filtered, 2 sent, matching
		// the item order set in OnLoad.
		return new LettersListDataObject(
				this,
				gvRepLetters,
				Resources.tiportal.MasterMenu_AdminSmtpLetters,
				txbSender.Text.Trim(),
				cbStrongSender.Checked,
				txbRecipient.Text.Trim(),
				cbStrongRecipient.Checked,
				txbSubject.Text.Trim(),
				cbStrongSubject.Checked,
				txbClientIP.Text.Trim(),
				iSizeMin,
				iSizeMax,
				ddlLetterFiltered.SelectedIndex
				);

	}

	protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
	{
		// Supplying the instance here keeps the ObjectDataSource from constructing its own; the
		// object is also stored in dataObject, and the results panel is shown.
		dataObject = CreateDataObject();
		e.ObjectInstance = dataObject;
		Panel1.Visible = true;
	}

	//-------------------------------------------------
	protected string LetterStateToStr(LettersState letterState, GridViewRowEventArgs e)
	{
		// A value outside the three cases yields an empty cell; the filtered case links to
		// BlockLetters.aspx with the period bounds and this row's MessID.
		string retVal = "";
		switch (letterState)
		{
			case LettersState.lsReset:
				retVal = "Close connection";   break;
			case LettersState.lsFiltered:
				retVal = string.Format("<a href=\"BlockLetters.aspx?RepDate={0}&RepDateEnd={1}&MessID={2}\">Filtered</a>", Period.strDate1, Period.strDate2, DataBinder.Eval(e.Row.DataItem, "MessID")); break;
			case LettersState.lsSended:
				retVal = "Sended";     break;
		}
		return retVal;
	}

	protected string AVStateToStr(AVLettersState avLetterState, GridViewRowEventArgs e)
	{
		// asNone gives a line break so the cell is not empty, asVirusFind links to antivirus.aspx,
		// and any other value gives an empty string.
		string retVal = "";
		switch (avLetterState)
		{
			case AVLettersState.asNone:
				retVal = "<br/>";             break;
			case AVLettersState.asVirusFind:
				retVal = string.Format("<a href=\"antivirus.aspx?RepDate={0}&RepDateEnd={1}&MessID={2}\">Virus</a>", Period.strDate1, Period.strDate2, DataBinder.Eval(e.Row.DataItem, "MessID")); break;
		}
		return retVal;
	}

	protected void gvRepLetters_RowDataBound(object sender, GridViewRowEventArgs e)
	{
		if (e.Row.RowType == DataControlRowType.Header)
		{
			string[] colNames = new string[8]
			{
				Resources.tiportal.Rep_TimeTitle,
				"IP",
				Resources.tiportal.Rep_Sender,
				Resources.tiportal.Rep_Receiver,
				Resources.tiportal.Rep_Subject,
				Resources.tiportal.Rep_TagText,
				Resources.tiportal.MasterMenu_AdminAntiVirus,
				Resources.tiportal.Rep_SizeText
			};
			PageUI.SetGWHeader(0, e, colNames);
		}
		else
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				//---- Time
				string sTime = (string)DataBinder.Eval(e.Row.DataItem, "Time");
				// A time string without an offset parses as unspecified kind, which ToLocalTime
				// treats as UTC and shifts to the server's zone.
				DateTime time = DateTime.Parse(sTime);
				time = time.ToLocalTime();
				e.Row.Cells[0].Text = string.Format(@"<nobr>{0}</nobr>", time.ToShortDateString() + " " + time.ToShortTimeString());

				//---- IP
				string sIP = DataConverter.IPAddrToStr((uint)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "ClientIP")));
				// When the address text is empty, the cell keeps its bound value and gets no trace
				// link.
				if (sIP.Length > 0)
				{
					e.Row.Cells[1].Text = string.Format(@"<table  width='100%' style='border:none' cellpadding=""0"" cellspacing=""0""><tr style='border:none'><td align='left' style='border:none'>{0} </td><td align='right' style='border:none'><a href='TraceLetters.aspx?RepDate={1}&RepDateEnd={2}&MessId={3}'><img src='../Images/info.gif' style='border:none'/></a></td></tr></table>", sIP, Period.strDate1, Period.strDate2, DataBinder.Eval(e.Row.DataItem, "MessID"));
				}

				//----- Letter Status
				string LStatus = LetterStateToStr((LettersState)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "StatusLetter")), e);
				e.Row.Cells[5].Text = LStatus;

				//----- AV Status
				string AStatus = AVStateToStr((AVLettersState)int.Parse((string)DataBinder.Eval(e.Row.DataItem, "AvState")), e);
				e.Row.Cells[6].Text = AStatus;
			}
	}

	public void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Hides the result grid until a new query binds it again.
		gvRepLetters.Visible = false;
	}

}
