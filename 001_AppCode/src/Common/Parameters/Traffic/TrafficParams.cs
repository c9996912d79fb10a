/*
 * Declares ContentRatingParams, a serializable container that groups the filter, sort and
 * additional parameter objects into one object.
 */
using System;
using System.Xml.Serialization;

using GalleTia.Portal.Common.Encoders;
using GalleTia.Portal.Common.Lexems;
using GalleTia.Portal.Common.Traffic;
using GalleTia.Portal.Common.Parameters.General;

using TrafInsp;

namespace GalleTia.Portal.Common.Parameters
{
    [Serializable()]
    public class ContentRatingParams
    {
        public ContentRatingFilterParams FilterParams;
        public SortParams SortParams;
        public AdditionalParams AdditionalParams;
    }
} 
