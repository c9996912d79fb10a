/*
 * Carries a query's result DataSet, its messages, a data-available flag and an item count as
 * public fields.
 */
using System.Collections.Generic;
using System.Data;
using System.Web;
using GalleTia.Portal.Infrastructure;

namespace GalleTia.Portal.Common.Parameters
{
    public class OutputParams
    {
        public DataSet Dataset;
        public List<Message> Messages;
        public bool IsDataAvailable;
        public int ItemsCount;
    }
}
