using System;

namespace GalleTia.Portal.Common.Parameters
{
    /// <summary>
    /// Parameters of a report besides its filter and sort: the page of rows and the report name
    /// </summary>
    [Serializable]
    public class AdditionalParams
    {
        /// <summary>
        /// Index of the first row of the page (0-based)
        /// </summary>
        public int StartRowIndex;

        /// <summary>
        /// Number of rows of the page (0: all rows)
        /// </summary>
        public int MaximumRows;

        /// <summary>
        /// Title of the report (the first part of its caption)
        /// </summary>
        public string ReportName;

        public AdditionalParams()
        {
        }
    }
}
