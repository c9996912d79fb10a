using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace GalleTia.Portal.BLL.Proxy
{
    /// <summary>
    /// One request of the proxy log
    /// </summary>
    public class Data
    {
        private string _time;
        private string _userName;
        private string _method;
        private string _respStatus;
        private string _rx;
        private string _tx;
        private string _cacheRead;
        private string _host;
        private string _hostPort;
        private string _relURI;
        private string _uri;
        private string _hostIP;
        private string _cacheStatus;
        private string _cacheRule;
        private string _contType;
        private string _respContType;
        private string _respCharSet;
        private string _respContentEncoding;
        private string _userAgent;
        private string _redirect;
        private string _filter;
        private string _reffered;
        private string _speedLimitRx;
        private string _speedLimitTx;
        private string _route;
        private string _forward;

        /// <summary>
        /// Time of the request, local
        /// </summary>
        public string Time
        {
            get { return _time; }
            set { _time = value; }
        }

        /// <summary>
        /// Name of the client
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        /// <summary>
        /// HTTP method
        /// </summary>
        public string Method
        {
            get { return _method; }
            set { _method = value; }
        }

        /// <summary>
        /// Status of the response
        /// </summary>
        public string RespStatus
        {
            get { return _respStatus; }
            set { _respStatus = value; }
        }

        /// <summary>
        /// Bytes received (empty for 0)
        /// </summary>
        public string Rx
        {
            get { return _rx; }
            set { _rx = value; }
        }

        /// <summary>
        /// Bytes sent (empty for 0)
        /// </summary>
        public string Tx
        {
            get { return _tx; }
            set { _tx = value; }
        }

        /// <summary>
        /// Bytes read from the cache (empty for 0)
        /// </summary>
        public string CacheRead
        {
            get { return _cacheRead; }
            set { _cacheRead = value; }
        }

        /// <summary>
        /// Host of the request
        /// </summary>
        public string Host
        {
            get { return _host; }
            set { _host = value; }
        }

        /// <summary>
        /// Port of the host
        /// </summary>
        public string HostPort
        {
            get { return _hostPort; }
            set { _hostPort = value; }
        }

        /// <summary>
        /// Path of the request
        /// </summary>
        public string RelURI
        {
            get { return _relURI; }
            set { _relURI = value; }
        }

        /// <summary>
        /// Shortened address of the request, HTML-encoded
        /// </summary>
        public string URI
        {
            get { return _uri; }
            set { _uri = value; }
        }

        /// <summary>
        /// IP address of the host
        /// </summary>
        public string HostIP
        {
            get { return _hostIP; }
            set { _hostIP = value; }
        }

        /// <summary>
        /// Cache status
        /// </summary>
        public string CacheStatus
        {
            get { return _cacheStatus; }
            set { _cacheStatus = value; }
        }

        /// <summary>
        /// Cache rule
        /// </summary>
        public string CacheRule
        {
            get { return _cacheRule; }
            set { _cacheRule = value; }
        }

        /// <summary>
        /// Content type
        /// </summary>
        public string ContType
        {
            get { return _contType; }
            set { _contType = value; }
        }

        /// <summary>
        /// Content type of the response
        /// </summary>
        public string RespContType
        {
            get { return _respContType; }
            set { _respContType = value; }
        }

        /// <summary>
        /// Charset of the response
        /// </summary>
        public string RespCharSet
        {
            get { return _respCharSet; }
            set { _respCharSet = value; }
        }

        /// <summary>
        /// Content encoding of the response
        /// </summary>
        public string RespContentEncoding
        {
            get { return _respContentEncoding; }
            set { _respContentEncoding = value; }
        }

        /// <summary>
        /// User agent
        /// </summary>
        public string UserAgent
        {
            get { return _userAgent; }
            set { _userAgent = value; }
        }

        /// <summary>
        /// Redirect
        /// </summary>
        public string Redirect
        {
            get { return _redirect; }
            set { _redirect = value; }
        }

        /// <summary>
        /// Filter that applied
        /// </summary>
        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        /// <summary>
        /// Referrer
        /// </summary>
        public string Reffered
        {
            get { return _reffered; }
            set { _reffered = value; }
        }

        /// <summary>
        /// Speed limit of receiving
        /// </summary>
        public string SpeedLimitRx
        {
            get { return _speedLimitRx; }
            set { _speedLimitRx = value; }
        }

        /// <summary>
        /// Speed limit of sending
        /// </summary>
        public string SpeedLimitTx
        {
            get { return _speedLimitTx; }
            set { _speedLimitTx = value; }
        }

        /// <summary>
        /// Route
        /// </summary>
        public string Route
        {
            get { return _route; }
            set { _route = value; }
        }

        /// <summary>
        /// Forwarding
        /// </summary>
        public string Forward
        {
            get { return _forward; }
            set { _forward = value; }
        }
    }

    /// <summary>
    /// Requests of the proxy log
    /// </summary>
    public class ListData : List<Data>
    {
        /// <summary>
        /// The requests as XML: &lt;Root&gt;&lt;Data Time="..." .../&gt;...&lt;/Root&gt;
        /// </summary>
        public string ToXml()
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<Root>");
            foreach (Data item in this)
            {
                xml.Append("<Data ");
                AppendAttribute(xml, "Time", item.Time);
                AppendAttribute(xml, "UserName", item.UserName);
                AppendAttribute(xml, "Method", item.Method);
                AppendAttribute(xml, "RespStatus", item.RespStatus);
                AppendAttribute(xml, "Rx", item.Rx);
                AppendAttribute(xml, "Tx", item.Tx);
                AppendAttribute(xml, "CacheRead", item.CacheRead);
                AppendAttribute(xml, "Host", item.Host);
                AppendAttribute(xml, "HostPort", item.HostPort);
                AppendAttribute(xml, "RelURI", item.RelURI);
                // URI is HTML-encoded already
                AppendAttribute(xml, "URI", HttpUtility.HtmlDecode(item.URI));
                AppendAttribute(xml, "HostIP", item.HostIP);
                AppendAttribute(xml, "CacheStatus", item.CacheStatus);
                AppendAttribute(xml, "CacheRule", item.CacheRule);
                AppendAttribute(xml, "ContType", item.ContType);
                AppendAttribute(xml, "RespContType", item.RespContType);
                AppendAttribute(xml, "RespCharSet", item.RespCharSet);
                AppendAttribute(xml, "RespContentEncoding", item.RespContentEncoding);
                AppendAttribute(xml, "UserAgent", item.UserAgent);
                AppendAttribute(xml, "Redirect", item.Redirect);
                AppendAttribute(xml, "Filter", item.Filter);
                AppendAttribute(xml, "Reffered", item.Reffered);
                AppendAttribute(xml, "SpeedLimitRx", item.SpeedLimitRx);
                AppendAttribute(xml, "SpeedLimitTx", item.SpeedLimitTx);
                AppendAttribute(xml, "Route", item.Route);
                AppendAttribute(xml, "Forward", item.Forward);
                xml.Append("/>");
            }
            xml.Append("</Root>");
            return xml.ToString();
        }

        private static void AppendAttribute(StringBuilder xml, string name, string value)
        {
            xml.Append(name);
            xml.Append("=\"");
            xml.Append(HttpUtility.HtmlEncode(value));
            xml.Append("\" ");
        }
    }
}
