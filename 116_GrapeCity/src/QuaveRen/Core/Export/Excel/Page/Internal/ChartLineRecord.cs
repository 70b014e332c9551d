/*
 * Writes a chart-line record (id 4124, length 2, then the line type as a 16-bit word) and reads
 * one back from its length word, returning the type.
 */
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class ChartLineRecord
    {
        public static void WriteItem(int index, System.IO.BinaryWriter bw)
        {
            bw.Write((ushort)4124);
            bw.Write((ushort)2);
            bw.Write((ushort)index);
        }

        public static int ReadItem(System.IO.BinaryReader br)
        {
            br.ReadUInt16();
            return br.ReadUInt16();
        }

        public ChartLineRecord()
        {
        }
    }
}
