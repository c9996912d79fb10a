// Stand-in for the ZedGraph vendor library, written from the portal's callers.
// A plain renderer for a graph pane: title, chart area, axes with tick labels, bars, lines,
// pie slices, bar value labels and the legend, drawn with System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;

namespace ZedGraph
{
    public partial class GraphPane
    {
        private const float Margin = 6;
        private const float TickSize = 4;

        private struct PaneLayout
        {
            public RectangleF Client;
            public RectangleF Title;
            public RectangleF Chart;
            public RectangleF Legend;
        }

        private bool IsPieOnly
        {
            get
            {
                foreach (CurveItem curve in curves)
                {
                    if (!(curve is PieItem))
                    {
                        return false;
                    }
                }
                return curves.Count > 0;
            }
        }

        private Axis BaseAxis
        {
            get { return BarSettings.Base == BarBase.X ? XAxis : YAxis; }
        }

        // Works out the range of each axis that the caller left unset.
        internal void AxisChange(Graphics g)
        {
            bool hasBars = false;
            foreach (CurveItem curve in curves)
            {
                hasBars |= curve is BarItem;
            }
            // Any bar item makes the base axis ordinal here, so bars stand at 1, 2, 3... whatever
            // their base values; ZedGraph places bars at their actual values on a linear base
            // axis.
            XAxis.IsOrdinal = XAxis.Type == AxisType.Text || (hasBars && BaseAxis == XAxis);
            YAxis.IsOrdinal = YAxis.Type == AxisType.Text || (hasBars && BaseAxis == YAxis);

            int count = 0;
            double minX = double.PositiveInfinity, maxX = double.NegativeInfinity;
            double minY = double.PositiveInfinity, maxY = double.NegativeInfinity;
            foreach (CurveItem curve in curves)
            {
                if (curve is PieItem)
                {
                    continue;
                }
                count = Math.Max(count, curve.Points.Count);
                bool isBar = curve is BarItem;
                foreach (PointPair point in curve.Points)
                {
                    if ((!isBar || BaseAxis == YAxis) && !double.IsNaN(point.X))
                    {
                        minX = Math.Min(minX, point.X);
                        maxX = Math.Max(maxX, point.X);
                    }
                    if ((!isBar || BaseAxis == XAxis) && !double.IsNaN(point.Y))
                    {
                        minY = Math.Min(minY, point.Y);
                        maxY = Math.Max(maxY, point.Y);
                    }
                }
            }

            RectangleF client = CalcClientRect(g, 1f);
            int ticksX = Math.Max(2, (int)(client.Width / (XAxis.Type == AxisType.Date ? 130 : 100)));
            int ticksY = Math.Max(2, (int)(client.Height / 40));
            XAxis.Scale.Calc(XAxis.Type, XAxis.IsOrdinal, Math.Max(count, LabelCount(XAxis)), minX, maxX, ticksX);
            YAxis.Scale.Calc(YAxis.Type, YAxis.IsOrdinal, Math.Max(count, LabelCount(YAxis)), minY, maxY, ticksY);
        }

        private static int LabelCount(Axis axis)
        {
            return axis.Scale.TextLabels == null ? 0 : axis.Scale.TextLabels.Length;
        }

        private PaneLayout MakeLayout(Graphics g)
        {
            PaneLayout layout = new PaneLayout();
            RectangleF client = CalcClientRect(g, 1f);
            layout.Client = client;
            float top = client.Top, bottom = client.Bottom, left = client.Left, right = client.Right;

            if (!string.IsNullOrEmpty(Title.Text))
            {
                using (Font font = Title.FontSpec.MakeFont())
                {
                    SizeF size = g.MeasureString(Title.Text, font, (int)Math.Max(1, client.Width));
                    layout.Title = new RectangleF(client.Left, top, client.Width, size.Height);
                    top += size.Height + 4;
                }
            }

            if (Legend.IsVisible && LegendItems().Count > 0)
            {
                float height = DrawLegend(g, client.Left, 0, client.Width, false);
                // The legend is always placed below the chart here, while ZedGraph's default
                // legend position is at the top.
                layout.Legend = new RectangleF(client.Left, bottom - height, client.Width, height);
                bottom -= height + 4;
            }

            if (!IsPieOnly)
            {
                top += 4;
                if (XAxis.Scale.IsVisible)
                {
                    using (Font font = XAxis.Scale.FontSpec.MakeFont())
                    {
                        bottom -= font.GetHeight(g) + TickSize + 2;
                        float last = 0;
                        if (!XAxis.IsOrdinal)
                        {
                            foreach (KeyValuePair<double, string> tick in XAxis.Scale.Ticks(XAxis.Type, false))
                            {
                                last = g.MeasureString(tick.Value, font).Width;
                            }
                        }
                        right -= Math.Max(4, last / 2);
                    }
                }
                if (YAxis.Scale.IsVisible)
                {
                    using (Font font = YAxis.Scale.FontSpec.MakeFont())
                    {
                        float width = 0;
                        foreach (KeyValuePair<double, string> tick in YAxis.Scale.Ticks(YAxis.Type, YAxis.IsOrdinal))
                        {
                            width = Math.Max(width, g.MeasureString(tick.Value, font).Width);
                        }
                        left += Math.Min(width, client.Width * 0.4f) + TickSize + 2;
                    }
                }
            }
            layout.Chart = RectangleF.FromLTRB(left, top, Math.Max(left + 1, right), Math.Max(top + 1, bottom));
            return layout;
        }

