/*
 * Writes and reads the bar record, which holds overlap, gap width and a bar/column layout flag. On
 * write, the chart type is folded into the flag: horizontal bars are odd, stacked adds 2 and 100
 * percent adds 4 more, plus 8 when the first series has a shadow. On read, the low three bits are
 * mapped back to one of six flat bar or column types.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	/// <summary>
	/// Processor for BAR tag.
	/// </summary>
	internal class BarProcessor
	{
		// Methods
		public static void WriteItem(ChartData chart, BinaryWriter bw)
		{
			bw.Write((ushort) 0x1017);
			short barType = 0;
			bw.Write((short) 6);
			// Types that are not listed leave barType at 0, the clustered-column value.
			switch (chart.ChartType)
			{
				case ChartType.BarClustered:
				case ChartType.Bar3DClustered:
				case ChartType.ConeBarClustered:
				case ChartType.CylinderBarClustered:
				case ChartType.PyramidBarClustered:
					barType = 1;
					break;

				case ChartType.BarStacked:
				case ChartType.Bar3DStacked:
				case ChartType.ConeBarStacked:
				case ChartType.CylinderBarStacked:
				case ChartType.PyramidBarStacked:
					barType = 3;
					break;

				case ChartType.BarStacked100:
				case ChartType.Bar3DStacked100:
				case ChartType.ConeBarStacked100:
				case ChartType.CylinderBarStacked100:
				case ChartType.PyramidBarStacked100:
					barType = 7;
					// Overlap is changed on the chart itself before it is written, so the
					// ChartData keeps -100 afterwards; this happens only for the 100-percent bar
					// group and the stacked column group.
					chart.Overlap = -100;
					break;

				case ChartType.ConeCol:
				case ChartType.CylinderCol:
				case ChartType.PyramidCol:
				case ChartType.Column3D:
				case ChartType.ColumnClustered:
				case ChartType.Column3DClustered:
				case ChartType.ConeColClustered:
				case ChartType.CylinderColClustered:
				case ChartType.PyramidColClustered:
					barType = 0;
					break;

				case ChartType.ConeColStacked:
				case ChartType.CylinderColStacked:
				case ChartType.PyramidColStacked:
				case ChartType.Column3DStacked:
				case ChartType.ColumnStacked:
					barType = 2;
					chart.Overlap = -100;
					break;

				case ChartType.ConeColStacked100:
				case ChartType.CylinderColStacked100:
				case ChartType.PyramidColStacked100:
				case ChartType.Column3DStacked100:
				case ChartType.ColumnStacked100:
					barType = 6;
					break;
			}

			if (((chart.SeriesCollection().Count > 0L) && chart.SeriesCollection(0).Shadow))
			{
				// Example: BarStacked with a shadowed first series gives 3 + 8 = 11; reading masks
				// 11 & 7 = 3, which maps back to BarStacked.
				barType = (short)((long)barType + 8L);
			}
			bw.Write((short) chart.Overlap);
			bw.Write((short) chart.GapWidth);
			bw.Write((short) barType);
		}

		public static void ReadItem(ChartData chart, BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			// With no series, the whole payload is skipped and overlap, gap width and type stay as
			// they were; otherwise exactly six payload bytes are read.
			if (chart.SeriesCollection().Count > 0L)
			{
				chart.Overlap = br.ReadInt16();
				chart.GapWidth = br.ReadInt16();
				// The shadow bit (8) is masked off before the value is matched against the type
				// flags.
				switch (br.ReadInt16() & 7)
				{
					case 0:
						chart.ChartType = ChartType.ColumnClustered;
						return;

					case 1:
						chart.ChartType = ChartType.BarClustered;
						return;

					case 2:
						chart.ChartType = ChartType.ColumnStacked;
						return;

					case 3:
						chart.ChartType = ChartType.BarStacked;
						return;

					// Values 4 and 5 leave the chart type unchanged.
					case 4:
					case 5:
						return;

					case 6:
						chart.ChartType = ChartType.ColumnStacked100;
						return;

					case 7:
						chart.ChartType = ChartType.BarStacked100;
						return;

					default:
						return;
				}
			}
			br.ReadBytes(len);
		}
	}
}
