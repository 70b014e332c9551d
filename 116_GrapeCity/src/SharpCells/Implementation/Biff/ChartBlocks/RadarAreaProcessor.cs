/*
 * Writes the filled-radar record's option word, with bit 1 for axis labels and bit 2 for
 * first-series shadow. Reading sets RadarFilled, restores only the axis-label bit and skips any
 * body bytes past the first two.
 */
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class RadarAreaProcessor
	{
		public static void WriteItem(Charts.ChartData chart, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.RadarArea);
			bw.Write((short)2);
			short options = 0;
			if (chart.HasRadarAxisLabels)
			{
				options++;
			}
			if (chart.SeriesCollection(0).Shadow)
			{
				options += 2;
			}
			bw.Write(options);
		}

		public static void ReadItem(Charts.ChartData chart, BinaryReader br)
		{
			ushort sz = br.ReadUInt16(); //size
			short options = br.ReadInt16();
			chart.ChartType = ChartType.RadarFilled;
			chart.HasRadarAxisLabels = ((options & 0x0001) != 0);
			br.ReadBytes(sz - 2);
		}
	}
}
