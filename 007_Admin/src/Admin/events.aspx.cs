/*
 * Shows the admin event log in gvRep, newest first, filtered by a category list whose choice is
 * kept in the user profile. On the first admin request the filter is filled and the grid sorted;
 * later postbacks re-sort through the refresh button or a filter change. Each sort makes the
 * object data source create an edata instance, which receives the chosen category. Row binding
 * localizes the sortable headers and adds a category icon to the first column.
 */
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using TIDataObjects;
using TIPortal;
using TIEvents;
using TrafInsp;
using System.Configuration.Provider;

public partial class Admin_events : BasePages.BasePage
{
    #region функции на стадии инициализации

    protected override void OnLoad(EventArgs e)
    {
        // Non-admins see only a no-information notice, with the context block hidden.
        Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminEvents);
        if (TI.IsAdmin())
        {
            // Filter items are added only once; "0" means all categories, and the rest carry the
            // numeric value of each TrafInspEvt.msgCat.
            if (!IsPostBack)
            {
                lblParam.Text = Resources.tiportal.Form_ParamTitle;
                btnRefresh.Text = Resources.tiportal.Form_btnRefreshText;
                lblEventsType.Text = Resources.tiportal.MasterMenu_AdminEvents + ":";
                ddlEventsType.Items.Add(new ListItem(Resources.tiportal.Form_AllText, "0"));
                ddlEventsType.Items.Add(new ListItem(Resources.tiportal.AdminEvents_InfoText, ((int)TrafInspEvt.msgCat.InfoMsg).ToString()));
                ddlEventsType.Items.Add(new ListItem(Resources.tiportal.AdminEvents_WarnText, ((int)TrafInspEvt.msgCat.Warning).ToString()));
                ddlEventsType.Items.Add(new ListItem(Resources.tiportal.AdminEvents_ErrText, ((int)TrafInspEvt.msgCat.ErrorMsg).ToString()));
                ddlEventsType.Items.Add(new ListItem(Resources.tiportal.AdminEvents_AutoText, ((int)TrafInspEvt.msgCat.ActionAuto).ToString()));
                ddlEventsType.Items.Add(new ListItem(Resources.tiportal.AdminEvents_BillText, ((int)TrafInspEvt.msgCat.ActionBill).ToString()));

                // base.OnLoad and the first ShowRep run only on the initial request.
                base.OnLoad(e);
                ShowRep();
            }
            // Response compression applies to every admin request, postbacks included.
            CommonUtil.GZipEncodePage();
        }
        else
        {
        	PageUI.PutNoInfo(lblNoInfo);
            divCntx.Visible = false;
        }
    }

    #endregion

    #region функции перед получением данных для формирования отчета и при выводе данных
    
    protected override void DoProfileComponent()
    {        
        ProfileComponent(ddlEventsType, ddlEventsType.SelectedIndex);
    }

    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        ShowRep();
    }

    protected void odsRep_ObjectCreated(object sender, ObjectDataSourceEventArgs e)
    {
        edata od = (edata)e.ObjectInstance;
        // The selected value is passed as the category number, with 0 meaning all categories.
        od.SetType(int.Parse(ddlEventsType.SelectedValue));
    }

    protected void ddlEventsType_SelectedIndexChanged(object sender, EventArgs e)
    {
        ShowRep();
    }

    private void ShowRep()
    {
        // The profile is saved before sorting, so the stored filter matches what is shown.
        SaveProfile();
        // Sorting by Time descending also rebinds the grid, which fetches the data again.
        gvRep.Sort("Time", SortDirection.Descending);
    }

    protected void gvRep_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            string[] astrHeaders = new string[] { Resources.tiportal.Form_RepTypeTitle, Resources.tiportal.Rep_TimeTitle,
                                                   Resources.tiportal.MasterMenu_AdminDescr};
            gvRep.Caption = PageUI.GetLogCaption((int)menu.AdminEvent, Resources.tiportal.MasterMenu_AdminEvents, false);
            // Only sortable headers hold a link button; their text is replaced by position from
            // astrHeaders, so column order must be type, time, description.
            for (int i = 0; i < e.Row.Cells.Count; i++)
            {
                Type t = e.Row.Cells[i].Controls[0].GetType();
                if (t.Name == "DataControlLinkButton")
                {
                    LinkButton lb1 = (LinkButton)e.Row.Cells[i].Controls[0];
                    lb1.Text = astrHeaders[i];
                }
            }
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {            
            Image img = new Image();            
            // The first cell holds the numeric category and the icon is added after that number; a
            // category outside the switch gets an image with no URL.
            byte type = byte.Parse(e.Row.Cells[0].Text);

            switch ((TrafInspEvt.msgCat)type)
            {
                case TrafInspEvt.msgCat.InfoMsg:
                    img.ImageUrl = "~/Images/info.gif";
                    break;
                case TrafInspEvt.msgCat.Warning:
                    img.ImageUrl = "~/Images/excl.gif";
                    break;
                case TrafInspEvt.msgCat.ErrorMsg:
                    img.ImageUrl = "~/Images/err.gif";
                    break;
                case TrafInspEvt.msgCat.ActionAuto:
                    img.ImageUrl = "~/Images/auto1.gif";
                    break;
                case TrafInspEvt.msgCat.ActionBill:
                    img.ImageUrl = "~/Images/auto2.gif";
                    break;
            }

            e.Row.Cells[0].Controls.Add(img);
            e.Row.Cells[2].HorizontalAlign = HorizontalAlign.Left;
            
            // An encoded line break inside a description is shown as a space.
            string strTemp = e.Row.Cells[2].Text;
            string strBr = "&lt;br/&gt;";
            if (strTemp.Contains(strBr))
                e.Row.Cells[2].Text = strTemp.Replace(strBr, " ");
        }
    }
    #endregion
}
