/*
 * Turns numeric codes from antivirus records into display labels. An engine, detection type,
 * subtype, recommended action, performed action or service type goes in, and a static switch
 * returns a fixed string. The enums get their integer values from member position, so member order
 * decides what each code means. The mappings differ on unlisted input: the engine mapping returns
 * "Unknown", and all the others return an empty string.
 */
using System;
using TrafInsp;
using TIPortal;
using TIDataObjects;
using eWorld.UI;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.DAL.Converters;
using GalleTia.Portal.BLL.SMTP;

namespace TIPortal
{
    public class AVUtil
    {
        #region AV Engine Type
        /// <summary>
        /// Engine type for signature database
        /// </summary>
        public enum TAVEngineType
        {
            /// <summary>
            /// The stUnknown members only hold positions, so the named engines get fixed numbers
            /// counting from 0: stPanda is 3, stKaspersky 6, stDrWeb 11, stNetPolice 12 and
            /// stPhishingBlocker 13. Inserting or removing a member here shifts every value after
            /// it.
            /// </summary>
            stUnknown = (int)0, stUnknown1, stUnknown2,
            stPanda,
            stUnknown4, stUnknown5,
            stKaspersky,
            stUnknown7, stUnknown8, stUnknown9, stUnknown10,
            stDrWeb,
            stNetPolice,
            stPhishingBlocker,
        }

        public static string AVEngineTypeAsString(TAVEngineType Par)
        {
            string result = "";
            // Every stUnknown member, and any integer cast to this enum that names no member,
            // falls to the default and reads "Unknown".
            switch (Par)
            {
                case TAVEngineType.stPanda: result = "Panda"; break;
                case TAVEngineType.stKaspersky: result = "Kaspersky"; break;
                case TAVEngineType.stDrWeb: result = "DrWeb"; break;
                case TAVEngineType.stNetPolice: result = "NetPolice"; break;
                case TAVEngineType.stPhishingBlocker: result = "Phishing Blocker"; break;
                default: result = "Unknown"; break;
            }
            return result;
        }
        #endregion

        #region AV Virus type
        // Virus type
        public enum TAVVirType
        {
            /// <summary>
            /// Values run by position from vtNoType = 0 to vtPhishing = 14. Only vtMalformed is
            /// pinned, at 255, so adding members before it does not change its value.
            /// </summary>
            vtNoType = 0, vtVirus, vtVulnerability,
            vtHeuristic,
            vtJoke,
            vtDialer,
            vtHackTool,
            vtSpyWare,
            vtSecRisk,
            vtCmpBoom,
            vtSize,	//Max size reached
            vtEXEPacker,	// Exe-cutable packer of DoS
            vtOther, //Any assume not corresponding to other sections
            vtPornWare,	// Porn Registrator
            vtPhishing,
            vtMalformed=255	// Malformed
        }

        /// <summary>
        /// Convert Virus type value to string
        /// </summary>
        /// <param name="Par">Virus type value</param>
        /// <returns>String value for Virus type</returns>
        public static string VirTypeAsString(TAVVirType Par)
        {
            string result = "";
            // There is no default branch, so vtNoType, vtOther and any out-of-range integer leave
            // the result as the empty string.
            switch (Par)
            {
                case TAVVirType.vtVirus: result = "Virus"; break;
                case TAVVirType.vtVulnerability: result = "Vulnerability"; break;
                case TAVVirType.vtHeuristic: result = "Virus/Heuristic"; break;
                case TAVVirType.vtJoke: result = "Joke"; break;
                case TAVVirType.vtDialer: result = "Dialer"; break;
                case TAVVirType.vtHackTool: result = "Hack Tool"; break;
                case TAVVirType.vtSpyWare: result = "SpyWare"; break;
                case TAVVirType.vtSecRisk: result = "Security Risk"; break;
                case TAVVirType.vtCmpBoom: result = "CmpBoom"; break;
                case TAVVirType.vtSize: result = "MaxSize"; break;
                case TAVVirType.vtEXEPacker: result = "EXE Packer of Death"; break;
                case TAVVirType.vtPornWare: result = "Pornware"; break;
                case TAVVirType.vtPhishing: result = "Phishing"; break;
                case TAVVirType.vtMalformed: result = "Malformed"; break;
            }
            return result;
        }
        #endregion

