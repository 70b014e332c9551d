/*
 * Writes a record with id 4107 whose two-byte body is the explosion value, and reads that value
 * back once the caller has consumed the id. Values are truncated to 16 bits on write and returned
 * unsigned on read.
 */
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class ExplosionRecord
    {
        public static void WriteItem(int explosion, BinaryWriter bw)
        {
            bw.Write((ushort)4107);
            bw.Write((ushort)2);
            bw.Write((ushort)explosion);
        }

        public static int ReadItem(BinaryReader br)
        {
            br.ReadUInt16();
            return br.ReadUInt16();
        }
    }
}
