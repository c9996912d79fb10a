/*
 * Static helpers that format dates for SQL and convert IPv4 addresses between dotted text and a
 * 32-bit number.
 */
using System;

namespace GalleTia.Portal.DAL.Converters
{
	public class DataConverter
	{
		private static string SqlDateTimeFormat = Resources.tiportal.DTF_SQL;
        public static string DateTimeToISO(DateTime datetime)
        {
            return datetime.ToString("s");
        }

        public static string IPAddrToStr(UInt32 ip)
        {
            return string.Format("{0}.{1}.{2}.{3}", (byte)((ip & 0xff000000) >> 24),
                (byte)((ip & 0x00ff0000) >> 16), (byte)((ip & 0x0000ff00) >> 8), (byte)(ip & 0xff));
        }

        public static UInt32 IPAddressToInt32(string ip)
        {
            char[] charArr = new char[1] { '.' };
            string[] ipSplitArr;
            UInt32 res;

            ipSplitArr = ip.Trim().Split(charArr);
            try
            {
                // Any input without exactly four parts, or with a part that cannot be parsed,
                // surfaces as one "Incorrect IP address" exception.
                if (ipSplitArr.Length != 4)
                {
                    throw new Exception();
                }
                res = (((UInt32.Parse(ipSplitArr[0].Trim())) << 24) + ((UInt32.Parse(ipSplitArr[1].Trim())) << 16) + ((UInt32.Parse(ipSplitArr[2].Trim())) << 8) + UInt32.Parse(ipSplitArr[3].Trim()));
            }
            catch
            {
                throw new Exception("Incorrect IP address");
            }

            return res;
        }

        public static string DateTimeToString(DateTime datetime)
        {
            return datetime.ToString(DataConverter.SqlDateTimeFormat);
        }
	}
}
