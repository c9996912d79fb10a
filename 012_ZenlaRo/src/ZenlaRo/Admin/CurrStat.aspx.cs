/*
 * Builds an admin report of current traffic statistics in a paged grid. OnLoad fills captions and
 * dropdowns on the first request, DoProfileComponent ties the controls to the profile, and ShowRep
 * saves the profile and binds the grid when the hidden view field asks for the table. During
 * binding, the object data source gets its data object from ods_ObjectCreating, which maps the
 * chosen report type and list entry to query parameters. The header row then reads maxima and the
 * unit from that object, and each data row draws a receive bar and a host link. FillDdList2
 * refills the second dropdown whenever the report type changes, because its content depends on
 * that type.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Web;
using System.Drawing;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using AjaxControlToolkit;

using System.Data;
using TIFormattedDataObjects;
using TrafInsp;
using TIPortal;
using BasePages;

public partial class Admin_CurrStat : BasePage
{
    ITrafInspAdmin Serv = TIIdentity.Current.TIService();
    /// <summary>
    /// Values of the hidden view field; ShowRep binds the grid only for svTable and hides it for
    /// anything else.
    /// </summary>
    private const string svTable = "svTable";
    private const string svGisto = "svGisto";
    private const string svCircle = "svCircle";

    /// <summary>
    /// Entry passed to the data object; null when entry 0 of ddList2 is chosen.
    /// </summary>
    private string ObjID = null;
    private APIListType altType;
    /// <summary>
    /// Unit text for the grid caption, filled from the data object while the header row binds.
    /// </summary>
    private string strUnit;
    private ulong ulMax = (ulong) 0;
    /// <summary>
    /// Receive maximum that scales every row's bar; set by the header row before any data row
    /// binds.
    /// </summary>
    private ulong ulMaxSort;
    private ulong ulfactor = 1;

    /// <summary>
    /// Kept in a field so RowDataBound reads maxima and unit from the same instance the data source
    /// uses.
    /// </summary>
    private CurrStatFormattedData dataobject;

    protected override void OnLoad(EventArgs e)
    {
        Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminCurrStat);
        // Non-admins get only a no-info message, and the whole content block is hidden.
        if (TI.IsAdmin())
        {
            // Captions and list items are added only on the first request, so postbacks do not add
            // them a second time.
            if (!IsPostBack)
            {
                lblParam.Text = Resources.tiportal.Form_ParamTitle;

                lblTypeRepTitle.Text = Resources.tiportal.Form_RepTypeTitle + ":";
                // SetParameters and FillDdList2 read the report type by index, so positions 0 to 3
                // must keep this order.
                ddListTypeRep.Items.Add(Resources.tiportal.Rep_ClientText);
                ddListTypeRep.Items.Add(Resources.tiportal.Form_CtrlAccount);
                ddListTypeRep.Items.Add(Resources.tiportal.Form_InfAccount);
                ddListTypeRep.Items.Add(Resources.tiportal.Form_PolViolation);
                
                btnRefresh.Visible = true;
                btnRefresh.Text = Resources.tiportal.Form_btnRefreshText;

                lblLocIP.Text = Resources.tiportal.Rep_ShowLocIP + ":";
                lblPackets.Text = Resources.tiportal.Rep_ShowPackets + ":";
                lblExtInfo.Text = Resources.tiportal.Rep_ExtInfo + ":";

                lblUnit.Text = Resources.tiportal.Form_UnitText + ":";
                ddlUnit.Items.Add(new ListItem(Resources.tiportal.Rep_AutoText, "")); // Авто
                ddlUnit.Items.Add(new ListItem(Resources.tiportal.Form_ByteText, "Byte"));
                ddlUnit.Items.Add(new ListItem(Resources.tiportal.Form_KbText, "Kb"));
                ddlUnit.Items.Add(new ListItem(Resources.tiportal.Form_MbText, "Mb"));
                ddlUnit.Items.Add(new ListItem(Resources.tiportal.Form_GbText, "Gb"));
                ddlUnit.SelectedIndex = 0;

                // Below full admin level the report type dropdown is disabled, so the user cannot
                // switch the type.
                if(TIIdentity.Current.PermLevel != APIPermLevel.Admin)
                    ddListTypeRep.Enabled = false;

                // base.OnLoad is reached only on an admin's first request.
                base.OnLoad(e);
            }
        }
        else
        {
            PageUI.PutNoInfo(lblNoInfo);
            divCntx.Visible = false;
        }
    }

    protected override void InitParams()
    {
        // Remembered because ddList2 needs refilling only when its content was built for another
        // report type.
        bool blChange = (ddListTypeRep.SelectedIndex != 0);
        ddListTypeRep.SelectedIndex = 0;
        ddlUnit.SelectedIndex = 0;
        if (blChange) FillDdList2();
        ddList2.SelectedIndex = 0;
        cbLocIP.Checked = false;
        cbPackets.Checked = false;
        cbExtInfo.Checked = false;
    }

    protected override void btnReset_Click(object sender, EventArgs e)
    {
        InitParams();
        base.btnReset_Click(sender, e);
        // After a reset the grid stays hidden until a report is requested again.
        gvRepNetStat.Visible = false;
    }

    protected override void DoProfileComponent()
    {
        // The report type is handled first because FillDdList2 picks ddList2's content from
        // ddListTypeRep.SelectedIndex, and ddList2's index is handled only after that list is
        // filled.
        ProfileComponent(ddListTypeRep, ddListTypeRep.SelectedIndex);
        if (!IsPostBack)
            FillDdList2();
        ProfileComponent(ddList2, ddList2.SelectedIndex);

        ProfileComponent(cbPackets, cbPackets.Checked);

        ProfileComponent(cbLocIP, cbLocIP.Checked);

        ProfileComponent(ddlUnit, ddlUnit.SelectedIndex);
        
        ProfileComponent(cbExtInfo, cbExtInfo.Checked);
    }


    private void SetParameters()
    {
        // An index outside 0 to 3 leaves altType as it was.
        switch (ddListTypeRep.SelectedIndex)
        {
            case 0:
                altType = APIListType.ClientList;
                break;
            case 1:
                altType = APIListType.ExtCountCtrlList;
                break;
            case 2:
                altType = APIListType.ExtCountInfList;
                break;
            case 3:
                altType = APIListType.PolViolationList;
                break;
        }
        // Entry 0 of ddList2 stands for no specific client or account.
        if (ddList2.SelectedIndex == 0)
            ObjID = null;
        else
            ObjID = ddList2.SelectedValue;
    }

    protected CurrStatFormattedData CreateDataObject()
    {
        SetParameters();
        // SetParameters runs first so ObjID and altType reflect the current selections.
        return new CurrStatFormattedData(ObjID, altType, ddlUnit, cbPackets, ddListTypeRep, TIUserPages());
    }

    protected void ods_ObjectCreating(object sender,
        ObjectDataSourceEventArgs e)
    {
        dataobject = CreateDataObject();
        e.ObjectInstance = dataobject;
    }

    private void ShowRep(HiddenField stView)
    {
        gsView = stView;

        SaveProfile();
        // Columns 8 and 10 to 12 are shown only when their check boxes are set.
        if (stView.Value == svTable)
        {
            gvRepNetStat.Columns[8].Visible = cbLocIP.Checked;
            gvRepNetStat.Columns[10].Visible = cbExtInfo.Checked;
            gvRepNetStat.Columns[11].Visible = cbExtInfo.Checked;
            gvRepNetStat.Columns[12].Visible = cbExtInfo.Checked;

            gvRepNetStat.PageSize = MainProfile.RowsPerPage; // Число строк на страницу
            // Binding comes before the caption is built because strUnit is set only while the
            // header row binds.
            DataBind();
            gvRepNetStat.Caption = Resources.tiportal.MasterMenu_UserCurrStat + ", " + strUnit;
            gvRepNetStat.Caption = PageUI.GetLogCaption(gvRepNetStat.Columns.Count, gvRepNetStat.Caption, false);
            gvRepNetStat.Visible = true;
        }
        else
        {
            // стереть объекты GridView
            gvRepNetStat.Visible = false;
        }
    }

    protected void gvRepNetStat_PageIndexChanging(Object sender,
       GridViewPageEventArgs e)
    {
        // Paging rebinds through ShowRep with the stored view field.
        ShowRep(gsView);
    }

    protected void gvRepNetStat_RowDataBound(Object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            // The header binds before any data row, so these maxima are ready when each row's bar
            // width is computed.
            ulong ulRx = dataobject.MaxRx;
            ulong ulTx = dataobject.MaxTx;
            
            ulMax = (ulRx < ulTx) ? ulTx : ulRx;
            strUnit = dataobject.Unit;
            ulMaxSort = ulRx;
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string strRxBytes = (string)DataBinder.Eval(e.Row.DataItem, "RxBytes");
            double dRx = 0;
            // A value that does not parse leaves dRx at 0, which gives an empty bar.
            Double.TryParse(strRxBytes, out dRx);

            string strTxBytes = (string)DataBinder.Eval(e.Row.DataItem, "TxBytes");
            double dTx = 0;
            Double.TryParse(strTxBytes, out dTx);

            double R = 0;
            double iMaxSort = ulMaxSort;
            System.Web.UI.WebControls.Image imgR1 = new System.Web.UI.WebControls.Image();
            imgR1.ImageUrl = "~/Images/rx.gif";
            // Width on a 50-pixel scale: dRx 250 with ulMaxSort 1000 gives R 12.5, so the rx image
            // is 12 wide and the white filler 38.
            R = dRx / iMaxSort * 50;

            // Below 1 no rx image is added; above 50 its width is capped at 50.
            if (R >= 1)
            {
                imgR1.Height = 7;
                if (R <= 50)
                {
                    imgR1.Width = (int)R;
                }
                else
                {
                    imgR1.Width = 50;
                }
                imgR1.BorderColor = Color.Black;
                imgR1.BorderWidth = 1;

                e.Row.Cells[0].Controls.Add(imgR1);
            }
            // The white filler pads the bar to 50; when no rx image was drawn it also takes the
            // left border so the frame stays closed.
            if (R < 50)
            {
                System.Web.UI.WebControls.Image white = new System.Web.UI.WebControls.Image();
                white.ImageUrl = "~/Images/white.gif";
                white.Height = 7;
                white.Width = 50 - (int)R;
                white.BorderColor = Color.Black;
                white.Style.Add("border-top", "1px solid black");
                white.Style.Add("border-right", "1px solid black");
                white.Style.Add("border-bottom", "1px solid black");
                if (R < 1)
                    white.Style.Add("border-left", "1px solid black");
                e.Row.Cells[0].Controls.Add(white);
            }

            string strHost = (string)DataBinder.Eval(e.Row.DataItem, "Host");
            string strHostPort = (string)DataBinder.Eval(e.Row.DataItem, "PeerPort");
            string strHostHref = strHost;
            if (strHost.Trim().Length > 0)
            {
                if (!strHost.StartsWith("http://"))
                    strHostHref = "http://" + strHost;
                if (strHostPort != String.Empty)
                    strHostHref += ":" + strHostPort;
            }
            HyperLink HostLink = new HyperLink();
            // The link text is HTML-encoded, while the target is built from the raw host.
            HostLink.Text = HttpUtility.HtmlEncode(strHost);
            HostLink.NavigateUrl = strHostHref;
            HostLink.Target = "_blank";
            e.Row.Cells[2].Controls.Add(HostLink);
        }
    }

    protected void SetUsers()
    {
            lblList2Title.Text = Resources.tiportal.Rep_ClientText + ":";
            // The client list comes from GroupUI with an empty group argument, and PageUI then
            // appends an unknown-user entry.
            GroupUI.FillddList(ddList2, GroupUI.GetUserList("", false));
            PageUI.AddUnknownUser(ddList2.Items);
    }

    protected void SetExtCount(APIListType ExtCountType)
    {
        lblList2Title.Text = Resources.tiportal.Form_AccountTitle + ":";
        CommonUtil.CopyItems(ddList2.Items, GroupUI.GetExtCountList(ExtCountType));
    }

    protected void FillDdList2()
    {
        // Types 0 and 3 share the client list; types 1 and 2 load the matching account list.
        if (ddListTypeRep.SelectedIndex == 0 || ddListTypeRep.SelectedIndex == 3)
            SetUsers();
        else if (ddListTypeRep.SelectedIndex == 1)
            SetExtCount(APIListType.ExtCountCtrlList);
        else if (ddListTypeRep.SelectedIndex == 2)
            SetExtCount(APIListType.ExtCountInfList);
    }

    protected void ddlTypeRep_Index_Changed(object sender, System.EventArgs e)
    {
        // Cleared first so ddList2 holds only entries for the newly chosen type.
        ddList2.Items.Clear();
        FillDdList2();

        gvRepNetStat.Visible = false;
        // The grid is hidden, then ShowRep rebuilds it only if the stored view asks for the table.
        ShowRep(gsView);
    }
    
    protected void btnRefresh_Click(object sender, System.EventArgs e)
    {
        ShowRep(gsView);
    }
}
