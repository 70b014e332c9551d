/*
 * Writes and reads chart-line rows, each made of a chart-line index record followed by a
 * line-format record, with index 0 for drop lines, 1 for hi-lo lines and 2 for series lines. For
 * each row it recognizes, reading sets the matching Has flag on the chart.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class ChartLineTable
	{
		public static void Write(ChartData chart, BinaryWriter bw)
		{
			if (chart.HasHiLoLines)
			{
				WriteRow(1, chart.HiLoLines.Border, bw);
			}
			if (chart.HasDropLines)
			{
				WriteRow(0, chart.DropLines.Border, bw);
			}
			if (chart.HasSeriesLines)
			{
				WriteRow(2, chart.SeriesLines.Border, bw);
			}
		}

		private static void WriteRow(int chartLineIndex, IBorders border, BinaryWriter bw)
		{
			ChartLineProcessor.WriteItem(chartLineIndex, bw);
			LineFormatProcessor.WriteItem(border, bw);
		}

		public static void Read(ChartData chart, BinaryReader br)
		{
			// Starts as ChartLine because the caller has already consumed the first row's id.
			RecordId lastReadRecordId = RecordId.ChartLine;
			while (((short) lastReadRecordId) == ((short) RecordId.ChartLine))
			{
				ReadRow(chart, br);
				lastReadRecordId = (RecordId) br.ReadUInt16();
			}
			// Rewinds over the id that ended the loop so that the caller's dispatch loop reads it
			// again; this requires a seekable stream.
			br.BaseStream.Position -= 2L;
		}

		private static void ReadRow(ChartData chart, BinaryReader br)
		{
			int chartLineIndex = ChartLineProcessor.ReadItem(br);
			if (((short) br.ReadUInt16()) == 0x1007)
			{
				switch (chartLineIndex)
				{
					case 0:
						LineFormatProcessor.ReadItem(chart.DropLines.Border, br);
						chart.HasDropLines = true;
						return;

					case 1:
						LineFormatProcessor.ReadItem(chart.HiLoLines.Border, br);
						chart.HasHiLoLines = true;
						return;

					case 2:
						chart.HasSeriesLines = true;
						LineFormatProcessor.ReadItem(chart.SeriesLines.Border, br);
						return;
				}
			}
			else
			{
				// The id is not a line-format record, so it is pushed back for Read's loop to
				// examine.
				br.BaseStream.Position -= 2L;
			}
		}
	}
}
