/*
 * Serializable holder that groups the SMTP filter parameters, sort parameters and additional
 * parameters into one object.
 */
using System;

namespace GalleTia.Portal.Common.Parameters
{
    [Serializable()]
    public class SMTPParams
    {
        public SMTPFilterParams FilterParams;
        public SortParams SortParams;
        public AdditionalParams AdditionalParams;
    }
}
