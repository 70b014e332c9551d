namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The drawing-object members whose behaviour follows from the state in DrawingObject.cs and
    /// from their callers: placement, name and id, the layout caches, cell overlap and the hooks
    /// the worksheet drawing calls around moves and undo.
    /// </summary>
    public abstract partial class DrawingObject
    {
        /// <summary>
        /// Gets or sets how the object moves and sizes with the cells under it (editAs).
        /// </summary>
        public Placement Placement
        {
            get { return _placement; }
            set { _placement = value; }
        }

        private bool _selected;

        /// <summary>
        /// Gets whether the object is selected in its drawing; the drawing sets it as the selection
        /// changes.
        /// </summary>
        public virtual bool Selected
        {
            get { return _selected; }
            internal set { _selected = value; }
        }

        /// <summary>Gets whether the object can take a placement; every placement by default.</summary>
        internal virtual bool AcceptPlacement(Placement placement)
        {
            return true;
        }

        /// <summary>Clears the id, so that the drawing gives a new one (the id clashed).</summary>
        internal virtual void ResetId()
        {
            _cNvPr._id = 0;
        }

        /// <summary>Clears the name, and the id too unless told to keep it, for GenerateNameID.</summary>
        internal virtual void ResetNameId(bool includeId = true)
        {
            _cNvPr._name = null;
            if (includeId)
                _cNvPr._id = 0;
        }

        /// <summary>
        /// Gives the object a name and an id from the target drawing where it has none: legacy
        /// objects (notes, legacy controls) from the drawing's legacy sequence, the others from the
        /// drawing-object sequence.
        /// </summary>
        internal virtual void GenerateNameID(WorksheetDrawing targetWorksheetDrawing)
        {
            if (IsLegacy)
            {
                if (string.IsNullOrEmpty(_cNvPr._name))
                    _cNvPr._name = targetWorksheetDrawing.GenerateLegacyUniqueName(this);
                if (_cNvPr._id == 0)
                    _cNvPr._id = targetWorksheetDrawing.GenerateLegacyShapeId();
            }
            else
            {
                if (string.IsNullOrEmpty(_cNvPr._name))
                    _cNvPr._name = targetWorksheetDrawing.GenerateDrawingUniqueName(this);
                if (_cNvPr._id == 0)
                    _cNvPr._id = targetWorksheetDrawing.GenerateDrawingObjectId();
            }
        }

        /// <summary>
        /// Gets or sets the rectangle of the last layout pass (valid while IsCachedLayout is set),
        /// in pixels; a chart lays out its inner shapes by setting it.
        /// </summary>
        internal GrapeCity.Drawing.Rectangle BoundsCore
        {
            get { return new GrapeCity.Drawing.Rectangle(_cachedX, _cachedY, _cachedX + _cachedWidth, _cachedY + _cachedHeight); }
            set
            {
                _cachedX = value.left;
                _cachedY = value.top;
                _cachedWidth = value.Width;
                _cachedHeight = value.Height;
            }
        }

        /// <summary>
        /// Gets the object's rectangle; in a worksheet drawing the layout runs first when it is
        /// out of date.
        /// </summary>
        internal GrapeCity.Drawing.Rectangle Bounds
        {
            get { return _worksheetDrawing != null ? _worksheetDrawing.GetBounds(this) : BoundsCore; }
        }

        /// <summary>
        /// Tells the others that the object changed: when its layout changed its caches go; the
        /// calc engine hears of a painting change over the cells under the object (under its
        /// top-level group when it is grouped), for formulas that picture those cells;
        /// the UI manager, when one is attached, draws the object again.
        /// </summary>
        internal virtual void NotifyUI(bool layout = true, bool notifyCalcEngine = true, bool notifyUI = true)
        {
            if (layout)
                ResetDrawingCache();
            if (_suspendNotifying > 0)
                return;
            DrawingObject root = Root;
            WorksheetDrawing drawing = root._worksheetDrawing;
            if (drawing == null)
                return;
            Worksheet worksheet = drawing.Worksheet;
            if (notifyCalcEngine)
                worksheet.NotifyPaintingChange2CalcEngine(root._startAnchorPoint.Row, root._startAnchorPoint.Column, root._endAnchorPoint.Row, root._endAnchorPoint.Column, layout);
            if (notifyUI && worksheet._workbookSet._isUIManagerAttached)
                worksheet._workbookSet._uiManager.Invalidate(worksheet, root);
        }

        private int _suspendNotifying;

        /// <summary>
        /// Stops NotifyUI telling the calc engine and the UI (caches still go) until the matching
        /// ResumeNotifying: an object being built tells nobody of each step.
        /// </summary>
        internal void SuspendNotifying()
        {
            _suspendNotifying++;
        }

        internal void ResumeNotifying()
        {
            if (_suspendNotifying > 0)
                _suspendNotifying--;
        }

        /// <summary>
        /// Gets the frame of the chart this object is inside (a shape drawn on a chart), or null
        /// for an object of the sheet itself; without includeProcessing a frame that is being
        /// processed does not count.
        /// </summary>
        internal Shape FindChartShape(bool includeProcessing = true)
        {
            for (DrawingObject drawingObject = _parent; drawingObject != null; drawingObject = drawingObject._parent)
            {
                GraphicFrame frame = drawingObject as GraphicFrame;
                if (frame != null && frame.GraphicObject is GrapeCity.Spreadsheet.Charts.ChartObject && (includeProcessing || !frame.Processing))
                    return frame;
            }
            return null;
        }

        /// <summary>Drops the cached layout and painted bounds; the next pass computes them again.</summary>
        internal virtual void ResetDrawingCache()
        {
            _state &= ~(DrawingObjectState.CachedLayout | DrawingObjectState.CachedPaintingRect);
            VisualElement = null;
        }

        /// <summary>
        /// Data kept with the object for the one who set it: the clipboard's with a pasted shape (a
        /// picture made from a form control holds its source workbook, sheet and control names),
        /// the chart part's relationship id with an imported chart.
        /// </summary>
        internal object Data { get; set; }

        /// <summary>Gets or sets whether the object's text is locked while the sheet is protected; an object without text has none.</summary>
        public virtual bool LockedText
        {
            get { return false; }
            set { }
        }

        /// <summary>The visual the object was last drawn as, kept until its drawing cache goes; null before.</summary>
        internal GrapeCity.Drawing.IVisualShape VisualElement { get; set; }

        /// <summary>Paints the object into the rectangle (shapes, graphics and controls each their way).</summary>
        protected internal abstract void PaintCore(Workbook workbook, GrapeCity.Drawing.IDrawingContext context, GrapeCity.Drawing.Rectangle rect);

        /// <summary>Paints the object into the context, within the rectangle (e.g. a gallery preview).</summary>
        public void Paint(Workbook workbook, GrapeCity.Drawing.IDrawingContext context, GrapeCity.Drawing.Rectangle rect)
        {
            PaintCore(workbook, context, rect);
        }

        /// <summary>
        /// Paints the object's border; false leaves it to the frame that holds the object (which
        /// then draws its own outline).
        /// </summary>
        internal virtual bool PaintBorder(Workbook workbook, GrapeCity.Drawing.IDrawingContext drawingContext, GrapeCity.Drawing.Rectangle rect)
        {
            return false;
        }

        /// <summary>Tests a point against the object's rectangle: inside hits the object.</summary>
        public virtual HitTestInfo HitTest(GrapeCity.Drawing.IDrawingContext context, double x, double y, GrapeCity.Drawing.Rectangle rect, double zoomFactor)
        {
            return rect.Contains(x, y) ? new HitTestInfo((int)HitTestInfo.Hit.Default, this) : HitTestInfo.Transparent;
        }

        /// <summary>Grows the rectangle to what painting the object covers (its border, a frame's graphic).</summary>
        internal void InflatePaintingRectangle(ref GrapeCity.Drawing.Rectangle rect)
        {
            if (CanInflatePaintingRectangle())
                InflatePaintingRectangleCore(ref rect);
        }

        private protected virtual bool CanInflatePaintingRectangle()
        {
            return true;
        }

        private protected virtual void InflatePaintingRectangleCore(ref GrapeCity.Drawing.Rectangle rect)
        {
            InflateBorderRectangle(ref rect);
        }

        /// <summary>Grows the rectangle by the border painted outside it; an object without one leaves it.</summary>
        private protected virtual void InflateBorderRectangle(ref GrapeCity.Drawing.Rectangle rect)
        {
        }

        /// <summary>The tool tip shown over the object: its hyperlink's screen tip, or null.</summary>
        public virtual string GetToolTip(HitTestResult hitTestResult)
        {
            return _cNvPr._hyperlink?.ScreenTip;
        }

        /// <summary>
        /// Gives the object its own copies of what a duplicate still shares with its source; the
        /// kinds copy their parts (a group its properties, a frame its graphic).
        /// </summary>
        internal virtual void DuplicateShareObjects()
        {
        }

        /// <summary>Drops the cached painted bounds only.</summary>
        internal virtual void ClearCachePaintingLayout()
        {
            _state &= ~DrawingObjectState.CachedPaintingRect;
        }

        /// <summary>
        /// Gets whether the object's anchor rectangle meets the cell range (columns and rows
        /// inclusive).
        /// </summary>
        internal bool IsOverlapped(int startColumn, int startRow, int endColumn, int endRow)
        {
            return _startAnchorPoint.Column <= endColumn && _endAnchorPoint.Column >= startColumn
                && _startAnchorPoint.Row <= endRow && _endAnchorPoint.Row >= startRow;
        }

        /// <summary>
        /// Gets whether the object's anchor rectangle meets the rectangle between two anchor
        /// points; with includeOffset the offsets inside the edge cells count too, so objects that
        /// only share an edge cell without meeting do not overlap.
        /// </summary>
        internal bool IsOverlapped(ref AnchorPoint startAnchorPoint, ref AnchorPoint endAnchorPoint, bool includeOffset = false)
        {
            if (!includeOffset)
                return IsOverlapped(startAnchorPoint.Column, startAnchorPoint.Row, endAnchorPoint.Column, endAnchorPoint.Row);
            return Compare(_startAnchorPoint.Column, _startAnchorPoint.ColumnOffset, endAnchorPoint.Column, endAnchorPoint.ColumnOffset) <= 0
                && Compare(_endAnchorPoint.Column, _endAnchorPoint.ColumnOffset, startAnchorPoint.Column, startAnchorPoint.ColumnOffset) >= 0
                && Compare(_startAnchorPoint.Row, _startAnchorPoint.RowOffset, endAnchorPoint.Row, endAnchorPoint.RowOffset) <= 0
                && Compare(_endAnchorPoint.Row, _endAnchorPoint.RowOffset, startAnchorPoint.Row, startAnchorPoint.RowOffset) >= 0;
        }

        private static int Compare(int index, double offset, int otherIndex, double otherOffset)
        {
            if (index != otherIndex)
                return index < otherIndex ? -1 : 1;
            return offset.CompareTo(otherOffset);
        }

        /// <summary>Called before an undo puts this object back; nothing to do by default.</summary>
        internal virtual void OnBeforeUndoing()
        {
        }

        /// <summary>Called after the object moved from one sheet's drawing to another's.</summary>
        internal virtual void OnMovedToOtherWorksheet(WorksheetDrawing sourceWorksheetDrawing, WorksheetDrawing targetWorksheetDrawing)
        {
        }

        /// <summary>Called before the object moves into another workbook.</summary>
        internal virtual void OnBeforeMoveToOtherWorkbook(Workbook workbook)
        {
        }

        /// <summary>
        /// Gets the object that goes into the target drawing when this one moves there: the object
        /// itself by default.
        /// </summary>
        internal virtual DrawingObject OnBeforeMoveTo(WorksheetDrawing targetWorksheetDrawing)
        {
            return this;
        }

        /// <summary>Releases what the object holds when its drawing is disposed; nothing by default.</summary>
        internal virtual void Dispose()
        {
        }

        /// <summary>
        /// Calculates the rectangle of a child of this object, given this object's rectangle. In a
        /// group the child's transform is in the group's child space (chOff/chExt), which is scaled
        /// onto the group's rectangle; anything else fills the given rectangle. Frames, controls
        /// and charts override it for their own inner objects.
        /// </summary>
        /// <param name="childDrawingObj">The drawing object for which the rect is to be calculated</param>
        public virtual GrapeCity.Drawing.Rectangle CalculateRect(GrapeCity.Drawing.IDrawingContext context, DrawingObject childDrawingObj, GrapeCity.Drawing.Rectangle rect, double zoomFactor = 1d)
        {
            Shape group = this as Shape;
            Shape child = childDrawingObj as Shape;
            if (group == null || child == null || ReferenceEquals(child, this) || group.ShapeProperties == null || child.ShapeProperties == null)
                return rect;
            Transform2D g = group.ShapeProperties._transform2D;
            Transform2D c = child.ShapeProperties._transform2D;
            if (g._childExtents.X == 0d || g._childExtents.Y == 0d)
                return rect;
            // For example a group 200 px wide whose child space is 100 wide doubles the child:
            // a child at child-x 60 of width 10 (chOff.x 50) lands at rect.left + 20, 20 wide.
            double scaleX = rect.Width / g._childExtents.X;
            double scaleY = rect.Height / g._childExtents.Y;
            double x = rect.left + (c._offset.X - g._childOffset.X) * scaleX;
            double y = rect.top + (c._offset.Y - g._childOffset.Y) * scaleY;
            return new GrapeCity.Drawing.Rectangle(x, y, x + c._extents.X * scaleX, y + c._extents.Y * scaleY);
        }

        /// <summary>
        /// CalculateRect at zoom 1 with each axis rounded to whole pixels unless retained (a drawing
        /// context in retained graphics mode keeps fractions, as the chart shapes' Round is skipped
        /// there): retainedX keeps left and right, retainedY top and bottom.
        /// </summary>
        internal GrapeCity.Drawing.Rectangle CalculateRect(GrapeCity.Drawing.IDrawingContext context, DrawingObject childDrawingObj, GrapeCity.Drawing.Rectangle rect, bool retainedX, bool retainedY)
        {
            var result = CalculateRect(context, childDrawingObj, rect, 1d);
            if (!retainedX)
            {
                result.left = System.Math.Round(result.left, System.MidpointRounding.AwayFromZero);
                result.right = System.Math.Round(result.right, System.MidpointRounding.AwayFromZero);
            }
            if (!retainedY)
            {
                result.top = System.Math.Round(result.top, System.MidpointRounding.AwayFromZero);
                result.bottom = System.Math.Round(result.bottom, System.MidpointRounding.AwayFromZero);
            }
            return result;
        }

        /// <summary>
        /// Deletes the object: a child leaves its group (which, with ungroupAuto, dissolves when
        /// one child is left), a top-level object leaves its worksheet drawing. removeComplete
        /// false keeps the links that let the object be added again (as Replace does). No event
        /// of its own is raised here; fireEvent is for the overrides that raise one.
        /// </summary>
        internal virtual void Delete(bool notifyUI, bool fireEvent, bool ungroupAuto = true, bool removeComplete = true)
        {
            if (notifyUI)
                NotifyUI(false, true, true);
            if (_parent is ICompositeShape composite && this is IShape shape)
                composite.Remove(shape, false, ungroupAuto);
            else if (_worksheetDrawing != null)
                _worksheetDrawing.Remove(this, removeComplete);
        }

        /// <summary>
        /// A new, empty object of this kind, which CopyTo fills (Copy, Clone and Duplicate start
        /// from it).
        /// </summary>
        private protected abstract DrawingObject CreateInstance();

        /// <summary>
        /// Copies the drawing state to dest: anchors, anchor kind, placement, the non-visual
        /// properties (a struct: name and id travel with it until the copy is renamed), client
        /// data, locks, visibility, the legacy flag and the stored free-floating position and
        /// size. Kinds add their own state.
        /// </summary>
        private protected virtual void CopyTo(DrawingObject dest)
        {
            dest._startAnchorPoint = _startAnchorPoint;
            dest._endAnchorPoint = _endAnchorPoint;
            dest._anchor = _anchor;
            dest._placement = _placement;
            dest._cNvPr = _cNvPr;
            dest._clientData = _clientData;
            dest._locks = _locks;
            dest._notVisibleCore = _notVisibleCore;
            dest._isLegacy = _isLegacy;
            dest._cachedX = _cachedX;
            dest._cachedY = _cachedY;
            dest._cachedWidth = _cachedWidth;
            dest._cachedHeight = _cachedHeight;
        }

        /// <summary>
        /// A copy of the object for targetWorksheetDrawing, not yet added to it (copying drawings
        /// to another sheet).
        /// </summary>
        internal virtual DrawingObject Copy(WorksheetDrawing targetWorksheetDrawing)
        {
            var result = CreateInstance();
            CopyTo(result);
            return result;
        }

        /// <summary>
        /// A copy of the object for worksheetDrawing, not yet added to it. The two flags belong to
        /// the kinds that override CloneCore or CloneDeep (a graphic frame: sheet copy / add-insert;
        /// a slicer: external source / update name); the plain copy does not use them.
        /// </summary>
        internal DrawingObject Clone(WorksheetDrawing worksheetDrawing, bool flag1, bool flag2)
        {
            return CloneCore(worksheetDrawing, flag1, flag2);
        }

        /// <summary>Clone's work; kinds with parts of their own override it (or CloneDeep).</summary>
        private protected virtual DrawingObject CloneCore(WorksheetDrawing worksheetDrawing, bool flag1, bool flag2)
        {
            return CloneDeep(worksheetDrawing, flag1, flag2);
        }

        /// <summary>The copy with everything the object holds (a group: its children too).</summary>
        private protected virtual DrawingObject CloneDeep(WorksheetDrawing worksheetDrawing, bool flag1, bool flag2)
        {
            var result = CreateInstance();
            CopyTo(result);
            return result;
        }

        /// <summary>
        /// Duplicates the object on its own sheet: the copy gets a new name and id and goes into
        /// the same group, or on top of the drawing (as GraphicFrame's and GroupShape's DuplicateCore do).
        /// </summary>
        protected internal virtual DrawingObject DuplicateCore(bool autoDetectGroupBox = true)
        {
            var drawing = WorksheetDrawing;
            var result = Clone(drawing, false, false);
            if (result == null)
                return null;
            result.ResetNameId();
            result.GenerateNameID(drawing);
            if (_parent != null)
            {
                _parent.AddChild(result, -1);
            }
            else
            {
                drawing.Add(result, -1, autoDetectGroupBox, true);
            }
            return result;
        }

        /// <summary>Duplicates the object on its own sheet (see DuplicateCore).</summary>
        internal DrawingObject Duplicate()
        {
            return DuplicateCore();
        }

        /// <summary>
        /// Writes the object into a drawing part (drawingPrefix xdr, or cdr for a chart's user
        /// shapes); isRootShape is false for a group's children.
        /// </summary>
        internal abstract void Export(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, ref int rImageId, bool isRootShape, string drawingPrefix);

        /// <summary>Writes the object's element with the given shape properties.</summary>
        internal abstract void ExportCore(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, ref int rImageId, ShapeProperties shapeProperties, bool isRootShape, string drawingPrefix);

        /// <summary>Whether the two objects' bounds intersect (touching edges don't, as Rectangle.IntersectsWith).</summary>
        internal bool Overlaps(DrawingObject other)
        {
            return Bounds.IntersectsWith(other.Bounds);
        }

        /// <summary>Writes the object's extension data (its extLst entries); the base writes none.</summary>
        internal virtual void ExportExtensionData(System.Xml.XmlWriter writer, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
        {
        }

        /// <summary>
        /// Whether the object is written inside mc:AlternateContent, with the namespace prefix and
        /// namespace its choice requires (a chartex chart); other objects are written as they are.
        /// </summary>
        internal virtual bool IsAlternatingContentSupported(out string nsPrefix, out string @namespace)
        {
            nsPrefix = null;
            @namespace = null;
            return false;
        }

        /// <summary>Whether the object is written on export; kinds that may not be say so.</summary>
        internal virtual bool CanExport(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
        {
            return true;
        }
    }
}
