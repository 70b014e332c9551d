/*
 * Writes and reads a record with id 4160 whose two-byte flags hold the radar axis labels in bit 1
 * and the first series' shadow in bit 2.
 */
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class RadarFilledRecord
    {
        public static void WriteItem(Chart chart, BinaryWriter bw)
        {
            bw.Write((ushort)4160);
            bw.Write((short)2);
            short flags = 0;
            if (chart.HasRadarAxisLabels)
                flags++;
            if (chart.SeriesCollection(0).Shadow)
                flags += 2;
            bw.Write(flags);
        }

        public static void ReadItem(Chart chart, BinaryReader br)
        {
            ushort num = br.ReadUInt16();
            short flags = br.ReadInt16();
            chart.ChartType = ChartType.RadarFilled;
            chart.HasRadarAxisLabels = (flags & 1) != 0;
            // Only the axis-label bit is restored. The shadow bit is ignored, and any bytes past
            // the two-byte flags are skipped.
            br.ReadBytes((int)num - 2);
        }
    }
}
