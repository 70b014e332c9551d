/*
 * Writes and reads a pie format record (id 4121, six-byte body). The body holds the first slice
 * angle, a second field that is nonzero only for doughnuts, and flags for the first series' shadow
 * (1) and leader lines (2).
 */
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class PieFormatRecord
    {
        public static void WriteItem(Chart chart, BinaryWriter bw)
        {
            bw.Write((ushort)4121);
            bw.Write((short)6);
            bw.Write((short)chart.FirstSliceAngle);
            // Doughnut types write cvr and every other type writes 0; ReadItem relies on this to
            // tell pie from doughnut.
            if (chart.ChartType == ChartType.Doughnut || chart.ChartType == ChartType.DoughnutExploded)
                bw.Write((short)chart.cvr);
            else
                bw.Write((short)0);

            ushort num = 0;
            if (chart.SeriesCollection(0).Shadow)
                num |= 1;
            if (chart.SeriesCollection(0).HasLeaderLines)
                num |= 2;
            bw.Write(num);
        }

        public static void ReadItem(Chart chart, BinaryReader br)
        {
            br.ReadUInt16();
            chart.FirstSliceAngle = br.ReadInt16();
            short subtype = br.ReadInt16();
            chart.cvr = subtype;
            ushort flags = br.ReadUInt16();
            chart.SeriesCollection(0).Shadow = (flags & 1) != 0;
            chart.SeriesCollection(0).HasLeaderLines = (flags & 2) != 0;
            // Example: a stored 50 gives Doughnut and 0 gives Pie. The exploded variants are not
            // restored, and a doughnut with cvr 0 reads back as Pie.
            if (subtype != 0)
            {
                chart.ChartType = ChartType.Doughnut;
                return;
            }

            chart.ChartType = ChartType.Pie;
        }
    }
}