        #region AV Virus subtype
        // Virus subtype
        public enum TAVVirSubType
        {
            /// <summary>
            /// Values run from 0 to 6 in declared order, with stNoSubType at 0 and stOther at 6.
            /// </summary>
            stNoSubType = 0, stVirus, stWorm, stTrojan, stTrojanKeyLogger, stTrojanPswStealer, stOther
        }

        /// <summary>
        /// Convert Virus subtype value to string
        /// </summary>
        /// <param name="Par">Virus subtype value</param>
        /// <returns>String value for Virus subtype</returns>
        public static string VirSubTypeAsString(TAVVirSubType Par)
        {
            string result = "";
            // stNoSubType and any value outside the enum return the empty string.
            switch (Par)
            {
                case TAVVirSubType.stVirus: result = "Virus"; break;
                case TAVVirSubType.stWorm: result = "Worm"; break;
                case TAVVirSubType.stTrojan: result = "Trojan"; break;
                case TAVVirSubType.stTrojanKeyLogger: result = "Trojan Key Logger"; break;
                case TAVVirSubType.stTrojanPswStealer: result = "Trojan Passsword Stealer"; break;
                case TAVVirSubType.stOther: result = "Other"; break;
            }
            return result;
        }
        #endregion

        #region AV Recomended action
        public enum TAVRecomendedAction {
            /// <summary>
            /// raNoAction is 0, raDeleted 1, raInstallerNoAction 2 and raDisinfect 3.
            /// </summary>
            raNoAction = 0, raDeleted, raInstallerNoAction, raDisinfect 
        }

        /// <summary>
        /// Convert recommended action value to string
        /// </summary>
        /// <param name="Par">Action value</param>
        /// <returns>String value of Action</returns>
        public static string VirRecomendedActionAsString(TAVRecomendedAction Par)
        {
            string result = "";
            // raNoAction has no case, so "no action" shows as an empty string rather than as a
            // label.
            switch (Par)
            {
                case TAVRecomendedAction.raDeleted: result = "Delete"; break;
                case TAVRecomendedAction.raInstallerNoAction: result = "Installer - No Action"; break;
                case TAVRecomendedAction.raDisinfect: result = "Disinfect"; break;
            }
            return result;
        }
        #endregion

        #region AV Action fpr Preformed
        /// <summary>
        /// paNoAction is 0, paDisinfected 1, paDeleted 2 and paPassed 3. The order differs from
        /// TAVRecomendedAction, where 1 means deleted, so the two enums cannot be cast into each
        /// other.
        /// </summary>
        public enum TAVPerformAction { paNoAction = 0, paDisinfected, paDeleted, paPassed }

        public static string VirPerformActionAsString(TAVPerformAction Par)
        {
            string result = "";
            // paNoAction and out-of-range values return the empty string.
            switch (Par)
            {
                case TAVPerformAction.paDisinfected: result = "Disinfected"; break;
                case TAVPerformAction.paDeleted: result = "Deleted"; break;
                case TAVPerformAction.paPassed: result = "Passed"; break;
            }
            return result;
        }
        #endregion

        #region AVServiceType
        public static string AVServiceTypeAsString(TAVServiceType Value)
        {
            string result = "";
            // Only stHTTP and stSMTP have labels, and every other value returns the empty string.
            switch (Value)
            {
                case TAVServiceType.stHTTP: result = "HTTP/FTP Proxy"; break;
                case TAVServiceType.stSMTP: result = "SMTP"; break;
            }
            return result;
        }
        #endregion
    }
}
