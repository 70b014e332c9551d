/*
 * Writes and reads all data-format blocks of one series: a series-level block first, then one
 * block for each point whose formatting differs from the defaults tested in GetDataFormats.
 * Reading consumes consecutive data-format blocks, then rewinds so the caller sees the id that
 * ended the run.
 */
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Common;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;
using System.Collections;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class DataFormatRecord
    {
        public static void Write(ChartSeriesData series, int seriesIndex, System.IO.BinaryWriter bw)
        {
            ArrayList dataFormats = GetDataFormats(series);
            WriteDifferentPoint(series, 65535, seriesIndex, bw);
            for (int i = 0; i < dataFormats.Count; i++)
            {
                WriteDifferentPoint(series, (int)dataFormats[i], seriesIndex, bw);
            }
        }

        /// <summary>
        /// Returns the zero-based positions, in enumeration order, of points with any non-default
        /// setting. That means a non-zero colour index, a defined line style or weight, a shadow, a
        /// non-automatic pattern or marker style, inverted negatives, or a marker size other than
        /// 5. For example, four points where only the third has marker size 7 yield [2], so Write
        /// emits blocks for 65535 and 2.
        /// </summary>
        private static ArrayList GetDataFormats(ChartSeriesData series)
        {
            int num = 0;
            ArrayList arrayLists = new ArrayList();
            foreach (SeriesPoint point in (IEnumerable)series)
            {
                if (point.Border.ColorIndex != 0 || point.Border.LineStyle != BorderLineStyle.Undefined || point.Border.Weight != BorderWeight.Undefined || point.Shadow || point.Interior.ColorIndex != 0 || point.Interior.PatternColorIndex != 0 || point.Interior.Pattern != Pattern.Automatic || point.InvertIfNegative || point.MarkerSize != (long)5 || point.MarkerBackgroundColorIndex != 0 || point.MarkerForegroundColorIndex != 0 || point.MarkerStyle != MarkerStyle.Automatic)
                {
                    arrayLists.Add(num);
                }
                num++;
            }
            return arrayLists;
        }

        private static void WriteDifferentPoint(ChartSeriesData series, int number, int seriesIndex, System.IO.BinaryWriter bw)
        {
            // The series index fills both the series-index field and the series-number field of
            // the header.
            DataFormatBlock.Write(series, number, seriesIndex, seriesIndex, bw);
        }

        /// <summary>
        /// Entered with the first data-format id already consumed; loops while the next id is
        /// another data-format record.
        /// </summary>
        public static void Read(ChartSeriesData series, System.IO.BinaryReader br)
        {
            RecordId recordId = RecordId.DataFormat;
            do
            {
                ReadDataFormat(series, br);
                recordId = (RecordId)((short)br.ReadUInt16());
            }
            while (recordId == RecordId.DataFormat);
            br.BaseStream.Position -= (long)2;
        }

        private static void ReadDataFormat(ChartSeriesData series, System.IO.BinaryReader br)
        {
            DataFormatBlock.Read(series, br);
        }

        public DataFormatRecord()
        {
        }
    }
}
