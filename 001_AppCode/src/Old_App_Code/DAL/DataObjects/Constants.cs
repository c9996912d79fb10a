namespace TIDataObjects
{
    /// <summary>
    /// Constants of the reports
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Bytes in a megabyte
        /// </summary>
        public const long mByte = 1024 * 1024;
    }
}
