/*
 * Writes and reads the hi-lo, drop and series lines as pairs: a chart-line record carrying a type
 * code, followed by a line-format record carrying its border. Both sides use the same codes: 0 for
 * drop lines, 1 for hi-lo lines and 2 for series lines. Reading accepts a run of consecutive pairs
 * and turns on the matching Has... flag for each pair it applies.
 */
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class ChartLinesBlock
    {
        /// <summary>
        /// Writes in the fixed order hi-lo, drop, series, and only the lines the chart has; the
        /// reader accepts the pairs in any order.
        /// </summary>
        public static void Write(Chart chart, System.IO.BinaryWriter bw)
        {
            if (chart.HasHiLoLines)
            {
                WriteChartLine(1, chart.HiLoLines.Border, bw);
            }
            if (chart.HasDropLines)
            {
                WriteChartLine(0, chart.DropLines.Border, bw);
            }
            if (chart.HasSeriesLines)
            {
                WriteChartLine(2, chart.SeriesLines.Border, bw);
            }
        }

        private static void WriteChartLine(int type, IBorders border, System.IO.BinaryWriter bw)
        {
            ChartLineRecord.WriteItem(type, bw);
            LineFormatRecord.WriteItem(border, bw);
        }

        /// <summary>
        /// Entered with the first chart-line id already consumed by the caller. It loops while the
        /// next id is another chart-line record, then steps back two bytes so the caller's loop
        /// reads the id that ended the run.
        /// </summary>
        public static void Read(Chart chart, System.IO.BinaryReader br)
        {
            RecordId recordId = RecordId.ChartLine;
            do
            {
                ReadChartLine(chart, br);
                recordId = (RecordId)((short)br.ReadUInt16());
            }
            while (recordId == RecordId.ChartLine);
            br.BaseStream.Position -= (long)2;
        }

        private static void ReadChartLine(Chart chart, System.IO.BinaryReader br)
        {
            int type = ChartLineRecord.ReadItem(br);
            // If the following record does not carry id 4103, the type is ignored and nothing is
            // set on the chart. The stream rewinds so that Read sees that id again.
            if ((short)br.ReadUInt16() != 4103)
            {
                br.BaseStream.Position -= (long)2;
                return;
            }
            switch (type)
            {
                case 0:
                    {
                        LineFormatRecord.ReadItem(chart.DropLines.Border, br);
                        chart.HasDropLines = true;
                        return;
                    }
                case 1:
                    {
                        LineFormatRecord.ReadItem(chart.HiLoLines.Border, br);
                        chart.HasHiLoLines = true;
                        return;
                    }
                case 2:
                    {
                        chart.HasSeriesLines = true;
                        LineFormatRecord.ReadItem(chart.SeriesLines.Border, br);
                        return;
                    }
                default:
                    {
                        return;
                    }
            }
        }

        public ChartLinesBlock()
        {
        }
    }
}
