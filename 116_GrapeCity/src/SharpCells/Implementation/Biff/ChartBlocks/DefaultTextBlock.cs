/*
 * Reads a DefaultText record: skips its body by the declared size, then reads a following Text
 * block in the default-text context when one comes next.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
using System.IO;

using GrapeCity.SharpCells.Implementation.Charts;

	/// <summary>
	/// Summary description for DefaultTextBlock.
	/// </summary>
	internal class DefaultTextBlock
	{
		public static void Read(ChartData chart, BinaryReader br)
		{
			ReadBlockHeader(br);
			ReadBlockContents(chart, br);
		}

		private static void ReadBlockContents(ChartData chart, BinaryReader br)
		{
			// Peeks at the next record id; when it isn't Text, the stream moves back two bytes so
			// the caller reads that id again.
			short id = (short)br.ReadUInt16();
			if (id == (int)RecordId.Text)
				TextBlock.Read(TextContext.DefaultText, chart, br);
			else
				br.BaseStream.Position -= 2;
		}
		
		private static void ReadBlockHeader(BinaryReader br)
		{
			ushort size = br.ReadUInt16();
			br.ReadBytes(size);
		}
	}
}
