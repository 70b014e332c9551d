/*
 * Writes and reads the pie record: first slice angle, hole size and an option word taken from the
 * first series, with bit 1 for shadow and bit 2 for leader lines. Reading picks the chart type
 * from the hole size alone.
 */
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class PieProcessor
	{
		public static void WriteItem(Charts.ChartData chart, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Pie);
			bw.Write((short)6);
			bw.Write((short)chart.FirstSliceAngle);
			// Only the doughnut types carry a hole size; every other type writes 0, which ReadItem
			// turns back into Pie.
			if (chart.ChartType == ChartType.Doughnut
				 || chart.ChartType == ChartType.DoughnutExploded)
			{
				bw.Write((short)chart.holeSize);
			}
			else
			{
				bw.Write((short)0);
			}
			ushort options = 0;
			// SeriesCollection(0) must exist, so the chart needs at least one series before this
			// record is written.
			if (chart.SeriesCollection(0).Shadow)
			{
				options |= 1;
			}
			if (chart.SeriesCollection(0).HasLeaderLines)
			{
				options |= 2;
			}
			bw.Write(options);
		}

		public static void ReadItem(Charts.ChartData chart, BinaryReader br)
		{
			br.ReadUInt16();
			chart.FirstSliceAngle = br.ReadInt16();
			short hs = br.ReadInt16();
			chart.holeSize = hs;
			ushort options = br.ReadUInt16();
			chart.SeriesCollection(0).Shadow = ((options & 1) != 0);
			chart.SeriesCollection(0).HasLeaderLines = ((options & 2) != 0);
			// Any nonzero hole size gives Doughnut, so DoughnutExploded reads back as Doughnut
			// from this record.
			if (hs != 0)
			{
				chart.ChartType = ChartType.Doughnut;
			}
			else
			{
				chart.ChartType = ChartType.Pie;
			}
		}
	}
}
