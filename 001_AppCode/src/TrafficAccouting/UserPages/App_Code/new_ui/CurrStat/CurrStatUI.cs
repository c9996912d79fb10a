/*
 * Base page for current-statistics reports: a derived page hands its controls to InitControls,
 * then overrides FillElements, CreateDataObject and ShowRep. OnLoad shows the report content only
 * to users whose role matches the report kind. When the grid binds, the header row reads the
 * maxima from the data object that ods_ObjectCreating saved. Each data row then draws a 50-pixel
 * receive bar scaled to that maximum, plus a link to the row's host. The data source must
 * therefore create its object through ods_ObjectCreating before the grid binds.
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
using TIFormattedDataObjects;

/// <summary>
/// Summary description for CurrStatUI
/// </summary>
namespace TIPortal
{
    public class CurrStatUI: BasePage
    {
        /// <summary>
        /// Service handle obtained when the page object is constructed.
        /// </summary>
        protected TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();
        protected bool IsUserRep;

        protected string ObjID;
        protected ulong ulfactor = 1;

        protected string strMPTitle;

        Label lblNoInfo;
        HtmlGenericControl divCntx;

        DropDownList ddlUnit;
        GridView gvRep;
        protected string strUnit;
        protected ulong ulMax = 0;
        protected ulong ulMaxSort = 0;
                

        /// <summary>
        /// Set by ods_ObjectCreating and read by ProcessHeader for the maxima and the unit.
        /// </summary>
        protected CurrStatFormattedData dataobject;        

        /// <summary>
        /// Must run before OnLoad, which uses lblNoInfo, divCntx and IsUserRep.
        /// </summary>
        protected void InitControls(string strMPTitle,
                                   Label lblNoInfo, DropDownList ddlUnit, HtmlGenericControl divCntx, 
                                    GridView gvRep)
        {
            this.strMPTitle = strMPTitle;
            this.lblNoInfo = lblNoInfo;
            this.ddlUnit = ddlUnit;
            this.divCntx = divCntx;
            this.gvRep = gvRep;

            this.IsUserRep = TIUserPages();

            this.Master.Page.Title = PageUI.GetCaption(strMPTitle);
        }

        protected override void OnLoad(EventArgs e)
        {
            // User reports need TI.IsUser and admin reports need TI.IsAdmin; otherwise a no-info
            // message is shown and the content is hidden.
            if (IsUserRep  ? !TI.IsUser() : !TI.IsAdmin())
            {
                PageUI.PutNoInfo(lblNoInfo);
                divCntx.Visible = false;
            }
            else
            {
                FillElements(e);
                // On postbacks base.OnLoad is skipped, so its work happens only on the first
                // request.
                if (IsPostBack)
                {
                    return;
                }
                base.OnLoad(e);
            }	
        }

        protected virtual void FillElements(EventArgs e)
        {
        }

        protected override void InitParams()
        {
            this.ddlUnit.SelectedIndex = 0;            
        }

        protected override void DoProfileComponent()
        {
            // Saves the unit selection index in the profile.
            base.ProfileComponent(this.ddlUnit, this.ddlUnit.SelectedIndex);            
        }

        protected virtual CurrStatFormattedData CreateDataObject()
        {
            return new CurrStatFormattedData(this.ObjID, TrafInsp.APIListType.CELTUsers, this.ddlUnit, null, null, TIUserPages());
        }

        /// <summary>
        /// Supplies the object the ObjectDataSource uses, and keeps it so the header row can read
        /// its maxima.
        /// </summary>
        protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
        {
            this.dataobject = this.CreateDataObject();            
            e.ObjectInstance = this.dataobject;
        }        
       
        protected override void DoShowRep()
        {                    
            this.Validate();
            if (this.IsValid)
            {
                // A new report starts at the first page, with the page size taken from the saved
                // profile.
                this.gvRep.PageIndex = 0;
                SaveProfile();
                this.gvRep.PageSize = this.MainProfile.RowsPerPage;
                ShowRep();
            }
            else
            {
                // Hides the grid when validation fails, so earlier results aren't shown.
                this.gvRep.Visible = false;
            }
    
        }

        protected virtual void ShowRep()
        {           
        }

        protected void gvRepNetStat_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            this.ShowRep();
        }       

        protected override void btnReset_Click(object sender, EventArgs e)
        {
            InitParams();
            base.btnReset_Click(sender, e);
        }

        protected void ProcessHeader(GridViewRowEventArgs e)
        {
            ulong maxrx = dataobject.MaxRx;
            ulong maxtx = dataobject.MaxTx;
            // ulMax is the larger of the receive and transmit maxima, but the bars are scaled by
            // the receive maximum alone.
            ulMax = maxrx < maxtx ? maxtx : maxrx;
            this.strUnit = dataobject.Unit;
            ulMaxSort = maxrx;
        }

        protected void ProcessRow(GridViewRowEventArgs e)
        {
            string messureUnitRx =(string) DataBinder.Eval(e.Row.DataItem, "RxBytes");
            double valueRx = double.Parse(messureUnitRx);
            string messureUnitTx = (string)DataBinder.Eval(e.Row.DataItem, "TxBytes");
            double valueTx = double.Parse(messureUnitTx);
            
            double WidthBarsRx = 0;
            double BarsRx = ulMaxSort;
                        
            Image imgRx = new Image();
            imgRx.ImageUrl = "~/Images/rx.gif";  

            // The bar width is the row's share of the receive maximum in 50 pixels. With a maximum
            // of 200 and a value of 50 the width is 12.5, drawn as a 12-pixel bar plus a 38-pixel
            // white filler. Widths under 1 draw only the filler, with its own left border, and
            // widths over 50 are capped. A zero maximum with a zero value gives NaN, which draws
            // neither image.
            WidthBarsRx = ((valueRx / BarsRx) * 50);
            if (WidthBarsRx >= 1)
            {
                imgRx.Height = 7;
                if (WidthBarsRx <= 50)
                {
                    imgRx.Width = (int)WidthBarsRx;
                }
                else
                {
                    imgRx.Width = 50;
                }
                imgRx.BorderColor = System.Drawing.Color.Black;
                imgRx.BorderWidth = 1;
                e.Row.Cells[0].Controls.Add(imgRx);
            }
            if (WidthBarsRx < 50)
            {
                Image imgRx_1 = new Image();
                imgRx_1.ImageUrl = "~/Images/white.gif";
                imgRx_1.Height = 7;
                imgRx_1.Width = 50 - (int)WidthBarsRx;
                imgRx_1.BorderColor = System.Drawing.Color.Black;
                imgRx_1.Style.Add("border-top", "1px solid black");
                imgRx_1.Style.Add("border-right", "1px solid black");
                imgRx_1.Style.Add("border-bottom", "1px solid black");
                if (WidthBarsRx<1)
                    imgRx_1.Style.Add("border-left", "1px solid black");
                
                e.Row.Cells[0].Controls.Add(imgRx_1);                
            }
            if (!IsUserRep)
            {
                // Admin reports replace the IP text with an info button.
                e.Row.Cells[1].Text = PageUI.GetIPInfoButton(e.Row.Cells[1].Text.Trim());
            }
            string host = (string)DataBinder.Eval(e.Row.DataItem, "Host");            
            string hostPort = (string)DataBinder.Eval(e.Row.DataItem, "PeerPort");
            string url = host;
            TrafInsp.ITrafInspAdmin Service = TrafInsp.TIIdentity.Current.TIService();
            string strHttpPrefix = "http://";
            if (host.Trim().Length > 0)
            {
                if (!host.StartsWith(strHttpPrefix))
                {                    
                    url = strHttpPrefix + Service.UnicodeToIDN(host);
                }
                else
                {
                    url = host.Substring(strHttpPrefix.Length, url.Length - strHttpPrefix.Length);
                    url = strHttpPrefix + Service.UnicodeToIDN(url);
                }
                if (hostPort != "")
                {
                    url = url + ":" + hostPort;
                }
            }

            HyperLink hlHost = new HyperLink();
            // HyperLink renders Text as given, so the host is HTML-encoded here.
            hlHost.Text = HttpUtility.HtmlEncode(host);
            hlHost.NavigateUrl = url;
            hlHost.Target = "_blank";            
            e.Row.Cells[2].Controls.Add(hlHost);
        }

        protected virtual void gvRepNetStat_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // The header binds before the data rows, so ulMaxSort is already set when ProcessRow
            // uses it.
            if (e.Row.RowType == DataControlRowType.Header)
            {
                ProcessHeader(e);
            }
            else if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ProcessRow(e);
            }
        }
    }
}
