/*
 * Serializes a chart-format block, which carries the chart-type record and the records tied to it.
 * Writing emits a header holding the vary-by-color flag and a begin marker. It then writes the
 * type record chosen from ChartType, a 3D record for 3D types, the legend, drop bars and chart
 * lines when present, and an end marker. Reading skips the header and begin payloads, then hands
 * each record id to the matching processor until the end marker, and each processor updates the
 * same ChartData.
 */
using System;
using System.Globalization;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	/// <summary>
	/// Contains definitions for a chart format.
	/// </summary>
	internal class ChartFormatBlock
	{
		// Methods
		public static void Write(ChartData chart, BinaryWriter bw)
		{
			WriteBlockHeader(chart, bw);
			WriteBegin(bw);
			WriteBlockContents(chart, bw);
			WriteEnd(bw);
		}

		/// <summary>
		/// Expects the block's record id to have been read by the caller, as AxisParentBlock's
		/// dispatch loop does.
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
			// Records not covered by this switch go to UnknownBlock, so the stream stays aligned
			// for the next id.
			while (((short) lastReadRecordId) != 0x1034)
			{
				switch (lastReadRecordId)
				{
					case RecordId.Bar:
						BarProcessor.ReadItem(chart, br);
						break;

					case RecordId.Line:
						LineProcessor.ReadItem(chart, br);
						break;

					case RecordId.Legend:
						LegendBlock.Read(chart.Legend, br);
						break;

					case RecordId.Scatter:
						ScatterProcessor.ReadItem(chart, br);
						break;

					case RecordId.Area:
						AreaProcessor.ReadItem(chart, br);
						break;

					case RecordId.Surface:
						SurfaceProcessor.ReadItem(chart, br);
						break;

					case RecordId.ThreeD:
						ThreeDProcessor.ReadItem(chart, br);
						break;

					case RecordId.Pie:
						PieProcessor.ReadItem(chart, br);
						break;

					case RecordId.Radar:
						RadarProcessor.ReadItem(chart, br);
						break;

					case RecordId.RadarArea:
						RadarAreaProcessor.ReadItem(chart, br);
						break;

					// ChartLineTable reads consecutive chart-line rows and rewinds to the first
					// other id, which this loop then reads.
					case RecordId.ChartLine:
						ChartLineTable.Read(chart, br);
						break;

					case RecordId.DropBar:
						DropBarBlockTable.Read(chart, br);
						break;

					case RecordId.DataFormat:
						// Data-format records are applied to the chart's series collection rather
						// than to the chart itself.
						DataFormatBlock.Read(chart.SeriesCollection(), br);
						break;

					default:
						UnknownBlock.Read(br);
						break;
				}
				lastReadRecordId = (RecordId) br.ReadUInt16();
			}
			// Consumes the end marker's length word, which is assumed to be zero, as WriteEnd
			// writes it.
			br.ReadUInt16();
		}

		private static void ReadBlockHeader(BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			br.ReadBytes(len);
		}

		private static void WriteBlockContents(ChartData chart, BinaryWriter bw)
		{
			WriteChartType(chart, bw);
			Write3DChartType(chart, bw);
			// The legend and drop bars are written only when flagged; ChartLineTable itself checks
			// the hi-lo, drop and series line flags.
			if (chart.HasLegend)
			{
				LegendBlock.Write(chart.Legend, bw);
			}
			if (chart.HasUpDownBars)
			{
				DropBarBlockTable.Write(chart, bw);
			}
			ChartLineTable.Write(chart, bw);
		}

		private static void Write3DChartType(ChartData chart, BinaryWriter bw)
		{
			// Types in the first group return without output, and the second group (3D, surface,
			// cone, cylinder and pyramid types) gets a ThreeD record. Types in neither group, such
			// as Line, Pie, Radar or StockHlc, also fall through with nothing written.
			switch (chart.ChartType)
			{
				case ChartType.AreaStacked:
				case ChartType.AreaStacked100:
				case ChartType.BarClustered:
				case ChartType.BarOfPie:
				case ChartType.BarStacked:
				case ChartType.BarStacked100:
				case ChartType.Bubble:
				case ChartType.Bubble3DEffect:
				case ChartType.Doughnut:
				case ChartType.DoughnutExploded:
				case ChartType.LineMarkers:
				case ChartType.LineMarkersStacked100:
				case ChartType.LineStacked100:
				case ChartType.PieExploded:
				case ChartType.ColumnClustered:
				case ChartType.ColumnStacked:
				case ChartType.ColumnStacked100:
				case ChartType.XYScatter:
				case ChartType.XYScatterLines:
				case ChartType.XYScatterLinesNoMarkers:
				case ChartType.XYScatterSmooth:
				case ChartType.XYScatterSmoothNoMarkers:
				case ChartType.Area:
					return;

				case ChartType.Line3D:
				case ChartType.Pie3D:
				case ChartType.Pie3DExploded:
				case ChartType.Area3DStacked100:
				case ChartType.Area3DStacked:
				case ChartType.Area3D:
				case ChartType.Bar3DClustered:
				case ChartType.Bar3DStacked:
				case ChartType.Bar3DStacked100:
				case ChartType.Column3DClustered:
				case ChartType.Column3DStacked:
				case ChartType.Column3DStacked100:
				case ChartType.Column3D:
				case ChartType.Surface:
				case ChartType.SurfaceTopView:
				case ChartType.SurfaceTopViewWireframe:
				case ChartType.SurfaceWireframe:
				case ChartType.ConeBarClustered:
				case ChartType.ConeBarStacked:
				case ChartType.ConeBarStacked100:
				case ChartType.ConeCol:
				case ChartType.ConeColClustered:
				case ChartType.ConeColStacked:
				case ChartType.ConeColStacked100:
				case ChartType.CylinderBarClustered:
				case ChartType.CylinderBarStacked:
				case ChartType.CylinderBarStacked100:
				case ChartType.CylinderCol:
				case ChartType.CylinderColClustered:
				case ChartType.CylinderColStacked:
				case ChartType.CylinderColStacked100:
				case ChartType.PyramidBarClustered:
				case ChartType.PyramidBarStacked100:
				case ChartType.PyramidBarStacked:
				case ChartType.PyramidCol:
				case ChartType.PyramidColClustered:
				case ChartType.PyramidColStacked:
				case ChartType.PyramidColStacked100:
					ThreeDProcessor.WriteItem(chart, bw);
					return;
			}
		}

		private static void WriteChartType(ChartData chart, BinaryWriter bw)
		{
			// Picks the type record from the chart type's family. Plain column types such as
			// ColumnClustered, ColumnStacked or Column3DClustered are not listed in the first
			// group; they reach BarProcessor through the default case, as does any other unlisted
			// type.
			switch (chart.ChartType)
			{
				case ChartType.Bar3DClustered:
				case ChartType.Bar3DStacked:
				case ChartType.Bar3DStacked100:
				case ChartType.BarClustered:
				case ChartType.BarStacked:
				case ChartType.BarStacked100:
				case ChartType.ConeBarClustered:
				case ChartType.ConeBarStacked:
				case ChartType.ConeBarStacked100:
				case ChartType.ConeCol:
				case ChartType.ConeColClustered:
				case ChartType.ConeColStacked:
				case ChartType.ConeColStacked100:
				case ChartType.CylinderBarClustered:
				case ChartType.CylinderBarStacked:
				case ChartType.CylinderBarStacked100:
				case ChartType.CylinderCol:
				case ChartType.CylinderColClustered:
				case ChartType.CylinderColStacked:
				case ChartType.CylinderColStacked100:
				case ChartType.PyramidBarClustered:
				case ChartType.PyramidBarStacked100:
				case ChartType.PyramidBarStacked:
				case ChartType.PyramidCol:
				case ChartType.PyramidColClustered:
				case ChartType.PyramidColStacked:
				case ChartType.PyramidColStacked100:
					BarProcessor.WriteItem(chart, bw);
					return;

				case ChartType.Line:
				case ChartType.LineMarkersStacked:
				case ChartType.LineStacked:
				case ChartType.Line3D:
				case ChartType.LineMarkers:
				case ChartType.LineMarkersStacked100:
				case ChartType.LineStacked100:
				case ChartType.StockHlc:
					LineProcessor.WriteItem(chart, bw);
					return;

				case ChartType.Pie:
				case ChartType.Pie3D:
				case ChartType.Pie3DExploded:
				case ChartType.Doughnut:
				case ChartType.DoughnutExploded:
				case ChartType.PieExploded:
					PieProcessor.WriteItem(chart, bw);
					return;

				case ChartType.XYScatter:
				case ChartType.XYScatterLines:
				case ChartType.XYScatterLinesNoMarkers:
				case ChartType.XYScatterSmooth:
				case ChartType.XYScatterSmoothNoMarkers:
				case ChartType.Bubble:
				case ChartType.Bubble3DEffect:
					ScatterProcessor.WriteItem(chart, bw);
					return;

				case ChartType.AreaStacked:
				case ChartType.AreaStacked100:
				case ChartType.Area:
				case ChartType.Area3D:
				case ChartType.Area3DStacked:
				case ChartType.Area3DStacked100:
					AreaProcessor.WriteItem(chart, bw);
					return;

				case ChartType.Surface:
				case ChartType.SurfaceTopView:
				case ChartType.SurfaceTopViewWireframe:
				case ChartType.SurfaceWireframe:
					SurfaceProcessor.WriteItem(chart, bw);
					return;

				// The radar types with lines and markers use the radar record, while RadarFilled
				// uses the radar-area record.
				case ChartType.Radar:
				case ChartType.RadarMarkers:
					RadarProcessor.WriteItem(chart, bw);
					return;

				case ChartType.RadarFilled:
					RadarAreaProcessor.WriteItem(chart, bw);
					return;

				default:
					BarProcessor.WriteItem(chart, bw);
					return;
			}
		}

		private static void WriteBlockHeader(ChartData chart, BinaryWriter bw)
		{
			bw.Write((ushort) 0x1014);
			// Declares a 20-byte payload: sixteen zero bytes, the vary-by-color short and a zero
			// word.
			bw.Write((short) 20);
			for (int i = 0; i < 0x10; i++)
			{
				bw.Write((byte) 0);
			}
			// The flag is written as 1 or 0; ReadBlockHeader skips the whole header, so this
			// block's reader does not restore it.
			if (chart.varyByColor)
			{
				bw.Write((short) 1);
			}
			else
			{
				bw.Write((short) 0);
			}
			bw.Write((ushort) 0);
		}

		public static void WriteBegin(BinaryWriter bw)
		{
			bw.Write((ushort) 0x1033);
			bw.Write((ushort) 0);
		}

		private static void ReadBegin(BinaryReader br)
		{
			// The begin marker must follow the header directly; anything else stops the read with
			// a format error.
			if (((short) br.ReadUInt16()) != 0x1033)
			{
				throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("FileFormatError"), "begin of chart format block"));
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
