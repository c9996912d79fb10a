// Stand-in for the ZedGraph vendor library, written from the portal's callers.
// An axis and its scale: the range (set by the caller or worked out from the data), the ticks
// and their labels, and the mapping from values to pixels.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace ZedGraph
{
    /// <summary>
    /// Calc must run first, since Fraction and Ticks only read the min, max and Step it stores.
    /// Ordinal axes span 0.5 to count + 0.5 with a step of 1. Other axes start from the data range;
    /// invalid data gives a one-unit range starting at 0, or at today on date axes. Non-date axes
    /// are widened to include zero. An end set through Min or Max is kept as given, while an
    /// automatic end is rounded out to a multiple of the step.
    /// </summary>
    public class Axis
    {
        internal Axis()
        {
            Scale = new Scale();
            Color = Color.Black;
        }

        public AxisType Type { get; set; }

        public Scale Scale { get; private set; }

        public Color Color { get; set; }

        // Ordinal axes (text axes, and the base axis of bars) place item n at n + 1.
        internal bool IsOrdinal { get; set; }
    }

    public class Scale
    {
        // Steps of a date axis, in days.
        private static readonly double[] DateSteps =
        {
            1.0 / 1440, 5.0 / 1440, 10.0 / 1440, 15.0 / 1440, 30.0 / 1440,
            1.0 / 24, 2.0 / 24, 3.0 / 24, 6.0 / 24, 12.0 / 24,
            1, 2, 7, 14, 30, 61, 91, 182, 365
        };

        private double min;
        private double max;
        private bool minAuto = true;
        private bool maxAuto = true;

        internal Scale()
        {
            FontSpec = new FontSpec(10, false);
            IsVisible = true;
        }

        public double Min
        {
            get { return min; }
            set { min = value; minAuto = false; }
        }

        public double Max
        {
            get { return max; }
            set { max = value; maxAuto = false; }
        }

        public string[] TextLabels { get; set; }

        public FontSpec FontSpec { get; private set; }

        public bool IsReverse { get; set; }

        public bool IsVisible { get; set; }

        public bool IsSkipFirstLabel { get; set; }

        public bool IsSkipLastLabel { get; set; }

        internal double Step { get; private set; }

        // Works out the range and the tick step. For an ordinal axis 'count' is the number of items.
        internal void Calc(AxisType type, bool ordinal, int count, double dataMin, double dataMax, int ticks)
        {
            if (ordinal)
            {
                min = 0.5;
                max = Math.Max(1, count) + 0.5;
                Step = 1;
                return;
            }
            if (double.IsInfinity(dataMin) || double.IsNaN(dataMin) || dataMin > dataMax)
            {
                dataMin = type == AxisType.Date ? DateTime.Today.ToOADate() : 0;
                dataMax = dataMin + 1;
            }
            if (type != AxisType.Date)
            {
                dataMin = Math.Min(0, dataMin);
                dataMax = Math.Max(0, dataMax);
            }
            double lo = minAuto ? dataMin : min;
            double hi = maxAuto ? dataMax : max;
            if (hi <= lo)
            {
                if (maxAuto)
                {
                    hi = lo + 1;
                }
                else
                {
                    lo = hi - 1;
                }
            }
            Step = type == AxisType.Date ? DateStep((hi - lo) / ticks) : NiceStep((hi - lo) / ticks);
            if (minAuto)
            {
                lo = Math.Floor(lo / Step) * Step;
            }
            if (maxAuto)
            {
                hi = Math.Ceiling(hi / Step) * Step;
            }
            min = lo;
            max = hi;
        }

        private static double NiceStep(double raw)
        {
            if (raw <= 0)
            {
                return 1;
            }
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double norm = raw / magnitude;
            double nice = norm <= 1 ? 1 : norm <= 2 ? 2 : norm <= 5 ? 5 : 10;
            return nice * magnitude;
        }

        private static double DateStep(double raw)
        {
            foreach (double step in DateSteps)
            {
                if (step >= raw)
                {
                    return step;
                }
            }
            return Math.Ceiling(raw / 365) * 365;
        }

        // Fraction (0 at the start of the axis, 1 at its end) of a value.
        internal double Fraction(double value)
        {
            double fraction = max > min ? (value - min) / (max - min) : 0;
            return IsReverse ? 1 - fraction : fraction;
        }

        // Tick values and their labels.
        internal List<KeyValuePair<double, string>> Ticks(AxisType type, bool ordinal)
        {
            List<KeyValuePair<double, string>> ticks = new List<KeyValuePair<double, string>>();
            if (ordinal)
            {
                int count = (int)Math.Round(max - 0.5);
                for (int i = 0; i < count; i++)
                {
                    string text = TextLabels != null && i < TextLabels.Length ? TextLabels[i] : null;
                    ticks.Add(new KeyValuePair<double, string>(i + 1, text ?? string.Empty));
                }
            }
            else
            {
                double first = Math.Ceiling(min / Step - 1e-9) * Step;
                string format = LabelFormat(type);
                for (int i = 0; i < 1000; i++)
                {
                    double value = first + i * Step;
                    if (value > max + Step * 1e-9)
                    {
                        break;
                    }
                    ticks.Add(new KeyValuePair<double, string>(value, FormatValue(type, value, format)));
                }
            }
            if (IsSkipFirstLabel && ticks.Count > 0)
            {
                ticks[0] = new KeyValuePair<double, string>(ticks[0].Key, string.Empty);
            }
            if (IsSkipLastLabel && ticks.Count > 0)
            {
                int last = ticks.Count - 1;
                ticks[last] = new KeyValuePair<double, string>(ticks[last].Key, string.Empty);
            }
            return ticks;
        }

        private string LabelFormat(AxisType type)
        {
            if (type == AxisType.Date)
            {
                if (Step >= 1)
                {
                    return "d";
                }
                return max - min > 1 ? "g" : "t";
            }
            int decimals = Step >= 1 ? 0 : (int)Math.Ceiling(-Math.Log10(Step));
            return "N" + Math.Min(decimals, 10).ToString(CultureInfo.InvariantCulture);
        }

        private static string FormatValue(AxisType type, double value, string format)
        {
            if (type == AxisType.Date)
            {
                if (value < -657434 || value > 2958465)
                {
                    return string.Empty;
                }
                return DateTime.FromOADate(value).ToString(format, CultureInfo.CurrentCulture);
            }
            return value.ToString(format, CultureInfo.CurrentCulture);
        }
    }
}
