/*
 * Serializes the axis-parent block of a chart: a header record, a begin marker, the position,
 * axes, axis titles, plot area and chart format, then an end marker. Reading skips the header and
 * begin payloads, then hands each record id to its block reader until the end marker appears. Each
 * sub-reader is called after its record id has been consumed, and it must leave the stream at the
 * next record id.
 */
using System;
using System.Globalization;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	/// <summary>
	/// Contains definitions for various axes.
	/// </summary>
	internal class AxisParentBlock
	{
		// Methods
		public static void Write(BinaryWriter bw, ChartData chart)
		{
			WriteBlockHeader(bw);
			WriteBegin(bw);
			WriteBlockContents(bw, chart);
			WriteEnd(bw);
		}

		/// <summary>
		/// Assumes the caller has already read this block's record id, so the stream starts at the
		/// header's length word.
		/// </summary>
		public static void Read(ChartData chart, BinaryReader br)
		{
			ReadBlockHeader(br);
			ReadBegin(br);
			ReadBlockContents(chart, br);
		}

		private static void ReadBlockContents(ChartData chart, BinaryReader br)
		{
			RecordId lastReadRecordId = (RecordId) br.ReadUInt16();
			// Loops until the end-marker id 0x1034 that WriteEnd writes; unknown ids go to
			// UnknownBlock so that later records still line up.
			while (((short) lastReadRecordId) != 0x1034)
			{
				switch (lastReadRecordId)
				{
					case RecordId.Pos:
						PosProcessor.ReadItem(br);
						break;

					case RecordId.Axis:
						AxisBlockTable.Read(chart, br);
						break;

					case RecordId.PlotArea:
						PlotAreaBlock.Read(chart.PlotArea, br);
						break;

					case RecordId.ChartFormat:
						ChartFormatBlock.Read(chart, br);
						break;

					case RecordId.Text:
						TextBlock.Read(TextContext.Chart, chart, br);
						break;

					default:
						UnknownBlock.Read(br);
						break;
				}
				lastReadRecordId = (RecordId) br.ReadUInt16();
			}
			// Consumes the end marker's length word; its payload is assumed to be empty, as
			// WriteEnd writes it.
			br.ReadUInt16();
		}

		private static void ReadBlockHeader(BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			br.ReadBytes(len);
		}

		private static void WriteBlockContents(BinaryWriter bw, ChartData chart)
		{
			PosProcessor.WriteItem(2, 2, bw);
			AxisBlockTable.Write(chart.Axes(), bw);
			if (chart.Axes(AxisType.Value).HasTitle)
			{
				TextBlock.Write(TextContext.ValueAxisTitle, chart, 0, 0, bw);
			}
			if (chart.Axes(AxisType.Category).HasTitle)
			{
				TextBlock.Write(TextContext.CategoryAxisTitle, chart, 0, 0, bw);
			}
			// Only the series axis is checked for null here; the value and category axes are
			// dereferenced above without a check.
			if (((chart.Axes(AxisType.SeriesAxis) != null) && chart.Axes(AxisType.SeriesAxis).HasTitle))
			{
				TextBlock.Write(TextContext.SeriesAxisTitle, chart, 0, 0, bw);
			}
			PlotAreaBlock.Write(chart.PlotArea, bw);
			ChartFormatBlock.Write(chart, bw);
		}

		private static void WriteBlockHeader(BinaryWriter bw)
		{
			bw.Write((ushort) 0x1041);
			// Declares an 18-byte payload, which matches the nine zero shorts that follow.
			bw.Write((short) 0x12);
			bw.Write((short) 0);
			bw.Write((short) 0);
			bw.Write((short) 0);
			bw.Write((short) 0);
			bw.Write((short) 0);
			bw.Write((short) 0);
			bw.Write((short) 0);
			bw.Write((short) 0);
			bw.Write((short) 0);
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
				throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("FileFormatError"), "begin of axis parent block"));
			}
			ushort len = br.ReadUInt16();
			br.ReadBytes(len);
		}

		public static void WriteEnd(BinaryWriter bw)
		{
			bw.Write((ushort) 0x1034);
			bw.Write((ushort) 0);
		}
	}
}
