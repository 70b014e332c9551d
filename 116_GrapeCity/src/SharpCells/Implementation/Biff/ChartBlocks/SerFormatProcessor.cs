/*
 * Writes and reads the series-format option word: bit 1 smooth, bit 2 3D effect, bit 4 shadow. One
 * reader applies it to every auto-formatted series in a collection, and the other to one series or
 * one of its points. Both upgrade a Bubble chart to Bubble3DEffect when the 3D bit is set.
 */
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class SerFormatProcessor
	{
		public static void WriteItem(Series series, int pointNumber, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.SerFormat);
			ushort options = 0;
			bw.Write((short)2);

			if (series.Smooth)
				options |= 0x0001;
			if (series.Has3DEffect)
				options |= 0x0002;
			// 65535 selects the series itself. Any other number takes the shadow from that point,
			// while smooth and 3D always come from the series.
			if (pointNumber == 65535)
			{
				if (series.Shadow)
					options |= 0x0004;
			}
			else
			{
				if (series.Points[pointNumber].Shadow)
				{
					options |= 0x0004;
				}
			}

			bw.Write(options);
		}

		public static void ReadItem(SeriesCollection seriesCollection, BinaryReader br)
		{
			br.ReadUInt16();

			//read ser fmt impact
			ushort options = br.ReadUInt16();
			bool smooth = ((options & 0x0001) != 0);
			bool effect = ((options & 0x0002) != 0);
			bool shadow = ((options & 0x0004) != 0);
			foreach (Series s in seriesCollection)
				if (s.autoFormat)
				{
					s.Smooth = smooth;
					s.Shadow = shadow;
					s.Has3DEffect = effect;
				}

			// The upgrade only happens if ScatterProcessor.ReadItem has already set the chart type
			// to Bubble.
			if (seriesCollection.chart.ChartType == ChartType.Bubble && effect)
				seriesCollection.chart.ChartType = ChartType.Bubble3DEffect;
		}

		public static void ReadItem(Series series, int pointNumber, BinaryReader br)
		{
			br.ReadUInt16();

			//read ser fmt impact
			ushort options = br.ReadUInt16();
			bool smooth = ((options & 0x0001) != 0);
			bool effect = ((options & 0x0002) != 0);
			bool Shadow = ((options & 0x0004) != 0);

			if (pointNumber == 65535)
			{
				series.Smooth = smooth;
				series.Shadow = Shadow;
				series.Has3DEffect = effect;
			}
			else
			{
				// For a single point only the shadow bit is stored; the smooth and 3D bits only
				// feed the chart-type check below.
				series.Points[pointNumber].Shadow = Shadow;
			}
			if (series.seriesCollection.chart.ChartType == ChartType.Bubble && effect)
				series.seriesCollection.chart.ChartType = ChartType.Bubble3DEffect;
		}
	}
}