        public void Draw(Graphics g)
        {
            AxisChange(g);
            PaneLayout layout = MakeLayout(g);
            RectangleF chart = layout.Chart;
            g.TextRenderingHint = TextRenderingHint.AntiAlias;

            g.FillRectangle(Brushes.White, Rect);
            Border.Draw(g, new RectangleF(Rect.X, Rect.Y, Rect.Width - 1, Rect.Height - 1));

            if (!string.IsNullOrEmpty(Title.Text))
            {
                using (Font font = Title.FontSpec.MakeFont())
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Center;
                    g.DrawString(Title.Text, font, Brushes.Black, layout.Title, format);
                }
            }

            using (Brush brush = (Chart.Fill ?? new Fill(Color.White)).MakeBrush(chart))
            {
                g.FillRectangle(brush, chart);
            }

            if (IsPieOnly)
            {
                DrawPies(g, chart);
            }
            else
            {
                DrawAxis(g, XAxis, chart, true);
                DrawAxis(g, YAxis, chart, false);
                g.SetClip(chart);
                DrawBars(g, chart, false);
                DrawLines(g, chart);
                g.ResetClip();
                if (BarLabelFormat != null)
                {
                    g.SetClip(layout.Client);
                    DrawBars(g, chart, true);
                    g.ResetClip();
                }
                g.DrawRectangle(Pens.Black, chart.X, chart.Y, chart.Width, chart.Height);
            }

            if (Legend.IsVisible && LegendItems().Count > 0)
            {
                DrawLegend(g, layout.Legend.Left, layout.Legend.Top, layout.Legend.Width, true);
            }
        }

        // The pixel of a value on an axis; the fraction is limited to [low, high] of the axis length.
        private static float Pixel(Axis axis, double value, RectangleF chart, bool isX, double low, double high)
        {
            double fraction = Math.Max(low, Math.Min(high, axis.Scale.Fraction(value)));
            return isX
                ? (float)(chart.Left + fraction * chart.Width)
                : (float)(chart.Bottom - fraction * chart.Height);
        }

        private void DrawAxis(Graphics g, Axis axis, RectangleF chart, bool isX)
        {
            List<KeyValuePair<double, string>> ticks = axis.Scale.Ticks(axis.Type, axis.IsOrdinal);
            using (Pen pen = new Pen(axis.Color))
            using (Font font = axis.Scale.FontSpec.MakeFont())
            {
                // On a crowded text axis only every n-th label is written.
                int every = 1;
                if (axis.IsOrdinal && ticks.Count > 0)
                {
                    float slot = (isX ? chart.Width : chart.Height) / ticks.Count;
                    float need = 0;
                    foreach (KeyValuePair<double, string> tick in ticks)
                    {
                        SizeF size = g.MeasureString(tick.Value, font);
                        need = Math.Max(need, isX ? size.Width + 4 : size.Height);
                    }
                    every = Math.Max(1, (int)Math.Ceiling(need / Math.Max(1f, slot)));
                }

                if (isX)
                {
                    g.DrawLine(pen, chart.Left, chart.Bottom, chart.Right, chart.Bottom);
                }
                else
                {
                    g.DrawLine(pen, chart.Left, chart.Top, chart.Left, chart.Bottom);
                }
                for (int i = 0; i < ticks.Count; i++)
                {
                    float p = Pixel(axis, ticks[i].Key, chart, isX, -1, 2);
                    if (p < (isX ? chart.Left : chart.Top) - 0.5f || p > (isX ? chart.Right : chart.Bottom) + 0.5f)
                    {
                        continue;
                    }
                    string text = ticks[i].Value;
                    SizeF size = g.MeasureString(text, font);
                    if (isX)
                    {
                        g.DrawLine(pen, p, chart.Bottom, p, chart.Bottom + TickSize);
                        if (axis.Scale.IsVisible && text.Length > 0 && i % every == 0)
                        {
                            g.DrawString(text, font, Brushes.Black, p - size.Width / 2, chart.Bottom + TickSize + 1);
                        }
                    }
                    else
                    {
                        g.DrawLine(pen, chart.Left - TickSize, p, chart.Left, p);
                        if (axis.Scale.IsVisible && text.Length > 0 && i % every == 0)
                        {
                            g.DrawString(text, font, Brushes.Black,
                                chart.Left - TickSize - 1 - size.Width, p - size.Height / 2);
                        }
                    }
                }
            }
        }

