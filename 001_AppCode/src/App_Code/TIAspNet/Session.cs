using System.Web;
using System.Web.SessionState;

namespace TIAspNet
{
    /// <summary>
    /// Session of the portal: a wrapper over the ASP.NET session of the current request,
    /// so that pages and controls share one store.
    /// </summary>
    public class Session
    {
        private Session()
        {
        }

        public static Session Current
        {
            get { return new Session(); }
        }

        private static HttpSessionState State
        {
            get { return HttpContext.Current.Session; }
        }

        public object this[string name]
        {
            get { return State[name]; }
            set { State[name] = value; }
        }

        public void SessRemoveObject(string name)
        {
            State.Remove(name);
        }
    }
}
