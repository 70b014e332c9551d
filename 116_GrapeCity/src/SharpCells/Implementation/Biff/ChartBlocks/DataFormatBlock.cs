/*
 * Serializes and parses the chart DataFormat record block. The block has a header naming a point
 * and a series, a Begin record, nested LineFormat, AreaFormat, PieFormat, MarkerFormat, SerFormat
 * and Unknown4191 records, then an End record. Writers emit the header, Begin, contents and End in
 * that fixed order. Readers expect the caller to have consumed the DataFormat record id, then walk
 * the nested records until End. A point number of 65535 selects the series itself instead of one
 * point. One reader targets a single series; the other pushes shared formats onto every series
 * still marked autoFormat and adjusts the chart type to match.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
#region references
using System;
using System.IO;
using System.Globalization;

using GrapeCity.SharpCells.Implementation.Charts;
using GrapeCity.SharpCells.Common;
using Trendline = GrapeCity.SharpCells.Implementation.Charts.Trendline;
#endregion references

	/// <summary>
	/// DataFormat record defined in BIFF 8.
	/// </summary>
	internal class DataFormatBlock
	{
#region constructors
		#region static
		/// <summary>
		/// Writes DataFormat section.
		/// </summary>
		/// <param name="series"></param>
		/// <param name="pointNumber"></param>
		/// <param name="seriesIndex"></param>
		/// <param name="seriesNumber"></param>
		/// <param name="bw"></param>
		public static void Write(Series series, int pointNumber, int seriesIndex, int seriesNumber, BinaryWriter bw)
		{
			// The readers in this file expect exactly this sequence: the header, a Begin record,
			// the nested records, then End.
			WriteBlockHeader(pointNumber, seriesIndex, seriesNumber, bw);
			WriteBegin(bw);
			WriteBlockContents(series, pointNumber, bw);
			WriteEnd(bw);
		}

		/// <summary>
		/// Writes DataFormat section for trendline.
		/// </summary>
		/// <param name="trendline"></param>
		/// <param name="seriesIndex"></param>
		/// <param name="seriesNumber"></param>
		/// <param name="bw"></param>
		public static void Write(Trendline trendline, int seriesIndex, int seriesNumber, BinaryWriter bw)
		{
			// 65535 is the series-wide point number, so the trendline's line format is written as
			// a whole-series format rather than for one point.
			int pointNumber = 65535;
			WriteBlockHeader(pointNumber, seriesIndex, seriesNumber, bw);
			WriteBegin(bw);

			// Only a LineFormat record is nested for a trendline; no area, pie, marker or series
			// format records follow it.
			LineFormatProcessor.WriteItem(trendline.border, bw);

			WriteEnd(bw);
		}

		public static void Read(Series series, BinaryReader br)
		{
			int pointNumber, seriesIndex, seriesNumber;
			// All three header values are filled, but only the point number is used afterwards, to
			// choose between series-level and per-point properties.
			ReadBlockHeader(br, out pointNumber, out seriesIndex, out seriesNumber);
			ReadBegin(br);
			ReadBlockContents(series, pointNumber, br);
		}

		/// <summary>
		/// Reads datetables. AutoFormat handled.
		/// </summary>
		/// <param name="seriesCollection"></param>
		/// <param name="br"></param>
		public static void Read(GrapeCity.SharpCells.Implementation.Charts.SeriesCollection seriesCollection, BinaryReader br)
		{
			// The header body is skipped as a whole, so the point and series numbers in it play no
			// part in this collection-wide read.
			ushort size = br.ReadUInt16();
			br.BaseStream.Position += size;
			ReadBegin(br);

			// Each pass handles the record whose id was read at the end of the previous pass, and
			// the loop stops once that id is End.
			RecordId id = RecordId.Unrecognized;
			do
			{
				switch (id)
				{
					case RecordId.LineFormat :
						IBorders border = new Border(seriesCollection.chart.Workbook);
						LineFormatProcessor.ReadItem(border, br);
						// The same border object is assigned to every series still marked
						// autoFormat. An explicit None line style turns a scatter-with-lines chart
						// into a plain scatter chart.
						if (border.LineStyle == BorderLineStyle.None && seriesCollection.chart.ChartType == ChartType.XYScatterLines)
							seriesCollection.chart.ChartType = ChartType.XYScatter;
						foreach (Series series in seriesCollection)
						{
							if (series.autoFormat)
								series.border = border;
						}

						break;

					case RecordId.AreaFormat :
						IInterior interior = new InteriorImplementation(seriesCollection.chart.Workbook);
						AreaFormatProcessor.ReadItem(interior, br);
						foreach (Series series in seriesCollection)
						{
							if (series.autoFormat)
								series.interior = interior;
						}
						break;

					case RecordId.PieFormat :
						int explosion = PieFormatProcessor.ReadItem(br);
						// A positive explosion switches pie, 3D pie and doughnut charts to their
						// exploded types. Other chart types keep their type, but their
						// auto-formatted series still receive the explosion value.
						if (explosion > 0)
						{
							if (seriesCollection.chart.ChartType == ChartType.Pie)
							{
								seriesCollection.chart.ChartType = ChartType.PieExploded;
							}
							else if (seriesCollection.chart.ChartType == ChartType.Pie3D)
							{
								seriesCollection.chart.ChartType = ChartType.Pie3DExploded;
							}
							else if (seriesCollection.chart.ChartType == ChartType.Doughnut)
							{
								seriesCollection.chart.ChartType = ChartType.DoughnutExploded;
							}
						}

						foreach (Series series in seriesCollection)
						{
							if (series.autoFormat)
								series.Explosion = explosion;
						}
						break;

					case RecordId.SerFormat :
						SerFormatProcessor.ReadItem(seriesCollection, br);
						// Only the first series' Smooth flag decides whether a line scatter chart
						// becomes a smooth scatter chart.
						if (seriesCollection[0].Smooth)
						{
							if (seriesCollection.chart.ChartType == ChartType.XYScatterLines)
							{
								seriesCollection.chart.ChartType = ChartType.XYScatterSmooth;
							}
							else if (seriesCollection.chart.ChartType == ChartType.XYScatterLinesNoMarkers)
							{
								seriesCollection.chart.ChartType = ChartType.XYScatterSmoothNoMarkers;
							}
						}
					
						break;

					case RecordId.MarkerFormat :
						uint markerSize;
						int markerBackgroundIndex, markerForegroundIndex;
						MarkerStyle markerStyle;
						MarkerFormatProcessor.ReadItem(out markerBackgroundIndex, out markerForegroundIndex, out markerStyle, out markerSize, br);
						// Marker style None maps each marker-bearing line, radar and scatter type
						// to its no-marker counterpart. For scatter the record order doesn't
						// change the result. XYScatterLines with smooth and then None markers goes
						// to XYScatterSmooth, then XYScatterSmoothNoMarkers. The reverse order
						// goes to XYScatterLinesNoMarkers, then XYScatterSmoothNoMarkers.
						if (markerStyle == MarkerStyle.None)
						{
							if (seriesCollection.chart.ChartType == ChartType.LineMarkers)
							{
								seriesCollection.chart.ChartType = ChartType.Line;
							}
							else if (seriesCollection.chart.ChartType == ChartType.LineMarkersStacked)
							{
								seriesCollection.chart.ChartType = ChartType.LineStacked;
							}
							else if (seriesCollection.chart.ChartType == ChartType.LineMarkersStacked100)
							{
								seriesCollection.chart.ChartType = ChartType.LineStacked100;
							}
							else if (seriesCollection.chart.ChartType == ChartType.RadarMarkers)
							{
								seriesCollection.chart.ChartType = ChartType.Radar;
							}
							else if (seriesCollection.chart.ChartType == ChartType.XYScatterLines)
							{
								seriesCollection.chart.ChartType = ChartType.XYScatterLinesNoMarkers;
							}
							else if (seriesCollection.chart.ChartType == ChartType.XYScatterSmooth)
							{
								seriesCollection.chart.ChartType = ChartType.XYScatterSmoothNoMarkers;
							}
						}

						foreach (Series series in seriesCollection)
						{
							if (series.autoFormat)
							{
								series.MarkerBackgroundColorIndex = markerBackgroundIndex;
								series.MarkerForegroundColorIndex = markerForegroundIndex;
								series.MarkerSize = markerSize;
								series.MarkerStyle = markerStyle;
							}
						}
						break;

					default :
						// Records without a case here are handed to UnknownBlock.Read.
						UnknownBlock.Read(br);
						break;
				}
				id = (RecordId)br.ReadUInt16();
			} while ((short)id != (short)RecordId.End);
			// Skips the two-byte size field of the End record, leaving the stream at the record
			// after this block.
			br.BaseStream.Position += 2;
		}
		#endregion static

		#region helpers
		#region read
		/// <summary>
		/// Applies each nested format to the point chosen by pointNumber, or to the series itself
		/// when pointNumber is 65535. Every formatting case except Unknown4191 clears autoFormat.
		/// The collection-wide Read checks that flag before giving a series the shared formats.
		/// </summary>
		private static void ReadBlockContents(Series series, int pointNumber, BinaryReader br)
		{
			RecordId id = RecordId.Unrecognized;
			do
			{
				switch (id)
				{
					case RecordId.LineFormat :
						series.autoFormat = false;
						if (pointNumber != 65535)
							LineFormatProcessor.ReadItem(series.Points[pointNumber].Border, br);
						else
							LineFormatProcessor.ReadItem(series.Border, br);
						break;

					case RecordId.AreaFormat :
						series.autoFormat = false;
						if (pointNumber != 65535)
							AreaFormatProcessor.ReadItem(series.Points[pointNumber].Interior, br);
						else
							AreaFormatProcessor.ReadItem(series.Interior, br);
						break;

					case RecordId.PieFormat :

						series.autoFormat = false;
						if (pointNumber != 65535)
							series.Points[pointNumber].Explosion = PieFormatProcessor.ReadItem(br);
						else
							series.Explosion = PieFormatProcessor.ReadItem(br);
						break;

					case RecordId.MarkerFormat :
						series.autoFormat = false;
						uint markerSize;
						int markerBackgroundIndex, markerForegroundIndex;
						MarkerStyle markerStyle;
						MarkerFormatProcessor.ReadItem(out markerBackgroundIndex, out markerForegroundIndex, out markerStyle, out markerSize, br);
						if (pointNumber == 65535)
						{
							series.MarkerBackgroundColorIndex = markerBackgroundIndex;
							series.MarkerForegroundColorIndex = markerForegroundIndex;
							series.MarkerSize = markerSize;
							series.MarkerStyle = markerStyle;
						}
						else
						{
							series.Points[pointNumber].MarkerBackgroundColorIndex = markerBackgroundIndex;
							series.Points[pointNumber].MarkerForegroundColorIndex = markerForegroundIndex;
							series.Points[pointNumber].MarkerSize = markerSize;
							series.Points[pointNumber].MarkerStyle = markerStyle;
						}
						break;

					case RecordId.SerFormat :
						series.autoFormat = false;
						// The point number is passed on unchanged, so SerFormatProcessor receives
						// the same series-or-point selector.
						SerFormatProcessor.ReadItem(series, pointNumber, br);
						break;

					case RecordId.Unknown4191 :
						// The bar shape is always stored on the series, whatever the point number,
						// and it leaves autoFormat untouched.
						series.BarShape = (BarShape)Unknown4191Processor.ReadItem(br);
						break;

					default :
						UnknownBlock.Read(br);
						break;
				}
				id = (RecordId)br.ReadUInt16();
			} while ((short)id != (short)RecordId.End);
			// Consumes the size field of the End record.
			br.ReadUInt16();
		}

		private static void ReadBlockHeader(BinaryReader br, out int pointNumber, out int seriesIndex, out int seriesNumber)
		{
			// size counts the header body. After the three two-byte numbers, the remaining size -
			// 6 bytes are skipped; for the 8-byte body that WriteBlockHeader produces, that is 2
			// bytes.
			ushort size = br.ReadUInt16();
			pointNumber = br.ReadUInt16();
			seriesIndex = br.ReadUInt16();
			seriesNumber = br.ReadUInt16();

			br.ReadBytes(size - 6);
		}

		#endregion read

		#region write
		private static void WriteBlockContents(Series series, int pointNumber, BinaryWriter bw)
		{
			// Nested records are written in a fixed order: Unknown4191, LineFormat, AreaFormat,
			// PieFormat, MarkerFormat, SerFormat. Each value comes from the series when
			// pointNumber is 65535 and otherwise from Points[pointNumber], except the bar shape,
			// which always comes from the series.
			Unknown4191Processor.WriteItem(series.BarShape, bw);
			LineFormatProcessor.WriteItem(pointNumber == 65535 ? series.Border : series.Points[pointNumber].Border, bw);
			AreaFormatProcessor.WriteItem(pointNumber == 65535 ? series.Interior : series.Points[pointNumber].Interior, bw);
			PieFormatProcessor.WriteItem((int)(pointNumber == 65535 ? series.Explosion : series.Points[pointNumber].Explosion), bw);
			MarkerFormatProcessor.WriteItem(pointNumber == 65535 ?
				series.MarkerBackgroundColorIndex : series.Points[pointNumber].MarkerBackgroundColorIndex,
				pointNumber == 65535 ?
				series.MarkerForegroundColorIndex : series.Points[pointNumber].MarkerForegroundColorIndex,
				pointNumber == 65535 ? series.MarkerStyle : series.Points[pointNumber].MarkerStyle,
				pointNumber == 65535 ? series.MarkerSize : series.Points[pointNumber].MarkerSize, bw);

			SerFormatProcessor.WriteItem(series, pointNumber, bw);
		}

		private static void WriteBlockHeader(int pointNumber, int seriesIndex, int seriesNumber, BinaryWriter bw)
		{
			// Header layout is the record id, a body size of 8, then four two-byte fields: point
			// number, series index, series number and a zero word, which together fill the
			// declared 8 bytes.
			bw.Write((ushort)RecordId.DataFormat);
			bw.Write((ushort)8);
			// Each value is truncated to 16 bits, and 65535 fits exactly as the series-wide
			// marker.
			bw.Write((ushort)pointNumber);
			bw.Write((ushort)seriesIndex);
			bw.Write((ushort)seriesNumber);
			bw.Write((ushort)0);
		}
		#endregion write

		#region begin end
		/// <summary>
		/// Begin and End carry no body, so each is written as its id followed by a zero size.
		/// </summary>
		public static void WriteBegin(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Begin);
			bw.Write((ushort)0);
		}

		private static void ReadBegin(BinaryReader br)
		{
			// Any id other than Begin at this position throws ApplicationException with the
			// FileFormatError message.
			if ((short)br.ReadUInt16() != (int)RecordId.Begin)
				throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("FileFormatError"), "begin of data format block"));
			// Whatever body the Begin record declares is skipped.
			ushort size = br.ReadUInt16();
			br.ReadBytes(size);
		}

		public static void WriteEnd(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.End);
			bw.Write((ushort)0);
		}

		#endregion begin end

		#endregion helpers
#endregion constructors
	}
}
