/*
 * Turns error, warning and information text into typed Message objects and hands them to the
 * subclass-defined Messages sink, always wrapped in a list. Error, Warning, Information and
 * Message each send a one-element list. Match reports errorText as an error only when condition is
 * false.
 */
using System.Collections.Generic;

using System.Web;
using System.Web.UI.WebControls;

using System.Web.UI;

using GalleTia.Portal.Common;

namespace GalleTia.Portal.Infrastructure
{
    public abstract class Output
    {
        public void Error(string textError)
        {
            Message(new Message(MessageType.Error, textError));
        }
        public void Warning(string textWarning)
        {
            Message(new Message(MessageType.Warning, textWarning));
        }
        public void Information(string textInfo)
        {
            Message(new Message(MessageType.Information, textInfo));
        }

        public void Message(Message message)
        {
            List<Message> list = new List<Message>(1);
            list.Add(message);
            Messages(list);
        }
        public abstract void Messages(List<Message> listMessage);

        public void Match(bool condition, string errorText)
        {
            if (!condition)
            {
                Error(errorText);
            }
        }
    }
}
