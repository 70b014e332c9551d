/*
 * Writes a record with id 4175 and a 20-byte body: the two mode values followed by four zero
 * 32-bit fields. Reading skips the body by its length after the caller has consumed the id.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class PositionRecord
    {
        public static void WriteItem(ushort topLeftMode, ushort bottomRightMode, BinaryWriter bw)
        {
            bw.Write((ushort)4175);
            bw.Write((ushort)20);
            bw.Write(topLeftMode);
            bw.Write(bottomRightMode);
            bw.Write(0);
            bw.Write(0);
            bw.Write(0);
            bw.Write(0);
        }

        public static void ReadItem(BinaryReader br)
        {
            ushort num = br.ReadUInt16();
            br.ReadBytes(num);
        }
    }
}
