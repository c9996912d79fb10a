/*
 * Shows an admin report of proxy traffic, filtered by group, user, period and host. OnLoad hands
 * the filter controls to the inherited InitControls on every request. On the first request it also
 * fills the group list and restores saved values. The business field is shared: ods_ObjectCreating
 * gives it to the grid's data source, creating it on demand, and ShowRep reads its caption. A
 * button click either stores XML data in session for a print page or streams an Excel file.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.UI.Controls;
using GalleTia.Portal.BLL.Proxy;
using GalleTia.Portal.Export;
using GalleTia.Portal.Export.MSOffice.Xslt.Excel;

public partial class Admin_Proxy : TIPortal.ProxyUI
{
    /// <summary>
    /// Rebuilds the user list for the chosen group; when the group's value is empty, an
    /// unknown-user entry is added as well.
    /// </summary>
    public void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        TIPortal.GroupUI.FillddList(ddlUser, TIPortal.GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
        if (ddlUserGroup.SelectedValue == "") TIPortal.PageUI.AddUnknownUser(ddlUser.Items);
    }

    protected override void OnLoad(EventArgs e)
    {
        // This call sits outside the IsPostBack check, so the inherited code gets the current
        // controls on postbacks too.
        InitControls(Resources.tiportal.MasterMenu_AdminProxy, lblNoInfo,
            ddListContType, ddlUserGroup, ddlUser, Period.Start, Period.End, txbHost, divCntx, gv, TIUserPages(), divData);

        if (!IsPostBack)
        {
            lblUserGroup.Text = Resources.tiportal.Form_GroupTitle + ":";
            lblUser.Text = Resources.tiportal.Rep_ClientText + ":";

            TIPortal.GroupUI.FillddList(ddlUserGroup, TIPortal.GroupUI.GetGroupList(false));

            // сообщение, что список пользователей пуст
            if (ddlUserGroup.Items.Count == 0)
            {
                output.Error(Resources.tiportal.Form_ErrorNoUsers);
            }

            // Установка на форму сохраненных значений
            FillElements(this);
            // base.OnLoad raises the Load event, so Load handlers such as Page_Load, when wired to
            // it, run only on the first request.
            base.OnLoad(e);
        }

    }

    protected void Page_Load(object sender, System.EventArgs e)
    {
        // попадаем сюда, если релоцируемся с обзора персональных статистик пользователя, то есть передан userid
        if (UserID != null && ddlUser.Items.FindByValue(UserID) != null)
        {
            // The FindByValue check above means SelectedValue is never set to a value missing from
            // the list just filled.
            ddlUser.SelectedValue = UserID;
            ShowRep();
        }
    }

    protected override void ShowRep()
    {
        base.ShowRep();
        if (IsValid && !PutMessages())
        {
            ReportingControl1.GridCaption.Text = GetGridCaption(business.Caption);
            ReportingControl1.VisiblePrintAndExportCtrl = business.IsDataAvailable;
        }
    }

    protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
    {
        GalleTia.Portal.Common.Parameters.ProxyParams param = GetParameters();

        if (ReportingControl1.TypeReport == ReportType.Print
            || ReportingControl1.TypeReport == ReportType.PrintAndExport)
        {
            // Print and combined print/export reset paging to zero before any data is fetched.
            param.StartRowIndex = 0;
            param.MaximumRows = 0;
        }

        // Both Print and Export go to the print page; only the other report types reach the Excel
        // branch.
        if (ReportingControl1.TypeReport == ReportType.Print
            || ReportingControl1.TypeReport == ReportType.Export)
        {
            if (Session["ParametersForPrint"] != null)
            {
                Session.SessRemoveObject("ParametersForPrint");
            }

            // The provider is queried with param directly, and its dataset is kept in session as
            // XML with a caption for AdminProxyPrint.aspx.
            Session["dataObject"] = new GalleTia.Portal.DAL.DataProviders.Proxy(param.StartDate, param.EndDate).GetData(param).Dataset.GetXml();
            Session["sessionTitle"] = new GalleTia.Portal.Common.ReportCaption(Resources.tiportal.Rep_BtnProxyToolTip, param.StartDate, param.EndDate, Resources.tiportal.Form_ByteText, false).ToString();
            TransferToPrintPage("AdminProxyPrint.aspx");
        }
        else
        {
            // A new BusinessObject is built here rather than reusing the business field; the Excel
            // writer writes straight into this page's response.
            BusinessObject bo = new BusinessObject(param);
            ListData report = (ListData)bo.GetData(param.SortExpression, param.StartRowIndex, param.MaximumRows);
            Proxy tRules = new Proxy(IsUserRep);
            Excel excelExport = new Excel(this.Page.Response, report.ToXml(), bo.Caption);
            excelExport.Create(tRules);
        }
    }

    protected BusinessObject CreateDataObject()
    {
        // Kept in the field so that the data source and ShowRep work on the same object.
        business = new BusinessObject(GetParameters());
        return (BusinessObject)business;
    }

    protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
    {
        e.ObjectInstance = business != null ? business : CreateDataObject();
    }

    protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header)
        {
            ProcessHeader(e);
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The cell indexes used here and below follow the grid's column order.
            e.Row.Cells[0].Text = String.Format("<nobr>{0}</nobr>", e.Row.Cells[0].Text);

            e.Row.Cells[8].Text = TIPortal.PageUI.GetIPInfoButton(e.Row.Cells[8].Text);

            string uri = (string)DataBinder.Eval(e.Row.DataItem, "URI");
            string rel = (string)DataBinder.Eval(e.Row.DataItem, "RelURI");
            string host = (string)DataBinder.Eval(e.Row.DataItem, "Host");
            string port = (string)DataBinder.Eval(e.Row.DataItem, "HostPort");
            string rurl = (string)DataBinder.Eval(e.Row.DataItem, "RelURI");
            // The link target joins Host and RelURI and passes them with HostPort to
            // GetLinkString. The visible text is the URI field, HTML-encoded because
            // HyperLink.Text is rendered as given.
            string res = host + rurl;
            res = TIPortal.PageUI.GetLinkString(res, port);

            HyperLink uriLink = new HyperLink();
            uriLink.Text = HttpUtility.HtmlEncode(uri);
            uriLink.ToolTip = res;
            uriLink.NavigateUrl = res;
            uriLink.Target = "_blank";
            e.Row.Cells[7].Controls.Add(uriLink);
        }
    }
}
