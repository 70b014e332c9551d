/*
 * Represents a drawing object on a sheet and keeps its position in two forms that are synced
 * lazily: a rectangle in points (TopValue, LeftValue, WidthValue, HeightValue) and cell anchors
 * (from/to row and column, each with an offset inside the cell). Dirty flags record which form is
 * stale. The Top/Left/Width/Height getters rebuild the rectangle from the anchors, and the setters
 * and RefreshAnchors rebuild the anchors from the rectangle. Apply reads an anchor model plus its
 * attributes into these fields, and Create writes them back. Helpers convert fill, line, effects,
 * 3D, geometry adjustments, hyperlinks and group transforms in both directions. The class also
 * manages a text formula watched through the DrawingContext, z-order moves within the owning list,
 * and anchor shifts when rows or columns are inserted or deleted.
 */
using System.Collections.Generic;
using System.Numerics;
using Newtonsoft.Json.Linq;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Globalization;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal abstract class ShapeBase : ChartObjectHolder, IConverter<AnchoredShape>, IShapeInfo, IContainer
    {
        /// <summary>
        /// Owning drawing context. Most members dereference it, and the anchor/point sync methods
        /// return early without changes while it is null.
        /// </summary>
        protected DrawingContext Sheet;
        /// <summary>
        /// From and to anchors start at -1, meaning "not anchored yet"; TopLeftCell and
        /// BottomRightCell return null while an index is negative. Offsets are filled either from
        /// model EMU values via EmuToPoints or by the sheet's FindRowAtOffset/FindColumnAtOffset.
        /// </summary>
        protected int FromRow = -1;
        protected double FromRowOffsetPoints;
        protected int FromColumn = -1;
        protected double FromColumnOffsetPoints;
        protected int ToRow = -1;
        protected double ToRowOffsetPoints;
        protected int ToColumn = -1;
        protected double ToColumnOffsetPoints;
        /// <summary>
        /// Raw rectangle storage. Read it through TopPoints/LeftPoints/WidthPoints/HeightPoints so
        /// that any stale value is recomputed from the anchors first.
        /// </summary>
        protected double TopValue;
        protected double LeftValue;
        protected double WidthValue;
        protected double HeightValue;
        /// <summary>
        /// When true, TopValue/LeftValue must be rebuilt from the anchors (UpdatePointsFromCells)
        /// before they are read; Apply sets it for cell-anchored models so the rectangle is
        /// computed only on demand.
        /// </summary>
        protected bool PositionDirty;
        /// <summary>
        /// Same as PositionDirty but for WidthValue/HeightValue, which UpdateSizeFromCells rebuilds
        /// from the to-anchor.
        /// </summary>
        protected bool SizeDirty;
        /// <summary>
        /// Reverse direction: the from-anchor must be rebuilt from TopValue/LeftValue; FromRowIndex
        /// and FromColumnIndex getters do this when it is set.
        /// </summary>
        protected bool FromCellsDirty;
        protected bool ToCellsDirty;
        /// <summary>
        /// Ratios between a parent group's extent and its child coordinate extent, set by
        /// ApplyTransform and ComputeClippedBounds and reused by ApplySize.
        /// </summary>
        protected double ScaleX;
        protected double ScaleY;

        // save cached sizes so that we'll not calc it over and over again
        DoubleRect? cachedBounds;
        /// <summary>
        /// Cleared together with cachedBounds by InvalidateBoundsCache, which every anchor
        /// recomputation calls.
        /// </summary>
        DoubleRect? cachedRotatedBounds;
        /// <summary>
        /// Set when an absolute anchor is loaded on a chart sheet; Create then writes an
        /// AbsoluteAnchor at origin with the fixed full-sheet extents.
        /// </summary>
        bool isFullSheet;
        /// <summary>
        /// When true the shape lives in Extension's series list instead of the sheet shape
        /// collection, so naming, deletion and duplication go through Extension.
        /// </summary>
        bool isGrouped;
        /// <summary>
        /// Recomputed on every read of HasPictureReference, so it is only meaningful right after
        /// that getter runs.
        /// </summary>
        bool hasPictureReference;
        /// <summary>
        /// Fixed extents in EMU written for full-sheet absolute anchors, and used as the owner's
        /// size in RangeSegment conversions when the owner is full sheet.
        /// </summary>
        private const long FullSheetWidthEmu = 8658311L;
        private const long FullSheetHeightEmu = 6281351L;
        /// <summary>
        /// Subtracted when Apply reads a RangeSegment position and added back when Create writes
        /// it, so a load and save round trip returns the same fractions.
        /// </summary>
        private const long ChartOffsetX = 4L;
        private const long ChartOffsetY = 4L;
        /// <summary>
        /// Chart object the shape registers with as a series when grouped; Delete and Duplicate add
        /// or remove the shape there.
        /// </summary>
        private ChartObject extension;
        public string Description;
        public bool Locked = true;
        public bool Printable = true;
        public object CustomData;
        public bool? Decorative;
        public bool? Hidden;
        public ITableBinding FormulaReference;
        public object JsonData;
        /// <summary>
        /// Set by every assignment to Formula, including clearing it; also exposed as IsHidden.
        /// Create uses it to drop the stale "text" entry from JsonData.
        /// </summary>
        public bool FormulaChanged;
        protected bool FlipHorizontal;
        protected bool FlipVertical;
        protected AutoShapeType ShapeGeometry;
        /// <summary>
        /// Default for shapes built in code; Apply overrides it per anchor kind (from the anchor
        /// type, Move, or FreeFloating).
        /// </summary>
        protected Placement PlacementMode = Placement.MoveAndSize;
        protected string ShapeName;
        /// <summary>
        /// Exposed as IsUnlocked and written inverted into the model's IsLinked flag.
        /// </summary>
        bool unlocked = true;
        string caption = "";
        bool visible = true;
        /// <summary>
        /// Read from and written to ShapeVisibility.Printable by ApplyVisibility and CreateLocks.
        /// </summary>
        bool locked2 = true;
        /// <summary>
        /// Rotation in degrees; the model stores it multiplied by 60000.
        /// </summary>
        protected double RotationAngle;
        protected bool DetachedFlag;
        /// <summary>
        /// Fill, line and text formats are replaced by InitializeComponents, so any call to it
        /// discards earlier formatting.
        /// </summary>
        protected FillFormat FillFormat;
        protected LineFormatImpl LineFormat;
        protected ShapeTextFrame TextFrameFormat;
        /// <summary>
        /// ApplyEffects sets all four effects to null when the model carries no effect list, and
        /// CreateEffects then writes none.
        /// </summary>
        ShadowEffect shadowEffect;
        GlowEffect glowEffect;
        SoftEdgeEffect softEdgeEffect;
        ReflectionEffect reflectionEffect;
        /// <summary>
        /// Built lazily by the Adjustments getter or filled directly from a geometry model in
        /// ApplyShapeProperties.
        /// </summary>
        AdjustmentCollection adjustments;
        protected ShapeThreeDFormat ThreeDFormat;
        /// <summary>
        /// Containing group, or null for a top-level shape; Parent returns it and the
        /// group-coordinate math walks up through it.
        /// </summary>
        internal GroupShape ParentGroup;
        protected TextStyleSettings Style;
        Hyperlink2 hyperlink;
        int shapeId;
        ShapeType shapeType;
        /// <summary>
        /// Anchor model last passed to Apply; Create mutates and returns this same object when
        /// asked to reuse it.
        /// </summary>
        protected AnchoredShape DrawingModel;
        bool isPlaceholder;

        public abstract ShapeBase CreateOnSheet(DrawingContext a);
        /// <summary>
        /// Shares storage with FormulaChanged, so setting either changes both.
        /// </summary>
        public bool IsHidden { get => FormulaChanged; set => FormulaChanged = value; }

        public virtual bool CanMove => true;

        public virtual bool CanResize => true;

        public ChartObject Extension { get => extension; set => extension = value; }

        public virtual bool IsFlippedHorizontal => FlipHorizontal;

        public virtual bool IsFlippedVertical => FlipVertical;
        public bool IsFullSheet { get => isFullSheet; set => isFullSheet = value; }
        public bool IsGrouped { get => isGrouped; set => isGrouped = value; }

        /// <summary>
        /// Cached bounds: a rectangle derived from the cell anchors and the visible point rectangle
        /// are both handed to ComputeClippedBounds, which picks or transforms one of them. The
        /// result stays cached until InvalidateBoundsCache runs.
        /// </summary>
        internal DoubleRect BoundingBox
        {
            get
            {
                if (cachedBounds == null)
                {
                    // Rectangle measured from the anchors through the Compute*Edge helpers, which
                    // sum column widths and row heights on the sheet.
                    DoubleRect wa = new DoubleRect(ComputeLeftEdge(), ComputeTopEdge(), ComputeWidthFromCells(), ComputeHeightFromCells());
                    // the visible bounds
                    DoubleRect wb = new DoubleRect(Left, Top, Width, Height);
                    this.cachedBounds = ComputeClippedBounds(wa, wb);
                }
                return this.cachedBounds.Value;
            }
        }

        /// <summary>
        /// Axis-aligned box that holds BoundingBox after applying the flips and rotations of this
        /// shape and each ancestor. The setter lets a caller store a precomputed box, which is kept
        /// until the next invalidation.
        /// </summary>
        internal DoubleRect RotatedBoundingBox
        {
            get
            {
                if (cachedRotatedBounds == null)
                {
                    this.cachedRotatedBounds = ComputeRotatedBounds(BoundingBox);
                }
                return cachedRotatedBounds.Value;
            }
            set
            {
                this.cachedRotatedBounds = value;
            }
        }

        /// <summary>
        /// The getter prefixes the watched reference's formula text with "=", or returns an empty
        /// string when no reference exists. The setter links the text body to a cell or, on null or
        /// empty input, unlinks it.
        /// </summary>
        public string Formula
        {
            get
            {
                var s = this.GetFormulaText();
                if (!string.IsNullOrEmpty(s))
                    return "=" + s;
                else
                    return string.Empty;
            }
            set
            {
                // The flag is raised before validation, so even a clear or a failed assignment
                // marks the formula as changed.
                this.FormulaChanged = true;
                if (string.IsNullOrEmpty(value))
                {
                    if (this.FormulaReference != null)
                    {
                        // clear shape formula but keep the value
                        var r = ShapeBase.EvaluateFormula(Sheet, this.Formula);
                        this.TextFrameFormat.TextBody.Text2 = this.Sheet.GetText(r.Row, r.Column);
                        this.ReleaseFormulaReference();
                        // The clone rebuilds the frame with plain text and the default theme font,
                        // so no formatting that came from the linked cell remains.
                        this.TextFrameFormat = CloneTextFrame(this.TextFrameFormat);
                        this.FormulaReference = null;
                    }
                    return;
                }
                // A leading "=" is optional: "=B2" and "B2" are handled the same.
                if (value.StartsWith("=", StringComparison.Ordinal))
                    value = value.Substring(1);
                // ApplyFormula evaluates first and throws InvalidFormulaException on a bad
                // formula, so the text body is only changed for a formula that resolves to one
                // cell.
                var rc = ApplyFormula(value);
                this.TextFrameFormat.TextBody.AddText(value, rc);

                // update font attr
                var cellStyle = Sheet.GetCellFormat(rc.Row, rc.Column);
                var format = cellStyle.Font;
                if (TextFrameFormat.TextRange.Paragraphs != null 
                    && TextFrameFormat.TextRange.Paragraphs.Count > 0
                    && TextFrameFormat.TextRange.Paragraphs[0].Runs != null
                    && TextFrameFormat.TextRange.Paragraphs[0].Runs.Count > 0
                    && TextFrameFormat.TextRange.Paragraphs[0].Runs[0].Font != null)
                {
                    this.ApplyFontStyle(TextFrameFormat.TextRange.Paragraphs[0].Runs[0].Font as FontFormat, format);
                }
            }
        }

        /// <summary>
        /// Evaluates before creating the watch, so an invalid formula throws while the previous
        /// FormulaReference is still in place. Returns the single cell the formula points at.
        /// </summary>
        public CellReference ApplyFormula(string a)
        {
            var dc = ShapeBase.EvaluateFormula(Sheet, a);
            this.FormulaReference = this.CreateFormulaReference(a);
            return dc;
        }

        /// <summary>
        /// Copies a cell font onto a text font. Underline is reset to None and then set to Single
        /// for Single/SingleAccounting or Double for Double/DoubleAccounting; any other underline
        /// stays None.
        /// </summary>
        void ApplyFontStyle(FontFormat a, FontStyle2 b)
        {
            a.Underline = TextUnderlineType.None;
            if (b.Underline == UnderlineType.Single || b.Underline == UnderlineType.SingleAccounting)
            {
                a.Underline = TextUnderlineType.Single;
            }
            else if (b.Underline == UnderlineType.Double || b.Underline == UnderlineType.DoubleAccounting)
            {
                a.Underline = TextUnderlineType.Double;
            }

            // The cell color is resolved through CreateHandle, so theme colors depend on the owner
            // sheet implementing IShapeInfo.
            a.Color.RGB = (System.Drawing.Color)this.CreateHandle(b.Color);
            a.Bold = b.Bold;
            a.Italic = b.Italic;
            a.Strikethrough = b.Strike;
            a.Name = b.Name;
            a.Size = b.Size;
            // Both flags derive from one VertAlign value, so at most one of subscript and
            // superscript ends up true.
            a.Subscript = b.VertAlign == ScriptPosition.Subscript;
            a.Superscript = b.VertAlign == ScriptPosition.Superscript;
        }

        /// <summary>
        /// Builds a fresh text frame with the old margins, anchors and plain text. It relies on
        /// setting Text2 to produce at least one paragraph with one run, whose font it then resets.
        /// </summary>
        ShapeTextFrame CloneTextFrame(ShapeTextFrame a)
        {
            string text = a.TextBody.Text2;
            ShapeTextFrame eo = new ShapeTextFrame(this, null, null);
            eo.MarginBottom = a.MarginBottom;
            eo.MarginTop = a.MarginTop;
            eo.MarginLeft = a.MarginLeft;
            eo.MarginRight = a.MarginRight;
            eo.HorizontalAnchor = a.HorizontalAnchor;
            eo.VerticalAnchor = a.VerticalAnchor;
            eo.TextBody.Text2 = text;

            // fix the theme font and color which may changes during serialization process
            if (this.HasBracketGeometry())
            {
                eo.TextRange.Paragraphs[0].Runs[0].Font.Color.ObjectThemeColor = ThemeColor.Dark1;
            }
            else
            {
                eo.TextRange.Paragraphs[0].Runs[0].Font.Color.ObjectThemeColor = ThemeColor.Light1;
            }
            eo.TextRange.Paragraphs[0].Runs[0].Font.ThemeFont = ThemeFont.Minor;
            eo.TextRange.Paragraphs[0].Runs[0].Font.Size = 11;
            return eo;
        }

        /// <summary>
        /// Releases any existing watch first, so the shape holds at most one watch; returns null
        /// when the shape has no sheet.
        /// </summary>
        private ITableBinding CreateFormulaReference(string a)
        {
            if (this.Sheet != null)
            {
                this.ReleaseFormulaReference();
                return this.Sheet.CreateWatch(a, 0, 0, false, false);
            }
            return null;
        }

        /// <summary>
        /// Removes the watch from the sheet and clears the field, so calling it twice is harmless.
        /// </summary>
        internal void ReleaseFormulaReference()
        {
            if (this.FormulaReference != null)
            {
                this.Sheet.RemoveWatch(this.FormulaReference);
                this.FormulaReference = null;
            }
        }

        /// <summary>
        /// Strips an optional "=", returns an Empty-flagged reference when workbook calculation is
        /// disabled, and otherwise evaluates. Any exception from evaluation is rethrown as
        /// InvalidFormulaException carrying the formula text. A result that is a list of exactly
        /// one CellReference is returned, a CalcError becomes an Error-flagged reference, and
        /// anything else (such as a list with zero or two references) throws.
        /// </summary>
        internal static CellReference EvaluateFormula(DrawingContext a, string b)
        {
            if (b.StartsWith("=", StringComparison.Ordinal))
                b = b.Substring(1);
            if (!a.Workbook.EnableCalculation)
                return new CellReference() { Flags = ReferenceFlags.Empty };
            object cd = null;
            try
            {
                cd = a.Evaluate(b, false);
            }
            catch (Exception)
            {
                throw new InvalidFormulaException(b);
            }
            if (cd is List<CellReference> && (cd as List<CellReference>).Count == 1)
                return (cd as List<CellReference>)[0];
            else if (cd is CalcError)
                return new CellReference() { Flags = ReferenceFlags.Error };
            throw new InvalidFormulaException(ResourceStrings.ExceptionInvalidShapeFormula2);
        }

        /// <summary>
        /// Null when there is no watch or it has no Spec; the Formula getter turns that into an
        /// empty string.
        /// </summary>
        string GetFormulaText()
        {
            if (this.FormulaReference != null && this.FormulaReference.Spec != null)
                return this.Sheet.GetFormulaText(this.FormulaReference.Spec, 0, 0, false, false);
            return null;
        }
        #region ** Constructors
        /// <summary>
        /// Minimal constructor: no name, rectangle or anchors, only the sheet and default formats.
        /// </summary>
        protected ShapeBase(DrawingContext a)
        {
            this.Sheet = a;
            InitializeComponents();
        }

        /// <summary>
        /// Negative top or left are clamped to 0; width and height are taken as given. Anchors are
        /// then resolved against the supplied column-width map (oc) and row-height map (od).
        /// </summary>
        protected ShapeBase(DrawingContext a, string b, double left, double top, double width, double height, RangeMap<double> oc, RangeMap<double> od)
        {
            this.Sheet = a;
            Name = b;
            this.TopValue = top < 0 ? 0 : top;
            this.LeftValue = left < 0 ? 0 : left;
            this.WidthValue = width;
            this.HeightValue = height;
            // Snaps the rectangle onto anchors and rereads the rectangle from them, so the stored
            // values match what the maps yield.
            this.ResolveCellAnchors(oc, od);
            InitializeComponents();
        }

        /// <summary>
        /// Reuses an existing instance. Unlike the constructor it does not clamp negative top/left,
        /// and a null name keeps the current one. InitializeComponents replaces all formats.
        /// </summary>
        protected void Reinitialize(DrawingContext a, string b, double left, double top, double width, double height, RangeMap<double> oc, RangeMap<double> od)
        {
            this.Sheet = a;
            if (b != null)
                this.Name = b;
            this.TopValue = top;
            this.HeightValue = height;
            this.LeftValue = left;
            this.WidthValue = width;
            this.ResolveCellAnchors(oc, od);
            InitializeComponents();
        }

        protected ShapeBase(DrawingContext a, string b, double c, double d, double e, double f)
        {
            this.Initialize(a, b, c, d, e, f);
        }

        /// <summary>
        /// Grouped constructor: the shape is registered with the chart object as a series before
        /// Initialize sets its sheet, name and rectangle.
        /// </summary>
        protected ShapeBase(DrawingContext a, ChartObject b, string c, double left, double top, double width, double height, bool isTool)
        {
            this.IsGrouped = isTool;
            this.Extension = b;
            b.AddSeries(this);

            this.Initialize(a, c, left, top, width, height);
        }

        /// <summary>
        /// Shared setup: the sheet must be assigned before Name, since renaming consults the
        /// sheet's name list, and before RefreshAnchors, which needs the sheet to find cells.
        /// </summary>
        void Initialize(DrawingContext a, string b, double c, double d, double e, double f)
        {
            this.Sheet = a;

            Name = b;

            // Negative positions are clamped to 0, e.g. left -5 becomes 0.
            this.TopValue = d < 0 ? 0 : d;
            this.LeftValue = c < 0 ? 0 : c;

            // A negative extent makes construction throw InvalidOperationException unless the
            // shape is a PictureShape or ConnectorShape.
            if ((e < 0 || this.Height < 0))
            {
                if (!(this is PictureShape || this is ConnectorShape))
                {
                    throw new InvalidOperationException(ResourceStrings.ExceptionShapeSize2);
                }
            }

            this.WidthValue = e;
            this.HeightValue = f;
            // Anchors are derived from the just-stored rectangle before the formats are created.
            RefreshAnchors();
            InitializeComponents();
        }

        #endregion ** Constructors

        // this is just used to clear cached shapes
        protected void MarkBoundsDirty()
        {
            // Forces the next read of Top/Left/Width/Height to rebuild the rectangle from the
            // anchors.
            PositionDirty = true;
            SizeDirty = true;
        }

        #region ** properties
        /// <summary>
        /// Throws unless a derived class overrides it.
        /// </summary>
        public virtual ShapeCollection GroupItems => throw new InvalidOperationException(ResourceStrings.ExceptionShapeGetGroupItem2);

        public DrawingContext OwnerSheet => this.Sheet;

        internal int ShapeId { get => shapeId; set => shapeId = value; }

        /// <summary>
        /// Renames only when the value differs. RenameShape updates the name list but does not
        /// check uniqueness; ValidateUniqueName does that separately.
        /// </summary>
        public virtual string Name
        {
            get => this.ShapeName;
            set
            {
                if (value != this.ShapeName)
                    this.RenameShape(value);
            }
        }

        /// <summary>
        /// Built from the from-anchor through the sheet's loader as a worksheet range; reading
        /// FromRowIndex may first rebuild the anchor from the rectangle.
        /// </summary>
        public IRange TopLeftCell
        {
            get
            {
                if (FromRowIndex >= 0 && FromColumnIndex >= 0)
                    return ((IWorksheet)Sheet.Loader).Range[FromRowIndex, FromColumnIndex];
                return null;
            }
        }

        public IRange BottomRightCell
        {
            get
            {
                if (ToRowIndex >= 0 && ToColumnIndex >= 0)
                    return ((IWorksheet)Sheet.Loader).Range[ToRowIndex, ToColumnIndex];
                return null;
            }
        }

        /// <summary>
        /// Moving keeps the size. If the size is stale it is first rebuilt from the old to-anchor,
        /// then the new top clears PositionDirty, and RefreshAnchors recomputes both anchors from
        /// the rectangle.
        /// </summary>
        public double Top
        {
            get => TopPoints;
            set
            {
                if (value != TopPoints)
                {
                    if (SizeDirty)
                        UpdateSizeFromCells();
                    TopPoints = value;
                    RefreshAnchors();
                }
            }
        }

        /// <summary>
        /// Reading rebuilds position from anchors when dirty; writing stores the value and declares
        /// the position current.
        /// </summary>
        protected double TopPoints { get { if (PositionDirty) UpdatePointsFromCells(); return this.TopValue; } set { this.PositionDirty = false; this.TopValue = value; } }

        public double Left
        {
            get => LeftPoints;
            set
            {
                if (value != LeftPoints)
                {
                    if (SizeDirty)
                        UpdateSizeFromCells();
                    LeftPoints = value;
                    RefreshAnchors();
                }
            }
        }

        protected double LeftPoints { get { if (PositionDirty) UpdatePointsFromCells(); return this.LeftValue; } set { this.PositionDirty = false; this.LeftValue = value; } }

        /// <summary>
        /// For cropped pictures that allow crop scaling, the crop's picture width is scaled by the
        /// same ratio, e.g. 100 to 150 multiplies PictureWidth by 1.5. Anchors are refreshed
        /// afterwards.
        /// </summary>
        public double Width
        {
            get => WidthPoints;
            set
            {
                if (value != WidthPoints)
                {
                    if (Type == ShapeType.Picture && CanScaleCrop && PictureFormat != null && PictureFormat.Crop != null)
                        PictureFormat.Crop.PictureWidth *= value / WidthPoints;
                    WidthPoints = value;
                    RefreshAnchors();
                }
            }
        }

        /// <summary>
        /// Position is refreshed before size because UpdateSizeFromCells measures width as the
        /// distance from LeftValue to the right anchor edge.
        /// </summary>
        public double WidthPoints { get { if (PositionDirty) UpdatePointsFromCells(); if (SizeDirty) UpdateSizeFromCells(); return this.WidthValue; } set { this.SizeDirty = false; this.WidthValue = value; } }

        public double Height
        {
            get => HeightPoints;
            set
            {
                if (value != HeightPoints)
                {
                    if (Type == ShapeType.Picture && CanScaleCrop && PictureFormat != null && PictureFormat.Crop != null)
                        PictureFormat.Crop.PictureHeight *= value / HeightPoints;
                    HeightPoints = value;
                    RefreshAnchors();
                }
            }
        }

        public double HeightPoints { get { if (PositionDirty) UpdatePointsFromCells(); if (SizeDirty) UpdateSizeFromCells(); return this.HeightValue; } set { SizeDirty = false; this.HeightValue = value; } }

        /// <summary>
        /// The getter converts with PixelsToPoints and the setter with PointsToPixels; the setter
        /// goes through Top, so the anchors are refreshed.
        /// </summary>
        public double TopInPixel { get => FormulaUtil.PixelsToPoints(TopPoints); set => Top = FormulaUtil.PointsToPixels(value, -1); }

        public double LeftInPixel { get => FormulaUtil.PixelsToPoints(LeftPoints); set => Left = FormulaUtil.PointsToPixels(value, -1); }

        public double WidthInPixel { get => FormulaUtil.PixelsToPoints(WidthPoints); set => Width = FormulaUtil.PointsToPixels(value, -1); }

        public double HeightInPixel { get => FormulaUtil.PixelsToPoints(HeightPoints); set => Height = FormulaUtil.PointsToPixels(value, -1); }

        public Placement ObjectPlacement { get => PlacementMode; set => this.PlacementMode = value; }

        public string Caption
        {
            get => caption;
            set => caption = value;
        }

        /// <summary>
        /// Crossing between upright and sideways (see IsSideways) changes how anchors map to the
        /// rectangle. The rectangle is therefore settled from the current anchors first, and both
        /// anchor sets are marked dirty to be recomputed under the new angle. For example, 30 to 60
        /// degrees triggers this, but 30 to 40 does not.
        /// </summary>
        public double Rotation
        {
            get => RotationAngle;
            set
            {
                if (this.IsSideways(this.RotationAngle) != this.IsSideways(value))
                {
                    if (PositionDirty)
                        UpdatePointsFromCells();
                    if (SizeDirty)
                        UpdateSizeFromCells();
                    FromCellsDirty = ToCellsDirty = true;
                }
                this.RotationAngle = value;
            }
        }

        public bool IsVisible { get => visible; set => this.visible = value; }
        public virtual bool IsLocked2 { get => locked2; set => locked2 = value; }
        public virtual bool IsOverlay => false;

        /// <summary>
        /// Truncates to whole degrees and normalizes into [0, 360). The result is true for 45..134
        /// and 225..314. For example, -90 becomes 270 (sideways) and 44.9 becomes 44 (upright).
        /// </summary>
        bool IsSideways(double a)
        {
            int deg = (int)a;
            deg = (deg % 360 + 360) % 360;
            return (deg >= 45 && deg < 135 || deg >= 225 && deg < 315);
        }
        /// <summary>
        /// Rotates the point (centerX, centerY) about (rotCenterX, rotCenterY) by rot degrees and
        /// returns it in X/Y of an empty rectangle. For example, with an offset of (1, 0) and 90
        /// degrees the result is offset (0, -1).
        /// </summary>
        DoubleRect RotatePoint(double centerX, double centerY, double rotCenterX, double rotCenterY, double rot)
        {
            double a = FormulaUtil.DegreesToRadians(rot);
            double x = (centerX - rotCenterX) * Math.Cos(a) + (centerY - rotCenterY) * Math.Sin(a) + rotCenterX;
            double y = -(centerX - rotCenterX) * Math.Sin(a) + (centerY - rotCenterY) * Math.Cos(a) + rotCenterY;
            return new DoubleRect(x, y, 0, 0);
        }

        /// <summary>
        /// Reorders this shape inside its owning list, which is the sheet's ShapeList or the parent
        /// group's children; the last index is frontmost. FindBackgroundInsertIndex splits the list
        /// so that non-overlay shapes stay before that index and overlay shapes from it onward, and
        /// every move keeps a shape on its side.
        /// </summary>
        internal void ChangeZOrder(ZOrderType a)
        {
            List<ShapeBase> jv = OwnerSheet.Shapes.ShapeList;
            if (this.Parent != null)
            {
                jv = ((GroupShape)this.Parent).GroupItems.Children;
            }
            // An empty list leaves nothing to reorder.
            if (jv.Count <= 0)
                return;

            int index = jv.IndexOf(this);
            int newIndex;

            switch (a)
            {
                case ZOrderType.BringToFront:
                    if (index == jv.Count - 1)
                        newIndex = index;
                    else if (IsOverlay)
                        newIndex = jv.Count - 1;
                    else
                        newIndex = ShapeCollection2.FindBackgroundInsertIndex(jv) - 1;
                    break;
                case ZOrderType.SendToBack:
                    if (index == 0)
                        newIndex = index;
                    else if (IsOverlay)
                        newIndex = ShapeCollection2.FindBackgroundInsertIndex(jv) % jv.Count;
                    else
                        newIndex = 0;
                    break;
                case ZOrderType.BringForward:
                    if (index == jv.Count - 1)
                        newIndex = index;
                    else if (IsOverlay)
                        newIndex = index + 1;
                    else
                    {
                        int insertPos = ShapeCollection2.FindBackgroundInsertIndex(jv) - 1;
                        // Moves one step forward but stops before the overlay region.
                        newIndex = Math.Min(index + 1, insertPos);

                    }
                    break;
                case ZOrderType.SendBackward:
                    if (index == 0)
                        newIndex = index;
                    else if (IsOverlay)
                    {
                        int insertPos = ShapeCollection2.FindBackgroundInsertIndex(jv);
                        // Moves one step back but not below the first overlay position.
                        newIndex = Math.Max(index - 1, insertPos);
                    }
                    else
                        newIndex = index - 1;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("zOrderType");
            }
            // Removing first shifts later items down, so newIndex is the position in the final
            // list. The collection's visibility cache is flagged stale after a real move.
            if (index != newIndex)
            {
                var name = jv[index].Name;
                jv.RemoveAt(index);
                jv.Insert(newIndex, this);
                this.OwnerSheet.Shapes.isVisibleDirty = true;
            }
        }
        #endregion ** properties

        public virtual AutoShapeType AutoShapeType { get => ShapeGeometry; set { } }

        public virtual bool Connector => false;

        public virtual ConnectorConnections ConnectorFormat => null;

        public virtual IFillFormat Fill => this.FillFormat;

        public virtual bool HasChart => false;

        public virtual ILineFormat Line => this.LineFormat;

        public ShapeBase Parent => ParentGroup;

        public void SetParentGroup(GroupShape jx)
        {
            this.ParentGroup = jx;
        }

        /// <summary>
        /// A picture format exists only for Picture or Textured fills; all other fills, or no fill,
        /// yield null.
        /// </summary>
        public virtual IExtendedPictureFormat PictureFormat
        {
            get
            {
                if (this.FillFormat == null)
                    return null;
                if (this.FillFormat.Type == FillType.Picture || this.FillFormat.Type == FillType.Textured)
                    return this.FillFormat.PictureFill;
                return null;
            }
        }

        public virtual IThreeDFormat ThreeD => this.ThreeDFormat;

        public virtual ShapeType Type { get => this.shapeType; set { this.shapeType = value; } }

        public bool IsUnlocked { get => unlocked; set => unlocked = value; }

        public AnchoredShape Model => this.DrawingModel;

        public ITextFrame TextFrame => this.TextFrameFormat;

        public AdjustmentCollection Adjustments
        {
            get
            {
                if (this.adjustments == null)
                    this.LoadAdjustments();
                return this.adjustments;
            }
        }

        public Hyperlink2 Hyperlink { get => hyperlink; set => hyperlink = value; }

        /// <summary>
        /// Flat z-position across nested groups. Walking up, each level adds the child's index in
        /// its group plus one for the group itself. Then earlier top-level shapes are counted: a
        /// GroupShape contributes its IsGrouped value and any other shape contributes one. For
        /// example, index 2 inside a group that follows two plain shapes gives 3 + 2 = 5.
        /// </summary>
        public int ZOrderPosition
        {
            get
            {
                int offset = 0;
                ShapeBase parent = Parent;
                ShapeBase child = this;
                for (; parent != null; parent = parent.Parent)
                {
                    offset += parent.GroupItems.Children.IndexOf(child);
                    offset++;
                    child = parent;
                }
                int index = OwnerSheet.Shapes.ShapeList.IndexOf(child);
                int count = 0;
                for (int i = index - 1; i >= 0; i--)
                {
                    ShapeBase shape = OwnerSheet.Shapes.ShapeList[i];
                    if (shape is GroupShape)
                        count += ((GroupShape)shape).IsGrouped;
                    else
                        count++;
                }
                return count + offset;
            }
        }

        internal TextStyleSettings StyleReference => this.Style;

        /// <summary>
        /// The getter rebuilds the from-anchor from TopValue/LeftValue when it is stale. The setter
        /// marks it current but does not touch offsets or the bounds cache.
        /// </summary>
        internal int FromRowIndex
        {
            get
            {
                if (FromCellsDirty)
                    UpdateFromCells();
                return this.FromRow;
            }
            set
            {
                this.FromRow = value;
                this.FromCellsDirty = false;
            }
        }

        internal double FromRowOffset { get => FromRowOffsetPoints; set => FromRowOffsetPoints = value; }

        /// <summary>
        /// Shares FromCellsDirty with FromRowIndex, so a refresh triggered here updates both from
        /// indices.
        /// </summary>
        internal int FromColumnIndex
        {
            get
            {
                if (FromCellsDirty)
                    UpdateFromCells();
                return this.FromColumn;
            }
            set
            {
                this.FromColumn = value;
                this.FromCellsDirty = false;
            }
        }

        internal double FromColumnOffset { get => FromColumnOffsetPoints; set => FromColumnOffsetPoints = value; }

        /// <summary>
        /// The to-anchor getters rebuild from the rectangle through UpdateToCells when ToCellsDirty
        /// is set.
        /// </summary>
        internal int ToRowIndex
        {
            get
            {
                if (ToCellsDirty)
                    UpdateToCells();
                return this.ToRow;
            }
            set
            {
                this.ToRow = value;
                this.ToCellsDirty = false;
            }
        }

        internal double ToRowOffset { get => ToRowOffsetPoints; set => ToRowOffsetPoints = value; }

        internal int ToColumnIndex
        {
            get
            {
                if (ToCellsDirty)
                    UpdateToCells();
                return this.ToColumn;
            }
            set
            {
                this.ToColumn = value;
                this.ToCellsDirty = false;
            }
        }

        internal double ToColumnOffset { get => ToColumnOffsetPoints; set => ToColumnOffsetPoints = value; }

        internal bool IsDetached => this.DetachedFlag;

        /// <summary>
        /// Teardown order: drop the hyperlink registration, release the picture's formula link,
        /// release the text formula watch, then remove the shape from its container and call
        /// OnDeleted. A grouped shape without an Extension is not removed from any container and
        /// OnDeleted is not called.
        /// </summary>
        public virtual void Delete(bool a = true)
        {
            if (Hyperlink != null)
                Sheet.CellData2.Remove(this);
            if (HasPictureReference && PictureFormat != null)
                (PictureFormat as PictureFormat).ReleaseFormulaLink();
            if (this.FormulaReference != null)
                ReleaseFormulaReference();
            if (this.IsGrouped)
            {
                if (this.Extension != null)
                {
                    this.Extension.RemoveSeries(this);
                    OnDeleted();
                }
            }
            else
            {
                // Pictures with picture effects live in BackgroundPictures rather than Shapes, so
                // removal must target that collection.
                if (this.PictureFormat != null && this.PictureFormat.HasPictureEffects)
                    this.Sheet.BackgroundPictures.RemoveShape(this);
                else
                    this.Sheet.Shapes.RemoveShape(this);
                OnDeleted();
            }
        }

        /// <summary>
        /// Copies the shape one row down and one column right on the same sheet, e.g. an anchor
        /// spanning rows 3..6 yields a copy at rows 4..7. The owner's xt collection is cleared
        /// before and after the clone.
        /// </summary>
        public virtual ShapeBase Duplicate()
        {
            OwnerWorksheet.xt.Clear();

            // Range spans the anchors inclusively, so counts are To - From + 1.
            CellRange4 oc = new CellRange4(this.FromRowIndex, this.FromColumnIndex, this.ToRowIndex - this.FromRowIndex + 1, this.ToColumnIndex - this.FromColumnIndex + 1);
            int iz = this.GetShapeIndex();
            var rd = CloneToSheet(oc, this.FromRowIndex + 1, this.FromColumnIndex + 1, this.Sheet, iz);
            if (rd != null)
            {
                // Grouped copies join the same chart object; effect pictures keep layout, effect
                // flag and index and go to BackgroundPictures; all others go to Shapes.
                if (this.IsGrouped)
                {
                    rd.IsGrouped = true;
                    rd.Extension = this.Extension;
                    this.Extension.AddSeries(rd);
                }
                else
                {
                    PictureShape ri = rd as PictureShape;
                    PictureFormat rq = this.PictureFormat as PictureFormat;
                    if (ri != null && rq != null && rq.HasPictureEffects)
                    {
                        PictureFormat rk = (PictureFormat)ri.PictureFormat;
                        rk.Layout = rq.Layout;
                        rk.HasPictureEffects = rq.HasPictureEffects;
                        rk.Index = rq.Index;
                        this.Sheet.BackgroundPictures.AddShape(ri);
                    }
                    else
                        this.Sheet.Shapes.AddShape(rd);
                }
                rd.OnDuplicated();
            }
            OwnerWorksheet.xt.Clear();
            return rd;
        }

        internal virtual void OnDuplicated()
        {
        }

        /// <summary>
        /// Writes through the *Points setters, which clear the dirty flags without any
        /// refresh-from-cells, then recomputes both anchors once.
        /// </summary>
        public void SetBounds(double left, double top, double width, double height)
        {
            TopPoints = top;
            LeftPoints = left;
            WidthPoints = width;
            HeightPoints = height;
            RefreshAnchors();
        }

        internal virtual ShapeBase CreateForSheet(DrawingContext a)
        {
            return null;
        }

        /// <summary>
        /// Deletes only when OverlapsRanges finds a range that fully contains the shape's anchor
        /// cells.
        /// </summary>
        internal void DeleteIfOverlaps(IEnumerable<CellRange4> a)
        {
            if (OverlapsRanges(a))
                Delete();
        }

        /// <summary>
        /// Geometries listed here get dark text (Dark1 / tx1) in CloneTextFrame and
        /// CreateThemeModel; every other geometry gets light text.
        /// </summary>
        internal bool HasBracketGeometry()
        {
            return
                this.AutoShapeType == AutoShapeType.Arc
                || this.AutoShapeType == AutoShapeType.DoubleBracket
                || this.AutoShapeType == AutoShapeType.DoubleBrace
                || this.AutoShapeType == AutoShapeType.LeftBracket
                || this.AutoShapeType == AutoShapeType.RightBracket
                || this.AutoShapeType == AutoShapeType.LeftBrace
                || this.AutoShapeType == AutoShapeType.RightBrace
                || this.AutoShapeType == AutoShapeType.LineInverse
                ;
        }

        /// <summary>
        /// arc特殊处理
        /// </summary>
        /// <returns></returns>
        internal bool IsArcGeometry()
        {
            return this.AutoShapeType == AutoShapeType.Arc;
        }

        /// <summary>
        /// Style must exist first because the fill and line formats are built on its formats. The
        /// 3D format inherits the parent's 3D format when a parent group is already set.
        /// </summary>
        internal void InitializeComponents()
        {
            Style = CreateStyleReference();
            FillFormat = new FillFormat(this, Style.FillFormat, null, this);
            LineFormat = new LineFormatImpl(this, Style.LineFormat, null);
            TextFrameFormat = new ShapeTextFrame(this, null, null);

            ThreeDFormat = new ShapeThreeDFormat(this, ((Parent != null) ? Parent.ThreeD as ShapeThreeDFormat : null));
            shadowEffect = new ShadowEffect(this, null);
            glowEffect = new GlowEffect(this, null);
            reflectionEffect = new ReflectionEffect(this, null);
            softEdgeEffect = new SoftEdgeEffect();
        }

        /// <summary>
        /// Chooses the bounds rectangle. A top-level shape uses the cell-derived rectangle, with
        /// width and height swapped when it is quarter-turned. Chart-relative (RangeSegment) models
        /// keep the cell rectangle. A grouped child maps its visible rectangle, in EMU, up through
        /// each ancestor that has group data.
        /// </summary>
        internal DoubleRect ComputeClippedBounds(DoubleRect ve, DoubleRect vr)
        {
            if (this.Parent == null)
                return ComputeUnrotatedBounds(ve, this.Rotation);

            if (this.Model is RangeSegment || (this.Parent != null && Parent.Model is RangeSegment))
            {
                return ve;
            }
            double left = vr.X, top = vr.Y, width = vr.Width, height = vr.Height;
            double fl = FormulaUtil.PointsToEmu(left), ft = FormulaUtil.PointsToEmu(top), fw = FormulaUtil.PointsToEmu(width), fh = FormulaUtil.PointsToEmu(height);

            ShapeBase parent = Parent;
            // If neither the parent nor this shape is quarter-turned, the result falls back to the
            // cell-derived rectangle.
            bool hasTransform = !this.IsQuarterTurn(parent.Rotation) && !this.IsQuarterTurn(this.Rotation);
            for (; parent != null && ((GroupShape)parent).IsFullSheet != null; parent = parent.Parent)
            {
                GroupedShape grp = ((GroupShape)parent).IsFullSheet;
                if (!this.IsQuarterTurn(parent.Rotation) && !this.IsQuarterTurn(this.Rotation))
                {
                    hasTransform = true;
                    break;
                }

                DoubleRect ica = new DoubleRect(parent.Left, parent.Top, parent.Width, parent.Height);
                if (grp.ShapeData.RootNode.EndHead != null)
                {
                    // Scale is the group's outer extent over its child extent. For example, outer
                    // 500 and child 1000 give 0.5.
                    this.ScaleX = (double)grp.ShapeData.RootNode.StartTail.Low / (double)grp.ShapeData.RootNode.EndTail.Low;
                    this.ScaleY = (double)grp.ShapeData.RootNode.StartTail.High / (double)grp.ShapeData.RootNode.EndTail.High;
                    if (parent.Parent == null)
                    {
                        // For the outermost group, the point rectangle is shifted by the
                        // difference between the group's Left/Top and its bounding box, and scaled
                        // by bounding-box size over the group's size.
                        fl = fl - FormulaUtil.PointsToEmu(ica.Left) + FormulaUtil.PointsToEmu(parent.BoundingBox.Left);
                        ft = ft - FormulaUtil.PointsToEmu(ica.Top) + FormulaUtil.PointsToEmu(parent.BoundingBox.Top);
                        fw = fw / FormulaUtil.PointsToEmu(ica.Width) * FormulaUtil.PointsToEmu(parent.BoundingBox.Width);
                        fh = fh / FormulaUtil.PointsToEmu(ica.Height) * FormulaUtil.PointsToEmu(parent.BoundingBox.Height);
                    }
                    else
                    {
                        // For nested groups, child-space coordinates are mapped to parent space.
                        // For example, (2000 - 1000) * 0.5 + 300 = 800.
                        fl = (fl - grp.ShapeData.RootNode.EndHead.Low) * this.ScaleX + grp.ShapeData.RootNode.StartHead.Low;
                        ft = (ft - grp.ShapeData.RootNode.EndHead.High) * this.ScaleY + grp.ShapeData.RootNode.StartHead.High;
                        fw = fw / grp.ShapeData.RootNode.EndTail.Low * grp.ShapeData.RootNode.StartTail.Low;
                        fh = fh / grp.ShapeData.RootNode.EndTail.High * grp.ShapeData.RootNode.StartTail.High;
                    }
                }
            }
            if (hasTransform)
            {
                return ve;
            }
            // EMU values are truncated to long before converting back to points.
            var l = FormulaUtil.EmuToPoints((long)fl);
            var t = FormulaUtil.EmuToPoints((long)ft);
            var w = FormulaUtil.EmuToPoints((long)fw);
            var h = FormulaUtil.EmuToPoints((long)fh);
            return new DoubleRect(l, t, w, h);
        }

        /// <summary>
        /// Consider flip
        /// </summary>
        internal DoubleRect ComputeRotatedBounds(DoubleRect vr)
        {
            ShapeBase parent = this;
            Vector2[] points = new Vector2[4];
            points[0] = new Vector2((float)vr.X, (float)vr.Y);
            points[1] = new Vector2((float)vr.X, (float)(vr.Y + vr.Height));
            points[2] = new Vector2((float)(vr.X + vr.Width), (float)vr.Y);
            points[3] = new Vector2((float)(vr.X + vr.Width), (float)(vr.Y + vr.Height));
            Vector2 center = new Vector2();
            center.X = (float)(vr.X + vr.Width * 0.5);
            center.Y = (float)(vr.Y + vr.Height * 0.5);
            for (; ; parent = parent.Parent)
            {
                if (parent.IsFlippedHorizontal)
                { // flip horizontal
                    for (int i = 0; i < points.Length; ++i)
                    {
                        points[i] = Vector2.Transform(points[i], new Matrix3x2(-1, 0, 0, 1, center.X * 2, 0));
                    }
                }
                if (parent.IsFlippedVertical)
                { // flip vertical
                    for (int i = 0; i < points.Length; ++i)
                    {
                        points[i] = Vector2.Transform(points[i], new Matrix3x2(1, 0, 0, -1, 0, center.Y * 2));
                    }
                }
                if (parent.Rotation != 0)
                {
                    for (int i = 0; i < points.Length; ++i)
                    {
                        points[i] = Vector2.Transform(points[i], Matrix3x2.CreateRotation((float)FormulaUtil.DegreesToRadians(parent.Rotation), center));
                    }
                }
                if (parent.Parent == null)
                    break;
                else
                {
                    var bounds = parent.Parent.BoundingBox;
                    center.X = (float)(bounds.X + bounds.Width * 0.5);
                    center.Y = (float)(bounds.Y + bounds.Height * 0.5);
                }
            }
            // Running minimum and maximum of X and Y over the transformed corners, computed in
            // float precision.
            var rd = float.MaxValue;
            var rl = float.MinValue;
            var ru = float.MaxValue;
            var rm = float.MinValue;
            for (int i = 0; i < points.Length; ++i)
            {
                Vector2 p = points[i];
                if (p.X < rd)
                    rd = p.X;
                if (p.X > rl)
                    rl = p.X;
                if (p.Y < ru)
                    ru = p.Y;
                if (p.Y > rm)
                    rm = p.Y;
            }
            return new DoubleRect(rd, ru, rl - rd, rm - ru);
        }

        /// <summary>
        /// When des is not a group shape, put into square
        /// </summary>
        public DoubleRect ComputeUnrotatedBounds(DoubleRect a, double b)
        {
            if ((!this.IsFlippedHorizontal || !this.IsFlippedVertical) && (this.IsFlippedHorizontal || this.IsFlippedVertical))
                b = 360 - b;
            if (Parent == null && this.IsQuarterTurn(b))
            {
                double jp1 = a.X + a.Width / 2 - a.Height / 2;
                double jp = a.Y + a.Height / 2 - a.Width / 2;
                double jo = a.Height;
                double jo1 = a.Width;
                return new DoubleRect(jp1, jp, jo, jo1);
            }
            return a;
        }
        void InvalidateBoundsCache()
        {
            this.cachedBounds = null;
            this.cachedRotatedBounds = null;
        }

        /// <summary>
        /// This method is very slow, only update when really needed (by shape size getters)
        /// </summary>
        internal double ComputeLeftEdge()
        {
            double pixelOff = 0;
            double pixelWidth = 0;
            if (!Sheet.IsRowHidden(this.FromColumnIndex, false))
            {
                var col = FormulaUtil.PointsToPixels(Sheet.GetColumnWidth(ExportFormat.Screen, this.FromColumnIndex), -1);
                // if the row before col is not hidden, then it is absolute positioned col
                pixelOff = Sheet.SumColumnWidths(ExportFormat.Pdf, this.FromColumnIndex, 1, false) / col;
                pixelWidth = Math.Min(this.FromColumnOffsetPoints, col);
            }
            return Sheet.SumColumnWidths(ExportFormat.Pdf, 0, this.FromColumnIndex, false) + pixelWidth * pixelOff;
        }

        /// <summary>
        /// This method is very slow, only update when really needed (by shape size getters)
        /// </summary>
        internal double ComputeTopEdge()
        {
            double pixelOff = 0;
            if (!Sheet.IsRowHidden(this.FromRowIndex, true))
            {
                // if the row before col is not hidden, then it is absolute positioned col
                pixelOff = Math.Min(Sheet.SumRowHeights(this.FromRowIndex, 1), this.FromRowOffsetPoints);
            }
            return Sheet.SumRowHeights(0, this.FromRowIndex) + pixelOff;
        }

        /// <summary>
        /// This method is very slow, only update when really needed (by shape size getters)
        /// </summary>
        internal double ComputeRightEdge()
        {
            double pixelOff = 0;
            double pixelWidth = 0;
            if (!Sheet.IsRowHidden(this.ToColumnIndex, false))
            {
                var col = FormulaUtil.PointsToPixels(Sheet.GetColumnWidth(ExportFormat.Screen, this.ToColumnIndex), -1);
                pixelOff = Sheet.SumColumnWidths(ExportFormat.Pdf, this.ToColumnIndex, 1, false) / col;
                pixelWidth = Math.Min(this.ToColumnOffsetPoints, col);
            }
            return Sheet.SumColumnWidths(ExportFormat.Pdf, 0, this.ToColumnIndex, false) + pixelWidth * pixelOff;
        }

        /// <summary>
        /// This method is very slow, only update when really needed (by shape size getters)
        /// </summary>
        internal double ComputeBottomEdge()
        {
            double pixelOff = 0;
            if (!Sheet.IsRowHidden(this.ToRowIndex, true))
            {
                //  if the row before col is not hidden, then it is absolute positioned col
                pixelOff = Math.Min(Sheet.SumRowHeights(this.ToRowIndex, 1), this.ToRowOffsetPoints);
            }
            return Sheet.SumRowHeights(0, this.ToRowIndex) + pixelOff;
        }

        /// <summary>
        /// Width measured from the anchors; zero when both anchors land on the same point.
        /// </summary>
        internal double ComputeWidthFromCells()
        {
            return this.ComputeRightEdge() - this.ComputeLeftEdge();
        }

        internal double ComputeHeightFromCells()
        {
            return this.ComputeBottomEdge() - this.ComputeTopEdge();
        }

        /// <summary>
        /// Snaps the rectangle onto anchors using the column-width map a and the row-height map b,
        /// then rebuilds the rectangle from those anchors so both forms agree.
        /// </summary>
        internal void ResolveCellAnchors(RangeMap<double> a, RangeMap<double> b)
        {
            this.FindFromColumn(this.LeftValue, a);
            this.FindToColumn(this.LeftValue + this.WidthValue, a);
            this.FindFromRow(this.TopValue, b);
            this.FindToRow(this.TopValue + this.HeightValue, b);

            this.RefreshPointsAndSize();
        }

        /// <summary>
        /// Sums the positive values of the map before the anchor index, treating zero or negative
        /// entries as hidden and skipping them, then adds the offset converted with PixelsToPoints.
        /// </summary>
        internal double ComputeToRowPosition(RangeMap<double> a)
        {
            double result = 0.0D;
            for (int col = 0; col < this.ToRowIndex; ++col)
            {
                double colWidth = a.ValueAt(col);
                if (colWidth > 0.0D)
                    result += colWidth;
            }
            result += FormulaUtil.PixelsToPoints(this.ToRowOffsetPoints);
            return result;
        }

        internal double ComputeFromRowPosition(RangeMap<double> a)
        {
            double result = 0.0D;
            for (int col = 0; col < this.FromRowIndex; ++col)
            {
                double colWidth = a.ValueAt(col);
                if (colWidth > 0.0D)
                    result += colWidth;
            }
            result += FormulaUtil.PixelsToPoints(this.FromRowOffsetPoints);
            return result;
        }

        internal double ComputeFromColumnPosition(RangeMap<double> a)
        {
            double result = 0.0D;
            for (int col = 0; col < this.FromColumnIndex; ++col)
            {
                double colWidth = a.ValueAt(col);
                if (colWidth > 0.0D)
                    result += colWidth;
            }
            result += FormulaUtil.PixelsToPoints(this.FromColumnOffsetPoints);
            return result;
        }

        internal double ComputeToColumnPosition(RangeMap<double> a)
        {
            double result = 0.0D;
            for (int col = 0; col < this.ToColumnIndex; ++col)
            {
                double colWidth = a.ValueAt(col);
                if (colWidth > 0.0D)
                    result += colWidth;
            }
            result += FormulaUtil.PixelsToPoints(this.ToColumnOffsetPoints);
            return result;
        }

        /// <summary>
        /// Subtracts positive column widths until the remainder drops below zero; that column
        /// becomes the anchor and the remaining distance inside it becomes the offset. For example,
        /// with widths 48 and a = 100 the anchor is column 2 with offset 4, and a = 48 gives column
        /// 1 with offset 0. If a exceeds all 16384 columns, nothing is assigned.
        /// </summary>
        protected void FindFromColumn(double a, RangeMap<double> b)
        {
            for (int i = 0; i < 16384; ++i)
            {
                double colWidth = b.ValueAt(i);
                if (colWidth > 0.0D)
                {
                    a -= colWidth;
                    if (a < 0.0D)
                    {
                        this.FromColumnIndex = i;
                        this.FromColumnOffsetPoints = FormulaUtil.PointsToPixels(a + colWidth, -1);
                        break;
                    }
                }
            }
        }

        protected void FindToColumn(double a, RangeMap<double> b)
        {
            for (int i = 0; i < 16384; ++i)
            {
                // valid columns range [0, 16383]
                double colWidth = b.ValueAt(i);
                if (colWidth > 0.0D)
                {
                    a -= colWidth;
                    if (a < 0.0D)
                    {
                        this.ToColumnIndex = i;
                        this.ToColumnOffsetPoints = FormulaUtil.PointsToPixels(a + colWidth, -1);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Row counterpart of FindToColumn over at most 2^20 rows; zero-height rows are skipped and
        /// a position past the last row assigns nothing.
        /// </summary>
        protected void FindToRow(double a, RangeMap<double> b)
        {
            for (int i = 0; i < (1 << 20); ++i)
            {
                // valid rows range [0, 1048575]
                double rowHeight = b.ValueAt(i);
                if (rowHeight > 0.0D)
                {
                    a -= rowHeight;
                    if (a < 0.0D)
                    {
                        this.ToRowIndex = i;
                        this.ToRowOffsetPoints = FormulaUtil.PointsToPixels(a + rowHeight, -1);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as FindToRow, storing the result in the from-anchor; the index setter also
        /// clears FromCellsDirty.
        /// </summary>
        protected void FindFromRow(double a, RangeMap<double> b)
        {
            for (int i = 0; i < (1 << 20); ++i)
            {
                double rowHeight = b.ValueAt(i);
                if (rowHeight > 0.0D)
                {
                    a -= rowHeight;
                    if (a < 0.0D)
                    {
                        this.FromRowIndex = i;
                        this.FromRowOffsetPoints = FormulaUtil.PointsToPixels(a + rowHeight, -1);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Appends _1, _2, ... to the base name until the name is unused, then records the result.
        /// For example, with "Rect" and "Rect_1" taken the result is "Rect_2". The suffix always
        /// goes on the original argument.
        /// </summary>
        public string MakeUniqueName(string a)
        {
            HashSet<string> jl = OwnerWorksheet.UniqueNames;
            string o = a;
            int num = 0;
            while (jl.Contains(o))
                o = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", a, ++num);
            jl.Add(o);
            return o;
        }

        // cache the bounding box info
        internal void RefreshAnchors()
        {
            // Argument order is top, left, height, width, matching SetAnchorsFromRect.
            this.SetAnchorsFromRect(this.TopValue, this.LeftValue, this.HeightValue, this.WidthValue);
        }

        /// <summary>
        /// The from-anchor is set at (top, left) and the to-anchor at (top + height, left + width).
        /// </summary>
        internal void SetAnchorsFromRect(double vw, double vx, double vy, double vz)
        {
            this.SetFromCell(vw, vx);
            this.SetToCell(vw + vy, vx + vz);
        }

        internal virtual void UpdateToCells()
        {
            // Uses TopPoints/LeftPoints, which may first rebuild the position from the
            // from-anchor, and the stored size.
            this.SetToCell(this.TopPoints + this.HeightValue, this.LeftPoints + this.WidthValue);
        }

        /// <summary>
        /// Rebuilds width and height as the absolute distance from TopValue/LeftValue to the
        /// to-anchor edges, so the position must already be current. Without a sheet it returns and
        /// SizeDirty stays set.
        /// </summary>
        internal virtual void UpdateSizeFromCells()
        {
            if (this.Sheet == null)
                return;
            double oldTop = this.GetRowPosition(this.FromRow, this.FromRowOffsetPoints);
            double oldLeft = this.GetColumnPosition(this.FromColumn, this.FromColumnOffsetPoints);
            double oldBottom = this.GetRowPosition(this.ToRow, this.ToRowOffsetPoints);
            double oldRight = this.GetColumnPosition(this.ToColumn, this.ToColumnOffsetPoints);
            // Sideways shapes are anchored by their rotated footprint, so the far corner is
            // rotated by 270 degrees about the footprint center and the extents are swapped back.
            if (this.IsSideways(this.RotationAngle))
            {
                var center = this.RotatePoint(oldRight, oldBottom, (oldLeft + oldRight) * (double)0.5, (oldTop + oldBottom) * (double)0.5, (double)270);
                oldRight = center.X + (oldBottom - oldTop);
                oldBottom = center.Y;
            }
            this.HeightValue = Math.Abs(oldBottom - this.TopValue);
            this.WidthValue = Math.Abs(oldRight - this.LeftValue);
            InvalidateBoundsCache();
            this.SizeDirty = false;
        }

        internal void UpdateFromCells()
        {
            this.SetFromCell(this.TopValue, this.LeftValue);
        }

        // cache all pixel based values based on top-left, bottom-right positions
        // bottom-right is given in model based values
        internal void SetToCell(double bottom, double right)
        {
            if (Sheet == null)
                return;
            // For sideways shapes the passed values are ignored; the to-anchor is derived from the
            // current rectangle rotated by 90 degrees about its center.
            if (IsSideways(this.RotationAngle))
            {
                var center1 = RotatePoint(this.LeftPoints, this.TopPoints, this.LeftPoints + WidthPoints * 0.5, this.TopPoints + HeightPoints * 0.5, 90);
                bottom = center1.Top; right = center1.Left + HeightPoints;
            }
            // The sheet returns the row at that distance and writes the remainder into the offset
            // field through the out argument.
            this.ToRow = Sheet.FindRowAtOffset(bottom, ExportFormat.Screen, out this.ToRowOffsetPoints);
            this.ToColumn = Sheet.FindColumnAtOffset(right, ExportFormat.Screen, out this.ToColumnOffsetPoints);
            this.InvalidateBoundsCache();
            this.ToCellsDirty = false;
        }

        // cache all pixel based values based on top-left position
        // top-left is given in model based values
        internal void SetFromCell(double top, double left)
        {
            if (this.Sheet == null)
                return;
            // For sideways shapes the from-anchor is likewise placed at the rotated footprint
            // corner rather than at the passed position.
            if (this.IsSideways(this.RotationAngle))
            {
                var center2 = this.RotatePoint(this.LeftPoints, this.TopPoints, this.LeftPoints + this.WidthPoints * (double)0.5, this.TopPoints + this.HeightPoints * (double)0.5, (double)90);
                left = center2.Left;
                top = center2.Top - this.WidthPoints;
            }
            this.FromRow = Sheet.FindRowAtOffset(top, ExportFormat.Screen, out this.FromRowOffsetPoints);
            this.FromColumn = Sheet.FindColumnAtOffset(left, ExportFormat.Screen, out this.FromColumnOffsetPoints);
            this.InvalidateBoundsCache();
            this.FromCellsDirty = false;
        }

        // cache some other model based values if not set yet
        internal virtual void UpdatePointsFromCells()
        {
            if (this.Sheet == null)
                return;
            double oldTop = this.GetRowPosition(this.FromRow, this.FromRowOffsetPoints);
            double oldLeft = this.GetColumnPosition(this.FromColumn, this.FromColumnOffsetPoints);
            double oldBottom = this.GetRowPosition(this.ToRow, this.ToRowOffsetPoints);
            double oldright = this.GetColumnPosition(this.ToColumn, this.ToColumnOffsetPoints);
            if (this.IsSideways(this.RotationAngle))
            {
                var center2 = this.RotatePoint(oldLeft, oldTop, (oldLeft + oldright) * (double)0.5, (oldTop + oldBottom) * (double)0.5, (double)270);
                oldLeft = center2.X - (oldBottom - oldTop);
                oldTop = center2.Y;
            }
            this.TopValue = oldTop;
            this.LeftValue = oldLeft;
            this.InvalidateBoundsCache();
            this.PositionDirty = false;
        }

        /// <summary>
        /// Sum of the row heights before a, plus the offset only when row a has nonzero height. For
        /// example, rows of 15 with a = 3 and offset 5 give 50, or 45 if row 3 is hidden.
        /// </summary>
        internal double GetRowPosition(int a, double b)
        {
            double pixelOff = Sheet.SumRowHeights(0, a);
            if (Sheet.SumRowHeights(a, 1) > 0)
                pixelOff += b;
            return pixelOff;
        }

        /// <summary>
        /// Column version of GetRowPosition: the column sum is converted with PointsToPixels and
        /// the offset is added as stored.
        /// </summary>
        internal double GetColumnPosition(int a, double b)
        {
            double pixelOff = FormulaUtil.PointsToPixels(Sheet.SumColumnWidths(ExportFormat.Screen, 0, a), -1);
            if (Sheet.SumColumnWidths(ExportFormat.Screen, a, 1) > 0)
                pixelOff += b;
            return pixelOff;
        }

        /// <summary>
        /// Position first, because UpdateSizeFromCells measures from TopValue/LeftValue.
        /// </summary>
        internal virtual void RefreshPointsAndSize()
        {
            UpdatePointsFromCells();
            UpdateSizeFromCells();
        }

        /// <summary>
        /// Handles deletions of whole columns (RowCount is int.MaxValue) or whole rows (ColumnCount
        /// is int.MaxValue), with EndColumn - 1 / EndRow - 1 as the last deleted index. A deletion
        /// entirely before the shape shifts both anchors. One that starts before and ends inside
        /// moves the start to the deletion point with offset 0. One that starts inside (MoveAndSize
        /// only) shrinks or clamps the end. For example, columns 5..8 with columns 2..3 deleted
        /// become 3..6.
        /// </summary>
        internal virtual void AdjustForDeletedRanges(List<CellRange4> a, Placement b)
        {
            foreach (var r in a)
            {
                // Deletions after the shape, or covering it from before its start through its end,
                // fall through every branch and leave the anchors unchanged.
                if (r.RowCount == int.MaxValue)
                {
                    //   column insert or delete
                    if (r.FirstColumn <= this.FromColumnIndex)
                    {
                        // start cell is before me
                        if (r.EndColumn - 1 < this.FromColumnIndex)
                        {
                            // end cell is also before me
                            this.FromColumnIndex -= r.ColumnCount;
                            this.ToColumnIndex -= r.ColumnCount;
                        }
                        else if (r.EndColumn - 1 >= this.FromColumnIndex && r.EndColumn - 1 < this.ToColumnIndex)
                        {
                            // end cell is in me
                            this.FromColumnIndex = r.Column;
                            this.FromColumnOffsetPoints = 0;
                            this.ToColumnIndex -= r.ColumnCount;
                        }
                    }
                    else if (b == Placement.MoveAndSize && r.FirstColumn > this.FromColumnIndex && r.FirstColumn <= this.ToColumnIndex)
                    {
                        // start cell is in me
                        if (r.EndColumn - 1 < this.ToColumnIndex)
                        {
                            // end cell is not in me
                            this.ToColumnIndex -= r.ColumnCount;
                        }
                        else
                        {
                            // end cell is in me
                            this.ToColumnIndex = r.FirstColumn;
                            this.ToColumnOffsetPoints = 0;
                        }
                    }
                }
                else if (r.ColumnCount == int.MaxValue)
                {
                    //   row insert or delete
                    if (r.FirstRow <= this.FromRowIndex)
                    {
                        // start cell is before me
                        if (r.EndRow - 1 < this.FromRowIndex)
                        {
                            // end cell is also before me
                            this.FromRowIndex -= r.RowCount;
                            this.ToRowIndex -= r.RowCount;
                        }
                        else if (r.EndRow - 1 >= this.FromRowIndex && r.EndRow - 1 < this.ToRowIndex)
                        {
                            // end cell is in me
                            this.FromRowIndex = r.Row;
                            this.FromRowOffsetPoints = 0;
                            this.ToRowIndex -= r.RowCount;
                        }
                    }
                    else if (b == Placement.MoveAndSize && r.FirstRow > this.FromRowIndex && r.FirstRow <= this.ToRowIndex)
                    {
                        // start cell is in me
                        if (r.EndRow - 1 < this.ToRowIndex)
                        {
                            // end cell is not in me
                            this.ToRowIndex -= r.RowCount;
                        }
                        else
                        {
                            // end cell is in me
                            this.ToRowIndex = r.FirstRow;
                            this.ToRowOffsetPoints = 0;
                        }
                    }
                }
            }

            this.InvalidateBoundsCache();
        }

        /// <summary>
        /// Whole-column or whole-row insertions at or before the from-anchor shift the shape.
        /// Insertions inside it widen the shape only with MoveAndSize. For example, rows 4..6 with
        /// 2 rows inserted at row 5 become 4..8 under MoveAndSize and stay 4..6 under Move.
        /// </summary>
        internal virtual void AdjustForInsertedRanges(List<CellRange4> a, Placement b)
        {
            foreach (var r in a)
            {
                if (r.RowCount == int.MaxValue)
                {
                    //   column insert or delete
                    if (r.Column <= this.FromColumnIndex)
                    {
                        this.FromColumnIndex += r.ColumnCount;
                        this.ToColumnIndex += r.ColumnCount;
                    }
                    else if (b == Placement.MoveAndSize && r.Column > this.FromColumnIndex && r.Column <= this.ToColumnIndex)
                    {
                        this.ToColumnIndex += r.ColumnCount;
                    }
                }
                else if (r.ColumnCount == int.MaxValue)
                {
                    //   row insert or delete
                    if (r.Row <= this.FromRowIndex)
                    {
                        this.FromRowIndex += r.RowCount;
                        this.ToRowIndex += r.RowCount;
                    }
                    else if (b == Placement.MoveAndSize && r.Row > this.FromRowIndex && r.Row <= this.ToRowIndex)
                    {
                        this.ToRowIndex += r.RowCount;
                    }
                }
            }

            this.InvalidateBoundsCache();
        }

        /// <summary>
        /// Single-range insert. When b is true it shifts columns, and only if the range's rows span
        /// the shape's rows; when b is false it does the same for rows within spanning columns. It
        /// writes the raw fields, so stale anchors are not rebuilt first.
        /// </summary>
        internal virtual void AdjustForInsertedRange(CellRange4 a, bool b, Placement c)
        {
            if (b)
            {
                if (a.Row <= this.FromRow && a.EndRow > this.ToRow)
                {
                    // column insert or delete
                    if (a.Column <= this.FromColumn)
                    {
                        this.FromColumn += a.ColumnCount;
                        this.ToColumn += a.ColumnCount;
                    }
                    else if (c == Placement.MoveAndSize && a.Column > this.FromColumn && a.Column <= this.ToColumn)
                    {
                        this.ToColumn += a.ColumnCount;
                    }
                }
            }
            else
            {
                if (a.Column <= this.FromColumn && a.EndColumn > this.ToColumn)
                {
                    // row insert or delete
                    if (a.Row <= this.FromRow)
                    {
                        this.FromRow += a.RowCount;
                        this.ToRow += a.RowCount;
                    }
                    else if (c == Placement.MoveAndSize && a.Row > this.FromRow && a.Row <= this.ToRow)
                    {
                        this.ToRow += a.RowCount;
                    }
                }
            }

            this.InvalidateBoundsCache();
        }

        /// <summary>
        /// Single-range delete with the same branches as AdjustForDeletedRanges, restricted to
        /// ranges spanning the shape on the other axis, and working on the raw fields.
        /// </summary>
        internal virtual void AdjustForDeletedRange(CellRange4 a, bool b, Placement c)
        {
            if (b)
            {
                if (a.Row <= this.FromRow && a.EndRow > this.ToRow)
                {
                    // delete columns
                    if (a.FirstColumn <= this.FromColumn)
                    {
                        if (a.EndColumn - 1 < this.FromColumn)
                        {
                            this.FromColumn -= a.ColumnCount;
                            this.ToColumn -= a.ColumnCount;
                        }
                        else if (a.EndColumn - 1 >= this.FromColumn && a.EndColumn - 1 < this.ToColumn)
                        {
                            this.FromColumn = a.Column;
                            this.FromColumnOffsetPoints = 0;
                            this.ToColumn -= a.ColumnCount;
                        }
                    }
                    else if (c == Placement.MoveAndSize && a.FirstColumn > this.FromColumn && a.FirstColumn <= this.ToColumn)
                    {
                        if (a.EndColumn - 1 < this.ToColumn)
                        {
                            this.ToColumn -= a.ColumnCount;
                        }
                        else
                        {
                            this.ToColumn = a.FirstColumn;
                            this.ToColumnOffsetPoints = 0;
                        }
                    }
                }
            }
            else
            {
                if (a.Column <= this.FromColumn && a.EndColumn > this.ToColumn)
                {
                    if (a.FirstRow <= this.FromRow)
                    {
                        if (a.EndRow - 1 < this.FromRow)
                        {
                            this.FromRow -= a.RowCount;
                            this.ToRow -= a.RowCount;
                        }
                        else if (a.EndRow - 1 >= this.FromRow && a.EndRow - 1 < this.ToRow)
                        {
                            this.FromRow = a.Row;
                            this.FromRowOffsetPoints = 0;
                            this.ToRow -= a.RowCount;
                        }
                    }
                    else if (c == Placement.MoveAndSize && a.FirstRow > this.FromRow && a.FirstRow <= this.ToRow)
                    {
                        if (a.EndRow - 1 < this.ToRow)
                        {
                            this.ToRow -= a.RowCount;
                        }
                        else
                        {
                            this.ToRow = a.FirstRow;
                            this.ToRowOffsetPoints = 0;
                        }
                    }
                }
            }

            this.InvalidateBoundsCache();
        }

        /// <summary>
        /// Throws ArgumentException naming the duplicate and the sheet when the name is already in
        /// the relevant list.
        /// </summary>
        protected virtual void ValidateUniqueName(string a)
        {
            if (!this.IsNameAvailable(a))
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ExceptionInvalidArgumentDuplicateName2, "shape", a, this.Sheet.Name));
        }

        /// <summary>
        /// Without a sheet every name counts as free. Grouped shapes check their chart object's
        /// series names and others the sheet's shape names, using List.Contains, which is
        /// case-sensitive for strings.
        /// </summary>
        protected bool IsNameAvailable(string a)
        {
            if (this.Sheet == null)
                return true;
            List<string> si = null;
            if (this.IsGrouped)
                si = this.Extension.SeriesNames;
            else
                si = this.Sheet.Shapes.ShapeNames;
            if (si != null && si.Contains(a))
                return false;
            return true;
        }

        /// <summary>
        /// One-based position of the first shape whose name matches, or 0 when none matches;
        /// Duplicate passes it to CloneToSheet.
        /// </summary>
        int GetShapeIndex()
        {
            for (int i = 0; i < this.Sheet.Shapes.Count; ++i)
            {
                if (this.ShapeName == this.Sheet.Shapes[i].Name)
                    return i + 1;
            }
            return 0;
        }

        /// <summary>
        /// Picks the geometry that supplies the default adjustment list. Connectors use their
        /// connector style, custom AutoShape2 shapes (type 0) use their extension's layout model,
        /// and everything else uses the preset for AutoShapeType. Without items the value list is
        /// empty and Names is left as it was.
        /// </summary>
        void LoadAdjustments()
        {
            ChartModel vt;

            if (this.Connector)
            {
                AutoShapeType2 bk = AutoShapeGeometryMap.GetConnectorPreset(((ConnectorShape)this).ConnectorFormat.Style, ((ConnectorShape)this).Extension);
                vt = PresetGeometryFactory.Instance.GetConnectorGeometry(bk);
            }
            else if (AutoShapeType == 0 && this is AutoShape2)
            {
                vt = ((AutoShape2)this).Extension.LayoutInfo.ChartModel;
            }
            else
            {
                vt = PresetGeometryFactory.Instance.GetAutoShapeGeometry(AutoShapeType);
            }

            List<NameValuePair> sh = null;
            if (vt != null && vt.Items != null)
                sh = vt.Items.Items;
            if (this.adjustments == null)
                this.adjustments = new AdjustmentCollection();
            if (sh != null)
            {
                this.FillAdjustments(this.adjustments, sh);
            }
            else
                this.adjustments.Values = new List<double>();
        }

        /// <summary>
        /// Each value is expected to be "name number". The number is divided by 60000 when
        /// HasAdjustment is true for that index and by 100000 otherwise, so "val 50000" gives 0.5
        /// or about 0.833. Entries without exactly two tokens add a name but no value, and a
        /// non-numeric token throws FormatException.
        /// </summary>
        void FillAdjustments(AdjustmentCollection a, List<NameValuePair> b)
        {
            var av = new List<double>();
            var aw = new List<string>();
            for (int i = 0; i < b.Count; ++i)
            {
                string[] ay = b[i].Value.Split(new char[] { ' ' });
                int az = AutoShapeGeometryMap.HasAdjustment(this.ShapeGeometry, i) ? 60000 : 100000;
                if (ay.Length == 2)
                {
                    double z = double.Parse(ay[1], CultureInfo.InvariantCulture) / az;
                    av.Add(z);
                }
                aw.Add(b[i].Name);
            }
            a.Values = av;
            a.Names = aw;
        }

        /// <summary>
        /// Default style reference; derived shapes may supply a different one.
        /// </summary>
        protected virtual TextStyleSettings CreateStyleReference()
        {
            return new TextStyleSettings(this, 1, 2, 0);
        }

        /// <summary>
        /// True only when some range fully contains the cells from TopLeftCell through
        /// BottomRightCell, with EndRow/EndColumn exclusive; a partial overlap returns false.
        /// </summary>
        internal virtual bool OverlapsRanges(IEnumerable<CellRange4> a)
        {
            foreach (var r in a)
            {
                if (TopLeftCell != null && r.FirstRow <= TopLeftCell.Row && r.FirstColumn <= TopLeftCell.Column && BottomRightCell != null && r.EndRow > BottomRightCell.Row && r.EndColumn > BottomRightCell.Column)
                    return true;
            }
            return false;
        }

        protected virtual void OnDeleted()
        {
        }

        /// <summary>
        /// Loads an anchor model. Two-cell anchors copy both markers and mark the rectangle stale.
        /// One-cell anchors copy the from-marker and extent and mark the to-anchor stale. Absolute
        /// anchors set the rectangle from EMU and mark both anchors stale. RangeSegment positions
        /// are fractions of the owning chart's size. Common attributes are then copied. A null
        /// model stores null and returns.
        /// </summary>
        public virtual void Apply(AnchoredShape ooModel, WorkbookContext3 bc)
        {
            DrawingModel = ooModel;
            if (DrawingModel == null)
                return;

            if (DrawingModel is OOModels.TwoCellAnchor)
            {
                var fieldModel = (OOModels.TwoCellAnchor)DrawingModel;
                ApplyTwoCellAnchor(fieldModel);
                PlacementMode = AutoShapeGeometryMap.ToPlacement(fieldModel.AnchorType);
                SizeDirty = true;
                // The rectangle is left stale here and computed from the anchors the first time
                // size or position is read.
                PositionDirty = true; // we need to calc size
            }
            else if (DrawingModel is OneCellAnchor)
            {
                var oneCell = (OneCellAnchor)DrawingModel;
                PositionDirty = true;
                ApplyOneCellAnchor(oneCell);
                ToCellsDirty = true;
                PlacementMode = Placement.Move;
            }
            else if (DrawingModel is AbsoluteAnchor)
            {
                if (OwnerWorksheet.IsChartSheet)
                    isFullSheet = true;
                var absolute = (AbsoluteAnchor)DrawingModel;
                if (absolute.Definition != null)
                {
                    this.TopValue = FormulaUtil.EmuToPoints(absolute.Definition.High);
                    this.LeftValue = FormulaUtil.EmuToPoints(absolute.Definition.Low);
                    this.FromRowOffsetPoints = 0;
                    this.FromColumnOffsetPoints = 0;
                }
                if (absolute.Group != null)
                {
                    this.WidthValue = FormulaUtil.EmuToPoints(absolute.Group.Low);
                    this.HeightValue = FormulaUtil.EmuToPoints(absolute.Group.High);
                }
                PlacementMode = Placement.FreeFloating;
                FromCellsDirty = true;
                ToCellsDirty = true;
            }
            else if (DrawingModel is RangeSegment)
            {
                var anchorModel = DrawingModel as RangeSegment;
                double imgWidth = Extension.Owner.IsFullSheet ? FormulaUtil.EmuToPoints(FullSheetWidthEmu) : Extension.Owner.Width;
                double imgHeight = Extension.Owner.IsFullSheet ? FormulaUtil.EmuToPoints(FullSheetHeightEmu) : Extension.Owner.Height;
                if (anchorModel.Geometry != null)
                {
                    // Position of data on image is scaled on size
                    this.LeftValue = anchorModel.Geometry.Width * imgWidth - ChartOffsetX;
                    this.TopValue = anchorModel.Geometry.Height * imgHeight - ChartOffsetY;
                }
                if (anchorModel.Connector != null)
                {
                    this.WidthValue = (anchorModel.Connector.Width - anchorModel.Geometry.Width) * imgWidth;
                    this.HeightValue = (anchorModel.Connector.Height - anchorModel.Geometry.Height) * imgHeight;
                }
            }

            if (!string.IsNullOrEmpty(DrawingModel.tag))
                this.Description = DrawingModel.tag;
            this.Printable = DrawingModel.printable;
            this.Locked = DrawingModel.selectable;
            this.JsonData = DrawingModel.payload;
            this.CustomData = DrawingModel.extraPayload;
            this.Decorative = DrawingModel.lockedOverride;
            this.Hidden = DrawingModel.visibleOverride;
            ApplyVisibility(DrawingModel.Visibility);
        }

        internal void ApplyModelFormula(AnchoredShape a)
        {
            if (a == null)
                return;
            ApplyFormulaText(a.Definition);
        }

        /// <summary>
        /// Treats the definition's AltText as a cell formula and starts a watch for it, but only
        /// when workbook calculation is enabled.
        /// </summary>
        internal void ApplyFormulaText(ShapeBase3 a)
        {
            if (a == null)
                return;
            // parsing formula
            string b = ((ShapeDefinition)a).AltText;
            if (!string.IsNullOrEmpty(b) && Sheet.Workbook.EnableCalculation)
                this.FormulaReference = this.CreateFormulaReference(b);
        }

        /// <summary>
        /// Writes the raw fields and leaves the dirty flags alone, so the caller decides what to
        /// mark stale.
        /// </summary>
        protected void ApplyOneCellAnchor(OneCellAnchor a)
        {
            this.FromRow = a.Group.RowIndex;
            this.FromRowOffsetPoints = FormulaUtil.EmuToPoints(a.Group.RowOffset);
            this.FromColumn = a.Group.ColIndex;
            this.FromColumnOffsetPoints = FormulaUtil.EmuToPoints(a.Group.ColOffset);
            this.WidthValue = FormulaUtil.EmuToPoints(a.Connector.Low);
            this.HeightValue = FormulaUtil.EmuToPoints(a.Connector.High);
        }

        protected void ApplyTwoCellAnchor(OOModels.TwoCellAnchor a)
        {
            this.FromRow = a.Geometry.RowIndex;
            this.FromRowOffsetPoints = FormulaUtil.EmuToPoints(a.Geometry.RowOffset);
            this.FromColumn = a.Geometry.ColIndex;
            this.FromColumnOffsetPoints = FormulaUtil.EmuToPoints(a.Geometry.ColOffset);
            this.ToRow = a.Chart.RowIndex;
            this.ToRowOffsetPoints = FormulaUtil.EmuToPoints(a.Chart.RowOffset);
            this.ToColumn = a.Chart.ColIndex;
            this.ToColumnOffsetPoints = FormulaUtil.EmuToPoints(a.Chart.ColOffset);
        }

        /// <summary>
        /// When a is true and a model exists, that same object is updated and returned. Otherwise a
        /// fresh object of the same anchor kind is built, or, without a model, one chosen by state:
        /// RangeSegment if grouped, AbsoluteAnchor if full sheet, DefaultTwoCellAnchor if it has a
        /// picture reference, else TwoCellAnchor.
        /// </summary>
        public virtual AnchoredShape Create(WorkbookContext3 bc, bool a = true)
        {
            AnchoredShape b = null;
            if (a && DrawingModel != null)
                b = DrawingModel;
            else if (DrawingModel != null)
            {
                if (DrawingModel is RangeSegment)
                    b = new RangeSegment();
                else if (DrawingModel is SizedSegment)
                    b = new SizedSegment();
                else if (DrawingModel is OOModels.TwoCellAnchor)
                    b = new OOModels.TwoCellAnchor();
                else if (DrawingModel is OneCellAnchor)
                    b = new OneCellAnchor();
                else if (DrawingModel is AbsoluteAnchor)
                    b = new AbsoluteAnchor();
            }
            else if (isGrouped)
            {
                b = new RangeSegment();
            }
            else if (isFullSheet)
            {
                b = new AbsoluteAnchor();
            }
            else if (HasPictureReference)
            {
                b = new DefaultTwoCellAnchor();
            }
            else
            {
                b = new OOModels.TwoCellAnchor();
            }

            if (b is OOModels.TwoCellAnchor)
                WriteTwoCellAnchor((OOModels.TwoCellAnchor)b);
            else if (b is OneCellAnchor)
                WriteOneCellAnchor((OneCellAnchor)b);
            else if (b is AbsoluteAnchor)
            {
                if (this.IsFullSheet)
                {
                    ((AbsoluteAnchor)b).Definition = new OoLongRangeB { Low = 0, High = 0 };
                    ((AbsoluteAnchor)b).Group = new OoLongRangeC { Low = FullSheetWidthEmu, High = FullSheetHeightEmu };
                }
                else
                {
                    ((AbsoluteAnchor)b).Definition = new OoLongRangeB { Low = FormulaUtil.PointsToEmu(LeftPoints), High = FormulaUtil.PointsToEmu(TopPoints) };
                    ((AbsoluteAnchor)b).Group = new OoLongRangeC { Low = FormulaUtil.PointsToEmu(WidthPoints), High = FormulaUtil.PointsToEmu(HeightPoints) };
                }
            }
            else if (b is RangeSegment)
            {
                double imgWidth = Extension.Owner.IsFullSheet ? FormulaUtil.EmuToPoints(FullSheetWidthEmu) : Extension.Owner.Width;
                double imgHeight = Extension.Owner.IsFullSheet ? FormulaUtil.EmuToPoints(FullSheetHeightEmu) : Extension.Owner.Height;
                // Inverse of Apply's RangeSegment read, with each fraction clamped to [0, 1]. For
                // example, a left of 96 plus 4 over 400 gives 0.25.
                double de = (this.LeftValue + ChartOffsetX) / imgWidth;
                de = de < 1 ? (de > 0 ? de : 0) : 1;
                double df = (this.TopValue + ChartOffsetY) / imgHeight;
                df = df < 1 ? (df > 0 ? df : 0) : 1;
                ((RangeSegment)b).Geometry = new Dimensions { Width = de, Height = df };
                double dg = (this.LeftValue + this.WidthValue + ChartOffsetX) / imgWidth;
                dg = dg < 1 ? (dg > 0 ? dg : 0) : 1;
                double dh = (this.TopValue + this.HeightValue + ChartOffsetY) / imgHeight;
                dh = dh < 1 ? (dh > 0 ? dh : 0) : 1;
                ((RangeSegment)b).Connector = new Dimensions { Width = dg, Height = dh };
            }

            b.Visibility = CreateLocks(a);
            if (JsonData != null)
            {
                // After the formula was set or cleared, any cached "text" entry in the JSON
                // payload no longer applies and is removed.
                if (this.FormulaChanged)
                {
                    JObject jo = JsonData as JObject;
                    if (jo.ContainsKey("text"))
                        jo.Remove("text");
                }
                
                b.payload = JsonData;
            }

            b.tag = Description;
            b.payload = JsonData;
            b.printable = Printable;
            b.selectable = Locked;
            b.visibleOverride = Hidden;
            if (CustomData != null) b.extraPayload = CustomData;
            b.lockedOverride = Decorative;
            return b;
        }

        /// <summary>
        /// Reads the anchors through their properties, so stale anchors are rebuilt before the
        /// offsets are converted to EMU.
        /// </summary>
        protected void WriteOneCellAnchor(OneCellAnchor a)
        {
            a.Group = new AnchorMarker { RowIndex = this.FromRowIndex, ColIndex = this.FromColumnIndex, RowOffset = FormulaUtil.PointsToEmu(this.FromRowOffsetPoints), ColOffset = FormulaUtil.PointsToEmu(this.FromColumnOffsetPoints) };
            a.Connector = new OoLongRangeC { Low = FormulaUtil.PointsToEmu(WidthPoints), High = FormulaUtil.PointsToEmu(HeightPoints) };
        }

        protected void WriteTwoCellAnchor(OOModels.TwoCellAnchor a)
        {
            a.Geometry = new AnchorMarker { RowIndex = this.FromRowIndex, ColIndex = this.FromColumnIndex, RowOffset = FormulaUtil.PointsToEmu(this.FromRowOffsetPoints), ColOffset = FormulaUtil.PointsToEmu(this.FromColumnOffsetPoints) };
            a.Chart = CreateToCellMarker();
            a.AnchorType = AutoShapeGeometryMap.ToAnchorType(PlacementMode);
        }

        protected AnchorMarker CreateToCellMarker()
        {
            return new AnchorMarker { RowIndex = this.ToRowIndex, ColIndex = this.ToColumnIndex, RowOffset = FormulaUtil.PointsToEmu(this.ToRowOffsetPoints), ColOffset = FormulaUtil.PointsToEmu(this.ToColumnOffsetPoints) };
        }
        internal virtual void ClearModel()
        {
            this.DrawingModel = null;
        }

        internal virtual void ApplyModelExtras(ShapeBase3 a, WorkbookContext3 b)
        {
        }

        /// <summary>
        /// Returns the shape model so that it can saved on the XLSX file
        /// </summary>
        internal virtual ShapeBase3 CreateModelExtras(WorkbookContext3 a, bool b = true)
        {
            return null;
        }

        /// <summary>
        /// Transform first, so rotation, flips and group-relative placement are set before anything
        /// else. For the fill, the first model slot present wins in a fixed order, and a
        /// LegendOptions slot means no fill. The geometry type and adjustments come from
        /// PlotOptions (None when it is absent), followed by 3D and effects.
        /// </summary>
        protected void ApplyShapeProperties(ChartOptions3 a, WorkbookContext3 b)
        {
            if (a == null)
                return;
            this.ApplyTransform(a.Title);
            // fill format
            if (a.LineFormat != null)
                this.FillFormat.Apply(a.LineFormat, b);
            else if (a.ReflectionFormat != null)
                this.FillFormat.Apply(a.ReflectionFormat, b);
            else if (a.GlowFormat != null)
                this.FillFormat.Apply(a.GlowFormat, b);
            else if (a.ShadowFormat != null)
                this.FillFormat.Apply(a.ShadowFormat, b);
            else if (a.Format != null)
                this.FillFormat.Apply(a.Format, b);
            else if (a.LegendOptions != null)
            {
                this.FillFormat.Color.ColorType = SolidColorType.None;
                this.FillFormat.Type = FillType.Solid;
            }

            // line format
            if (a.SoftEdgeFormat != null)
                this.LineFormat.Apply(a.SoftEdgeFormat, b);

            // shape type
            if (a.PlotOptions != null)
            {
                this.AutoShapeType = AutoShapeGeometryMap.ToAutoShapeType(a.PlotOptions.Range);
                if (a.PlotOptions.Items?.Items != null && a.PlotOptions.Items.Items.Count > 0)
                {
                    if (this.adjustments == null)
                        this.adjustments = new AdjustmentCollection();
                    this.FillAdjustments(this.adjustments, a.PlotOptions.Items.Items);
                }
            }
            else
                this.AutoShapeType = AutoShapeType.None;

            this.ApplyThreeDModel(a, b);
            this.ApplyEffects(a.SeriesOptions, b);
        }

        /// <summary>
        /// Inverse of ApplyShapeProperties. All fill slots are cleared, then the one matching the
        /// created fill's type is set. A hidden fill writes an empty LegendOptions plus an
        /// extension item holding the real fill. A hidden line writes an empty line plus an
        /// extension holding the real line. Hidden 3D goes to extension items too. abe controls
        /// whether geometry is written.
        /// </summary>
        protected ChartOptions3 WriteShapeProperties(AutoShapeType2 a, ChartOptions3 b, WorkbookContext3 c, bool abe=true, bool abf=true)
        {
            b.Title = this.CreateTransform();
            if (abe)
                b.PlotOptions = this.CreateGeometryModel(a, b.PlotOptions);
            b.AnchorOptions = new ShapeItemList();
            b.LineFormat = null;
            b.GlowFormat = null;
            b.ShadowFormat = null;
            b.Format = null;
            b.ReflectionFormat = null;
            b.LegendOptions = null;
            if (this.FillFormat.Validate(true))
            {
                var fill = this.FillFormat.Create(c, abf);
                if (this.FillFormat.Visible)
                {
                    if (fill is ChartFloor)
                        b.LineFormat = fill as ChartFloor;
                    else if (fill is ChartAxisLink)
                        b.GlowFormat = fill as ChartAxisLink;
                    else if (fill is ChartDataSeries)
                        b.ShadowFormat = fill as ChartDataSeries;
                    else if (fill is ChartDataPoint)
                        b.Format = fill as ChartDataPoint;
                    else if (fill is ChartScatterElement)
                        b.ReflectionFormat = new ChartScatterElement();
                    else if (fill is ChartPlotArea)
                        b.LegendOptions = fill as ChartPlotArea;
                }
                else
                {
                    b.LegendOptions = new ChartPlotArea();
                    b.AnchorOptions.Items.Add(this.CreateHiddenFillExtension(fill));
                }
            }
            if (this.LineFormat.Validate(true))
            {
                ChartSeriesOptions3 li = this.LineFormat.Create(c, abf);
                if (this.LineFormat.Visible)
                    b.SoftEdgeFormat = li;
                else
                {
                    b.SoftEdgeFormat = new ChartSeriesOptions3();
                    b.SoftEdgeFormat.Title = new ChartPlotArea();
                    var lineAlt = new OoShadowModel();
                    lineAlt.ClassId = "{91240B29-F687-4F45-9708-019B960494DF}";
                    lineAlt.Shadow = li;
                    b.AnchorOptions.Items.Add(lineAlt);
                }
            }
            b.SeriesOptions = this.CreateEffects(c, abf);

            // The 3D format is always created; its Visible flag decides whether it goes to the
            // direct slots or to the extension list.
            var ee = this.ThreeDFormat.Create(c, abf);
            if (this.ThreeDFormat.Visible)
            {
                b.ShapeObject = ee.Geometry;
                b.LayoutOptions = ee.Fill;
            }
            else
            {
                var model1 = this.CreateThreeDExtensions(ee);
                b.AnchorOptions.Items.AddRange(model1.Items);
            }
            return b;
        }

        /// <summary>
        /// Puts the fill into the ChartElementSet slot that matches its runtime type; a
        /// ChartScatterElement is stored as a new empty instance.
        /// </summary>
        OoBorderModel CreateHiddenFillExtension(ChartElement2 a)
        {
            OoBorderModel fe = new OoBorderModel();
            fe.ClassId = "{909E8E84-426E-40DD-AFC4-6F175D3DCCD1}";
            fe.Border = new ChartElementSet();
            if (a is ChartFloor)
                fe.Border.Floor = a as ChartFloor;
            else if (a is ChartAxisLink)
                fe.Border.AxisLink = a as ChartAxisLink;
            else if (a is ChartDataSeries)
                fe.Border.DataSeries = a as ChartDataSeries;
            else if (a is ChartDataPoint)
                fe.Border.DataPoint = a as ChartDataPoint;
            else if (a is ChartScatterElement)
                fe.Border.ScatterElement = new ChartScatterElement();
            else if (a is ChartPlotArea)
                fe.Border.PlotArea = a as ChartPlotArea;
            return fe;
        }

        /// <summary>
        /// Adds one extension item per 3D part present, so an empty DrawingRefs yields an empty
        /// list.
        /// </summary>
        ShapeItemList CreateThreeDExtensions(DrawingRefs a)
        {
            ShapeItemList eq = new ShapeItemList();
            if (a.Geometry != null)
            {
                var fb = new OoFillModel();
                fb.ClassId = "{31F19639-BCED-4A60-ADC4-E9642A236FB7}";
                fb.Fill = a.Geometry;
                eq.Items.Add(fb);
            }

            if (a.Fill != null)
            {
                var fg = new OoEffectModel();
                fg.ClassId = "{E45631CC-5BF2-4C18-A39C-3461C7D3F71A}";
                fg.Effect = a.Fill;
                eq.Items.Add(fg);
            }
            return eq;
        }

        ShapeItemList CreateEmptyExtensions() => new ShapeItemList();

        /// <summary>
        /// A null effect list drops all four effect objects. Otherwise the shadow comes from the
        /// first present of Axis, Series and DataLabels, or is applied with null, and glow, soft
        /// edge and reflection read their own slots.
        /// </summary>
        protected void ApplyEffects(ChartStyle a, WorkbookContext3 b)
        {
            if (a == null)
            {
                this.shadowEffect = null;
                this.glowEffect = null;
                this.softEdgeEffect = null;
                this.reflectionEffect = null;
                return;
            }

            if (a.Axis != null)
                this.shadowEffect.Apply(a.Axis, b);
            else if (a.Series != null)
                this.shadowEffect.Apply(a.Series, b);
            else if (a.DataLabels != null)
                this.shadowEffect.Apply(a.DataLabels, b);
            else
                this.shadowEffect.Apply(null, b);

            this.glowEffect.Apply(a.Legend, b);
            this.softEdgeEffect.Apply(a.Markers, b);
            this.reflectionEffect.Apply(a.Gridlines, b);
        }

        /// <summary>
        /// Returns null only when all four effects are null; the created shadow model's type
        /// decides which slot receives it.
        /// </summary>
        protected ChartStyle CreateEffects(WorkbookContext3 a, bool b = true)
        {
            if (shadowEffect == null && glowEffect == null && softEdgeEffect == null && reflectionEffect == null)
                return null;

            var model = new ChartStyle();
            if (shadowEffect != null)
            {
                OOModels.ICopyable bevel = shadowEffect.Create(a, b);
                if (bevel is ChartPlotOptions)
                    model.Series = bevel as ChartPlotOptions;
                else if (bevel is ChartSeriesFormat)
                    model.Axis = bevel as ChartSeriesFormat;
                else if (bevel is ChartLegendOptions2)
                    model.DataLabels = bevel as ChartLegendOptions2;
            }

            if (glowEffect != null)
                model.Legend = glowEffect.Create(a, b);

            if (softEdgeEffect != null)
                model.Markers = softEdgeEffect.Create(a, b);

            if (reflectionEffect != null)
                model.Gridlines = reflectionEffect.Create(a, b);
            return model;
        }

        /// <summary>
        /// Direct 3D properties take precedence. Otherwise the extension items are searched, and
        /// finding one there marks the 3D format as hidden, mirroring how WriteShapeProperties
        /// stores hidden 3D.
        /// </summary>
        void ApplyThreeDModel(ChartOptions3 a, WorkbookContext3 b)
        {
            var rg = new DrawingRefs();
            if (a.ShapeObject != null || a.LayoutOptions != null)
            {
                rg.Geometry = a.ShapeObject;
                rg.Fill = a.LayoutOptions;
            }
            else if (a.AnchorOptions != null && a.AnchorOptions.Items.Count != 0)
            {
                foreach (var next in a.AnchorOptions.Items)
                {
                    if (next is OoFillModel)
                        rg.Geometry = ((OoFillModel)next).Fill;
                    else if (next is OoEffectModel)
                        rg.Fill = ((OoEffectModel)next).Effect;
                }

                if (rg.Geometry != null || rg.Fill != null)
                {
                    this.ThreeDFormat.VisibleFlag = false;
                    this.ThreeDFormat.Dirty(ThreeDProperty.Visible);
                }
            }
            this.ThreeDFormat.Apply(rg, b);
        }

        /// <summary>
        /// Rotation is stored in 60000ths of a degree, e.g. 5400000 becomes 90. Top-level shapes
        /// stop after rotation and flips. Children map their offset and extent from the group's
        /// child space into the parent's rectangle, with each assignment going through the public
        /// setters so the anchors refresh.
        /// </summary>
        protected void ApplyTransform(LineEndSettings a)
        {
            if (a == null)
                return;
            this.RotationAngle = (double)a.Size / 60000d;
            this.FlipHorizontal = a.HeadEnabled;
            this.FlipVertical = a.TailEnabled;
            
            if (Parent == null)
                return;

            // Scale is the parent's size in EMU over the group's child extent.
            this.ScaleX = (double)FormulaUtil.PointsToEmu(ParentGroup.Width) / (double)this.ParentGroup.IsFullSheet.ShapeData.RootNode.EndTail.Low;
            this.ScaleY = (double)FormulaUtil.PointsToEmu(ParentGroup.Height) / (double)this.ParentGroup.IsFullSheet.ShapeData.RootNode.EndTail.High;
            if (!this.IsQuarterTurn(Rotation) && a.HeadStyle != null)
            {
                Left = FormulaUtil.EmuToPoints((long)((a.HeadStyle.Low - ParentGroup.IsFullSheet.ShapeData.RootNode.EndHead.Low) * ScaleX)) + ParentGroup.Left;
                Top = FormulaUtil.EmuToPoints((long)((a.HeadStyle.High - ParentGroup.IsFullSheet.ShapeData.RootNode.EndHead.High) * ScaleY)) + ParentGroup.Top;
            }
            if (!this.IsQuarterTurn(Rotation) && a.TailStyle != null)
            {
                Width = FormulaUtil.EmuToPoints((long)((a.TailStyle.Low * ScaleX)));
                Height = FormulaUtil.EmuToPoints((long)((a.TailStyle.High * ScaleY)));
            }
            else if (a.TailStyle != null)
            {
                Width = FormulaUtil.EmuToPoints((long)(a.TailStyle.Low * ScaleY));
                Height = FormulaUtil.EmuToPoints((long)(a.TailStyle.High * ScaleX));
                double left = FormulaUtil.EmuToPoints(Convert.ToInt64((a.HeadStyle.Low - (a.TailStyle.High - a.TailStyle.Low) / 2 - ParentGroup.IsFullSheet.ShapeData.RootNode.EndHead.Low) * ScaleX)) + ParentGroup.Left;
                double top = FormulaUtil.EmuToPoints(Convert.ToInt64((a.HeadStyle.High + (a.TailStyle.High - a.TailStyle.Low) / 2 - ParentGroup.IsFullSheet.ShapeData.RootNode.EndHead.High) * ScaleY)) + ParentGroup.Top;
                Left = left + (Height - Width) / 2;
                Top = top - (Height - Width) / 2;
            }
        }

        /// <summary>
        /// Writes rotation (times 60000, truncated to int), flips, and the current
        /// Left/Top/Width/Height converted to EMU.
        /// </summary>
        protected LineEndSettings CreateTransform() => new LineEndSettings
        {
            HeadEnabled = this.FlipHorizontal,
            TailEnabled = this.FlipVertical,
            Size = (int)(this.Rotation * 60000),
            HeadStyle = this.CreatePositionModel(Left, Top),
            TailStyle = this.CreateSizeModel(Width, Height)
        };

        protected bool IsQuarterTurn(double a)
        {
            return IsSideways(a);
        }

        /// <summary>
        /// Scales by the current ScaleX/ScaleY, so ApplyTransform or ComputeClippedBounds must have
        /// set them first.
        /// </summary>
        protected void ApplySize(OoLongRangeC a)
        {
            if (a == null)
                return;
            Width = FormulaUtil.EmuToPoints((long)(a.Low * this.ScaleX));
            Height = FormulaUtil.EmuToPoints((long)(a.High * this.ScaleY));
        }

        protected OoLongRangeC CreateSizeModel(double width, double height)
        {
            return new OoLongRangeC
            {
                Low = FormulaUtil.PointsToEmu(width),
                High = FormulaUtil.PointsToEmu(height)
            };
        }

        /// <summary>
        /// Position is converted directly from EMU, with no group scaling.
        /// </summary>
        protected void ApplyPosition(OoLongRangeB a)
        {
            if (a == null)
                return;
            this.Left = FormulaUtil.EmuToPoints(a.Low);
            this.Top = FormulaUtil.EmuToPoints(a.High);
        }

        protected OoLongRangeB CreatePositionModel(double left, double top)
        {
            return new OoLongRangeB
            {
                Low = FormulaUtil.PointsToEmu(left),
                High = FormulaUtil.PointsToEmu(top)
            };
        }

        /// <summary>
        /// Reuses the given PlotOptions when present. Each adjustment is written as "val N" with N
        /// = value times the same divisor FillAdjustments uses, rounded by Convert.ToInt64, so 0.5
        /// with divisor 100000 becomes "val 50000". Reading Adjustments loads defaults if none are
        /// loaded yet.
        /// </summary>
        PlotOptions CreateGeometryModel(AutoShapeType2 a, PlotOptions b)
        {
            var rj = b != null ? b : new PlotOptions();
            rj.Range = a;
            if (this.Adjustments.Count > 0)
            {
                rj.Items = new NameValueList
                {
                    Items = new List<NameValuePair>()
                };

                int i = 0;
                for (int sn = 0; sn < this.Adjustments.Count; sn++)
                {
                    var sm = new NameValuePair();
                    int rr = AutoShapeGeometryMap.HasAdjustment(this.ShapeGeometry, sn) ? 60000 : 100000;
                    sm.Name = this.Adjustments.Names[i];
                    sm.Value = string.Format(CultureInfo.InvariantCulture, "val {0}", Convert.ToInt64(this.Adjustments[sn] * rr));
                    rj.Items.Items.Add(sm);
                    i++;
                }
            }
            return rj;
        }

        /// <summary>
        /// A missing style model clears the style's line and fill colors to None rather than
        /// leaving the defaults.
        /// </summary>
        protected void ApplyStyleReference(ShapeLayout a, WorkbookContext3 b)
        {
            if (a == null)
            {
                this.Style.LineFormat.Color.ColorType = SolidColorType.None;
                this.Style.FillFormat.Color.ColorType = SolidColorType.None;
                return;
            }
            this.Style.Apply(a, b);
        }

        /// <summary>
        /// Returns null when the style does not validate; a missing fill-style reference defaults
        /// to index 0 with accent1.
        /// </summary>
        protected ShapeLayout CreateStyleModel(WorkbookContext3 a, bool abe = true)
        {
            if (!this.Style.Validate(false))
                return null;
            var r = this.Style.Create(a, abe);
            if (r.Margin == null)
            {
                r.Margin = this.CreateFillStyle(0, ColorSchemeKind.accent1, -1);
            }
            return r;
        }

        /// <summary>
        /// The text color follows the same bracket rule as CloneTextFrame: tx1 for bracket
        /// geometries and lt1 otherwise.
        /// </summary>
        public virtual ShapeTextStyle CreateThemeModel() {
            ShapeTextStyle d= new ShapeTextStyle()
            {
                BodyProperties = GridlineType.minor
            };

            if (HasBracketGeometry())
            {
                d.TextContent.LineFormat.SoftEdge = new DrawingContainerLite
                {
                    Theme = ColorSchemeKind.tx1
                };
            }
            else
            {
                d.TextContent.LineFormat.SoftEdge = new DrawingContainerLite
                {
                    Theme = ColorSchemeKind.lt1
                };
            }
            return d;
        }

        /// <summary>
        /// c equal to -1 means no extra integer setting is appended to the color.
        /// </summary>
        protected ShapeOffset2 CreateFillStyle(int order, ColorSchemeKind b, int c)
        {
            ShapeOffset2 fz = new ShapeOffset2
            {
                Size = (uint)order,
                Bounds = new ChartFloor
                {
                    SoftEdge = new DrawingContainerLite
                    {
                        Theme = b,
                    }
                }
            };

            if (c != -1)
                fz.Bounds.SoftEdge.Outlines.Add(new OoSettingGroupC()
                {
                    Setting = new OoIntSettingD
                    {
                        Value = c
                    }
                });

            return fz;
        }

        /// <summary>
        /// Reads the shape ID from Dpi and the name from Caption. RenameShape is called directly,
        /// so the name list is updated even when the name is unchanged. IsUnlocked is read as the
        /// negation of IsLinked, and the hyperlink is parsed from Crop.
        /// </summary>
        protected void ApplyNonVisualProperties(ImageOptions model)
        {
            if (model == null)
                return;
            ShapeId = model.Dpi;
            RenameShape(model.Caption);
            IsUnlocked = !model.IsLinked;
            Caption = model.SourceUrl;
            hyperlink = ParseHyperlink(model.Crop);
        }

        /// <summary>
        /// Inverse of ApplyNonVisualProperties. Shapes with a picture reference also get an
        /// extension item whose description is a new braced, upper-case GUID on every call.
        /// </summary>
        protected ImageOptions WriteNonVisualProperties(ImageOptions model)
        {
            model.Dpi = ShapeId;
            model.Caption = ShapeName;
            model.IsLinked = !IsUnlocked;
            model.SourceUrl = Caption;
            model.Crop = CreateHyperlinkModel(hyperlink);
            if (HasPictureReference)
            {
                model.Color = new ShapeItemList();
                model.Color.Items.Add(new OoGeometryModel
                {
                    ClassId = "{FF2B5EF4-FFF2-40B4-BE49-F238E27FC236}",
                    Geometry = new ShapeDescription { Description = System.Guid.NewGuid().ToString("B").ToUpperInvariant() }
                });
            }
            return model;
        }

        /// <summary>
        /// Splits the stored caption on '#': "book.xlsx#Sheet1!A1" gives the address "book.xlsx"
        /// and the text "Sheet1!A1". With more than one '#', only the first part is used and the
        /// text stays null. The link is registered in the sheet's link list.
        /// </summary>
        protected Hyperlink2 ParseHyperlink(TextBodyProperties model)
        {
            if (model?.Caption == null)
                return null;
            var strs = model.Caption.Split('#');
            string ky = strs[0];
            string ul = null;
            if (strs.Length == 2)
                ul = strs[1];
            Hyperlink2 wj = new Hyperlink2();
            wj.Address = ky;
            wj.IsExternal = true;
            wj.DisplayText = ky;
            wj.Target = model.Alternate;
            wj.ScreenTip = model.Tooltip;
            wj.TextToDisplay = ul;
            wj.TargetShape = this;
            Sheet.CellData2.Links.Add(wj);
            return wj;
        }

        /// <summary>
        /// Rebuilds the caption as address#text, omitting "#" when the text is empty, so it round
        /// trips with ParseHyperlink.
        /// </summary>
        protected TextBodyProperties CreateHyperlinkModel(Hyperlink2 url)
        {
            if (url == null)
                return null;
            var model = new TextBodyProperties();
            string u = url.Address;
            if (!string.IsNullOrEmpty(url.TextToDisplay))
                u = u + "#" + url.TextToDisplay;
            model.Caption = u;
            model.Tooltip = url.ScreenTip;
            model.Alternate = url.Target;
            return model;
        }

        void ApplyVisibility(ShapeVisibility model)
        {
            if (model == null)
                return;
            this.visible = model.Visible;
            this.locked2 = model.Printable;
        }

        /// <summary>
        /// When a is true and the model has a visibility object, that object is updated in place;
        /// otherwise a new one is created.
        /// </summary>
        protected ShapeVisibility CreateLocks(bool a = true)
        {
            var r = a && DrawingModel != null && DrawingModel.Visibility != null ? DrawingModel.Visibility : new ShapeVisibility();
            r.Visible = this.visible;
            r.Printable = this.locked2;
            return r;
        }

        internal void OnLoadComplete()
        {
        }
        /// <summary>
        /// RGB colors convert directly. Other kinds are resolved by the owner sheet when it
        /// implements IShapeInfo, with Color2.lop as the fallback.
        /// </summary>
        public Color2 CreateHandle(ExcelColor a)
        {
            if (a.Kind == ColorKind.RGB)
            {
                return Color2.b(a.Value);
            }
            IShapeInfo bb = OwnerSheet as IShapeInfo;
            if (bb != null)
            {
                return bb.CreateHandle(a);
            }
            return Color2.lop;
        }

        /// <summary>
        /// Returns an empty string when the owner sheet does not implement IShapeInfo.
        /// </summary>
        public string GetThemeFontName(ThemeFont a)
        {
            IShapeInfo bb = OwnerSheet as IShapeInfo;
            if (bb != null)
            {
                return bb.GetThemeFontName(a);
            }
            return "";
        }

        public ActiveHost GetThemeInfo()
        {
            IShapeInfo bb = OwnerSheet as IShapeInfo;
            if (bb != null)
            {
                return bb.GetThemeInfo();
            }
            return null;
        }

        public virtual ShapeKind Kind => ShapeKind.Shape;

        internal DrawingContext OwnerWorksheet => this.Sheet;

        /// <summary>
        /// Row and column shifts are the target cell minus the source range start. A fresh model (a
        /// is false) is created so the original is not mutated. When bh is set and the target is
        /// the same sheet, this shape is moved instead of copied and null is returned. Otherwise
        /// CreateClone builds the copy, which shares Extension and receives the offset model
        /// through Apply.
        /// </summary>
        internal virtual ShapeBase CloneToSheet(CellRange4 bc, int bd, int be, DrawingContext bf, int bg, bool bh = false)
        {
            int oq = bd - bc.Row;
            int bi = be - bc.Column;
            AnchoredShape model = this.Create(bf.Workbook, false);
            if (bh && bf == this.Sheet)
            {
                this.ApplyModelOffset(model, oq, bi);
                return null;
            }
            else
            {
                var clone = this.CreateClone(bf, oq, bi);
                if (this.Extension != null)
                    clone.Extension = this.Extension;
                this.OffsetModel(model, oq, bi);
                if (clone != null)
                {
                    clone.Apply(model, bf.Workbook);
                    clone.OnCloned();
                }
                return clone;
            }
        }

        internal virtual ShapeBase CreateClone(DrawingContext bf, int bd = 0, int be = 0)
        {
            return null;
        }

        /// <summary>
        /// Shifts cell indices in two-cell and one-cell models; in-cell offsets and other anchor
        /// kinds are unchanged.
        /// </summary>
        internal void OffsetModel(AnchoredShape a, int oq, int bi)
        {
            if (a == null)
                return;
            else if (a is OOModels.TwoCellAnchor)
            {
                var fieldModel = (OOModels.TwoCellAnchor)a;
                fieldModel.Geometry.RowIndex += oq;
                fieldModel.Geometry.ColIndex += bi;
                fieldModel.Chart.RowIndex += oq;
                fieldModel.Chart.ColIndex += bi;
            }
            else if (a is OneCellAnchor)
            {
                OneCellAnchor oneCell = (OneCellAnchor)a;
                oneCell.Group.RowIndex += oq;
                oneCell.Group.ColIndex += bi;
            }
        }

        /// <summary>
        /// Writes shifted indices into the raw fields and rebuilds the rectangle: both position and
        /// size for two-cell anchors, only the position for one-cell anchors.
        /// </summary>
        internal virtual void ApplyModelOffset(AnchoredShape fieldModel, int rowOffset, int colOffset)
        {
            if (fieldModel == null)
                return;
            else if (fieldModel is OOModels.TwoCellAnchor)
            {
                var fieldModel1 = (OOModels.TwoCellAnchor)fieldModel;
                this.FromRow = fieldModel1.Geometry.RowIndex + rowOffset;
                this.FromColumn = fieldModel1.Geometry.ColIndex + colOffset;
                this.ToRow = fieldModel1.Chart.RowIndex + rowOffset;
                this.ToColumn = fieldModel1.Chart.ColIndex + colOffset;
                RefreshPointsAndSize();
            }
            else if (fieldModel is OneCellAnchor)
            {
                var oneCell = (OneCellAnchor)fieldModel;
                this.FromRow = oneCell.Group.RowIndex + rowOffset;
                this.FromColumn = oneCell.Group.ColIndex + colOffset;
                UpdatePointsFromCells();
            }
        }

        internal virtual void OnCloned()
        {
        }

        protected void ReloadAdjustments()
        {
            LoadAdjustments();
        }
        public virtual bool IsLocked => false;

        public virtual bool CanScaleCrop => true;

        /// <summary>
        /// False for anything that is not a picture; for pictures it is recomputed from
        /// PictureFormat.Reference on every read.
        /// </summary>
        internal bool HasPictureReference
        {
            get
            {
                // picture shapes that may in single file or group shape
                if (this.Type != ShapeType.Picture)
                    return false;
                this.UpdatePictureReference();
                return this.hasPictureReference;
            }
        }

        public bool IsPlaceholder { get => isPlaceholder; set => isPlaceholder = value; }

        void UpdatePictureReference()
        {
            if (this.PictureFormat != null && !string.IsNullOrEmpty(this.PictureFormat.Reference))
            {
                this.hasPictureReference = true;
                return;
            }
            this.hasPictureReference = false;
        }

        /// <summary>
        /// The old name is replaced only if it is present in the list, and the new name is appended
        /// at the end. No uniqueness check is done here.
        /// </summary>
        protected void RenameShape(string a)
        {
            List<string> name2Field = null;
            if (this.IsGrouped)
                name2Field = this.Extension.SeriesNames;
            else
                name2Field = this.Sheet.Shapes.ShapeNames;
            if (name2Field != null && name2Field.Contains(this.ShapeName))
            {
                name2Field.Remove(this.ShapeName);
                name2Field.Add(a);
            }
            this.ShapeName = a;
        }
    }
}
