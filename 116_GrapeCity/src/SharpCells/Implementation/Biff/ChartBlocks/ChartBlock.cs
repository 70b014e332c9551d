/*
 * Serializes the top-level chart block. Writing emits a fixed header and a begin marker, then
 * scale, plot growth, an optional chart-area frame, series, trendlines, sheet properties, axes
 * used, the axis-parent block and an optional title, and finally an end marker. Reading skips the
 * header and begin payloads and passes each following record id to its reader until the end
 * marker, with UnknownBlock consuming anything it does not recognize. Nested blocks such as
 * AxisParentBlock run their own begin/end loops, so their end markers never reach this loop.
 */
using System;
using System.Globalization;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class ChartBlock
	{
		public static void Write(BinaryWriter bw, ChartData chart)
		{
			WriteBlockHeader(bw);
			WriteBegin(bw);
			WriteBlockContents(bw, chart);
			WriteEnd(bw);
		}

		public static void Read(BinaryReader br, ChartData chart)
		{
			ReadBlockHeader(br);
			ReadBegin(br);
			ReadBlockContents(br, chart);
		}

		private static void ReadBlockContents(BinaryReader br, ChartData chart)
		{
			RecordId lastReadRecordId = (RecordId) br.ReadUInt16();
			while (((short) lastReadRecordId) != 0x1034)
			{
				switch (lastReadRecordId)
				{
					case RecordId.Frame:
						bool shadow;
						bool automaticColor;
						bool autoSize;
						// The frame data fills the chart area's interior and border directly; of
						// the three out flags, only shadow is kept.
						FrameBlock.Read(chart.ChartArea.Interior, chart.ChartArea.Border, out shadow, out automaticColor, out autoSize, br);
						chart.ChartArea.Shadow = shadow;
						break;

					case RecordId.Scl:
						SclProcessor.ReadItem(br);
						break;

					case RecordId.SheettProps:
						SheettPropertiesProcessor.ReadItem(chart, br);
						break;

					case RecordId.PlotGrowth:
						PlotGrowthProcessor.ReadItem(br);
						break;

					case RecordId.AxesUsed:
						AxesUsedProcessor.ReadItem(br);
						break;

					case RecordId.AxisParent:
						AxisParentBlock.Read(chart, br);
						break;

					case RecordId.Series:
						SeriesBlockTable.Read(chart.SeriesCollection(), br);
						break;

					case RecordId.DefaultText:
						DefaultTextBlock.Read(chart, br);
						break;

					case RecordId.Text:
						TextBlock.Read(TextContext.Chart, chart, br);
						break;

					case RecordId.ChartLine:
						ChartLineTable.Read(chart, br);
						break;

					default:
						UnknownBlock.Read(br);
						break;
				}
				lastReadRecordId = (RecordId) br.ReadUInt16();
			}
			// Consumes the end marker's length word, which is assumed to be zero.
			br.ReadUInt16();
		}

		private static void ReadBlockHeader(BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			br.ReadBytes(len);
		}

		private static void WriteBlockContents(BinaryWriter bw, ChartData chart)
		{
			SclProcessor.WriteItem(100, bw);
			PlotGrowthProcessor.WriteItem(bw);
			// The frame is written only when something differs from the defaults tested by the
			// IsDefault overloads, so a plain chart area emits no frame.
			if (((!IsDefault(chart.ChartArea.Border) || !IsDefault(chart.ChartArea.Interior)) || chart.ChartArea.Shadow))
			{
				FrameBlock.Write(chart.ChartArea.interior, chart.ChartArea.border, chart.ChartArea.Shadow, true, true, bw);
			}
			SeriesBlockTable.Write(chart.SeriesCollection(), bw);
			TrendlineBlockTable.Write(chart.SeriesCollection(), bw);
			SheettPropertiesProcessor.WriteItem(chart, bw);
			AxesUsedProcessor.WriteItem(bw);
			AxisParentBlock.Write(bw, chart);
			if (chart.HasTitle)
			{
				// The title record gets 0xffff for both numeric arguments, whereas the axis titles
				// in AxisParentBlock pass 0.
				TextBlock.Write(TextContext.Chart, chart, 0xffff, 0xffff, bw);
			}
		}

		private static void WriteBlockHeader(BinaryWriter bw)
		{
			bw.Write((ushort) 0x1002);
			// Declares a 16-byte payload: two zero uints and four shorts.
			bw.Write((short) 0x10);
			bw.Write((uint) 0);
			bw.Write((uint) 0);
			bw.Write((ushort) 0xf5a8);
			bw.Write((short) 0x2dc);
			bw.Write((short) 0x3d50);
			bw.Write((short) 450);
		}

		public static void WriteBegin(BinaryWriter bw)
		{
			bw.Write((ushort) 0x1033);
			bw.Write((ushort) 0);
		}

		private static void ReadBegin(BinaryReader br)
		{
			if (((short) br.ReadUInt16()) != 0x1033)
			{
				throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("FileFormatError"), "begin of chart block"));
			}
			ushort len = br.ReadUInt16();
			br.ReadBytes(len);
		}

		public static void WriteEnd(BinaryWriter bw)
		{
			bw.Write((ushort) 0x1034);
			bw.Write((ushort) 0);
		}

		private static bool IsDefault(IBorders border)
		{
			// A border counts as default only with color index 0 and both line style and weight
			// undefined.
			if (((border.ColorIndex == 0) && (border.LineStyle == BorderLineStyle.Undefined)) && (border.Weight == BorderWeight.Undefined))
			{
				return true;
			}
			return false;
		}

		private static bool IsDefault(IInterior interior)
		{
			// An interior counts as default only with color index 0, an automatic pattern and
			// pattern color index 0.
			if (((interior.ColorIndex == 0) && (interior.Pattern == Pattern.Automatic)) && (interior.PatternColorIndex == 0))
			{
				return true;
			}
			return false;
		}
	}
}
