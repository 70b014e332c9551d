/*
 * Writes and reads a single 16-bit series index, which SerAuxTrendProcessor treats as a 1-based
 * series number.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	internal class SerParentProcessor
	{
		public static void WriteItem(int seriesIndex, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.SerParent);
			bw.Write((ushort)2);
			bw.Write((ushort)seriesIndex);
		}

		public static int ReadItem(BinaryReader br)
		{
			br.ReadUInt16();
			return br.ReadUInt16();
		}
	}
}
