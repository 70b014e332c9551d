/*
 * Writes and reads the chart-format part of a chart stream, which is a header record, a begin
 * marker, a run of type-specific records, and an end marker. On writing, chart.ChartType decides
 * which plot-type record is emitted and whether a 3D record is added. Legend, up/down bar and
 * chart-line records are added when the chart has them. Read expects the caller to have already
 * consumed the header's record id. It skips the header body, requires the begin marker, then
 * routes each record by id into the Chart until the end id 4148, skipping records it does not
 * recognise.
 */
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation.Biff.ChartBlocks;
using System;
using System.Data;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class ChartFormatBlock
    {
        /// <summary>
        /// Order matters because the reader skips the header by its length, requires the begin id
        /// next and stops at the end id. Every content record must therefore sit between
        /// WriteBegin(bw) and WriteEnd.
        /// </summary>
        public static void Write(Chart chart, System.IO.BinaryWriter bw)
        {
            WriteBegin(chart, bw);
            WriteBegin(bw);
            WriteChartFormat(chart, bw);
            WriteEnd(bw);
        }

        /// <summary>
        /// Precondition: the stream sits just past the header record's id, so the next word is the
        /// header's length. Read leaves the stream just after the end record's length word.
        /// </summary>
        public static void Read(Chart chart, System.IO.BinaryReader br)
        {
            ReadChartFormatRecord(br);
            ReadBegin(br);
            ReadChartFormat(chart, br);
        }

        /// <summary>
        /// Reads record ids in a loop and passes each known one to its reader, with the id already
        /// consumed; the shown data-format and chart-line readers start at the length word. Unknown
        /// ids go to SkipRecord.Read so that the next read lands on a record id. The loop ends on
        /// 4148, the id WriteEnd writes.
        /// </summary>
        private static void ReadChartFormat(Chart chart, System.IO.BinaryReader br)
        {
            short recordId = (short)br.ReadUInt16();
            while (recordId != 4148)
            {
                switch ((RecordId)recordId)
                {
                    case RecordId.DataFormat:
                        {
                            // Shared series formats go through the collection reader, which only
                            // assigns them to series whose dam flag is still set.
                            DataFormatBlock.Read(chart.SeriesCollection(), br);
                            break;
                        }
                    case RecordId.Bar:
                        {
                            BarRecord.ReadItem(chart, br);
                            break;
                        }
                    // WritePlotArea writes line-type charts with ChartTypeRecord, so that class
                    // reads them back here as well.
                    case RecordId.Line:
                        {
                            ChartTypeRecord.ReadItem(chart, br);
                            break;
                        }
                    case RecordId.Legend:
                        {
                            LegendBlock.Read(chart.Legend, br);
                            break;
                        }
                    // Scatter and bubble charts share BubbleFormatRecord on both the write side
                    // and the read side.
                    case RecordId.Scatter:
                        {
                            BubbleFormatRecord.ReadItem(chart, br);
                            break;
                        }
                    case RecordId.Area:
                        {
                            AreaRecord.ReadItem(chart, br);
                            break;
                        }
                    case RecordId.Pie:
                        {
                            PieFormatRecord.ReadItem(chart, br);
                            break;
                        }
                    case RecordId.ChartLine:
                        {
                            // ChartLinesBlock.Read consumes every consecutive chart-line record
                            // and then rewinds two bytes, so the ReadUInt16 below sees the id that
                            // stopped it.
                            ChartLinesBlock.Read(chart, br);
                            break;
                        }
                    case RecordId.Surface:
                        {
                            SurfaceRecord.ReadItem(chart, br);
                            break;
                        }
                    case RecordId.ThreeD:
                        {
                            ThreeDRecord.ReadItem(chart, br);
                            break;
                        }
                    case RecordId.Radar:
                        {
                            RadarMarkersRecord.ReadItem(chart, br);
                            break;
                        }
                    case RecordId.RadarArea:
                        {
                            RadarFilledRecord.ReadItem(chart, br);
                            break;
                        }
                    case RecordId.DropBar:
                        {
                            ChartDropBars.Read(chart, br);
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
            // Discards the end record's length word, leaving the stream at the record after this
            // block.
            br.ReadUInt16();
        }

        /// <summary>
        /// Skips the header record's body by its declared length; the id has already been read by
        /// the caller of Read. The header's contents, including the flag that WriteBegin(chart, bw)
        /// derives from chart.cvp, are not applied to the chart on reading.
        /// </summary>
        private static void ReadChartFormatRecord(System.IO.BinaryReader br)
        {
            ushort num = br.ReadUInt16();
            br.ReadBytes(num);
        }

        /// <summary>
        /// Content order on write is plot-type record, optional 3D record, legend, up/down bars,
        /// then chart lines. ChartLinesBlock.Write writes nothing when the chart has no hi-lo, drop
        /// or series lines.
        /// </summary>
        private static void WriteChartFormat(Chart chart, System.IO.BinaryWriter bw)
        {
            WritePlotArea(chart, bw);
            WriteThreeD(chart, bw);
            if (chart.HasLegend)
            {
                LegendBlock.Write(chart.Legend, bw);
            }
            if (chart.HasUpDownBars)
            {
                ChartDropBars.Write(chart, bw);
            }
            ChartLinesBlock.Write(chart, bw);
        }

        /// <summary>
        /// Emits a ThreeD record only for the listed 3D, cone, cylinder, pyramid and surface types.
        /// Every other chart type gets none, and the reader then simply meets no ThreeD id.
        /// </summary>
        private static void WriteThreeD(Chart chart, System.IO.BinaryWriter bw)
        {
            switch (chart.ChartType)
            {
                case ChartType.Surface:
                case ChartType.SurfaceTopView:
                case ChartType.SurfaceTopViewWireframe:
                case ChartType.SurfaceWireframe:
                case ChartType.Area3D:
                case ChartType.Area3DStacked:
                case ChartType.Area3DStacked100:
                case ChartType.Bar3DClustered:
                case ChartType.Bar3DStacked:
                case ChartType.Bar3DStacked100:
                case ChartType.Column3D:
                case ChartType.Column3DClustered:
                case ChartType.Column3DStacked:
                case ChartType.Column3DStacked100:
                case ChartType.Line3D:
                case ChartType.Pie3D:
                case ChartType.Pie3DExploded:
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
                    {
                        ThreeDRecord.WriteItem(chart, bw);
                        return;
                    }
                default:
                    {
                        return;
                    }
            }
        }

        /// <summary>
        /// Picks exactly one plot-type record from the chart type. Cone, cylinder and pyramid
        /// shapes are written as bar records, doughnuts share the pie record and StockHlc shares
        /// the line record. For example, ConeColStacked writes BarRecord here and also gets a
        /// ThreeD record from WriteThreeD.
        /// </summary>
        private static void WritePlotArea(Chart chart, System.IO.BinaryWriter bw)
        {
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
                    {
                        BarRecord.WriteItem(chart, bw);
                        return;
                    }
                case ChartType.Line:
                case ChartType.LineMarkersStacked:
                case ChartType.LineStacked:
                case ChartType.Line3D:
                case ChartType.LineMarkers:
                case ChartType.LineMarkersStacked100:
                case ChartType.LineStacked100:
                case ChartType.StockHlc:
                    {
                        ChartTypeRecord.WriteItem(chart, bw);
                        return;
                    }
                case ChartType.Pie:
                case ChartType.Pie3D:
                case ChartType.Pie3DExploded:
                case ChartType.Doughnut:
                case ChartType.DoughnutExploded:
                case ChartType.PieExploded:
                    {
                        PieFormatRecord.WriteItem(chart, bw);
                        return;
                    }
                case ChartType.XYScatter:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                case ChartType.Bubble:
                case ChartType.Bubble3DEffect:
                    {
                        BubbleFormatRecord.WriteItem(chart, bw);
                        return;
                    }
                case ChartType.Area3D:
                case ChartType.Area3DStacked:
                case ChartType.Area3DStacked100:
                case ChartType.Area:
                case ChartType.AreaStacked:
                case ChartType.AreaStacked100:
                    {
                        AreaRecord.WriteItem(chart, bw);
                        return;
                    }
                case ChartType.Surface:
                case ChartType.SurfaceTopView:
                case ChartType.SurfaceTopViewWireframe:
                case ChartType.SurfaceWireframe:
                    {
                        SurfaceRecord.WriteItem(chart, bw);
                        return;
                    }
                case ChartType.Radar:
                case ChartType.RadarMarkers:
                    {
                        RadarMarkersRecord.WriteItem(chart, bw);
                        return;
                    }
                case ChartType.RadarFilled:
                    {
                        RadarFilledRecord.WriteItem(chart, bw);
                        return;
                    }
                // Any chart type not listed above is written as a bar chart, so some plot-type
                // record is always written.
                default:
                    {
                        BarRecord.WriteItem(chart, bw);
                        return;
                    }
            }
        }

        /// <summary>
        /// Writes the header record: id 4116 and declared length 20, then 16 zero bytes, a 16-bit
        /// flag that is 1 when chart.cvp is true and 0 otherwise, and a zero word. 16 + 2 + 2 = 20
        /// bytes, so the body matches the length ReadChartFormatRecord skips by.
        /// </summary>
        private static void WriteBegin(Chart chart, System.IO.BinaryWriter bw)
        {
            bw.Write((ushort)4116);
            bw.Write((short)20);
            for (int i = 0; i < 16; i++)
            {
                bw.Write((byte)0);
            }
            if (chart.cvp)
            {
                bw.Write((short)1);
            }
            else
            {
                bw.Write((short)0);
            }
            bw.Write((ushort)0);
        }

        /// <summary>
        /// Begin marker with an empty body; ReadBegin checks for its id 4147 and skips whatever
        /// length it declares.
        /// </summary>
        public static void WriteBegin(System.IO.BinaryWriter bw)
        {
            bw.Write((ushort)4147);
            bw.Write((ushort)0);
        }

        /// <summary>
        /// Throws ApplicationException with a format-error message naming this block when the next
        /// id is not 4147. Otherwise it skips the body by its length, so a begin record with a
        /// non-empty body is accepted.
        /// </summary>
        private static void ReadBegin(System.IO.BinaryReader br)
        {
            if ((short)br.ReadUInt16() != 4147)
            {
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("FileFormatError"), new object[] { "begin of chart format block" }));
            }
            ushort num = br.ReadUInt16();
            br.ReadBytes(num);
        }

        /// <summary>
        /// End marker 4148 with zero length; ReadChartFormat stops on this id and then discards the
        /// length word.
        /// </summary>
        public static void WriteEnd(System.IO.BinaryWriter bw)
        {
            bw.Write((ushort)4148);
            bw.Write((ushort)0);
        }

        public ChartFormatBlock()
        {
        }
    }
}
