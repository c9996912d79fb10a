using System;

namespace GalleTia.Portal.Infrastructure
{
    /// <summary>
    /// You determine the type of message.
    /// </summary>
    [Serializable()]
    public class Message
    {
        #region Private Variables
        private MessageType _type;
        private string _text;
        #endregion
        #region Public Properties
        /// <summary>
        /// Type of message.
        /// </summary>
        public MessageType Type
        {
            get
            {
                return _type;
            }
        }
        /// <summary>
        /// Message text.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
        }
        #endregion
        #region Constructors
        // Parameterless constructor for serialization.
        /// <summary>
        /// Create new empty Message.
        /// </summary>
        public Message()
        {
            // An empty message has type Empty and a non-null empty text.
            _type = MessageType.Empty;
            _text = string.Empty;
        }
        /// <summary>
        /// Create new message.
        /// </summary>
        /// <param name="type">Type of message.</param>
        /// <param name="text">Text.</param>
        public Message(MessageType type, string text)
        {
            _type = type;
            // Text is stored as given, so it can be null here.
            _text = text;
        }
        /// <summary>
        /// set error type
        /// </summary>
        /// <param name="textError">Текст сообщения об ошибке.</param>
        public void SetError(string textError)
        {
            _type = MessageType.Error;
            _text = textError;
        }
        /// <summary>
        /// set warning type
        /// </summary>
        /// <param name="textWarning">Текст предупреждения.</param>
        public void SetWarning(string textWarning)
        {
            _type = MessageType.Warning;
            _text = textWarning;
        }
        /// <summary>
        /// set information type
        /// </summary>
        /// <param name="textInfo">Текст информационного сообщения.</param>
        public void SetInfo(string textInfo)
        {
            _type = MessageType.Information;
            _text = textInfo;
        }

        #endregion
    }
}
