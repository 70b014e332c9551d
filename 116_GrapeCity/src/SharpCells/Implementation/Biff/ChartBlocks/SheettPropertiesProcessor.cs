/*
 * Writes chart sheet properties as a fixed option word plus the display-blanks setting. Reading
 * restores DisplayBlanksAs and keeps the option bits in static fields that every chart shares.
 */
using System.IO;

using GrapeCity.SharpCells.Common;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	internal class SheettPropertiesProcessor
	{
		private static ushort manuallyFormatted = 0;
		private static ushort plotVisibleCellsOnly = 2;
		private static ushort notSizeWithWindow = 4;
		private static ushort manuallyPlotArea = 0;
		private static ushort alwaysAutoPlotArea = 0;

		public static void WriteItem(Charts.ChartData chart, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.SheettProps);
			DisplayBlanksAs displayBlanksAs = chart.DisplayBlanksAs;
			bw.Write((ushort)4);
			// 14 sets the bits that ReadItem masks with 0x0002, 0x0004 and 0x0008.
			bw.Write((ushort)(14));
			bw.Write((ushort)displayBlanksAs);
		}

		public static void ReadItem(Charts.ChartData chart, BinaryReader br)
		{
			ushort size = br.ReadUInt16();
			ushort options = br.ReadUInt16();
			size -= 2;

			// Only the low byte of the 16-bit display-blanks value is read, and the remaining size
			// - 3 bytes are skipped.
			byte dba = br.ReadByte();
			size--;

			br.ReadBytes(size);
			chart.DisplayBlanksAs = (DisplayBlanksAs)dba;

			manuallyFormatted = (ushort)(options & 0x0001);
			plotVisibleCellsOnly = (ushort)(options & 0x0002);
			notSizeWithWindow = (ushort)(options & 0x0004);
			manuallyPlotArea = (ushort)(options & 0x0008);
			alwaysAutoPlotArea = (ushort)(options & 0x0016);
		}
	}
}
