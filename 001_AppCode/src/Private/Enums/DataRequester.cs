/*
 * Says where requested data goes: a web form, print or Excel.
 */
#region

#endregion

namespace GalleTia.Portal.Common
{
    public enum DataRequester
    {
        WebForm,
        Print,
        Excel
    }
}
