namespace TIPortal
{
    /// <summary>
    /// Client tariffing settings
    /// </summary>
    public class ClTarifCtl
    {
        /// <summary>
        /// Which traffic is billed (the BillType attribute of a client, a group and the defaults)
        /// </summary>
        public enum BillModType
        {
            mtInput = 0,
            mtOutput = 1,
            mtSumm = 2,
            mtMaxIO = 3
        }
    }
}
