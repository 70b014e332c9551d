/*
 * Writes a pie-format record whose only field is the explosion value as a 16-bit number, and reads
 * that value back after the length field.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	internal class PieFormatProcessor
	{
		public static void WriteItem(int explosion, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.PieFormat);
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
