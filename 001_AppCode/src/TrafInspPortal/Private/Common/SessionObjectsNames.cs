/*
 * Session key under which the parameters for printing are stored.
 */
#region


#endregion

namespace GalleTia.Portal.Common
{
    public struct SessionObjectsNames
    {
        #region Const

        public const string ParametersForPrint = "ParametersForPrint";

        #endregion
    }
}
