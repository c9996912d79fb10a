/*
 * Shared constants for separators, format strings, URL scheme prefixes, byte multipliers and null
 * markers. Small static helpers pick a size unit, keep strings in cookies, raise a chart maximum
 * and format times. GroupUI and PageUI use several of these constants, such as Comma when joining
 * SQL values and NullGuid as the out-of-group value.
 */
using System;
using System.Web;
using GalleTia.Portal.Infrastructure;
using TIAspNet;

namespace TIPortal
{
	public class TiUtil
	{
		public TiUtil()
		{
		}

		public enum Size
		{
			SizeB = 0,
			SizeKb = 1,
			SizeMb = 2,
			SizeGb = 3
		}

		public const string Colon = ":";
		public const string Space = " ";
		public const string Comma = ", ";
		public const string Apostrophe = "\'";
		public const string Quote = "\"";
		public const string FF2 = "f2";
		public const string FF3 = "f3";
		public const string DF2 = "d2";
		public const string DF3 = "d3";
		public const string ThreeDot = "...";
		public const string Void = ""; // void string
		public const string Http = "http://";
		public const string Ftp = "ftp://";
		public const string Https = "https://";
		public const string MailTo = "mailto:";
		/// <summary>
		/// Binary multipliers: Kb is 1024, Mb 1048576 and Gb 1073741824.
		/// </summary>
		public const ulong Gb = 1024*1024*1024;
		public const ulong Mb = 1024*1024;
		public const ulong Kb = 1024;
		public const string NullIp = "0.0.0.0";
		public const string NullMac = "000000000000"; 
		public const string NullGuid = "{00000000-0000-0000-0000-000000000000}";
		
		public const string UnknownUserGUID = "{AB295F3D-0264-4339-A5AE-2C3FA5690B24}";
        public const string NameForWhois = "name";

        /**
		* Get measure of a memory volume
		* for dinamic measurement
		* <aram name="iMax">Input volume</param>
		* <aram name="iFactor">Factor for memory measurement</param>
		* <return name="string">Unit of measurement</param>
		**/
		public static string GetUnitAuto(ulong max, out ulong factor)
		{
			// Comparisons are strict, so exactly 1073741824 bytes reports Mb with factor Mb. Zero
			// gives an empty unit with factor 1.
			string unit;
			if (max > Gb)
			{
				unit = Resources.tiportal.Form_GbText;
				factor = Gb;
			}
			else if (max > Mb)
			{
				unit = Resources.tiportal.Form_MbText;
				factor = Mb;
			}
			else if (max > Kb)
			{
				unit = Resources.tiportal.Form_KbText;
				factor = Kb;
			}
			else if (max > 0)
			{
				unit = Resources.tiportal.Form_ByteText;
				factor = 1;
			}
			else
			{
				unit = TiUtil.Void;
				factor = 1;
			}
			return unit;
		}
		
		/**
		* Input string to cookies
		* 
		*/
		public static void WriteCookieXmlString(string strFormName, string strParamName, string strXml)
		{
			// The cookie sent holds only this one parameter and lasts a year. The value is
			// URL-encoded here and decoded again by GetCookieXmlString.
			HttpCookie cook = new HttpCookie(strFormName);
			cook.Expires = DateTime.Now.AddYears(1);
			string str = HttpUtility.UrlEncode(strXml);
			cook[strParamName] = str;
			HttpContext.Current.Response.Cookies.Add(cook);
		}
		/**
		* Output string from cookies
		* 
		*/
		public static string GetCookieXmlString(string strFormName, string strParamName)
		{
			string strXml = null;
			// Returns null when the request has no cookie of that name.
			HttpCookie cook = HttpContext.Current.Request.Cookies[strFormName];
			if (cook != null)
			{
				strXml = cook[strParamName];
				strXml = HttpUtility.UrlDecode(strXml);
			}
			return strXml;
		}

		/**
		 * Round to the nearest integer for traffic report
		 **/
		public static double FloorMax(double dMax)
		{
			// Adds to dMax its leading digit times a tenth of that digit's place value. For 37.2
			// the leading 3 is in the tens, so 3*10/10 = 3 is added, giving 40.2; 950 gives 1040.
			// Values below 1 are first scaled up by tens until they reach at least 1, then divided
			// back at the end. A value of zero or below simply gets 1 added.
			byte b = 0, bPrev = 0;
			double intRet;
			ulong uMax = (ulong)dMax;
			ulong ulPow = 1;
			double dF = 10;
			int iMult = 1;

			if (dMax > 0) 
			{
				if (dMax < 1) 
				{
					while(dMax < 1) 
					{
						iMult *= 10;
						dMax *= 10;
					}
					uMax = (ulong)dMax;
				}
				// A fraction above one half rounds the integer part up first, so 9.6 counts as 10
				// and returns 10.6.
				if (dMax - uMax > 0.5)
					uMax++;
				do
				{
					b = (byte)(uMax % 10);
					uMax = uMax/10;
					bPrev = b;
					if (uMax > 0)
						ulPow *= 10;
				} while (uMax > 0);
				dF = bPrev;
			}

			intRet = dMax + (dF * ulPow / 10);
			if (iMult > 1)
				intRet /= iMult;

			return intRet;
		}

		/// <summary>
		/// Convert DateTime into string with user's Culture culture and short format
		/// </summary>
		/// <param name="dt"></param>
		/// <returns></returns>
		public static string TimeToString(DateTime dt)
		{
			// Uses the short time pattern of the current thread culture.
			return dt.ToShortTimeString();
		}
	}
}
