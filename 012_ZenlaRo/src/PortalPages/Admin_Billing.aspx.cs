/*
 * Drives an admin billing page where the user walks a hierarchy of groups and clients and sees
 * either a table of money figures per item or a billing report grid. The hidden field hfShowObject
 * switches between the two modes: "Pnl" shows the hand-built table tblContent and "Rep" shows
 * pBillingRep. The hidden field hfObjectType holds the navigation path as brace-delimited GUIDs
 * joined together, and the last GUID is the current level. Dropdown and link handlers update the
 * path and the selections, then call FillPnlSummary, which rebuilds the table rows as link buttons
 * and may run Summary to fill in the money columns. InitPanel runs on every load, so the link
 * buttons created at run time exist again on postback and their Click events can be raised.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Linq;
using System.Web.Profile;

using TIPortal;
using BasePages;

using ASP;
using TrafInsp;
using GalleTia.Portal.UI.Controls;
using eWorld.UI;

/// <summary>
/// The interface marks the page as needing read/write session access. State between requests is
/// kept in the two hidden fields and the dropdown selections.
/// </summary>
public class Admin_Billing : BillUI, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// strRight right-aligns the money cells, and strFF2 formats numbers with two decimals (3.5
    /// becomes 3.50). cstrPnl and cstrRep are the two values hfShowObject holds.
    /// </summary>
    const string strRight = "right", strFF2 = "f2", cstrPnl = "Pnl", cstrRep = "Rep";
    /// <summary>
    /// Number of leading cells in each table row, the icon and the link, that come before the money
    /// columns. Money value k goes to cell k + 2, and the totals caption cell spans these two.
    /// </summary>
    const int iColSpan = 2;

    protected Label lblNoInfo;
    protected AjaxControlToolkit.ToolkitScriptManager ScriptManager1;
    protected ImageButton imgParam;
    protected Label lblParam;
    protected Panel pnlParamHeader;
    protected DateTimePeriod Period;
    protected Label lblUserGroup;
    protected DropDownList ddlUserGroup;
    protected Label lblUser;
    protected DropDownList ddlUser;
    protected Label lblFlags;
    protected DropDownList ddlFlags;
    protected Panel Panel1;
    protected Button btBuildReport;
    protected Button btnReset;
    protected Panel pnlParam;
    protected AjaxControlToolkit.CollapsiblePanelExtender cpePanel;
    /// <summary>
    /// Navigation path, such as "{G}{U}" for client U inside group G. An empty value means the root
    /// level.
    /// </summary>
    protected HiddenField hfObjectType;
    protected LinkButton lbtnGoHome;
    protected LinkButton lbtnGoUpLevel;
    protected Button btnSumm;
    protected CheckBox cbCalcSumm;
    protected HtmlTable tblParam;
    protected Label lblHeader;
    protected Label lblPay;
    protected Label lblSumm;
    protected Label lblBal;
    protected Label lblUnit;
    protected HtmlTable tblContent;
    protected Panel pnlSummary;
    /// <summary>
    /// Current mode, either cstrPnl (table) or cstrRep (report). FillPnlSummary, InitParams and the
    /// handlers read and set it.
    /// </summary>
    protected HiddenField hfShowObject;
    protected ObjectDataSource ods;
    protected ReportingControl2 ReportingControl1;
    protected GridView gvRepBilling;
    protected Panel pBillingRep;
    protected HtmlGenericControl divCntx;

    private ITrafInspAdmin Serv = TIIdentity.Current.TIService();

    /// <summary>
    /// InitControls runs on every request before anything else. The first-request block then fills
    /// the lists and rebuilds the path, and InitPanel runs last on every request.
    /// </summary>
    protected override void OnLoad( EventArgs e )
    {
        InitControls(Resources.tiportal.MasterMenu_AdminBilling, lblNoInfo, ddlFlags, ddlUserGroup, ddlUser, Period.Start, Period.End, gvRepBilling, pBillingRep, hfShowObject, divCntx, TIUserPages());
        if (!IsPostBack)
        {
            // gruop/user initialization
            lblUserGroup.Text = Resources.tiportal.Form_GroupTitle + ":";
            GroupUI.FillGroupList(ddlUserGroup);
            // With no groups there is nothing to navigate, so a message is shown and the summary
            // panel is hidden. FillPnlSummary and Summary also return early in this case.
            if (ddlUserGroup.Items.Count == 0)
            {
                PageUI.SetInfo(lblNoInfo, Resources.tiportal.Form_ErrorNoUsers);
                pnlSummary.Visible = false;
            }

            lblUser.Text = Resources.tiportal.Rep_ClientText + ":";

            FillElements(this);

            // base.OnLoad is called only on the first request here, after the group list has been
            // filled.
            base.OnLoad(e);

            // Index 0 counts as the top entry. The path is built from the selected group, and when
            // a client is also selected, FillLevelsGuid overwrites it with that client's
            // parent-plus-client path.
            if (ddlUserGroup.SelectedIndex > 0)
            {
                FillLevelsGuid(ddlUserGroup.SelectedValue);

                if (ddlUser.SelectedIndex > 0)
                {
                    FillLevelsGuid(ddlUser.SelectedValue);
                }
            }
            
        }

        // Also runs on postbacks, where it recreates the link buttons that lnkBtn_Click depends
        // on.
        InitPanel();
    }
    /// <summary>
    /// Copies the grid's current sort, page and caption into the reporting control, along with
    /// non-user billing parameters and a fresh data object, so the control works from the same view
    /// the grid shows.
    /// </summary>
    protected void ReportingControl_ButtonsClicked(Object sender, EventArgs e)
    {
        ReportingControl1.SortExpression = gvRepBilling.SortExpression;
        ReportingControl1.SortDirection = gvRepBilling.SortDirection.ToString();
        ReportingControl1.GridViewPageIndex = gvRepBilling.PageIndex;
        ReportingControl1.GridViewPageCount = gvRepBilling.PageCount;
        ReportingControl1.Caption = ReportingControl1.GridCaption.Text;

        TIInpOutCtrl.BillingParams currBillingParams = new TIInpOutCtrl.BillingParams();
        currBillingParams.IsUserRep = false;
        ReportingControl1.BillingParams = currBillingParams;
        ReportingControl1.FormName = FormName.AdminBillingStatistics;
        ReportingControl1.RequestingPage = this;
        ReportingControl1.StatisticsDataObject = CreateDataObject();

    }

    /// <summary>
    /// Built from the current flags, group, selected client and period. Used both by ods for the
    /// grid and by the reporting control.
    /// </summary>
    protected TIDataObjects.BillingData CreateDataObject()
    {
        return new TIDataObjects.BillingData(this, gvRepBilling, Resources.tiportal.MasterMenu_AdminEvents, TIDataObjects.BasicLogDataObject.ReportType.TABLE, ddlFlags, ddlUserGroup, ddlUser.SelectedValue, Period.Start, Period.End, this.ReportingControl1.GridCaption);
    }

    /// <summary>
    /// Picks the list for the current path level: groups at root, clients otherwise. In report mode
    /// it passes null, so FillPnlSummary keeps the report visible instead of the table.
    /// </summary>
    protected void InitPanel()
    {
        DropDownList ddList = GetDDList();

        if (hfShowObject.Value == cstrRep)
        {
            ddList = null;
        }

        FillPnlSummary(ddList);
    }

    /// <summary>
    /// Resets to table mode with the first group and first client selected and the path rebuilt
    /// from that group, then lets the base reset the rest.
    /// </summary>
    protected override void InitParams()
    {
        hfShowObject.Value = cstrPnl;

        if (ddlUserGroup.Items.Count > 0)
        {
            ddlUserGroup.SelectedIndex = 0;
        }
        if (ddlUser.Items.Count > 0)
        {
            ddlUser.SelectedIndex = 0;
        }

        FillLevelsGuid(ddlUserGroup.SelectedValue);

        base.InitParams();
    }
    /// <summary>
    /// After the base reset, the table is rebuilt for whatever level the reset left.
    /// </summary>
    protected override void btnReset_Click(object sender, EventArgs e)
    {
        base.btnReset_Click(sender, e);

        InitPanel();
    }

    /// <summary>
    /// Refills the clients for the new group and resets the path to that group. An empty value
    /// means the root entry, so groups are listed instead of clients.
    /// </summary>
    protected void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        DropDownList ddList = ddlUser;

        GroupUI.FillUserList(ddlUser, ddlUserGroup.SelectedValue);

        FillLevelsGuid(ddlUserGroup.SelectedValue);
        if (ddlUserGroup.SelectedValue == "")
        {
            ddList = ddlUserGroup;
        }

        // In report mode the grid is refreshed, and passing null keeps the page in report mode.
        if (hfShowObject.Value == cstrRep)
        {
            ShowRep();
            ddList = null;
        }

        FillPnlSummary(ddList);
    }

    /// <summary>
    /// Choosing a client sets the path to its parent group plus the client and always switches to
    /// report mode.
    /// </summary>
    protected void ddlUser_SelectedIndexChanged(object sender, EventArgs e)
    {
        FillLevelsGuid(ddlUser.SelectedValue);

        FillPnlSummary(null);
        ShowRep();
    }

    /// <summary>
    /// Gives the ObjectDataSource a data object built from the current filters and also keeps it in
    /// dataObject.
    /// </summary>
    protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
    {
        dataObject = CreateDataObject();
        e.ObjectInstance = dataObject;
    }

    /// <summary>
    /// Showing the report always switches the page to report mode first.
    /// </summary>
    protected override void DoShowRep()
    {
        FillPnlSummary(null);
        base.DoShowRep();
    }

    /// <summary>
    /// Cache for RowDataBound: the GUID of the last data row and the currency fetched for it.
    /// </summary>
    string strPrevGuid, UserCurr;

    protected void gvRepBilling_RowDataBound( object sender, GridViewRowEventArgs e )
    {

        if ( e.Row.RowType == DataControlRowType.Header)
        {
            ProcessHeader( e );
        }
        else
            if ( e.Row.RowType == DataControlRowType.DataRow )
            {
                // A currency lookup runs only when the GUID differs from the previous row. For
                // example, rows for G1, G1, G2 cost two lookups, so the saving depends on rows of
                // one client being adjacent.
                string strGuid = (string)DataBinder.Eval( e.Row.DataItem, "GUID" );
                if ( strPrevGuid != strGuid )
                {
                    UserCurr = ClientUI.GetDBTariffAttr( strGuid, new string[] { "Currency" } )[ 0 ];
                    strPrevGuid = strGuid;
                }

                ProcessRow( e, UserCurr );
            }

    }


    /// <summary>
    /// Adds one client's figures into dArr: [0] gets Cash, [1] gets MoneyTraffic + MoneyTime, and
    /// [2] gets Balance. Example: Cash "10", MoneyTraffic "2.5", MoneyTime "1" and Balance "-3" add
    /// 10, 3.5 and -3.
    /// </summary>
    protected void GetClientValues( string strClient, double[] dArr )
    {
        string[] strArrName, strArrVal;
        strArrName = new string[] { "Cash", "MoneyTraffic", "MoneyTime", "Balance" };

        strArrVal = ClientUI.GetAttr( ConfigAttrLevelType.Client, strClient, strArrName );
        // Client-level attributes are used unless all four are null; in that case the AccGroupUI
        // values are read instead.
        if ( strArrVal[ 0 ] == null && strArrVal[ 1 ] == null && strArrVal[ 2 ] == null && strArrVal[ 3 ] == null )
        {
            strArrVal = AccGroupUI.GetAttr( ConfigAttrLevelType.Client, strClient, strArrName );
        }

        if ( !string.IsNullOrEmpty( strArrVal[ 0 ] ) )
        {
            dArr[ 0 ] += double.Parse( strArrVal[ 0 ] );
        }

        // Traffic and time count only when both are present; if either is empty, dArr[1] is left
        // unchanged. double.Parse uses the current culture and throws on non-numeric text.
        if ( !string.IsNullOrEmpty( strArrVal[ 1 ] ) && !string.IsNullOrEmpty( strArrVal[ 2 ] ) )
        {
            dArr[ 1 ] += double.Parse( strArrVal[ 1 ] ) + double.Parse( strArrVal[ 2 ] );
        }

        if ( !string.IsNullOrEmpty( strArrVal[ 3 ] ) )
        {
            dArr[ 2 ] += double.Parse( strArrVal[ 3 ] );
        }

    }

    /// <summary>
    /// Styles the cells of the totals row: bold, right-aligned, not wrapped, on a light blue
    /// background.
    /// </summary>
    protected void AddCellStyleLbTitle2( HtmlTableCell htCell )
    {
        htCell.Style.Add( "background-image", "/portal/Images/tab_lblue.gif" );
        htCell.Style.Add( "background-color", "#D9ECF3" );
        htCell.Style.Add( "color", "#151C77" );
        htCell.Style.Add( "font-weight", "bold" );
        htCell.Style.Add( "text-align", strRight );
        htCell.Style.Add( "white-space", "nowrap" );
    }

    /// <summary>
    /// A non-empty GUID is never root, because FindByValue returns only an item whose value equals
    /// it. An empty GUID is root when the group list has exactly one item or contains an item with
    /// an empty value.
    /// </summary>
    protected bool IsRootLevelGuid( string strGuid )
    {
        if ( strGuid == "" && ddlUserGroup.Items.Count == 1 )
        {
            return true;
        }

        ListItem li = ddlUserGroup.Items.FindByValue( strGuid );
        if ( li != null && li.Value == "" )
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Groups are listed at root level and clients at any other level.
    /// </summary>
    protected DropDownList GetDDList()
    {
        string strLastLevelGuid = GetLastLevelGuid();
        DropDownList ddList = null;
        if ( IsRootLevelGuid( strLastLevelGuid ) )
        {
            ddList = ddlUserGroup;
        }
        else
        {
            ddList = ddlUser;
        }

        return ddList;
    }

    /// <summary>
    /// In report mode the button goes back to the table for the current level; in table mode it
    /// fills in the money columns.
    /// </summary>
    protected void btnSumm_Click( object sender, EventArgs e )
    {
        if ( hfShowObject.Value == cstrRep )
        {
            FillPnlSummary( GetDDList() );
            return;
        }

        Summary();
    }

    /// <summary>
    /// Removes the last GUID from the path and moves to the new last level. The group dropdown is
    /// reselected only when it has more than one item.
    /// </summary>
    protected void lbtnGoUpLevel_Click( object sender, EventArgs e )
    {
        string strLownerLevelGuid = GetUpLevelGuid();

        if ( ddlUserGroup.Items.Count > 1 )
        {
            ddlUserGroup.SelectedValue = strLownerLevelGuid;
        }

        GroupUI.FillUserList( ddlUser, strLownerLevelGuid );

        // At root the group list is shown. Otherwise the table switches to clients only when the
        // new level is a known group; if it is not, nothing is redrawn.
        if ( IsRootLevelGuid( strLownerLevelGuid ) )
        {
            FillPnlSummary( ddlUserGroup );
        }
        else
        {
            ListItem listItem = ddlUserGroup.Items.FindByValue( strLownerLevelGuid );
            if ( listItem != null )
            {
                GroupUI.FillUserList( ddlUser, strLownerLevelGuid );
                FillPnlSummary( ddlUser );
            }
        }

    }

    /// <summary>
    /// Returns the path from the last "{" onwards, so "{G}{U}" gives "{U}". An empty path gives an
    /// empty string, which IsRootLevelGuid treats as root.
    /// </summary>
    protected string GetLastLevelGuid()
    {
        string strLastLevelGuid = "";

        if ( hfObjectType.Value != strLastLevelGuid )
        {
            string strObjTypes = hfObjectType.Value;
            int iLastIndex = strObjTypes.LastIndexOf("{");
            strLastLevelGuid = strObjTypes.Substring(iLastIndex);
        }

        return strLastLevelGuid;
    }

    /// <summary>
    /// Changes the stored path and returns the new last GUID. Example: "{G}{U}" becomes "{G}" and
    /// "{G}" is returned; "{G}" becomes "" and "" is returned.
    /// </summary>
    protected string GetUpLevelGuid()
    {
        string strLastLevelGuid = GetLastLevelGuid();
        string strLownerLevelGuid = "";

        if ( strLastLevelGuid != strLownerLevelGuid )
        {
            string strObjTypes = hfObjectType.Value;
            strObjTypes = strObjTypes.Replace( strLastLevelGuid, "" );
            hfObjectType.Value = strObjTypes;

            strLownerLevelGuid = GetLastLevelGuid();
        }

        return strLownerLevelGuid;
    }

    /// <summary>
    /// Callers must pass a brace-delimited GUID so that GetLastLevelGuid can split on it later.
    /// </summary>
    protected void AddLevelGuid( string strGuid )
    {
        hfObjectType.Value += strGuid;
    }

    /// <summary>
    /// Replaces the path rather than appending to it. A group GUID becomes the whole path; any
    /// other GUID is treated as a client and is prefixed with the parent group read from its Group
    /// attribute.
    /// </summary>
    protected void FillLevelsGuid( string strGuid )
    {
        ListItem listItem = ddlUserGroup.Items.FindByValue( strGuid );
        if ( listItem != null )
        {
            hfObjectType.Value = strGuid;
        }
        else
        {
            string strParentGuid;
            strParentGuid = ClientUI.GetAttr( ConfigAttrLevelType.Group, strGuid, new string[] { "Group" } ) [ 0 ];

            // When no parent is stored, a fixed GUID is used instead, so the path still holds two
            // entries.
            if ( strParentGuid == null )
            {
                strParentGuid = "{00000000-0000-0000-0000-000000000000}";
            }

            hfObjectType.Value = strParentGuid + strGuid;
        }
    }

    /// <summary>
    /// Returns to the top: first group selected, empty path, that group's clients loaded, and the
    /// group list shown in the table.
    /// </summary>
    protected void lbtnGoHome_Click( object sender, EventArgs e )
    {
        ddlUserGroup.SelectedIndex = 0;
        hfObjectType.Value = "";
        GroupUI.FillUserList( ddlUser, ddlUserGroup.SelectedValue );

        FillPnlSummary( ddlUserGroup );
    }

    /// <summary>
    /// Handler for the link buttons FillPnlSummary creates. CommandArgument carries the GUID of the
    /// clicked row.
    /// </summary>
    protected void lnkBtn_Click( object sender, EventArgs e )
    {
        ListItem listItem;
        LinkButton lnkBtn = (LinkButton)sender;

        // The current level is stored on the up-level button before the clicked GUID is appended
        // to the path.
        lbtnGoUpLevel.CommandArgument = GetLastLevelGuid();
        AddLevelGuid( lnkBtn.CommandArgument );

        // A GUID found among the groups drills into that group's clients, and one found among the
        // clients selects it and shows its report. A GUID in neither list only lengthens the path.
        listItem = ddlUserGroup.Items.FindByValue( lnkBtn.CommandArgument );
        if ( listItem != null )
        {
            ddlUserGroup.SelectedValue = listItem.Value;
            GroupUI.FillUserList( ddlUser, listItem.Value );
            FillPnlSummary( ddlUser );
        }
        else
        {
            listItem = ddlUser.Items.FindByValue( lnkBtn.CommandArgument );
            if ( listItem != null )
            {
                ddlUser.SelectedValue = listItem.Value;
                FillPnlSummary( null );
                ShowRep();
            }
        }
    }

    /// <summary>
    /// ddList picks what is shown: ddlUserGroup lists groups, ddlUser lists the clients of the
    /// selected group, and null switches to report mode. The header text and the home and up
    /// buttons follow the same choice, and both buttons are disabled at root.
    /// </summary>
    private void FillPnlSummary( DropDownList ddList )
    {
        lbtnGoHome.Text = Resources.tiportal.Form_GoHomeText;
        lbtnGoUpLevel.Text = Resources.tiportal.Rep_GoUpLevelText;
        btnSumm.Text = Resources.tiportal.Form_CalcText;

        if ( ddlUserGroup.Items.Count == 0 )
        {
            return;
        }

        if ( ddList == ddlUserGroup )
        {
            lblHeader.Text = Resources.tiportal.Form_GroupsText + ":";
            lbtnGoHome.Enabled = false;
            lbtnGoUpLevel.Enabled = false;
        }

        if ( ddList == ddlUser )
        {
            lblHeader.Text = Resources.tiportal.AdminMonitor_HeaderGroup + ": " + ddlUserGroup.SelectedItem.Text;
            lbtnGoHome.Enabled = true;
            lbtnGoUpLevel.Enabled = true;
        }

        // For null or any other list, the header depends on the selection. A selected client names
        // the client; otherwise the group is named, and navigation is enabled only when that group
        // is not the root entry.
        if ( ddList != ddlUser && ddList != ddlUserGroup )
        {
            if ( ddlUser.SelectedValue != "" )
            {
                lblHeader.Text = Resources.tiportal.Rep_ClientText + ": " + ddlUser.SelectedItem.Text;
                lbtnGoHome.Enabled = true;
                lbtnGoUpLevel.Enabled = true;
            }
            else
            {
                lblHeader.Text = Resources.tiportal.AdminMonitor_HeaderGroup + ": " + ddlUserGroup.SelectedItem.Text;
                if ( ddlUserGroup.SelectedValue != "" ) // not root level?
                {
                    lbtnGoHome.Enabled = true;
                    lbtnGoUpLevel.Enabled = true;
                }
                else
                {
                    lbtnGoHome.Enabled = false;
                    lbtnGoUpLevel.Enabled = false;
                }
            }
        }

        btnSumm.Visible = true;

        // Report mode hides the table, and the calculate button stays visible only when no client
        // is selected.
        if ( ddList == null )
        {
            tblContent.Visible = false;
            if ( ddlUser.SelectedValue != "" )
            {
                btnSumm.Visible = false;
            }
            pBillingRep.Visible = true;
            hfShowObject.Value = cstrRep;
        }
        else
        {
            hfShowObject.Value = cstrPnl;
            pBillingRep.Visible = false;
            tblContent.Visible = true;

            // Row 0 is kept as the header and every data row is removed before rebuilding, so
            // repeated calls do not stack rows.
            if ( tblContent.Rows.Count > 1 )
            {
                while ( tblContent.Rows.Count > 1 )
                {
                    tblContent.Rows.RemoveAt( tblContent.Rows.Count - 1 );
                }
            }

            HtmlTableRow htRow;
            HtmlTableCell htCell;

            string[] strCol = new string[4];
            strCol[ 0 ] = Resources.tiportal.AdminMonitor_HeaderCash;
            strCol[ 1 ] = Resources.tiportal.UserDefault_PriceTimeTab3;
            strCol[ 2 ] = Resources.tiportal.Rep_Balance;
            strCol[ 3 ] = Resources.tiportal.Rep_CurrencyText;

            Label[] lbArr = new Label[4];
            lbArr[ 0 ] = lblPay;
            lbArr[ 1 ] = lblSumm;
            lbArr[ 2 ] = lblBal;
            lbArr[ 3 ] = lblUnit;

            int i;
            for ( i = 0; i < strCol.Length; i++ )
            {
                lbArr[ i ].Text = strCol[ i ] + ":";
            }

            // Adds one row per list entry with a non-empty value, in list order. Summary later
            // writes the i-th such entry's figures into row i + 1.
            foreach ( ListItem li in ddList.Items )
            {
                if ( li.Value == "" )
                {
                    continue;
                }
                htRow = new HtmlTableRow();

                Image img = new Image();


                if ( ddList == ddlUserGroup )
                {
                    img.ImageUrl = "~/Images/group.gif";
                }
                else
                {
                    img.ImageUrl = "~/Images/user.gif";
                }

                htCell = new HtmlTableCell();
                htCell.Width = "20px";
                htCell.Controls.Add( img );
                htRow.Cells.Add( htCell );

                LinkButton lnkBtn = new LinkButton();
                // ID and CommandArgument both hold the entry's value. The button recreated on
                // postback therefore gets the same ID, and its Click reaches lnkBtn_Click.
                lnkBtn.ID = li.Value;
                lnkBtn.Text = li.Text;
                lnkBtn.CommandArgument = li.Value;
                lnkBtn.Click += new EventHandler( lnkBtn_Click );

                htCell = new HtmlTableCell();
                htCell.Align = "left";
                htCell.Controls.Add( lnkBtn );
                htRow.Cells.Add( htCell );

                tblContent.Rows.Add( htRow );
            }

            // With the checkbox on, the money columns are filled right after every rebuild.
            if ( cbCalcSumm.Checked )
            {
                Summary();
            }
        }

        // The profile is saved only on postbacks.
        if ( IsPostBack )
        {
            base.SaveProfile();
        }

    }

    /// <summary>
    /// Fills the money and currency cells of the rows FillPnlSummary built, then adds a totals row
    /// when the totals can be combined. At root each row is a group whose figures are the sum of
    /// its clients; at other levels each row is a single client.
    /// </summary>
    protected void Summary()
    {
        ListItemCollection licTemp = null;
        ListItemCollection licServs = null;
        HtmlTableRow htRow = tblContent.Rows[ tblContent.Rows.Count - 1 ];
        double[] dPayArr = new double[ 3 ];
        double[] dFullArr = new double[ 3 ];
        string strCurrLast = "000000000000", strCurr;
        string sumrow = "TRSumm";

        bool bFlag = false;

        if ( ddlUserGroup.Items.Count == 0 )
        {
            return;
        }

        // A totals row left by an earlier run is the last row, and it is removed first so that
        // running again does not add a second one.
        if ( htRow.ID == sumrow )
        {
            tblContent.Rows.Remove( htRow );
        }

        int i, j;

        for ( j = 0; j < dFullArr.Length; j++ )
        {
            dFullArr.SetValue( 0, j );
        }

        bool bRoot;
        if ( IsRootLevelGuid( GetLastLevelGuid() ) )
        {
            licServs = ddlUserGroup.Items;
            bRoot = true;
        }
        else
        {
            licServs = ddlUser.Items;
            bRoot = false;
        }

        // licTemp is built from licServs by CommonUtil.CopyItemsWithOutAll. Item i is written to
        // row i + 1 (row 0 is the header), so its order and count must match the table rows.
        licTemp = CommonUtil.CopyItemsWithOutAll( licTemp, licServs );

        // if summary calculate
        bool bSumm = licTemp.Count > 1;

        // pay for each item
        for ( i = 0; i < licTemp.Count; i++ )
        {
            // strCurr keeps the previous item's currency, so the check below can tell whether
            // currencies differ between rows.
            strCurr = strCurrLast;

            int n = i + 1; // row index in the summary table

            // calculate all client payments for current item
            for ( j = 0; j < dPayArr.Length; j++ )
            {
                dPayArr.SetValue( 0, j );
            }

            if ( bRoot )
            {
                bool bCurr = true;
                // The clients of this group, minus any entry whose text equals Form_AllText.
                licServs = GroupUI.GetUserList( licTemp[ i ].Value );

                ListItem li = licServs.FindByText( Resources.tiportal.Form_AllText );
                if ( li != null )
                {
                    licServs.Remove( li );
                }

                for ( int k = 0; k < licServs.Count; k++ )
                {
                    if ( bCurr )
                    {
                        string oldCurr;
                        oldCurr = strCurrLast;

                        // Within a group, each client's currency is compared with the one before
                        // it. At the first mismatch the group's amounts are cleared, its currency
                        // shows the varied-currency text, and the loop stops. Example: clients in
                        // EUR, EUR, USD give that text and empty amount cells.
                        strCurrLast = ClientUI.GetDBTariffAttr( licServs[ k ].Value, new string[] { "Currency" } ) [ 0 ];

                        if ( k > 0 && strCurrLast != oldCurr )
                        {
                            strCurrLast = Resources.tiportal.AdminBilling_VariedCurr;
                            for ( int m = 0; m < dPayArr.Length; m++ )
                            {
                                dPayArr.SetValue( 0, m );
                            }
                            bCurr = false;
                            break;
                        }

                        GetClientValues( licServs[ k ].Value, dPayArr );
                    }


                }
            }
            else
            {
                // For a client row, the amounts come from GetClientValues and the currency from
                // the client tariff, falling back to AccGroupUI when that is null.
                GetClientValues( licTemp[ i ].Value, dPayArr );

                strCurrLast = ClientUI.GetDBTariffAttr( licTemp[ i ].Value, new string[] { "Currency" } ) [ 0 ];
                if ( strCurrLast == null )
                {
                    strCurrLast = AccGroupUI.GetDBTariffAttr( licTemp[ i ].Value, new string[] { "Currency" } ) [ 0 ];

                }
            }

            if ( bSumm )
            {
                // Totals are turned off for good once two neighbouring rows differ in currency or
                // any row has varied currencies. Because && binds before ||, the varied check
                // applies to every row, including the first.
                if ( i > 0 && strCurrLast != strCurr || strCurrLast == Resources.tiportal.AdminBilling_VariedCurr )
                {
                    bSumm = false;
                }
            }

            // Tints every second data row: bFlag starts false, so rows 2, 4, 6 and so on get the
            // colour.
            if ( bFlag )
            {
                tblContent.Rows[ n ].BgColor = "#F7ECEA";
                bFlag = false;
            }
            else
            {
                bFlag = true;
            }
            int m2 = 0;
            // fill sum payments cells in the current row
            for ( int k = 0; k < 3; k++ )
            {
                // Amount k goes to cell k + 2, after the icon and link cells. Missing cells are
                // added right-aligned, and a zero amount leaves its cell empty.
                m2 = k + iColSpan;

                if ( tblContent.Rows[ n ].Cells.Count <= m2 )
                {
                    tblContent.Rows[ n ].Cells.Add( new HtmlTableCell() );
                    tblContent.Rows[ n ].Cells[ m2 ].Align = strRight;
                }

                if ( dPayArr[ k ] != 0 )
                {
                    tblContent.Rows[ n ].Cells[ m2 ].InnerText = dPayArr[ k ].ToString( strFF2 );
                }
            }

            // fill currency cell in the current row
            tblContent.Rows[ n ].Cells.Add( new HtmlTableCell() );
            // After the loop m2 is 4, so the currency goes in cell 5.
            tblContent.Rows[ n ].Cells[ m2 + 1 ].Align = strRight;
            tblContent.Rows[ n ].Cells[ m2 + 1 ].InnerText = strCurrLast;

            // Totals grow only while bSumm holds; once it turns false, no totals row is added.
            if ( bSumm )
            {
                for ( int k = 0; k < dFullArr.Length; k++ )
                {
                    dFullArr[ k ] += dPayArr[ k ];
                }
            }
        }

        // fill summary row
        if ( bSumm )
        {
            // Totals row: a caption cell spanning the icon and link columns, the three totals
            // (left empty when zero), and an empty currency cell. Its ID lets the next run find
            // and remove it.
            HtmlTableRow summRow = new HtmlTableRow();
            HtmlTableCell summCell;

            summCell = new HtmlTableCell();
            summCell.ColSpan = iColSpan;

            AddCellStyleLbTitle2( summCell );
            summCell.InnerText = Resources.tiportal.Rep_SummaryCapText + ":";
            summRow.Cells.Add( summCell );

            for ( int k = 0; k < dFullArr.Length; k++ )
            {
                summCell = new HtmlTableCell();
                AddCellStyleLbTitle2( summCell );

                if ( dFullArr[ k ] != 0 )
                {
                    summCell.InnerText = dFullArr[ k ].ToString( strFF2 );
                }

                summRow.Cells.Add( summCell );
            }

            summCell = new HtmlTableCell();
            AddCellStyleLbTitle2( summCell );
            summRow.Cells.Add( summCell );

            summRow.ID = sumrow;
            tblContent.Rows.Add( summRow );
        }
    }
}
