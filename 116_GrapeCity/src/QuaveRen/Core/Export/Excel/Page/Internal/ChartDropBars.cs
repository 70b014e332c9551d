/*
 * Writes the up-bar block and then the down-bar block in that fixed order, each carrying
 * chart.GapWidth. Reading takes a run of consecutive drop bar blocks back into the chart's UpBars
 * and DownBars.
 */
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class ChartDropBars
    {
        public static void Write(Chart chart, BinaryWriter bw)
        {
            WriteDropBar(chart, 0, bw);
            WriteDropBar(chart, 1, bw);
        }

        private static void WriteDropBar(Chart chart, int index, BinaryWriter bw)
        {
            if (index == 0)
                DropBarBlock.Write(chart.GapWidth, chart.UpBars.Border, chart.UpBars.Interior, bw);
            if (index == 1)
                DropBarBlock.Write(chart.GapWidth, chart.DownBars.Border, chart.DownBars.Interior, bw);
        }

        public static void Read(Chart chart, BinaryReader br)
        {
            int index = 0;
            // The loop starts as if a DropBar id had already been read, so the caller must have
            // consumed the first id. After each block the next id is read, and the loop stops at
            // the first id that is not DropBar.
            for (RecordId recordId = RecordId.DropBar; recordId == RecordId.DropBar; recordId = (RecordId)(short)br.ReadUInt16())
            {
                ReadDropBar(chart, index++, br);
            }

            // Rewinds over that last id so the caller reads it.
            br.BaseStream.Position -= 2L;
        }

        private static void ReadDropBar(Chart chart, int index, BinaryReader br)
        {
            // Both blocks assign GapWidth, so after two blocks the down-bar value is the one that
            // remains.
            if (index == 0)
                chart.GapWidth = DropBarBlock.Read(chart.UpBars.Border, chart.UpBars.Interior, br);
            if (index == 1)
                chart.GapWidth = DropBarBlock.Read(chart.DownBars.Border, chart.DownBars.Interior, br);
        }
    }
}
