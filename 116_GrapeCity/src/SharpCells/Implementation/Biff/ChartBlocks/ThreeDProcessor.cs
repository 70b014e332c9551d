/*
 * Writes and reads the chart's 3-D view record: six 16-bit view settings followed by a flag word.
 * On write, the flags come from RightAngleAxes, AutoScaling and whether the chart type is in the
 * listed set of 3-D types. On read, the same flags are decoded, and ConvertChartTypeTo3D turns the
 * chart's current flat type into its 3-D form, using the 0x2 bit to choose between Column3D and
 * Column3DClustered. An elevation of 90 then turns surface charts into their top-view types.
 */
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class ThreeDProcessor
	{
		public static void WriteItem(GrapeCity.SharpCells.Implementation.Charts.ChartData chart,BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.ThreeD);
			// 14 bytes: six shorts of view settings plus the two-byte flag word.
			bw.Write((short)14);

			bw.Write((short)chart.Rotation);
			bw.Write((short)chart.Elevation);
			bw.Write((short)chart.Perspective);
			bw.Write((short)chart.HeightPercent);
			bw.Write((short)chart.DepthPercent);
			bw.Write((short)chart.GapDepth);

			// Bit 0x1 is set unless RightAngleAxes is true; ReadItem sets RightAngleAxes when it
			// finds the bit clear.
			short f3DClustered = 1;
			if(chart.RightAngleAxes)
			{
				f3DClustered = 0;
			}

			// Bit 0x2 is cleared for the listed types; ReadItem hands this bit to
			// ConvertChartTypeTo3D, where a clear bit turns ColumnClustered into Column3D.
			short fAutoPlotArea = 2;
			if(chart.ChartType == ChartType.Area3DStacked ||
				chart.ChartType == ChartType.Area3DStacked100 ||
				chart.ChartType == ChartType.Bar3DStacked ||
				chart.ChartType == ChartType.Bar3DStacked100 ||
				chart.ChartType == ChartType.Column3DStacked ||
				chart.ChartType == ChartType.Column3DStacked100 ||
				chart.ChartType == ChartType.Column3D ||
				chart.ChartType == ChartType.Line3D ||
				chart.ChartType == ChartType.Area3D ||
				chart.ChartType == ChartType.Surface ||
				chart.ChartType == ChartType.SurfaceTopView ||
				chart.ChartType == ChartType.SurfaceTopViewWireframe ||
				chart.ChartType == ChartType.SurfaceWireframe ||
				chart.ChartType == ChartType.ConeBarStacked ||
				chart.ChartType == ChartType.ConeBarStacked100 ||
				chart.ChartType == ChartType.ConeCol ||
				chart.ChartType == ChartType.ConeColStacked ||
				chart.ChartType == ChartType.ConeColStacked100 ||
				chart.ChartType == ChartType.CylinderBarStacked ||
				chart.ChartType == ChartType.CylinderBarStacked100 ||
				chart.ChartType == ChartType.CylinderCol ||
				chart.ChartType == ChartType.CylinderColStacked ||
				chart.ChartType == ChartType.CylinderColStacked100 ||
				chart.ChartType == ChartType.PyramidBarStacked100 ||
				chart.ChartType == ChartType.PyramidBarStacked ||
				chart.ChartType == ChartType.PyramidCol ||
				chart.ChartType == ChartType.PyramidColStacked ||
				chart.ChartType == ChartType.PyramidColStacked100 )
			{
				fAutoPlotArea = 0;
			}

			short fScale = 4;
			if(!chart.AutoScaling)
			{
				fScale = 0;
			}
			// For example, right-angle axes off, Column3DClustered and AutoScaling on give 1 | 4 |
			// 2 = 7.
			short fChart = (short)(f3DClustered | fScale | fAutoPlotArea);

			bw.Write(fChart);
		}

		/// <summary>
		/// Starts at the length field, so the record id must already be consumed. A set 0x1 bit
		/// leaves RightAngleAxes as it was rather than clearing it.
		/// </summary>
		public static void ReadItem(GrapeCity.SharpCells.Implementation.Charts.ChartData chart,BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			chart.Rotation = br.ReadInt16();
			chart.Elevation = br.ReadInt16();
			chart.Perspective = br.ReadInt16();
			chart.HeightPercent = br.ReadInt16();
			chart.DepthPercent = br.ReadInt16();
			chart.GapDepth = br.ReadInt16();

			short fChart = br.ReadInt16();
			if((fChart & 0x1) == 0)
			{
				chart.RightAngleAxes = true;
			}
			short fAutoPlotArea = (short)(fChart & 0x2);
			if((fChart & 0x4) == 0)
			{
				chart.AutoScaling = false;
			}
			else
			{
				chart.AutoScaling = true;
			}

			// Must run before the elevation check, which looks for the Surface types this
			// conversion produces. For example, SurfaceTopView becomes Surface here and, with an
			// elevation of 90, SurfaceTopView again.
			ConvertChartTypeTo3D(chart,fAutoPlotArea);

			if(chart.Elevation == 90)
			{
				if(chart.ChartType == ChartType.Surface)
				{
					chart.ChartType = ChartType.SurfaceTopView;
				}
				else if(chart.ChartType == ChartType.SurfaceWireframe)
				{
					chart.ChartType = ChartType.SurfaceTopViewWireframe;
				}
			}
			
		}

		/// <summary>
		/// Maps each flat chart type to its 3-D counterpart. All six line variants become Line3D,
		/// the two top-view surface types fall back to their plain surface types, and any type with
		/// no case, including those already 3-D, is left as it is.
		/// </summary>
		private static void ConvertChartTypeTo3D(GrapeCity.SharpCells.Implementation.Charts.ChartData chart, int fCluster)
		{
			switch(chart.ChartType)
			{
				case ChartType.Area:
					chart.ChartType = ChartType.Area3D;
					break;
				case ChartType.AreaStacked:
					chart.ChartType = ChartType.Area3DStacked;
					break;
				case ChartType.AreaStacked100:
					chart.ChartType = ChartType.Area3DStacked100;
					break;
				case ChartType.BarClustered:
					chart.ChartType = ChartType.Bar3DClustered;
					break;
				case ChartType.BarStacked:
					chart.ChartType = ChartType.Bar3DStacked;
					break;
				case ChartType.BarStacked100:
					chart.ChartType = ChartType.Bar3DStacked100;
					break;
				case ChartType.ColumnStacked:
					chart.ChartType = ChartType.Column3DStacked;
					break;
				case ChartType.ColumnStacked100:
					chart.ChartType = ChartType.Column3DStacked100;
					break;
				case ChartType.ColumnClustered:
					if(fCluster == 0)
					{
						chart.ChartType = ChartType.Column3D;
					}
					else
					{
						chart.ChartType = ChartType.Column3DClustered;
					}
					break;
				case ChartType.Line:
				case ChartType.LineMarkersStacked:
				case ChartType.LineStacked:
				case ChartType.LineMarkers:
				case ChartType.LineMarkersStacked100:
				case ChartType.LineStacked100:
					chart.ChartType = ChartType.Line3D;
					break;
				case ChartType.Pie:
					chart.ChartType = ChartType.Pie3D;
					break;
				case ChartType.PieExploded:
					chart.ChartType = ChartType.Pie3DExploded;
					break;
				case ChartType.SurfaceTopView:
					chart.ChartType = ChartType.Surface;
					break;
				case ChartType.SurfaceTopViewWireframe:
					chart.ChartType = ChartType.SurfaceWireframe;
					break;
				case ChartType.PieOfPie:
				case ChartType.Radar: 
				case ChartType.RadarFilled:
				case ChartType.RadarMarkers:
				case ChartType.Surface:
				case ChartType.BarOfPie:
				case ChartType.Bubble:
				case ChartType.Bubble3DEffect:
				case ChartType.Doughnut:
				case ChartType.DoughnutExploded:
				default:
					break;
			}
		}
	}
}