        // Draws the bars, or with 'labels' the value written at the end of each bar.
        private void DrawBars(Graphics g, RectangleF chart, bool labels)
        {
            List<BarItem> bars = new List<BarItem>();
            foreach (CurveItem curve in curves)
            {
                if (curve is BarItem)
                {
                    bars.Add((BarItem)curve);
                }
            }
            if (bars.Count == 0)
            {
                return;
            }

            bool vertical = BarSettings.Base == BarBase.X;
            Axis baseAxis = vertical ? XAxis : YAxis;
            Axis valueAxis = vertical ? YAxis : XAxis;
            double units = baseAxis.Scale.Max - baseAxis.Scale.Min;
            float slot = (float)((vertical ? chart.Width : chart.Height) / (units > 0 ? units : 1));
            float group = slot * 0.75f;
            bool cluster = BarSettings.Type == BarType.Cluster || BarSettings.Type == BarType.ClusterHiLow;
            float width = cluster ? group / bars.Count : group;
            float zero = Pixel(valueAxis, 0, chart, !vertical, 0, 1);

            // Overlaid bars: the first item is drawn last, so it lies on top; sorted overlays
            // draw the longest bar of each place first.
            List<KeyValuePair<int, int>> order = new List<KeyValuePair<int, int>>();
            for (int c = bars.Count - 1; c >= 0; c--)
            {
                for (int i = 0; i < bars[c].Points.Count; i++)
                {
                    order.Add(new KeyValuePair<int, int>(c, i));
                }
            }
            if (BarSettings.Type == BarType.SortedOverlay)
            {
                order.Sort((a, b) =>
                {
                    int byPlace = a.Value.CompareTo(b.Value);
                    return byPlace != 0 ? byPlace
                        : Math.Abs(BarValue(bars[b.Key], b.Value)).CompareTo(Math.Abs(BarValue(bars[a.Key], a.Value)));
                });
            }

            using (Font font = new Font(FontFamily.GenericSansSerif, 8, GraphicsUnit.Point))
            {
                foreach (KeyValuePair<int, int> entry in order)
                {
                    BarItem bar = bars[entry.Key];
                    double value = BarValue(bar, entry.Value);
                    if (double.IsNaN(value))
                    {
                        continue;
                    }
                    float center = Pixel(baseAxis, entry.Value + 1, chart, vertical, -1, 2);
                    float start = center - group / 2 + (cluster ? entry.Key * width : 0);
                    float end = Pixel(valueAxis, value, chart, !vertical, 0, 1);
                    RectangleF rect = vertical
                        ? RectangleF.FromLTRB(start, Math.Min(zero, end), start + width, Math.Max(zero, end))
                        : RectangleF.FromLTRB(Math.Min(zero, end), start, Math.Max(zero, end), start + width);
                    if (labels)
                    {
                        DrawBarLabel(g, font, value, rect, vertical, vertical ? end <= zero : end >= zero);
                    }
                    else if (rect.Width > 0 && rect.Height > 0)
                    {
                        using (Brush brush = (bar.Bar.Fill ?? new Fill(bar.Color)).MakeBrush(rect))
                        {
                            g.FillRectangle(brush, rect);
                        }
                        if (bar.Bar.Border != null)
                        {
                            bar.Bar.Border.Draw(g, rect);
                        }
                    }
                }
            }
        }

        private double BarValue(BarItem bar, int index)
        {
            PointPair point = bar.Points[index];
            return BarSettings.Base == BarBase.X ? point.Y : point.X;
        }

        private void DrawBarLabel(Graphics g, Font font, double value, RectangleF rect, bool vertical, bool beyond)
        {
            string text;
            try
            {
                text = value.ToString(BarLabelFormat, CultureInfo.CurrentCulture).Trim();
            }
            catch (FormatException)
            {
                text = value.ToString(CultureInfo.CurrentCulture);
            }
            SizeF size = g.MeasureString(text, font);
            PointF at = vertical
                ? new PointF(rect.Left + rect.Width / 2 - size.Width / 2, beyond ? rect.Top - size.Height : rect.Bottom)
                : new PointF(beyond ? rect.Right + 2 : rect.Left - size.Width - 2, rect.Top + rect.Height / 2 - size.Height / 2);
            g.DrawString(text, font, Brushes.Black, at);
        }

