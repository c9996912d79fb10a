/*
 * Lists, adds, edits, deletes and reorders anti-spam rules held by a plugin taken from the
 * TrafInsp service in Page_Load. Each rule has an expression, a bitmask of searched fields (1
 * body, 2 subject, 4 sender, 8 receiver) and a tag of -1 or 1. The grid binds to the plugin's XML
 * list; its data keys give the mask at index 0 and the rule key at index 1. While the rule form is
 * open, the list and reorder buttons are locked, and the hidden field hfNewRule tells save whether
 * to add or change.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using eWorld.UI;

using tiantispam;
using TIPortal;
using BasePages;
using TrafInsp;


public partial class Admin_spamrules : BasePage
{
	private ITIAntiSpamController Plgn;
	private TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();

	private enum UCmd { Select, Edit, Delete };
	/// <summary>
	/// Set by gvLst_RowCommand, which the grid raises before SelectedIndexChanged in the same
	/// postback; a new page instance starts at Select, the enum's default value.
	/// </summary>
	private UCmd SelCmd;
	private string strGoodUrl = "~/Images/allow_rule.gif";
	private string strUnDefUrl = "~/Images/excl.gif";
	private string strBadUrl = "~/Images/block_rule.gif";

	protected void Page_Load(object sender, EventArgs e)
	{
		Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminSmtpLetters);
		gvLst.PageSize = MainProfile.RowsPerPage;
		if (TI.IsAdmin())
		{
			try
			{
				// On failure the error text is shown, the grid and rule buttons are hidden, and
				// first-load setup is skipped.
				Plgn = (ITIAntiSpamController)Serv.GetPluginIntf(7);
			}
			catch (System.Exception err)
			{
				SetInfo(err.Message);
				gvLst.Visible = false;
				btnAddRule.Visible = false;
				btnUpRule.Visible = false;
				btnDownRule.Visible = false;
				return;
			}
			if (!IsPostBack)
			{
				hfNewRule.Value = "0";
				SelCmd = UCmd.Select;
				btnAddRule.Text = Resources.tiportal.Form_btnAddCashTitle;
				btnUpRule.Text = Resources.tiportal.Form_UpText;
				btnDownRule.Text = Resources.tiportal.Form_DownText;

				pnlRuleParam.GroupingText = Resources.tiportal.Form_ParamTitle;
				pnlContentRule.GroupingText = Resources.tiportal.AdminSpamRules_SearchInFields + ":";
				cbReceiver.Text = Resources.tiportal.Rep_Receiver;
				cbSender.Text = Resources.tiportal.Rep_Sender;
				cbSubject.Text = Resources.tiportal.Rep_Subject;
				cbBody.Text = Resources.tiportal.Rep_Content;
				lblExpr.Text = Resources.tiportal.Rep_ExprText + ":";
				pnlTag.GroupingText = Resources.tiportal.AdminSpamRules_SetTagText + ":";
				// Item order fixes the tag mapping used on save: index 0 carries -1 and index 1
				// carries 1.
				rblTag.Items.Add(new ListItem(Resources.tiportal.AdminAntispam_TagBad, "-1"));
				rblTag.Items.Add(new ListItem(Resources.tiportal.AdminAntispam_TagGood, "1"));
				rblTag.SelectedIndex = 0;
				btnSaveRule.Text = Resources.tiportal.Rep_SaveText;
				btnNoSaveRule.Text = Resources.tiportal.Rep_CancelText;

				ShowRep();
			}
		}
		else
		{
			PageUI.PutNoInfo(lblNoInfo);
			divCntx.Visible = false;
		}
	}

	//========================= Documents =========================
	protected void ShowRep()
	{
		// A null list becomes an empty Root document, so the grid binds with no rows; after
		// binding, the first row is selected when none is.
		string Doc = Plgn.ListRules("", "");
		if (Doc == null) Doc = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Root></Root>";
		xdsLst.Data = Doc;
		gvLst.Caption = Resources.tiportal.MasterMenu_AdminSpamRules;
		gvLst.Caption = "<tr><td colspan='5' class='lbtitle'>" + gvLst.Caption + "</td></tr>";
		DataBind();
		if ((gvLst.Rows.Count > 0) && (gvLst.SelectedIndex == -1)) gvLst.SelectedIndex = 0;
	}

	//========================= RULES =========================
	protected void FillRuleDlg()
	{
		if (gvLst.Rows.Count > 0)
		{
			GridViewRow Row = gvLst.SelectedRow;
			// DataKey 0 is the mask, and each bit ticks its box; for example, 6 ticks subject and
			// sender and clears body and receiver.
			int Cx = int.Parse((string)gvLst.SelectedDataKey[0]);
			LinkButton lb = (LinkButton)Row.Cells[1].Controls[0];
			tbExpr.Text = lb.Text;
			if ((Cx & 1) == 1) cbBody.Checked = true;
			else cbBody.Checked = false;
			if ((Cx & 2) == 2) cbSubject.Checked = true;
			else cbSubject.Checked = false;
			if ((Cx & 4) == 4) cbSender.Checked = true;
			else cbSender.Checked = false;
			if ((Cx & 8) == 8) cbReceiver.Checked = true;
			else cbReceiver.Checked = false;
			if (Row.Cells[3].Text == "1") rblTag.SelectedIndex = 1;
			else rblTag.SelectedIndex = 0;
		}
		else FillNewRule();
	}

	protected void DisableRuleLst()
	{
		pnlRuleParam.Visible = true;
		gvLst.Enabled = false;
		btnUpRule.Enabled = false;
		btnDownRule.Enabled = false;
		btnAddRule.Visible = false;
		ShowRep();
	}

	protected void DisableRuleForm()
	{
		// Resetting hfNewRule to 0 makes the next save from an opened row change that row instead
		// of adding one.
		hfNewRule.Value = "0";
		gvLst.Enabled = true;
		btnUpRule.Enabled = true;
		btnDownRule.Enabled = true;
		btnAddRule.Visible = true;
		pnlRuleParam.Visible = false;
	}

	protected void FillNewRule()
	{
		// The flag lives in a hidden field so it survives the postback that carries
		// btnSaveRule_Click; a new rule starts with all four fields ticked and the first tag.
		hfNewRule.Value = "1";
		cbBody.Checked = true;
		cbReceiver.Checked = true;
		cbSender.Checked = true;
		cbSubject.Checked = true;
		tbExpr.Text = "";
		rblTag.SelectedIndex = 0;
		DisableRuleLst();
	}

	protected void gvLst_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Edit opens the form and then fills it from the newly selected row; Delete removes the
		// rule whose key is in DataKey 1; a plain select only rebinds.
		if (SelCmd == UCmd.Edit)
		{
			DisableRuleLst();
			FillRuleDlg();
		}
		if (SelCmd == UCmd.Delete)
		{
			string Key = (string)gvLst.SelectedDataKey[1];
			if (!Plgn.RemoveRule(Key))
				SetInfo(Resources.tiportal.AdminSpamRules_ErrDelText);
		}
		ShowRep();
	}

	protected int CalcContexts()
	{
		int Cxs = 0;
		if (cbBody.Checked) Cxs = Cxs | 1;
		if (cbSubject.Checked) Cxs = Cxs | 2; 
		if (cbSender.Checked) Cxs = Cxs | 4;
		if (cbReceiver.Checked) Cxs = Cxs | 8;
		return Cxs;
	}

	protected bool IsFillFields()
	{
		if (CalcContexts() == 0) return false;
		if (tbExpr.Text == "") return false;
		return true;
	}

	protected void btnAddRule_Click(object sender, EventArgs e)
	{ FillNewRule(); }

	protected void btnSaveRule_Click(object sender, EventArgs e)
	{
		if (IsFillFields())
		{
			string Key;
			// A flag of 1 adds a rule from the form, while 0 changes the selected rule with 0 in
			// the fifth argument; the tag is -1 for the first radio item, else 1. The form stays
			// open when the key check fails.
			if (hfNewRule.Value == "1") Key = Plgn.AddRule("", CalcContexts(), 
				tbExpr.Text, (rblTag.SelectedIndex == 0)?(-1):1, "");
			else
			{
				Key = (string)gvLst.SelectedDataKey[1];
				if (!Plgn.ChangeRule(Key, CalcContexts(), 
					tbExpr.Text, (rblTag.SelectedIndex == 0) ? (-1) : 1, 0, ""))
				{
					SetInfo(Resources.tiportal.AdminSpamRules_ErrEditText);
					Key = "{00000000-0000-0000-0000-000000000000}";
				}
			}
			if (Key != "{00000000-0000-0000-0000-000000000000}") DisableRuleForm(); 
			else SetInfo(Resources.tiportal.AdminSpamRules_ErrAddText);
		}
		else SetInfo(Resources.tiportal.Err_FillFields);
		ShowRep();	
	}

	protected void btnNoSaveRule_Click(object sender, EventArgs e)
	{	DisableRuleForm(); ShowRep(); }

	protected void btnUpRule_Click(object sender, EventArgs e)
	{
		// The first row cannot move up. FillRuleDlg reloads the selected rule into the form so
		// ChangeRule gets its unchanged values, differing from a save only by -1 in the fifth
		// argument; the selection then moves up one row.
		if (gvLst.SelectedIndex > 0)
		{
			string Key = (string)gvLst.SelectedDataKey[1];
			FillRuleDlg();
			if (!Plgn.ChangeRule(Key, CalcContexts(), tbExpr.Text,
				(rblTag.SelectedIndex == 0) ? (-1) : 1, -1, ""))
				SetInfo(Resources.tiportal.AdminSpamRules_ErrEditText);
			gvLst.SelectedIndex--;
		}
		ShowRep();
	}

	protected void btnDownRule_Click(object sender, EventArgs e)
	{
		// Mirrors moving up: the last row cannot move down, the fifth argument is 1, and the
		// selection moves down one row.
		if (gvLst.SelectedIndex < (gvLst.Rows.Count - 1))
		{
			string Key = (string)gvLst.SelectedDataKey[1];
			FillRuleDlg();
			if (!Plgn.ChangeRule(Key, CalcContexts(), tbExpr.Text,
				(rblTag.SelectedIndex == 0) ? (-1) : 1, 1, ""))
				SetInfo(Resources.tiportal.AdminSpamRules_ErrEditText);
			gvLst.SelectedIndex++;
		}
		ShowRep();
	}

	protected void gvLst_RowCommand(object sender, GridViewCommandEventArgs e)
	{
		// The command argument, not the command name, picks the action; any other argument counts
		// as a plain select.
		if((string)e.CommandArgument == "EditRule") SelCmd = UCmd.Edit;
		else
			if ((string)e.CommandArgument == "DeleteRule") SelCmd = UCmd.Delete;
			else SelCmd = UCmd.Select;
	}

	protected void SetInfo(string strInfo)
	{
		lblNoInfo.Visible = true;
		lblNoInfo.ForeColor = System.Drawing.Color.Red;
		lblNoInfo.Text = strInfo;
	}

	protected void gvLst_RowDataBound(object sender, GridViewRowEventArgs e)
	{
		if (e.Row.RowType == DataControlRowType.Header)
		{
			e.Row.Cells[1].Text = Resources.tiportal.Rep_ExprText;
			e.Row.Cells[2].Text = Resources.tiportal.AdminSpamRules_SearchInFields;
			e.Row.Cells[3].Text = Resources.tiportal.Rep_TagText;
		}
		else
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				string Delm = ", ";
				bool Cma = false;
				// Cell 2 holds the raw mask and is rewritten as captions in receiver, sender,
				// subject, content order with comma separators, so 13 gives receiver, sender and
				// content.
				int Cx = int.Parse(e.Row.Cells[2].Text);
				e.Row.Cells[2].Text = "";
				if ((Cx & 8) == 8)
				{ e.Row.Cells[2].Text += Resources.tiportal.Rep_Receiver; Cma = true; };
				if ((Cx & 4) == 4)
				{ if (Cma) e.Row.Cells[2].Text += Delm; e.Row.Cells[2].Text += Resources.tiportal.Rep_Sender; Cma = true; };
				if ((Cx & 2) == 2)
				{ if (Cma) e.Row.Cells[2].Text += Delm; e.Row.Cells[2].Text += Resources.tiportal.Rep_Subject; Cma = true; };
				if ((Cx & 1) == 1)
				{ if (Cma) e.Row.Cells[2].Text += Delm; e.Row.Cells[2].Text += Resources.tiportal.Rep_Content; Cma = true; };

				Image img = new Image();
				// Tags 1, 0 and -1 pick the allow, undefined and block icons; any other value adds
				// an image with no URL.
				int itag = int.Parse((string)DataBinder.Eval(e.Row.DataItem, "tag"));
				switch (itag)
				{
					case 1: img.ImageUrl = strGoodUrl; break;
					case 0: img.ImageUrl = strUnDefUrl; break;
					case -1: img.ImageUrl = strBadUrl; break;
				}
				e.Row.Cells[3].Controls.Add(img);
				e.Row.Cells[3].HorizontalAlign = HorizontalAlign.Center;
			}
	}
	protected void gvLst_PageIndexChanged(object sender, EventArgs e)
	{
		gvLst.SelectedIndex = 0;
		ShowRep();
	}
}
