// Stand-in for the ZedGraph vendor library, written from the portal's callers.
// The items a graph pane draws: bars, lines and pie slices.
using System.Drawing;

namespace ZedGraph
{
    public abstract class CurveItem
    {
        internal CurveItem(string label, PointPairList points, Color color)
        {
            Text = label;
            Points = points ?? new PointPairList();
            Color = color;
        }

        internal string Text { get; private set; }

        internal PointPairList Points { get; private set; }

        internal Color Color { get; private set; }
    }

    public class Bar
    {
        internal Bar(Color color)
        {
            Fill = new Fill(color);
            Border = new Border();
        }

        public Fill Fill { get; set; }

        public Border Border { get; set; }
    }

    public class BarItem : CurveItem
    {
        internal BarItem(string label, PointPairList points, Color color)
            : base(label, points, color)
        {
            Bar = new Bar(color);
        }

        public Bar Bar { get; private set; }

        // Writes each bar's value at its end, in the given number format.
        public static void CreateBarLabels(GraphPane pane, bool isBarCenter, string valueFormat)
        {
            // Only stores the format, ignoring isBarCenter; ZedGraph adds a text label per bar to
            // the pane.
            pane.BarLabelFormat = valueFormat ?? string.Empty;
        }
    }

    public class LineItem : CurveItem
    {
        internal LineItem(string label, PointPairList points, Color color)
            : base(label, points, color)
        {
        }
    }

    public class PieItem : CurveItem
    {
        internal PieItem(double value, string label, Color color)
            : base(label, null, color)
        {
            Value = value;
        }

        internal double Value { get; private set; }
    }
}
