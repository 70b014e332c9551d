/*
 * Writes a fixed record with id 4196 and an eight-byte body of four shorts (0, 1, 0, 1). Reading
 * ignores the content and skips the body by its length.
 */
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class SeriesFormatRecord
    {
        public static void WriteItem(BinaryWriter bw)
        {
            bw.Write((ushort)4196);
            bw.Write((short)8);
            bw.Write((short)0);
            bw.Write((short)1);
            bw.Write((short)0);
            bw.Write((short)1);
        }

        public static void ReadItem(BinaryReader br)
        {
            ushort num = br.ReadUInt16();
            br.ReadBytes(num);
        }
    }
}
