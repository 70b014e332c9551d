/*
 * Writes a series-text record as a zero 16-bit field and an N1 Unicode string, with labelLen
 * filling in the length afterwards. Reading skips the length and that field and returns the
 * string.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	internal class SeriesTextProcessor
	{
		public static void WriteItem(string s, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.SeriesText);
			Label labelLen = new Label(bw.BaseStream.Position);
			bw.Write((ushort)0);
			bw.Write((ushort)0);
			Utility.WriteN1UnicodeString(bw, s);
			labelLen.WriteInt16(bw);
		}

		public static string ReadItem(BinaryReader br)
		{
			br.ReadUInt16();
			br.ReadInt16();
			return Utility.ReadN1UnicodeString(br);
		}
	}
}
