/*
 * Writes and reads a record with id 4158 whose two-byte flags hold the radar axis labels in bit 1
 * and the first series' shadow in bit 2.
 */
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class RadarMarkersRecord
    {
        public static void WriteItem(Chart chart, BinaryWriter bw)
        {
            bw.Write((ushort)4158);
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
            chart.ChartType = ChartType.RadarMarkers;
            chart.HasRadarAxisLabels = (flags & 1) != 0;
            // Reading also sets the chart type to RadarMarkers. The shadow bit is ignored, and any
            // trailing bytes beyond the flags are skipped.
            br.ReadBytes((int)num - 2);
        }
    }
}
