namespace TrafInsp
{
    /// <summary>
    /// Rights of the visitor on the TI server
    /// </summary>
    public interface IPermissions
    {
        APIPermLevel PermLevel();
        /// <summary>GUID of the group the administrator manages ("" - all)</summary>
        string AdminGroup();
        /// <summary>GUID of the TI user the visitor is ("" - none)</summary>
        string TIUserGUID();
    }
}
