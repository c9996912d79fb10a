/*
 * Shows the administrators' change log for a date range as a paged grid whose rows come from an
 * AdminLog data object made by the object data source. Page_Load defaults the range to today
 * through tomorrow, and the date boxes are stored in the user profile. DoShowRep resets paging and
 * saves the profile before binding, and each grid row turns a bit mask of changes into localized
 * lines.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Xml;
using Resources;

using TIDataObjects;
using TrafInsp;
using TIPortal;
using System.Data.Common;

public partial class Admin_AdminLog : BasePages.BasePage
{

    protected void Page_Load(object sender, EventArgs e)
    {
        Page.Master.Page.Title = TIIdentity.Current.TIServerName + " - " + tiportal.MasterMenu_AdminAdminLog + " - \"" + TIIdentity.Current.LoginName + "\"";
        // Users who are not administrators get the whole data area hidden, and the date setup
        // below is skipped.
        if (!IsAdmMsgPanel1.IsAdm)
        {
            divAllData.Visible = false;
            return;
        }
        ApplyDate12Options(this);
        // Defaults apply only when both boxes are empty, for example when no profile value was
        // restored, and use the short date pattern of the current culture.
        if (txbFDateStart.Text == "" && txbFDateEnd.Text == "")
        {
            DateTime lDateNow = DateTime.Now;
            txbFDateStart.Text = lDateNow.ToString("d");
            DateTime lDateNowPE = DateTime.Now.AddDays(1);
            txbFDateEnd.Text = lDateNowPE.ToString("d");
        }
    }

    /// <summary>
    /// Parses the row's Time with the current culture and converts it to local time; an empty value
    /// gives an empty string.
    /// </summary>
    protected string GetLocTime(object dataItem)
    {
        string lsTime = DataBinder.Eval(dataItem, "Time").ToString();
        if (lsTime != "")
        {
            DateTime Time = DateTime.Parse(lsTime);
            return Time.ToLocalTime().ToString();
        }
        return "";
    }

    /// <summary>
    /// Each set bit in ChangeFlag adds one localized line, joined with "&lt;br/&gt;". For example,
    /// "5" sets bits 1 and 4 and gives the add title, then the group title. An empty flag gives an
    /// empty string.
    /// </summary>
    protected string GetEventText(Object dataItem)
    {
        string str = "";
        string ChangeFlag = DataBinder.Eval(dataItem, "ChangeFlag").ToString();
        if (ChangeFlag != "")
        {
            int iChangeType = int.Parse(ChangeFlag);
            if ((iChangeType & 1) > 0)
                str = tiportal.AdminLogChange_AddTitle;
            // The checks run in a fixed output order, so the delete bit (2) is listed last even
            // though its value is low.
            if ((iChangeType & 0x00000004) > 0)
            {
                if (str != "")
                    str += "<br/>";
                str += tiportal.AdminLogChange_GroupTitle;
            }
            if ((iChangeType & 0x00000008) > 0)
            {
                if (str != "")
                    str += "<br/>";
                str += tiportal.AdminLogChange_LoginTitle;
            }
            if ((iChangeType & 0x00000010) > 0)
            {
                if (str != "")
                    str += "<br/>";
                string sDisabled = DataBinder.Eval(dataItem, "Disabled").ToString();
                // Hyphens are removed before XML boolean parsing, which accepts only true, false,
                // 1 or 0 and throws on anything else.
                bool bDisabled = XmlConvert.ToBoolean(sDisabled.Replace("-", ""));
                if (bDisabled)
                    str += tiportal.AdminLogChange_DisabledTitle;
                else
                    str += tiportal.AdminLogChange_EnabledTitle;
            }
            if ((iChangeType & 0x00000020) > 0)
            {
                if (str != "")
                    str += "<br/>";
                str += tiportal.AdminLogChange_LevelTitle;
            }
            if ((iChangeType & 0x00000002) > 0)
            {
                if (str != "")
                    str += "<br/>";
                str += tiportal.AdminLogChange_DeleteTitle;
            }
        }
        return str;
    }

    protected override void DoProfileComponent()
    {
        ProfileComponent(txbFDateStart, txbFDateStart.Text);
        ProfileComponent(txbFDateEnd, txbFDateEnd.Text);
    }

    protected override void DoShowRep()
    {
        // A new query starts at the first grid page, and the dates are saved to the profile before
        // binding.
        gvAdminLog.PageIndex = 0;
        SaveProfile();
        ShowRep();
    }

    private void ShowRep()
    {
        Validate();
        if (Page.IsValid)
        {
            gvAdminLog.Visible = true;
            gvAdminLog.PageSize = MainProfile.RowsPerPage;
            DataBind();
        }
        else
            gvAdminLog.Visible = false;
    }

    protected void dsAdminLog_ObjectCreating(Object sender, ObjectDataSourceEventArgs e)
    {
        // The created data object is also kept in dataObject, so the page can reach the instance
        // the grid is bound to.
        dataObject = new AdminLog(this, gvAdminLog, tiportal.AdminLog_Title);
          e.ObjectInstance = dataObject;
    }

    public void ddlUserGroup_SelectedIndexChanged(Object sender, EventArgs e)
    {
        gvAdminLog.Visible = false;
    }
}
