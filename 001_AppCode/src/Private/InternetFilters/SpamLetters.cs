/*
 * Serializable filter for spam letter queries: a date range, a numeric status type, sender,
 * receiver, subject, a Guid string and a sort-newest flag.
 */
#region

using System;

#endregion

namespace GalleTia.Portal.Common.Parameters
{
    [Serializable]
    public struct SpamLettersParams
    {
        #region Parameters

        public DateTime DateStart;
        public DateTime DateEnd;
        public int StatusType;
        public string Sender;
        public string Receiver;
        public string Subject;

        public string Guid;

        public bool IsSortNew;

        #endregion
    }
}
