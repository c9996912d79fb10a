/*
 * Lets an administrator run a typed SQL query against a chosen database type, with a row limit and
 * offset, and reports the outcome in ErrLabel. DemoDataObject carries these settings into the
 * TIBasicDataObject pipeline. Query builds it when the object data source asks for an instance,
 * hooks the error, abort and timeout handlers, and shows the row count after binding.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TIPortal;
using TIDataObjects; 

/// <summary>
/// GetSQL returns the stored text whatever sort or paging arguments it gets.
/// </summary>
public class DemoDataObject: TIBasicDataObject
{
    private string sql;
    private TrafInsp.APIDBType dbtype;
    private int limit, offset;

    public DemoDataObject(string sql, TrafInsp.APIDBType dbtype,
        int limit, int offset)
    {
        this.sql= sql;
        this.dbtype= dbtype;
        this.limit= limit;
        this.offset= offset;
    }

    protected override string GetSQL(string sortExpression,
        int startRowIndex, int maximumRows, TIBasicDataObject sender)
    {
        return sql;
    }

    protected override TrafInsp.APIDBType GetDBType()
    {
        return dbtype;
    }

    protected override int GetLimit()
    {
        return limit;
    }

    protected override int GetOffset()
    {
        return offset;
    }
}

public partial class Query : BasePages.BasePage
{
    public Query()
    {
    }

#region web control event handlers

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only users who pass IsAdmin2 see the query area.
        if(!TI.IsAdmin2())
        {
            PageUI.PutNoInfo(lblNoInfo);
            divData.Visible= false;
        }
        else
        {
            divData.Visible= true;
        }
    }

#endregion

    protected override void DoProfileComponent()
    {
        // Profile defaults: empty query text, limit and offset of 0, and the current DB type
        // selection.
        base.ProfileComponent(QueryTextBox, "");
        base.ProfileComponent(Limit, "0");
        base.ProfileComponent(Offset, "0");
        base.ProfileComponent(DBType, DBType.SelectedIndex);
    }

#region web control message handlers

    protected void ExecButton_Click(object sender, EventArgs e)
    {
        Page.Validate();
        if(Page.IsValid)
        {
            // The query runs through data binding only after validation passes.
            DataBind();
        }
    }

    protected void ods_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
    {
        // The label is hidden first, so only messages from this run appear. int.Parse throws on
        // non-numeric Limit or Offset text, and the DB type value is cast straight to APIDBType.
        ErrLabel.Visible= false;
        dataObject= new DemoDataObject(QueryTextBox.Text,
            (TrafInsp.APIDBType) int.Parse(DBType.SelectedValue),
            int.Parse(Limit.Text), int.Parse(Offset.Text));
        // Each failure path writes its own message to ErrLabel and shows it.
        dataObject.OnQueryError +=
            new TIDataObjects.TIBasicDataObject.TIDatasetStatusEventHandler(ds_OnError);
        dataObject.OnQueryAbort += new EventHandler(ds_OnAbort);
        dataObject.OnQueryTimeout += new EventHandler(ds_OnTimeout);
        dataObject.Timeout= 1 * 60; // 1 minute for query
        e.ObjectInstance= dataObject;
    }

    protected void ds_OnError(object sender,
        TIDatasetStatusEventArgs e)
    {
        ErrLabel.Text= "Database error - " + e.ErrInfo;
        ErrLabel.Visible= true;
    }

    protected void ds_OnAbort(object sender, EventArgs e)
    {
        ErrLabel.Text= "Cancel database operation";
        ErrLabel.Visible= true;
    }

    protected void ds_OnTimeout(object sender, EventArgs e)
    {
        ErrLabel.Text= "Database operation timeout";
        ErrLabel.Visible= true;
    }

    protected void ods_DataBinding(object sender, EventArgs e)
    {
        // The row count or "No data" replaces the label only after a successful query, so a
        // handler's error message is left intact.
        if(dataObject.queryResult !=
            TIDataObjects.TIBasicDataObject.QueryResult.qrOk)
        {
            return;
        }
        if(dataObject.rows != 0)
        {
            ErrLabel.Visible= true;
            ErrLabel.Text= String.Format(
                "Records {0:D}", dataObject.rows);
        }
        else
        {
            ErrLabel.Visible= true;
            ErrLabel.Text= "No data";
        }
    }

    protected void ResetButton_Click(object sender, EventArgs e)
    {
        ProfileReset();
    }
#endregion
}
