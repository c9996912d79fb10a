/*
 * Admin report that lists mail messages from the anti-spam plugin for a period, filtered by
 * sender, receiver, subject, user and status and sorted by date. OnLoad checks admin rights and
 * whether the plugin is available, and hides the content if either check fails. The overrides
 * InitParams, DoProfileComponent, DoShowRep and btnReset_Click plug the filter controls into
 * BasePages.BasePage. The grid's ObjectDataSource receives a TIASLetters built from the filters.
 * Row binding adds the header controls and status icons. imGood_Command tags the checked messages
 * through the plugin and rebinds, and the Trace row command moves to SMTPTrace.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Web.SessionState;
using System.Web.Profile;
using AjaxControlToolkit;
using GalleTia.Portal.Common.Parameters;

using TrafInsp;
using TIDataObjects;
using Image = System.Web.UI.WebControls.Image;

public partial class Admin_letters : BasePages.BasePage
{
    #region constants
    private const string strcGood = "good";
    private const string strcBad = "bad";
    /// <summary>
    /// imGood_Command acts only on this command name, and the tag value comes from the command
    /// argument.
    /// </summary>
    private const string strcCheck = "check";

    #endregion
    #region variables
    private ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();
    /// <summary>
    /// Assigned in OnLoad and again in imGood_Command before tagging.
    /// </summary>
    private tiantispam.ITIAntiSpamController Plgn;
    private string strGoodUrl = "~/Images/mail_good.gif";
    private string strUnDefUrl = "~/Images/mail_part.gif";
    private string strBadUrl = "~/Images/mail_block.gif";
    private string strStatusUrl = "~/Images/event.gif";
    private string cstrTraceUrl = "~/Images/good.gif";
    #endregion
    #region properties
    #endregion

    #region form events

    //-------------------------------------------------------------------
    protected override void OnLoad(EventArgs e)
    {
        Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminSmtpLetters);

        if (TIPortal.TI.IsAdmin())
        {
            try
            {
                // Any exception while fetching or casting the plugin shows the anti-spam-required
                // message, hides the content and returns before base.OnLoad.
                Plgn = (tiantispam.ITIAntiSpamController)Serv.GetPluginIntf(7);
            }
            catch
            {
                divInfo.InnerHtml = Resources.tiportal.Rep_ASNeeded;
                divCntx.Visible = false;
                return;
            }
            // base.OnLoad runs only on the first request of an admin with the plugin available;
            // postbacks skip it.
            if (!this.IsPostBack)
            {
                lblUser.Text = Resources.tiportal.Rep_ClientText + ":";
                base.OnLoad(e);
            }

        }
        else
        {
            TIPortal.PageUI.PutNoInfo(this.lblNoInfo);
            divCntx.Visible = false;
        }

    }
    //-------------------------------------------------------------------
    protected override void InitParams()
    {
        // Restores the default filters; status index 0 means any status and sort index 0 means
        // newest first, as CreateDataObject maps them.
        txtSender.Text = string.Empty;
        txtReceiver.Text = string.Empty;
        txtSubject.Text = string.Empty;
        ddlUser.SelectedIndex = 0;
        ddlStatusType.SelectedIndex = 0;
        ddlLettersSortType.SelectedIndex = 0;
    }
    //-------------------------------------------------------------------
    protected override void DoProfileComponent()
    {
        // The user list is filled only on the first request, after the reset; each filter control
        // is then passed to ProfileComponent with its current value on every request.
        if (!this.IsPostBack)
        {
            InitParams();
            TIPortal.GroupUI.FillddList(ddlUser, TIPortal.GroupUI.GetUserList("", false));
        }
        ProfileComponent(txtReceiver, txtReceiver.Text);
        ProfileComponent(txtSender, txtSender.Text);
        ProfileComponent(txtSubject, txtSubject.Text);
        ProfileComponent(ddlUser, ddlUser.SelectedIndex);
        ProfileComponent(ddlStatusType, ddlStatusType.SelectedIndex);
    }
    //-------------------------------------------------------------------
    protected TIASLetters CreateDataObject()
    {
        // Declared without new, so SpamLettersParams is a struct and every field must be assigned
        // before it is passed on.
        SpamLettersParams p;
        // The period bounds are sent in UTC; gvRep_RowDataBound converts row dates back to local
        // time.
        p.DateStart = this.Period.Start.ToUniversalTime();
        p.DateEnd = this.Period.End.ToUniversalTime();
        p.Guid = this.ddlUser.SelectedValue;
        // The first status item maps to int.MaxValue; any other item's value is parsed, for
        // example "1" gives 1.
        p.StatusType = (ddlStatusType.SelectedIndex == 0) ? int.MaxValue : int.Parse(ddlStatusType.SelectedValue);
        p.Sender = txtSender.Text;
        p.Receiver = txtReceiver.Text;
        p.Subject = txtSubject.Text;
        p.IsSortNew = ddlLettersSortType.SelectedIndex == 0;
        return new TIASLetters(p);
    }
    //-------------------------------------------------------------------
    protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
    {
        // Gives the data source an object built from the current filter values instead of letting
        // it construct one.
        e.ObjectInstance = CreateDataObject();
    }
    //-------------------------------------------------------------------
    protected override void DoShowRep()
    {
        // A new search always starts at the first page.
        this.gvRep.PageIndex = 0;
        ShowRep();
    }
    //-------------------------------------------------------------------
    protected void ShowRep()
    {
        // The profile is saved first so the page size read next matches it; the page DataBind then
        // makes the grid select through the ObjectDataSource.
        base.SaveProfile();
        this.gvRep.PageSize = base.MainProfile.RowsPerPage;
        this.DataBind();
        // With zero pages, both the header block and the footer are hidden; with one page, only
        // the header shows; with more pages, the footer also shows, placed absolutely at left 3px
        // under a master page whose file name contains "MasterPage2", and by margin-left 3px
        // otherwise.
        if (gvRep.PageCount > 0)
        {
            if (gvRep.PageCount < 2)
            {
                divHB.Visible = true;
                divFooter.Visible = false;
            }
            else
        {
            divHB.Visible = true;
            if (Page.MasterPageFile.Contains("MasterPage2"))
            {
                this.divFooter.Style.Remove("margin-left");
                this.divFooter.Style.Add("position", "absolute");
                this.divFooter.Style.Add("left", "3px");
            }
            else
            {
                this.divFooter.Style.Remove("position");
                this.divFooter.Style.Remove("left");
                this.divFooter.Style.Add("margin-left", "3px");
            }
            divFooter.Visible = true;
        }
        }
        else
        {
            divHB.Visible = false;
            divFooter.Visible = false;
        }
        pnlRep.Visible = true;
        lblCaption.Text = TIPortal.PageUI.GetLogCaption(TIPortal.PageUI.GetPeriod(Resources.tiportal.AdminAntispamTitle, this.Period.Start.ToString(), this.Period.End.ToString()), false);
    }
    protected void SetInfo(string strInfo)
    {
        lblNoInfo.Visible = true;
        lblNoInfo.ForeColor = Color.Red;
        lblNoInfo.Text = strInfo;
        return;
    }
    //-------------------------------------------------------------------
    protected void gvRep_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // Paging rebinds through ShowRep, which also saves the profile again.
        ShowRep();
    }

    protected void gvRep_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "Trace")
        {
            // Passes the period as short dates and the message id from the command argument to the
            // trace page.
            Server.Transfer("SMTPTrace.aspx?StartDate=" + Period.Start.ToShortDateString() + "&EndDate=" + Period.End.ToShortDateString() + "&MessId=" + e.CommandArgument);
        }
    }

    protected void gvRep_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // The header gets a select-all checkbox in cell 2, a status icon in cell 3 and a trace
        // icon in cell 7; these indexes must match the grid's column layout.
        if (e.Row.RowType == DataControlRowType.Header)
        {

            CheckBox chBoxAll = new CheckBox();
            chBoxAll.ID = "chBoxAll";
            chBoxAll.Attributes["OnClick"] = "return chBoxAll_OnClientClick(this)";
            e.Row.Cells[2].Controls.Add(chBoxAll);

            Image img = new Image();
            img.ImageUrl = strStatusUrl;
            img.ToolTip = Resources.tiportal.Rep_TagText;
            e.Row.Cells[3].Controls.Add(img);

            Image imgT = new Image();
            imgT.ImageUrl = cstrTraceUrl;
            imgT.ToolTip = Resources.tiportal.Form_ShowTraceText;
            e.Row.Cells[7].Controls.Add(imgT);
        }

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The row date arrives as a string, is parsed, converted to local time and written to
            // cell 8.
            DateTime t = DateTime.Parse((string)DataBinder.Eval(e.Row.DataItem, "date")).ToLocalTime();
            
            e.Row.Cells[8].Text = t.ToShortDateString() + " " + t.ToShortTimeString();
            Image img = new Image();
            // A tag of 1 gives the good icon, 0 the part icon and -1 the block icon; any other
            // value leaves the image without a URL.
            int i = int.Parse((string)DataBinder.Eval(e.Row.DataItem, "tag"));
            switch (i)
            {
                case 1: img.ImageUrl = strGoodUrl; break;
                case 0: img.ImageUrl = strUnDefUrl; break;
                case -1: img.ImageUrl = strBadUrl; break;
            }

            e.Row.Cells[3].Controls.Add(img);
        }
    }

    protected void imGood_Command(object sender, CommandEventArgs e)
    {
        Plgn = (tiantispam.ITIAntiSpamController)Serv.GetPluginIntf(7);
        if ((e.CommandName == strcCheck) && gvRep.Rows.Count > 0)
        {
            // Each row is searched in cell 2 for the "chbChange" checkbox; rows without one, or
            // with it unchecked, are skipped, and checked rows are tagged by their data key with
            // the integer command argument.
            for (int i = 0; i < gvRep.Rows.Count; i++)
            {
                CheckBox chBx = null;
                foreach (Control ctrl in gvRep.Rows[i].Cells[2].Controls)
                {
                    if (ctrl.ID == "chbChange")
                    {
                        chBx = (CheckBox)ctrl;
                        break;
                    }
                }

                if (chBx != null  && chBx.Checked)
                {
                    Plgn.TagMessage((string)gvRep.DataKeys[i].Value, Int32.Parse((string)e.CommandArgument));
                }
            }

            // Rebinds so the new tags show at once.
            ShowRep();
        }
    }
    //-------------------------------------------------------------------
    protected override void btnReset_Click(object sender, EventArgs e)
    {
        // Filters are cleared before the base reset handler runs.
        InitParams();
        base.btnReset_Click(sender,e);
    }

    #endregion
}
