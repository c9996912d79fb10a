/*
 * Static helpers for web pages. Two compress the response when the client's Accept-Encoding allows
 * it. Others convert a 32-bit IPv4 value to bytes and dotted text, and format dates and hours in
 * the server's local time and culture. Two copy list items, either as they are or without the
 * empty-value entry.
 */
using System;
using System.IO.Compression;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;

namespace TIPortal
{
	public class CommonUtil
	{

		public static bool IsGZipSupported()
		{
			// Reads the header directly on each call, so this works only inside a request; with no
			// current HttpContext it throws.
			string AcceptEncoding = HttpContext.Current.Request.Headers["Accept-Encoding"];
			// The test is a substring match, so any header containing "gzip" or "deflate" anywhere
			// counts as supported.
			if (!string.IsNullOrEmpty(AcceptEncoding))
				if (AcceptEncoding.Contains("gzip") || AcceptEncoding.Contains("deflate"))
					return true;
			return false;
		}
		public static void GZipEncodePage()
		{
			if (IsGZipSupported())
			{
				HttpResponse Response = HttpContext.Current.Response;
				string AcceptEncoding = HttpContext.Current.Request.Headers["Accept-Encoding"];

				// Gzip wins when both are offered; deflate is used only when "gzip" is absent from
				// the header.
				if (AcceptEncoding.Contains("gzip"))
				{
					// Wrapping Response.Filter compresses whatever is written later, so this must
					// run before output is flushed. The header tells the client to decompress.
					Response.Filter = new GZipStream(Response.Filter, CompressionMode.Compress);
					Response.AppendHeader("Content-Encoding", "gzip");
				}
				else
				{
					Response.Filter = new DeflateStream(Response.Filter, CompressionMode.Compress);
					Response.AppendHeader("Content-Encoding", "deflate");
				}
			}
		}

		public static byte[] GetBytesFromUint(UInt32 ipAddressUnit)
		{
			byte[] ipAddressBytes = new byte[4];

			// Splits the value most significant byte first, so 0x01020304 gives {1, 2, 3, 4}.
			ipAddressBytes[0] = (byte)((ipAddressUnit & 0xff000000) >> 24);
			ipAddressBytes[1] = (byte)((ipAddressUnit & 0xff0000) >> 16);
			ipAddressBytes[2] = (byte)((ipAddressUnit & 0xff00) >> 8);
			ipAddressBytes[3] = (byte)(ipAddressUnit & 0xff);
			return ipAddressBytes;
		}

		public static string GetIPStringFromBytes(byte[] ipAddressBytes)
		{
			if (ipAddressBytes.GetLength(0) == 4)
			{
				return String.Format("{0}.{1}.{2}.{3}", ipAddressBytes[0], ipAddressBytes[1], ipAddressBytes[2], ipAddressBytes[3]);
			}
			else
			{
				return "0.0.0.0";
			}
		}

		public static string GetLocalDateTimeString(string strDate)
		{
			// DateTime.Parse uses the current culture and throws on text it cannot parse.
			return GetLocalDateTimeString(DateTime.Parse(strDate));
		}

		public static string GetLocalDateTimeString(DateTime dt)
		{
			DateTime _dt = dt.ToLocalTime();
			// Time comes before date, both in the current culture's short formats.
			return _dt.ToShortTimeString() + " " + _dt.ToShortDateString();
		}

		public static ListItemCollection CopyItemsWithOutAll(ListItemCollection licDst, ListItemCollection licSrc)
		{
			licDst = CopyItems(licDst, licSrc);
			// FindByValue returns only the first empty-value item, so at most one such entry is
			// removed.
			ListItem liItemToRemove = licDst.FindByValue("");
			if (liItemToRemove != null)
				licDst.Remove(liItemToRemove);
			return licDst;
		}


		public static ListItemCollection CopyItems(ListItemCollection licDst, ListItemCollection licSrc)
		{
			// A null destination is replaced by a new collection, so callers must use the return
			// value.
			if (licDst == null)
			{
				licDst = new ListItemCollection();
			}

			if (licSrc != null)
			{
				if (licSrc.Count > 0)
				{
					foreach (ListItem li in licSrc)
					{
						// Only Text and Value are copied. Selection and other item state do not
						// carry over.
						licDst.Add(new ListItem(li.Text, li.Value));
					}
				}
			}
			return licDst;
		}

		public static string ToHourString(string hourString)
		{
			// The hour becomes ticks from year 1, so only the time part matters. In en-US culture
			// "13" gives "1:00 PM", and "25" wraps to "1:00 AM". A negative hour throws.
			TimeSpan ts = new TimeSpan(int.Parse(hourString), 0, 0);
			DateTime d = new DateTime(ts.Ticks);
			return d.ToShortTimeString();
		}
	}
}
