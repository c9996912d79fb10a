/*
 * Runs a fixed SQL string against a given database type and returns the result as an XmlDocument;
 * a separate event-args type carries error text. SimpleDataset hands its constructor values back
 * through the GetSQL and GetDBType overrides and ignores the sort and paging arguments.
 */
using System;
using System.Xml;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.IO;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Web.Security;

using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.Common.Parameters.General;
using GalleTia.Portal.Common.Traffic;
using GalleTia.Portal.Common.Lexems;
using GalleTia.Portal.Common.Encoders;

using TIDataObjects;
using TrafInsp;

namespace TIDataObjects {
    public class TIDatasetStatusEventArgs : EventArgs
    {
        public string ErrInfo;
    }

    
    public class SimpleDataset : TIBasicDataObject
    {
        protected APIDBType dbtype;
        protected string sql;

        public SimpleDataset(APIDBType dbtype, string sql) {
            this.dbtype = dbtype; this.sql = sql;
        }

       
        protected override string GetSQL(string sortExpression, int startRowIndex, int maximumRows, TIBasicDataObject sender) {
            return sql;
        }

        protected override APIDBType GetDBType() {
            return dbtype;
        }

        public XmlDocument Query() {
            StringReader reader = DoQuery(null, 0, 0);
            // A failed query returns null instead of a document, so callers must check before use.
            if(queryResult != QueryResult.OK)
                return null;
            XmlDocument doc = new XmlDocument();
            // With a null resolver, loading does not fetch external DTDs or entities that the
            // returned XML refers to.
            doc.XmlResolver = null;
            doc.Load(reader);
            return doc;
        }

        public static XmlDocument Query(APIDBType dbtype, string sql) {
            SimpleDataset ds = new SimpleDataset(dbtype, sql);
            return ds.Query();
        }
    }
}
