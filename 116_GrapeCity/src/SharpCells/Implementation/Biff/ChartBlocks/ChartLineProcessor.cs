/*
 * Writes a chart-line record holding a two-byte line index, and reads it back by skipping the
 * length word and returning the index.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	/// <summary>
	/// Processor for ChartLine tag.
	/// </summary>
	internal class ChartLineProcessor
	{
		public static void WriteItem(int index, BinaryWriter bw)
		{
			bw.Write((ushort) 0x101c);
			bw.Write((ushort) 2);
			bw.Write((ushort) index);
		}

		public static int ReadItem(BinaryReader br)
		{
			br.ReadUInt16();
			return br.ReadUInt16();
		}
	}
}
