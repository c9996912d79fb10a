/*
 * Drives the site's web forms pages over HTTP like a browser whose connections all leave from one
 * given IPv4 address. Every request goes through Send, which keeps the last response, its final
 * URL and its body, and a cookie container carries the session between requests. Login sends Basic
 * credentials on a single request. PostBack and Click rebuild the current form from the stored
 * HTML with regular expressions, so they need a page loaded by an earlier Get or post-back, and
 * Name and Value search that same HTML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace TIPortal.Tests
{
    /// <summary>
    /// A browser of the site from one loopback address: session cookie, GET and post-back
    /// with the page's hidden fields (__VIEWSTATE, __EVENTVALIDATION, ...)
    /// </summary>
    public class Browser
    {
        readonly SiteFixture site;
        /// <summary>
        /// One client and cookie container per browser, so each browser holds its own session.
        /// </summary>
        readonly HttpClient client;
        /// <summary>
        /// Starts empty, so Name, Value and Fields find nothing before the first request.
        /// </summary>
        public string Html { get; private set; } = "";
        /// <summary>
        /// Path and query of the URL after redirects; PostBack resolves the form action against it.
        /// </summary>
        public string Url { get; private set; }
        public HttpResponseMessage Response { get; private set; }

        public Browser(SiteFixture site, string ip)
        {
            this.site = site;
            var handler = new SocketsHttpHandler
            {
                CookieContainer = new CookieContainer(),
                AllowAutoRedirect = true,
                ConnectCallback = async (ctx, token) =>
                {
                    // Binding to ip with port 0 lets the OS choose the port while the server sees
                    // ip as the source; Parse throws only when a connection is first opened, not
                    // in the constructor.
                    var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    socket.Bind(new IPEndPoint(IPAddress.Parse(ip), 0));
                    await socket.ConnectAsync(ctx.DnsEndPoint.Host, ctx.DnsEndPoint.Port, token);
                    // The stream owns the socket and closes it when the stream is disposed.
                    return new NetworkStream(socket, true);
                },
            };
            client = new HttpClient(handler) { BaseAddress = new Uri($"http://127.0.0.1:{site.Port}/"), Timeout = TimeSpan.FromSeconds(120) };
        }

        public Browser Login(string login, string password)
        {
            // The header value is base64 of "login:password", e.g. "a:b" becomes "YTpi".
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":" + password)));
            Get("_auinfo.aspx");
            // Removed after the one request, so later requests depend only on the cookies that
            // response set.
            client.DefaultRequestHeaders.Authorization = null;
            return this;
        }

        public string Get(string url)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, url));
        }

        /// <summary>Posts the current page's form back: its fields, changed by <paramref name="fields"/></summary>
        public string PostBack(IDictionary<string, string> fields, string eventTarget = null)
        {
            // Starts from what the page would submit itself, so hidden state such as __VIEWSTATE
            // goes back unchanged.
            var form = Fields();
            foreach (var f in fields)
                form[Name(f.Key)] = f.Value;
            if (eventTarget != null)
                form["__EVENTTARGET"] = Name(eventTarget);
            // Takes the first form's action; with no action the empty string resolves to the
            // current URL.
            var action = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value;
            // Relative actions resolve against the current page, e.g. Url "/Admin/Letters.aspx"
            // and action "./Letters.aspx" give "/Admin/Letters.aspx".
            var url = new Uri(new Uri(client.BaseAddress, Url), WebUtility.HtmlDecode(action));
            return Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form) });
        }

        /// <summary>Clicks a submit button of the current page</summary>
        public string Click(string button, IDictionary<string, string> fields = null)
        {
            var all = new Dictionary<string, string>(fields ?? new Dictionary<string, string>());
            // Fields never sends submit buttons, so the clicked one is added here; a button
            // missing from the page is sent with "" under its given name.
            all[button] = Value(button) ?? "";
            return PostBack(all);
        }

        /// <summary>The full name of a control on the page, from the end of its id</summary>
        public string Name(string id)
        {
            // Takes the first name attribute that ends in "$" plus id, e.g. "btnShow" gives
            // "ctl00$ContentPlaceHolder1$btnShow"; otherwise id comes back unchanged.
            var m = Regex.Match(Html, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"");
            return m.Success ? m.Groups[1].Value : id;
        }

        public string Value(string id)
        {
            var m = Regex.Match(Html, "<input[^>]*name=\"" + Regex.Escape(Name(id)) + "\"[^>]*>");
            if (!m.Success)
                return null;
            var v = Regex.Match(m.Value, "value=\"([^\"]*)\"");
            // null means no such input, "" means an input without a value attribute.
            return v.Success ? WebUtility.HtmlDecode(v.Groups[1].Value) : "";
        }

        Dictionary<string, string> Fields()
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
            {
                var name = Regex.Match(m.Value, "name=\"([^\"]*)\"").Groups[1].Value;
                var type = Regex.Match(m.Value, "type=\"([^\"]*)\"").Groups[1].Value.ToLower();
                if (name == "" || type == "submit" || type == "image" || type == "button")
                    continue;
                // The "checked" test is a plain substring search anywhere in the tag.
                if ((type == "checkbox" || type == "radio") && !m.Value.Contains("checked"))
                    continue;
                var v = Regex.Match(m.Value, "value=\"([^\"]*)\"");
                // A checked checkbox without a value sends "on".
                form[name] = v.Success ? WebUtility.HtmlDecode(v.Groups[1].Value) : (type == "checkbox" ? "on" : "");
            }
            foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // Allows either order of selected and value; only one alternative matches, so the
                // other group is "" when they are joined.
                var sel = Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected");
                var first = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                // With no selected option the first option is used; a select with no options gives
                // "".
                var v = sel.Success ? sel.Groups[1].Value + sel.Groups[2].Value : first.Groups[1].Value;
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(v);
            }
            foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            return form;
        }

        string Send(HttpRequestMessage request)
        {
            // Blocks on the task, so failures arrive as AggregateException; an error status does
            // not throw, and the response stays available for its headers.
            Response = client.SendAsync(request).Result;
            Url = Response.RequestMessage.RequestUri.PathAndQuery;
            Html = Response.Content.ReadAsStringAsync().Result;
            return Html;
        }
    }
}
