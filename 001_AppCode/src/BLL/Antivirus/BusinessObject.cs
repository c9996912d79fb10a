/*
 * Builds the rows of the antivirus report page. It creates a data provider for the date range in
 * the stored parameters, runs its query, and copies the provider's messages and availability flag
 * onto the base object. It then turns the first result table into a list of display items. The
 * sort and paging arguments are not used, so the provider's whole set comes back. The report
 * caption is filled whether or not data was found.
 */
#region Using directives

using System;
using System.Collections;
using System.Data;
using System.Web.UI.WebControls;
using GalleTia.Portal.Common;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.Common.Sorting;
using GalleTia.Portal.DAL.DataProviders;

using TIPortal;
using TrafInsp;

#endregion

namespace GalleTia.Portal.BLL.Antivirus
{
    /// <summary>
    /// BusinessObject class of Antivirus page representation.
    /// </summary>
    public class BusinessObject : BaseBusinessObject
    {
        /// <summary>
        /// Set once by the constructor; it supplies the provider's date range and the query
        /// parameters passed to it.
        /// </summary>
        private AntivirusParams _params;

        public BusinessObject(AntivirusParams p)
        {
            _params = p;
        }
        
        /// <summary>
        /// Returns data as IEnumerable collection of GenericList items.
        /// </summary>
        public override IEnumerable GetData(string sortExpression, int startRowIndex, int maximumRows)
        {
            // Create business object for processing of antivirus data
            ListData result = new ListData();
            string caption = Resources.tiportal.MasterMenu_AdminAntiVirus;
            GalleTia.Portal.DAL.DataProviders.Antivirus antivirusDP = new GalleTia.Portal.DAL.DataProviders.Antivirus(_params.StartDate, _params.EndDate);

            // Messages and the availability flag always come from this single call; the row count
            // and the rows are taken only when data is available.
            OutputParams output = antivirusDP.GetData(_params);

            // place all messages from Data Provider to the Business Object
            Messages = output.Messages;
            IsDataAvailable = output.IsDataAvailable;
            if (output.IsDataAvailable)
            {
                itemCounts = output.ItemsCount;
                // When no data is available, result stays the empty list created above, so callers
                // get an empty enumeration, not null.
                result = DataSetToGenericList(output.Dataset);
            }
            // fill report caption
            FillReportCaption(antivirusDP, caption, _params.StartDate, _params.EndDate, null);
            return result;
        }

        /// <summary>
        /// Converts DataSet data to specified GenericList.
        /// </summary>
        /// <param name="ds">The DataSet to convert</param>
        private ListData DataSetToGenericList(DataSet ds)
        {
            ListData list = new ListData();
            // A null dataset or one with no tables gives an empty list; only the first table is
            // ever read.
            if ((ds != null) && (ds.Tables.Count > 0))
            {
                DataTable data = ds.Tables[0];
                foreach (DataRow row in data.Rows)
                {
                    Data item = new Data();
                    // Columns are read by position, 0 (time) through 8 (source). Parse uses the
                    // current culture, and ToLocalTime treats an Unspecified-kind value as UTC, so
                    // a stored 10:00 shown in a UTC+3 zone becomes 13:00.
                    DateTime time = DateTime.Parse(row[0].ToString());
                    time = time.ToLocalTime(); 
                    item.Time = time.ToShortDateString() + " " + time.ToShortTimeString();
                    item.Client = row[1].ToString();
                    // Columns 2–5 and 7 hold integer codes that are cast to AVUtil enums and
                    // turned into text; a non-numeric cell makes Int32.Parse throw, which ends the
                    // whole conversion.
                    item.Engine = AVUtil.AVEngineTypeAsString((AVUtil.TAVEngineType)Int32.Parse(row[2].ToString()));
                    item.Service = AVUtil.AVServiceTypeAsString((TAVServiceType)Int32.Parse(row[3].ToString()));
                    item.VirType = AVUtil.VirTypeAsString((AVUtil.TAVVirType)Int32.Parse(row[4].ToString()));
                    item.VirSubType = AVUtil.VirSubTypeAsString((AVUtil.TAVVirSubType)Int32.Parse(row[5].ToString()));
                    item.VirName = row[6].ToString();
                    item.Action = AVUtil.VirPerformActionAsString((AVUtil.TAVPerformAction)Int32.Parse(row[7].ToString()));
                    item.Source = row[8].ToString();
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
