using System;
using System.Drawing;

namespace GalleTia.Portal.BLL.Billing
{
    /// <summary>
    /// Text of an event of the billing journal with the colour it is shown in
    /// </summary>
    public class ColorizedLabel
    {
        private Color _color;
        private string _text;

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
}
