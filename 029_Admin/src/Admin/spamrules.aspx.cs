/*
 * Manages an ordered list of antispam rules held by a plugin obtained from the service. Page_Load
 * fetches the plugin and, on the first request, sets up the controls. ShowRep rebinds the grid to
 * the plugin's rule XML. Row commands set SelCmd and pass control to gvLst_SelectedIndexChanged,
 * which opens the edit panel or removes a rule. Saving chooses between AddRule and ChangeRule by
 * hfNewRule, and the up and down buttons re-save the selected rule with a move argument. Search
 * fields are a bit mask (1 body, 2 subject, 4 sender, 8 receiver) shared by FillRuleDlg,
 * CalcContexts and gvLst_RowDataBound.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TIPortal;
using BasePages;

using System.Xml.Xsl;

using Interop.TIAntiSpam;
using TrafInsp;

public partial class Admin_spamrules : BasePage
{
	#region Plugin Interface

	/// <summary>
	/// Initialized when the page object is created, before any page event runs, from the current
	/// user's identity.
	/// </summary>
	private ITrafInspAdmin Serv = TIIdentity.Current.TIService();

	/// <summary>
	/// Set in Page_Load on each request; the event handlers that use it run after Load and depend
	/// on that call having succeeded.
	/// </summary>
	private ITIAntiSpamController Plgn;

	#endregion

	#region Commands

	private enum UCmd
	{
		Select,
		Edit,
		Delete
	}

	#endregion

	#region Images

		// картинки с доверительными тегами
	private string strGoodUrl = "~/Images/mail_good.gif";
	private string strUnDefUrl = "~/Images/mail_part.gif";
	private string strBadUrl = "~/Images/mail_block.gif";

	#endregion

	#region Properties

	#region Spamrules

	/// <summary>
	/// A plain field, so it does not survive between requests: gvLst_RowCommand sets it in the same
	/// postback before gvLst_SelectedIndexChanged reads it, and its default is Select.
	/// </summary>
	private UCmd SelCmd;

	#endregion

	#endregion

	#region Page Events

	protected void Page_Load(object sender, EventArgs e)
	{
		// установка заголовка страницы
		Master.Page.Title =
		PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminSmtpLetters);

		gvLst.PageSize = MainProfile.RowsPerPage;


		if (TI.IsAdmin())
		{
			try
			{
				// получаем интерфейс плагина
				int nPluginID = 7;
				// Any exception from the call or from the cast lands in the catch below, which
				// hides the list and the rule buttons.
				Plgn = (ITIAntiSpamController)Serv.GetPluginIntf(nPluginID);
			}
			catch
			{
				// если плагин не работает, нужному пользователю сообщаем об этом
				divInfo.InnerHtml = Resources.tiportal.Rep_ASNeeded;
				gvLst.Visible = false;
				btnAddRule.Visible = false;
				btnUpRule.Visible = false;
				btnDownRule.Visible = false;
				return;
			}

			if (!IsPostBack)
			{
				// по умолчанию команда - это выбор строки
				SelCmd = UCmd.Select;

				// "0" means the form edits the selected rule; FillNewRule sets "1" so that saving
				// calls AddRule instead.
				hfNewRule.Value = "0";

				btnAddRule.Text = Resources.tiportal.Form_btnAddCashTitle;
				btnUpRule.Text = Resources.tiportal.Form_UpText;
				btnDownRule.Text = Resources.tiportal.Form_DownText;

				// заполнение компонентов на форме

				pnlRuleParam.GroupingText = Resources.tiportal.Form_ParamTitle;
				pnlContentRule.GroupingText = Resources.tiportal.AdminSpamRules_SearchInFields + ":";
				cbReceiver.Text = Resources.tiportal.Rep_Receiver;
				cbSender.Text = Resources.tiportal.Rep_Sender;
				cbSubject.Text = Resources.tiportal.Rep_Subject;
				cbBody.Text = Resources.tiportal.Rep_Content;

				lblExpr.Text = Resources.tiportal.Rep_ExprText + ":";

				pnlTag.GroupingText = Resources.tiportal.AdminSpamRules_SetTagText + ":";
				// Index 0 carries -1 and index 1 carries 1; the save code maps the selected index
				// to these values rather than reading the item value.
				rblTag.Items.Add(new ListItem(Resources.tiportal.AdminAntispam_TagBad, "-1"));
				rblTag.Items.Add(new ListItem(Resources.tiportal.AdminAntispam_TagGood, "1"));
				rblTag.SelectedIndex = 0;

				btnSaveRule.Text = Resources.tiportal.Rep_SaveText;
				btnNoSaveRule.Text = Resources.tiportal.Rep_CancelText;

				// заполнение списка

				ShowRep();
			}
		}
		else
		{
			PageUI.PutNoInfo(lblNoInfo);
			divCntx.Visible = false;
		}
	}

	#region Spamrules

	protected void ShowRep()
	{
		// вывод на форму списка
		string strRules = Plgn.ListRules("", "");

		// если у плагина нет правил, его ответ будет null
		// а мы подставляем это
		if (strRules == null)
			strRules = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Root></Root>";

		// связываем список с результатом работы плагина
		xdsLst.Data = strRules;

		gvLst.PageSize = MainProfile.RowsPerPage;
		gvLst.Caption = Resources.tiportal.MasterMenu_AdminSpamRules;
		// Wraps the caption in a table row spanning five columns.
		gvLst.Caption = "<tr><td colspan='5' class='lbtitle'>" + gvLst.Caption + "</td></tr>";

		// Rebinds the whole page, so gvLst reloads from xdsLst on every call.
		this.DataBind();

		// Selects the first row when nothing is selected, so handlers can read SelectedDataKey.
		if (gvLst.Rows.Count > 0 && gvLst.SelectedIndex == -1)
			gvLst.SelectedIndex = 0;
	}

	protected void FillRuleDlg()
	{
		// если в списке есть правила
		if (gvLst.Rows.Count > 0)
		{
			// строка
			GridViewRow Row = gvLst.SelectedRow;

			// Data key 0 holds the context mask and key 1 the rule ID; for example, mask 5 (1|4)
			// checks body and sender.
			int nContext = int.Parse((string)gvLst.SelectedDataKey[0]);

			// 1-я ячейка 2-я строка - регулярное выражение
			LinkButton lbCell = (LinkButton)Row.Cells[1].Controls[0];
			tbExpr.Text = (string)lbCell.Text;

			// проверка на отдельные бит выставленный - значит выбрано поле поиска
			// область поиска текст письма
			if ((nContext & 1) == 1)
				cbBody.Checked = true;
			else
				cbBody.Checked = false;

			// область поиска тема письма
			if ((nContext & 2) == 2)
				cbSubject.Checked = true;
			else
				cbSubject.Checked = false;

			// область поиска поле отправитель
			if ((nContext & 4) == 4)
				cbSender.Checked = true;
			else
				cbSender.Checked = false;

			// область поиска поле получатель
			if ((nContext & 8) == 8)
				cbReceiver.Checked = true;
			else
				cbReceiver.Checked = false;

			// сравнение данных 4-й ячейки 2-й строки с доверительными тегами
			// и прописывание значения на форму - определение тега
			if (Row.Cells[3].Text == "1")
			// если тег хороший, выбирается второй случай
				rblTag.SelectedIndex = 1;
			else
			// в остальных случаях выбираем первый и нейтрального или запрещающие теги
				rblTag.SelectedIndex = 0;
		}
		else
			FillNewRule();
	}

	/// <summary>
	/// Shows the edit panel and locks the list and move buttons while a rule is edited, then
	/// rebinds.
	/// </summary>
	protected void DisableRuleLst()
	{
		// вывод необходимых компонентов и выставление свойств компонентов
		pnlRuleParam.Visible = true;
		gvLst.Enabled = false;
		btnUpRule.Enabled = false;
		btnDownRule.Enabled = false;
		btnAddRule.Visible = false;

		ShowRep();
	}

	/// <summary>
	/// Undoes DisableRuleLst without rebinding; callers call ShowRep themselves.
	/// </summary>
	protected void DisableRuleForm()
	{
		// выключение необходимых компонентов и выставление свойств компонентов
		hfNewRule.Value = "0";
		gvLst.Enabled = true;
		btnUpRule.Enabled = true;
		btnDownRule.Enabled = true;
		btnAddRule.Visible = true;
		pnlRuleParam.Visible = false;
	}

	/// <summary>
	/// A new rule starts with all four fields checked (mask 15), an empty expression and the first
	/// tag.
	/// </summary>
	protected void FillNewRule()
	{
		hfNewRule.Value = "1";

		// выставление по умолчанию проверок
		cbBody.Checked = true;
		cbReceiver.Checked = true;
		cbSender.Checked = true;
		cbSubject.Checked = true;
		tbExpr.Text = "";

		// выставление тега по умолчанию - первое значение
		rblTag.SelectedIndex = 0;

		DisableRuleLst();
	}

	protected void gvLst_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (SelCmd == UCmd.Edit)
		{
			// Rebinds through DisableRuleLst first, so FillRuleDlg then reads the selected row
			// from fresh data.
			DisableRuleLst();
			FillRuleDlg();
		}
		else if (SelCmd == UCmd.Delete)
		{
			// The list is rebuilt below whether or not removal succeeds.
			string strID = (string)gvLst.SelectedDataKey[1];

			if (!Plgn.RemoveRule(strID))
				SetInfo(Resources.tiportal.AdminSpamRules_ErrDelText);
		}

		ShowRep();
	}

	/// <summary>
	/// Example: body and sender checked gives 1|4 = 5; nothing checked gives 0, which IsFillFields
	/// rejects.
	/// </summary>
	protected int CalcContexts()
	{
		int nContext = 0;

		if (cbBody.Checked) nContext |= 1;
		if (cbSubject.Checked) nContext |= 2;
		if (cbSender.Checked) nContext |= 4;
		if (cbReceiver.Checked) nContext |= 8;

		return nContext;
	}

	protected bool IsFillFields()
	{
		if (CalcContexts() == 0)
			return false;

		if (tbExpr.Text == "")
			return false;

		return true;
	}

	protected void btnAddRule_Click(object sender, EventArgs e)
	{
		FillNewRule();
	}

	protected void btnSaveRule_Click(object sender, EventArgs e)
	{
		string strID;

		if (IsFillFields())
		{
			// Editing passes 0 as the move argument, where the up and down buttons pass -1 and 1.
			if (hfNewRule.Value == "1")
				strID = Plgn.AddRule("",
					CalcContexts(),
					tbExpr.Text,
					rblTag.SelectedIndex == 0 ? -1 : 1,
					"");
			else
			{
				strID = (string)gvLst.SelectedDataKey[1];

				if (!Plgn.ChangeRule(strID,
					CalcContexts(),
					tbExpr.Text,
					rblTag.SelectedIndex == 0 ? -1 : 1,
					0,
					""))
				{
					SetInfo(Resources.tiportal.AdminSpamRules_ErrEditText);
					// A failed change is given the same string that the check below treats as
					// failure, so the form stays open.
					strID = "{00000000-0000-0000-0000-000000000000}";
				}
			}

			if (strID != "{00000000-0000-0000-0000-000000000000}")
				DisableRuleForm();
			else
				SetInfo(Resources.tiportal.AdminSpamRules_ErrAddText);
		}
		else
			SetInfo(Resources.tiportal.Err_FillFields);

		ShowRep();
	}

	protected void btnNoSaveRule_Click(object sender, EventArgs e)
	{
		DisableRuleForm();
		ShowRep();
	}

	protected void btnUpRule_Click(object sender, EventArgs e)
	{
		// FillRuleDlg reloads the form from the selected row, so ChangeRule resends the rule
		// unchanged except for the move of -1; the selection then follows the rule up.
		if (gvLst.SelectedIndex > 0 && gvLst.SelectedIndex < gvLst.Rows.Count)
		{
			string strID = (string)gvLst.SelectedDataKey[1];

			FillRuleDlg();

			if (!Plgn.ChangeRule(strID,
				CalcContexts(),
				tbExpr.Text,
				rblTag.SelectedIndex == 0 ? -1 : 1,
				-1,
				""))
				SetInfo(Resources.tiportal.AdminSpamRules_ErrEditText);

			gvLst.SelectedIndex -= 1;
		}

		ShowRep();
	}

	protected void btnDownRule_Click(object sender, EventArgs e)
	{
		// Needs a row below the selection on the current page; the rule is resent with move 1 and
		// the selection follows it.
		if (gvLst.SelectedIndex < (gvLst.Rows.Count - 1))
		{
			string strID = (string)gvLst.SelectedDataKey[1];

			FillRuleDlg();

			if (!Plgn.ChangeRule(strID,
				CalcContexts(),
				tbExpr.Text,
				rblTag.SelectedIndex == 0 ? -1 : 1,
				1,
				""))
				SetInfo(Resources.tiportal.AdminSpamRules_ErrEditText);

			gvLst.SelectedIndex += 1;
		}

		ShowRep();
	}

	protected void gvLst_RowCommand(object sender, GridViewCommandEventArgs e)
	{
		if ((string)e.CommandArgument == "EditRule")
			SelCmd = UCmd.Edit;
		else if ((string)e.CommandArgument == "DeleteRule")
			SelCmd = UCmd.Delete;
		else
			SelCmd = UCmd.Select;

		// команды правила (не Select: GridView Mono выбирает строку только по индексу) выбирают свою строку здесь
		if (SelCmd != UCmd.Select)
		{
			// Takes the row index from the naming container of the clicked control, then runs the
			// selection handler directly.
			gvLst.SelectedIndex = ((GridViewRow)((Control)e.CommandSource).NamingContainer).RowIndex;
			gvLst_SelectedIndexChanged(sender, e);
		}
	}

	#endregion

	#region Info Form

	/// <summary>
	/// Reuses lblNoInfo in red; a later call in the same request replaces the earlier text.
	/// </summary>
	protected void SetInfo(string strInfo)
	{
		lblNoInfo.Visible = true;
		lblNoInfo.ForeColor = System.Drawing.Color.Red;

		lblNoInfo.Text = strInfo;
	}

	#endregion

	protected void gvLst_RowDataBound(object sender, GridViewRowEventArgs e)
	{
		if (e.Row.RowType == DataControlRowType.Header)
		{
			e.Row.Cells[1].Text = Resources.tiportal.Rep_ExprText;
			e.Row.Cells[2].Text = Resources.tiportal.AdminSpamRules_SearchInFields;
			e.Row.Cells[3].Text = Resources.tiportal.Rep_TagText;
		}
		else if (e.Row.RowType == DataControlRowType.DataRow)
		{
			string strAnd = ", ";
			// Tracks whether a name has already been written, so a separator goes only between
			// names.
			bool bAnd = false;

			// Before this handler, cell 2 holds the numeric mask, which is turned into names in
			// the order receiver, sender, subject, content; mask 9 (8|1) gives "Receiver, Content"
			// in resource text.
			int nContext = int.Parse(e.Row.Cells[2].Text);

			e.Row.Cells[2].Text = "";

			if ((nContext & 8) == 8)
			{
				e.Row.Cells[2].Text += Resources.tiportal.Rep_Receiver;
				bAnd = true;
			}

			if ((nContext & 4) == 4)
			{
				if (bAnd)
					e.Row.Cells[2].Text += strAnd;

				e.Row.Cells[2].Text += Resources.tiportal.Rep_Sender;
				bAnd = true;
			}

			if ((nContext & 2) == 2)
			{
				if (bAnd)
					e.Row.Cells[2].Text += strAnd;

				e.Row.Cells[2].Text += Resources.tiportal.Rep_Subject;
				bAnd = true;
			}

			if ((nContext & 1) == 1)
			{
				if (bAnd)
					e.Row.Cells[2].Text += strAnd;

				e.Row.Cells[2].Text += Resources.tiportal.Rep_Content;
				bAnd = true;
			}

			// добавление картинки, соответствующей 
			Image img = new Image();

			// Tags 1, 0 and -1 pick an image; any other value leaves the image without a URL.
			int nTag = int.Parse((string)DataBinder.Eval(e.Row.DataItem, "tag"));
			switch (nTag)
			{
				case 1:
					img.ImageUrl = strGoodUrl;
					break;
				case 0:
					img.ImageUrl = strUnDefUrl;
					break;
				case -1:
					img.ImageUrl = strBadUrl;
					break;
				default: break;
			}

			e.Row.Cells[3].Controls.Add(img);
			e.Row.Cells[3].HorizontalAlign = HorizontalAlign.Center;
		}
	}

	protected void gvLst_PageIndexChanged(object sender, EventArgs e)
	{
		// Resets the selection to the first row of the new page so the selected data key points at
		// a visible rule.
		gvLst.SelectedIndex = 0;
		ShowRep();
	}

	#endregion
}
