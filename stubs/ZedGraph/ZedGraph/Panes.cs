// Stand-in for the ZedGraph vendor library, written from the portal's callers.
// The panes: a master pane holding graph panes, and the graph pane the callers fill with items.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZedGraph
{
    public abstract class PaneBase
    {
        protected PaneBase()
        {
            Title = new GapLabel();
            Border = new Border();
            IsFontsScaled = true;
        }

        public GapLabel Title { get; private set; }

        public Border Border { get; private set; }

        // Fonts are never scaled here: sizes are points on a 96 dpi image.
        public bool IsFontsScaled { get; set; }

        // The pane's place on the image, in pixels.
        public RectangleF Rect { get; set; }
    }

    public class MasterPane : PaneBase
    {
        private readonly List<GraphPane> panes = new List<GraphPane>();

        public GraphPane this[int index]
        {
            get { return panes[index]; }
        }

        public void Add(GraphPane pane)
        {
            panes.Add(pane);
        }

        public void AxisChange(Graphics g)
        {
            foreach (GraphPane pane in panes)
            {
                pane.AxisChange(g);
            }
        }

        public void Draw(Graphics g)
        {
            // Only a white fill and the graph panes are drawn; ZedGraph's MasterPane also draws
            // its own fill, border and title, which this stub ignores.
            g.FillRectangle(Brushes.White, Rect);
            foreach (GraphPane pane in panes)
            {
                pane.Draw(g);
            }
        }
    }

    public partial class GraphPane : PaneBase
    {
        private static readonly Color[] PieColors =
        {
            Color.RoyalBlue, Color.OrangeRed, Color.ForestGreen, Color.Gold, Color.MediumOrchid,
            Color.DarkOrange, Color.LightSeaGreen, Color.SaddleBrown, Color.HotPink, Color.SlateGray
        };

        private readonly List<CurveItem> curves = new List<CurveItem>();

        public GraphPane()
        {
            XAxis = new Axis();
            YAxis = new Axis();
            Chart = new Chart();
            Legend = new Legend();
            BarSettings = new BarSettings();
        }

        public Axis XAxis { get; private set; }

        public Axis YAxis { get; private set; }

        public Chart Chart { get; private set; }

        public Legend Legend { get; private set; }

        public BarSettings BarSettings { get; private set; }

        // Set by BarItem.CreateBarLabels; null draws no value labels.
        internal string BarLabelFormat { get; set; }

        public BarItem AddBar(string label, PointPairList points, Color color)
        {
            BarItem item = new BarItem(label, points, color);
            curves.Add(item);
            return item;
        }

        // A missing array stands for the item numbers 1, 2, 3...
        public BarItem AddBar(string label, double[] x, double[] y, Color color)
        {
            int count = Math.Max(x == null ? 0 : x.Length, y == null ? 0 : y.Length);
            PointPairList points = new PointPairList();
            for (int i = 0; i < count; i++)
            {
                points.Add(x != null && i < x.Length ? x[i] : i + 1, y != null && i < y.Length ? y[i] : i + 1);
            }
            return AddBar(label, points, color);
        }

        public LineItem AddCurve(string label, PointPairList points, Color color, SymbolType symbolType)
        {
            // The symbol type is ignored and no symbols are drawn, unlike ZedGraph, which marks
            // each point with that symbol.
            LineItem item = new LineItem(label, points, color);
            curves.Add(item);
            return item;
        }

        public PieItem[] AddPieSlices(double[] values, string[] labels)
        {
            PieItem[] items = new PieItem[values == null ? 0 : values.Length];
            for (int i = 0; i < items.Length; i++)
            {
                string label = labels != null && i < labels.Length ? labels[i] : null;
                items[i] = new PieItem(values[i], label, PieColors[i % PieColors.Length]);
                curves.Add(items[i]);
            }
            return items;
        }

        public float CalcScaleFactor()
        {
            // Fixed at 1 for any pane size; ZedGraph derives this factor from the pane size when
            // IsFontsScaled is set.
            return 1f;
        }

        // The pane less its margins.
        public RectangleF CalcClientRect(Graphics g, float scaleFactor)
        {
            RectangleF rect = Rect;
            rect.Inflate(-Margin, -Margin);
            return rect;
        }

        // The area inside the axes, where the items are drawn.
        public RectangleF CalcChartRect(Graphics g)
        {
            AxisChange(g);
            return MakeLayout(g).Chart;
        }
    }
}
