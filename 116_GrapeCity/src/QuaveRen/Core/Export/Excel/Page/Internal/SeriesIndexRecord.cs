/*
 * Writes a record with id 4134 holding index + 4, so index 0 is stored as 4. ReadItem returns the
 * stored value as is, without subtracting 4.
 */
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class SeriesIndexRecord
    {
        public static void WriteItem(int index, BinaryWriter bw)
        {
            bw.Write((ushort)4134);
            bw.Write((ushort)2);
            bw.Write((ushort)(index + 4));
        }

        public static int ReadItem(BinaryReader br)
        {
            br.ReadUInt16();
            return br.ReadUInt16();
        }
    }
}
