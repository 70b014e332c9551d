/*
 * Converts chart line formatting to and from LineFormat records, and the line chart type to and
 * from the Line record. LineFormatProcessor maps a border's style, weight and color index to the
 * record's fields and back. It treats a border with color index 0 and undefined style and weight
 * as automatic. LineProcessor packs the stacked and 100% stacked line types, plus the first
 * series' shadow, into one flags word; on reading it picks one of three marker line types.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System.IO;

	using GrapeCity.SharpCells.Implementation.Charts;

	/// <summary>
	/// Implements io functionality for LineFormat record defined in 
	/// section 'support of charts and graphs' page 802 of "Microsoft Excel 
	/// 97 Developer's Kit"
	/// </summary>
	internal class LineFormatProcessor
	{
		public static void WriteItem(IBorders border, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.LineFormat);
			bw.Write((short)12);
			// The 4-byte color field is always written as 0; the color index written last carries
			// the color.
			bw.Write(0);									//color
			// A null or default border is written as automatic: zero style and weight, flags 1 and
			// color index 0. Together with the color field, these fill the declared 12-byte body.
			if (border == null || IsDefault(border))
			{
				WriteDefault(bw);
				return;
			}
			ushort flags = 0;
			if (border.ColorIndex == 0
				&& border.Weight == BorderWeight.Undefined
				&& border.LineStyle == BorderLineStyle.Undefined)
				flags = 1;								//automatic format
			bw.Write(GetLineStyleIndex(border.LineStyle));
			bw.Write(GetWeightIndex(border.Weight));
			bw.Write(flags);
			bw.Write(Colors.TransformIndexToBiff(border.ColorIndex));
		}

		public static IBorders ReadItem(IBorders border, BinaryReader br)
		{
			br.ReadUInt16();
			br.ReadInt32();									//color
			border.LineStyle = GetLineStyle(br.ReadInt16());
			border.Weight = GetWeight(br.ReadInt16());
			ushort flags = br.ReadUInt16();
			border.ColorIndex = Colors.TransformIndexFromBiff(br.ReadUInt16());
			// The automatic flag (bit 0) overrides the values just read, resetting the border to
			// color index 0 and undefined style and weight.
			if ((flags & 1) > 0)
			{
				border.ColorIndex = 0;
				border.LineStyle = BorderLineStyle.Undefined;
				border.Weight = BorderWeight.Undefined;
			}
			return border;
		}

		private static void WriteDefault(BinaryWriter bw)
		{
			bw.Write(0);
			bw.Write((ushort)1);
			bw.Write((ushort)0);
		}

		private static bool IsDefault(IBorders border)
		{
			if (border.ColorIndex != 0
				|| border.LineStyle != BorderLineStyle.Undefined
				|| border.Weight != BorderWeight.Undefined)
				return false;
			return true;
		}

		/// <summary>
		/// Style codes are 1 dashed, 2 dotted, 3 dash-dot, 4 dash-dot-dot and 5 none; any unlisted
		/// style is written as 0.
		/// </summary>
		private static short GetLineStyleIndex(BorderLineStyle lineStyle)
		{
			switch (lineStyle)
			{
				case BorderLineStyle.DashDot :
					return 3;
				case BorderLineStyle.DashDotDot :
					return 4;
				case BorderLineStyle.Dotted :
					return 2;
				case BorderLineStyle.Dashed :
					return 1;
				case BorderLineStyle.None :
					return 5;
				default :
					return 0;
			}
		}

		private static BorderLineStyle GetLineStyle(short lineStyleIndex)
		{
			switch (lineStyleIndex)
			{
				case 3 :
					return BorderLineStyle.DashDot;
				case 4 :
					return BorderLineStyle.DashDotDot;
				case 2 :
					return BorderLineStyle.Dotted;
				case 1 :
					return BorderLineStyle.Dashed;
				case 5 :
					return BorderLineStyle.None;
				case 0 :
					// Code 0 reads back as BorderLineStyle.Count, and codes outside 0 to 5 read
					// back as Undefined.
					return BorderLineStyle.Count;
				default :
					return BorderLineStyle.Undefined;
			}
		}

		private static BorderWeight GetWeight(short weightIndex)
		{
			switch (weightIndex)
			{
				case -1 :
					return BorderWeight.Hairline;
				case 0 :
					return BorderWeight.Thin;
				case 1 :
					return BorderWeight.Medium;
				case 2 :
					return BorderWeight.Thick;
				default :
					return BorderWeight.Undefined;
			}
		}

		private static short GetWeightIndex(BorderWeight weight)
		{
			switch (weight)
			{
				case BorderWeight.Hairline :
					return -1;
				case BorderWeight.Thin :
					return 0;
				case BorderWeight.Medium :
					return 1;
				case BorderWeight.Thick :
					return 2;
				default :
					// Undefined and any unlisted weight are written as 0, the same code as Thin,
					// so they read back as Thin.
					return 0;
			}
		}
	}

	/// <summary>
	/// Implements io functionality for Lines record.
	/// </summary>
	internal class LineProcessor
	{
		public static void WriteItem(ChartData chart, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Line);
			bw.Write((ushort)2);
			ushort data = 0;
			// For example, LineMarkersStacked100 gives 3, and a shadowed first series adds 4, for
			// 7. Unlisted chart types write 0 plus any shadow bit.
			switch (chart.ChartType)
			{
				case ChartType.LineStacked :
				case ChartType.LineMarkersStacked :
					data = 1;
					break;

				case ChartType.LineStacked100 :
				case ChartType.LineMarkersStacked100 :			//full lines
					data = 3;
					break;
				default :
					break;
			}
			if (chart.SeriesCollection(0).Shadow)
				data += 4;
			bw.Write(data);
		}

		public static void ReadItem(ChartData chart, BinaryReader br)
		{
			br.ReadUInt16();
			short data = br.ReadInt16();
			// Bit 0 alone gives LineMarkersStacked, bits 0 and 1 together give
			// LineMarkersStacked100, and anything else gives LineMarkers. Bit 2, the shadow bit
			// that WriteItem sets, isn't read.
			bool drawLines = (data & 0x1) != 0;
			bool stacked = (data & 0x2) != 0;

			chart.ChartType = ChartType.LineMarkers;
			if (drawLines)
				chart.ChartType = ChartType.LineMarkersStacked;
			if (drawLines && stacked)
				chart.ChartType = ChartType.LineMarkersStacked100;
		}
	}
}
