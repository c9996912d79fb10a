/*
 * Holds one content-rating record as ten string properties. Each property is a plain get/set over
 * its own private field, and the class has an empty parameterless constructor. Nothing is parsed
 * or validated, so every value, including the time and the blocked flag, is kept as the text that
 * was assigned.
 */
using System;

namespace GalleTia.Portal.BLL.ContentRating
{
	public class ContentRatingMessage
	{
		private String _GUID;
		private String _image;
		private String _Engine;
		private String _time;
		private String _UserName;
		private String _Request;
		private String _Host;
		private String _ContentName;
		/// <summary>
		/// Stored as text rather than as a bool; nothing in this class interprets or checks the
		/// value.
		/// </summary>
		private String _IsBlocked;
		private String _FilterName;

        public String GUID
        {
            get { return _GUID; }
            set { _GUID = value; }
        }
        public String Image
		{
			get {return _image;}
			set {_image = value;}
		}

		public String Engine
		{
			get {return _Engine;}
			set {_Engine = value;}
		}

		public String Time
		{
			get {return _time;}
			set {_time = value;}
		}

		public String UserName
		{
			get {return _UserName;}
			set {_UserName = value;}
		}

		public String Request
		{
			get {return _Request;}
			set { _Request = value;}
		}

		public String Host
		{
			get {return _Host;}
			set {_Host = value;}
		}

		public String ContentName
		{
			get {return _ContentName;}
			set {_ContentName = value;}
		}

		public String IsBlocked
		{
			get {return _IsBlocked;}
			set {_IsBlocked = value;}
		}

		public String FilterName
		{
			get {return _FilterName;}
			set {_FilterName = value;}
		}

		public ContentRatingMessage()
		{
		}
	}
}
