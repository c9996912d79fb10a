/*
 * Shows the administrator change log for a date period, to administrators only. Page_Load sets a
 * default period of today to tomorrow when both date boxes are empty. DoShowRep and
 * DoProfileComponent override base-page hooks that store the filter and show the report. DataBind
 * makes the ObjectDataSource request its object, and dsAdminLog_ObjectCreating supplies an
 * AdminLog built over gvAdminLog. GetLocTime and GetEventText format the grid cells.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TrafInsp;
using TIDataObjects;

public partial class Admin_AdminLog : BasePages.BasePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Master.Page.Title = TIIdentity.Current.TIServerName + " - " + Resources.tiportal.MasterMenu_AdminAdminLog +
            " - \"" + TIIdentity.Current.LoginName + "\"";

        if (!IsAdmMsgPanel1.IsAdm)
        {
            divAllData.Visible = false;
            return;
        }

        ApplyDate12Options(this);

        // Период
        if (txbFDateStart.Text == "" && txbFDateEnd.Text == "")
        {
            // Both dates use the culture's short date pattern, so the default range covers all of
            // today.
            DateTime dtmNow = DateTime.Now;
            txbFDateStart.Text = dtmNow.ToString("d");
            DateTime dtmNow2 = DateTime.Now.AddDays(1);
            txbFDateEnd.Text = dtmNow2.ToString("d");
        }
    }

    protected string GetLocTime(object dataItem)
    {
        string vval = DataBinder.Eval(dataItem, "Time").ToString();
        if (vval != "")
        {
            // The parsed value has an unspecified kind, which ToLocalTime treats as UTC before
            // converting to server local time.
            DateTime utc = DateTime.Parse(vval);
            return utc.ToLocalTime().ToString();
        }
        return "";
    }

    /// <summary>
    /// Each set bit of ChangeFlag adds one line, joined by &lt;br/&gt;, in the order add (1), group
    /// (4), login (8), enabled/disabled (16), level (32), delete (2); e.g. flag 9 yields the add
    /// line, then the login line.
    /// </summary>
    protected string GetEventText(object dataItem)
    {
        string str = "";
        string strChangeFlag = DataBinder.Eval(dataItem, "ChangeFlag").ToString();
        if (strChangeFlag != "")
        {
            int intChangeFlag = int.Parse(strChangeFlag);
            if ((intChangeFlag & 1) > 0)
                str = Resources.tiportal.AdminLogChange_AddTitle;
            if ((intChangeFlag & 4) > 0)
            {
                if (str != "")
                    str += "<br/>";
                str += Resources.tiportal.AdminLogChange_GroupTitle;
            }
            if ((intChangeFlag & 8) > 0)
            {
                if (str != "")
                    str += "<br/>";
                str += Resources.tiportal.AdminLogChange_LoginTitle;
            }
            if ((intChangeFlag & 16) > 0)
            {
                if (str != "")
                    str += "<br/>";
                string Disabled = DataBinder.Eval(dataItem, "Disabled").ToString();
                // Dashes are stripped before XmlConvert.ToBoolean, which accepts only
                // true/false/1/0 and throws on other text.
                bool dis = XmlConvert.ToBoolean(Disabled.Replace("-", ""));
                if (dis)
                    str += Resources.tiportal.AdminLogChange_DisabledTitle;
                else
                    str += Resources.tiportal.AdminLogChange_EnabledTitle;
            }
            if ((intChangeFlag & 32) > 0)
            {
                if (str != "")
                    str += "<br/>";
                str += Resources.tiportal.AdminLogChange_LevelTitle;
            }
            if ((intChangeFlag & 2) > 0)
            {
                if (str != "")
                    str += "<br/>";
                str += Resources.tiportal.AdminLogChange_DeleteTitle;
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
        // The grid goes back to the first page before the filter is saved and the report is
        // rebuilt.
        gvAdminLog.PageIndex = 0;
        SaveProfile();
        ShowRep();
    }

    private void ShowRep()
    {
        // If validation fails the grid is hidden rather than bound.
        Validate();
        if (Page.IsValid)
        {
            gvAdminLog.Visible = true;
            gvAdminLog.PageSize = MainProfile.RowsPerPage;     // Количество строк в таблице
            // This DataBind makes the data source call dsAdminLog_ObjectCreating for its data
            // object.
            DataBind();
        }
        else
        {
            gvAdminLog.Visible = false;
        }
    }

    protected void dsAdminLog_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
    {
        // The AdminLog instance is kept in dataObject and handed to the data source instead of one
        // the source would construct itself.
        dataObject = new AdminLog(this, gvAdminLog, Resources.tiportal.AdminLog_Title);
        e.ObjectInstance = dataObject;
    }

    public void ddlUserGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Changing the group filter hides stale results until the report is shown again.
        gvAdminLog.Visible = false;
    }
}
