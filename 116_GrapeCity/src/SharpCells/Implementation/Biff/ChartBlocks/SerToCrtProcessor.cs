/*
 * Writes a fixed record with one zero 16-bit field; reading skips the stored body length.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	internal class SerToCrtProcessor
	{
		public static void WriteItem(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.SerToCrt);
			bw.Write((ushort)2);
			bw.Write((ushort)0);
		}

		public static void ReadItem(BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			br.ReadBytes(len);
		}
	}
}
