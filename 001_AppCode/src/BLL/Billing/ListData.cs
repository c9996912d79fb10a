using System;
using System.Collections.Generic;

namespace GalleTia.Portal.BLL.Billing
{
    /// <summary>
    /// Records of the billing journal
    /// </summary>
    public class ListData : List<Data>
    {
    }
}
