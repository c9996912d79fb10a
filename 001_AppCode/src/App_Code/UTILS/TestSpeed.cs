/*
 * Records six timestamps around page load, query execution and report building, and appends a
 * timing summary to a text file. Callers set the Begin and End fields, then call WriteData.
 * WriteData derives three durations, writes the raw times and durations in HH:mm:ss.fff form, and
 * stores the query's share of the total in Procent before writing it as well.
 */
using System;
using System.IO;

namespace TIPortal
{
    public class TestSpeed
    {
        /// <summary>
        /// Filled only by WriteData, as a percentage string with one decimal place.
        /// </summary>
        public string Procent;
        public void WriteData()
        {
            // The true argument opens the file in append mode, so each call adds a block after the
            // earlier ones.
            using (TextWriter tw = new StreamWriter(@"C:\traf.txt", true))
            {
                TimeSpan DifTimeLoad = this.EndLoad - this.BeginLoad;
                TimeSpan DifTimeRunQuery = this.EndRunQuery - this.BeginRunQuery;
                TimeSpan DifTimeBuildReport = this.EndBuildReport - this.BeginBuildReport;

                tw.WriteLine("-----------------------------------------------------------------------------------");
                tw.WriteLine("Формат вывода времени: hh:mm:ss.fff, hh - часы, mm - минуты, ss - секунды, fff - миллисекунды");
                tw.WriteLine("-----------------------------------------------------------------------------------");
                tw.WriteLine("Начало загрузки страницы: " + this.BeginLoad.ToString("HH:mm:ss.fff"));
                tw.WriteLine("Окончание загрузки страницы: " + this.EndLoad.ToString("HH:mm:ss.fff"));
                tw.WriteLine("Начало формирования отчета: " + this.BeginBuildReport.ToString("HH:mm:ss.fff"));
                tw.WriteLine("Начало выполнения запроса: " + this.BeginRunQuery.ToString("HH:mm:ss.fff"));
                tw.WriteLine("Окончание выполнения запроса: " + this.EndRunQuery.ToString("HH:mm:ss.fff"));
                tw.WriteLine("Окончание формирования отчета: " + this.EndBuildReport.ToString("HH:mm:ss.fff"));

                tw.WriteLine();

                // A duration is printed by turning its ticks into a DateTime counted from year 1,
                // so the HH part wraps after 24 hours and a negative span, such as an End earlier
                // than its Begin, throws.
                tw.WriteLine("Время загрузки страницы: " + new DateTime(DifTimeLoad.Ticks).ToString("HH:mm:ss.fff"));
                tw.WriteLine("Время выполнения запроса: " + new DateTime(DifTimeRunQuery.Ticks).ToString("HH:mm:ss.fff"));
                tw.WriteLine("Время формирования отчета: " + new DateTime(DifTimeBuildReport.Ticks).ToString("HH:mm:ss.fff"));
                // The total is load time plus build time; the query span is not added to it.
                tw.WriteLine("Общее время формирования отчета: " 
                    + new DateTime(DifTimeLoad.Ticks + DifTimeBuildReport.Ticks).ToString("HH:mm:ss.fff"));

                // Example: query 0.5 s, load 1 s and build 1.5 s give 0.5 / 2.5, printed as 20.0%
                // with format P1; if load and build are both zero, the double division gives NaN
                // or infinity.
                this.Procent = ((double)DifTimeRunQuery.Ticks / (DifTimeLoad.Ticks + DifTimeBuildReport.Ticks)).ToString("P1");

                tw.WriteLine("Время выполнения запроса от общего времени формирования отчета: " 
                    + this.Procent);
            }
        }

        /// <summary>
        /// Each Begin/End pair must be set before WriteData; unset fields stay DateTime.MinValue.
        /// </summary>
        public DateTime BeginLoad;
        public DateTime EndLoad;
        public DateTime BeginBuildReport;
        public DateTime EndBuildReport;
        public DateTime BeginRunQuery;
        public DateTime EndRunQuery;

        public TestSpeed()
        {
        }
    }
}
