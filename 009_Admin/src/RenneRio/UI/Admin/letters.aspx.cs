/*
 * Lists mail letters from the server's antispam plugin for a period and lets an administrator tag
 * them good or bad. OnLoad obtains the plugin interface and, on the first request, fills the tag
 * filter and the legend. The ObjectDataSource gets a TIASLetters object built from the period,
 * converted to UTC, and from the tag filter. Row binding adds the select-all checkbox, status
 * icons and local dates. Row commands and the legend buttons call TagMessage with 1 or -1, or with
 * the button's argument, and then rebind through ShowRep.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using TIDataObjects;
using TIPortal;
using BasePages;
using TrafInsp;
using Resources;
using tiantispam;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Admin_letters : BasePage
{
    private ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    /// <summary>
    /// Icons for tag values 1 (good), 0 (undefined) and -1 (bad), used in the legend and in each
    /// row.
    /// </summary>
    private string strGoodUrl = "~/Images/allow_rule.gif";
    private string strUnDefUrl = "~/Images/excl.gif";
    private string strBadUrl = "~/Images/block_rule.gif";
    private string strStatusUrl = "~/Images/event.gif";
    private string strAffix = " - ";
    private string[] strNameArr = new string[] { tiportal.Rep_Sender, 
        tiportal.Rep_Subject, tiportal.Rep_Receiver,
        tiportal.Rep_DateTitle };

    /// <summary>
    /// Command names compared with CommandName in gvRep_RowCommand and imGood_Command.
    /// </summary>
    private const string strcGood = "good";
    private const string strcBad = "bad";
    private const string strcCheck = "check";

    private ITIAntiSpamController Plgn;

    /// <summary>
    /// base.OnLoad runs only for administrators whose plugin lookup succeeded; every other path
    /// returns or hides the content first.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        Master.Page.Title = PageUI.GetCaption(tiportal.MasterMenu_AdminSmtpLetters);
        gvRep.PageSize = MainProfile.RowsPerPage;     // Количество строк в таблице
        if (TI.IsAdmin())
        {
            try
            {
                // If the plugin cannot be obtained, its exception message is shown in red and the
                // page content is hidden.
                Plgn = (ITIAntiSpamController)Serv.GetPluginIntf(TIServConstants.tiapilAntiSpam);
            }
            catch (Exception ex)
            {
                SetInfo(ex.Message);
                divCntx.Visible = false;
                return;
            }

            // The filter list is filled only on the first request; later postbacks keep it through
            // view state.
            if (!IsPostBack)
            {
                InitParams();
                ApplyDate12Options(this);
                
                lblStatusType.Text = tiportal.Rep_TagText + ":";
                // Все
                ddlStatusType.Items.Add(new ListItem(tiportal.Form_AllText, ""));
                ddlStatusType.Items.Add(new ListItem(tiportal.AdminAntispam_TagGood, "1"));
                ddlStatusType.Items.Add(new ListItem(tiportal.AdminAntispam_TagBad, "-1"));
                ddlStatusType.Items.Add(new ListItem(tiportal.AdminAntispam_TagNoDef, "0"));
                ddlStatusType.SelectedIndex = 0;

                lblSetStatus.Text = tiportal.AdminSpamRules_SetTagText + ":";
                lblSetStatus.Font.Bold = true;

                imGood.ImageUrl = strGoodUrl;
                lblGood.Text = strAffix + tiportal.AdminAntispam_TagGood;
                imBad.ImageUrl = strBadUrl;
                lblBad.Text = strAffix + tiportal.AdminAntispam_TagBad;
                imUnDef.ImageUrl = strUnDefUrl;
                lblUnDef.Text = strAffix + tiportal.AdminAntispam_TagNoDef;
            }
            base.OnLoad(e);
        }
        else
        {
            PageUI.PutNoInfo(lblNoInfo);
            divCntx.Visible = false;
        }
    }

    protected override void DoProfileComponent()
    {
        // The profile keeps the selected filter index and both period strings.
        ProfileComponent(ddlStatusType, ddlStatusType.SelectedIndex);

        // Cостояние таблицы параметров запроса
        ProfileComponent(Period.tbDateStart, Period.strDate1);
        ProfileComponent(Period.tbDateEnd, Period.strDate2);
    }

    protected TIASLetters CreateDataObject()
    {
        // Period strings are parsed with the current culture as local times and sent as UTC; the
        // "all" entry (index 0) is passed as int.MaxValue.
        return new TIDataObjects.TIASLetters(
        Serv,
        gvRep,
        DateTime.Parse(Period.strDate1).ToUniversalTime(),
        DateTime.Parse(Period.strDate2).ToUniversalTime(),
        (((ddlStatusType.SelectedIndex == 0) ? int.MaxValue : int.Parse(ddlStatusType.SelectedValue))));
    }

    protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
    {
        e.ObjectInstance = CreateDataObject();
    }

    protected void ShowRep()
    {
        // Binding runs first, so the caption and the Rows.Count check below see the freshly loaded
        // page of rows.
        this.DataBind();
        pnlRep.Visible = true;
        gvRep.Caption = PageUI.GetPeriod(tiportal.AdminAntispamTitle, Period.strDate1, Period.strDate2);
        // The caption is wrapped in a table row spanning every column and styled as lbtitle.
        gvRep.Caption = "<tr><td colspan='" + gvRep.Columns.Count + "' class='lbtitle'>" + gvRep.Caption + "</td></tr>";
        // Bulk tagging commands are shown only when the current page has rows.
        divCmd.Visible = (gvRep.Rows.Count > 0) ? true : false;
    }

    protected void SetInfo(string strInfo)
    {
        lblNoInfo.Visible = true;
        lblNoInfo.ForeColor = System.Drawing.Color.Red;
        lblNoInfo.Text = strInfo;
    }

    protected void gvRep_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        ShowRep();
    }

    protected void gvRep_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        // CommandArgument carries the message key; only the good and bad commands tag, any other
        // command just rebinds.
        Plgn = (ITIAntiSpamController)Serv.GetPluginIntf(TIServConstants.tiapilAntiSpam);
        if (e.CommandName == strcGood)
        {
            Plgn.TagMessage(e.CommandArgument.ToString(), 1); // Хороший
        }
        else if (e.CommandName == strcBad)
        {
            Plgn.TagMessage(e.CommandArgument.ToString(), -1); // Плохой
        }
        ShowRep();
    }

    protected void gvRep_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Ищем заголовок
        if (e.Row.RowType == DataControlRowType.Header)
        {
            // The select-all checkbox in header cell 2 is handled in the browser by
            // chBoxAll_OnClientClick.
            CheckBox chbAll = new CheckBox();
            chbAll.ID = "chBoxAll";
            chbAll.Attributes["OnClick"] = "return chBoxAll_OnClientClick(this)";
            e.Row.Cells[2].Controls.Add(chbAll);

            // Статус
            Image imStatus = new Image();
            imStatus.ImageUrl = strStatusUrl;
            imStatus.ToolTip = tiportal.Rep_TagText;
            e.Row.Cells[3].Controls.Add(imStatus);
        }

        // Если найдены данные(строки)
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The stored date string is read as UTC and shown in local time in cell 7.
            DateTime dt = DateTime.Parse((string)DataBinder.Eval(e.Row.DataItem, "date")).ToLocalTime();
            e.Row.Cells[7].Text = dt.ToShortDateString() + " " + dt.ToShortTimeString();

            Image imStatus = new Image();
            int tag = int.Parse((string)DataBinder.Eval(e.Row.DataItem, "tag"));
            // A tag other than 1, 0 or -1 leaves the status image without a URL.
            switch (tag)
            {
                case 1:
                    imStatus.ImageUrl = strGoodUrl;
                    break;
                case 0:
                    imStatus.ImageUrl = strUnDefUrl;
                    break;
                case -1:
                    imStatus.ImageUrl = strBadUrl;
                    break;
            }
            e.Row.Cells[3].Controls.Add(imStatus);
        }
    }

    protected override void DoShowRep()
    {
        gvRep.PageIndex = 0;
        ShowRep();
    }

    /// <summary>
    /// For the "check" command, each row on the current page whose chbChange checkbox in cell 2 is
    /// ticked is tagged with the button's CommandArgument. The message key is taken from DataKeys
    /// at the same index.
    /// </summary>
    protected void imGood_Command(object sender, CommandEventArgs e)
    {
        Plgn = (ITIAntiSpamController)Serv.GetPluginIntf(TIServConstants.tiapilAntiSpam);
        if (e.CommandName == strcCheck)
        {
            if (gvRep.Rows.Count > 0)
            {
                CheckBox ctrl;
                for (int i = 0; i < gvRep.Rows.Count; i++)
                {
                    ctrl = null;
                    // The checkbox is found by ID among the cell's controls; rows without it are
                    // skipped.
                    foreach (Control cs in gvRep.Rows[i].Cells[2].Controls)
                    {
                        if (cs.ID == "chbChange")
                        {
                            ctrl = (CheckBox)cs;
                            break;
                        }
                    }

                    if (ctrl != null && ctrl.Checked)
                    {
                        Plgn.TagMessage((string)gvRep.DataKeys[i].Value, int.Parse((string)e.CommandArgument));
                    }
                }
                ShowRep();
            }
        }
    }

    protected void gvRep_Sorting(object sender, GridViewSortEventArgs e)
    {
    }

    protected void ddlStatusType_SelectedIndexChanged(object sender, EventArgs e)
    {
        ShowRep();
    }
}
