/*
 * Reads the profile settings for rows per page, database timeout and two report-hiding flags from
 * the user or admin section chosen at construction. Each property reads its component afresh and
 * falls back to a default when the stored value is unparsable or zero.
 */
using GalleTia.Tools;

namespace TIPortal
{
    public class GlobalProfile
    {
        #region Private data

        const string cstrUserSectionName = "ASP.user_uprofiles_aspx";
        const string cstrSectionName = "ASP.admin_aprofiles_aspx";
        string strSectionName;
        TIProfile.Section globalSection;
        #endregion // Private data
        public GlobalProfile(bool IsTIUserPages)
        {

            // The flag picks the section name and also sets the user or admin mode passed to
            // TIProfile.Section.
            strSectionName = IsTIUserPages ? cstrUserSectionName : cstrSectionName;
            globalSection = new TIProfile.Section(strSectionName, IsTIUserPages);
        }

        public int RowsPerPage
        {
            get
            {
                int n;
                // A failed parse leaves n at 0, so zero or unparsable text both yield the default
                // of 25.
                int.TryParse(globalSection.GetComponent("ntbRowsPerPage",
                             ProfilesUI.cstrDefRowsPerPage), out n);
                if (n == 0) n = int.Parse(ProfilesUI.cstrDefRowsPerPage);
                return n;
            }
        }

        public int Timeout
        {
            get
            {
                int DefTimeout = Config.ReadInt("DBTimeout", 180);
                int n = DefTimeout;
                // TryParse sets n to 0 on failure, which discards the DefTimeout start value; the
                // zero check below puts it back.
                int.TryParse(globalSection.GetComponent("ntbTimeout",
                DefTimeout.ToString()), out n);
                if (n == 0) n = DefTimeout;
                return n;
            }
        }

        public bool HideGoldRep
        {
            get { return (bool)globalSection.GetComponent("cbHideGoldRep", false); }
        }

        public bool HideTrafRep
        {
            get { return (bool)globalSection.GetComponent("cbHideTrafRep", true); }
        }
    }
}
