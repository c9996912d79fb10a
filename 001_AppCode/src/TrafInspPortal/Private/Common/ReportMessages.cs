/*
 * Two halves of a report caption plus a message list that starts empty, so callers can add
 * messages without a null check.
 */
#region

using System.Collections.Generic;
using GalleTia.Portal.Infrastructure;

#endregion

namespace GalleTia.Portal.Common
{
    public class ReportMessages
    {
        #region Private data

        public string ReportCaptionFirstPart;
        public string ReportCaptionSecondPart;
        public List<Message> MessageList = new List<Message>();

        #endregion
    }
}
