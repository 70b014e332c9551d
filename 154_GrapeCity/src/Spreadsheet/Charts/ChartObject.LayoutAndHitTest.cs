/*
 * Lays out, copies, exports, hit-tests and selects the child shapes that live inside a chart. Each
 * user shape stores its position as anchor points whose Column and Row are zero and whose offsets
 * are relative to the chart bounds. CalculateRect turns those anchors into pixel rectangles, and
 * UpdateDrawingObjectAnchorPoints writes rectangles back into anchors, so Move and the hit tests
 * depend on the two staying consistent. The shared state is _userShapes, _cachedChartShape,
 * associatedGraphic and SelectedElement. Export writes the chart part, then its style and colour
 * parts, then a user-shapes part related from the chart.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.UI;
using PointF = GrapeCity.Drawing.Point;
using SizeF = GrapeCity.Drawing.Size;
using RectangleF = GrapeCity.Drawing.Rectangle;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Data;
using Shape = GrapeCity.Spreadsheet.Drawing.Shape;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartObject : GraphicObject, IChartObject, ICompositeShape, IChartGroups
    {
        /// <summary>
        /// 依 rect 計算子物件的矩形, 實際上子物件並未儲存矩形內容, 只有物件開始與結束的錨點.
        /// </summary>
        /// <param name="context">繪製與量測用的 <see cref="IDrawingContext"/></param>
        /// <param name="childDrawingObj">子物件</param>
        /// <param name="rect">顯示子物件用的矩形範圍</param>
        /// <param name="zoomFactor">縮放因子</param>
        public override RectangleF CalculateRect(GrapeCity.Drawing.IDrawingContext context, DrawingObject childDrawingObj, RectangleF rect, double zoomFactor = 1)
        {
            // 子物件是 ChartShape 時, 繪製範圍與 rect 相同, 可直接返回 rect.
            if (childDrawingObj is ChartShape)
                return rect;
            // 子物件是 ChartElementShape, 例如 LegendItemShape. 其範圍由父物件的範圍計算而得
            ChartElementShape chartElementShape = childDrawingObj as ChartElementShape;
            // Chart elements hold their bounds as fractions of the chart shape's rectangle rather
            // than as anchors, so they are resolved before the anchor logic below.
            if (chartElementShape != null)
            {
                // The field is read rather than Parent, so the chain followed here is the element
                // tree under the chart shape.
                DrawingObject parent = chartElementShape._parent;
                if (parent == null)
                    return rect;
                // For a direct child of the cached chart shape, each bounds value is a fraction of
                // rect. Example: rect.X 10, rect.Width 400, bounds.X 0.25, bounds.Width 0.5 gives
                // x = 110 and a right edge of 310.
                if (ReferenceEquals(parent, _cachedChartShape))
                {
                    RectangleF bounds = chartElementShape.BoundsCore;
                    double x = rect.X + bounds.X * rect.Width;
                    double y = rect.Y + bounds.Y * rect.Height;
                    // This constructor takes left, top, right and bottom, not a width and height,
                    // so the third and fourth arguments are edge coordinates.
                    return new RectangleF(x, y, x + bounds.Width * rect.Width, y + bounds.Height * rect.Height);
                }
                else
                {
                    // For deeper elements, the parent's rectangle is resolved first by recursion,
                    // and then the parent places the element inside it. Each level up the tree
                    // costs one more recursive call.
                    RectangleF parentRect = CalculateRect(context, parent, rect, zoomFactor);
                    return parent.CalculateRect(context, childDrawingObj, parentRect, zoomFactor);
                }
            }
            // A child with no worksheet drawing, or no child at all, is measured against this
            // chart; otherwise the child's own parent is the container.
            DrawingObject drawingObject = childDrawingObj == null || childDrawingObj.WorksheetDrawing == null ? this : childDrawingObj.Parent;
            if (drawingObject == null)
                return rect;
            // Only shapes hung directly under the chart are resolved here. Nested shapes take the
            // final recursive branch.
            if (ReferenceEquals(drawingObject, this))
            {
                // An empty rect means the caller gave no area, so the chart's own area is looked
                // up at zoomFactor.
                if (rect.IsEmpty)
                {
                    // On a chart sheet only right and bottom are filled in, so the rectangle keeps
                    // whatever X and Y it had when empty.
                    if (WorksheetDrawing.Worksheet.Type == _WorksheetType.Chart)
                        WorksheetDrawing.GetBoundsForChartSheet(zoomFactor, out rect.right, out rect.bottom);
                    else
                        rect = WorksheetDrawing.GetRectangle(null, this, zoomFactor, zoomFactor, true);
                }
                // With no child, the result is just the chart rectangle, which is why the
                // empty-rect lookup has to come first.
                if (childDrawingObj == null)
                    return rect;
                // Start anchors are always fractions of the chart size. Example: ColumnOffset 0.25
                // in a 400 wide chart gives startX 100.
                double startX = rect.Width * childDrawingObj._startAnchorPoint.ColumnOffset;
                double startY = rect.Height * childDrawingObj._startAnchorPoint.RowOffset;
                // endX and endY are measured from the chart's left and top edges. The offset to
                // rect.X and rect.Y is added only at the end.
                double endX;
                double endY;
                Placement placement = childDrawingObj._placement;
                // FreeFloating, MoveAndSize and legacy shapes store both anchors as fractions of
                // the chart rectangle, so the end point scales with it. Example: a 400 wide chart
                // with end ColumnOffset 0.5 puts endX at 200.
                if (placement == Placement.FreeFloating || placement == Placement.MoveAndSize || childDrawingObj.IsLegacy)
                {
                    endX = rect.Width * childDrawingObj._endAnchorPoint.ColumnOffset;
                    endY = rect.Height * childDrawingObj._endAnchorPoint.RowOffset;
                }
                else
                {
                    // For Move placements the end anchor offsets hold the width and
                    // height in unscaled units rather than fractions, so they are scaled by
                    // zoomFactor and added to the start point.
                    endX = startX + childDrawingObj._endAnchorPoint.ColumnOffset * zoomFactor;
                    // This branch covers every placement other than the three above, but only Move
                    // clamps the end so the shape does not run past the chart's right or bottom
                    // edge.
                    endY = startY + childDrawingObj._endAnchorPoint.RowOffset * zoomFactor;
                    if (placement == Placement.Move)
                    {
                        if (endX > rect.Width)
                            endX = rect.Width;
                        if (endY > rect.Height)
                            endY = rect.Height;
                    }
                }
                // Any child reaching this point must be a Shape, or the cast throws.
                Shape shape = (Shape)childDrawingObj;
                var t2d = shape.ShapeProperties._transform2D;
                // Rotation is rounded to whole degrees and normalised to a positive angle. When
                // exactly one flip is set, the angle is mirrored first.
                double rotation = Math.Round(t2d.Rotation, MidpointRounding.AwayFromZero);
                if (t2d._flipH ^ t2d._flipV)
                    rotation = 360 - GeometryHelper.ToPositiveDegree(rotation);
                rotation = GeometryHelper.ToPositiveDegree(rotation);
                // A quotient in [1,3) or [5,7) means the angle falls in 45 to 135 or 225 to 315
                // degrees, where the shape is closer to upright-on-its-side. Its visual box then
                // swaps width and height.
                var result = rotation / 45;
                RectangleF boundsRect;
                if (1 <= result && result < 3 || 5 <= result && result < 7)
                {
                    // The swap keeps the centre fixed. Example: start (0,0) and end (100,40) give
                    // centre (50,20) and a box from (30,-30) to (70,70).
                    double centerX = (startX + endX) / 2;
                    double centerY = (startY + endY) / 2;
                    double centerDistanceH = (endY - startY) / 2;
                    double centerDistanceW = (endX - startX) / 2;
                    boundsRect = new RectangleF(centerX - centerDistanceH, centerY - centerDistanceW, centerX + centerDistanceH,
                        centerY + centerDistanceW);
                }
                else
                {
                    boundsRect = new RectangleF(startX, startY, endX, endY);
                }
                // The result is moved from chart-relative to the caller's coordinate space.
                boundsRect.Offset(rect.X, rect.Y);
                return boundsRect;
            }
            // For a nested child, the intermediate container's rectangle is computed inside this
            // chart first. The container then places the child inside that rectangle at zoom 1.
            return drawingObject.CalculateRect(context, childDrawingObj, CalculateRect(context, drawingObject, rect, zoomFactor), 1);
        }

        /// <summary>
        /// 複製一個與現有物件相同功能的實例
        /// </summary>
        protected internal override DrawingObject DuplicateCore(bool autoDetectGroupBox = true)
        {
            // When an associated object exists, the copy goes through the worksheet-aware path on
            // the same drawing without cloning stream data, so user shapes and the associated
            // graphic are copied too.
            if (HasAssociatedObject)
                return DuplicateWithWorksheet(WorksheetDrawing, false, false);
            // Otherwise a fresh instance receives the chart state through CopyChartState with its
            // flag set to true.
            ChartObject result = (ChartObject)CreateInstance();
            CopyChartState(result, true);
            return result;
        }

        /// <summary>
        /// Produces a new chart whose associated graphic and user shapes are clones tied to
        /// newworksheetDrawing. The remaining state is copied by CopyTo after the children are
        /// inserted.
        /// </summary>
        private protected override DrawingObject DuplicateWithWorksheet(WorksheetDrawing newworksheetDrawing, bool cloneStreamData, bool unassociate)
        {
            ChartObject result = (ChartObject)CreateInstance();
            if (associatedGraphic != null)
            {
                // The cloned graphic is pointed back at the new chart, so the copy does not stay
                // linked to the source chart.
                result.associatedGraphic = associatedGraphic.Clone();
                result.associatedGraphic.GraphicObject = result;
            }
            // Loops over the _size live entries of the backing array, not its full length. Each
            // clone receives the caller's cloneStreamData and unassociate flags.
            for (int i = _userShapes._size, j = 0; j < i; j++)
            {
                Shape child = (Shape)_userShapes._innerArray[j].Clone(newworksheetDrawing, cloneStreamData, unassociate);
                result.InsertShape(child, -1);
            }
            CopyTo(result);
            return result;
        }

        /// <summary>
        /// Does nothing when the drawing is unchanged. Otherwise it rebinds the chart, its
        /// associated graphic and every user shape to value.
        /// </summary>
        internal override void SetWorksheetDrawing(WorksheetDrawing value, bool autoDetectGroupBox = true)
        {
            if (WorksheetDrawing != value)
            {
                // The base call runs first, so WorksheetDrawing already returns value when the
                // children are rebound below.
                base.SetWorksheetDrawing(value, autoDetectGroupBox);
                if (value != null)
                {
                    // 在匯入時不會執行，因為 Worksheet 匯入完畢之後才會再補 chartsheet
                    if (value.Worksheet == null || !value.Worksheet._workbook.IsImporting)
                        associatedGraphic?.MoveTo(value.Worksheet);
                }
                // User shapes are moved even when value is null, so they always share the chart's
                // drawing.
                for (int i = _userShapes._size, j = 0; j < i; j++)
                {
                    _userShapes._innerArray[j].SetWorksheetDrawing(value, autoDetectGroupBox);
                }
                // The lookup is rebuilt last, after all children point at the new drawing.
                InitLookup();
            }
        }

        /// <summary>
        /// A chart with no associated object is always exportable here. Otherwise the associated
        /// object decides.
        /// </summary>
        internal override bool CanExport(ExportContext context)
        {
            return AssociatedObject == null || AssociatedObject.CanExport(context);
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, ref int rId, bool isRootShape, string drawingPrefix)
        {
            // 無論是否匯出原有 chartX.xml, 都需要處理 drawingY.xml
            bool hasSource = AssociatedObject != null;
            // Only a chart without an associated object writes its own chart part. One that has an
            // associated object leaves the chart XML to ExportUserShapes, which calls the
            // associated object.
            if (!hasSource)
            {
                IFormatProvider culture = SpreadsheetHelper.InvariantCultureInfo;
                // The relationship id consumes one slot of the drawing part's rId counter. The
                // caller's counter advances through the ref parameter.
                string relationshipId = "rId" + rId.ToString(culture);
                rId = rId + 1;
                // The chart number comes from the export context, so every exported chart gets its
                // own chartN.xml name.
                int chartIndex = context.RequestExportedChartId();
                string chartFileNumber = chartIndex.ToString(culture);
                packagePart.CreateRelationship("../charts/chart" + chartFileNumber + ".xml", TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart", relationshipId);
                PackagePart pp = packagePart.Package.CreatePart(new Uri((context.Clipboard ? "/clipboard/charts/chart" : "/xl/charts/chart") + chartFileNumber + ".xml", UriKind.Relative),
                    "application/vnd.openxmlformats-officedocument.drawingml.chart+xml", CompressionOption.Normal);
                ChartWriter pw = context.ExcelPackageWriter.GetExplicitPackagePartWriter<ChartWriter>();
                // ChartContext is set only while the chart part is written, carries this chart's
                // ColorStyle, and is cleared straight afterwards.
                context.ChartContext = new ChartExportContext(this.ColorStyle);
                // rChartId numbers relationships inside the chart part, separately from rId. After
                // the save it holds the next free id, which the style parts then use.
                int rChartId = 1;
                pw.SaveInternal(this, pp, context, ref rChartId);
                context.ChartContext = null;
                // The drawing part receives only a c:chart element whose r:id points at the
                // relationship created above.
                writer.WriteStartElement("c", "chart", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                writer.WriteAttributeString("r", "id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", relationshipId);
                writer.WriteEndElement();
                // The style and colour parts share the chart's file number so that the three parts
                // pair up by name; they are related from the chart part, as ChartReader reads them.
                ExportStyleParts(context, ref rChartId, chartFileNumber, pp);
            }
            ExportUserShapes(writer, packagePart, context, ref rId);
        }

        /// <summary>
        /// Writes the optional style and colour parts for a chart. Each part that exists takes one
        /// relationship id from rId, in the order style then colours.
        /// </summary>
        private protected void ExportStyleParts(ExportContext context, ref int rId, string chartFileNumber, PackagePart packagePart)
        {
            if (Style != null)
            {
                // When Style is null, no relationship is made and rId is not advanced, so the
                // colour part takes the first free id instead.
                string relationshipId = "rId" + rId.ToString(SpreadsheetHelper.InvariantCultureInfo);
                packagePart.CreateRelationship("style" + chartFileNumber + ".xml", TargetMode.Internal, "http://schemas.microsoft.com/office/2011/relationships/chartStyle", relationshipId);
                rId = rId + 1;
                PackagePart pp = packagePart.Package.CreatePart(new Uri((context.Clipboard ? "/clipboard/charts/style" : "/xl/charts/style") + chartFileNumber + ".xml", UriKind.Relative),
                    "application/vnd.ms-office.chartstyle+xml", CompressionOption.Normal);
                ChartStyleWriter pw = context.ExcelPackageWriter.GetExplicitPackagePartWriter<ChartStyleWriter>();
                pw.Save(this, pp, context);
            }
            if (ColorStyle != null)
            {
                string relationshipId = "rId" + rId.ToString(SpreadsheetHelper.InvariantCultureInfo);
                packagePart.CreateRelationship("colors" + chartFileNumber + ".xml", TargetMode.Internal, "http://schemas.microsoft.com/office/2011/relationships/chartColorStyle", relationshipId);
                rId = rId + 1;
                PackagePart pp = packagePart.Package.CreatePart(new Uri((context.Clipboard ? "/clipboard/charts/colors" : "/xl/charts/colors") + chartFileNumber + ".xml", UriKind.Relative),
                    "application/vnd.ms-office.chartcolorstyle+xml", CompressionOption.Normal);
                ChartColorStyleWriter pw = context.ExcelPackageWriter.GetExplicitPackagePartWriter<ChartColorStyleWriter>();
                pw.Save(this, pp, context);
            }
        }

        /// <summary>
        /// Writes the chart's user shapes, if any, into a separate chartshapes part. For a chart
        /// with an associated object, it then links that part and has the associated object write
        /// its drawing element.
        /// </summary>
        private protected void ExportUserShapes(XmlWriter writer, PackagePart packagePart, ExportContext context, ref int rId)
        {
            bool hasSource = AssociatedObject != null;
            int count = _userShapes._size;
            PackagePart chartShapesPackagePart;
            // With no user shapes, no part is created and chartShapesPackagePart stays null, so
            // neither relationship below is made.
            if (count > 0)
            {
                chartShapesPackagePart = OpenXmlHelper.CreateDrawingPart(packagePart, context, "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml");
                using (XmlWriter xw = PackagePartWriterBase.GetWriter(chartShapesPackagePart))
                {
                    xw.WriteStartElement("c", "userShapes", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                    xw.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
                    xw.WriteAttributeString("xmlns", "cdr", null, "http://schemas.openxmlformats.org/drawingml/2006/chartDrawing");
                    // Shapes inside the chartshapes part number their own relationships from 1, so
                    // the caller's rId is untouched by this loop.
                    int dummyRid = 1;
                    for (int i = 0; i < count; i++)
                        _userShapes._innerArray[i].Export(xw, chartShapesPackagePart, context, ref dummyRid, false, "cdr");
                    xw.WriteEndElement();
                    // Outside the clipboard, the user-shapes part is related from the chart part
                    // itself, not from the drawing part.
                    if (hasSource && !context._clipboard)
                    {
                        // CustomData is expected to be a tuple whose third item maps chart names
                        // to the drawing part's relationship id for that chart's part. The cast
                        // result is used without a null check.
                        var t = context.CustomData as Tuple<object, object,
                        Dictionary<string, Tuple<string, object>>>;
                        Dictionary<string, Tuple<string, object>> dict = t.Item3;
                        string chartRelId = dict[Name].Item1;
                        // The relationship id here is a fixed string and does not draw from any
                        // counter.
                        packagePart.Package.GetPart(new Uri(packagePart.GetRelationship(chartRelId).TargetUri, UriKind.Relative)).CreateRelationship(chartShapesPackagePart.Uri.OriginalString, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes", "rId3");
                    }
                }
            }
            else
            {
                chartShapesPackagePart = null;
            }
            if (hasSource)
            {
                // On the clipboard, the relationship to the user-shapes part comes from the
                // drawing part and takes the next rId.
                if (chartShapesPackagePart != null && context.Clipboard && count > 0)
                {
                    string r = "rId" + rId.ToString(SpreadsheetHelper.InvariantCultureInfo);
                    rId = rId + 1;
                    packagePart.CreateRelationship(chartShapesPackagePart.Uri.OriginalString, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes", r);
                }
                // The associated object writes the drawing-level chart element after the user
                // shapes have been handled.
                AssociatedObject.Export(writer, packagePart, context, ref rId);
            }
        }

        /// <summary>
        /// Points outside rect are transparent. Inside it, inner shapes are tried first, and
        /// otherwise the chart object itself is returned with hit code 8, so a point inside is
        /// never transparent.
        /// </summary>
        public override HitTestInfo HitTest(GrapeCity.Drawing.IDrawingContext context, double x, double y, RectangleF rect, double zoomFactor)
        {
            if (rect.Contains(x, y))
            {
                // HitTest legacy shape first for chartsheet
                var drawing = WorksheetDrawing;
                var worksheet = drawing.Worksheet;
                if (worksheet.Type == _WorksheetType.Chart)
                {
                    // On a chart sheet, legacy shapes win over user shapes and chart elements.
                    // Note that the helper also tests the chart shape after a legacy miss.
                    var shapes = drawing.GetLegacyShapes();
                    if (shapes != null)
                    {
                        var hitTest = HitTestShapes(context, x, y, rect, zoomFactor, shapes, shapes.Length);
                        if (hitTest.HitTest != -1)
                            return hitTest;
                    }
                }
                // The user shape array is passed with its _size, so unused slots of the backing
                // array are never read.
                var result = HitTestShapes(context, x, y, rect, zoomFactor, _userShapes._innerArray, _userShapes._size);
                if (result.HitTest != -1)
                    return result;
                return new HitTestInfo(8, this);
            }
            return HitTestInfo.Transparent;
        }

        /// <summary>
        /// Tests shapes from the last index down, so a later entry wins over an earlier one that
        /// covers the same point. If none is hit, it tests the cached chart shape with the
        /// unchanged coordinates.
        /// </summary>
        private HitTestInfo HitTestShapes(GrapeCity.Drawing.IDrawingContext context, double x, double y, RectangleF rect, double zoomFactor, Shape[] shapes, int length)
        {
            if (length > 0)
            {
                for (int i = length - 1; i >= 0; i--)
                {
                    Shape shape = shapes[i];
                    // Hidden shapes are skipped entirely, so a point over one falls through to
                    // shapes beneath it.
                    if (shape.Visible)
                    {
                        // 取得 shape 的繪製範圍 (從最上方之指定矩形範圍計算取得)
                        RectangleF shapeRect = CalculateRect(null, shape, rect, zoomFactor);
                        // The point and rectangle are converted to shape-local coordinates with
                        // the origin at the shape's top-left corner. Example: shapeRect at
                        // (100,50) and a point at (130,70) gives a local point of (30,20).
                        PointF pt = new PointF(x - shapeRect.X, y - shapeRect.Y);
                        shapeRect.Location = new PointF();
                        HitTestInfo hitTest = shape.HitTest(context, pt.X, pt.Y, shapeRect, zoomFactor);
                        if (hitTest.HitTest != -1)
                            return hitTest;
                    }
                }
            }
            if (_cachedChartShape != null)
            {
                HitTestInfo hitTest = _cachedChartShape.HitTest(context, x, y, rect, zoomFactor);
                if (hitTest.HitTest != -1)
                    return hitTest;
            }
            return HitTestInfo.Transparent;
        }

        /// <summary>
        /// Recomputes the chart's size, hands the associated graphic bounds starting at the origin,
        /// and re-lays out every user shape.
        /// </summary>
        internal override void OnLayoutChanged(bool applyDisplayFormulas, bool changeByRowColumn = false)
        {
            var drawing = WorksheetDrawing;
            var worksheet = drawing.Worksheet;
            RectangleF graphicsBounds;
            double scaleY = 1;
            if (worksheet.Type == _WorksheetType.Chart)
            {
                // On a chart sheet, the size comes from the paint rectangle. scaleY is received
                // but not used afterwards.
                graphicsBounds = drawing.GetPaintRect(this, out scaleY);
            }
            else
            {
                graphicsBounds = drawing.GetRectangleFromAnchorPoints(null, this.Parent, applyDisplayFormulas);
            }
            // 取得左上點為 (0, 0) 的矩形
            var bounds = new RectangleF(new PointF(), graphicsBounds.Size);
            // Only the size matters to the graphic, because its bounds are always placed at (0,0).
            associatedGraphic?.SetBounds(bounds);
            int count = _userShapes._size;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    // Passing true as the second argument marks the call as coming from the parent
                    // chart.
                    Shape shape = _userShapes._innerArray[i];
                    // 所有 Chart 下的子圖都要更新文字布局.
                    shape.OnLayoutChanged(applyDisplayFormulas, true);
                }
            }
        }

        /// <summary>
        /// Gets the chart's size at zoom 1 and stores rectangle into the shape's anchors through
        /// the overload below. Only the width and height of chartBounds are used there.
        /// </summary>
        internal bool UpdateDrawingObjectAnchorPoints(Shape drawingObject, ref RectangleF rectangle, bool applyDisplayFormulas, bool fitBounds = true)
        {
            var drawing = WorksheetDrawing;
            var worksheet = drawing.Worksheet;
            RectangleF chartBounds;
            if (worksheet.Type == _WorksheetType.Chart)
            {
                drawing.GetBoundsForChartSheet(1, out double boundsWidth, out double boundsHeight);
                chartBounds = new RectangleF(0, 0, boundsWidth, boundsHeight);
            }
            else
            {
                // 取得左上點為 (0, 0) 的矩形
                chartBounds = drawing.GetRectangleFromAnchorPoints(null, this, applyDisplayFormulas);
            }
            return UpdateDrawingObjectAnchorPoints(drawingObject, ref rectangle, ref chartBounds, fitBounds);
        }

        /// <summary>
        /// Converts a chart-relative rectangle into anchor points. It returns false, leaving the
        /// anchors unchanged, when the chart has zero width or height, or when fitBounds is set and
        /// the rectangle leaves the chart.
        /// </summary>
        internal bool UpdateDrawingObjectAnchorPoints(Shape drawingObject, ref RectangleF rectangle, ref RectangleF chartBounds , bool fitBounds = true)
        {
            var drawing = WorksheetDrawing;
            var worksheet = drawing.Worksheet;
            if (fitBounds && (rectangle.X < 0 || rectangle.Y < 0 || rectangle.Right > chartBounds.Width || rectangle.Bottom > chartBounds.Height)
                || chartBounds.Width == 0 || chartBounds.Height == 0)
                return false;
            // The end anchor format depends on placement and must match the reading in
            // CalculateRect. Example: a 400x300 chart with a rectangle at (100,30) sized 200x60
            // gives a start of (0.25,0.1). The end is (0.75,0.3) for MoveAndSize and (200,60) for
            // Move.
            switch (drawingObject._placement)
            {
                case Placement.MoveAndSize:
                // A legacy Move shape stores its end as fractions, like MoveAndSize, because
                // CalculateRect reads legacy shapes that way.
                case Placement.Move when drawingObject.IsLegacy:
                    drawingObject._endAnchorPoint.Column = 0;
                    drawingObject._endAnchorPoint.ColumnOffset = rectangle.Right / chartBounds.Width;
                    drawingObject._endAnchorPoint.Row = 0;
                    drawingObject._endAnchorPoint.RowOffset = rectangle.Bottom / chartBounds.Height;
                    break;
                case Placement.Move:
                    drawingObject._endAnchorPoint.Column = 0;
                    drawingObject._endAnchorPoint.ColumnOffset = rectangle.Width;
                    drawingObject._endAnchorPoint.Row = 0;
                    drawingObject._endAnchorPoint.RowOffset = rectangle.Height;
                    break;
                // Any other placement returns true without touching either anchor.
                default:
                    return true;
            }
            // Column and Row are zeroed so the anchors are relative to the chart, not to worksheet
            // cells.
            drawingObject._startAnchorPoint.Column = 0;
            drawingObject._startAnchorPoint.ColumnOffset = rectangle.X / chartBounds.Width;
            drawingObject._startAnchorPoint.Row = 0;
            drawingObject._startAnchorPoint.RowOffset = rectangle.Y / chartBounds.Height;
            return true;
        }

        int ICompositeShape.Count => _userShapes._size;

        IShape ICompositeShape.this[int index]
        {
            get
            {
                // An out-of-range index yields null instead of throwing.
                if (index >= 0)
                {
                    int num = _userShapes._size;
                    if (index < num)
                        return _userShapes._innerArray[index];
                }
                return null;
            }
        }

        bool ICompositeShape.ContainsSelectedChild()
        {
            for (int i = 0; i < _userShapes._size; i++)
            {
                if (_userShapes._innerArray[i].Selected)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when the chart has no user shapes or none are selected. A selected
        /// composite contributes its own selected children if it has any, and otherwise itself.
        /// </summary>
        Shape[] ICompositeShape.GetSelectedChilds()
        {
            if (_userShapes._size == 0)
                return null;
            var result = new DynamicArray<Shape>(0);
            for (int i = 0; i < _userShapes._size; i++)
            {
                Shape shape = _userShapes._innerArray[i];
                if (shape.Selected)
                {
                    if (shape is ICompositeShape cs)
                    {
                        Shape[]  ss = cs.GetSelectedChilds();
                        if (ss != null)
                            result.Add(ss, 0, ss.Length);
                        else
                            result.Add(shape);
                    }
                    else
                        result.Add(shape);
                }
            }
            // An empty result is reported as null, not as an empty array.
            return result._size == 0 ? null : result.ToArray();
        }

        void ICompositeShape.Move(IShape s, double xPos, double yPos, bool autoAdjustAnchor)
        {
            // The shape is moved by xPos and yPos and kept inside the chart. A shape that is not a
            // direct child is passed on to its parent composite.
            Shape childShape = (Shape)s;
            DrawingObject parentShape = childShape.Parent;
            var drawing = WorksheetDrawing;
            var worksheet = drawing.Worksheet;
            if (parentShape == this)
            {
                // Bounds are taken at zoom 1, since beforeEdit is false, and moved to the origin.
                // The shape rectangle is then computed in the same chart-relative space that the
                // anchors use.
                GetMoveBounds(out RectangleF effectiveBounds, out double scale, autoAdjustAnchor, false);
                effectiveBounds.Location = new PointF();
                RectangleF shapeRect = CalculateRect(null, childShape, effectiveBounds, scale);
                double xShift = xPos;
                double yShift = yPos;
                // Each shift is clamped so the shape stops at the chart edge. Example: width 400,
                // shape right edge 380 and xPos 50 give xShift 20.
                if (xPos > 0 && shapeRect.Right + xShift > effectiveBounds.Width)
                    xShift = effectiveBounds.Width - shapeRect.Right;
                else if (xPos < 0 && shapeRect.X + xShift < 0)
                    xShift = -shapeRect.X;
                if (yPos > 0 && shapeRect.Bottom + yShift > effectiveBounds.Height)
                    yShift = effectiveBounds.Height - shapeRect.Bottom;
                else if (yPos < 0 && shapeRect.Y + yShift < 0)
                    yShift = -shapeRect.Y;
                shapeRect.Offset(xShift, yShift);
                var t2d = childShape.ShapeProperties._transform2D;
                double rotation = Math.Round(t2d.Rotation, MidpointRounding.AwayFromZero);
                if (t2d._flipH ^ t2d._flipV)
                    rotation = 360 - GeometryHelper.ToPositiveDegree(rotation);
                rotation = GeometryHelper.ToPositiveDegree(rotation);
                var result = rotation / 45;
                // CalculateRect returned the rotated visual box. For angles in the swapped ranges,
                // width and height are swapped back around the centre before the box is stored as
                // anchors.
                bool isRectReverse = 1 <= result && result < 3 || 5 <= result && result < 7;
                if (isRectReverse)
                {
                    var center = new PointF(shapeRect.X + shapeRect.Width / 2, shapeRect.Y + shapeRect.Height / 2);
                    double w = shapeRect.Width;
                    double h = shapeRect.Height;
                    shapeRect = new RectangleF(center.X - h / 2, center.Y - w / 2, center.X + h / 2, center.Y + w / 2);
                }
                // fitBounds is false because clamping has already been done. The return value is
                // ignored.
                UpdateDrawingObjectAnchorPoints(childShape, ref shapeRect, autoAdjustAnchor, false);
                // Connectors get the requested xPos and yPos, not the clamped shift.
                WorksheetDrawing.MoveOrLayoutConnector(childShape, xPos, yPos, autoAdjustAnchor);
            }
            else
            {
                ((ICompositeShape)parentShape).Move(s, xPos, yPos, autoAdjustAnchor);
            }

        }

        /// <summary>
        /// Provides the area a moved child must stay within, and its scale. With beforeEdit false,
        /// the scale is always 1. With beforeEdit true, the area and scale come from the painted or
        /// zoomed layout.
        /// </summary>
        private void GetMoveBounds(out RectangleF effectiveBounds, out double scale, bool autoAdjustAnchor, bool beforeEdit = false)
        {
            var drawing = WorksheetDrawing;
            var worksheet = drawing.Worksheet;
            if (worksheet.Type == _WorksheetType.Chart)
            {
                if (beforeEdit)
                {
                    // On a chart sheet before editing, the paint rectangle supplies both the
                    // bounds and the scale.
                    effectiveBounds = drawing.GetPaintRect(this, out scale);
                }
                else
                {
                    drawing.GetBoundsForChartSheet(1, out double boundsWidth, out double boundsHeight);
                    scale = 1;
                    effectiveBounds = new RectangleF(0, 0, boundsWidth, boundsHeight);
                }
            }
            else
            {
                if (beforeEdit)
                {
                    scale = 1;
                    var workbookSet = worksheet.WorkbookSet;
                    // Without an attached UI manager, the scale stays 1.
                    if (workbookSet._isUIManagerAttached)
                    {
                        var uiManager = workbookSet._uiManager;
                        var scaleDim = uiManager.GetScaleDimension(worksheet);
                        scale = scaleDim.Height;
                    }
                    var effectiveOrigBounds = drawing.GetRectangleFromAnchorPoints(null, this, autoAdjustAnchor);
                    effectiveBounds = drawing.GetRectangleFromAnchorPoints(null,
                        this, autoAdjustAnchor, true, scale);
                    // The final scale is the ratio of scaled to unscaled height. Example: 300
                    // unscaled and 450 scaled give 1.5.
                    scale = effectiveBounds.Height / effectiveOrigBounds.Height;
                }
                else
                {
                    scale = 1;
                    effectiveBounds = drawing.GetRectangleFromAnchorPoints(null, this, autoAdjustAnchor);
                }
            }
        }

        void ICompositeShape.Select(IShape s)
        {
            // Walks up to the nearest selectable ancestor. If none is found, nothing is selected.
            Shape targetShape = (Shape)s;
            while (targetShape != null && !targetShape.Selectable)
                targetShape = WorksheetDrawing.GetParentShape(targetShape);
            if (targetShape == null)
                return;
            // A chart element is selected through the chart's hit-test path. If its hit test
            // returns None, nothing happens.
            if (targetShape is ChartElementShape chartElementShape)
            {
                var t = chartElementShape.HitTest();
                if (t.Type != ChartHitTestType.None)
                {
                    Select(this._cachedChartShape, t);
                    return;
                }
            }
            else
            {
                // A plain shape is marked selected along with every Shape ancestor, so the whole
                // chain shows as selected before the UI is notified.
                targetShape.Selected = true;
                DrawingObject parent = targetShape._parent;
                while (parent != null)
                {
                    if (parent is Shape shape)
                        shape.Selected = true;
                    parent = parent._parent;
                }
                NotifyUI(false, true, true);
            }
        }

        /// <summary>
        /// Clears selection on the user shapes, the associated graphic and the chart element tree,
        /// and forgets SelectedElement.
        /// </summary>
        void ICompositeShape.Deselect(bool notify, bool deep)
        {
            // The loop bound comes from Length here, where the other loops use _size.
            int count = _userShapes.Length;
            Shape[] shapes = _userShapes._innerArray;
            for (int i = 0; i < count; i++)
                shapes[i].Deselect(false, deep);
            associatedGraphic?.Deselect(notify);
            SelectedElement = null;
            if (_cachedChartShape != null)
                DeselectShapeTree(_cachedChartShape, false);
        }

        /// <summary>
        /// Selects the shapes behind a chart hit. It returns false, leaving the selection
        /// unchanged, when the hit is None, when no shape matches, or when a selecting handler
        /// cancels.
        /// </summary>
        internal bool Select(ChartShape chartShape, ChartHitTestResult chartHitTestResult)
        {
            if (chartHitTestResult.Type == ChartHitTestType.None)
                return false;
            // FindHitShapes gives either one target or a set of targets to select together.
            FindHitShapes(chartShape, chartHitTestResult,
                out Shape target, out Shape[] multiSelectTarget);
            if (target != null || multiSelectTarget != null)
            {
                bool cancel = false;
                if (this.chartElementSelectingHandler != null)
                {
                    ChartElementSelectingEventArgs b = new ChartElementSelectingEventArgs(this, chartHitTestResult);
                    this.chartElementSelectingHandler(this, b);
                    cancel = b.Cancel;
                }
                if (!cancel)
                {
                    // The earlier selection in the chart shape is cleared just before the new one
                    // is applied, so a cancelled selection keeps the old one.
                    chartShape.Deselect(false, false);
                    if (target != null)
                        chartShape.Select(target);
                    else
                        for (int i = 0; i < multiSelectTarget.Length; i++)
                            chartShape.Select(multiSelectTarget[i]);
                    // SelectedElement is set before the selected handler runs, so the handler sees
                    // the new element.
                    SelectedElement = chartHitTestResult;
                    this.chartElementSelectedHandler?.Invoke(this, new ChartElementSelectedEventArgs(this, chartHitTestResult));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears Selected on shape and every descendant, children before their parent. When
        /// shouldDeselect is true, only the top shape's own flag is left as it is.
        /// </summary>
        private void DeselectShapeTree(Shape shape, bool shouldDeselect = false)
        {
            int num = shape._childShapes._size;
            if (num > 0)
            {
                Shape[] innerArray = shape._childShapes._innerArray;
                for (int i = 0; i < num; i++)
                    DeselectShapeTree(innerArray[i]);
            }
            if (!shouldDeselect)
                shape.Selected = false;
        }

        /// <summary>
        /// 取消選取狀態
        /// </summary>
        public bool DeselectChartElement()
        {
            // Rebuilds a hit result from the currently selected element. A null result means
            // nothing is selected, and the method returns false.
            ChartHitTestResult chartHitTestResult = ChartHitTestResult.FromElement(this);
            if (chartHitTestResult != null)
            {
                // Selection moves one level up the element hierarchy. Guarded cases come before
                // their unguarded duplicates, so case order decides which one matches.
                switch (chartHitTestResult.Type)
                {
                    // A selected legend entry falls back to the whole legend.
                    case ChartHitTestType.Legend when chartHitTestResult.Index >= 0:
                        Select(chartHitTestResult.CreateLegendHitTest(), true);
                        break;
                    case ChartHitTestType.PlotArea:
                    case ChartHitTestType.ChartTitle:
                    case ChartHitTestType.AxisUnitTitle:
                    case ChartHitTestType.DataTable:
                    case ChartHitTestType.Legend:
                        // Top-level elements pass null to the Select overload, with nothing above
                        // them to fall back to.
                        Select(null, true);
                        break;
                    case ChartHitTestType.Axis:
                    case ChartHitTestType.AxisTitle:
                    case ChartHitTestType.MajorGridlines:
                    case ChartHitTestType.MinorGridlines:
                    case ChartHitTestType.SeriesLine:
                    case ChartHitTestType.UpBars:
                    case ChartHitTestType.DownBars:
                    case ChartHitTestType.DropLines:
                    // A data point with a negative index stands for the whole series, so it falls
                    // back to the plot area like the other plot-level parts.
                    case ChartHitTestType.DataPoint when chartHitTestResult.DataPointIndex < 0:
                        Select(chartHitTestResult.CreatePlotAreaHitTest(), true);
                        break;
                    case ChartHitTestType.DataPoint:
                    case ChartHitTestType.DataLabel:
                    case ChartHitTestType.ErrorBars:
                    case ChartHitTestType.TrendLine:
                        // Point-level parts fall back to their series.
                        Select(chartHitTestResult.CreateSeriesHitTest(), true);
                        break;
                    case ChartHitTestType.TrendLineLabel:
                        Select(chartHitTestResult.CreateTrendLineHitTest(), true);
                        break;
                }
                // Types with no case change nothing but still report true.
                return true;
            }
            return false;
        }

        internal void GetSelectionShapes(ChartHitTestResult chartHitTestResult, out Shape target, out Shape[] multiSelectTarget)
        {
            // Gives the shapes that a chart hit would select, using the same lookup as Select,
            // without changing selection or raising events.
            FindHitShapes(_cachedChartShape, chartHitTestResult, out target, out multiSelectTarget);
        }
    }
}
