/*
 * Writes a scale record as the fraction percent/100 and reads it back as a truncated percentage:
 * 3/4 gives 75 and 2/3 gives 66.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	internal class SclProcessor
	{

		public static void WriteItem(int percent, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Scl);
			bw.Write((ushort)4);
			bw.Write((ushort)percent);
			bw.Write((ushort)100);
		}

		public static int ReadItem(BinaryReader br)
		{
			br.ReadUInt16();
			ushort t1 = br.ReadUInt16();
			int t2 = br.ReadUInt16();

			return (int)((double)t1 / (double)t2 * 100);
		}
	}
}
