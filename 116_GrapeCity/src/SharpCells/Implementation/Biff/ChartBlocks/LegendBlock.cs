/*
 * Writes and reads the chart Legend block. Writing emits a fixed 20-byte header carrying the
 * legend position, then a Pos record. A Frame block follows only when the border, interior or
 * shadow differ from their defaults. A Text block follows only when the legend font differs from a
 * font newly created by the workbook font table. Reading marks the chart as having a legend, takes
 * the position from the header and reads nested Text and Frame blocks.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System;
	using System.IO;
	using System.Globalization;

	using GrapeCity.SharpCells.Implementation.Charts;

	/// <summary>
	/// Summary description for LegendBlock.
	/// </summary>
	internal class LegendBlock
	{
		public static void Write(Legend legend, BinaryWriter bw)
		{
			WriteBlockHeader(legend, bw);
			WriteBegin(bw);
			WriteBlockContents(legend, bw);
			WriteEnd(bw);
		}

		public static void Read(Legend legend, BinaryReader br)
		{
			// HasLegend is set before any bytes are parsed.
			legend.Chart.HasLegend = true;
			ReadBlockHeader(legend, br);
			ReadBegin(br);
			ReadBlockContents(legend.Chart, br);
		}

		private static void ReadBlockContents(ChartData chart, BinaryReader br)
		{
			RecordId id = RecordId.Unrecognized;
			bool autoSize = true;
			// The Frame block's auto size and auto position flags are read into these locals and
			// are not stored anywhere.
			bool autoPos = true;
			do
			{
				switch (id)
				{
					case RecordId.Text :
						TextBlock.Read(TextContext.Legend, chart, br);
						break;

					case RecordId.Frame :
						// Shadow is written straight into the legend's shadow field through the
						// out parameter.
						FrameBlock.Read(chart.Legend.Interior, chart.Legend.Border, out chart.Legend.shadow, out autoSize, out autoPos, br);
						break;
					
					default :
						UnknownBlock.Read(br);
						break;
				}
				id = (RecordId)br.ReadUInt16();
			} while ((short)id != (short)RecordId.End);
			br.ReadUInt16();
		}

		private static void ReadBlockHeader(Legend legend, BinaryReader br)
		{
			ushort size = br.ReadUInt16();
			// The position is the byte at offset 16 of the body, and the remaining size - 17 bytes
			// are skipped. With the 20-byte body written here, 3 bytes are skipped.
			br.ReadBytes(16);
			legend.Position = (LegendPosition)br.ReadByte();
			br.ReadBytes(size - 17);
		}

		private static void WriteBlockContents(Legend legend, BinaryWriter bw)
		{
			PosProcessor.WriteItem(5, 2, bw);
			if (!IsDefault(legend.Border)
				|| !IsDefault(legend.Interior)
				|| legend.Shadow)
				FrameBlock.Write(legend.interior, legend.border, legend.Shadow, true, true, bw);
			if (!IsDefault(legend.Font, legend.Chart.Workbook.FontTable))
				TextBlock.Write(TextContext.Legend, legend.Chart, 0, 0, bw);
		}

		private static void WriteBlockHeader(Legend legend, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Legend);
			// The 20-byte body is 16 zero bytes, the position byte, a byte 1 and a two-byte 31.
			bw.Write((short)20);
			for (int i = 0; i < 16; i++)
				bw.Write((byte)0);
			bw.Write((byte)legend.Position);
			bw.Write((byte)1);
			bw.Write((short)31);
		}

		private static void WriteBegin(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Begin);
			bw.Write((ushort)0);
		}

		private static void ReadBegin(BinaryReader br)
		{
			if ((short)br.ReadUInt16() != (int)RecordId.Begin)
				throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("FileFormatError"), "begin of legend block"));
			ushort size = br.ReadUInt16();
			br.ReadBytes(size);
		}

		private static void WriteEnd(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.End);
			bw.Write((ushort)0);
		}

		/********* helpers ***********/
		private static bool IsDefault(IBorders border)
		{
			// A border counts as default only when its color index is 0 and both its line style
			// and weight are Undefined.
			if (border.ColorIndex != 0
				|| border.LineStyle != BorderLineStyle.Undefined
				|| border.Weight != BorderWeight.Undefined)
				return false;
			return true;
		}

		private static bool IsDefault(IInterior interior)
		{
			// An interior counts as default only when both color indexes are 0 and the pattern is
			// Automatic.
			if (interior.ColorIndex != 0
				|| interior.Pattern != Pattern.Automatic
				|| interior.PatternColorIndex != 0)
				return false;
			return true;
		}

		private static bool IsDefault(IFont font, FontTable fontTable)
		{
			if (font != fontTable.CreateFont())
				return false;
			return true;
		}
	}
}
