/*
 * Assembles a report caption from a title, a date range, a unit and an external-database flag, all
 * set at construction. TIPortal.PageUI supplies the text: GetPeriod formats the range with or
 * without the title, and GetExtCaption produces a suffix from the flag. ToString joins the two
 * halves with a comma.
 */
using System;
using System.Web;

namespace GalleTia.Portal.Common
{
    public class ReportCaption
    {
        private string _title;
        private DatePeriod _period;
        private string _unit;
        private bool _externalDB;

        public ReportCaption(string title, DateTime start, DateTime end, string unit, bool externalDB)
        {
            _title = title;
            _period.Start = start;
            _period.End = end;
            _unit = unit;
            _externalDB = externalDB;
        }

        public string Title
        {
            get { return _title; }
        }

        public string Period
        {
            // Passing null as the title gives only the formatted period.
            get { return TIPortal.PageUI.GetPeriod(null, _period.Start, _period.End); }
        }

        public string Unit
        {
            get { return _unit; }
        }

        public bool ExternalDB
        {
            get { return _externalDB; }
        }

        public string FirstPart
        {
            get
            {
                string firstPart = null;
                // The unit is appended only when it is non-empty. For example, a unit of "MB" adds
                // ", MB", while a null unit adds nothing.
                firstPart = TIPortal.PageUI.GetPeriod(_title, _period.Start, _period.End);
                if (!String.IsNullOrEmpty(_unit))
                {
                    firstPart += ", " + _unit;
                }
                return firstPart;
            }
        }

        public string SecondPart
        {
            get
            {
                return TIPortal.PageUI.GetExtCaption(_externalDB);
            }
        }

        public override string ToString()
        {
            // The separator is always added, even if SecondPart comes back empty.
            return FirstPart + ", " + SecondPart;
        }
    }
}
