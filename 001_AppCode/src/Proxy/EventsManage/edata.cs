/*
 * Loads the event configuration XML from the admin service into a DataSet shaped by
 * App_Data/events.xsd. If SetType was first given a positive value, it returns a new DataSet
 * holding only the first table's rows whose Type column equals that value. Without that call,
 * iType stays 0 and the whole set is returned.
 */
using System;

namespace TIEvents
{
    public class edata
    {
        private TrafInsp.ITrafInspAdmin Serv = TrafInsp.TIIdentity.Current.TIService();
        string strXmlData;
        int iType;

        public System.Data.DataSet GetData()
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            string path = System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath.ToLower();
            string sPathXSD = path + "App_Data/events.xsd";
            // The schema is read before the data, so ReadXml fills the tables and column types the
            // schema defines.
            ds.ReadXmlSchema(sPathXSD);

            strXmlData = (string)Serv.APIGetServerConfig(TrafInsp.ConfigRequestType.ConfigRequestTypeEvents, null, null);
            System.IO.TextReader stringReader = new System.IO.StringReader(strXmlData);
            ds.ReadXml(stringReader);
            if (iType > 0)
            {
                System.Data.DataView dv = ds.Tables[0].DefaultView;
                System.Data.DataSet dsRes = new System.Data.DataSet();

                // Builds a filter such as "Type = 3" and copies the matching rows into a separate
                // table, so the returned set holds one filtered table.
                dv.RowFilter = string.Format("Type = {0}", iType);
                dsRes.Tables.Add(dv.ToTable());

                return dsRes;
            }            
            return ds;
        }

        public void SetType(int iType)
        {
            this.iType = iType;
        }
    }
}
