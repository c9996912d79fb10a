/*
 * Serializable filter for content rating queries: a date range, a message type, user and group
 * GUIDs, host, content type ID and an unclassified flag.
 */
#region

using System;

#endregion

namespace GalleTia.Portal.Common.Parameters
{
    [Serializable]
    public struct ContentRatingFilterParams
    {
        public DateTime DateStart;
        public DateTime DateEnd;
        public ContentRatingMessageType ContentRatingMessageType;
        public string UserGUID;
        public string GroupGUID;
        public string Host;
        public string ContentTypeId;
        public bool Unclassified;
    }
}
