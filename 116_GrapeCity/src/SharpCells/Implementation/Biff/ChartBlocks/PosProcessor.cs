/*
 * Writes a position record holding the two given 16-bit values followed by 16 zero bytes, 20 bytes
 * in all. Reading skips the body without keeping it.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	internal class PosProcessor
	{
		public static void WriteItem(ushort a, ushort b, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Pos);
			bw.Write((ushort)20);
			bw.Write(a);
			bw.Write(b);
			bw.Write((int)0);
			bw.Write((int)0);
			bw.Write((int)0);
			bw.Write((int)0);
		}

		public static void ReadItem(BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			br.ReadBytes(len);
		}
	}
}
