/*
 * Admin-only antivirus report page. The period, user and message filters come from the query
 * string or from the group and user drop-downs, and GetParameters packs them into AntivirusParams.
 * When the grid binds, the data source gets a BLL.Antivirus.BusinessObject built from those
 * parameters. ShowRep validates, saves the profile, resets paging and binds, then reads the
 * caption and data availability from the business object that ods_ObjectCreating stored. Print and
 * Reset put the parameters in the session and move to the print page, while any other report
 * button writes an Excel export to the response. Non-admins get only a no-info label.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

using TIPortal;
using GalleTia.Portal.UI.Controls;
using GalleTia.Portal.BLL;
using GalleTia.Portal.Export;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.BLL.Antivirus;
using AjaxControlToolkit;
using GalleTia.Portal.Infrastructure;

namespace GalleTia.Portal.UI.Admin
{
    public partial class AntiVirus : BasePages.BasePage, IRequiresSessionState
    {
        /// <summary>
        /// Set only from the GUID query value on first load; when it matches an entry in the user
        /// list, that user is preselected and the report shown.
        /// </summary>
        private string _userID;
        /// <summary>
        /// Read on every request, postbacks included, so GetParameters always carries the MessID; a
        /// non-empty value shows the report at once on first load.
        /// </summary>
        private string _messageID;

        protected override void OnLoad(EventArgs e)
        {
            Master.Page.Title = PageUI.GetCaption(Resources.tiportal.MasterMenu_AdminAntiVirus);
            // Non-admins get the no-info label, and the method returns before base.OnLoad, so no
            // profile or data work happens.
            if (!TI.IsAdmin2())
            {
                divCntx.Visible = false;
                PageUI.PutNoInfo(lblNoInfo); return;
            }
            _messageID = Request.QueryString["MessID"];
            // Postbacks stop here and never reach base.OnLoad from this method.
            if (Page.IsPostBack) return;

            lblParam.Text = Resources.tiportal.Form_ParamTitle;
            lblUserGroup.Text = Resources.tiportal.Form_GroupTitle + ":";
            lblUser.Text = Resources.tiportal.Rep_ClientText + ":";
            GroupUI.FillddList(ddlUserGroup, GroupUI.GetGroupList(false));
            // With no groups there is no user list either, because DoProfileComponent fills users
            // only when groups exist.
            if (ddlUserGroup.Items.Count == 0)
            {
                output.Error(Resources.tiportal.Form_ErrorNoUsers);
            }

            string repDate = Request.QueryString["RepDate"];
            if (repDate != null)
            {
                // RepDate and RepDateEnd are expected together; DateTime.Parse throws if
                // RepDateEnd is absent.
                DateTime dt = DateTime.Parse(repDate);
                DateTime dtEnd = DateTime.Parse(Request.QueryString["RepDateEnd"]);
                Period.Start = dt;
                // An end before the start becomes the day after the start: start day D with end
                // D-1 gives end D+1.
                if (dtEnd < dt) dtEnd = dt.AddDays(1);
                Period.End = dtEnd;
                _userID = Request.QueryString["GUID"];
            }
            base.OnLoad(e);

            if (_userID != null)
            {
                // The user list is filled only in DoProfileComponent, so a GUID can match only if
                // that has already run; an unknown GUID leaves the selection alone and shows
                // nothing.
                if (ddlUser.Items.FindByValue(_userID) != null)
                {
                    ddlUser.SelectedValue = _userID;
                    ShowRep();
                }
            }
            // When a matched GUID and a MessID are both present, ShowRep runs once for each.
            if (!string.IsNullOrEmpty(_messageID))
            {
                ShowRep();
            }
        }

        protected override void DoProfileComponent()
        {
            // The group's profile value is handled first, so the user list below is built for the
            // group that ends up selected; later group changes refill users in
            // ddlUserGroup_SelectedIndexChanged.
            ProfileComponent(ddlUserGroup, ddlUserGroup.SelectedIndex);

            if (!Page.IsPostBack && ddlUserGroup.Items.Count > 0)
            {
                GroupUI.FillddList(ddlUser, GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
            }

            ProfileComponent(ddlUser, ddlUser.SelectedIndex);
        }

        protected BLL.Antivirus.BusinessObject CreateDataObject()
        {
            // Stored in the inherited business field, which ShowRep reads after DataBind for the
            // caption and the export visibility.
            business = new BLL.Antivirus.BusinessObject(GetParameters());

            return (BLL.Antivirus.BusinessObject)business;
        }

        protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
        {
            e.ObjectInstance = CreateDataObject();
        }

        private AntivirusParams GetParameters()
        {
            AntivirusParams param = new AntivirusParams(Period.Start, Period.End, gv);
            param.User = ddlUser.SelectedValue;
            param.Group = ddlUserGroup.SelectedValue;
            // With an empty group value, the query is scoped instead to the GUIDs of every entry
            // in the group list.
            if (string.IsNullOrEmpty(param.Group))
            {
                param.GroupList = SQLite.GetGuidList(ddlUserGroup.Items);
            }
            param.Message = _messageID;

            return param;
        }

        protected override void DoShowRep()
        {
            ShowRep();
        }

        private void ShowRep()
        {
            this.Validate();
            // The assignment hides the data area whenever validation fails and shows it otherwise.
            if ((divData.Visible = Page.IsValid))
            {
                SaveProfile();

                gv.PageIndex = 0;
                gv.PageSize = MainProfile.RowsPerPage;

                DataBind();
                // Caption and print/export controls are set only when PutMessages returns false;
                // business is the object created during DataBind.
                if (!PutMessages())
                {
                    ReportingControl1.GridCaption.Text = GetGridCaption(business.Caption);
                    ReportingControl1.VisiblePrintAndExportCtrl = business.IsDataAvailable;
                }
            }
        }

        protected void ReportingControl_ButtonsClicked(object sender, EventArgs e)
        {
            // параметры для печати и экспорта
            AntivirusParams param = GetParameters();
            // Print and Export zero the row window; Reset keeps the values the parameters were
            // built with.
            if (ReportingControl1.TypeReport == ReportType.Print || ReportingControl1.TypeReport == ReportType.Export)
            {
                param.StartRowIndex = 0;
                param.MaximumRows = 0;
            }

            // если Печать или Обновить
            if (ReportingControl1.TypeReport == ReportType.Print || ReportingControl1.TypeReport == ReportType.Reset)
            {
                // сохраняем параметры с сессии
                if (Session["ParametersForPrint"] != null)
                {
                    Session.SessRemoveObject("ParametersForPrint");
                }
                // Any earlier parameters under this key are removed first; Reset also goes to the
                // print page with the fresh parameters.
                Session["ParametersForPrint"] = param;

                // переходим на страницу печати
                TransferToPrintPage("AntiVirusPrint.aspx");
            }
            //Если экспорт
            else
            {
                // получаем данные
                BLL.Antivirus.BusinessObject busOb = new BusinessObject(param);
                // Every type other than Print or Reset lands here. For Export the window is zero
                // as set above, and the data is turned to XML and written through the Antivirus
                // XSLT rules to the response as Excel.
                ListData listData = (ListData)busOb.GetData(param.SortExpression, param.StartRowIndex, param.MaximumRows);
                // формируем страницу Excel
                GalleTia.Portal.Export.MSOffice.Xslt.Excel.Antivirus rules = new Portal.Export.MSOffice.Xslt.Excel.Antivirus();
                GalleTia.Portal.Export.Excel docExcel = new GalleTia.Portal.Export.Excel(Page.Response, listData.ToXml(), busOb.Caption);
                docExcel.Create(rules);
            }
        }

        protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Cells 6 and 8 hold the virus name and the source; both go through SetShrinkText
                // with a limit of 40.
                PageUI.SetShrinkText(e.Row.Cells[6], (string)DataBinder.Eval(e.Row.DataItem, "VirName"), 40);
                PageUI.SetShrinkText(e.Row.Cells[8], (string)DataBinder.Eval(e.Row.DataItem, "Source"), 40);
            }
        }

        /// <summary>
        /// Выбор группы пользователей
        /// </summary>
        public void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            GroupUI.FillddList(ddlUser, GroupUI.GetUserList(ddlUserGroup.SelectedValue, false));
            // Hides the old report so results for the previous group are not shown beside the new
            // user list.
            divData.Visible = false;            
        }
    }
}
