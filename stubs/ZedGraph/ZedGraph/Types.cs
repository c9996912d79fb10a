// Stand-in for the ZedGraph vendor library, written from the portal's callers.
// The small value types and settings a graph pane is made of.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZedGraph
{
    /// <summary>
    /// Value types and settings for a graph pane in this stub: fills and borders turn into GDI+
    /// brushes and pens, fonts use a generic sans-serif family, and points, dates and enums carry
    /// the chart data.
    /// </summary>
    public enum AxisType
    {
        /// <summary>
        /// Only three axis types exist in this stub, while ZedGraph also has Log and ordinal axis
        /// types.
        /// </summary>
        Linear,
        Date,
        Text
    }

    public enum BarBase
    {
        X,
        Y
    }

    public enum BarType
    {
        Cluster,
        ClusterHiLow,
        Overlay,
        SortedOverlay
    }

    public enum SymbolType
    {
        /// <summary>
        /// Only None is defined in this stub, while ZedGraph offers many symbol shapes such as
        /// Circle and Square.
        /// </summary>
        None
    }

    // A date as a number of days since 1899-12-30 (the OLE Automation date), the unit of Date axes.
    public struct XDate
    {
        private readonly double value;

        public XDate(DateTime dateTime)
        {
            value = dateTime.ToOADate();
        }

        public static implicit operator double(XDate date)
        {
            return date.value;
        }
    }

    public class PointPair
    {
        public PointPair(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public class PointPairList : List<PointPair>
    {
        public void Add(double x, double y)
        {
            Add(new PointPair(x, y));
        }
    }

    public class Fill
    {
        private readonly Color color;
        private readonly Color secondColor;
        private readonly bool isGradient;
        private readonly float angle;

        public Fill(Color color)
        {
            this.color = color;
        }

        public Fill(Color color1, Color color2, float angle)
        {
            color = color1;
            secondColor = color2;
            isGradient = true;
            this.angle = angle;
        }

        // A three-colour shade is drawn in its first colour.
        public Fill(Color color1, Color color2, Color color3, float angle)
        {
            color = color1;
            this.angle = angle;
        }

        internal Brush MakeBrush(RectangleF rect)
        {
            if (isGradient && rect.Width > 0 && rect.Height > 0)
            {
                return new LinearGradientBrush(rect, color, secondColor, angle);
            }
            return new SolidBrush(color);
        }
    }

    public class Border
    {
        internal Border()
        {
            IsVisible = true;
            Color = Color.Black;
            Width = 1;
        }

        public Border(bool isVisible, Color color, float width)
        {
            IsVisible = isVisible;
            Color = color;
            Width = width;
        }

        public bool IsVisible { get; set; }

        internal Color Color { get; set; }

        internal float Width { get; set; }

        internal void Draw(Graphics g, RectangleF rect)
        {
            if (IsVisible)
            {
                using (Pen pen = new Pen(Color, Math.Max(1f, Width)))
                {
                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                }
            }
        }
    }

    public class FontSpec
    {
        internal FontSpec(float size, bool isBold)
        {
            Size = size;
            IsBold = isBold;
        }

        public float Size { get; set; }

        internal bool IsBold { get; set; }

        internal Font MakeFont()
        {
            return new Font(FontFamily.GenericSansSerif, Math.Max(1f, Size),
                IsBold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point);
        }
    }

    public class GapLabel
    {
        internal GapLabel()
        {
            FontSpec = new FontSpec(12, true);
        }

        public string Text { get; set; }

        internal FontSpec FontSpec { get; private set; }
    }

    public class Legend
    {
        internal Legend()
        {
            IsVisible = true;
        }

        public bool IsVisible { get; set; }
    }

    public class Chart
    {
        internal Chart()
        {
            Fill = new Fill(Color.White);
        }

        public Fill Fill { get; set; }
    }

    public class BarSettings
    {
        internal BarSettings()
        {
        }

        public BarBase Base { get; set; }

        public BarType Type { get; set; }
    }
}
