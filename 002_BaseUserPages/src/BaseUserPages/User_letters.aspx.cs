/*
 * Shows the signed-in user's anti-spam mail letters in a filtered, paged grid and lets them retag
 * selected letters. OnLoad obtains the anti-spam plugin from the service and checks the user's
 * license, and it hides the content area if either step fails. CreateDataObject turns the period
 * and filter controls into query parameters for the grid's data source. ShowRep saves the profile,
 * rebinds, and sets header and footer visibility from the page count. imGood_Command tags each
 * checked row through the plugin and then rebinds, so retagged letters show their new status
 * icons.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using GalleTia.Portal.Common.Parameters;
using TIDataObjects;
using TrafInsp;
using Interop.TIAntiSpam;
using System.Web.Profile;

public partial class User_letters : BasePages.BaseUserPage
{
    #region базовое        
    private TrafInsp.ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    private IPermissions Perm = TIIdentity.Current.Permissions();
    /// <summary>
    /// Of the three command-name constants, only strcCheck is compared in the shown code, in
    /// imGood_Command.
    /// </summary>
    private const string strcGood = "good";
    private const string strcBad = "bad";
    private const string strcCheck = "check";
    private string UserID;
    private ITIAntiSpamController Plgn;

    private string strGoodUrl = "~/Images/mail_good.gif";
    private string strUnDefUrl = "~/Images/mail_part.gif";
    private string strBadUrl = "~/Images/mail_block.gif";
    private string strStatusUrl = "~/Images/event.gif";
    private string cstrTraceUrl = "~/Images/good.gif";

    #region методы страницы

    /// <summary>
    /// Both a failed plugin lookup and a missing license return before base.OnLoad, so in those
    /// cases the report machinery in the base page never runs.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        bool bIsLic = false;

        UserID = Perm.TIUserGUID().ToUpper();
        this.Master.Page.Title = TIPortal.PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminSmtpLetters);
        if (TIPortal.TI.IsUser())
        {
            try
            {
                int aTID = 7;
                // Stores whether the identity is a portal user and whether its level is above
                // plain user. Later requests read these from the session.
                Session["USpamLetters_Load"] = TIIdentity.Current.IsTIUser();
                Session["USpamLetters_Admin"] = TIIdentity.Current.PermLevel != APIPermLevel.atUser;
                TIIdentity.Current.ElevatePerm();
                // ElevatePerm runs before the plugin lookup. Any exception in this block is
                // treated as the anti-spam component being unavailable.
                Plgn = (ITIAntiSpamController)Serv.GetPluginIntf(aTID);
            }
            catch
            {
                divInfo.InnerHtml = Resources.tiportal.Rep_ASNeeded;
                divCntx.Visible = false;
                return;
            }            
            bIsLic = Plgn.CheckUserLicense(UserID);
            if (!bIsLic)
            {
                divInfo.InnerHtml = Resources.tiportal.ASNeeded;
                divCntx.Visible = false;
                return;
            }
            // The base load runs only on the first request. Postbacks rely on control state and
            // the event handlers instead.
            if (!IsPostBack)
            {                
                base.OnLoad(e);
            }
        }
        else
        {
            TIPortal.PageUI.PutNoInfo(lblNoInfo);
            divCntx.Visible = false;
        }
    }

    /// <summary>
    /// Clears the text filters and resets both drop-downs to their first item. In CreateDataObject,
    /// that first item means "any status" and "newest first".
    /// </summary>
    protected override void InitParams()
    {
        txtSender.Text = String.Empty;
        txtReceiver.Text = String.Empty;
        txtSubject.Text = String.Empty;

        ddlStatusType.SelectedIndex = 0;
        ddlLettersSortType.SelectedIndex = 0;
    }

    /// <summary>
    /// Defaults are applied only on the first request, before the current values are registered
    /// with the profile. The sort drop-down is not registered.
    /// </summary>
    protected override void DoProfileComponent()
    {
        if (!IsPostBack)
        {
            InitParams();
        }
        ProfileComponent(txtReceiver, txtReceiver.Text);
        ProfileComponent(txtSender, txtSender.Text);
        ProfileComponent(txtSubject, txtSubject.Text);
        ProfileComponent(ddlStatusType, ddlStatusType.SelectedIndex);
    }

    #endregion
    #endregion

    #region таблица SmtpLetters

    /// <summary>
    /// Dates are converted to UTC for the query. A status index of 0 becomes Int32.MaxValue, which
    /// stands for "no status filter"; otherwise the selected value must parse as an int.
    /// </summary>
    protected TIASLetters CreateDataObject()
    {       
        SpamLettersParams dbParams;
        DateTime dt = Period.Start;
        dbParams.DateStart = dt.ToUniversalTime();
        dbParams.DateEnd = Period.End.ToUniversalTime();
        dbParams.Guid = UserID;
        dbParams.StatusType = ddlStatusType.SelectedIndex == 0 ? 
                                Int32.MaxValue : Int32.Parse(ddlStatusType.SelectedValue);
        dbParams.Sender = txtSender.Text;
        dbParams.Receiver = txtReceiver.Text;
        dbParams.Subject = txtSubject.Text;
        dbParams.IsSortNew = ddlLettersSortType.SelectedIndex == 0;
        return new TIASLetters(dbParams);
    }

    /// <summary>
    /// Gives the ObjectDataSource a TIASLetters built from the current filters instead of letting
    /// it construct its own.
    /// </summary>
    protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
    {
        e.ObjectInstance = CreateDataObject();
    }
  #endregion

    #region управление

    protected override void DoShowRep()
    {
        gvRep.PageIndex = 0;
        ShowRep();
    }

    /// <summary>
    /// PageCount 0 hides the header bar and the footer. PageCount 1 shows only the header bar. Two
    /// or more pages also show the footer, with its positioning styles chosen by whether the master
    /// page file name contains "MasterPage2".
    /// </summary>
    protected void ShowRep()
    {
        SaveProfile();
        gvRep.PageSize = base.MainProfile.RowsPerPage;
        DataBind();
        if (gvRep.PageCount == 0)
        {
            divHB.Visible = false;
            divFooter.Visible = false;
        }
        else if (gvRep.PageCount < 2)
        {
            divHB.Visible = true;
            divFooter.Visible = false;
        }
        else
        {
            divHB.Visible = true;
            if (Page.MasterPageFile.Contains("MasterPage2"))
            {
                divFooter.Style.Remove("margin-left");
                divFooter.Style.Add("position", "absolute");
                divFooter.Style.Add("left", "3px");
            }
            else
            {
                divFooter.Style.Remove("position");
                divFooter.Style.Remove("left");
                divFooter.Style.Add("margin-left", "3px");
            }
            divFooter.Visible = true;
        }
        pnlRep.Visible = true;
        lblCaption.Text = TIPortal.PageUI.GetLogCaption(TIPortal.PageUI.GetPeriod(Resources.tiportal.AdminAntispamTitle, Period.Start.ToString(), Period.End.ToString()),
            false);
    }

    protected void SetInfo(string strInfo)
    {
        lblNoInfo.Visible = true;
        lblNoInfo.ForeColor = System.Drawing.Color.Red;
        lblNoInfo.Text = strInfo;
    }

    /// <summary>
    /// Rebinds through ShowRep, which also saves the profile and recomputes visibility.
    /// </summary>
    protected void gvRep_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        ShowRep();
    }
    #endregion

    #region гридвью

    protected void gvRep_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        // Carries the current period and the row's command argument, used as the message id, into
        // the trace page's query string.
        if (e.CommandName == "Trace")
            Server.Transfer(@"uSMTPTrace.aspx?StartDate=" + Period.Start.ToShortDateString()
                + "&EndDate=" + Period.End.ToShortDateString() + "&MessId=" + e.CommandArgument);
    }

    protected void gvRep_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // The header row gets a select-all checkbox in cell 2, which calls the client script
        // chBoxAll_OnClientClick. It also gets a status icon in cell 3 and a trace icon in cell 7.
        if (e.Row.RowType == DataControlRowType.Header)
        {
            //настраиваем CheckBoxApplyAll
            CheckBox cbAll = new CheckBox();
            cbAll.ID = "chBoxAll";
            cbAll.Attributes["OnClick"] = "return chBoxAll_OnClientClick(this)";
            e.Row.Cells[2].Controls.Add(cbAll);

            //настраиваем изображение статуса
            Image im1 = new Image();
            im1.ImageUrl = strStatusUrl;
            im1.ToolTip = Resources.tiportal.Rep_TagText;

            e.Row.Cells[3].Controls.Add(im1);

            //настраиваем изображение Трассировки
            Image im3 = new Image();
            im3.ImageUrl = cstrTraceUrl;
            im3.ToolTip = Resources.tiportal.Form_ShowTraceText;

            e.Row.Cells[7].Controls.Add(im3);
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The "date" field must be a parseable date string. It is shown in cell 8 in local
            // time, wrapped in nobr so the date and time stay on one line.
            DateTime dtTime = DateTime.Parse((string)DataBinder.Eval(e.Row.DataItem, "date"));
            DateTime dtLocal = dtTime.ToLocalTime();
            e.Row.Cells[8].Text ="<nobr>" + dtLocal.ToShortDateString() + " " + dtLocal.ToShortTimeString()+"</nobr>";            

            Image im = new Image();
            int iTag = Int32.Parse((string)DataBinder.Eval(e.Row.DataItem, "tag"));
            // Tags 1, 0 and -1 map to the good, undefined and blocked icons. Any other value adds
            // an image with no URL.
            switch (iTag)
            {
                case 1:
                    im.ImageUrl = strGoodUrl;
                    break;
                case 0:
                    im.ImageUrl = strUnDefUrl;
                    break;
                case -1:
                    im.ImageUrl = strBadUrl;
                    break;
            }
            e.Row.Cells[3].Controls.Add(im);
        }
    }

    protected void imGood_Command(object sender, CommandEventArgs e)
    {
        // The plugin is fetched again with the same id used in OnLoad before any rows are tagged.
        Plgn = (ITIAntiSpamController)Serv.GetPluginIntf(7);
        if (e.CommandName == strcCheck && gvRep.Rows.Count > 0)
        {
            CheckBox cb;
            for (int i = 0; i < gvRep.Rows.Count; i++)
            {
                cb = null;
                // Looks for the per-row checkbox named "chbChange" in cell 2. A row without it is
                // skipped.
                foreach (Control obj in gvRep.Rows[i].Cells[2].Controls)
                    if (obj.ID == "chbChange")
                    {
                        cb = (CheckBox)obj;
                        break;
                    }
                if (cb != null && cb.Checked)
                    Plgn.TagMessage((string)gvRep.DataKeys[i].Value, Int32.Parse((string)e.CommandArgument));
            }
            ShowRep();
        }
    }

    /// <summary>
    /// Clears this page's filters first, then lets the base reset run.
    /// </summary>
    protected override void btnReset_Click(object sender, EventArgs e)
    {
        InitParams();
        base.btnReset_Click(sender, e);
    }

    #endregion
}
