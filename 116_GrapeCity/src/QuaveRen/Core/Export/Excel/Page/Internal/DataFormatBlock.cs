/*
 * Writes and reads the format blocks of a series or a single point: a header naming a point
 * number, series index and series number, then a begin marker, a run of format records and an end
 * marker. Point number 65535 addresses the whole series; any other value indexes series.Points.
 * Read(ChartSeriesData) applies formats to one series and clears its dam flag each time it sets a
 * format. Read(ChartSeriesDataCollection) gives shared formats only to series whose dam flag is
 * still set, and it can change daw.ChartType according to line style, explosion, markers and
 * smoothing. Every reader starts with the record id already consumed and ends past the end
 * record's length word.
 */
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Common;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;
using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class DataFormatBlock
    {
        /// <summary>
        /// Writes header, begin, format records, then end. A pointNumber of 65535 writes the
        /// series' own formats, and any other value writes the formats of that point.
        /// </summary>
        public static void Write(ChartSeriesData series, int pointNumber, int seriesIndex, int seriesNumber, System.IO.BinaryWriter bw)
        {
            WriteDataFormat(pointNumber, seriesIndex, seriesNumber, bw);
            WriteBegin(bw);
            WriteData(series, pointNumber, bw);
            WriteEnd(bw);
        }

        /// <summary>
        /// Trendline formats reuse the series-level header (point 65535) and contain a single
        /// line-format record taken from trendline.dbk.
        /// </summary>
        public static void Write(Trendline trendline, int seriesIndex, int seriesNumber, System.IO.BinaryWriter bw)
        {
            WriteDataFormat(65535, seriesIndex, seriesNumber, bw);
            WriteBegin(bw);
            LineFormatRecord.WriteItem(trendline.dbk, bw);
            WriteEnd(bw);
        }

        /// <summary>
        /// Expects the stream just past the header id. The series index and number from the header
        /// are read but not used; only the point number decides where the formats go.
        /// </summary>
        public static void Read(ChartSeriesData series, System.IO.BinaryReader br)
        {
            int pointNumber;
            int seriesIndex;
            int seriesNumber;
            ReadDataFormat(br, out pointNumber, out seriesIndex, out seriesNumber);
            ReadBegin(br);
            ReadData(series, pointNumber, br);
        }

        /// <summary>
        /// Skips the header body by its length instead of parsing it, then applies records in
        /// stream order. Several records rewrite daw.ChartType based on the current type, so their
        /// order changes the result. For example, on an XYScatterLines chart a marker record with
        /// style None gives XYScatterLinesNoMarkers, and a later smooth flags record turns that
        /// into XYScatterSmoothNoMarkers. If a line record with style None comes first instead, the
        /// type becomes XYScatter and the later checks no longer match.
        /// </summary>
        public static void Read(ChartSeriesDataCollection seriesCollection, System.IO.BinaryReader br)
        {
            ushort num = br.ReadUInt16();
            br.BaseStream.Position += (int)num;
            ReadBegin(br);
            short recordId = (short)br.ReadUInt16();
            while (recordId != 4148)
            {
                switch ((RecordId)recordId)
                {
                    case RecordId.LineFormat:
                        {
                            // The border is read once and then assigned to each series whose dam
                            // flag is set; series with the flag cleared keep their own border.
                            IBorders border = new BorderSet(seriesCollection.daw.Workbook);
                            LineFormatRecord.ReadItem(border, br);
                            // A shared line style of None changes XYScatterLines to XYScatter;
                            // every other chart type keeps its type.
                            if (border.LineStyle == BorderLineStyle.None && seriesCollection.daw.ChartType == ChartType.XYScatterLines)
                            {
                                seriesCollection.daw.ChartType = ChartType.XYScatter;
                            }
                            foreach (ChartSeriesData series in seriesCollection)
                            {
                                if (series.dam)
                                {
                                    series.czn = border;
                                }
                            }
                            break;
                        }
                    case RecordId.AreaFormat:
                        {
                            IInterior interior = new InteriorSet(seriesCollection.daw.Workbook);
                            InteriorRecord.ReadItem(interior, br);
                            foreach (ChartSeriesData series in seriesCollection)
                            {
                                if (series.dam)
                                {
                                    series.czs = interior;
                                }
                            }
                            break;
                        }
                    case RecordId.PieFormat:
                        {
                            // Any positive explosion turns Pie, Pie3D or Doughnut into its
                            // exploded form. Zero or smaller values leave the type as it is, but
                            // the explosion is still copied to the series.
                            int explosion = ExplosionRecord.ReadItem(br);
                            if (explosion > 0)
                            {
                                if (seriesCollection.daw.ChartType == ChartType.Pie)
                                {
                                    seriesCollection.daw.ChartType = ChartType.PieExploded;
                                }
                                else if (seriesCollection.daw.ChartType == ChartType.Pie3D)
                                {
                                    seriesCollection.daw.ChartType = ChartType.Pie3DExploded;
                                }
                                else if (seriesCollection.daw.ChartType == ChartType.Doughnut)
                                {
                                    seriesCollection.daw.ChartType = ChartType.DoughnutExploded;
                                }
                            }
                            foreach (ChartSeriesData series in seriesCollection)
                            {
                                if (series.dam)
                                {
                                    series.Explosion = explosion;
                                }
                            }
                            break;
                        }
                    case RecordId.MarkerFormat:
                        {
                            int backgroundColorIndex;
                            int foregroundColorIndex;
                            uint markerSize;
                            MarkerStyle markerStyle;
                            MarkerFormatRecord.ReadItem(out backgroundColorIndex, out foregroundColorIndex, out markerStyle, out markerSize, br);
                            // Style None removes the marker variant from the six marker chart
                            // types handled below; for example, LineMarkersStacked100 becomes
                            // LineStacked100.
                            if (markerStyle == MarkerStyle.None)
                            {
                                if (seriesCollection.daw.ChartType == ChartType.LineMarkers)
                                {
                                    seriesCollection.daw.ChartType = ChartType.Line;
                                }
                                else if (seriesCollection.daw.ChartType == ChartType.LineMarkersStacked)
                                {
                                    seriesCollection.daw.ChartType = ChartType.LineStacked;
                                }
                                else if (seriesCollection.daw.ChartType == ChartType.LineMarkersStacked100)
                                {
                                    seriesCollection.daw.ChartType = ChartType.LineStacked100;
                                }
                                else if (seriesCollection.daw.ChartType == ChartType.RadarMarkers)
                                {
                                    seriesCollection.daw.ChartType = ChartType.Radar;
                                }
                                else if (seriesCollection.daw.ChartType == ChartType.XYScatterLines)
                                {
                                    seriesCollection.daw.ChartType = ChartType.XYScatterLinesNoMarkers;
                                }
                                else if (seriesCollection.daw.ChartType == ChartType.XYScatterSmooth)
                                {
                                    seriesCollection.daw.ChartType = ChartType.XYScatterSmoothNoMarkers;
                                }
                            }
                            // Marker colours, size and style are copied as a set to each series
                            // whose dam flag is set.
                            foreach (ChartSeriesData series in seriesCollection)
                            {
                                if (series.dam)
                                {
                                    series.MarkerBackgroundColorIndex = backgroundColorIndex;
                                    series.MarkerForegroundColorIndex = foregroundColorIndex;
                                    series.MarkerSize = markerSize;
                                    series.MarkerStyle = markerStyle;
                                }
                            }
                            break;
                        }
                    case RecordId.SerFormat:
                        {
                            // SeriesFlagsRecords.ReadItem receives the whole collection, but the
                            // smoothing decision below looks only at the first series.
                            SeriesFlagsRecords.ReadItem(seriesCollection, br);
                            if (seriesCollection[0].Smooth)
                            {
                                if (seriesCollection.daw.ChartType == ChartType.XYScatterLines)
                                {
                                    seriesCollection.daw.ChartType = ChartType.XYScatterSmooth;
                                }
                                else if (seriesCollection.daw.ChartType == ChartType.XYScatterLinesNoMarkers)
                                {
                                    seriesCollection.daw.ChartType = ChartType.XYScatterSmoothNoMarkers;
                                }
                            }
                            break;
                        }
                    default:
                        {
                            SkipRecord.Read(br);
                            break;
                        }
                }
                recordId = (short)br.ReadUInt16();
            }
            // Skips the end record's length word, which the other readers do with ReadUInt16.
            br.BaseStream.Position += (long)2;
        }

        /// <summary>
        /// Reads format records until the end id 4148 and sends each one to the point at
        /// pointNumber, or to the series itself for 65535. Every recognised format record except
        /// the bar shape clears series.dam. While dam is false, Read(ChartSeriesDataCollection)
        /// does not assign shared formats to this series.
        /// </summary>
        private static void ReadData(ChartSeriesData series, int pointNumber, System.IO.BinaryReader br)
        {
            short recordId = (short)br.ReadUInt16();
            while (recordId != 4148)
            {
                switch ((RecordId)recordId)
                {
                    case RecordId.LineFormat:
                        {
                            series.dam = false;
                            if (pointNumber != 65535)
                            {
                                LineFormatRecord.ReadItem(series.Points[pointNumber].Border, br);
                            }
                            else
                            {
                                LineFormatRecord.ReadItem(series.Border, br);
                            }
                            break;
                        }
                    case RecordId.AreaFormat:
                        {
                            series.dam = false;
                            if (pointNumber != 65535)
                            {
                                InteriorRecord.ReadItem(series.Points[pointNumber].Interior, br);
                            }
                            else
                            {
                                InteriorRecord.ReadItem(series.Interior, br);
                            }
                            break;
                        }
                    case RecordId.PieFormat:
                        {
                            series.dam = false;
                            if (pointNumber != 65535)
                            {
                                series.Points[pointNumber].Explosion = ExplosionRecord.ReadItem(br);
                            }
                            else
                            {
                                series.Explosion = ExplosionRecord.ReadItem(br);
                            }
                            break;
                        }
                    case RecordId.MarkerFormat:
                        {
                            series.dam = false;
                            int backgroundColorIndex;
                            int foregroundColorIndex;
                            uint markerSize;
                            MarkerStyle markerStyle;
                            MarkerFormatRecord.ReadItem(out backgroundColorIndex, out foregroundColorIndex, out markerStyle, out markerSize, br);
                            if (pointNumber != 65535)
                            {
                                series.Points[pointNumber].MarkerBackgroundColorIndex = backgroundColorIndex;
                                series.Points[pointNumber].MarkerForegroundColorIndex = foregroundColorIndex;
                                series.Points[pointNumber].MarkerSize = markerSize;
                                series.Points[pointNumber].MarkerStyle = markerStyle;
                            }
                            else
                            {
                                series.MarkerBackgroundColorIndex = backgroundColorIndex;
                                series.MarkerForegroundColorIndex = foregroundColorIndex;
                                series.MarkerSize = markerSize;
                                series.MarkerStyle = markerStyle;
                            }
                            break;
                        }
                    case RecordId.SerFormat:
                        {
                            series.dam = false;
                            SeriesFlagsRecords.ReadItem(series, pointNumber, br);
                            break;
                        }
                    // The bar shape is stored on the series even when the block addresses a single
                    // point, and it leaves dam unchanged.
                    case RecordId.Unknown4191:
                        {
                            series.BarShape = BarShapeRecord.ReadItem(br);
                            break;
                        }
                    default:
                        {
                            SkipRecord.Read(br);
                            break;
                        }
                }
                recordId = (short)br.ReadUInt16();
            }
            // Discards the end record's length word.
            br.ReadUInt16();
        }

        /// <summary>
        /// Starts at the header's length word. The three 16-bit fields take 6 bytes and the rest of
        /// the body is skipped; a length of 8, as WriteDataFormat writes, leaves 2 bytes to skip.
        /// </summary>
        private static void ReadDataFormat(System.IO.BinaryReader br, out int pointNumber, out int seriesIndex, out int seriesNumber)
        {
            ushort num = br.ReadUInt16();
            pointNumber = br.ReadUInt16();
            seriesIndex = br.ReadUInt16();
            seriesNumber = br.ReadUInt16();
            br.ReadBytes(num - 6);
        }

        /// <summary>
        /// Writes six records in a fixed order: bar shape, line format, area, explosion, marker
        /// format, series flags. Every value except the bar shape comes from the series when
        /// pointNumber is 65535 and from series.Points[pointNumber] otherwise, so any other value
        /// must be a valid point index.
        /// </summary>
        private static void WriteData(ChartSeriesData series, int pointNumber, System.IO.BinaryWriter bw)
        {
            BarShapeRecord.WriteItem(series.BarShape, bw);
            LineFormatRecord.WriteItem((pointNumber == 65535 ? series.Border : series.Points[pointNumber].Border), bw);
            InteriorRecord.WriteItem((pointNumber == 65535 ? series.Interior : series.Points[pointNumber].Interior), bw);
            ExplosionRecord.WriteItem((int)(pointNumber == 65535 ? series.Explosion : series.Points[pointNumber].Explosion), bw);
            MarkerFormatRecord.WriteItem((pointNumber == 65535 ? series.MarkerBackgroundColorIndex : series.Points[pointNumber].MarkerBackgroundColorIndex), (pointNumber == 65535 ? series.MarkerForegroundColorIndex : series.Points[pointNumber].MarkerForegroundColorIndex), (pointNumber == 65535 ? series.MarkerStyle : series.Points[pointNumber].MarkerStyle), (
				pointNumber == 65535 ? (uint)series.MarkerSize : (uint)series.Points[pointNumber].MarkerSize), bw);
            SeriesFlagsRecords.WriteItem(series, pointNumber, bw);
        }

        /// <summary>
        /// Header record with id 4102 and length 8: point number, series index, series number and a
        /// zero word, 4 × 2 = 8 bytes, each written as an unsigned 16-bit word.
        /// </summary>
        private static void WriteDataFormat(int pointNumber, int seriesIndex, int seriesNumber, System.IO.BinaryWriter bw)
        {
            bw.Write((ushort)4102);
            bw.Write((ushort)8);
            bw.Write((ushort)pointNumber);
            bw.Write((ushort)seriesIndex);
            bw.Write((ushort)seriesNumber);
            bw.Write((ushort)0);
        }

        /// <summary>
        /// Empty begin marker 4147; ReadBegin checks the id and skips any body it declares.
        /// </summary>
        public static void WriteBegin(System.IO.BinaryWriter bw)
        {
            bw.Write((ushort)4147);
            bw.Write((ushort)0);
        }

        /// <summary>
        /// Throws ApplicationException naming the data format block when the id is not 4147;
        /// otherwise skips the body by its length.
        /// </summary>
        private static void ReadBegin(System.IO.BinaryReader br)
        {
            if ((short)br.ReadUInt16() != 4147)
            {
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("FileFormatError"), new object[] { "begin of data format block" }));
            }
            ushort num = br.ReadUInt16();
            br.ReadBytes(num);
        }

        /// <summary>
        /// End marker 4148 with zero length, the id that stops both read loops in this class.
        /// </summary>
        public static void WriteEnd(System.IO.BinaryWriter bw)
        {
            bw.Write((ushort)4148);
            bw.Write((ushort)0);
        }

        public DataFormatBlock()
        {
        }
    }
}
