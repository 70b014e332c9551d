/*
 * Stores a zoom percent as the fraction percent/100 in a record with id 160. Reading turns the
 * stored fraction back into a percent, truncating toward zero.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class ZoomRecord
    {
        public static void WriteItem(int percent, BinaryWriter bw)
        {
            bw.Write((ushort)160);
            bw.Write((ushort)4);
            bw.Write((ushort)percent);
            bw.Write((ushort)100);
        }

        public static int ReadItem(BinaryReader br)
        {
            br.ReadUInt16();
            ushort num = br.ReadUInt16();
            var num2 = br.ReadUInt16();
            // Example: a stored numerator 3 and denominator 4 give 3 / 4 * 100 = 75.
            return (int)((double)num / (double)num2 * 100.0);
        }
    }
}
