/*
 * Indexes shapes by the worksheet cell they are anchored to for PDF output, and converts chart
 * shapes to and from a JSON form read with Newtonsoft.Json. ShapeAnchorIndex is filled once by its
 * constructor and is only queried afterwards. Each shape is placed at the top-left cell of its
 * rotated bounding box, or at the first cell of an expanded range holding that cell, together with
 * its offset as a fraction of that cell or range. UserShapeWriter writes each chart as a JSON
 * object with bounds, placement and a chartSpace payload. It reads such objects back into two-cell
 * anchors and collects their position fields in a PropertyBag2.
 */
using System;
using ChartElement = GrapeCity.Documents.Excel.AutoIo.Chart.ChartElement; // two imported namespaces hold this name: the one this file means
using System.IO;
using GrapeCity.Documents.Excel.Drawing;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.AutoIo.Chart;
using ShapeBase = GrapeCity.Documents.Excel.Drawing.ShapeBase; // two imported namespaces hold this name: the one this file means
using TwoCellAnchor = GrapeCity.Documents.Excel.Drawing.TwoCellAnchor; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// All three collections are filled only through LoadShape, which only the constructor calls.
    /// </summary>
    internal class ShapeAnchorIndex
    {
        private readonly Worksheet3 _sheetView;
        /// <summary>
        /// Keys are (row, column) of the anchor cell. Each list keeps load order: shapes to render
        /// first, then background pictures.
        /// </summary>
        private readonly Dictionary<DoublePoint, List<ShapeBase>> _pos2ShapeDic = new Dictionary<DoublePoint, List<ShapeBase>>();
        /// <summary>
        /// Values are (left, top) fractions within the anchor cell or range. This is the reverse of
        /// the (row, column) keys of _pos2ShapeDic.
        /// </summary>
        private readonly Dictionary<int, DoublePoint> _shapeId2Position = new Dictionary<int, DoublePoint>();
        /// <summary>
        /// Holds every anchor cell as a 1x1 region. GetShapesAt checks it before it looks up the
        /// dictionary.
        /// </summary>
        private readonly IntervalList _cellPdfView = new IntervalList();

        public ShapeAnchorIndex(Worksheet3 pSheetView, List<ShapeBase> pShapes2Render, ViewModel.DrawingLayoutEngine model)
        {
            _sheetView = pSheetView;
            // Shape ids are assigned before any shape is loaded, because loading keys each shape
            // by its id; background pictures take the separate block so the ids do not clash.
            _sheetView.Shapes.AssignZOrderAscending();
            _sheetView.BackgroundPictures.AssignZOrderDescending();

            foreach (var shape in pShapes2Render)
            {
                LoadShape(model, shape);
            }

            foreach (ShapeBase shape in _sheetView.BackgroundPictures)
            {
                LoadShape(model, shape);
            }
        }

        /// <summary>
        /// top and left receive the position inside the found row and column. The code below
        /// divides them by the size of that row and column, or adds them to the preceding rows and
        /// columns of a range.
        /// </summary>
        private void LoadShape(ViewModel.DrawingLayoutEngine model, ShapeBase shape)
        {
            var regionRect = shape.RotatedBoundingBox;
            double left = 0d, top = 0d;
            var rowPdf = _sheetView.FindRowAtOffset(regionRect.Top,
                ExportFormat.Pdf, out top);
            var colPdf = _sheetView.FindColumnAtOffset(regionRect.Left,
                ExportFormat.Pdf, out left);

            // The first range in ExpandedCells that contains the cell wins. If Ranges is null or
            // no range matches, the range stays Empty and the shape anchors to its own cell.
            CellRange4 containerCellRange = CellRange4.Empty;
            if (model.ExpandedCells.Ranges != null)
            {
                foreach (CellRange4 item in model.ExpandedCells.Ranges)
                {
                    if (item.ContainsCell(colPdf, rowPdf))
                    {
                        containerCellRange = item;
                        break;
                    }
                }
            }

            var dic = new DoublePoint(0d, 0d);
            double newLeft = 0d, newTop = 0d;
            // A negative line weight counts as zero. The weight is taken off both offsets, which
            // moves the stored position up and left by the outline width.
            var newLineWeight = shape.Line.Weight > 0d ? shape.Line.Weight : 0d;
            // In the single-cell case the offset is a fraction of the cell. For example, 10 points
            // into a 20-point row with a 2-point line gives newTop = (10 - 2) / 20 = 0.4.
            if (containerCellRange.Equals(CellRange4.Empty))
            {
                _cellPdfView.AddRegion(new CellRange4(rowPdf, colPdf, 1, 1));
                dic = new DoublePoint(rowPdf, colPdf);
                newTop = (top - newLineWeight) / _sheetView.GetRowHeight(ExportFormat.Pdf, rowPdf, true);
                newLeft = (left - newLineWeight) / _sheetView.GetRowHeight2(ExportFormat.Pdf, colPdf, true);
            }
            else
            {
                _cellPdfView.AddRegion(new CellRange4(containerCellRange.FirstRow, containerCellRange.FirstColumn, 1, 1));
                dic = new DoublePoint(containerCellRange.FirstRow, containerCellRange.FirstColumn);
                // The offset is measured from the range's first row and column, then divided by
                // the whole range's size. For example, if the rows before rowPdf total 20 and the
                // range totals 60, a top of 4 with no line gives (4 + 20) / 60 = 0.4.
                var rowHeight = _sheetView.SumRowHeights(containerCellRange.FirstRow,
                    rowPdf - containerCellRange.FirstRow);
                var colWidth = _sheetView.GetRowsHeight(ExportFormat.Pdf, containerCellRange.FirstColumn,
                    colPdf - containerCellRange.FirstColumn, false);
                newTop = (top + rowHeight - newLineWeight) / _sheetView.SumRowHeights(containerCellRange.FirstRow, containerCellRange.RowCount);
                newLeft = (left + colWidth - newLineWeight) / _sheetView.GetRowsHeight(ExportFormat.Pdf, containerCellRange.FirstColumn,
                    containerCellRange.ColumnCount, false);
            }

            // Dictionary.Add throws if two loaded shapes share an id, so ids must be unique across
            // both shapes and background pictures.
            _shapeId2Position.Add(shape.ShapeId, new DoublePoint(newLeft, newTop));
            List<ShapeBase> l = null;
            // Shapes that share an anchor cell are appended to one list.
            if (_pos2ShapeDic.TryGetValue(dic, out l))
            {
                l.Add(shape);
            }
            else
            {
                l = new List<ShapeBase> { shape };
                _pos2ShapeDic.Add(dic, l);
            }
        }

        /// <summary>
        /// This is true only for cells that became an anchor. For a shape inside an expanded range,
        /// that is the range's first cell, not the cell under the shape.
        /// </summary>
        internal bool IsValidCell(int rowId, int colId)
        {
            return _cellPdfView.ContainsAt(rowId, colId);
        }

        /// <summary>
        /// Returns null for a cell with no anchored shape. Otherwise it returns the stored list
        /// itself, so changes made by the caller alter the index.
        /// </summary>
        internal List<ShapeBase> GetShapesAt(int rowId, int colId)
        {
            if (!IsValidCell(rowId, colId))
            {
                return null;
            }
            List<ShapeBase> l = null;
            _pos2ShapeDic.TryGetValue(new DoublePoint(rowId, colId), out l);
            return l;
        }

        /// <summary>
        /// For an id that was never loaded, TryGetValue leaves the default DoublePoint value.
        /// </summary>
        internal DoublePoint GetCellOfShape(int shapeId)
        {
            var cell = new DoublePoint();
            _shapeId2Position.TryGetValue(shapeId, out cell);
            return cell;
        }
    }

    /// <summary>
    /// Exceljs生成的json文档解析。
    /// </summary>
    internal class UserShapeWriter
    {
        /// <summary>
        /// Only shapes of type Chart are written, each as one object. Shapes of other types are
        /// skipped. The position maps are passed on unchanged.
        /// </summary>
        internal static void WriteChartShapes(Worksheet3 sheet, JsonStreamWriter2 writer, RangeMap<double> columnPositions = null, RangeMap<double> rowPositions = null)
        {
            // 目前只支持Chart的渲染
            var chartShape = ((IEnumerable<ShapeBase>)sheet.Shapes).Where(v => v.Type == ShapeType.Chart);
            if (chartShape.Any())
            {
                foreach (var item in chartShape)
                {
                    WriteChartShape(item, writer, columnPositions, rowPositions);
                }
            }
        }

        /// <summary>
        /// The shape must be a chart, because the cast to ChartShape is unconditional.
        /// </summary>
        internal static void WriteChartShape(ShapeBase shape, JsonStreamWriter2 writer, RangeMap<double> columnPositions = null, RangeMap<double> rowPositions = null)
        {
            // 目前只支持Chart的渲染
            var chart = (ChartShape)(object)shape;
            var valueAxisTableData = chart.Extension.Create(shape.OwnerWorksheet.Workbook, true);
            double choyaL, choyaT, choyaR, choyaB;
            // Both maps must be given to compute the bounds from column and row positions. If
            // either is null, the pixel Left, Top, Width and Height are converted to points
            // instead.
            if (columnPositions != null && rowPositions != null)
            {
                choyaL = chart.ComputeFromColumnPosition(columnPositions);
                choyaR = chart.ComputeToColumnPosition(columnPositions);
                choyaT = chart.ComputeFromRowPosition(rowPositions);
                choyaB = chart.ComputeToRowPosition(rowPositions);
            }
            else
            {
                choyaL = FormulaUtil.PixelsToPoints(chart.Left);
                choyaR = FormulaUtil.PixelsToPoints(chart.Left + chart.Width);
                choyaT = FormulaUtil.PixelsToPoints(chart.Top);
                choyaB = FormulaUtil.PixelsToPoints(chart.Top + chart.Height);
            }
            // Width and height are written as right minus left and bottom minus top, so both bound
            // sources produce sizes in the same units as x and y.
            writer.StartObject();
            writer.WriteProperty("name", chart.MakeUniqueName(chart.Name));
            writer.WriteProperty("x", choyaL);
            writer.WriteProperty("y", choyaT);
            writer.WriteProperty("width", choyaR - choyaL);
            writer.WriteProperty("height", choyaB - choyaT);

            if (!chart.IsVisible)
            {
                writer.WriteProperty("canPrint", chart.IsVisible);
            }
            if (!chart.IsVisible)
            {
                writer.WriteProperty("isLocked", chart.IsVisible);
            }
            if (!chart.IsUnlocked)
            {
                writer.WriteProperty("isVisible", chart.IsUnlocked);
            }

            StyleWriter.WritePlacement(chart, writer);
            // alt is written only for a non-empty description, after XML escaping.
            if (!string.IsNullOrEmpty(shape.Description))
            {
                writer.WriteProperty("alt", StyleWriter.EscapeXmlString(shape.Description));
            }
            //typeName
            writer.WriteProperty("typeName", "2");

            // The chart space is written at the size just computed. An animation entry follows
            // only when IsFullSheet is non-null. EndProperty and EndObject then close the
            // chartSpace property and the object.
            writer.WritePropertyName("chartSpace");

            DrawingXmlWriter.WriteChartSpace(writer, valueAxisTableData, choyaR - choyaL, choyaB - choyaT);
            if (chart.IsFullSheet != null)
            {
                DrawingXmlWriter.WriteAnimation(writer, chart.IsFullSheet);
            }

            writer.EndProperty();
            writer.EndObject();
        }

        /// <summary>
        /// Writes an anchor such as ReadAnchor builds, at the width and height the caller gives.
        /// The chart part is fetched with as, so it is null when the binding holds another type.
        /// </summary>
        internal static void WriteAnchoredChart(AnchoredShape anchor, JsonStreamWriter2 writer, double width, double height)
        {
            var valueAxisTableData = anchor.Geometry.Content.Series.Binding.Value as ChartPartModel;
            writer.StartObject();
            writer.WriteProperty("name", anchor.Geometry.Transform.Transform.Caption);
            StyleWriter.WriteShapeBounds(anchor, width, height, writer);
            //typeName
            writer.WriteProperty("typeName", "2");

            writer.WritePropertyName("chartSpace");
            DrawingXmlWriter.WriteChartSpace(writer, valueAxisTableData,
                width, height);
            writer.EndProperty();
            writer.EndObject();
        }

        /// <summary>
        /// Reads objects until the EndArray at or above the starting depth. ReadAnchor consumes
        /// each object, so nested arrays inside it never reach this check. With isFake the objects
        /// are still parsed, which advances the reader, but nothing is added to the sheet and the
        /// returned list stays empty.
        /// </summary>
        internal static List<PropertyBag2> ReadSheetShapes(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader, bool isFake)
        {
            var shapeList = new List<PropertyBag2>();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray)
                {
                    if (depth >= reader.Depth)
                    {
                        break;
                    }
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    // 图形
                    var loader = new PropertyBag2();
                    AnchoredShape valueAxisTableData = ReadAnchor(reader, loader);
                    if (!isFake)
                    {
                        sheet.DrawingObjects.ShapeItems.Add(valueAxisTableData);

                        // The "sheet" entry is added after ReadAnchor has filled the bag, so it
                        // follows the anchor's own entries.
                        loader.Properties.Add(new Tuple<string, object>("sheet", sheet));
                        shapeList.Add(loader);
                    }
                }
            }
            return shapeList;
        }

        /// <summary>
        /// The reader's Depth is 0 both before the first token and at the root object's EndObject.
        /// That lets ReadAnchor's depth check end on the closing brace of this single object.
        /// </summary>
        internal static AnchoredShape ReadAnchorFromJson(string text, PropertyBag2 loader)
        {
            using (var stream = new MemoryStream(System.Text.UTF8Encoding.UTF8.GetBytes(text)))
            {
                return ReadAnchor(new Newtonsoft.Json.JsonTextReader(new System.IO.StreamReader(stream)), loader);
            }
        }

        /// <summary>
        /// Reads tokens until the EndObject at the starting depth. The loop does not skip the value
        /// of an unlisted property, so it steps into nested values and handles any nested name that
        /// matches a case. Position fields go straight into loader, with x stored as left and y as
        /// top. The other fields build the returned anchor, which is also added under "anchor".
        /// </summary>
        private static GrapeCity.Documents.Excel.Drawing.OOModels.TwoCellAnchor ReadAnchor(Newtonsoft.Json.JsonTextReader reader, PropertyBag2 loader)
        {
            ChartPartModel chartSpace = null;
            var name = "";
            var alt = "";
            // Move and size default to true and keep that value when their property is absent or
            // holds a JSON null. The same applies to useAnimation, which defaults to false.
            bool dynamicMove = true, dynamicSize = true;
            bool useAnimation = false;
            GrapeCity.Documents.Excel.AutoIo.Chart.ChartElement hoverStyle = null;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    if (depth >= reader.Depth)
                    {
                        break;
                    }
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "name":
                            name = reader.ReadAsString();
                            break;
                        case "x":
                            // ReadAsDouble and ReadAsInt32 return nullables, so a JSON null is
                            // stored as a null entry rather than skipped.
                            loader.Properties.Add(new Tuple<string, object>("left", reader.ReadAsDouble()));
                            break;
                        case "y":
                            loader.Properties.Add(new Tuple<string, object>("top", reader.ReadAsDouble()));
                            break;
                        case "width":
                            loader.Properties.Add(new Tuple<string, object>("width", reader.ReadAsDouble()));
                            break;
                        case "height":
                            loader.Properties.Add(new Tuple<string, object>("height", reader.ReadAsDouble()));
                            break;
                        case "startRow":
                            loader.Properties.Add(new Tuple<string, object>("startRow", reader.ReadAsInt32()));
                            break;
                        case "startRowOffset":
                            loader.Properties.Add(new Tuple<string, object>("startRowOffset", reader.ReadAsDouble()));
                            break;
                        case "startColumn":
                            loader.Properties.Add(new Tuple<string, object>("startColumn", reader.ReadAsInt32()));
                            break;
                        case "startColumnOffset":
                            loader.Properties.Add(new Tuple<string, object>("startColumnOffset", reader.ReadAsDouble()));
                            break;
                        case "endRow":
                            loader.Properties.Add(new Tuple<string, object>("endRow", reader.ReadAsInt32()));
                            break;
                        case "endRowOffset":
                            loader.Properties.Add(new Tuple<string, object>("endRowOffset", reader.ReadAsDouble()));
                            break;
                        case "endColumn":
                            loader.Properties.Add(new Tuple<string, object>("endColumn", reader.ReadAsInt32()));
                            break;
                        case "endColumnOffset":
                            loader.Properties.Add(new Tuple<string, object>("endColumnOffset", reader.ReadAsDouble()));
                            break;
                        case "dynamicMove":
                            var dynamicMoveNullable = reader.ReadAsBoolean();
                            if (!dynamicMoveNullable.HasValue)
                            {
                                break;
                            }
                            dynamicMove = dynamicMoveNullable.Value;
                            break;
                        case "dynamicSize":
                            var dynamicSizeNullable = reader.ReadAsBoolean();
                            if (!dynamicSizeNullable.HasValue)
                            {
                                break;
                            }
                            dynamicSize = dynamicSizeNullable.Value;
                            break;
                        case "chartSpace":
                            // ChartJsonReader.ReadChartSpace is given the reader positioned on the
                            // property name. The chart object's tokens are read there, not by this
                            // loop.
                            chartSpace = ChartJsonReader.ReadChartSpace(reader);
                            break;
                        case "alt":
                            alt = reader.ReadAsString();
                            break;
                        case "useAnimation":
                            var useAnimationNullable = reader.ReadAsBoolean();
                            if (!useAnimationNullable.HasValue)
                            {
                                break;
                            }
                            useAnimation = useAnimationNullable.Value;
                            break;
                        case "hoverStyle":
                            hoverStyle = ChartJsonReader.ReadHoverStyle(reader);
                            break;
                    }
                }
            }
            // name and alt stay empty strings when absent. tag is set only for a non-empty alt.
            var anchor = new GrapeCity.Documents.Excel.Drawing.OOModels.TwoCellAnchor();
            if (!string.IsNullOrEmpty(alt))
            {
                anchor.tag = alt;
            }
            anchor.Geometry = new AnchorMarker();
            anchor.Chart = new AnchorMarker();
            // The placement is derived from the two flags and then mapped to an anchor type.
            anchor.AnchorType = AutoShapeGeometryMap.ToAnchorType(StyleWriter.ToPlacement(dynamicMove, dynamicSize));

            var oShape = new ShapeGeometry();
            oShape.Transform = new ShapeTransform();
            oShape.Transform.Transform = new ImageOptions();
            oShape.Transform.Transform.Caption = name;
            oShape.Transform.Transform.Dpi = 0;
            oShape.Content = new ChartSeriesSet();
            oShape.Content.Series = new ChartSeriesBinding();
            oShape.Content.Series.Binding = new ChartDataBinding();
            oShape.Content.Series.Binding.Value = chartSpace;
            // A ChartNode is attached only when animation is on or a hover style was read. Visible
            // carries the animation flag.
            if (useAnimation || hoverStyle != null)
            {
                oShape.Content.Series.Binding.Source = new ChartNode();
                oShape.Content.Series.Binding.Source.Visible = new bool?(useAnimation);
                oShape.Content.Series.Binding.Source.Series = hoverStyle;
            }

            // When chartSpace or its Background is missing, the chart counts as not extended.
            // Extended chart kinds are wrapped in a ShapeGroup2 with identifier "cx1" around the
            // geometry. All others set the geometry directly on the anchor.
            bool useAltText = false;
            if (chartSpace != null && chartSpace.Background != null)
            {
                useAltText = ChartTypeHelper.HasExtendedChartKind(chartSpace.Background.Container);
            }
            if (useAltText)
            {
                var oMC = new ShapeGroup2();
                oMC.Reference = new ShapeReference3();
                oMC.Reference.Identifier = "cx1";
                oMC.Reference.Geometry = oShape;
                anchor.Grouping = oMC;
            }
            else
            {
                ((AnchoredShape)anchor).Geometry = oShape;
            }
            loader.Properties.Add(new Tuple<string, object>("anchor", anchor));
            return anchor;
        }

        /// <summary>
        /// Each sheet's Loader must be an IWorksheet whose Shapes is a ShapeCollection3, or the
        /// casts throw InvalidCastException. SyncCommentShapes is called once per sheet with the
        /// whole workbook.
        /// </summary>
        internal static void RefreshAllShapes(WorkbookDocument wb)
        {
            foreach (Worksheet3 item in wb.Sheets)
            {
                ((ShapeCollection3)(object)((IWorksheet)item.Loader).Shapes).NativeCollection.SyncCommentShapes(wb);
            }
        }
    }
}
