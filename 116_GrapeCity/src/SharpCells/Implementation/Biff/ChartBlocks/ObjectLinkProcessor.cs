/*
 * Writes and reads the three 16-bit fields of an object-link record (the link target, series
 * number and point number) into a TextBlock.TextInfo, with the record id already consumed on read.
 */
using System.IO;


namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	internal class ObjectLinkProcessor
	{
		public static void WriteItem(TextBlock.TextInfo textInfo, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.ObjectLink);
			bw.Write((ushort)6);
			bw.Write(textInfo.LinkedTo);
			bw.Write(textInfo.SeriesNumber);
			bw.Write(textInfo.PointNumber);
		}

		public static void ReadItem(TextBlock.TextInfo textInfo, BinaryReader br)
		{
			br.ReadUInt16();
			textInfo.LinkedTo = br.ReadUInt16();
			textInfo.SeriesNumber = br.ReadUInt16();
			textInfo.PointNumber = br.ReadUInt16();
		}
	}
}
