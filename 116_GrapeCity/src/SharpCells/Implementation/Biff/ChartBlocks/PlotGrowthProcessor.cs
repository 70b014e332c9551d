/*
 * Writes a plot-growth record with a fixed 8-byte body of four 16-bit values (0, 1, 0, 1). On
 * read, it skips whatever body length is stored.
 */
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class PlotGrowthProcessor
	{
		public static void WriteItem(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.PlotGrowth);
			bw.Write((short)8);
			bw.Write((short)0);
			bw.Write((short)1);
			bw.Write((short)0);
			bw.Write((short)1);
		}

		public static void ReadItem(BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			br.ReadBytes(len);
		}
	}
}
