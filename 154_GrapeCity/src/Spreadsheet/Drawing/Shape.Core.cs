using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Shape's own state that the other Shape files and the drawing read: the child shapes of a
    /// group (or of a chart element), the shape properties (spPr), the text body (txBody), the
    /// name, the preset geometry, the rotation and flips of its transform, the user locks and
    /// the connectors attached to it.
    /// </summary>
    public partial class Shape
    {
        /// <summary>The shapes inside this one, in z-order; empty for a shape that holds none.</summary>
        internal DynamicArray<Shape> _childShapes;
        /// <summary>The connectors whose ends are attached to this shape.</summary>
        internal DynamicArray<ConnectionShape> _connectors;
        internal ShapeProperties _shapeProperties;
        /// <summary>The macro the shape runs when clicked (the macro attribute), or null.</summary>
        internal string _macro;
        /// <summary>Whether the shape is published with the sheet (fPublished).</summary>
        internal bool _published;
        /// <summary>Whether the shape's text is locked while the sheet is protected (fLocksText).</summary>
        internal bool _locksText;
        /// <summary>Whether the text's margins are chosen automatically (a note's inset mode auto).</summary>
        internal bool _insetAuto;
        /// <summary>Whether the shape is a text box (cNvSpPr txBox).</summary>
        internal bool _isTextBox;
        /// <summary>The formula whose value is the shape's text (the textlink attribute), or null.</summary>
        internal string _textLink;
        /// <summary>The shape's text, or null while it has none.</summary>
        internal GrapeCity.Drawing.TextDocument _txBody;

        /// <summary>
        /// The empty effect list handed out by reference where a shape has no effects of its own
        /// (ShadowFormatImpl, ShapeProperties.GetThemeEffects); shared, so it is only read.
        /// </summary>
        internal static DynamicArray<GrapeCity.Drawing.Effects.Effect> EmptyEffects = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);

        // The preset geometries, built on demand by GetBuiltinShapeProperties; indexed by the
        // preset's AutoShapeType value - 1 (Line .. ChartPlus).
        private static readonly ShapeProperties[] builtinShapeProperties = new ShapeProperties[(int)AutoShapeType.ChartPlus];

        /// <summary>
        /// A shape with the given properties; a group or a chart part may start with none.
        /// </summary>
        internal Shape(ShapeProperties shapeProperties)
        {
            _shapeProperties = shapeProperties;
            _childShapes = new DynamicArray<Shape>(0);
            _connectors = new DynamicArray<ConnectionShape>(0);
        }

        /// <summary>
        /// A shape of the given kind, with new properties that hold the kind's preset geometry.
        /// </summary>
        internal Shape(AutoShapeType type)
            : this(new ShapeProperties(true), type)
        {
        }

        /// <summary>
        /// A shape with the given properties made the given kind: properties of another kind take
        /// the kind (and, for a preset, its geometry), so callers pass properties they own.
        /// </summary>
        internal Shape(ShapeProperties shapeProperties, AutoShapeType type)
            : this(shapeProperties)
        {
            if (shapeProperties != null && type != AutoShapeType.Unspecified && shapeProperties._autoShapeType != type)
            {
                shapeProperties.ChangeShapeType(type);
                if (type >= AutoShapeType.Line && type <= AutoShapeType.ChartPlus)
                    GetBuiltInShapeProperties();
            }
        }

        private protected override DrawingObject CreateInstance()
        {
            return new Shape((ShapeProperties)null);
        }

        private protected override void CopyTo(DrawingObject dest)
        {
            CopyTo((Shape)dest, false);
        }

        /// <summary>Gets whether the user can duplicate the shape (Duplicate); a note cannot.</summary>
        public virtual bool CanDuplicate()
        {
            return true;
        }

        /// <summary>
        /// The format the text's runs share (TextDocument.GetRangeFormat's rule; with
        /// <paramref name="wholeText"/> false only the first run's), over <paramref name="baseFormat"/>
        /// when given; null when the text has no run.
        /// </summary>
        internal GrapeCity.Drawing.TextFormat GetPlainTextFormat(GrapeCity.Drawing.TextDocument text, GrapeCity.Drawing.TextFormat baseFormat, bool wholeText)
        {
            GrapeCity.Drawing.TextFormat result = null;
            for (int i = 0, n = text?.ParagraphCount ?? 0; i < n; i++)
            {
                var para = text[i];
                for (int j = 0, runs = para.TextRunCount; j < runs; j++)
                {
                    para.GetTextRun(j, out var run);
                    if (result == null)
                        result = run?.Clone(true);
                    else
                        result.Intersect(run);
                    if (!wholeText)
                        break;
                }
                if (result != null && !wholeText)
                    break;
            }
            if (result != null && baseFormat != null)
                result.Merge(baseFormat);
            return result;
        }

        /// <summary>
        /// Whether the shape is one of a chart's user shapes (drawn in the chart: ChartObject.InsertShape
        /// makes the chart its parent), directly or inside a group.
        /// </summary>
        internal bool IsUserShape
        {
            get
            {
                for (var parent = _parent; parent != null; parent = parent._parent)
                {
                    if (parent is GrapeCity.Spreadsheet.Charts.ChartObject)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The shape's preset style. ShapeStyle names no preset but Unspecified, so nothing is applied:
        /// the value set is kept and read back.
        /// </summary>
        public ShapeStyle ShapeStyle { get; set; }

        /// <summary>
        /// Scales the height by <paramref name="factor"/>: of a picture's image size when
        /// <paramref name="relativeToOriginalSize"/> is set and the image size is known (through the
        /// UI manager, as the picture format reads it), else of the present height. ScaleFrom names
        /// only TopLeft, which the Height setter keeps.
        /// </summary>
        public void ScaleHeight(double factor, bool relativeToOriginalSize, ScaleFrom scale = ScaleFrom.TopLeft)
        {
            var size = relativeToOriginalSize ? GetOriginalSize() : GrapeCity.Drawing.Size.Empty;
            Height = factor * (size.IsEmpty ? Height : size.Height);
        }

        /// <summary>As ScaleHeight, for the width; the left edge stays.</summary>
        public void ScaleWidth(double factor, bool relativeToOriginalSize, ScaleFrom scale = ScaleFrom.TopLeft)
        {
            var size = relativeToOriginalSize ? GetOriginalSize() : GrapeCity.Drawing.Size.Empty;
            Width = factor * (size.IsEmpty ? Width : size.Width);
        }

        private GrapeCity.Drawing.Size GetOriginalSize()
        {
            var workbookSet = WorksheetDrawing?.Worksheet?.Workbook?.WorkbookSet;
            return this is Picture picture ? Internals.PictureFormatImpl.GetOriginalSize(picture, ref workbookSet) : GrapeCity.Drawing.Size.Empty;
        }

        /// <summary>
        /// Picks up the shape's formatting (format painter) for Apply, in the workbook set's shared
        /// data: a group gives its first item's, with the group's own fill.
        /// </summary>
        public void PickUp()
        {
            var workbookSet = WorksheetDrawing?.Worksheet?.Workbook?.WorkbookSet;
            if (workbookSet != null)
                workbookSet.shareData = new WorkbookSetShareData(this);
        }

        /// <summary>Applies the formatting PickUp took to the shape (each item of a group); nothing when none was picked up.</summary>
        public void Apply()
        {
            var workbook = WorksheetDrawing?.Worksheet?.Workbook;
            var defaults = workbook?.WorkbookSet?.shareData?._objectDefaults;
            if (defaults == null)
                return;
            NotifyUI(false, true, true);
            defaults.ApplyToShapeTree(this, workbook);
            ResetDrawingCache();
            NotifyUI(true, true, true);
        }

        /// <summary>
        /// Makes the shape's formatting the default for new shapes (Set as Default Shape): the
        /// workbook theme's object defaults, which a new shape takes; an immutable theme is cloned
        /// first.
        /// </summary>
        public void SetShapesDefaultProperties()
        {
            var workbook = WorksheetDrawing?.Worksheet?.Workbook;
            if (workbook == null)
                return;
            var theme = workbook.Theme;
            if (!theme.Mutable)
            {
                theme = theme.Clone();
                workbook.Theme = theme;
            }
            theme.extensionData = new ObjectDefaults(this);
        }

        /// <summary>Copies the shape to the clipboard as the copy command does (the internal shape package).</summary>
        public void Copy()
        {
            GrapeCity.Spreadsheet.Commands.ClipboardCopyShapeCommand.CopyDrawingObjects2Clipboard(WorksheetDrawing.Worksheet, new DrawingObject[] { this });
        }

        /// <summary>Copies the shape to the clipboard, then deletes it.</summary>
        public void Cut()
        {
            Copy();
            Delete(true, true);
        }

        /// <summary>
        /// Starts editing the shape's points (nodes): any other selection and edit end, the shape is
        /// selected; nothing when its points are edited already.
        /// </summary>
        public void EditPoints()
        {
            WorksheetDrawing drawing = WorksheetDrawing;
            if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.Shape == this)
                return;
            drawing.Deselect(null, false, false, true);
            drawing.StopEditingShape();
            if (!Selected)
                drawing.Select(this, true, false, false, true, true);
            drawing.StartEditingShape(this, -1, -1);
        }

        /// <summary>
        /// Puts a picture of the shape on the clipboard as PNG (the image format pasting reads
        /// first), drawn in the given format at the shape's size.
        /// </summary>
        public void CopyPicture(CopyPictureFormat format)
        {
            var data = CopyPicture(format, WorksheetDrawing)?.ToBrush()?.Data;
            if (data == null)
                return;
            var buffer = new System.IO.MemoryStream();
            data.Position = 0;
            data.CopyTo(buffer);
            Clipboard.SetData("PNG", buffer.GetBuffer(), (int)buffer.Length);
        }

        /// <summary>
        /// The font the shape's text shows: a note's, the font its runs share (RichText.GetCommonFont);
        /// another shape's, the format its runs share (GetPlainTextFormat) as a font. Font.Empty
        /// without text (false then: the ribbon skips such shapes).
        /// </summary>
        internal static bool GetFont(Shape shape, out Font font)
        {
            font = Font.Empty;
            var workbook = shape.WorksheetDrawing?.Worksheet?.Workbook;
            if (shape is CellNote note)
            {
                var richText = note.Comment?.RichText;
                if (richText == null || richText.RunCount == 0)
                    return false;
                font = richText.GetCommonFont(workbook);
                return true;
            }
            var format = shape.GetPlainTextFormat(shape._txBody, null, true);
            if (format == null)
                return false;
            font = format.ToFont(workbook);
            return true;
        }

        /// <summary>
        /// Gives the shape the gradient fill a BIFF8 (OfficeArt) shape describes. The stops' positions
        /// are taken relative to the last one (the two-colour callers give 0 and 1, the presets
        /// 0..100000). <paramref name="focus"/> (fillFocus / 100) puts the last colour at |focus| of the
        /// way with the gradient mirrored about it (100: as given, 0: reversed), the colours' order
        /// reversed first when negative. Linear: <paramref name="angle"/> is fillAngle (degrees,
        /// counterclockwise from the bottom-to-top vector), turned into the brush's angle (clockwise
        /// from left-to-right). A path gradient runs out from the fill-to point
        /// <paramref name="fillTo"/> (fractions of the size; the centre when empty), or from
        /// <paramref name="fillToRect"/> when given (the one caller gives none). The first stop takes
        /// <paramref name="opacity"/>, the last <paramref name="opacity2"/>, when below 1.
        /// </summary>
        internal void ApplyGradient(GrapeCity.Drawing.SchemeGradientStop[] stops, double focus, GrapeCity.Drawing.Size fillTo, double angle, bool path, bool rotateWithShape, double opacity, double opacity2, GrapeCity.Drawing.Rectangle? fillToRect)
        {
            int count = stops.Length;
            int last = 1;
            for (int i = 0; i < count; i++)
                last = System.Math.Max(last, stops[i].positionUnits);
            var given = new GrapeCity.Drawing.SchemeGradientStop[count];
            for (int i = 0; i < count; i++)
            {
                var color = stops[i].Color;
                if (i == 0 && opacity < 1.0)
                    color.Alpha = (byte)System.Math.Round(opacity * 255.0, System.MidpointRounding.AwayFromZero);
                else if (i == count - 1 && opacity2 < 1.0)
                    color.Alpha = (byte)System.Math.Round(opacity2 * 255.0, System.MidpointRounding.AwayFromZero);
                given[i] = new GrapeCity.Drawing.SchemeGradientStop(color, (int)System.Math.Round(stops[i].positionUnits * 100000.0 / last, System.MidpointRounding.AwayFromZero));
            }
            if (focus < 0)
            {
                System.Array.Reverse(given);
                for (int i = 0; i < count; i++)
                    given[i].positionUnits = 100000 - given[i].positionUnits;
                focus = -focus;
            }
            focus = System.Math.Min(focus, 1.0);
            var placed = new System.Collections.Generic.List<GrapeCity.Drawing.SchemeGradientStop>(count * 2);
            if (focus > 0)
            {
                for (int i = 0; i < count; i++)
                    placed.Add(new GrapeCity.Drawing.SchemeGradientStop(given[i].Color, (int)System.Math.Round(given[i].positionUnits * focus, System.MidpointRounding.AwayFromZero)));
            }
            if (focus < 1)
            {
                for (int i = focus > 0 ? count - 2 : count - 1; i >= 0; i--)
                    placed.Add(new GrapeCity.Drawing.SchemeGradientStop(given[i].Color, (int)System.Math.Round(focus * 100000.0 + (100000 - given[i].positionUnits) * (1.0 - focus), System.MidpointRounding.AwayFromZero)));
            }
            GrapeCity.Drawing.GradientBrush brush;
            if (path)
            {
                var rect = fillToRect ?? (fillTo.IsEmpty
                    ? new GrapeCity.Drawing.Rectangle(50000, 50000, 50000, 50000)
                    : new GrapeCity.Drawing.Rectangle(fillTo.Width * 100000.0, fillTo.Height * 100000.0, (1.0 - fillTo.Width) * 100000.0, (1.0 - fillTo.Height) * 100000.0));
                brush = new GrapeCity.Drawing.GradientBrush(rect, placed.ToArray());
            }
            else
            {
                double degrees = (270.0 - angle) % 360.0;
                if (degrees < 0)
                    degrees += 360.0;
                brush = new GrapeCity.Drawing.GradientBrush(true, degrees, placed.ToArray());
            }
            brush.RotateWithShape = rotateWithShape;
            ModifiableShapeProperties._fill = brush;
        }

        /// <summary>Whether the shape may be copied; off unless a kind turns it on (a note does). No file asks yet.</summary>
        private protected virtual bool IsCopyEnabled()
        {
            return false;
        }

        /// <summary>
        /// A copy of the shape for the target drawing, not yet added to it: a new shape of the
        /// kind with everything CopyTo copies (a note adds its margin mode). The two flags name
        /// what kinds with drawing references or right-to-left defaults do; a plain shape holds
        /// neither, so they change nothing here.
        /// </summary>
        private protected virtual DrawingObject CopyCore(WorksheetDrawing targetWorksheetDrawing, bool copyWorksheetDrawingReferences, bool resetDefaultRTLSettings)
        {
            var copy = CreateInstance();
            CopyTo(copy);
            return copy;
        }

        /// <summary>
        /// Copies the shape to other: the drawing state, the shape properties and the text body,
        /// the macro, text link and text box flags. direct hands the properties and the text body
        /// over as they are (a kind change moves them from the replaced shape, see
        /// WorksheetDrawing's kind change); otherwise other gets its own copies.
        /// </summary>
        internal virtual void CopyTo(Shape other, bool direct = false)
        {
            base.CopyTo(other);
            other._shapeProperties = direct ? _shapeProperties : _shapeProperties?.Clone();
            other._txBody = direct ? _txBody : _txBody?.Clone();
            other._macro = _macro;
            other._published = _published;
            other._insetAuto = _insetAuto;
            other._isTextBox = _isTextBox;
            other._textLink = _textLink;
        }

        /// <summary>A copy of the shape for its own drawing, not added to it.</summary>
        internal Shape Clone()
        {
            return (Shape)Clone(WorksheetDrawing, false, false);
        }

        private protected override DrawingObject CloneDeep(WorksheetDrawing worksheetDrawing, bool flag1, bool flag2)
        {
            return CloneDrawingObject(worksheetDrawing, flag1, flag2);
        }

        /// <summary>
        /// The shape's copy for worksheetDrawing; a form control's shape makes its control's copy
        /// first (ControlShape), the flags are its renaming choices.
        /// </summary>
        private protected virtual DrawingObject CloneDrawingObject(WorksheetDrawing worksheetDrawing, bool flag1, bool flag2)
        {
            var result = (Shape)CreateInstance();
            CloneCore(result, worksheetDrawing);
            return result;
        }

        /// <summary>
        /// Copies this shape's state into target, a new shape for targetWorksheetDrawing (see
        /// CopyTo). ControlShape's Copy passes true for the last flag; nothing here depends on it.
        /// </summary>
        private protected void CloneCore(Shape target, WorksheetDrawing targetWorksheetDrawing, bool flag = false)
        {
            CopyTo(target, false);
        }

        /// <summary>Duplicates the shape on its sheet (see DrawingObject.DuplicateCore).</summary>
        public new Shape Duplicate()
        {
            return (Shape)DuplicateCore();
        }

        IShape IShape.Duplicate()
        {
            return Duplicate();
        }

        /// <summary>
        /// Lays the preset geometry of the shape's kind onto its properties, with the preset's
        /// connection sites and adjust handles; chart parts and data labels take fewer.
        /// </summary>
        private protected virtual void GetBuiltInShapeProperties()
        {
            GetBuiltinShapeProperties(_shapeProperties._autoShapeType, _shapeProperties);
        }

        internal ShapeProperties ShapeProperties
        {
            get { return _shapeProperties; }
            set { _shapeProperties = value; }
        }

        internal override void AddChild(DrawingObject child, int index = -1)
        {
            InsertChild((Shape)child, index, true);
        }

        /// <summary>
        /// Sets the adjust value at the index (the geometry's avLst guide, in the schema's units);
        /// with addIfNecessary an index past the last adds adjust guides up to it. The shape gets
        /// guides of its own (the preset's stay as they are) and their cached results go; a grouped
        /// shape's group takes its new anchor when updateParentBoundary is set.
        /// </summary>
        internal void SetAdjustmentValue(int index, double value, bool updateParentBoundary = true, bool addIfNecessary = false)
        {
            var spPr = _shapeProperties.GetMutableSpPr();
            if (index >= spPr._adjustValues._size && !addIfNecessary)
                return;
            spPr._shapeGuideStorage = spPr._shapeGuideStorage.Clone();
            spPr._adjustValues = spPr._adjustValues.Clone();
            while (spPr._adjustValues._size <= index)
                spPr._adjustValues.Add(spPr._shapeGuideStorage.Add(new ShapeGuide("adj" + (spPr._adjustValues._size + 1), ShapeGuide.Formula.val, 0d)));
            var guides = spPr._shapeGuideStorage._shapeGuides;
            guides._innerArray[spPr._adjustValues._innerArray[index]]._param1 = new AdjCoordinate(value);
            for (int i = 0; i < guides._size; i++)
                guides._innerArray[i].ResetCache();
            _shapeProperties = spPr;
            if (updateParentBoundary && _parent is GroupShape group)
                group.RecalculateAnchorPoint();
        }

        /// <summary>
        /// Makes the shape the given kind on properties of its own, with the kind's preset
        /// geometry (as the constructor with a kind does). notifyUI brackets the change with the UI
        /// notifications; callers that send them themselves (a connector's re-routing: NotifyUI
        /// before, UpdateBoundaries after) pass false.
        /// </summary>
        internal void ChangeAutoShapeType(AutoShapeType type, bool notifyUI)
        {
            if (notifyUI)
                NotifyUI(false, true, true);
            ModifiableShapeProperties.ChangeShapeType(type);
            if (type >= AutoShapeType.Line && type <= AutoShapeType.ChartPlus)
                GetBuiltInShapeProperties();
            if (notifyUI)
                NotifyUI(true, true, true);
        }

        /// <summary>
        /// Lays the preset geometry of the shape's kind when its properties hold no paths yet (or
        /// they were cleared for a rebuild), before callers read paths, guides or adjust values.
        /// </summary>
        internal void EnsureData()
        {
            var type = _shapeProperties._autoShapeType;
            if (_shapeProperties._paths._size == 0 && type >= AutoShapeType.Line && type <= AutoShapeType.ChartPlus)
                GetBuiltInShapeProperties();
        }

        /// <summary>
        /// Makes the shape a custom (freeform) shape with no geometry yet, on properties of its
        /// own; the freeform builder then adds its paths.
        /// </summary>
        internal void ResetToCustomShape()
        {
            ModifiableShapeProperties.ChangeShapeType(AutoShapeType.Custom);
        }

        /// <summary>
        /// Gets the adjust value at the index in the schema's units (what SetAdjustmentValue sets).
        /// </summary>
        internal double GetAdjustmentValue(int index)
        {
            var spPr = ShapeProperties;
            return spPr._shapeGuideStorage._shapeGuides._innerArray[spPr._adjustValues._innerArray[index]]._param1._value;
        }

        /// <summary>
        /// Gets the shape's own properties, to be changed in place (shared properties are copied first).
        /// </summary>
        internal ShapeProperties ModifiableShapeProperties
        {
            get
            {
                _shapeProperties = _shapeProperties.GetMutableSpPr();
                return _shapeProperties;
            }
        }

        /// <summary>Gives the shape the line (on properties of its own) and returns those properties.</summary>
        internal ShapeProperties ModifyLine(GrapeCity.Drawing.Pen pen)
        {
            var spPr = ModifiableShapeProperties;
            spPr._lineProperties = pen;
            return spPr;
        }

        /// <summary>Gives the shape the fill (on properties of its own) and returns those properties.</summary>
        internal ShapeProperties ModifyFill(GrapeCity.Drawing.Brush brush)
        {
            var spPr = ModifiableShapeProperties;
            spPr._fill = brush;
            return spPr;
        }

        /// <summary>Tells the drawing the shape's fill changed: it is drawn again.</summary>
        internal virtual void OnUpdatedFill()
        {
            NotifyUI(false);
        }

        /// <summary>Tells the drawing the shape's line changed: it is drawn again.</summary>
        internal virtual void OnUpdatedLine()
        {
            NotifyUI(false);
        }

        /// <summary>Tells the shape its text was replaced (a form control drops its cached text).</summary>
        internal virtual void OnTextChanged()
        {
        }

        /// <summary>
        /// Replaces the whole text of the shape; the first run's format goes over to the new text
        /// (TextDocument.Text). A chart part hands it to its owner.
        /// </summary>
        internal virtual void SetText(string text)
        {
            if (_txBody == null)
                _txBody = CreateTextDocument();
            _txBody.Text = text;
        }

        /// <summary>
        /// Merges the cell font into the shape's text (a pasted or restored shape takes the font
        /// it was copied with): each paragraph's default format and each run take from the font
        /// the values they don't give.
        /// </summary>
        internal virtual void CompositeFont(Workbook workbook, Font font)
        {
            if (_txBody == null)
                return;
            for (int i = 0, n = _txBody.ParagraphCount; i < n; i++)
            {
                var paragraph = _txBody[i];
                paragraph.DefaultFormat?.CompositeFont(workbook, font);
                for (int j = 0, runCount = paragraph.TextRunCount; j < runCount; j++)
                    paragraph.GetRun(j, out _, out _)?.CompositeFont(workbook, font);
            }
            NotifyUI();
        }

        /// <summary>A new, empty text body for the shape; chart parts start from their owner's automatic text.</summary>
        internal virtual GrapeCity.Drawing.TextDocument CreateTextDocument()
        {
            return new GrapeCity.Drawing.TextDocument();
        }

        /// <summary>
        /// The line a shape without one gets when its line is edited: a 1-point centred Text1 pen,
        /// as the line format gives a hidden line (chart parts take an empty pen).
        /// </summary>
        internal virtual GrapeCity.Drawing.Pen CreateDefaultLineProperties()
        {
            var pen = new GrapeCity.Drawing.Pen();
            pen.Width = 1;
            pen.Alignment = GrapeCity.Drawing.PenAlignment.Center;
            pen.Brush = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1));
            return pen;
        }

        /// <summary>Gets whether colour edits go to the direct properties (chart parts compose theirs with the automatic format).</summary>
        internal virtual bool IsComposableStyle
        {
            get { return false; }
        }

        /// <summary>
        /// The fill of the shape's properties (with the style's reference and the binding's fill as
        /// asked); chart parts leave out their automatic fill when <paramref name="directBrush"/> is set.
        /// </summary>
        internal virtual GrapeCity.Drawing.Brush GetFillBrush(GrapeCity.Core.Theme theme, Shape shape, bool withRef, bool withBinding, bool ignoreGroupBrush, bool directBrush)
        {
            return _shapeProperties?.GetFillBrush(theme, shape, withRef, withBinding, ignoreGroupBrush);
        }

        /// <summary>
        /// Whether the fill shows: a fill's own Visible; without one, whether the style's fill
        /// reference names a visible theme fill.
        /// </summary>
        internal virtual bool IsFillVisible(GrapeCity.Drawing.Brush fill)
        {
            if (fill != null)
                return fill.Visible;
            GrapeCity.Core.Theme theme = AssociatedWorkbook?.Theme;
            return theme != null && _shapeProperties != null && _shapeProperties.IsRefFillVisible(theme);
        }

        /// <summary>Tells the drawing the shape's text changed: it is laid out and drawn again.</summary>
        internal virtual void OnUpdatedText()
        {
            NotifyUI();
        }

        /// <summary>
        /// Lays out again the connectors attached to the shape; with checkDifferenceRoot only those
        /// outside the shape's top-level selection (the others move with it). Groups do this for
        /// their children.
        /// </summary>
        public virtual void AutoLayoutConnectors(bool checkDifferenceRoot, bool updateAdjustments, bool applyShowFormulas = false)
        {
            Shape target = checkDifferenceRoot ? WorksheetDrawing.FindTargetSelectedShape(this) : null;
            for (int i = 0; i < _connectors._size; i++)
            {
                ConnectionShape connector = _connectors._innerArray[i];
                if (checkDifferenceRoot && (object)WorksheetDrawing.FindTargetSelectedShape(connector) == (object)target)
                    continue;
                if (connector.IsBeginConnected() || connector.IsEndConnected())
                    connector.AutoLayout(updateAdjustments, applyShowFormulas, true, true, (WorksheetDrawing)null);
            }
        }

        /// <summary>
        /// Gets or sets the properties the shape itself holds (chart parts report only what differs
        /// from their automatic format).
        /// </summary>
        internal virtual ShapeProperties DirectSpPr
        {
            get { return _shapeProperties; }
            set { _shapeProperties = value; }
        }

        /// <summary>Gets or sets the fill the shape's properties hold (a group's is what its children may take);
        /// setting gives the shape properties of its own (ModifyFill).</summary>
        internal GrapeCity.Drawing.Brush Brush
        {
            get { return _shapeProperties?._fill; }
            set { ModifyFill(value); }
        }

        /// <summary>Gets the hyperlink of the shape (cNvPr hlinkClick); a group's child falls back to the group's.</summary>
        public virtual Hyperlink GetHyperlink()
        {
            return _cNvPr._hyperlink;
        }

        /// <summary>
        /// Takes the shape's settings as object defaults (the theme's spDef or lnDef): a copy of its
        /// properties, its style, its text body properties and its first paragraph's properties
        /// with their default run format, what ObjectDefaults.ApplyShapeDefault lays onto new
        /// shapes.
        /// </summary>
        internal static void UpdatePro(Shape shape, ref global::ShapeDefault shapeDefault)
        {
            var spPr = shape.ShapeProperties;
            shapeDefault.shapeProperties = spPr?.Clone();
            if (spPr != null)
                shapeDefault.shapeStyle = spPr._shapeStyle;
            var txBody = shape._txBody;
            shapeDefault.textBodyProperties = txBody?.BodyProperties?.Clone();
            shapeDefault.paragraphs = new DynamicArray<global::ParagraphProperties>(0);
            if (txBody != null && txBody.ParagraphCount > 0 && txBody[0].ParagraphProperties != null)
            {
                var paragraph = txBody[0].ParagraphProperties.Duplicate();
                paragraph.RunProperties = txBody[0].DefaultFormat;
                shapeDefault.paragraphs.Add(paragraph);
            }
        }

        /// <summary>Gets the fill the shape's text takes when its runs set none (its properties' font reference colour); notes and form controls have their own.</summary>
        public virtual GrapeCity.Drawing.Brush GetDefaultTextFill()
        {
            return ShapeProperties.GetDefaultTextFill();
        }

        /// <summary>Gets the line the shape's properties hold.</summary>
        internal GrapeCity.Drawing.Pen Pen
        {
            get { return _shapeProperties?._lineProperties; }
        }

        /// <summary>Gets the size of the shape's bounds.</summary>
        internal GrapeCity.Drawing.Size Size
        {
            get { return Bounds.Size; }
        }

        /// <summary>
        /// Gets or sets whether the shape's points are being edited in its drawing (setting starts
        /// or stops the edit).
        /// </summary>
        public bool IsEditing
        {
            get { return WorksheetDrawing?.ShapeEditingData?.Shape == this; }
            set
            {
                if (value)
                    WorksheetDrawing.StartEditingShape(this);
                else if (IsEditing)
                    WorksheetDrawing.StopEditingShape();
            }
        }

        /// <summary>
        /// Gets the shapes whose selection is drawn for this one; null when it reports none (chart
        /// parts and frames report their elements).
        /// </summary>
        public virtual Shape[] GetSelectionShapes()
        {
            return null;
        }

        /// <summary>Gets whether the shape holds other shapes as a container; groups do.</summary>
        private protected virtual bool IsContainer()
        {
            return false;
        }

        /// <summary>Gets whether the shape goes to the clipboard; notes do not.</summary>
        public virtual bool IsClipboardSupport()
        {
            return true;
        }

        /// <summary>Gets the box that holds the bounds turned by the shape's rotation.</summary>
        internal GrapeCity.Drawing.Rectangle RotatedBoundsImpl
        {
            get { return GetRotatedRectangle(BoundsCore, Rotation); }
        }

        /// <summary>
        /// Gets the pen the shape's outline is drawn with (its properties' line, or the theme's
        /// through the style reference when withRef); the chart wrapper adds the automatic line.
        /// </summary>
        internal virtual GrapeCity.Drawing.Pen GetOutlinePen(Shape shape, GrapeCity.Core.Theme theme, bool withRef, bool withBinding, double scale = 1)
        {
            return _shapeProperties?.GetOutlinePen(shape, theme, withRef, withBinding, scale);
        }

        /// <summary>
        /// Flips the shape left to right (horizontal) or top to bottom, on properties of its own;
        /// its connectors follow.
        /// </summary>
        public virtual void Flip(bool horizontal = true)
        {
            var spPr = ModifiableShapeProperties;
            if (horizontal)
                spPr._transform2D._flipH = !spPr._transform2D._flipH;
            else
                spPr._transform2D._flipV = !spPr._transform2D._flipV;
            NotifyUI();
            if (_connectors._size > 0)
                AutoLayoutConnectors(false, false);
        }

        private bool _isEditingText;

        /// <summary>
        /// Gets or sets whether the shape's text is being edited (the UI's text editor is open on
        /// it); the shape is drawn again when it changes.
        /// </summary>
        public virtual bool IsEditingText
        {
            get { return _isEditingText; }
            set
            {
                if (_isEditingText == value)
                    return;
                _isEditingText = value;
                NotifyUI(false);
            }
        }

        // The handlers of Action (GroupShape hands its own to children that have none).
        private protected System.EventHandler<ShapeEventArgs> _action;

        /// <summary>Occurs when the user clicks the shape; it then runs instead of being selected.</summary>
        public event System.EventHandler<ShapeEventArgs> Action
        {
            add { _action += value; }
            remove { _action -= value; }
        }

        /// <summary>Gets whether a click runs something: a handler of Action or a macro.</summary>
        public virtual bool IsAssignedAction()
        {
            return _action != null || !string.IsNullOrEmpty(_macro);
        }

        /// <summary>
        /// Runs the shape's action for a click: raises Action and tells the UI manager (which runs a
        /// macro). Returns false when an action ran (the click selects nothing), true otherwise.
        /// </summary>
        internal bool FireAction(ShapeChangeType type)
        {
            if (!IsAssignedAction())
                return true;
            var args = new ShapeEventArgs(this, type);
            _action?.Invoke(this, args);
            Worksheet worksheet = (WorksheetDrawing ?? Root.WorksheetDrawing)?.Worksheet;
            if (worksheet != null && worksheet._workbookSet._isUIManagerAttached)
                worksheet._workbookSet._uiManager.OnShapeChanged(worksheet, args);
            return false;
        }

        /// <summary>Gets the connectors attached to the shape.</summary>
        internal IReadonlyArray<ConnectionShape> Connectors
        {
            get { return this; }
        }

        /// <summary>
        /// Connects the begin (or end) of the connector to the connection site of this shape and
        /// lists the connector here.
        /// </summary>
        internal void Attach(ConnectionShape connector, bool begin, int connectionSite)
        {
            ref var point = ref begin ? ref connector._beginConnectionPoint : ref connector._endConnectionPoint;
            point._shape = this;
            point._id = _cNvPr._id;
            point._index = connectionSite;
            if (!_connectors.Contains(connector))
                _connectors.Add(connector);
        }

        /// <summary>
        /// Disconnects the begin (or end) of the connector from this shape; the connector stays
        /// listed while its other end is attached here too.
        /// </summary>
        internal void Detach(ConnectionShape connector, bool begin)
        {
            connector.DisconnectData(begin);
            var other = begin ? connector._endConnectionPoint._shape : connector._beginConnectionPoint._shape;
            if (other != this)
                _connectors.Remove(connector);
        }

        /// <summary>
        /// Adds the other shape's children after this shape's own (chart layers laid out apart,
        /// merged into one).
        /// </summary>
        internal void AppendChilds(Shape shape)
        {
            for (int i = 0, n = shape._childShapes._size; i < n; i++)
                AddChild(shape._childShapes._innerArray[i]);
        }

        /// <summary>
        /// Puts the child among this shape's children at the z-order given (at the end for -1 or
        /// one past the last), makes this shape its parent and gives it this shape's drawing. The
        /// children's z-orders are their indexes here.
        /// </summary>
        internal void InsertChild(Shape child, int zOrder, bool autoDetectGroupBox)
        {
            int count = _childShapes._size;
            if (zOrder < 0 || zOrder >= count)
            {
                zOrder = count;
                _childShapes.Add(child);
            }
            else
            {
                _childShapes.Insert(zOrder, child);
            }
            for (int i = zOrder, n = _childShapes._size; i < n; i++)
                _childShapes._innerArray[i].SetZOrderDirect(i);
            child._parent = this;
            child.SetWorksheetDrawing(WorksheetDrawing, autoDetectGroupBox);
        }

        /// <summary>
        /// Gets or sets the shape's name; in a drawing the drawing renames it, which keeps names
        /// unique (a blank name or one another object holds is ignored).
        /// </summary>
        public virtual string Name
        {
            get { return _cNvPr._name; }
            set
            {
                if (WorksheetDrawing != null)
                    WorksheetDrawing.Rename(this, value);
                else
                    _cNvPr._name = value;
            }
        }

        /// <summary>Gets or sets the preset geometry the shape properties hold.</summary>
        public AutoShapeType AutoShapeType
        {
            get { return _shapeProperties == null ? AutoShapeType.Unspecified : _shapeProperties._autoShapeType; }
            set { _shapeProperties._autoShapeType = value; }
        }

        /// <summary>Gets or sets the rotation in degrees (the shape properties' transform).</summary>
        public double Rotation
        {
            get { return _shapeProperties == null ? 0d : _shapeProperties._transform2D.Rotation; }
            set { _shapeProperties._transform2D.Rotation = value; }
        }

        /// <summary>Gets or sets whether the shape is flipped left to right (xfrm flipH).</summary>
        public bool HorizontalFlip
        {
            get { return _shapeProperties != null && _shapeProperties._transform2D._flipH; }
            set { _shapeProperties._transform2D._flipH = value; }
        }

        /// <summary>Gets or sets whether the shape is flipped top to bottom (xfrm flipV).</summary>
        public bool VerticalFlip
        {
            get { return _shapeProperties != null && _shapeProperties._transform2D._flipV; }
            set { _shapeProperties._transform2D._flipV = value; }
        }

        /// <summary>Gets or sets whether the user may rotate the shape (spLocks noRot).</summary>
        public virtual bool CanRotate
        {
            get { return _shapeProperties == null || _shapeProperties.CanRotate; }
            set { _shapeProperties.CanRotate = value; }
        }

        /// <summary>Gets or sets the directions the user may move the shape in.</summary>
        public Moving CanMove
        {
            get { return _shapeProperties == null ? Moving.HorizontalAndVertical : _shapeProperties.CanMove; }
            set { _shapeProperties.CanMove = value; }
        }

        /// <summary>Gets or sets the sides the user may size the shape by.</summary>
        public Sizing CanSize
        {
            get { return _shapeProperties == null ? Sizing.HeightAndWidth : _shapeProperties.CanSize; }
            set { _shapeProperties.CanSize = value; }
        }

        private bool _processing;

        /// <summary>
        /// Gets or sets whether a command is working on the shape (a camera picture while it is
        /// refreshed, a chart frame while its chart is laid out); the drawing skips such shapes.
        /// Groups pass it to their children.
        /// </summary>
        internal virtual bool Processing
        {
            get { return _processing; }
            set { _processing = value; }
        }

        /// <summary>
        /// Deselects the shape's children and, unless childrenOnly, the shape itself; a shape that
        /// was selected is drawn again when notifyUI is set.
        /// </summary>
        internal virtual void Deselect(bool childrenOnly = false, bool notifyUI = true)
        {
            for (int i = 0, n = ChildCount; i < n; i++)
                _childShapes._innerArray[i].Deselect(false, notifyUI);
            if (!childrenOnly && Selected)
            {
                Selected = false;
                if (notifyUI)
                    NotifyUI(false, false, true);
            }
        }

        /// <summary>
        /// Gets or sets whether the shape grows to fit its text (the body's spAutoFit). Setting it
        /// creates the text body when there is none; groups pass it to their children.
        /// </summary>
        public virtual bool AutoSize
        {
            get { return _txBody != null && _txBody.BodyProperties.AutoFit == ChartDefaults.Rect; }
            internal set
            {
                if (!value && _txBody == null)
                    return;
                TextRangeImpl.GetOrCreateTextDocument(this, true).BodyProperties.AutoFit = value ? ChartDefaults.Rect : ChartDefaults.None;
            }
        }

        /// <summary>Gets whether the shape's kind lets it grow to its text (a form control asks its control).</summary>
        private protected virtual bool CanAutoSize()
        {
            return IsSupportedText();
        }

        /// <summary>
        /// Sizes the shape to its text when AutoSize is on; <paramref name="autoWidth"/> null lets
        /// the width grow only while the text does not wrap. Returns whether the shape was sized.
        /// </summary>
        public virtual bool PerformAutoSize(bool? autoWidth = null)
        {
            if (!AutoSize || !CanAutoSize())
                return false;
            WorksheetDrawing drawing = WorksheetDrawing ?? Root.WorksheetDrawing;
            Workbook workbook = AssociatedWorkbook;
            GrapeCity.Drawing.IDrawingContext context = workbook?._workbookSet._factory.CreateDrawingContext(workbook, null, true);
            if (context == null)
                return false;
            var bodyProperties = _txBody.BodyProperties;
            bool width = autoWidth ?? !bodyProperties.WrapText;
            AutoSizeText(context, width, Size, out _, true, drawing, bodyProperties.WrapText);
            return true;
        }

        /// <summary>
        /// Which sides grow to the text: far-east rotated text runs down the shape, so the width
        /// flag passes to the height and the width always grows; other text grows downwards. A
        /// shape without text grows neither way.
        /// </summary>
        internal virtual void GetAutoSizeDirection(Workbook workbook, GrapeCity.Drawing.IDrawingContext context, TextOrientation textOrientation, ref bool autoWidth, out bool autoHeight)
        {
            if (_txBody == null)
            {
                autoWidth = false;
                autoHeight = false;
            }
            else if (textOrientation == TextOrientation.HorizontalRotatedFarEast)
            {
                autoHeight = autoWidth;
                autoWidth = true;
            }
            else
            {
                autoHeight = true;
            }
        }

        /// <summary>
        /// Measures the text body in the arrange rectangle (a negative width or height: that side
        /// has no limit) and returns the size it needs, its insets included, at the origin.
        /// </summary>
        private protected virtual GrapeCity.Drawing.Rectangle MeasureText(Workbook workbook, GrapeCity.Drawing.IDrawingContext context, string text, GrapeCity.Drawing.Rectangle arrangeRect, GrapeCity.Drawing.IVisualShape visualShape, GrapeCity.Drawing.TextFormat textFormat)
        {
            GrapeCity.Drawing.Size size = context.MeasureText(_txBody, textFormat, new GrapeCity.Drawing.Size(arrangeRect.Width, arrangeRect.Height));
            return new GrapeCity.Drawing.Rectangle(0, 0, size.Width, size.Height);
        }

        /// <summary>Measures the text with a measuring context of the workbook (see the other form).</summary>
        internal void AutoSizeText(bool autoWidth, GrapeCity.Drawing.Size maxSize, out GrapeCity.Drawing.Size size, bool apply, WorksheetDrawing drawing, bool wrapText = false)
        {
            Workbook workbook = drawing?.Worksheet?._workbook ?? AssociatedWorkbook;
            GrapeCity.Drawing.IDrawingContext context = workbook?._workbookSet._factory.CreateDrawingContext(workbook, null, true);
            if (context == null)
            {
                size = maxSize;
                return;
            }
            AutoSizeText(context, autoWidth, maxSize, out size, apply, drawing, wrapText);
        }

        /// <summary>
        /// Measures the shape's text within <paramref name="maxSize"/> (a negative side: no limit;
        /// its absolute value is the size to start from): the text wraps at the width only when
        /// <paramref name="wrapText"/> is set. The sides that grow (GetAutoSizeDirection) take the
        /// measured size, the others keep the given one. With <paramref name="apply"/> the shape
        /// takes the size.
        /// </summary>
        internal void AutoSizeText(GrapeCity.Drawing.IDrawingContext context, bool autoWidth, GrapeCity.Drawing.Size maxSize, out GrapeCity.Drawing.Size size, bool apply, WorksheetDrawing drawing, bool wrapText = false)
        {
            Workbook workbook = drawing?.Worksheet?._workbook ?? AssociatedWorkbook;
            double width = System.Math.Abs(maxSize.Width), height = System.Math.Abs(maxSize.Height);
            size = new GrapeCity.Drawing.Size(width, height);
            if (_txBody == null)
                return;
            GetAutoSizeDirection(workbook, context, _txBody.BodyProperties.VerticalText, ref autoWidth, out bool autoHeight);
            var arrangeRect = new GrapeCity.Drawing.Rectangle(0, 0, wrapText && maxSize.Width > 0 ? width : -width, -height);
            GrapeCity.Drawing.Rectangle measured = MeasureText(workbook, context, _txBody.Text, arrangeRect, null, ShapeProperties.GetDefaultFont(workbook, _shapeProperties));
            if (autoWidth)
                size.Width = measured.Width;
            if (autoHeight)
                size.Height = measured.Height;
            if (apply)
            {
                Width = size.Width;
                Height = size.Height;
            }
        }

        /// <summary>The size the shape needs for its text within <paramref name="initialSize"/>; chart parts lay out their own.</summary>
        internal virtual GrapeCity.Drawing.Size GetAutoSize(GrapeCity.Drawing.IDrawingContext context, WorksheetDrawing drawing, GrapeCity.Drawing.Size initialSize)
        {
            bool wrapText = _txBody != null && _txBody.BodyProperties.WrapText;
            AutoSizeText(context, true, initialSize, out GrapeCity.Drawing.Size size, false, drawing, wrapText);
            return size;
        }

        /// <summary>
        /// Gets or sets whether the user may edit the shape's text (null: the kind decides); the
        /// shape properties hold it, so it is set on properties of this shape's own.
        /// </summary>
        public virtual bool? CanEditText
        {
            get { return _shapeProperties?.CanEditText; }
            set
            {
                _shapeProperties = _shapeProperties.GetMutableSpPr();
                _shapeProperties.CanEditText = value;
            }
        }

        /// <summary>Gets or sets whether the text's margins are chosen automatically.</summary>
        internal virtual bool AutoMargins
        {
            get { return _insetAuto; }
            set { _insetAuto = value; }
        }

        /// <summary>The alignment of the automatic (style) line: centred, the DrawingML default; a form control's lies outside.</summary>
        internal virtual GrapeCity.Drawing.PenAlignment AutoPenAlignment
        {
            get { return GrapeCity.Drawing.PenAlignment.Center; }
        }

        /// <summary>Gets whether the rotation handle is shown: when the shape can rotate.</summary>
        public virtual bool ShowRotation
        {
            get { return CanRotate; }
        }

        /// <summary>Gets whether the shape's adjust handles are shown; chart parts decide per part.</summary>
        public virtual bool ShowAdjustHandles
        {
            get { return true; }
        }

        /// <summary>Gets whether the shape can be selected together with others; notes and chart parts cannot.</summary>
        public virtual bool CanMultipleSelect
        {
            get { return true; }
        }

        /// <summary>Gets whether the shape's points can be edited; notes and controls say no.</summary>
        public virtual bool CanEditPoints
        {
            get { return true; }
        }

        /// <summary>Gets whether the selection is drawn while a command works on the shape; notes say yes.</summary>
        public virtual bool ShowSelectionOnProcessing
        {
            get { return false; }
        }

        /// <summary>Gets whether the selected shape takes the user's clicks itself; graphic frames do.</summary>
        public virtual bool IsSelectedInteractionSupported
        {
            get { return false; }
        }

        /// <summary>Gets or sets the left edge in pixels.</summary>
        public double Left
        {
            get { return Bounds.Left; }
            set { var r = Bounds; SetBounds(new GrapeCity.Drawing.Rectangle(value, r.Top, value + r.Width, r.Bottom)); }
        }

        /// <summary>Gets or sets the top edge in pixels.</summary>
        public double Top
        {
            get { return Bounds.Top; }
            set { var r = Bounds; SetBounds(new GrapeCity.Drawing.Rectangle(r.Left, value, r.Right, value + r.Height)); }
        }

        /// <summary>Gets or sets the width in pixels; the left edge stays.</summary>
        public double Width
        {
            get { return Bounds.Width; }
            set { var r = Bounds; SetBounds(new GrapeCity.Drawing.Rectangle(r.Left, r.Top, r.Left + value, r.Bottom)); }
        }

        /// <summary>Gets or sets the height in pixels; the top edge stays.</summary>
        public double Height
        {
            get { return Bounds.Height; }
            set { var r = Bounds; SetBounds(new GrapeCity.Drawing.Rectangle(r.Left, r.Top, r.Right, r.Top + value)); }
        }

        /// <summary>
        /// Moves the shape to the rectangle: in a worksheet drawing its cell anchors take the
        /// rectangle as its placement stores it; otherwise (a chart part) its bounds do.
        /// </summary>
        private void SetBounds(GrapeCity.Drawing.Rectangle rect)
        {
            if (WorksheetDrawing != null)
                WorksheetDrawing.UpdateDrawingObjectAnchorPoints(this, ref rect);
            else
                BoundsCore = rect;
            NotifyUI();
        }

        /// <summary>Gets or sets the shape's text (its txBody), or null while it has none.</summary>
        internal GrapeCity.Drawing.TextDocument TextDocument
        {
            get { return _txBody; }
            set { _txBody = value; }
        }

        /// <summary>Gets or sets whether a click selects the shape; chart geometry passes clicks to its parent.</summary>
        internal bool Selectable { get; set; } = true;

        /// <summary>Gets or sets whether the shape's selection is drawn.</summary>
        internal bool ShowSelection { get; set; } = true;

        /// <summary>
        /// Gets or sets whether the bounds are absolute; chart parts keep theirs relative to the
        /// parent (the unit square fills it).
        /// </summary>
        internal bool IsAbsoluteSize { get; set; } = true;

        /// <summary>Gets or sets whether the shape is scaled with the screen's DPI.</summary>
        internal bool DpiAwareness { get; set; } = true;

        /// <summary>Gets or sets whether the shape's text is drawn for sharpness; chart parts ask for it.</summary>
        internal bool RequireTextSharpness { get; set; }

        /// <summary>Makes the bounds relative to the parent rectangle (the unit square fills it).</summary>
        internal virtual void ToRelative(GrapeCity.Drawing.Rectangle parentRect)
        {
            BoundsCore = BoundsCore.RelativeTo(parentRect);
        }

        /// <summary>Makes relative bounds absolute again within the parent rectangle.</summary>
        internal virtual void FromRelative(GrapeCity.Drawing.Rectangle parentRect)
        {
            BoundsCore = parentRect.ApplyRelative(BoundsCore);
        }

        /// <summary>
        /// The shape's rectangle within the parent rectangle, the bounds left as they are: relative
        /// bounds applied to it, absolute ones as they stand.
        /// </summary>
        internal GrapeCity.Drawing.Rectangle FromRelativeToAbsoluteRect(GrapeCity.Drawing.Rectangle parentRect)
        {
            return IsAbsoluteSize ? BoundsCore : parentRect.ApplyRelative(BoundsCore);
        }

        /// <summary>
        /// The shape's rectangle in the coordinates of its nearest ancestor with absolute bounds (a
        /// chart part's place in the chart): relative bounds applied up the parents.
        /// </summary>
        internal virtual GrapeCity.Drawing.Rectangle GetAbsoluteRect()
        {
            if (IsAbsoluteSize || !(_parent is Shape parent))
                return BoundsCore;
            return FromRelativeToAbsoluteRect(parent.GetAbsoluteRect());
        }

        /// <summary>
        /// The rectangle that holds <paramref name="rect"/> turned by <paramref name="rotation"/>
        /// degrees about its centre.
        /// </summary>
        internal GrapeCity.Drawing.Rectangle GetRotatedRectangle(GrapeCity.Drawing.Rectangle rect, double rotation)
        {
            if (rotation == 0)
                return rect;
            var corners = GrapeCity.Drawing.GeometryHelper.Rotate(rect, GrapeCity.Drawing.GeometryHelper.ToRadians(rotation));
            double left = corners[0].X, top = corners[0].Y, right = left, bottom = top;
            for (int i = 1; i < corners.Length; i++)
            {
                left = System.Math.Min(left, corners[i].X);
                top = System.Math.Min(top, corners[i].Y);
                right = System.Math.Max(right, corners[i].X);
                bottom = System.Math.Max(bottom, corners[i].Y);
            }
            return new GrapeCity.Drawing.Rectangle(left, top, right, bottom);
        }

        /// <summary>Gets whether the shape is a connector; ConnectionShape says yes.</summary>
        public virtual bool Connector
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the kind of the shape: a connector is Connector, a line preset Line, any other
        /// preset an AutoShape. Notes, callouts, groups, frames and controls override it.
        /// </summary>
        public virtual ShapeType Type
        {
            get
            {
                if (Connector)
                    return ShapeType.Connector;
                return AutoShapeType == AutoShapeType.Line ? ShapeType.Line : ShapeType.AutoShape;
            }
        }

        /// <summary>
        /// Selects a child of this shape; a frame passes it on to its composite object, and a series
        /// selects the line point that owns a marker.
        /// </summary>
        internal virtual void Select(Shape shape)
        {
            shape.Selected = true;
        }

        /// <summary>Deselects <paramref name="shape"/>, a shape inside this one, and its children (Select's reverse; the caller redraws).</summary>
        internal void Deselect(Shape shape)
        {
            shape.Deselect(false, false);
        }

        /// <summary>Gets or sets whether resizing keeps the width to height ratio (the noChangeAspect lock).</summary>
        public bool LockAspectRatio
        {
            get { return (_locks & DrawingObjectLocks.Aspect) != 0; }
            set
            {
                if (value)
                    _locks |= DrawingObjectLocks.Aspect;
                else
                    _locks &= ~DrawingObjectLocks.Aspect;
            }
        }

        /// <summary>Gets or sets whether the shape's text is locked while the sheet is protected.</summary>
        public override bool LockedText
        {
            get { return _locksText; }
            set { _locksText = value; }
        }

        /// <summary>Gets the shape's hyperlink as the API shows it (as the sheet's hyperlinks give it), or null without one.</summary>
        IHyperlink IShape.Hyperlink
        {
            get { return GetHyperlink() == null ? null : new GrapeCity.Spreadsheet.API.HyperlinkImpl(WorksheetDrawing?.Worksheet, this); }
        }

        /// <summary>Gets the form control the shape is: none for a shape that is no control.</summary>
        FormControl IShape.FormControlType
        {
            get { return FormControl.Unknown; }
        }

        /// <summary>
        /// Detaches the connectors attached to the shape or to the shapes inside it (the shape
        /// leaves the drawing for good).
        /// </summary>
        internal void RemoveConnectors()
        {
            for (int i = _connectors._size - 1; i >= 0; i--)
            {
                ConnectionShape connector = _connectors._innerArray[i];
                if (connector._beginConnectionPoint._shape == this)
                    connector.BeginDisconnect();
                if (connector._endConnectionPoint._shape == this)
                    connector.EndDisconnect();
            }
            for (int i = 0, n = _childShapes._size; i < n; i++)
                _childShapes._innerArray[i].RemoveConnectors();
        }

        /// <summary>
        /// Drops the cached values of the shape's guides and path coordinates (its geometry was
        /// rebuilt); with <paramref name="includeChildren"/> those of the shapes inside it too.
        /// </summary>
        internal void ResetEvaluationCache(bool includeChildren)
        {
            if (_shapeProperties != null)
            {
                var guides = _shapeProperties._shapeGuideStorage._shapeGuides;
                for (int i = 0; i < guides._size; i++)
                    guides._innerArray[i].ResetCache();
                for (int i = 0; i < _shapeProperties._paths._size; i++)
                    _shapeProperties._paths._innerArray[i].ResetCache();
            }
            if (includeChildren)
            {
                for (int i = 0, n = _childShapes._size; i < n; i++)
                    _childShapes._innerArray[i].ResetEvaluationCache(true);
            }
        }

        /// <summary>Sets the rotation in degrees on properties of the shape's own (a connector turns with its ends).</summary>
        internal void SetRotation(double angle)
        {
            ModifiableShapeProperties._transform2D.Rotation = angle;
        }

        /// <summary>
        /// Sets the rotation in degrees as the rotate command does: with <paramref name="notify"/> the
        /// UI is told before and after, with <paramref name="resetCache"/> the kept visual is dropped.
        /// The view flags (show formulas, right to left) change nothing in the rotation itself; the
        /// caller corrects the anchors with them.
        /// </summary>
        internal void SetRotation(double angle, bool notify, bool applyShowFormulas, bool isRightToLeft, bool resetCache)
        {
            if (notify)
                NotifyUI(false, true, true);
            SetRotation(angle);
            if (resetCache)
                ResetDrawingCache();
            if (notify)
                NotifyUI(true, true, true);
        }

        /// <summary>Gets or sets whether the user is editing the shape's formula (the text link) in the UI.</summary>
        internal bool IsEditingFormula { get; set; }

        /// <summary>Draws the shape again from scratch: its kept visual and painting rectangle go (a picture effect changed).</summary>
        internal void ForceInvalidatePainting()
        {
            ResetDrawingCache();
            NotifyUI(false, true, true);
        }

        /// <summary>Gets whether the shape can hold text; groups, connectors and frames say no.</summary>
        public virtual bool IsSupportedText()
        {
            return true;
        }

        /// <summary>Gets whether the shape's text can be a formula; notes, connectors and groups say no.</summary>
        public virtual bool IsSupportedFormula()
        {
            return true;
        }

        internal int ChildCount
        {
            get { return _childShapes._size; }
        }

        internal Shape GetChildShape(int index)
        {
            return _childShapes._innerArray[index];
        }

        int IGroupShapes.Count
        {
            get { return _childShapes._size; }
        }

        IShape IGroupShapes.this[int index]
        {
            get { return _childShapes._innerArray[index]; }
        }

        /// <summary>Gets the shape's adjust handles (its geometry's ahLst).</summary>
        internal IShapeAdjustHandles AdjustHandles
        {
            get { return this; }
        }

        int IShapeAdjustHandles.Count
        {
            get { return _shapeProperties == null ? 0 : _shapeProperties._adjustHandles._size; }
        }

        ShapeAdjustHandle IShapeAdjustHandles.this[int index]
        {
            get { return new ShapeAdjustHandle(this, index); }
        }

        /// <summary>Gets the shape's connection sites (its geometry's cxnLst).</summary>
        internal IShapeConnectionSites ConnectionSites
        {
            get { return this; }
        }

        int IShapeConnectionSites.Count
        {
            get { return _shapeProperties == null ? 0 : _shapeProperties._connectionSites._size; }
        }

        ShapeConnectionSite IShapeConnectionSites.this[int index]
        {
            get { return new ShapeConnectionSite(this, index); }
        }

        /// <summary>
        /// Gets where the adjust handle at the index stands when the shape fills the rectangle,
        /// from the rectangle's corner; the geometry is evaluated at the unzoomed size and the
        /// point scaled by the zoom.
        /// </summary>
        internal GrapeCity.Drawing.Point GetAdjustHandleLocation(int index, GrapeCity.Drawing.Rectangle rect, double zoom)
        {
            ref var handle = ref _shapeProperties._adjustHandles._innerArray[index];
            var bounds = new GrapeCity.Drawing.Rectangle(0, 0, rect.Width / zoom, rect.Height / zoom);
            return new GrapeCity.Drawing.Point(handle._position._x.Evaluate(this, ref bounds, false) * zoom, handle._position._y.Evaluate(this, ref bounds, false) * zoom);
        }

        /// <summary>
        /// Gets where the connection site at the index is when the shape fills the rectangle; with
        /// transform the site is flipped and turned with the shape (about the rectangle's centre).
        /// </summary>
        internal GrapeCity.Drawing.Point GetConnectionSiteLocation(int index, GrapeCity.Drawing.Rectangle bounds, bool transform)
        {
            ref var site = ref _shapeProperties._connectionSites._innerArray[index];
            var rect = bounds;
            double x = site._position._x.Evaluate(this, ref rect, false);
            double y = site._position._y.Evaluate(this, ref rect, false);
            if (transform)
            {
                double cx = (bounds.Left + bounds.Right) / 2, cy = (bounds.Top + bounds.Bottom) / 2;
                if (HorizontalFlip)
                    x = 2 * cx - x;
                if (VerticalFlip)
                    y = 2 * cy - y;
                var p = GrapeCity.Drawing.GeometryHelper.Rotate(new GrapeCity.Drawing.Point(cx, cy), new GrapeCity.Drawing.Point(x, y), GrapeCity.Drawing.GeometryHelper.ToRadians(Rotation));
                return p;
            }
            return new GrapeCity.Drawing.Point(x, y);
        }

        int IReadonlyArray<ConnectionShape>.Length
        {
            get { return _connectors._size; }
        }

        ConnectionShape IReadonlyArray<ConnectionShape>.this[int index]
        {
            get { return _connectors._innerArray[index]; }
        }
    }
}
