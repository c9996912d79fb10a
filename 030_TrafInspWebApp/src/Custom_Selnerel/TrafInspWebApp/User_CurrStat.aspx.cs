/*
 * Shows the signed-in user's current traffic entries in a paged grid, each row with a bar scaled
 * to received bytes and a link to its host. Page_Load sets the title and, on the first request,
 * calls ShowRep to bind the grid. During binding, ods_ObjectCreating builds a
 * CurrStatFormattedData and keeps it in a field so gvRepNetStat_RowDataBound can read its maxima
 * and unit. The header row is bound before the data rows, so ulMaxSort and strUnit are set there
 * before any bar is sized. Non-users get a no-info label and the content panel is hidden.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BasePages;
using Resources;
using TIPortal;
using TrafInsp;

using TIFormattedDataObjects;


public partial class User_CurrStat : BaseUserPage
{
    TrafInsp.ITrafInspAdmin Serv = (TrafInsp.ITrafInspAdmin)TrafInsp.TIIdentity.Current.TIService();
    TrafInsp.IPermissions Perm = (TrafInsp.IPermissions)TrafInsp.TIIdentity.Current.Permissions();


    protected void Page_Load(object sender, EventArgs e)
    {
        Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_UserCurrStat);
        if (TI.IsUser())
        {
            // Upper-cased user GUID; ShowRep does nothing while this is null or empty.
            UserID = Perm.TIUserGUID().ToUpper();
            if (!IsPostBack)
            {
                Master.Page.Title = TrafInsp.TIIdentity.Current.TIServerName + " - " + tiportal.MasterMenu_UserCurrStat + " - \""
                    + TrafInsp.TIIdentity.Current.LoginName + "\"";
                btnRefresh.Text = tiportal.Form_btnRefreshText;
                ShowRep();
            }
        }
        else
        {
            PageUI.PutNoInfo(lblNoInfo);
            divCntx.Visible = false;
        }
    }

    private void ShowRep()
    {
        if (!String.IsNullOrEmpty(UserID))
        {
            gvRepNetStat.PageSize = MainProfile.RowsPerPage;
            // Binding the page runs ods_ObjectCreating and then RowDataBound for each row, so
            // strUnit is already filled when the caption is built on the next line.
            DataBind();
            gvRepNetStat.Caption = Resources.tiportal.MasterMenu_UserCurrStat + ", " + strUnit;
            gvRepNetStat.Caption = PageUI.GetLogCaption(gvRepNetStat.Columns.Count, gvRepNetStat.Caption, false);
            gvRepNetStat.Visible = true;
        }
    }


    protected CurrStatFormattedData CreateDataObject()
    {
        return new CurrStatFormattedData(UserID, APIListType.APILIST_TYPE_CLASSIF, (DropDownList)null, (CheckBox)null, (DropDownList)null, this.TIUserPages());
    }

    protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
    {
        dataobject = CreateDataObject();
        e.ObjectInstance = dataobject;
    }

    protected void gvRepNetStat_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // Paging and the refresh button both rebind through ShowRep, which creates a new data
        // object.
        this.ShowRep();
    }


    private string UserID;
    private string strUnit;
    private UInt64 ulMax;
    private UInt64 ulMaxSort;

    CurrStatFormattedData dataobject = null;
    protected void gvRepNetStat_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            UInt64 ulMaxRx = dataobject.MaxRx;
            UInt64 ulMaxTx = dataobject.MaxTx;
            ulMax = ulMaxRx < ulMaxTx ? ulMaxTx : ulMaxRx;
            strUnit = dataobject.Unit;
            // Bars are scaled against the largest received-byte count alone, not against ulMax.
            ulMaxSort = ulMaxRx;
        }

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The values arrive as strings, so Double.Parse throws if a row holds non-numeric
            // text.
            String sRxBytes = (String)DataBinder.Eval(e.Row.DataItem, "RxBytes");
            double dRxBytes = Double.Parse(sRxBytes);
            String sTxBytes = (String)DataBinder.Eval(e.Row.DataItem, "TxBytes");
            double dTxBytes = Double.Parse(sTxBytes);

            double qual = 0;
            double sort = ulMaxSort;
            System.Web.UI.WebControls.Image iColor;

            iColor = new System.Web.UI.WebControls.Image();
            iColor.ImageUrl = "~/Images/rx.gif";
            // Row's share of the maximum, scaled to a 50-pixel bar: 300 of 1200 bytes gives 12.5,
            // so the bar is 12 px wide and the white filler is 38 px.
            qual = dRxBytes / sort * 50;
            // A share under one pixel draws no bar; the filler then also draws its own left
            // border.
            if (qual >= 1)
            {
                iColor.Height = 7;
                if (qual <= 50)
                    iColor.Width = (int)qual;
                else
                    iColor.Width = 50;

                iColor.BorderColor = System.Drawing.Color.Black;
                iColor.BorderWidth = 1;

                e.Row.Cells[0].Controls.Add(iColor);
            }
            // The white filler pads the bar to 50 px in total, with borders set through style so
            // it joins the bar without doubling the edge between them.
            if (qual < 50)
            {
                System.Web.UI.WebControls.Image iColorE;

                iColorE = new System.Web.UI.WebControls.Image();
                iColorE.ImageUrl = "~/Images/white.gif";
                iColorE.Height = 7;
                iColorE.Width = 50 - (int)qual;
                iColorE.BorderColor = System.Drawing.Color.Black;

                iColorE.Style.Add("border-top", "1px solid black");
                iColorE.Style.Add("border-right", "1px solid black");
                iColorE.Style.Add("border-bottom", "1px solid black");
                if (qual < 1)
                    iColorE.Style.Add("border-left", "1px solid black");

                e.Row.Cells[0].Controls.Add(iColorE);
            }

            String sHost = (String)DataBinder.Eval(e.Row.DataItem, "Host");
            String sPeerPort = (String)DataBinder.Eval(e.Row.DataItem, "PeerPort");

            String url = sHost;
            if (sHost.Trim().Length > 0)
            {
                if (!sHost.StartsWith("http://"))
                    url = "http://" + sHost;
                if (sPeerPort != "")
                    url = url + ":" + sPeerPort;
            }

            HyperLink link = new HyperLink();
            // The link text is HTML-encoded, while the target address is the built URL.
            link.Text = HttpUtility.HtmlEncode(sHost);
            link.NavigateUrl = url;
            link.Target = "_blank";

            e.Row.Cells[2].Controls.Add(link);
        }
    }
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        ShowRep();
    }
}
