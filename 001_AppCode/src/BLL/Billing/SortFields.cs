using System;

namespace GalleTia.Portal.BLL.Billing
{
    /// <summary>
    /// Columns of the billing journal, in the order of DAL.DataProviders.Billing.BuildFields
    /// </summary>
    public enum SortFields
    {
        Active = 0,
        Time,
        UserGuid,
        UserName,
        Flags,
        State,
        BlockReason,
        StartDate,
        EndDate,
        AddCash,
        Balance,
        Cash,
        AdvTraf,
        AdvTime,
        Author,
        AuthorDesc
    }
}