        private void DrawLines(Graphics g, RectangleF chart)
        {
            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (CurveItem curve in curves)
            {
                if (!(curve is LineItem))
                {
                    continue;
                }
                List<PointF> points = new List<PointF>();
                for (int i = 0; i < curve.Points.Count; i++)
                {
                    PointPair point = curve.Points[i];
                    double x = XAxis.IsOrdinal ? i + 1 : point.X;
                    double y = YAxis.IsOrdinal ? i + 1 : point.Y;
                    // Only NaN counts as a gap here; ZedGraph's PointPair.Missing marker,
                    // double.MaxValue, is plotted as an ordinary value by this stub.
                    if (!double.IsNaN(x) && !double.IsNaN(y))
                    {
                        points.Add(new PointF(Pixel(XAxis, x, chart, true, -1, 2), Pixel(YAxis, y, chart, false, -1, 2)));
                    }
                }
                using (Pen pen = new Pen(curve.Color, 1.5f))
                {
                    if (points.Count > 1)
                    {
                        g.DrawLines(pen, points.ToArray());
                    }
                    else if (points.Count == 1)
                    {
                        g.DrawEllipse(pen, points[0].X - 2, points[0].Y - 2, 4, 4);
                    }
                }
            }
            g.SmoothingMode = mode;
        }

        private void DrawPies(Graphics g, RectangleF chart)
        {
            double total = 0;
            foreach (CurveItem curve in curves)
            {
                total += Math.Max(0, ((PieItem)curve).Value);
            }
            if (total <= 0)
            {
                return;
            }
            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Font font = new Font(FontFamily.GenericSansSerif, 9, GraphicsUnit.Point))
            {
                float labelWidth = 0;
                foreach (CurveItem curve in curves)
                {
                    labelWidth = Math.Max(labelWidth, g.MeasureString(curve.Text ?? string.Empty, font).Width);
                }
                float diameter = Math.Min(chart.Height * 0.85f, chart.Width - 2 * (labelWidth + 12));
                diameter = Math.Max(diameter, Math.Min(chart.Width, chart.Height) * 0.3f);
                float cx = chart.Left + chart.Width / 2, cy = chart.Top + chart.Height / 2;
                RectangleF rect = new RectangleF(cx - diameter / 2, cy - diameter / 2, diameter, diameter);
                float angle = -90;
                foreach (CurveItem curve in curves)
                {
                    float sweep = (float)(360 * Math.Max(0, ((PieItem)curve).Value) / total);
                    if (sweep <= 0)
                    {
                        continue;
                    }
                    using (Brush brush = new SolidBrush(curve.Color))
                    {
                        g.FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, angle, sweep);
                    }
                    g.DrawPie(Pens.White, rect.X, rect.Y, rect.Width, rect.Height, angle, sweep);
                    if (!string.IsNullOrEmpty(curve.Text))
                    {
                        double middle = (angle + sweep / 2) * Math.PI / 180;
                        float lx = cx + (float)Math.Cos(middle) * (diameter / 2 + 6);
                        float ly = cy + (float)Math.Sin(middle) * (diameter / 2 + 6);
                        SizeF size = g.MeasureString(curve.Text, font);
                        g.DrawString(curve.Text, font, Brushes.Black,
                            Math.Cos(middle) >= 0 ? lx : lx - size.Width, ly - size.Height / 2);
                    }
                    angle += sweep;
                }
            }
            g.SmoothingMode = mode;
        }

        private List<CurveItem> LegendItems()
        {
            List<CurveItem> items = new List<CurveItem>();
            foreach (CurveItem curve in curves)
            {
                if (!string.IsNullOrEmpty(curve.Text))
                {
                    items.Add(curve);
                }
            }
            return items;
        }

        // Lays the legend out in rows (and draws it when 'draw' is set); returns its height.
        private float DrawLegend(Graphics g, float left, float top, float width, bool draw)
        {
            using (Font font = new Font(FontFamily.GenericSansSerif, 9, GraphicsUnit.Point))
            {
                float line = font.GetHeight(g);
                float box = line * 0.7f;
                float x = left, y = top;
                foreach (CurveItem item in LegendItems())
                {
                    float itemWidth = box + 4 + g.MeasureString(item.Text, font).Width + 12;
                    if (x > left && x + itemWidth > left + width)
                    {
                        x = left;
                        y += line + 2;
                    }
                    if (draw)
                    {
                        using (Brush brush = new SolidBrush(item.Color))
                        {
                            g.FillRectangle(brush, x, y + (line - box) / 2, box, box);
                        }
                        g.DrawString(item.Text, font, Brushes.Black, x + box + 4, y);
                    }
                    x += itemWidth;
                }
                return y - top + line;
            }
        }
    }
}
