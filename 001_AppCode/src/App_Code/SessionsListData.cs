using System;
using System.Data;
using TrafInsp;
using TIDataObjects;

/// <summary>
/// The billing sessions of a client, the data source of Admin/SessionsList.aspx: one row per
/// session (UserBillLog.StartSession, UTC) with the times of its first and last event, the latest session first
/// </summary>
public class SessionsListData
{
    public static DataSet GetSessions(string UserID, out string ErrMsg)
    {
        ErrMsg = null;
        if (String.IsNullOrEmpty(UserID))
        {
            DataSet empty = new DataSet();
            empty.Tables.Add(new DataTable());
            return empty;
        }

        string sql = String.Format("select StartSession as \"StartSession\", min(Time) as \"FirstTime\", max(Time) as \"LastTime\" " +
            "from UserBillLog where GUID = '{0}' group by StartSession order by StartSession desc", UserID.Replace("'", "''"));
        SimpleDataset sds = new SimpleDataset(LogDBType.UsersConfig, sql);
        DataSet ds = sds.GetData(null, 0, 0);
        if (sds.queryResult != TIBasicDataObject.QueryResult.OK && sds.queryResult != TIBasicDataObject.QueryResult.EmptyResultSet)
        {
            ErrMsg = sds.errorStr;
        }
        return ds;
    }
}
