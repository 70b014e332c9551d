/*
 * Writes and reads a record with id 4120 and a two-byte flags body that tells plain, stacked and
 * 100% stacked line-marker charts apart.
 */
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class ChartTypeRecord
    {
        public static void WriteItem(Chart chart, BinaryWriter bw)
        {
            bw.Write((ushort)4120);
            bw.Write((ushort)2);
            // Bit 1 marks stacked and bit 2 marks 100%. For example, LineMarkersStacked100 writes
            // 3, plus 4 when the first series has a shadow, giving 7.
            ushort flags = 0;
            switch (chart.ChartType)
            {
                case ChartType.LineMarkersStacked:
                case ChartType.LineMarkersStacked3DEffect:
                    flags = 1; break;
                case ChartType.LineMarkersStacked100:
                case ChartType.LineMarkersStacked1003DEffect:
                    flags = 3; break;
            }

            if (chart.SeriesCollection(0).Shadow)
                flags += 4;
            bw.Write(flags);
        }

        public static void ReadItem(Chart chart, BinaryReader br)
        {
            br.ReadUInt16();
            short flags = br.ReadInt16();
            // Only bits 1 and 2 are decoded, so the shadow bit is ignored and the 3D-effect types
            // read back as their plain counterparts.
            bool flag = (flags & 1) != 0;
            bool flag2 = (flags & 2) != 0;
            chart.ChartType = ChartType.LineMarkers;
            if (flag)
                chart.ChartType = ChartType.LineMarkersStacked;

            if (flag && flag2)
                chart.ChartType = ChartType.LineMarkersStacked100;
        }
    }
}
