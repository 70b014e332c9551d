/*
 * Keeps a sheet's ordered list of drawing shapes together with a name list that runs index for
 * index beside it, and builds every new chart, picture, auto shape, connector, group, text box and
 * comment shape with a free name before inserting it. Events raised by the sheet's drawing objects
 * send row and column edits into chart series refreshes and into moving and resizing shapes
 * according to their placement. When saving, the shapes are turned into drawing models and VML
 * parts. When loading, shapes and comments are rebuilt from those models and given theme styles.
 * Lookup by name, id or cell, removal, used-range measuring and copy-paste tiling all run over the
 * same list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Excel.Resources;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Public count, integer indexing and enumeration all go through the cached visible list, which
    /// leaves out GraphicFrameShape entries. ShapeList, name lookup and the save, load and event
    /// handlers work on the full list.
    /// </summary>
    internal class ShapeCollection2 : ChartObjectHolder, IEnumerable<ShapeBase>, IEnumerable
    {
        // 图形对象集合
        private readonly List<ShapeBase> shapes = new List<ShapeBase>();

        // ShapeName集合
        private readonly List<string> shapeNames = new List<string>();


        // 可见图形对象缓存
        private List<ShapeBase> visibleShapes;
        /// <summary>
        /// Count of the full list when the visible cache was last built. If the counts differ, the
        /// cache is rebuilt even when nobody set isVisibleDirty.
        /// </summary>
        private int cachedCount = 0;
        /// <summary>
        /// Internal so that code outside this class that changes a shape's membership can force the
        /// visible cache to be rebuilt on its next read.
        /// </summary>
        internal bool isVisibleDirty = false;

        // 下一个Shape.Id
        private int nextShapeId;

        // 所属工作表
        private readonly DrawingContext sheet;

        // 缺省构造函数
        public ShapeCollection2(DrawingContext owner)
        {
            // The handlers do not match the event names one to one: ShapeAdded runs the
            // multi-range placement pass, ShapeRemoved runs the single-range pass, and ShapeMoved
            // runs the number-format chart refresh.
            sheet = owner;
            owner.DrawingObjects.ShapeAdded += OnShapesChanged;
            owner.DrawingObjects.ShapeRemoved += OnItemChanged;
            owner.DrawingObjects.ShapeMoved += OnRangeChanged;
        }

        // 所属工作表
        internal DrawingContext Sheet
        {
            get { return sheet; }
        }

        // 图形对象集合（不含图形框架）
        private List<ShapeBase> VisibleShapes
        {
            get
            {
                // The cache is rebuilt lazily, on first use, after an explicit dirty mark, or
                // after any change in list length.
                if (visibleShapes == null || isVisibleDirty == true || shapes.Count != cachedCount)
                {
                    cachedCount = this.shapes.Count;
                    visibleShapes = BuildVisibleShapes();
                    isVisibleDirty = false;
                }
                return visibleShapes;
            }
        }

        // 图形对象集合（获取所有图形）
        internal List<ShapeBase> ShapeList
        {
            get { return shapes; }
        }

        // 图形对象集合（shape Name）
        internal List<string> ShapeNames
        {
            get { return shapeNames; }
        }

        // 图形对象数量
        public int Count
        {
            // Counts visible shapes only, so it is smaller than ShapeList.Count whenever graphic
            // frames are present.
            get { return VisibleShapes.Count; }
        }

        // Shape的枚举类型
        public virtual AutoShapeType AutoShapeType
        {
            get
            {
                // The getter always returns None and the setter ignores what it is given.
                return AutoShapeType.None;
            }
            set { }
        }

        // 获取不含图形框架的对象集合
        private List<ShapeBase> BuildVisibleShapes()
        {
            var result = new List<ShapeBase>();
            foreach (var shape in shapes)
            {
                // Only top-level entries are tested, so a graphic frame nested inside a group
                // still counts as part of that group.
                if (!(shape is GraphicFrameShape))
                    result.Add(shape);
            }
            return result;
        }

        // 获取已使用范围
        internal CellRange4 GetUsedRange(UsedRangeType type, CellRange4? limit, UsedRangeOptions options = UsedRangeOptions.Default)
        {
            // Each candidate's anchor rectangle is clipped, rotated and mapped back to cells, and
            // the cell regions are gathered in an IntervalList. The result is CellRange4.Empty
            // when no region is left.
            var candidates = this.FilterShapesByType(type);
            var usedRange = CellRange4.Empty;
            int minRow = int.MaxValue;
            int maxRow = int.MinValue;
            int minColumn = int.MaxValue;
            int maxColumn = int.MinValue;
            IntervalList regions = new IntervalList();
            foreach (var shape in candidates)
            {
                // In Json mode, shapes that cannot resize add nothing to the used range.
                if (options == UsedRangeOptions.Json && !shape.CanResize)
                    continue;
                var top = shape.GetRowPosition(shape.FromRowIndex, shape.FromRowOffset);
                var left = shape.GetColumnPosition(shape.FromColumnIndex, shape.FromColumnOffset);
                var bottom = shape.GetRowPosition(shape.ToRowIndex, shape.ToRowOffset);
                var right = shape.GetColumnPosition(shape.ToColumnIndex, shape.ToColumnOffset);
                // Math.Abs keeps the size positive even when the To anchor lies before the From
                // anchor. Anchors that collapse to zero width or height are skipped.
                var anchorRect = new DoubleRect(left, top, Math.Abs(right - left), Math.Abs(bottom - top));
                if (anchorRect.Width <= 0 || anchorRect.Height <= 0)
                    continue;
                // The shape's own sheet rectangle is clipped to its anchor box, and that result is
                // then enlarged to cover its rotation.
                var clipped = shape.ComputeClippedBounds(anchorRect, new DoubleRect(shape.Left, shape.Top, shape.Width, shape.Height));
                var rotated = shape.ComputeRotatedBounds(clipped);
                // Graphics mode counts only shapes with both IsUnlocked and IsLocked2 set, and
                // uses their RotatedBoundingBox with Pdf metrics. Every other mode uses the
                // clipped, rotated rectangle with Screen metrics.
                if (options == UsedRangeOptions.Graphics)
                {
                    if (shape.IsUnlocked && shape.IsLocked2)
                    {
                        var boundingBox = shape.RotatedBoundingBox;
                        var boxCells = sheet.GetCellRectangle(boundingBox, ExportFormat.Pdf);
                        regions.AddRegion(boxCells);
                    }
                }
                else
                {
                    var cells = sheet.GetCellRectangle(rotated, ExportFormat.Screen);
                    regions.AddRegion(cells);
                }
            }
            // Regions outside the limit are trimmed off before the overall bounds are read.
            if (limit != null)
                regions.KeepOnly(limit.Value);
            if (!regions.IsEmpty)
            {
                // The min and max values start at their sentinels, so this block just copies the
                // bounds of the gathered regions.
                var extent = regions.Bounds;
                minRow = Math.Min(minRow, extent.FirstRow);
                maxRow = Math.Max(maxRow, extent.EndRow);
                minColumn = Math.Min(minColumn, extent.FirstColumn);
                maxColumn = Math.Max(maxColumn, extent.EndColumn);
            }
            if (minRow != int.MaxValue && maxRow != int.MinValue)
            {
                // The count is EndRow minus FirstRow. For example, FirstRow 2 and EndRow 5 give
                // Row 2 and RowCount 3. The column block below works the same way.
                usedRange.Row = minRow;
                usedRange.RowCount = maxRow - minRow;
            }
            if (minColumn != int.MaxValue && maxColumn != int.MinValue)
            {
                usedRange.Column = minColumn;
                usedRange.ColumnCount = maxColumn - minColumn;
            }
            return usedRange;
        }

        // 按照类型的筛选条件，重新构造Shape集合
        private List<ShapeBase> FilterShapesByType(UsedRangeType type)
        {
            // 全部添加
            if ((type & UsedRangeType.Chart) == UsedRangeType.Chart &&
                (type & UsedRangeType.Comment) == UsedRangeType.Comment &&
                (type & UsedRangeType.Slicer) == UsedRangeType.Slicer &&
                (type & UsedRangeType.Shape) == UsedRangeType.Shape &&
                (type & UsedRangeType.Picture) == UsedRangeType.Picture)
                return shapes;

            // 筛选
            var types = new List<ShapeType>();
            if ((type & UsedRangeType.Chart) == UsedRangeType.Chart)
                types.Add(ShapeType.Chart);
            if ((type & UsedRangeType.Comment) == UsedRangeType.Comment)
                types.Add(ShapeType.Comment);
            if ((type & UsedRangeType.Slicer) == UsedRangeType.Slicer)
                types.Add(ShapeType.Slicer);
            // The Shape flag covers three shape types: auto shapes, groups and form controls.
            if ((type & UsedRangeType.Shape) == UsedRangeType.Shape)
            {
                types.Add(ShapeType.AutoShape);
                types.Add(ShapeType.Group);
                types.Add(ShapeType.FormControl);
            }
            if ((type & UsedRangeType.Picture) == UsedRangeType.Picture)
            {
                types.Add(ShapeType.Picture);
            }

            // For example, Chart|Picture selects only Chart and Picture entries, kept in list
            // order. Children of groups are not tested by their own type.
            List<ShapeBase> result = new List<ShapeBase>();
            foreach (var shape in shapes)
            {
                if (types.Contains(shape.Type))
                    result.Add(shape);
            }
            return result;
        }

        private void OnRangeChanged(object sender, RangeChangedArgs e)
        {
            // Runs only when the applied style includes a number-format part, because only then
            // can a chart's first series need new data.
            if (e.Target != null && (e.Target.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode)
            {
                foreach (var shape in shapes)
                {
                    // Only top-level charts are updated. Charts inside groups are not reached.
                    if (shape is ChartShape)
                    {
                        var chart = (ChartShape)shape;
                        chart.Extension.SeriesCollection.UpdateFirstSeriesData(e.Items, e.Target);
                    }
                }
            }
        }

        /// <summary>
        /// Every shape, charts and comments included, also goes through ApplyPlacement after its
        /// type-specific update.
        /// </summary>
        private void OnShapesChanged(object sender, ShapesChangedArgs e)
        {
            foreach (var shape in shapes)
            {
                if (shape is ChartShape)
                {
                    var chart = (ChartShape)shape;
                    chart.Extension.SeriesCollection.RefreshSeries(e.Items);
                }
                else if (shape is CommentShape)
                {
                    // Comment shapes react only to hide and unhide edits. Insert and delete are
                    // left to ApplyPlacement.
                    if (e.Kind == EditKind.Hidden || e.Kind == EditKind.UnHidden)
                        ((CommentShape)shape).ApplyVisibility(e.Items, e.Kind);
                }

                // 设置放置属性
                ApplyPlacement(e, shape);
            }

        }

        // 调整Shape的大小位置（放置属性）
        private void ApplyPlacement(ShapesChangedArgs args, ShapeBase shape)
        {
            if (shape == null) return;
            // Group children are placed first, and the group itself is then placed by its own
            // ObjectPlacement.
            if (shape is GroupShape)
            {
                foreach (var child in shape.GroupItems.Children)
                {
                    this.ApplyPlacement(args, child);
                }
            }

            // The rectangle is taken before any adjustment so the picture crop can be rescaled by
            // the ratio of new size to old size.
            var oldSheetRect = new DoubleRect(shape.Left, shape.Top, shape.Width, shape.Height);

            // The default placement moves and resizes with the cells.
            if (shape.ObjectPlacement == default(Placement)) // 默认
            {
                ICrop crop = null;
                if (shape is PictureShape)
                {
                    crop = shape.PictureFormat.Crop;
                }

                if (args.Kind == EditKind.Insert)
                    shape.AdjustForInsertedRanges(args.Items, shape.ObjectPlacement);
                else if (args.Kind == EditKind.Delete)
                    shape.AdjustForDeletedRanges(args.Items, shape.ObjectPlacement);

                // cx chosen as IsCalculating: the template-processing flag WorkbookTask sets on the
                // Model; its EndProcessing refreshes these shapes once it is cleared.
                if (!sheet.WorkbookModel.Model.IsCalculating)
                {
                    shape.RefreshPointsAndSize();
                }
                if (crop != null)
                {
                    // Each crop value is scaled by new size over old size. For example, an offset
                    // of 10 with the width going from 100 to 150 becomes 15.
                    crop.PictureOffsetX = crop.PictureOffsetX / oldSheetRect.Width * shape.Width;
                    crop.PictureOffsetY = crop.PictureOffsetY / oldSheetRect.Height * shape.Height;
                    crop.PictureWidth = crop.PictureWidth / oldSheetRect.Width * shape.Width;
                    crop.PictureHeight = crop.PictureHeight / oldSheetRect.Height * shape.Height;
                }
            }
            else if (shape.ObjectPlacement == Placement.FreeFloating) // 自由浮动
            {
                // A free-floating shape keeps its sheet coordinates. Only its cell anchors are
                // worked out again from them.
                shape.SetAnchorsFromRect(shape.Top, shape.Left, shape.Height, shape.Width);
            }
            else if (shape.ObjectPlacement == Placement.Move) // 随单元格移动
            {
                if (args.Kind == EditKind.Insert)
                    shape.AdjustForInsertedRanges(args.Items, shape.ObjectPlacement);
                else if (args.Kind == EditKind.Delete)
                    shape.AdjustForDeletedRanges(args.Items, shape.ObjectPlacement);
                // The shape moves with the cells and then recomputes its To cells, so it keeps its
                // size.
                shape.UpdatePointsFromCells();
                shape.UpdateToCells();
            }
        }

        /// <summary>
        /// Handles one range at a time. Default placement always calls RefreshPointsAndSize here,
        /// without the IsCalculating check, and group children are not visited one by one.
        /// </summary>
        private void OnItemChanged(object sender, ItemChangedArgs e)
        {
            foreach (var shape in shapes)
            {
                if (shape is ChartShape)
                {
                    var chart = (ChartShape)shape;
                    // The single edited range is wrapped in a list so the same RefreshSeries entry
                    // point as the multi-range handler can be used.
                    chart.Extension.SeriesCollection.RefreshSeries(new List<CellRange4>() { e.Item });
                }

                // 设置放置属性
                ShapeBase current = shape;
                if (current == null) continue;
                if (current.ObjectPlacement == default(Placement)) // 默认
                {
                    if (e.Kind == EditKind.Insert)
                        current.AdjustForInsertedRange(e.Item, e.IsVisible, current.ObjectPlacement);
                    else if (e.Kind == EditKind.Delete)
                        current.AdjustForDeletedRange(e.Item, e.IsVisible, current.ObjectPlacement);

                    current.RefreshPointsAndSize();
                    // continue skips the placement branches below, which apply only to non-default
                    // placements.
                    continue;
                }
                if (current.ObjectPlacement == Placement.FreeFloating) // 自由浮动
                {
                    current.SetAnchorsFromRect(current.Top, current.Left, current.Height, current.Width);
                }
                else if (current.ObjectPlacement == Placement.Move) // 随单元格移动
                {
                    if (e.Kind == EditKind.Insert)
                        current.AdjustForInsertedRange(e.Item, e.IsVisible, current.ObjectPlacement);
                    else if (e.Kind == EditKind.Delete)
                        current.AdjustForDeletedRange(e.Item, e.IsVisible, current.ObjectPlacement);
                    // Unlike the multi-range handler, the Move branch here does not call
                    // UpdateToCells afterward.
                    current.UpdatePointsFromCells();
                }
            }
        }

        internal string NextShapeName(string shapeNamePrefix)
        {
            // Names are checked against the collection's own name list, so names in other sheets
            // are not considered.
            return NextUniqueName(shapeNamePrefix, shapeNames);
        }

        internal string NextUniqueName(string shapeNamePrefix, List<string> names)
        {
            // Numbering starts at the list size plus one and goes up until the name is free. For
            // example, with ["Chart 1", "Picture 2"] and the prefix "Chart ", it tries "Chart 3"
            // first. Matching is exact and case-sensitive.
            var offset = names.Count + 1;
            string name;
            do
            {
                var index = offset++;
                name = shapeNamePrefix + index;
            } while (names.Contains(name));
            return name;
        }

        internal string NextAutoShapeName(AutoShapeType type)
        {
            // The prefix is the enum member's name followed by a space.
            return NextUniqueName(type.ToString() + " ", shapeNames);
        }

        /// <summary>
        /// Same as NextAutoShapeName, but checks against a caller-supplied name list instead of
        /// this collection's.
        /// </summary>
        internal string NextAutoShapeNameIn(AutoShapeType type, List<string> names)
        {
            return NextUniqueName(type.ToString() + " ", names);
        }

        internal string NextChartName()
        {
            return NextShapeName("Chart ");
        }

        internal string NextCommentName()
        {
            return NextShapeName("Comment ");
        }

        internal string NextThreadedCommentName()
        {
            return NextShapeName("CommentThreaded ");
        }

        internal string NextSlicerName()
        {
            return NextShapeName("Slicer ");
        }

        internal string NextPictureName(bool isSvg = false)
        {
            // SVG images are named with the "Graphic " prefix instead of "Picture ".
            if (isSvg)
                return NextShapeName("Graphic ");
            return NextShapeName("Picture ");
        }

        internal string NextGroupName()
        {
            return NextShapeName("Group ");
        }

        internal string NextConnectorName(ConnectorType type)
        {
            return NextConnectorNameIn(type, shapeNames);
        }

        internal string NextConnectorNameIn(ConnectorType type, List<string> names)
        {
            // Any connector type other than Elbow, Curve or the default leaves the prefix empty,
            // so the name becomes a space followed by a number.
            string prefix = "";
            if (type == ConnectorType.Elbow)
            {
                prefix = "Elbow Connector";
            }
            else if (type == ConnectorType.Curve)
            {
                prefix = "Curved Connector";
            }
            else if (type == default(ConnectorType))
            {
                prefix = "Straight Arrow Connector";
            }
            return NextUniqueName(prefix + " ", names);
        }

        public void AssignZOrderAscending()
        {
            // Ids start at 2 and go up in list order. A group's children are numbered before the
            // group. For example, [A, Group{B, C}, D] gives A=2, B=3, C=4, Group=5, D=6.
            nextShapeId = 2;
            foreach (var x in this.shapes)
            {
                AssignShapeId(x);
            }
        }

        public void AssignZOrderDescending()
        {
            // Same numbering walk as the ascending version, but counting up from -1000000.
            nextShapeId = -1000000;
            foreach (var x in this.shapes)
            {
                AssignShapeId(x);
            }
        }

        private void AssignShapeId(ShapeBase shape)
        {
            if (shape is GroupShape)
            {
                AssignGroupShapeIds(shape.GroupItems);
                ((GroupShape)shape).ShapeId = nextShapeId++;
            }
            else
            {
                // Form controls keep their current id and do not use up a number.
                if (shape.Type == ShapeType.FormControl) return;
                shape.ShapeId = nextShapeId++;
            }
        }

        private void AssignGroupShapeIds(ShapeCollection items)
        {
            foreach (var child in items)
            {
                AssignShapeId(child);
            }
        }

        /// <summary>
        /// Connector formats are applied to top-level connectors and, through recursion, to
        /// connectors at any group depth.
        /// </summary>
        private void ApplyConnectorFormats(WorkbookContext3 context)
        {
            foreach (var shape in shapes)
            {
                if (shape is GroupShape)
                {
                    ApplyGroupConnectorFormats(shape as GroupShape, context);
                }
                else if (shape is ConnectorShape)
                {
                    ((ConnectorShape)shape).ApplyConnectorFormat(context);
                }
            }
        }

        private void ApplyGroupConnectorFormats(ShapeBase group, WorkbookContext3 context)
        {
            foreach (var child in group.GroupItems)
            {
                if (child is GroupShape)
                {
                    ApplyGroupConnectorFormats(child, context);
                }
                else if (child is ConnectorShape)
                {
                    ((ConnectorShape)child).ApplyConnectorFormat(context);
                }
            }
        }

        private ShapeBase FindInChart(ChartShape chart, string name)
        {
            // Searches the shapes held inside a chart's extension, going down into nested groups.
            // The first match in depth-first order is returned.
            foreach (var shape in chart.Extension.Extension)
            {
                if (shape.Name == name)
                    return shape;
                if (shape is GroupShape)
                {
                    var found = FindInGroup(shape, name);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        private ShapeBase FindInGroup(ShapeBase group, string name)
        {
            // A child's own name is checked before its descendants, so the nearest match found
            // depth-first wins.
            foreach (var child in group.GroupItems)
            {
                if (child.Name == name)
                    return child;
                if (child is GroupShape)
                {
                    var found = FindInGroup(child, name);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        private ShapeBase FindInGroupById(ShapeBase group, int id)
        {
            foreach (var child in group.GroupItems)
            {
                // Matches on ShapeId, going down through nested groups in the same order as the
                // name search.
                if (child.ShapeId == id)
                    return child;
                if (child is GroupShape)
                {
                    var found = FindInGroupById(child, id);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        internal bool HasUnlockedShapes
        {
            get
            {
                // Walks visible top-level shapes and is true as soon as one has CanMove false.
                foreach (var x in this)
                {
                    if (!x.CanMove) return true;
                }
                return false;
            }
        }

        /// <summary>True when a shape is a VML picture (a signature line); the writer saves those in their own VML part.</summary>
        internal bool HasVmlPictures
        {
            get
            {
                // Only visible top-level shapes are checked. Group children are not.
                foreach (var x in this)
                {
                    if (x is PictureShape2) return true;
                }
                return false;
            }
        }

        internal void UpdateVmlDrawing(WorkbookContext3 context, int drawingIndex)
        {
            // Drawing items are cleared and rebuilt from scratch on every call, so this must run
            // before the writer reads them.
            var p = sheet.DrawingObjects;
            p.ShapeItems.Clear();

            var vml_shapes = sheet.ny.Drawings.ShapeGroups;
            var vml_comments = sheet.ju.Drawings.ShapeGroups;
            var vml_layouts = sheet.DrawingObjects.Layout.ShapeGroups;

            // VML groups of the default drawing kind are dropped so they can be regenerated below.
            // The loop runs backward so RemoveAt does not shift entries that have not been visited
            // yet.
            for (int j = vml_shapes.Count - 1; j >= 0; j--)
            {
                if (vml_shapes[j].DrawingKind == default(VmlDrawingKind))
                {
                    vml_shapes.RemoveAt(j);
                }
            }
            for (int j = vml_comments.Count - 1; j >= 0; j--)
            {
                if (vml_comments[j].DrawingKind == default(VmlDrawingKind))
                {
                    vml_comments.RemoveAt(j);
                }
            }

            // Ids are assigned first, because the models created below carry each shape's ShapeId.
            AssignZOrderAscending();
            VmlDrawing3 vml_shapes_currentpart = null;
            VmlDrawing3 vml_comments_currentpart = null;
            VmlDrawing3 vml_otherpart = null;
            // One-based counter given to each linked picture in turn.
            int ole_objs_count = 1;

            if (sheet.IsChartSheet)
            {
                ShapeBase chart = null; // 查找到的第一个有效图表对象
                foreach (var x in shapes)
                {
                    // A chart sheet writes only the first full-sheet chart. All other shapes are
                    // left out.
                    if (x is ChartShape && x.IsFullSheet)
                    {
                        chart = (ChartShape)x;
                        break;
                    }
                }

                if (chart == null)
                {
                    // A chart sheet with no full-sheet chart cannot be saved, so this throws
                    // instead of writing an empty drawing.
                    throw new InvalidOperationException(ResourceStrings.ExceptionChartSheetHasNoChart2);
                }

                p.ShapeItems.Add(chart.Create(context, true));
                return;
            }

            foreach (var atem in shapes)
            {
                // A picture with a reference gets a VML entry here and, if it can move, a normal
                // drawing model further down as well. The two checks are separate.
                if (atem is PictureShape ole)
                {
                    if (ole.HasPictureReference)
                    {
                        // A single linked-picture part is created lazily and added to the layout
                        // list the first time one is needed.
                        if (vml_otherpart == null)
                        {
                            vml_otherpart = new VmlDrawing3();
                            vml_otherpart.DrawingKind = VmlDrawingKind.LinkedPictureVmlDrawing;
                            vml_layouts.Add(vml_otherpart);
                        }
                        var ole_vml = ole.CreateLinkedPictureShape(ole_objs_count, vml_otherpart, drawingIndex);
                        ole_objs_count++;
                        // After the lazy add, the last layout entry is that linked-picture part.
                        vml_layouts[vml_layouts.Count - 1].Shapes.Add(ole_vml);
                    }
                }

                // 将批注加入保存列表
                if (atem is CommentShape)
                {
                    CommentShape vcom = (atem as CommentShape);
                    CommentShapeData cmtresult = ((IConverter<CommentShapeData>)vcom).Create(context, true);
                    // The first comment starts a new VML part at the end of the shape-group list.
                    // Later comments are added to whatever part is last in that list.
                    if (vml_shapes_currentpart == null)
                    {
                        vml_shapes_currentpart = new VmlDrawing3();
                        vml_shapes_currentpart.Shapes.Add(cmtresult.Model);
                        vml_shapes.Add(vml_shapes_currentpart);
                    }
                    else
                    {
                        vml_shapes[vml_shapes.Count - 1].Shapes.Add(cmtresult.Model);
                    }
                    // The anchors produced by the conversion are copied back into the note's text
                    // runs.
                    vcom.Note.TextRuns = cmtresult.Anchors;
                }
                else if (atem is ThreadedCommentShape)
                {
                    ThreadedCommentEnvelope tcmt = ((IConverter<ThreadedCommentEnvelope>)(atem as ThreadedCommentShape)).Create(context, true);
                    // Threaded comments follow the same first-part-then-append pattern, and also
                    // add to the last entry of the shape-group list.
                    if (vml_comments_currentpart == null)
                    {
                        vml_comments_currentpart = new VmlDrawing3();
                        vml_comments_currentpart.Shapes.Add(tcmt.Data);
                        vml_shapes.Add(vml_comments_currentpart);
                    }
                    else
                    {
                        vml_shapes[vml_shapes.Count - 1].Shapes.Add(tcmt.Data);
                    }
                }
                else if (atem.CanMove)
                {
                    var model = atem.Create(context, true);
                    p.ShapeItems.Add(model);
                }
            }
        }

        internal void SyncCommentShapes(WorkbookContext3 context)
        {
            // Loaded drawing items are turned into shapes and appended. Items for which no shape
            // is created are skipped.
            foreach (var ct in sheet.DrawingObjects.ShapeItems)
            {
                var f = AutoShapeGeometryMap.CreateDrawingObject(sheet, ct, null);
                if (f != null)
                {
                    this.AppendShape(f);
                }
            }

            bool havech = false;
            // havech records whether any overlay shape exists. Comment shapes inserted below use
            // it to decide whether they go before the first overlay or at the end.
            foreach (var ct in this.shapes)
            {
                if (ct.IsOverlay)
                {
                    havech = true;
                    break;
                }
            }

            // Built once, keyed by range text, so each VML shape can be matched by building the
            // same key from its cell.
            var NewComDic = this.BuildCommentMap();
            foreach (var x in sheet.ny.Drawings.ShapeGroups)
            {
                // add comment here
                foreach (var ch in x.Shapes)
                {
                    var cfn = new CellRange4(ch.Row, ch.Column, 1, 1).ToString();
                    // A VML shape becomes a note only if its cell has a comment and its client
                    // data text is "Note".
                    if (NewComDic.ContainsKey(cfn) && ch.ClientInfo?.Text == "Note")
                    {
                        var note = NewComDic[cfn];
                        var com = new CommentShape(sheet, note);
                        ((IConverter<CommentShapeData>)com).Apply(new CommentShapeData() { Model = ch, Anchors = note.TextRuns }, sheet.Workbook);
                        this.InsertShape(com, havech);
                    }
                }
            }

            foreach (var x in sheet.ny.Drawings.ShapeGroups)
            {
                foreach (var ch in x.Shapes)
                {
                    // Threaded comments are matched by the VML shape's row and column with a
                    // linear scan for each VML shape.
                    var tcm = this.FindThreadedComment(ch.Row, ch.Column);
                    if (tcm != null)
                    {
                        var com = new ThreadedCommentShape(sheet, tcm);
                        ((IConverter<ThreadedCommentEnvelope>)com).Apply(new ThreadedCommentEnvelope() { Data = ch, Key = tcm.Id }, sheet.Workbook);
                        this.InsertShape(com, havech);
                    }
                }
            }

            // Connector formats and theme styles are applied only after all shapes, comments
            // included, are in the list.
            ApplyConnectorFormats(context);
            // The theme's format scheme styles; a built-in theme here carries no format scheme.
            var AllThemes = sheet.Palette.Styles.ThemeSettings.FormatScheme?.Styles;

            foreach (var f in shapes)
            {
                // ShapeBase Local Fill
                this.ApplyThemeStyles(AllThemes, f, context);
            }

        }

        private void ApplyThemeStyles(FormatStyleLists styles, ShapeBase shape, WorkbookContext3 context)
        {
            // Groups take no style themselves. Only leaf shapes at any depth are styled.
            if (shape is GroupShape)
            {
                foreach (var child in shape.GroupItems)
                {
                    this.ApplyThemeStyles(styles, child, context);
                }
                return;
            }
            else
            {
                // Shapes whose style reference was not loaded keep their fill and line exactly as
                // they are.
                if (!shape.StyleReference.IsLoaded)
                    return;
                var fill = shape.StyleReference;
                // Fill codes 0 and 1000 clear the fill color. Other codes point into the theme
                // lists.
                if (fill.FillType == 0 || fill.FillType == 1000)
                {
                    var x = (SolidColorFormat)fill.FillFormat.Color;
                    x.Detach();
                    fill.FillFormat.Color.ColorType = SolidColorType.None;
                    x.Reset();
                }
                else if (styles != null)
                {
                    // Codes 2 to 999 select FillStyles[code-1]. For example, 3 selects
                    // FillStyles[2]. Codes 1 and 1001 leave the fill alone, and nothing is applied
                    // when the theme has no format scheme.
                    if (fill.FillType < 1000 && fill.FillType != 1)
                    {
                        fill.FillFormat.ApplyShapeFill((styles.FillStyles[fill.FillType - 1] as ChartElement2), context, true);
                    }
                    if (fill.FillType > 1001)
                    {
                        // Codes above 1001 drop 1000 and select from EffectStyles. For example,
                        // 1003 gives tm 3 and EffectStyles[2].
                        var tm = fill.FillType - 1000;
                        fill.FillFormat.ApplyShapeFill((styles.EffectStyles[tm - 1] as ChartElement2), context, true);
                    }
                }

                var cc = fill.LineType;
                // Line code 0 clears the line color and ends the method. Any other code applies
                // the result of Clone() on LineStyles[code-1].
                if (cc == 0)
                {
                    var x = (SolidColorFormat)fill.LineFormat.Color;
                    x.Detach();
                    fill.LineFormat.Color.ColorType = SolidColorType.None;
                    x.Reset();
                    return;
                }
                else if (styles != null)
                {
                    fill.LineFormat.ApplyFormatOptionally((styles.LineStyles[cc - 1] as ChartSeriesOptions3).Clone(), context, true);
                }
            }
        }

        private Comment2 FindComment(int row, int column)
        {
            // Returns the first comment whose range starts at the given cell, or null.
            foreach (Comment2 xc in sheet.Comments)
            {
                if (xc.Range.Row == row)
                {
                    if (xc.Range.Column == column)
                    {
                        return xc;
                    }
                }
            }
            return null;
        }

        private Dictionary<string, Comment2> BuildCommentMap()
        {
            var cd = new Dictionary<string, Comment2>();
            foreach (Comment2 xc in sheet.Comments)
            {
                // If two comments share a range text, the first one is kept.
                if (!cd.ContainsKey(xc.Range.ToString()))
                {
                    cd.Add(xc.Range.ToString(), xc);
                }
            }
            return cd;
        }

        private IThreadedCommentData FindThreadedComment(int row, int column)
        {
            // Returns the first threaded comment whose address starts at the given cell, or null.
            foreach (IThreadedCommentData tc in sheet.CommentsThreaded)
            {
                if (tc.Address.Row == row)
                {
                    if (tc.Address.Column == column)
                    {
                        return tc;
                    }
                }
            }
            return null;
        }

        // 根据名称查找Shape对象
        internal ShapeBase FindShapeByName(string name)
        {
            // For each top-level shape in list order, its own name is checked first, then shapes
            // inside a chart, then group children. The first hit is returned, and null if none
            // matches.
            foreach (var shape in shapes)
            {
                if (shape.Name == name)
                    return shape;
                if (shape is ChartShape)
                {
                    var found = FindInChart(shape as ChartShape, name);
                    if (found != null)
                        return found;
                }
                if (shape is GroupShape)
                {
                    var child = FindInGroup(shape, name);
                    if (child != null)
                        return child;
                }
            }
            return null;
        }

        // 根据ID查找Shape对象
        internal ShapeBase FindShapeByZOrder(int id)
        {
            // Searches top-level shapes and group children by ShapeId. Shapes inside charts are
            // not searched.
            foreach (var shape in shapes)
            {
                if (shape.ShapeId == id)
                    return shape;
                if (shape is GroupShape)
                {
                    var found = FindInGroupById(shape, id);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        // 从排版对象中移除Shape
        internal void RemoveShape(ShapeBase shape)
        {
            // A grouped child is removed only from its parent group. The top-level lists and the
            // cache are left unchanged.
            if (shape.Parent != null)
            {
                shape.Parent.GroupItems.RemoveChild(shape);
                return;
            }
            // A top-level removal updates both lists and marks the visible cache dirty.
            shapes.Remove(shape);
            isVisibleDirty = true;
            shapeNames.Remove(shape.Name);
        }

        // 根据行列号查找批注对象
        internal ShapeBase FindCommentShapeByCell(int row, int column)
        {
            // Matches the note range's starting row and column and returns the first such comment
            // shape, or null.
            foreach (var shape in shapes)
            {
                var comment = shape as CommentShape;
                if (comment != null)
                {
                    if (comment.Note.Range.Row == row)
                    {
                        if (comment.Note.Range.Column == column)
                        {
                            return shape;
                        }
                    }
                }
            }
            return null;
        }

        // 删除指定行列的批注对象
        internal void RemoveCommentShapesAt(int row, int column)
        {
            if (shapes == null) return;
            for (int i = 0; i < shapes.Count; i++)
            {
                var x = shapes[i] as CommentShape;
                if (x != null)
                {
                    if (x.Note.Range.Row == row)
                    {
                        if (x.Note.Range.Column == column)
                        {
                            this.RemoveShape(x);
                        }
                    }
                }
            }
        }

        internal ShapeBase AddCommentShape(Comment2 comment, string text, string name = null)
        {
            // A null or empty name is replaced by the next free "Comment " name.
            ShapeBase shape = new CommentShape(sheet, string.IsNullOrEmpty(name) ? NextCommentName() : name, comment, text);
            this.AppendShape(shape);
            return shape;
        }

        // 根据行列号查找ThreadedComment对象
        internal ShapeBase FindThreadedCommentShapeAt(int row, int column)
        {
            foreach (var shape in shapes)
            {
                var threaded = shape as ThreadedCommentShape;
                if (threaded != null)
                {
                    if (threaded.ThreadedComment.Address.Row == row)
                    {
                        if (threaded.ThreadedComment.Address.Column == column)
                        {
                            return shape;
                        }
                    }
                }
            }
            return null;
        }

        // 删除指定行列的ThreadedComment对象
        internal void RemoveThreadedCommentShapesAt(int row, int column)
        {
            if (shapes == null) return;
            for (int i = 0; i < shapes.Count; i++)
            {
                var x = shapes[i] as ThreadedCommentShape;
                if (x != null)
                {
                    if (x.ThreadedComment.Address.Row == row)
                    {
                        if (x.ThreadedComment.Address.Column == column)
                        {
                            this.RemoveShape(x);
                            this.shapeNames.Remove(x.Name);
                        }
                    }
                }
            }
        }

        internal ShapeBase AddThreadedCommentShape(IThreadedCommentData comment, string text, string name = null)
        {
            // A null or empty name is replaced by the next free "CommentThreaded " name.
            ShapeBase shape = new ThreadedCommentShape(sheet, string.IsNullOrEmpty(name) ? NextThreadedCommentName() : name, comment, text);
            this.AppendShape(shape);
            return shape;
        }

        internal void ResetRangeOverlap(IEnumerable<CellRange4> ranges)
        {
            // The loop runs backward because DeleteIfOverlaps may take the shape out of this list.
            for (int i = shapes.Count - 1; i >= 0; i--)
            {
                this.shapes[i].DeleteIfOverlaps(ranges);
            }
        }

        internal void TileShapesAcrossRange(CellRange4 source, CellRange4 destination, DrawingContext target, bool isCut = false)
        {
            // The repeat counts use integer division, so a remainder is ignored. For example, a
            // 2x3 source into a 5x7 destination pastes 2x2 copies, at column offsets 0 and 3 and
            // row offsets 0 and 2. A source with zero rows or columns makes the division throw.
            int row = destination.RowCount / source.RowCount;
            int col = destination.ColumnCount / source.ColumnCount;
            for (int e = 0; e < row; e++)
            {
                for (int f = 0; f < col; f++)
                {
                    int g = destination.Row + source.RowCount * e;
                    int h = destination.Column + source.ColumnCount * f;
                    this.PasteShapesAt(source, g, h, target, isCut);
                }
            }
        }

        internal void PasteShapesAt(CellRange4 source, int row, int column, DrawingContext target, bool isCut = false)
        {
            // The count is captured first, so shapes pasted into this same sheet during the loop
            // are not visited again.
            var ti = shapes.Count;
            List<ShapeBase> tcs = new List<ShapeBase>();
            for (int ta = 0; ta < ti; ta++)
            {
                ShapeBase tcm = shapes[ta];
                var cfn = new List<CellRange4>();
                // Comments are matched by their anchor cell. Other shapes are matched by the inner
                // cells they cover.
                if (tcm is CommentShape)
                {
                    cfn.Add((tcm as CommentShape).Note.Range);
                }
                else if (tcm is ThreadedCommentShape)
                {
                    cfn.Add((tcm as ThreadedCommentShape).ThreadedComment.Address);
                }
                else
                {
                    cfn = GetCoveredCells(tcm);
                }
                // A shape is pasted when any of its matched cells lies inside the source range.
                // The one-based list position is passed to the clone.
                if (cfn.Any(z => source.Contains(z)))
                {
                    ShapeBase result = tcm.CloneToSheet(source, row, column, target, ta + 1, isCut);
                    // When cutting to another sheet, the originals are deleted only after the
                    // loop, so list indices stay valid while it runs.
                    if (isCut && target != sheet)
                        tcs.Add(tcm);
                    if (result != null)
                    {
                        if (result is CommentShape)
                        {
                            var cfn1 = (result as CommentShape).Note.Range;

                            // An existing comment on the same cell of the target is removed, so
                            // the pasted comment replaces it.
                            for (int i = target.Shapes.Count - 1; i >= 0; i--)
                            {
                                var cmt = target.Shapes[i] as CommentShape;
                                if (cmt != null)
                                {
                                    if (cmt.Note.Range.Row == cfn1.Row && cmt.Note.Range.Column == cfn1.Column)
                                    {
                                        target.Shapes.RemoveShape(cmt);
                                    }
                                }
                            }
                        }

                        // A picture with effects goes into the target's background pictures and
                        // carries the effect flag, layout and index across from the source format.
                        if (result is PictureShape picture_atem && tcm.PictureFormat is PictureFormat atem_format && atem_format.HasPictureEffects)
                        {
                            PictureFormat new_picture_format = (PictureFormat)picture_atem.PictureFormat;
                            new_picture_format.HasPictureEffects = atem_format.HasPictureEffects;
                            new_picture_format.Layout = atem_format.Layout;
                            new_picture_format.Index = atem_format.Index;
                            target.BackgroundPictures.AddShape(result);
                        }
                        else if (tcm != result)
                            target.Shapes.AddShape(result);
                        result.OnDuplicated();
                    }
                }
            }

            foreach (var item in tcs)
            {
                item.Delete(true);
            }
        }

        internal static List<CellRange4> GetCoveredCells(ShapeBase shape)
        {
            List<CellRange4> el = new List<CellRange4>();

            // An end offset of 0 means the shape stops exactly at the start of that cell, so the
            // cell before it is the last one covered.
            int lastRow = shape.ToRowOffset == 0 ? (int)shape.ToRowIndex - 1 : (int)shape.ToRowIndex;
            int lastColumn = shape.ToColumnOffset == 0 ? (int)shape.ToColumnIndex - 1 : (int)shape.ToColumnIndex;

            int firstRow = (int)shape.FromRowIndex;
            int firstColumn = (int)shape.FromColumnIndex;
            // noBorderC holds the row count and noBorderR the column count of the covered block.
            int noBorderC = lastRow - (int)shape.FromRowIndex + 1;
            int noBorderR = lastColumn - (int)shape.FromColumnIndex + 1;

            // Edge cells are dropped when the block is big enough. For example, rows 2 to 6 and
            // columns 1 to 5 (5x5) give the inner range at (3, 2) with size 3x3.
            if (noBorderC >= 3 && noBorderR >= 3)
            {
                el.Add(new CellRange4(firstRow + 1, firstColumn + 1, noBorderC - 2, noBorderR - 2));
            }
            else if (noBorderC == 1 && noBorderR >= 3)
            {
                // A single row keeps that row but drops its first and last columns.
                el.Add(new CellRange4(firstRow, firstColumn + 1, noBorderC, noBorderR - 2));
            }
            else if (noBorderR == 1 && noBorderC >= 3)
            {
                el.Add(new CellRange4(firstRow + 1, firstColumn, noBorderC - 2, noBorderR));
            }
            else if (noBorderC == 2 && noBorderR >= 3)
            {
                // Two rows give two one-row ranges, each without its first and last columns.
                el.Add(new CellRange4(firstRow, firstColumn + 1, 1, noBorderR - 2));
                el.Add(new CellRange4(firstRow + 1, firstColumn + 1, 1, noBorderR - 2));
            }
            else if (noBorderR == 2 && noBorderC >= 3)
            {
                // Two columns give two one-column ranges, each without its first and last rows.
                el.Add(new CellRange4(firstRow + 1, firstColumn, noBorderC - 2, 1));
                el.Add(new CellRange4(firstRow + 1, firstColumn + 1, noBorderC - 2, 1));
            }
            else if (noBorderR <= 2 && noBorderC <= 2)
            {
                // When both sides are 2 or less, every cell is listed on its own. A zero or
                // negative count leaves the list empty.
                for (int i = firstRow; i < firstRow + noBorderC; i++)
                {
                    for (int j = firstColumn; j < firstColumn + noBorderR; j++)
                    {
                        el.Add(new CellRange4(i, j, 1, 1));
                    }
                }
            }
            return el;
        }

        internal void AddShape(ShapeBase shape)
        {
            this.AppendShape(shape);
        }

        public ShapeBase AddChart(ChartType type, double left, double top, double width, double height)
        {
            return AddNamedChart(null, type, left, top, width, height);
        }

        public ShapeBase AddNamedChart(string name, ChartType type, double left, double top, double width, double height)
        {
            if (string.IsNullOrEmpty(name))
            {
                // A null or empty name is replaced by the next free "Chart " name.
                name = NextShapeName("Chart ");
            }

            ShapeBase tros = new ChartShape(sheet, name, type, left, top, width, height);
            // On a chart sheet, a new chart is marked full-sheet, which the save path needs to
            // find.
            if (sheet.IsChartSheet)
                tros.IsFullSheet = true;
            this.AppendShape(tros);
            return tros;
        }

        internal void AppendShape(ShapeBase shape)
        {
            // Always inserts in overlay-aware mode, so non-overlay shapes go before the first
            // overlay shape.
            this.InsertShape(shape, true);
        }


        private void InsertShape(ShapeBase shape, bool havech)
        {
            int index;
            if (havech)
            {
                // Overlay shapes go to the end. Other shapes go just before the first overlay. For
                // example, inserting D into [A, B(overlay), C(overlay)] gives [A, D, B, C].
                if (shape.IsOverlay)
                {
                    index = shapes.Count;
                }
                else
                {
                    index = FindBackgroundInsertIndex(shapes);
                }
            }
            else
            {
                index = shapes.Count;
            }
            shapes.Insert(index, shape);
            isVisibleDirty = true;
            // The name goes in at the same index, so shapeNames stays in step with shapes.
            shapeNames.Insert(index, shape.Name);
        }

        public static int FindBackgroundInsertIndex(List<ShapeBase> list)
        {
            // Returns the index of the first overlay shape, or the list length when there is none.
            int index = list.Count;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].IsOverlay)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        #region PublicCreateShape

        public ShapeBase AddPicture(string path, double left, double top, double width, double height, bool isBackgroundPicture = false)
        {
            return AddPictureFromPath(null, path, left, top, width, height, isBackgroundPicture);
        }

        public ShapeBase AddPictureFromPath(string name, string path, double left, double top, double width, double height, bool isBackgroundPicture = false)
        {
            // SVG is detected from the path, and this only changes the default name prefix.
            bool isSvg = !string.IsNullOrEmpty(path) && AutoShapeGeometryMap.GetImageType(path) == ImageType.SVG;
            name = ResolvePictureName(name, isBackgroundPicture, isSvg);
            // A negative width or height is replaced by the image's own size before the shape is
            // created.
            ResolveImageSize(null, path, ref width, ref height);
            var result = PictureShape.CreateFromReference(sheet, name, path, left, top, width, height, isBackgroundPicture);
            AppendShape(result);
            return result;
        }

        private string ResolvePictureName(string name, bool isBackgroundPicture, bool isSvg = false)
        {
            if (string.IsNullOrEmpty(name))
            {
                if (isBackgroundPicture)
                {
                    // Background pictures use their own "BackgroundPicture " prefix, which is
                    // checked before SVG.
                    name = NextShapeName("BackgroundPicture ");
                }
                else if (isSvg)
                {
                    name = NextShapeName("Graphic ");
                }
                else
                {
                    name = NextShapeName("Picture ");
                }
            }

            return name;
        }

        public ShapeBase AddPictureFromStream(Stream stream, ImageType imageType, double left, double top, double width, double height, bool isBackgroundPicture = false)
        {
            return AddNamedPictureFromStream(null, stream, imageType, left, top, width, height, isBackgroundPicture);
        }

        public ShapeBase AddNamedPictureFromStream(string name, Stream stream, ImageType imageType, double left, double top, double width, double height, bool isBackgroundPicture = false)
        {
            name = ResolvePictureName(name, isBackgroundPicture, imageType == ImageType.SVG);
            // The stream is read for its size only when a dimension is negative. That happens
            // before the picture is created from the same stream.
            ResolveImageSize(stream, null, ref width, ref height);
            var result = PictureShape.CreateFromStream(sheet, name, stream, imageType, left, top, width, height, isBackgroundPicture);
            AppendShape(result);
            return result;
        }

        private void ResolveImageSize(Stream stream, string path, ref double width, ref double height)
        {
            // The image is loaded only if one dimension is negative, and only negative values are
            // replaced. For example, width -1 with height 50 takes the image width and keeps 50.
            if (width < 0 || height < 0)
            {
                // A non-null stream is used in place of the path.
                var image = stream != null ? GrapeCity.Documents.Drawing.Image.FromStream(stream, false) : GrapeCity.Documents.Drawing.Image.FromFile(path);
                if (width < 0)
                {
                    width = image.Width;
                }
                if (height < 0)
                {
                    height = image.Height;
                }
            }
        }

        internal ShapeBase AddPictureFromMemory(string name, MemoryStream stream, ImageType imageType, double left, double top, double width, double height, RangeMap<double> rowValues, RangeMap<double> columnValues)
        {
            if (string.IsNullOrEmpty(name))
            {
                if (imageType == ImageType.SVG)
                {
                    name = NextShapeName("Graphic ");
                }
                else
                {
                    name = NextShapeName("Picture ");
                }
            }

            // The row and column value maps are passed through to decide the picture's bounds.
            var result = PictureShape.CreateFromStreamWithBounds(sheet, name, stream, imageType, left, top, width, height, rowValues, columnValues);
            AppendShape(result);
            return result;
        }

        internal ShapeBase AddPictureWithAutoSize(string name, string formula, double left, double top, double? width = null, double? height = null)
        {
            // When neither size is given, both are derived from the range the formula refers to,
            // capped at 40 rows and 30 columns. Giving only one of the two leaves the other null,
            // and .Value then throws.
            if (width == null && height == null)
            {
                var reference = PictureFormat.EvaluateFormula(sheet, formula);
                height = ((object)sheet as Worksheet4).SumRowHeights(reference.Row, Math.Min(reference.RowCount, 40), false);
                width = ((object)sheet as Worksheet4).GetRowsHeight(ExportFormat.Pdf, reference.Column, Math.Min(reference.ColumnCount, 30), false);
            }

            name = ResolvePictureName(name, false, false);

            ShapeBase shape = PictureShape.CreateFromPath(sheet, name, formula, left, top, width.Value, height.Value);
            AppendShape(shape);
            return shape;
        }

        public ShapeBase AddAutoShape(AutoShapeType type, double left, double top, double width, double height)
        {
            return AddNamedAutoShape(null, type, left, top, width, height);
        }

        public ShapeBase AddNamedAutoShape(string name, AutoShapeType type, double left, double top, double width, double height)
        {
            // The default AutoShapeType is rejected with an ArgumentException that includes the
            // type value.
            if (type == default(AutoShapeType))
                throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + type);
            if (string.IsNullOrEmpty(name))
            {
                // Default names come from the enum member's name plus a number.
                name = NextAutoShapeName(type);
            }

            ShapeBase shape = new AutoShape2(sheet, name, type, left, top, width, height);
            AppendShape(shape);
            return shape;
        }

        /// <summary>
        /// 添加一个组合图形
        /// </summary>
        /// <param name="left">该图形的左边基于工作表坐标</param>
        /// <param name="top">该图形的上边基于工作表坐标</param>
        /// <param name="width">该图形的宽度</param>
        /// <param name="height">该图形的高度</param>
        public GroupShape AddGroup(double left, double top, double width, double height)
        {
            // Groups are always given the next free "Group " name.
            GroupShape shape = new GroupShape(sheet, NextShapeName("Group "), left, top, width, height);
            AppendShape(shape);
            return shape;
        }

        public void AddShapeInstance(ShapeBase shape)
        {
            this.AppendShape(shape);
        }

        // 添加一个连接符
        public ShapeBase AddConnector(ConnectorType type, double left, double top, double width, double height)
        {
            return AddNamedConnector(null, type, left, top, width, height);
        }

        // 添加一个连接符
        public ShapeBase AddNamedConnector(string name, ConnectorType type, double left, double top, double width, double height)
        {
            if (string.IsNullOrEmpty(name))
            {
                // The default name prefix depends on the connector type.
                name = NextConnectorName(type);
            }

            ShapeBase shape = new ConnectorShape(sheet, name, type, left, top, width, height);
            AppendShape(shape);

            return shape;
        }

        internal ShapeBase AddTextBox(AutoShapeKind kind, double left, double top, double width, double height)
        {
            // Text boxes are built as GroupModel shapes of the given kind.
            ShapeBase shape = new GroupModel(sheet, kind, left, top, width, height);
            AppendShape(shape);
            return shape;
        }

        internal ShapeBase AddScaledTextBox(AutoShapeKind kind, double left, double top, double width, double height, RangeMap<double> rowValues, RangeMap<double> columnValues)
        {
            // Same as AddTextBox, but the row and column value maps decide the box's bounds.
            ShapeBase shape = new GroupModel(sheet, kind, left, top, width, height, rowValues, columnValues);
            AppendShape(shape);
            return shape;
        }
        #endregion

        #region 索引器枚举器
        /// <summary>
        /// IndexerName gives the indexer property the name "g". Indexing covers visible shapes
        /// only, and an out-of-range index throws IndexOutOfRangeException.
        /// </summary>
        [IndexerName("g")]
        public ShapeBase this[int index]
        {
            get
            {
                var list = this.VisibleShapes;
                if (index < 0 || index >= list.Count)
                    throw new IndexOutOfRangeException();
                return list[index];
            }
        }

        // 根据名称查找Shape对象
        [IndexerName("g")]
        public ShapeBase this[string name]
        {
            get
            {
                // Name lookup also reaches grouped and chart-embedded shapes and graphic frames.
                // An unknown name throws instead of returning null.
                var shape = this.FindShapeByName(name);
                if (shape == null)
                {
                    throw new IndexOutOfRangeException();
                }
                return shape;
            }
        }

        // 获取枚举器
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Enumeration goes over the visible cache, so graphic frames are skipped.
            return VisibleShapes.GetEnumerator();
        }
        #endregion

        public ShapeBase AddChartDefaultSize(ChartType type, double left, double top, double width, double height)
        {
            // Each "DefaultSize" method converts its point values to pixels with PointsToPixels
            // and then calls the matching Add method.
            return this.AddChart(type, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }

        public ShapeBase AddPictureDefaultSize(string name, double left, double top, double width, double height)
        {
            // The first argument is forwarded to AddPicture as the picture path.
            return this.AddPicture(name, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1), false);
        }

        public ShapeBase AddStreamPictureDefaultSize(Stream stream, ImageType imageType, double left, double top, double width, double height, bool isBackgroundPicture = false)
        {
            return this.AddPictureFromStream(stream, imageType, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1), isBackgroundPicture);
        }

        public ShapeBase AddAutoShapeDefaultSize(AutoShapeType type, double left, double top, double width, double height)
        {
            return this.AddAutoShape(type, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }

        public ShapeBase AddConnectorDefaultSize(ConnectorType type, double left, double top, double width, double height)
        {
            return this.AddConnector(type, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }

        public IEnumerator<ShapeBase> GetEnumerator()
        {
            return VisibleShapes.GetEnumerator();
        }

        public ShapeCollection2 CloneForSheet(DrawingContext target, bool b = false)
        {
            // The new collection is built on the target, so it subscribes to the target's drawing
            // events.
            var item = new ShapeCollection2(target);
            for (int i = 0; i < this.shapes.Count; i++)
            {
                // Every entry, graphic frames included, is recreated on the target in list order.
                // Entries for which CreateOnSheet returns null are skipped.
                var adata = shapes[i].CreateOnSheet(target);
                if (adata != null)
                    item.AppendShape(adata);
            }

            return item;
        }
    }
}
