/*
 * Edits the fill or outline brush of a selection of drawing shapes, or of one chart element
 * wrapped as a shape, either on the shape itself or on its text. Value getters read the first
 * shape's brush, while setters walk the whole selection. A property setter goes through
 * SetFillInfor: for each shape, and recursively its container children, it finds or creates the
 * brush, changes the one member named by UpdateFillInfor, and writes the brush back through
 * SetBrush. Whole-brush methods build a new brush or gradient stop list and apply it shape by
 * shape, giving each shape its own stop array. Each per-shape write sits between NotifyUI(false,
 * …) and NotifyUI(true, …).
 */
using System.IO;
using GrapeCity.Drawing;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    using PatternType = GrapeCity.Drawing.PatternType;
    /// <summary>
    /// Keeps a fixed selection. _shape equals _shapes[0] in every constructor and is what the value
    /// getters read, so with a mixed selection they report the first shape only, while setters
    /// change all of them. _isText and _isFill together pick one of four targets in SetBrush: text
    /// fill, text outline, shape fill or shape line.
    /// </summary>
    internal sealed class FillFormatImpl : IFillFormat
    {
        /// <summary>
        /// Names the single brush member that SetFillInforCore changes. The value travels as object
        /// and is unboxed inside that switch, so it must be boxed with the exact type its case
        /// expects: Rectangle, double, bool, RectAlignment or PathShadeType. For example, boxing a
        /// float for a texture scale throws InvalidCastException, because the case unboxes a double
        /// before narrowing it.
        /// </summary>
        enum UpdateFillInfor
        {
            /// <summary>
            /// Boxed GrapeCity.Drawing.PathShadeType; written only when the shape's brush turns out
            /// to be a GradientBrush.
            /// </summary>
            PathShadeType,
            /// <summary>
            /// Boxed GrapeCity.Drawing.Rectangle, stored as the gradient's FillToRect; other brush
            /// kinds ignore it.
            /// </summary>
            FillToRect,
            /// <summary>
            /// Boxed double; NaN, and gradients whose style is not one of the four linear styles,
            /// leave the angle as it was.
            /// </summary>
            GradientAngle,
            /// <summary>
            /// Boxed bool; applied to whatever brush exists or gets created, not only to gradients.
            /// </summary>
            RotateWithShape,
            /// <summary>
            /// This and the other Texture values change ImageBrush members and skip Comment shapes
            /// entirely.
            /// </summary>
            TextureAlignment,
            TextureHorizontalScale,
            TextureOffsetX,
            TextureOffsetY,
            TextureTile,
            TextureVerticalScale,
            /// <summary>
            /// Boxed double; the public Transparency setter has already limited it to the range 0
            /// through 1.
            /// </summary>
            Transparency,
            /// <summary>
            /// Boxed bool written to Brush.Visible on whichever brush the shape holds or receives.
            /// </summary>
            Visible
        }

        /// <summary>
        /// First selected shape. GradientAngle, Pattern, Transparency and the other value getters
        /// read it, and PictureEffects and GetDefaultTitlePictureAsTexture look only at it.
        /// </summary>
        Shape _shape;
        /// <summary>
        /// Whole selection walked by the setter loops. It is stored as given, so the array object
        /// is shared with the caller.
        /// </summary>
        Shape[] _shapes;
        /// <summary>
        /// True targets the fill brush, false the outline (shape line or text stroke). The chart
        /// constructors set it to true.
        /// </summary>
        bool _isFill;
        /// <summary>
        /// When true, brushes go to the shape's text format instead of its ShapeProperties, and the
        /// loops skip shapes whose IsSupportedText returns false.
        /// </summary>
        bool _isText;
        /// <summary>
        /// Read only by MakesureBrush when a missing brush must be created. It is null when the
        /// first shape had no WorksheetDrawing.
        /// </summary>
        Workbook _workbook;

        /// <summary>
        /// Needs at least one shape, because element 0 is read at once: a null array throws
        /// NullReferenceException and an empty one throws IndexOutOfRangeException. The workbook is
        /// taken from the first shape and is then used when creating brushes for every shape in the
        /// selection.
        /// </summary>
        internal FillFormatImpl(Shape[] shapes, bool isFill, bool isText = false)
        {
            _shapes = shapes;
            _shape = _shapes[0];
            // A shape without a WorksheetDrawing gives a null _workbook here instead of an
            // exception.
            _workbook = _shape.WorksheetDrawing?.Worksheet.Workbook;
            _isText = isText;
            _isFill = isFill;
        }

        /// <summary>
        /// Selection of one. The chart element wrapper is itself a Shape, and it is placed in a
        /// one-element array so the shared loops run exactly once. The workbook comes from the
        /// chart object's parent drawing. _isText keeps its default false, so edits go to the
        /// element's ShapeProperties rather than to text.
        /// </summary>
        public FillFormatImpl(GrapeCity.Spreadsheet.Charts.ChartElementShapeWrapper shape, GrapeCity.Spreadsheet.Charts.ChartObject chartObject)
        {
            _shape = shape;
            _shapes = new Shape[] { _shape };
            _workbook = chartObject._parent.WorksheetDrawing.Worksheet.Workbook;
            _isFill = true;
        }

        /// <summary>
        /// Same single-element setup, except that the wrapper is built here from the given
        /// ShapeProperties and chart object instead of being passed in.
        /// </summary>
        public FillFormatImpl(ShapeProperties spPr, GrapeCity.Spreadsheet.Charts.ChartObject chartObject)
        {
            _shape = new ChartElementShapeWrapper(spPr, chartObject);
            _shapes = new Shape[] { _shape };
            _workbook = chartObject._parent.WorksheetDrawing.Worksheet.Workbook;
            _isFill = true;
        }

        /// <summary>
        /// Fan-out used by every property setter. The loop body runs before the bound test, so it
        /// handles indices 0 to size-1 and then stops: with three shapes it visits 0, 1 and 2, then
        /// breaks when i + 1 reaches 3. For each shape, the brush write, the group re-marking and
        /// ClearCachePaintingLayout all happen after NotifyUI(false, …) and before NotifyUI(true,
        /// …).
        /// </summary>
        void SetFillInfor(UpdateFillInfor updateType, object value)
        {
            Shape shape = _shapes[0];
            // Evaluated after _shapes[0] has already been read, so size is at least 1 by this
            // point.
            int size = _shapes?.Length ?? 0;
            for (int i = 0; ; i++)
            {
                // In text mode, shapes without text support are skipped but the index still
                // advances, so a mixed selection changes only its text-capable members.
                if (!_isText || shape.IsSupportedText())
                {
                    shape.NotifyUI(false, true, true);
                    // The recursive overload applies the change to this shape and then to each
                    // child, if the shape is a container.
                    SetFillInfor(shape, updateType, value);
                    // After the shape's own brush changes, a group's descendants are re-marked
                    // with Brush.Group. The call returns at once for shapes with no group items.
                    SetGroupFill(shape);
                    shape.ClearCachePaintingLayout();
                    shape.NotifyUI(true, true, true);
                }
                // The exit test sits at the end, so the next shape is fetched only when one
                // exists.
                if (i + 1 >= size) break;
                shape = _shapes[i + 1];
            }
        }

        /// <summary>
        /// Applies the change depth-first. The shape itself is updated first, then each element of
        /// an IShapeElementContainer in index order, and their children in turn. Example: a
        /// container holding A and B, where B holds C, is updated in the order container, A, B, C,
        /// each with the same boxed value.
        /// </summary>
        void SetFillInfor(Shape shape, UpdateFillInfor updateType, object value)
        {
            SetFillInforCore(shape, updateType, value);
            var groupShape = shape as IShapeElementContainer;
            if (groupShape != null)
            {
                for (int i = 0, size = groupShape.Count; i < size; i++)
                {
                    var host = groupShape[i];
                    SetFillInfor(host, updateType, value);
                }
            }
        }

        /// <summary>
        /// Per-shape core of a property change. It looks up the current brush and lets
        /// MakesureBrush create a default one where the case allows it. It then changes the
        /// requested member only if the brush has the right subtype (GradientBrush, ImageBrush or
        /// any Brush), and hands the brush to SetBrush in every case. A request that does not fit
        /// the brush, such as FillToRect on a solid fill, leaves the brush unchanged, but the
        /// write-back still runs.
        /// </summary>
        void SetFillInforCore(Shape shape, UpdateFillInfor updateType, object value)
        {
            // The brush returned by this lookup is the instance changed below and then written
            // back through SetBrush, so changes land on exactly this object.
            var brush = ColorFormatImpl.GetBrush(shape, _isText, _isFill, false, true);
            switch (updateType)
            {
                case FillFormatImpl.UpdateFillInfor.FillToRect:
                    // Creates a brush only when the shape has none. If the created brush is not a
                    // GradientBrush, the type test below skips the assignment, yet SetBrush still
                    // stores the new non-gradient brush on the shape.
                    MakesureBrush(shape, ref brush);
                    if (brush is GradientBrush)
                        ((GradientBrush)brush).FillToRect = (GrapeCity.Drawing.Rectangle)value;
                    break;
                case FillFormatImpl.UpdateFillInfor.GradientAngle:
                    MakesureBrush(shape, ref brush);
                    // Short-circuit evaluation: the value is unboxed as double only when the brush
                    // is a GradientBrush, and NaN leaves the existing angle untouched.
                    if (brush is GradientBrush && !double.IsNaN((double)value))
                    {
                        // An angle is applied only for the four styles that SetGradientBrush
                        // builds from an angle: DiagonalDown, DiagonalUp, Vertical and Horizontal.
                        // FromCorner, FromCenter and other styles keep their geometry, so setting
                        // GradientAngle on them changes nothing.
                        var style = ((GradientBrush)brush).GradientStyle;
                        if (style == GradientStyle.DiagonalDown || style == GradientStyle.DiagonalUp ||
                            style == GradientStyle.Vertical || style == GradientStyle.Horizontal)
                        {
                            ((GradientBrush)brush).Angle = (double)value;
                        }
                    }
                    break;
                // Applies to gradient brushes only; the value is unboxed as
                // GrapeCity.Drawing.PathShadeType.
                case FillFormatImpl.UpdateFillInfor.PathShadeType:
                    MakesureBrush(shape, ref brush);
                    if (brush is GradientBrush)
                        ((GradientBrush)brush).PathShadeType = (GrapeCity.Drawing.PathShadeType)value;
                    break;
                // RotateWithShape is a Brush member, so this works alike for solid, pattern,
                // picture and gradient brushes once a brush exists.
                case FillFormatImpl.UpdateFillInfor.RotateWithShape:
                    MakesureBrush(shape, ref brush);
                    if (brush != null)
                        brush.RotateWithShape = (bool)value;
                    break;
                // Comment shapes are skipped before MakesureBrush, so no brush is created for
                // them. The write-back at the end of the method still runs with whatever brush
                // they already held, possibly null.
                case FillFormatImpl.UpdateFillInfor.TextureAlignment:
                    if (shape.Type != ShapeType.Comment)
                    {
                        MakesureBrush(shape, ref brush);
                        if (brush is ImageBrush)
                            ((ImageBrush)brush).Alignment = (RectAlignment)value;
                    }
                    break;
                // The value is unboxed as double and narrowed to float before assignment, so 0.3
                // is stored as the nearest float and reads back as about 0.3000000119 rather than
                // exactly 0.3.
                case FillFormatImpl.UpdateFillInfor.TextureHorizontalScale:
                    if (shape.Type != ShapeType.Comment)
                    {
                        MakesureBrush(shape, ref brush);
                        if (brush is ImageBrush)
                            ((ImageBrush)brush).ScaleX = (float)(double)value;
                    }
                    break;
                // Offsets use the same double-to-float narrowing. The public setters apply no
                // range limit, so negative or large offsets pass straight through.
                case FillFormatImpl.UpdateFillInfor.TextureOffsetX:
                    if (shape.Type != ShapeType.Comment)
                    {
                        MakesureBrush(shape, ref brush);
                        if (brush is ImageBrush)
                            ((ImageBrush)brush).HorizontalOffset = (float)(double)value;
                    }
                    break;
                case FillFormatImpl.UpdateFillInfor.TextureOffsetY:
                    if (shape.Type != ShapeType.Comment)
                    {
                        MakesureBrush(shape, ref brush);
                        if (brush is ImageBrush)
                            ((ImageBrush)brush).VerticalOffset = (float)(double)value;
                    }
                    break;
                // The boxed bool goes to the picture brush's TitlePictureAsTexture; UserTextured
                // seeds the same member from GetDefaultTitlePictureAsTexture.
                case FillFormatImpl.UpdateFillInfor.TextureTile:
                    if (shape.Type != ShapeType.Comment)
                    {
                        MakesureBrush(shape, ref brush);
                        if (brush is ImageBrush)
                            ((ImageBrush)brush).TitlePictureAsTexture = (bool)value;
                    }
                    break;
                case FillFormatImpl.UpdateFillInfor.TextureVerticalScale:
                    if (shape.Type != ShapeType.Comment)
                    {
                        MakesureBrush(shape, ref brush);
                        if (brush is ImageBrush)
                            ((ImageBrush)brush).ScaleY = (float)(double)value;
                    }
                    break;
                // The range was already enforced by the public Transparency setter; values
                // reaching here by another route are not checked again.
                case FillFormatImpl.UpdateFillInfor.Transparency:
                    MakesureBrush(shape, ref brush);
                    if (brush != null)
                        brush.Transparency = (double)value;
                    break;
                // Visibility is stored on the brush itself, so a missing brush is created first
                // just to hold the flag.
                case FillFormatImpl.UpdateFillInfor.Visible:
                    MakesureBrush(shape, ref brush);
                    if (brush != null)
                        brush.Visible = (bool)value;
                    break;
            }

            // Runs for every case, so a brush newly made by MakesureBrush, which the shape did not
            // hold before, becomes the shape's brush. For shape fills and lines, SetBrush also
            // raises OnUpdatedFill or OnUpdatedLine, and for fills it re-marks group children.
            SetBrush(shape, brush);
        }

        /// <summary>
        /// Getter-side lookup used by Pattern, the texture getters, Transparency, RotateWithObject,
        /// Visible and PictureEffects. withRef and preferPictureBrush are passed on, and the two
        /// flags between them are fixed at false.
        /// </summary>
        Brush GetFill(Shape shape, bool withRef = false, bool preferPictureBrush = false)
        {
            return ColorFormatImpl.GetBrush(shape, _isText, _isFill, withRef, false, false, preferPictureBrush);
        }

        /// <summary>
        /// Passing by ref lets the new brush replace the caller's null local. An existing brush is
        /// kept as it is, so settings already on it survive. What gets created depends on
        /// ColorFormatImpl.CreateShapeBrush and on the _isText and _isFill flags.
        /// </summary>
        void MakesureBrush(Shape shape, ref Brush brush)
        {
            if (brush == null)
            {
                // _workbook comes from the first shape, is used for every shape in the selection,
                // and may be null.
                brush = ColorFormatImpl.CreateShapeBrush(_workbook, shape, _isText, _isFill, true);
            }
        }

        /// <summary>
        /// Creates a new ColorFormatImpl over the whole selection on each read, with the final
        /// false selecting the back colour. Nothing is cached, so two reads yield two separate
        /// objects.
        /// </summary>
        public IColorFormat BackColor
        {
            get
            {
                return new ColorFormatImpl(_shapes, _isFill, _isText, false);
            }
        }

        /// <summary>
        /// Same as BackColor but with the final flag true. TwoColorGradient reads ForeColor twice
        /// per call, so it builds two wrappers.
        /// </summary>
        public IColorFormat ForeColor
        {
            get
            {
                return new ColorFormatImpl(_shapes, _isFill, _isText, true);
            }
        }

        /// <summary>
        /// Reads the first shape only. A non-gradient or missing brush reports 0, which looks the
        /// same as a gradient at 0 degrees.
        /// </summary>
        public double GradientAngle
        {
            get
            {
                var brush = ColorFormatImpl.GetBrush(_shape, _isText, _isFill, true) as GradientBrush;
                if (brush == null) return 0;
                else return brush.Angle;
            }
            // Boxed as double so that the unboxing cast in SetFillInforCore matches. NaN is
            // accepted here and ignored there.
            set
            {
                SetFillInfor(UpdateFillInfor.GradientAngle, (object)value);
            }
        }

        /// <summary>
        /// Read-only. Reports Unspecified when the first shape's brush is absent or is not a
        /// gradient.
        /// </summary>
        public GradientColorType GradientColorType
        {
            get
            {
                var brush = ColorFormatImpl.GetBrush(_shape, _isText, _isFill, true);
                var gradientBrush = brush as GradientBrush;
                if (gradientBrush != null)
                    return gradientBrush.GradientColorType;
                return GradientColorType.Unspecified;
            }
        }

        /// <summary>
        /// Wraps the whole selection rather than _shape alone, and a new wrapper is made on each
        /// read. Its constructor takes _isText before _isFill, the opposite order from
        /// ColorFormatImpl's constructor.
        /// </summary>
        public IGradientStops GradientStops
        {
            get
            {
                return new GradientStopsImpl(_shapes, _isText, _isFill, true);
            }
        }

        public GrapeCity.Drawing.Rectangle FillRectangle
        {
            get
            {
                // PathInfo.m_Rect holds the fill-to rectangle. Non-gradient fills report
                // Rectangle.Empty.
                var brush = ColorFormatImpl.GetBrush(_shape, _isText, _isFill, true) as GradientBrush;
                if (brush != null)
                    return brush.PathInfo.m_Rect;
                return GrapeCity.Drawing.Rectangle.Empty;
            }
            // The setter boxes the rectangle. SetFillInforCore assigns it to FillToRect on
            // gradient brushes and leaves other brush kinds alone.
            set
            {
                SetFillInfor(UpdateFillInfor.FillToRect, (object)value);
            }
        }

        /// <summary>
        /// Shape is returned when the first shape has no gradient, so that case cannot be told
        /// apart from a gradient whose shade type really is Shape.
        /// </summary>
        public GrapeCity.Drawing.PathShadeType PathShadeType
        {
            get
            {
                var brush = ColorFormatImpl.GetBrush(_shape, _isText, _isFill, true) as GradientBrush;
                if (brush != null)
                    return brush.PathInfo.m_PathShade;
                return GrapeCity.Drawing.PathShadeType.Shape;
            }
            // Boxed as GrapeCity.Drawing.PathShadeType, the exact type that SetFillInforCore
            // unboxes.
            set
            {
                SetFillInfor(UpdateFillInfor.PathShadeType, (object)value);
            }
        }

        /// <summary>
        /// Read-only, and Unspecified when there is no gradient. The style is changed only through
        /// the gradient-building methods.
        /// </summary>
        public GradientStyle GradientStyle
        {
            get
            {
                var brush = ColorFormatImpl.GetBrush(_shape, _isText, _isFill, true) as GradientBrush;
                if (brush != null)
                    return brush.GradientStyle;
                return GradientStyle.Unspecified;
            }
        }

        /// <summary>
        /// Returns -1 when the first shape's brush is not a GradientBrush; otherwise returns the
        /// brush's Variant.
        /// </summary>
        public int GradientVariant
        {
            get
            {
                var brush = ColorFormatImpl.GetBrush(_shape, _isText, _isFill, true) as GradientBrush;
                if (brush != null)
                    return brush.Variant;
                return -1;
            }
        }

        /// <summary>
        /// Uses GetFill with default flags and reports Unspecified for any brush that is not a
        /// PatternBrush.
        /// </summary>
        public PatternType Pattern
        {
            get
            {
                var brush = GetFill(_shape) as PatternBrush;
                if (brush != null)
                    return brush.presetType;
                return PatternType.Unspecified;
            }
        }

        /// <summary>
        /// The third argument, true, asks the lookup to prefer a picture brush. Returns null for
        /// non-picture fills, so callers must test for null. The effects object is tied to _shape
        /// and this one brush, not to the rest of the selection.
        /// </summary>
        public IPictureEffects PictureEffects
        {
            get
            {
                var brush = GetFill(_shape, false, true) as ImageBrush;
                if (brush == null)
                    return null;
                return new PictureEffectsImpl(_shape, brush);
            }
        }

        /// <summary>
        /// Passes withRef true, as the gradient getters do, and reports false when there is no
        /// brush.
        /// </summary>
        public bool RotateWithObject
        {
            get
            {
                var brush = GetFill(_shape, true);
                if (brush == null) return false;
                else return brush.RotateWithShape;
            }
            // Applies to every selected shape and its children, creating a brush wherever none
            // exists.
            set
            {
                SetFillInfor(FillFormatImpl.UpdateFillInfor.RotateWithShape, (object)value);
            }
        }

        /// <summary>
        /// Reports Unspecified when the first shape's fill is not an ImageBrush.
        /// </summary>
        public RectAlignment TextureAlignment
        {
            get
            {
                var brush = GetFill(_shape) as ImageBrush;
                if (brush != null)
                    return brush.Alignment;
                return RectAlignment.Unspecified;
            }
            // Comment shapes in the selection are left unchanged by this setter.
            set
            {
                SetFillInfor(UpdateFillInfor.TextureAlignment, (object)value);
            }
        }

        /// <summary>
        /// Reports 1, meaning unscaled, when the fill is not a picture.
        /// </summary>
        public double TextureHorizontalScale
        {
            get
            {
                var brush = GetFill(_shape) as ImageBrush;
                if (brush != null)
                    return brush.ScaleX;
                return 1;
            }
            set
            {
                // The test is written negated so that NaN is rejected too: NaN >= 0 is false. NaN,
                // -0.5 and 1.5 therefore all return without changing anything and without an
                // error, while 0 and 1 themselves are accepted.
                if (!(value >= 0 && value <= 1)) return;
                SetFillInfor(UpdateFillInfor.TextureHorizontalScale, (object)value);
            }
        }

        /// <summary>
        /// No range check; the value is narrowed to float when stored.
        /// </summary>
        public double TextureOffsetX
        {
            get
            {
                var brush = GetFill(_shape) as ImageBrush;
                if (brush != null)
                    return brush.HorizontalOffset;
                return 0d;
            }
            set
            {
                SetFillInfor(UpdateFillInfor.TextureOffsetX, (object)value);
            }
        }

        /// <summary>
        /// Non-picture fills report float 0 widened to double. The setter has no range check.
        /// </summary>
        public double TextureOffsetY
        {
            get
            {
                var brush = GetFill(_shape) as ImageBrush;
                if (brush != null)
                    return brush.VerticalOffset;
                return 0f;
            }
            set
            {
                SetFillInfor(UpdateFillInfor.TextureOffsetY, (object)value);
            }
        }

        /// <summary>
        /// False for non-picture fills; otherwise the brush's TitlePictureAsTexture.
        /// </summary>
        public bool TextureTile
        {
            get
            {
                var brush = GetFill(_shape) as ImageBrush;
                return brush != null && brush.TitlePictureAsTexture;
            }
            set
            {
                SetFillInfor(UpdateFillInfor.TextureTile, (object)value);
            }
        }

        /// <summary>
        /// Same rules as TextureHorizontalScale: 1 when there is no picture, and the setter
        /// silently ignores NaN and values outside 0 to 1.
        /// </summary>
        public double TextureVerticalScale
        {
            get
            {
                var brush = GetFill(_shape) as ImageBrush;
                if (brush != null)
                    return brush.ScaleY;
                return 1;
            }
            set
            {
                if (!(value >= 0 && value <= 1)) return;
                SetFillInfor(UpdateFillInfor.TextureVerticalScale, (object)value);
            }
        }

        /// <summary>
        /// 0.0 when the first shape has no brush. The setter drops NaN and out-of-range values; for
        /// example, 1.2 leaves every shape unchanged.
        /// </summary>
        public double Transparency
        {
            get
            {
                var brush = GetFill(_shape);
                if (brush == null) return 0.0;
                else return brush.Transparency;
            }
            set
            {
                if (!(value >= 0 && value <= 1)) return;
                SetFillInfor(UpdateFillInfor.Transparency, (object)value);
            }
        }

        /// <summary>
        /// Classifies the first shape's brush by runtime type, testing GradientBrush,
        /// SolidColorBrush, PatternBrush and ImageBrush in that order. No brush, or any other kind,
        /// reports Unspecified. The lookup passes true in the slot where the other getters pass
        /// _isFill.
        /// </summary>
        public FillType Type
        {
            get
            {
                var brush = ColorFormatImpl.GetBrush(_shape, _isText, true, true);
                if (brush is GradientBrush) return FillType.Gradient;
                if (brush is SolidColorBrush) return FillType.Solid;
                if (brush is PatternBrush) return FillType.Patterned;
                if (brush is ImageBrush) return FillType.Textured;
                return FillType.Unspecified;
            }
        }

        /// <summary>
        /// Delegates to the first shape's IsFillVisible, which receives null when no brush exists.
        /// The setter creates a brush where needed to hold the flag.
        /// </summary>
        public bool Visible
        {
            get
            {
                var brush = GetFill(_shape, false);
                return _shape.IsFillVisible(brush);
            }
            set
            {
                SetFillInfor(UpdateFillInfor.Visible, (object)value);
            }
        }

        /// <summary>
        /// Builds a gradient from Accent1 alone. degree picks a Shade transform (below 0.5) or a
        /// Tint transform (above 0.5) applied to some of the stops, and exactly 0.5 leaves every
        /// stop plain. style and variant decide where the transformed colour sits and how many
        /// stops there are. The stops then go through Gradient, which applies them to the
        /// selection.
        /// </summary>
        public void OneColorGradient(GradientStyle style, int variant, double degree)
        {
            SchemeGradientStop[] gradientStops = null;
            // Exact double comparison: only degree == 0.5 reaches the plain branch. 0.5000001
            // takes the Tint path with value (int)(200000 - 100000.02) = 99999.
            if (degree != 0.5)
            {
                bool isFirstHalf = degree < 0.5;
                // The amount mirrors around 0.5 and is truncated to int. Degree 0.25 gives Shade
                // 50000, degree 0.75 gives Tint 200000 - 150000 = 50000, degree 0 gives Shade 0,
                // and degree 1 gives Tint 0. Values outside 0 to 1 are not checked; degree 1.5
                // gives Tint -100000.
                int value = isFirstHalf ? (int)(degree * 2.0 * 100000) : (int)(200000 - (degree * 2.0 * 100000));
                var shadeTransform = new ColorTransform(isFirstHalf ? ColorTransformType.Shade : ColorTransformType.Tint, value);
                // FromCorner ignores variant: plain Accent1 at 0 and the transformed colour at
                // 100000.
                if (style == GradientStyle.FromCorner)
                    gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 0),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, shadeTransform), 100000)
                                };
                else
                {
                    // For the other styles, variants 3 and 4 produce three stops and the remaining
                    // variants produce two.
                    switch (variant)
                    {
                        // Variant 3: plain colour at both ends, transformed colour at the midpoint
                        // 50000.
                        case 3:
                            gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 0),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, shadeTransform), 50000),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 100000)
                                };
                            break;
                        // Variant 4 inverts variant 3: transformed colour at both ends around a
                        // plain midpoint.
                        case 4:
                            gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, shadeTransform), 0),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 50000),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, shadeTransform), 100000)
                                };
                            break;
                        default:
                            {
                                // FromCenter variant 2 puts the transformed colour at 0; every
                                // other style and variant pair reaching here puts it at 100000.
                                if (style == GradientStyle.FromCenter && variant == 2)
                                    gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, shadeTransform), 0),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 100000)
                                    };
                                else
                                    gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 0),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, shadeTransform), 100000)
                                    };
                                break;
                            }
                    }
                }
            }
            else
            {
                // degree is exactly 0.5, so every stop is plain Accent1 and the fill looks uniform
                // while still being a gradient brush. The stop count still follows style and
                // variant: three for FromCorner and for variants 3 and 4, two otherwise.
                if (style == GradientStyle.FromCorner)
                    gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 0),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 50000),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 100000)
                                };
                else
                {
                    switch (variant)
                    {
                        case 3:
                            gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 0),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 50000),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 100000)
                                };
                            break;
                        case 4:
                            gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 0),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 50000),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 100000)
                                };
                            break;
                        default:
                            gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 0),
                                     new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 100000)
                                 };
                            break;
                    }
                }
            }


            // The first shape receives this array; Gradient gives each later shape a clone.
            Gradient(style, variant, gradientStops);
        }

        /// <summary>
        /// Applies an already-built list of stops to every selected shape. Like PresetGradient and
        /// TwoColorGradient, each shape after the first gets its own clone of the array.
        /// </summary>
        public void Gradient(GradientStyle style, int variant, SchemeGradientStop[] gradientStops)
        {
            // _shape and _shapes[0] are the same object, so starting from _shape and then indexing
            // from 1 covers the array exactly once.
            int size = _shapes?.Length ?? 0;
            Shape shape = _shape;
            for (int i = 0; ; i++)
            {
                if (!_isText || shape.IsSupportedText())
                {
                    shape.NotifyUI(false, true, true);
                    SetGradientBrush(shape, style, variant, gradientStops);
                    // Unlike PresetGradient, this loop re-marks group descendants with Brush.Group
                    // after the new gradient is stored.
                    SetGroupFill(shape);
                    shape.ClearCachePaintingLayout();
                    shape.NotifyUI(true, true, true);
                }
                // The break comes before the clone, so no copy is made after the last shape.
                if (i + 1 >= size) break;
                shape = _shapes[i + 1];
                // Clones the array the previous shape received. With three shapes, shape 0 gets
                // the caller's array and shapes 1 and 2 each get a new copy.
                gradientStops = ArrayHelper.Clone<SchemeGradientStop>(gradientStops);
            }
        }

        /// <summary>
        /// Gives the shape a line pen if it has none (width 1.0, followed by OnUpdatedLine),
        /// recurses into group members so they receive the same brush reference, and finally
        /// assigns the brush to this shape's pen. Brush.Group is not filtered here, unlike in the
        /// instance SetBrush.
        /// </summary>
        internal static void SetLineBrush(Shape shape, Brush brush)
        {
            // Static ShapeProperties instances are cloned first, so the pen is attached to this
            // shape's own copy.
            var sp = GetMutableShapeProperties(shape);
            var pen = sp._lineProperties;
            if (pen == null)
            {
                pen = new Pen { Width = 1.0 };
                sp._lineProperties = pen;
                shape.OnUpdatedLine();
            }

            // A shape with group items must also implement IGroupShape: members are reached
            // through its ShapeRange, and each is cast to the drawing Shape type before recursing.
            if (shape.GroupItems.Count > 0)
            {
                var groupShapeInterface = shape as IGroupShape;
                for (int i = 0, size = groupShapeInterface.ShapeRange.Count; i < size; i++)
                {
                    var subshape = groupShapeInterface.ShapeRange[i];
                    SetLineBrush((GrapeCity.Spreadsheet.Drawing.Shape)subshape, brush);
                }
            }

            // The pen variable was captured before the recursion, so the parent's own pen gets the
            // brush after all its descendants.
            pen.Brush = brush;
        }

        /// <summary>
        /// Entry point that ignores null and non-group shapes. It then recurses with isChild false,
        /// so the group passed in keeps its own fill while its descendants are marked.
        /// </summary>
        internal static void SetGroupFill(Shape shape)
        {
            if (shape == null || shape.GroupItems.Count == 0) return;
            SetGroupFill(shape, false);
        }

        /// <summary>
        /// Returns a ShapeProperties object that can be written. The three static instances
        /// NoFillNoLine, Empty and Transparent are detected by reference. A shape pointing at one
        /// of them gets a clone that is assigned back to it and returned, so writing _fill or
        /// _lineProperties cannot alter those statics. Any other shape goes through
        /// ModifiableShapeProperties.
        /// </summary>
        private static ShapeProperties GetMutableShapeProperties(Shape shape)
        {
            if (ReferenceEquals(shape.ShapeProperties, ShapeProperties.NoFillNoLine)
                || ReferenceEquals(shape.ShapeProperties, ShapeProperties.Empty)
                || ReferenceEquals(shape.ShapeProperties, ShapeProperties.Transparent))
            {
                // The assignment expression stores the clone on the shape and returns it in one
                // step.
                return shape.ShapeProperties = shape.ShapeProperties.Clone();
            }

            return shape.ModifiableShapeProperties;
        }

        /// <summary>
        /// Recursive marker. Children are handled before the shape itself. A nested group is set to
        /// Brush.Group only when isChild is true, and a leaf always is. GraphicFrame shapes return
        /// at once at any depth. Example: top group G holds leaf A and subgroup H, and H holds leaf
        /// B; A, H and B get Brush.Group while G's fill stays as set.
        /// </summary>
        static void SetGroupFill(Shape shape, bool isChild)
        {
            if (shape is GraphicFrame) return;

            // Fetched before the group test, so even the top group's properties are cloned from a
            // static instance when needed, although its fill is not changed.
            var sp = GetMutableShapeProperties(shape);

            if (shape.GroupItems.Count > 0)
            {
                var groupShapeInterface = shape as IGroupShape;
                for (int i = 0, size = groupShapeInterface.ShapeRange.Count; i < size; i++)
                {
                    var subshape = groupShapeInterface.ShapeRange[i];
                    SetGroupFill((Shape)subshape, true);
                }

                // The top-level group keeps its own fill; only nested groups are redirected to
                // Brush.Group.
                if (isChild) sp._fill = GrapeCity.Drawing.Brush.Group;
            }
            else
                sp._fill = GrapeCity.Drawing.Brush.Group;

        }

        /// <summary>
        /// Applies one brush reference to each selected shape (only text-capable ones in text
        /// mode), with the same NotifyUI and cache sequence as the other loops. Group re-marking
        /// happens inside the per-shape overload, and only for shape fills.
        /// </summary>
        void SetBrush(Brush brush)
        {
            Shape shape = _shape;
            int size = _shapes?.Length ?? 0;
            for (int i = 0; ; i++)
            {
                if (!_isText || shape.IsSupportedText())
                {
                    shape.NotifyUI(false, true, true);
                    SetBrush(shape, brush);
                    shape.ClearCachePaintingLayout();
                    shape.NotifyUI(true, true, true);
                }
                if (i + 1 >= size) break;
                shape = _shapes[i + 1];
            }
        }

        /// <summary>
        /// Routes the brush by the two flags. _isText with _isFill sets the text fill; _isText
        /// alone sets the text outline pen; _isFill alone sets the shape fill and re-marks group
        /// descendants; neither sets the shape line. Brush.Group is dropped for text and lines, and
        /// for shape fills it is dropped only on shapes without a _parent, which is what confines
        /// Group() to child shapes.
        /// </summary>
        void SetBrush(Shape shape, Brush brush)
        {
            // Fetched before the branch because the text-outline path reads GetDefaultTextFill
            // from it. It also gives a shape that points at a static ShapeProperties its own copy.
            var sp = GetMutableShapeProperties(shape);
            if (_isText)
            {
                // Brush.Group is not applied to text; the call returns with nothing changed.
                if (ReferenceEquals(brush, GrapeCity.Drawing.Brush.Group))
                    return;

                var textFormat = WorksheetDrawing.GetOrCreateTextFormat(shape, true);
                if (_isFill)
                    textFormat.Fill = brush;
                else
                {
                    // A missing stroke is created with the shape's default text fill at width 1.0,
                    // so the brush assignment that follows has a pen to land on.
                    if (textFormat.Stroke == null)
                        textFormat.Stroke = new Pen(sp.GetDefaultTextFill(), 1.0);
                    textFormat.Stroke.Brush = brush;
                }
            }
            else if (_isFill)
            {
                // Top-level shapes refuse the group marker; a child shape accepts it and so takes
                // its fill from its group.
                if (shape._parent == null && ReferenceEquals(brush, GrapeCity.Drawing.Brush.Group))
                    return;

                sp._fill = brush;
                // After a group's fill changes, its descendants are pointed at Brush.Group again;
                // leaves with no group items are untouched.
                SetGroupFill(shape);
                shape.OnUpdatedFill();
            }
            else
            {
                if (ReferenceEquals(brush, GrapeCity.Drawing.Brush.Group))
                    return;

                // new Pen() here keeps the Pen's default width, whereas SetLineBrush creates its
                // pen with width 1.0.
                if (sp._lineProperties == null)
                    sp._lineProperties = new Pen();

                sp._lineProperties.Brush = brush;
                shape.OnUpdatedLine();
            }
        }

        /// <summary>
        /// Unspecified is ignored and nothing changes. Any other pattern builds one PatternBrush
        /// from the Background1 and Accent1 theme colours, in that argument order, and
        /// SetBrush(Brush) applies that same instance to the whole selection.
        /// </summary>
        public void Patterned(PatternType pattern)
        {
            if (pattern != PatternType.Unspecified)
            {
                Brush brush = new PatternBrush(pattern, SchemeColor.CreateThemeColor(SchemeThemeColors.Background1), SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1));
                SetBrush(brush);
            }
        }
        /// <summary>
        /// Returns the stop list for a preset, chosen by presetGradientType, variant and style,
        /// with positions from 0 to 100000. Variants 3 and 4 use longer tables with a stop at
        /// 50000; when isConstPos is true, the switch jumps from case 3 to case 4 to default
        /// through goto. If length is not -1, it must match the chosen table's stop count or null
        /// is returned, so callers can compare an existing list with a preset. A preset type not
        /// listed adds no stops.
        /// </summary>
        internal static SchemeGradientStop[] GetPresetGradientStop(int variant, GradientStyle style, PresetGradientType presetGradientType, int length = -1)
        {
            // Collects stops in order; turned into an array on return.
            DynamicArray<SchemeGradientStop> gradientStops = new DynamicArray<SchemeGradientStop>(0);

            // Variants 3 and 4 are skipped for FromCorner and for FromCenter variants 1 and 2.
            // Traces: FromCorner variant 3 jumps through case 4 to default with the plain
            // ordering. FromCenter variant 3 has isConstPos false and uses the variant 3 table.
            // Horizontal variant 2 lands directly in default with the plain ordering.
            bool isConstPos = (style == GradientStyle.FromCenter && variant < 3) || style == GradientStyle.FromCorner;
            // Only FromCenter variant 2 selects the alternative ordering inside the default
            // tables; FromCenter variant 1 uses the plain ordering.
            bool isFromCenter = style == GradientStyle.FromCenter && variant == 2;

            // Each preset below has three tables: variant 3, variant 4, and a shorter default used
            // for other variants and for constant-position styles.
            switch (presetGradientType)
            {
                // Brass: 15 stops for variants 3 and 4 and 8 for the default. Every table
                // alternates the same two colours, so the tables differ only in stop positions and
                // in which colour leads.
                case PresetGradientType.GradientBrass:
                    switch (variant)
                    {
                        // Variant 3 has one colour at both ends and the other at 50000; the gaps
                        // between neighbouring stops are about 6500 to 7500.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 15) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 6500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 14000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 21500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 29000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 36000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 43500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 56500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 64000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 71000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 78501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 86000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 93500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 100000));

                                break;
                            }
                            // Reached from case 3 only when isConstPos is true; case 4 then defers
                            // to default for the same reason.
                            goto case 4;
                        // Variant 4 swaps the alternation: the colour variant 3 has at 50000 now
                        // sits at both ends, and vice versa.
                        case 4:
                            if (!isConstPos)
                            {
                                // The guard runs before any Add, so a mismatched length returns
                                // null without building a partial list.
                                if (length != -1 && length != 15) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 6500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 14000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 21000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 28501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 36000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 43500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 56500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 64000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 71500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 79000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 86000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 93500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 100000));
                                break;
                            }
                            goto default;
                        // Default table: 8 stops at the same positions in both branches, which
                        // differ only in which colour comes first.
                        default:
                            {
                                if (length != -1 && length != 8) return null;
                                // FromCenter variant 2 starts with the colour the plain ordering
                                // has second, which for this alternating list is the plain
                                // sequence reversed end to end.
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 13000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 28000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 42999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 58000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 72000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 87000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 13000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 28000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 42999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 58000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 72000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(130, 86, 0, 255), 87000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 168, 0, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // CalmWater: 11 stops for variants 3 and 4 and 6 for the default.
                case PresetGradientType.GradientCalmWater:
                    switch (variant)
                    {
                        // Variant 3 mirrors its colours around 50000: stops 0/100000, 9000/91001,
                        // 18000/82000, 30500/69500 and 41001/59000 hold matching colours.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 11) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 204, 255, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 204, 255, 255), 9000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 102, 255, 255), 18000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 153, 255, 255), 30500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 204, 255, 255), 41001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 204, 255, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 204, 255, 255), 59000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 153, 255, 255), 69500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 102, 255, 255), 82000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 204, 255, 255), 91001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 204, 255, 255), 100000));
                                break;
                            }
                            goto case 4;
                        // Variant 4 is not mirrored: the value at 0 and 50000 appears again at
                        // 59000, and the list ends on a different colour from the one it starts
                        // with.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 11) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 204, 255, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 204, 255, 255), 8999));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 153, 255, 255), 19500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 102, 255, 255), 32000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 204, 255, 255), 41001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 204, 255, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 204, 255, 255), 59000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 204, 255, 255), 68000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 102, 255, 255), 80500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 153, 255, 255), 91001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 204, 255, 255), 100000));
                                break;
                            }
                            goto default;
                        // Default: 6 stops at 0, 17999, 36000, 61000, 82001 and 100000. The
                        // FromCenter list is the plain list in reverse colour order.
                        default:
                            {
                                if (length != -1 && length != 6) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 204, 255, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 204, 255, 255), 17999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 153, 255, 255), 36000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 102, 255, 255), 61000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 204, 255, 255), 82001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 204, 255, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 204, 255, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 204, 255, 255), 17999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 102, 255, 255), 36000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 153, 255, 255), 61000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 204, 255, 255), 82001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(204, 204, 255, 255), 100000));
                                }
                                break;
                            }
                    }

                    break;
                // Chrome: 17 stops for variants 3 and 4 and 9 for the default.
                case PresetGradientType.GradientChrome:
                    switch (variant)
                    {
                        // Variant 3 starts and ends on the same colour and has, at 50000, a colour
                        // that appears nowhere else in that table.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 17) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(31, 31, 31, 255), 8000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 9000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(99, 99, 99, 255), 21000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(207, 207, 207, 255), 26500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(207, 207, 207, 255), 33000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(31, 31, 31, 255), 38000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 39500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(127, 127, 127, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 60501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(31, 31, 31, 255), 62001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(207, 207, 207, 255), 67000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(207, 207, 207, 255), 73500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(99, 99, 99, 255), 79000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 91001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(31, 31, 31, 255), 92000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 carries variant 3's centre colour at both ends and variant 3's
                        // end colour at 50000.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 17) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(127, 127, 127, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 10501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(31, 31, 31, 255), 12001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(207, 207, 207, 255), 17000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(207, 207, 207, 255), 23500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(99, 99, 99, 255), 29000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 41001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(31, 31, 31, 255), 42000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(31, 31, 31, 255), 58000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 59000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(99, 99, 99, 255), 71000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(207, 207, 207, 255), 76500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(207, 207, 207, 255), 83000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(31, 31, 31, 255), 88000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 89500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(127, 127, 127, 255), 100000));
                                break;
                            }
                            goto default;
                        // Default: 9 stops at positions shared by both branches; the FromCenter
                        // list is the plain list reversed.
                        default:
                            {
                                if (length != -1 && length != 9) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(127, 127, 127, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 16000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(31, 31, 31, 255), 17999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(207, 207, 207, 255), 42000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(207, 207, 207, 255), 53000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(99, 99, 99, 255), 66000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 75999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(31, 31, 31, 255), 78999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(31, 31, 31, 255), 16000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 17999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(99, 99, 99, 255), 42000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(207, 207, 207, 255), 53000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(207, 207, 207, 255), 66000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(31, 31, 31, 255), 75999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 78999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(127, 127, 127, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // ChromeII: 15 stops for variants 3 and 4 and 8 for the default.
                case PresetGradientType.GradientChromeII:
                    switch (variant)
                    {
                        // Variant 3 mirrors its colours around 50000: 6500/93500, 10501/89500,
                        // 31500/68500, 33500/66500, 34500/65500 and 41001/59000 hold matching
                        // colours.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 15) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(203, 203, 203, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(95, 95, 95, 255), 6500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(95, 95, 95, 255), 10501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 31500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(178, 178, 178, 255), 33500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(41, 41, 41, 255), 34500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(119, 119, 119, 255), 41001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(234, 234, 234, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(119, 119, 119, 255), 59000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(41, 41, 41, 255), 65500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(178, 178, 178, 255), 66500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 68500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(95, 95, 95, 255), 89500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(95, 95, 95, 255), 93500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(203, 203, 203, 255), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 starts and ends with variant 3's centre colour and has variant
                        // 3's end colour at 50000.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 15) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(234, 234, 234, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(119, 119, 119, 255), 8999));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(41, 41, 41, 255), 15500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(178, 178, 178, 255), 16500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 18500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(95, 95, 95, 255), 39500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(95, 95, 95, 255), 43500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(203, 203, 203, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(95, 95, 95, 255), 56500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(95, 95, 95, 255), 60501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 81500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(178, 178, 178, 255), 83500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(41, 41, 41, 255), 84500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(119, 119, 119, 255), 91001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(234, 234, 234, 255), 100000));
                                break;
                            }
                            goto default;
                        // Default: 8 stops; FromCenter reverses the colour order over the same
                        // positions.
                        default:
                            {
                                if (length != -1 && length != 8) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(234, 234, 234, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(119, 119, 119, 255), 13000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(41, 41, 41, 255), 21001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(178, 178, 178, 255), 63000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 67000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(95, 95, 95, 255), 69000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(95, 95, 95, 255), 82001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(203, 203, 203, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(203, 203, 203, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(95, 95, 95, 255), 13000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(95, 95, 95, 255), 21001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 63000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(178, 178, 178, 255), 67000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(41, 41, 41, 255), 69000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(119, 119, 119, 255), 82001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(234, 234, 234, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Daybreak: 7 stops for variants 3 and 4 and 4 for the default.
                case PresetGradientType.GradientDaybreak:
                    switch (variant)
                    {
                        // Variant 3 mirrors its colours around 50000 at 20000/80001 and
                        // 35000/65000.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 7) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(94, 158, 255, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(133, 194, 255, 255), 20000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(196, 214, 235, 255), 35000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 235, 250, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(196, 214, 235, 255), 65000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(133, 194, 255, 255), 80001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(94, 158, 255, 255), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 puts variant 3's centre colour at both ends and variant 3's
                        // end colour at 50000.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 7) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 235, 250, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(196, 214, 235, 255), 15000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(133, 194, 255, 255), 30001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(94, 158, 255, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(133, 194, 255, 255), 70000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(196, 214, 235, 255), 85000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 235, 250, 255), 100000));
                                break;
                            }
                            goto default;
                        // Default: 4 stops at 0, 39999, 70000 and 100000; FromCenter reverses the
                        // colour order.
                        default:
                            {
                                if (length != -1 && length != 4) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 235, 250, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(196, 214, 235, 255), 39999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(133, 194, 255, 255), 70000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(94, 158, 255, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(94, 158, 255, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(133, 194, 255, 255), 39999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(196, 214, 235, 255), 70000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 235, 250, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Desert: 15 stops for variants 3 and 4 and 8 for the default. ChromeII, Desert
                // and GoldII use identical stop positions in each of their three tables and differ
                // only in colours.
                case PresetGradientType.GradientDesert:
                    switch (variant)
                    {
                        // Variant 3 mirrors its colours around 50000 at the same position pairs as
                        // ChromeII's variant 3.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 15) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(252, 159, 203, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 6500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 10501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(254, 231, 242, 255), 31500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(249, 82, 160, 255), 33500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(197, 8, 73, 255), 34500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(180, 62, 133, 255), 41001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(180, 62, 133, 255), 59000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(197, 8, 73, 255), 65500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(249, 82, 160, 255), 66500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(254, 231, 242, 255), 68500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 89500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 93500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(252, 159, 203, 255), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 places variant 3's centre colour at both ends and variant 3's
                        // end colour at 50000.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 15) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(180, 62, 133, 255), 8999));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(197, 8, 73, 255), 15500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(249, 82, 160, 255), 16500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(254, 231, 242, 255), 18500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 39500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 43500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(252, 159, 203, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 56500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 60501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(254, 231, 242, 255), 81500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(249, 82, 160, 255), 83500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(197, 8, 73, 255), 84500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(180, 62, 133, 255), 91001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 100000));
                                break;
                            }
                            goto default;
                        // Default: FromCenter gives the plain colour list in reverse order over
                        // the same positions.
                        default:
                            {
                                if (length != -1 && length != 8) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(180, 62, 133, 255), 13000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(197, 8, 73, 255), 21001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(249, 82, 160, 255), 63000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(254, 231, 242, 255), 67000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 69000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 82001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(252, 159, 203, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(252, 159, 203, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 13000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 21001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(254, 231, 242, 255), 63000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(249, 82, 160, 255), 67000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(197, 8, 73, 255), 69000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(180, 62, 133, 255), 82001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(248, 176, 73, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // EarlySunset: 9 stops for variants 3 and 4 and 5 for the default.
                case PresetGradientType.GradientEarlySunset:
                    switch (variant)
                    {
                        // Variant 3 mirrors its colours around 50000 at 15000/85000, 32499/67501
                        // and 45000/55001.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 9) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 130, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(102, 0, 143, 255), 15000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(186, 0, 102, 255), 32499));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 0, 0, 255), 45000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 130, 0, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 0, 0, 255), 55001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(186, 0, 102, 255), 67501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(102, 0, 143, 255), 85000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 130, 255), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 swaps roles: variant 3's centre colour sits at both ends and
                        // its end colour at 50000.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 9) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 130, 0, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 0, 0, 255), 5001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(186, 0, 102, 255), 17501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(102, 0, 143, 255), 35000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 130, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(102, 0, 143, 255), 65000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(186, 0, 102, 255), 82500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 0, 0, 255), 95000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 130, 0, 255), 100000));
                                break;
                            }
                            goto default;
                        // Default: 5 stops at 0, 30000, 64999, 89999 and 100000; FromCenter
                        // reverses the colour order.
                        default:
                            {
                                if (length != -1 && length != 5) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 130, 0, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 0, 0, 255), 30000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(186, 0, 102, 255), 64999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(102, 0, 143, 255), 89999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 130, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 130, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(102, 0, 143, 255), 30000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(186, 0, 102, 255), 64999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 0, 0, 255), 89999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 130, 0, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Fire: 7 stops for variants 3 and 4 and 4 for the default.
                case PresetGradientType.GradientFire:
                    switch (variant)
                    {
                        // Variant 3 is symmetric around 50000 in both positions and colours, at
                        // 22500/77500 and 35000/65000.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 7) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 242, 0, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 122, 0, 255), 22500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 3, 0, 255), 35000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(77, 8, 8, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 3, 0, 255), 65000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 122, 0, 255), 77500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 242, 0, 255), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 uses the same colour set with variant 3's centre colour at the
                        // ends; positions 15000/85000 and 27500/72500 pair up with matching
                        // colours.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 7) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(77, 8, 8, 255), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 3, 0, 255), 15000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 122, 0, 255), 27500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 242, 0, 255), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 122, 0, 255), 72500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 3, 0, 255), 85000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(77, 8, 8, 255), 100000));
                                break;
                            }
                            goto default;
                        // Default: 4 stops at 0, 45000, 70000 and 100000; FromCenter reverses the
                        // colour order.
                        default:
                            {
                                if (length != -1 && length != 4) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(77, 8, 8, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 3, 0, 255), 45000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 122, 0, 255), 70000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 242, 0, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 242, 0, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 122, 0, 255), 45000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 3, 0, 255), 70000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(77, 8, 8, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Fog: built from three CreateRgbColor values, with 7 stops in variant 3.
                case PresetGradientType.GradientFog:
                    switch (variant)
                    {
                        // Variant 3: the value at both ends differs from the one at 50000, and a
                        // third value fills the stops from 26500 to 41500 and from 58500 to 73500.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 7) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8685764), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13950719), 26500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13950719), 41500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(9874324), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13950719), 58500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13950719), 73500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8685764), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 exchanges variant 3's end and centre values and keeps pairs of
                        // equal stops at 8500/23500 and 76500/91500.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 4) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(9874324), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13950719), 8500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13950719), 23500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8685764), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13950719), 76500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13950719), 91500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(9874324), 100000));
                                break;
                            }
                            goto default;
                        // Default: 4 stops at 0, 53000, 83000 and 100000; FromCenter reverses the
                        // colour order.
                        default:
                            {
                                if (length != -1 && length != 4) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(9874324), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13950719), 53000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13950719), 83000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8685764), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8685764), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13950719), 53000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13950719), 83000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(9874324), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Gold: variants 3 and 4 list 11 stops as CreateRgbColor values, while the default
                // tables use CreateArgbColor with 6 stops.
                case PresetGradientType.GradientGold:
                    switch (variant)
                    {
                        // Variant 3 mirrors its values around 50000, for example at 6000/94000 and
                        // 15000/85000.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 11) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15129772), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15128458), 6000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13085772), 15000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15128458), 22500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13085772), 38500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15129772), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13085772), 61500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15128458), 77500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13085772), 85000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15128458), 94000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15129772), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 starts, centres and ends on the same value as variant 3, but
                        // its inner stops differ in position and order.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 11) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15129772), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13085772), 11500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15128458), 27500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13085772), 35000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15128458), 44000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15129772), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15128458), 56000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13085772), 65000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15128458), 72500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13085772), 88500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15129772), 100000));
                                break;
                            }
                            goto default;
                        // Default: 6 stops at 0, 12000, 30000, 45000, 77000 and 100000; FromCenter
                        // reverses the colour order.
                        default:
                            {
                                if (length != -1 && length != 6) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 220, 172, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(199, 172, 76, 255), 12000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 215, 138, 255), 30000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(199, 172, 76, 255), 45000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 215, 138, 255), 77000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 220, 172, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 220, 172, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 215, 138, 255), 12000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(199, 172, 76, 255), 30000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 215, 138, 255), 45000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(199, 172, 76, 255), 77000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 220, 172, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // GoldII: 15 stops for variants 3 and 4 and 8 for the default, at the same
                // positions as ChromeII and Desert.
                case PresetGradientType.GradientGoldII:
                    switch (variant)
                    {
                        // Variant 3's value at 50000 reappears at both ends of variant 4.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 15) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16508078), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12423722), 6500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12423722), 10501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16508078), 31500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12423722), 33500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8609303), 34500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10651977), 41001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16442295), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10651977), 59000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8609303), 65500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12423722), 66500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16508078), 68500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12423722), 89500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12423722), 93500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16508078), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 puts variant 3's end value at 50000.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 15) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16442295), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10651977), 8999));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8609303), 15500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12423722), 16500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16508078), 18500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12423722), 39500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12423722), 43500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16508078), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12423722), 56500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12423722), 60501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16508078), 81500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12423722), 83500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8609303), 84500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10651977), 91001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16442295), 100000));
                                break;
                            }
                            goto default;
                        // Default: FromCenter reverses the colour order over identical positions.
                        default:
                            {
                                if (length != -1 && length != 8) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(250, 227, 183, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(162, 137, 73, 255), 13000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(131, 94, 23, 255), 21001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(189, 146, 42, 255), 63000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(251, 228, 174, 255), 67000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(189, 146, 42, 255), 69000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(189, 146, 42, 255), 82001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(251, 228, 174, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(251, 228, 174, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(189, 146, 42, 255), 13000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(189, 146, 42, 255), 21001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(251, 228, 174, 255), 63000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(189, 146, 42, 255), 67000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(131, 94, 23, 255), 69000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(162, 137, 73, 255), 82001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(250, 227, 183, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Horizon: the largest preset, with 19 stops for variants 3 and 4 and 10 for the
                // default.
                case PresetGradientType.GradientHorizon:
                    switch (variant)
                    {
                        // Several variant 3 stops pair up around 50000 with matching values, for
                        // example 4000/96000, 26000/74000 and 47000/53000.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 19) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(14478325), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8628163), 4000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(7770041), 6500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8628163), 10501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16777215), 26000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10249571), 28000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8400941), 29000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12603982), 35501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15456980), 47000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(5580316), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15456980), 53000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12603982), 64500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8400941), 71000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10249571), 72000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16777215), 74000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8628163), 89500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8628163), 93500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8628163), 96000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(14478325), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 has variant 3's centre value at both ends and variant 3's end
                        // value at 50000.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 19) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(5580316), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15456980), 3000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12603982), 14499));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8400941), 21000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10249571), 22000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16777215), 24000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8628163), 39500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(7770041), 43500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8628163), 46000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(14478325), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8628163), 54000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8628163), 56500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8628163), 60501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16777215), 76000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10249571), 78000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8400941), 79000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(12603982), 85501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15456980), 97000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(5580316), 100000));
                                break;
                            }
                            goto default;
                        // Default: 10 stops; FromCenter reverses the colour order over the same
                        // positions.
                        default:
                            {
                                if (length != -1 && length != 10) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(85, 38, 28, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(235, 218, 212, 255), 8000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(192, 82, 78, 255), 13000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(128, 48, 45, 255), 21001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(156, 101, 99, 255), 52000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 56000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(131, 167, 195, 255), 58000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(118, 143, 185, 255), 71001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(131, 167, 195, 255), 94000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(220, 235, 245, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(220, 235, 245, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(131, 167, 195, 255), 8000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(118, 143, 185, 255), 13000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(131, 167, 195, 255), 21001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 52000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(156, 101, 99, 255), 56000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(128, 48, 45, 255), 58000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(192, 82, 78, 255), 71001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(235, 218, 212, 255), 94000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(85, 38, 28, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // LateSunset: 11 stops for variants 3 and 4 built with CreateRgbColor, and 6
                // default stops built with CreateArgbColor.
                case PresetGradientType.GradientLateSunset:
                    switch (variant)
                    {
                        // Variant 3 mirrors its values around 50000 at 10000/90000, 25000/75000,
                        // 37500/62500 and 45000/55001.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 11) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(0), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(64), 10000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(4194368), 25000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(9371712), 37500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15889152), 45000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16760576), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15889152), 55001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(9371712), 62500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(4194368), 75000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(64), 90000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(0), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 exchanges variant 3's end value and its value at 50000.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 11) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16760576), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15889152), 5001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(9371712), 12500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(4194368), 25000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(64), 40000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(0), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(64), 60000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(4194368), 75000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(9371712), 87500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15889152), 95000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16760576), 100000));
                                break;
                            }
                            goto default;
                        // Default: 6 stops at 0, 20000, 50000, 75000, 89999 and 100000; FromCenter
                        // reverses the colour order.
                        default:
                            {
                                if (length != -1 && length != 6) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 191, 0, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(242, 115, 0, 255), 20000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(143, 0, 64, 255), 50000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(64, 0, 64, 255), 75000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 64, 255), 89999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 0, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 0, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 64, 255), 20000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(64, 0, 64, 255), 50000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(143, 0, 64, 255), 75000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(242, 115, 0, 255), 89999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 191, 0, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Mahogany: 7 stops for variants 3 and 4 and 4 for the default.
                case PresetGradientType.GradientMahogany:
                    switch (variant)
                    {
                        // Variant 3 is symmetric around 50000 in positions (15000/85000,
                        // 35000/65000) and in colours.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 7) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(14070172), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13934188), 15000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10900776), 35000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(6696978), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10900776), 65000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13934188), 85000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(14070172), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 uses the same four values as variant 3 with centre and end
                        // values exchanged, over the same positions.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 7) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(6696978), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10900776), 15000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13934188), 35000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(14070172), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13934188), 65000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10900776), 85000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(6696978), 100000));
                                break;
                            }
                            goto default;
                        // Default: 4 stops at 0, 30000, 70000 and 100000; FromCenter reverses the
                        // colour order.
                        default:
                            {
                                if (length != -1 && length != 4) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(102, 48, 18, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(166, 85, 40, 255), 30000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(212, 158, 108, 255), 70000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(214, 177, 156, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(214, 177, 156, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(212, 158, 108, 255), 30000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(166, 85, 40, 255), 70000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(102, 48, 18, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Moss: 5 stops for variants 3 and 4 and 3 for the default. Together with
                // Parchment, these are the fewest stops of any preset.
                case PresetGradientType.GradientMoss:
                    switch (variant)
                    {
                        // Variant 3 stops sit on quarters (0, 25000, 50000, 75000, 100000), with
                        // matching values at 25000 and 75000.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 5) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(14543823), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10270830), 25000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1403667), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10270830), 75000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(14543823), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 exchanges variant 3's end and centre values over the same
                        // quarter positions.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 5) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1403667), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10270830), 25000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(14543823), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10270830), 75000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1403667), 100000));
                                break;
                            }
                            goto default;
                        // Default: 3 stops at 0, 50000 and 100000; FromCenter reverses the colour
                        // order.
                        default:
                            {
                                if (length != -1 && length != 3) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(21, 107, 19, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(156, 184, 110, 255), 50000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(221, 235, 207, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(221, 235, 207, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(156, 184, 110, 255), 50000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(21, 107, 19, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Nightfall: 9 stops for variants 3 and 4 and 5 for the default.
                case PresetGradientType.GradientNightfall:
                    switch (variant)
                    {
                        // Variant 3 mirrors its values around 50000 at 20000/80001, 35000/65000
                        // and 44000/56000.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 9) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(0), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(660108), 20000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1580231), 35000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(7341524), 44000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(9190801), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(7341524), 56000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1580231), 65000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(660108), 80001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(0), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 exchanges variant 3's end and centre values.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 9) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(9190801), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(7341524), 6000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1580231), 15000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(660108), 30001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(0), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(660108), 70000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1580231), 85000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(7341524), 94000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(9190801), 100000));
                                break;
                            }
                            goto default;
                        // Default: 5 stops at 0, 39999, 70000, 88000 and 100000. The two branches
                        // swap their end colours as a reversal would, but the three inner colours
                        // appear in a different order rather than simply reversed.
                        default:
                            {
                                if (length != -1 && length != 5) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(140, 61, 145, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(112, 5, 212, 255), 39999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(10, 18, 140, 255), 70000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(24, 28, 199, 255), 88000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 0, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 0, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(10, 18, 140, 255), 39999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(24, 28, 199, 255), 70000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(112, 5, 212, 255), 88000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(140, 61, 145, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Ocean: 7 stops for variants 3 and 4 and 4 for the default.
                case PresetGradientType.GradientOcean:
                    switch (variant)
                    {
                        // Variant 3 uses positions symmetric around 50000 (12500/87500 and
                        // 37500/62500) with matching values.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 7) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(251048), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(2217696), 12500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(34790), 37500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(23743), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(34790), 62500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(2217696), 87500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(251048), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 exchanges variant 3's end and centre values on the same
                        // positions.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 7) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(23743), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(34790), 12500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(2217696), 37500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(251048), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(2217696), 62500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(34790), 87500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(23743), 100000));
                                break;
                            }
                            goto default;
                        // Default: 4 stops at 0, 25000, 75000 and 100000; FromCenter reverses the
                        // colour order.
                        default:
                            {
                                if (length != -1 && length != 4) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 92, 191, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 135, 230, 255), 25000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(33, 214, 224, 255), 75000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(3, 212, 168, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(3, 212, 168, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(33, 214, 224, 255), 25000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 135, 230, 255), 75000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 92, 191, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Parchment: 5 stops for variants 3 and 4 and 3 for the default.
                case PresetGradientType.GradientParchment:
                    switch (variant)
                    {
                        // Variant 3's inner stops at 32499 and 67501 pair up around 50000 with
                        // equal values.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 5) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16773073), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15789013), 32499));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13747103), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15789013), 67501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16773073), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 exchanges variant 3's end and centre values and moves its
                        // inner stops to 17501 and 82500.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 5) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13747103), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15789013), 17501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16773073), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15789013), 82500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(13747103), 100000));
                                break;
                            }
                            goto default;
                        // Default: 3 stops with the middle one at 64999 rather than 50000;
                        // FromCenter reverses the colour order.
                        default:
                            {
                                if (length != -1 && length != 3) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(209, 195, 159, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(240, 235, 213, 255), 64999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 239, 209, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 239, 209, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(240, 235, 213, 255), 64999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(209, 195, 159, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Peacock: 13 stops for variants 3 and 4 and 7 for the default.
                case PresetGradientType.GradientPeacock:
                    switch (variant)
                    {
                        // Variant 3 mirrors its values around 50000 at 8000/92000, 23500/76500,
                        // 30001/70000, 35501/64500 and 40500/59500.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 13) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3381759), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(52428), 8000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10066431), 23500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3041170), 30001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3355596), 35501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1143039), 40500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(26265), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1143039), 59500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3355596), 64500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3041170), 70000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10066431), 76500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(52428), 92000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3381759), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 exchanges variant 3's end and centre values.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 13) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(26265), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1143039), 9500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3355596), 14499));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3041170), 20000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10066431), 26500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(52428), 42000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3381759), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(52428), 58000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10066431), 73500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3041170), 80001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3355596), 85501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1143039), 90500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(26265), 100000));
                                break;
                            }
                            goto default;
                        // Default: 7 stops; FromCenter reverses the colour order over identical
                        // positions.
                        default:
                            {
                                if (length != -1 && length != 7) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 102, 153, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(17, 112, 255, 255), 16000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(51, 51, 204, 255), 47000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(46, 103, 146, 255), 60001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 153, 255, 255), 71001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 204, 204, 255), 81000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(51, 153, 255, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(51, 153, 255, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 204, 204, 255), 16000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(153, 153, 255, 255), 47000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(46, 103, 146, 255), 60001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(51, 51, 204, 255), 71001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(17, 112, 255, 255), 81000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 102, 153, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Rainbow: 13 stops for variants 3 and 4 and 7 for the default. Variants 3 and 4
                // share the same value at 0, 50000 and 100000.
                case PresetGradientType.GradientRainbow:
                    switch (variant)
                    {
                        // Variant 3 mirrors its values around 50000, for example at 10501/89500
                        // and 26000/74000.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 13) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10879915), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(530939), 10501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1740104), 17501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16776960), 26000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15613719), 36500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15210342), 44000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10879915), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15210342), 56000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15613719), 63500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16776960), 74000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1740104), 82500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(530939), 89500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10879915), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 runs the same inner values in the opposite direction, from the
                        // ends toward the centre.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 13) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10879915), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15210342), 6000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15613719), 13500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16776960), 24000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1740104), 32499));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(530939), 39500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10879915), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(530939), 60501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(1740104), 67501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16776960), 76000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15613719), 86500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15210342), 94000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(10879915), 100000));
                                break;
                            }
                            goto default;
                        // Default: 7 stops that start and end on the same colour in both branches;
                        // FromCenter reverses the order.
                        default:
                            {
                                if (length != -1 && length != 7) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(166, 3, 171, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(232, 23, 102, 255), 21001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(238, 63, 23, 255), 35001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 0, 255), 52000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(26, 141, 72, 255), 73000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(8, 25, 251, 255), 88000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(166, 3, 171, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(166, 3, 171, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(8, 25, 251, 255), 21001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(26, 141, 72, 255), 35001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 0, 255), 52000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(238, 63, 23, 255), 73000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(232, 23, 102, 255), 88000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(166, 3, 171, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // RainbowII: 9 stops for variants 3 and 4, every position a multiple of 12500, and
                // 5 stops for the default.
                case PresetGradientType.GradientRainbowII:
                    switch (variant)
                    {
                        // Variant 3 mirrors its values around 50000 in equal 12500 steps.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 9) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16724889), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16737843), 12500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16776960), 25000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(108431), 37500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3368703), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(108431), 62500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16776960), 75000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16737843), 87500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16724889), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 has variant 3's centre value at the ends and variant 3's end
                        // value at 50000.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 9) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3368703), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(108431), 12500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16776960), 25000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16737843), 37500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16724889), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16737843), 62500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16776960), 75000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(108431), 87500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(3368703), 100000));
                                break;
                            }
                            goto default;
                        // Default: 5 stops on quarters; FromCenter reverses the colour order.
                        default:
                            {
                                if (length != -1 && length != 5) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(51, 102, 255, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(1, 167, 143, 255), 25000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 0, 255), 50000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 102, 51, 255), 75000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 51, 153, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 51, 153, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 102, 51, 255), 25000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 0, 255), 50000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(1, 167, 143, 255), 75000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(51, 102, 255, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Sapphire: the same stop positions as Brass in every table, with its own two
                // alternating values.
                case PresetGradientType.GradientSapphire:
                    switch (variant)
                    {
                        // Variant 3 begins and ends on one value and has the other at 50000, as in
                        // Brass.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 15) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 6500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 14000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 21500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 29000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 36000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 43500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 56500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 64000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 71000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 78501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 86000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 93500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 starts on the other value, shifting the alternation by one
                        // stop.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 15) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 6500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 14000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 21000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 28501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 36000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 43500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 56500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 64000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 71500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 79000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 86000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(130), 93500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(18431), 100000));
                                break;
                            }
                            goto default;
                        // Default: 8 alternating stops; FromCenter begins with the value that the
                        // plain list has second.
                        default:
                            {
                                if (length != -1 && length != 8) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 71, 255, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 130, 255), 13000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 71, 255, 255), 28000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 130, 255), 42999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 71, 255, 255), 58000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 130, 255), 72000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 71, 255, 255), 87000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 130, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 130, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 71, 255, 255), 13000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 130, 255), 28000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 71, 255, 255), 42999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 130, 255), 58000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 71, 255, 255), 72000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 0, 130, 255), 87000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(0, 71, 255, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Silver: 11 stops for variants 3 and 4 and 6 for the default.
                case PresetGradientType.GradientSilver:
                    switch (variant)
                    {
                        // Variant 3 mirrors its values around 50000, for example at 3501/96500 and
                        // 16000/84000.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 11) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16777215), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15132390), 3501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8225942), 16000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15132390), 23500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8225942), 42501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15132390), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8225942), 57500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15132390), 76500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8225942), 84000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15132390), 96500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16777215), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 exchanges variant 3's end and centre values.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 11) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15132390), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8225942), 7499));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15132390), 26500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8225942), 34000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15132390), 46500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16777215), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15132390), 53501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8225942), 66001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15132390), 73500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(8225942), 92501));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(15132390), 100000));
                                break;
                            }
                            goto default;
                        // Default: 6 stops; FromCenter reverses the colour order over identical
                        // positions.
                        default:
                            {
                                if (length != -1 && length != 6) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 230, 230, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(125, 132, 150, 255), 7001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 230, 230, 255), 32001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(125, 132, 150, 255), 47000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 230, 230, 255), 85001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(255, 255, 255, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 230, 230, 255), 7001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(125, 132, 150, 255), 32001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 230, 230, 255), 47000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(125, 132, 150, 255), 85001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(230, 230, 230, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                // Wheat: 11 stops for variants 3 and 4 and 6 for the default, at the same
                // positions as CalmWater in all three tables.
                case PresetGradientType.GradientWheat:
                    switch (variant)
                    {
                        // Variant 3 mirrors its values around 50000 at the same position pairs as
                        // CalmWater's variant 3.
                        case 3:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 11) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16509639), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16705522), 9000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16435069), 18000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16492925), 30500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16503964), 41001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16705522), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16503964), 59000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16492925), 69500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16435069), 82000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16705522), 91001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16509639), 100000));

                                break;
                            }
                            goto case 4;
                        // Variant 4 has variant 3's value from 50000 at both ends and again at
                        // 41001 and 59000, with variant 3's end value at 50000.
                        case 4:
                            if (!isConstPos)
                            {
                                if (length != -1 && length != 11) return null;
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16705522), 0));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16503964), 8999));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16492925), 19500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16435069), 32000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16705522), 41001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16509639), 50000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16705522), 59000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16435069), 68000));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16492925), 80500));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16503964), 91001));
                                gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateRgbColor(16705522), 100000));
                                break;
                            }
                            goto default;
                        // Default: 6 stops; FromCenter reverses the colour order.
                        default:
                            {
                                if (length != -1 && length != 6) return null;
                                if (isFromCenter)
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(254, 231, 242, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(251, 212, 156, 255), 17999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(251, 169, 125, 255), 36000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(250, 199, 125, 255), 61000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(254, 231, 242, 255), 82001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(251, 234, 199, 255), 100000));
                                }
                                else
                                {
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(251, 234, 199, 255), 0));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(254, 231, 242, 255), 17999));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(250, 199, 125, 255), 36000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(251, 169, 125, 255), 61000));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(251, 212, 156, 255), 82001));
                                    gradientStops.Add(new SchemeGradientStop(SchemeColor.CreateArgbColor(254, 231, 242, 255), 100000));
                                }
                                break;
                            }
                    }
                    break;
                }

            // Empty when presetGradientType matched no case. With length -1, the method does not
            // return null.
            return gradientStops.ToArray();
        }

        /// <summary>
        /// Applies a preset to the selection. The stop table is built once, and each processed
        /// shape, the first included, gets its own clone. length stays at -1, so the table cannot
        /// be rejected. Unlike Gradient and TwoColorGradient, this loop does not call SetGroupFill.
        /// </summary>
        public void PresetGradient(GradientStyle style, int variant, PresetGradientType presetGradientType)
        {
            int size = _shapes?.Length ?? 0;
            Shape shape = _shape;
            int i = 0;
            // An unmatched preset type yields an empty array, which is still passed to
            // SetGradientBrush.
            var raw = GetPresetGradientStop(variant, style, presetGradientType);
            for (; ; i++)
            {
                if (!_isText || shape.IsSupportedText())
                {
                    shape.NotifyUI(false, true, true);
                    // Cloning even for the first shape leaves raw untouched, so it remains the
                    // template for every later clone.
                    SetGradientBrush(shape, style, variant, ArrayHelper.Clone<SchemeGradientStop>(raw));
                    shape.ClearCachePaintingLayout();
                    shape.NotifyUI(true, true, true);
                }
                if (i + 1 >= size) break;
                shape = _shapes[i + 1];
            }
        }

        /// <summary>
        /// Replaces the fill or outline of the selected shapes with one new solid brush in the
        /// Accent1 theme colour. Colours set earlier are not carried over.
        /// </summary>
        public void Solid()
        {
            Brush brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1));
            SetBrush(brush);
        }

        /// <summary>
        /// Applies the Brush.Group marker. Under SetBrush(Shape, Brush) it takes effect only for
        /// shape fills on shapes that have a _parent; text, lines and top-level shapes ignore it.
        /// </summary>
        public void Group()
        {
            SetBrush(Brush.Group);
        }

        /// <summary>
        /// Builds a GradientBrush from style and variant and stores it directly as the text fill
        /// (text mode) or as the shape fill, bypassing SetBrush. Outside text mode it targets the
        /// fill even when _isFill is false.
        /// </summary>
        void SetGradientBrush(Shape shape, GradientStyle style, int variant, SchemeGradientStop[] gradientStops)
        {
            GradientBrush gradient;
            int angle;

            switch (style)
            {
                case GradientStyle.DiagonalDown:
                    // DiagonalDown: variants 1 and 3 give 135 and any other variant gives 315; for
                    // example, variant 4 gives 315.
                    angle = (variant == 1 || variant == 3) ? 135 : 315;
                    gradient = new GradientBrush(true, angle, gradientStops);
                    break;
                case GradientStyle.DiagonalUp:
                    // DiagonalUp: 45 for variants 1 and 3, otherwise 225.
                    angle = (variant == 1 || variant == 3) ? 45 : 225;
                    gradient = new GradientBrush(true, angle, gradientStops);
                    break;
                // FromCorner uses the four-double constructor with values of 0 and 100000, plus a
                // TileBounds rectangle. Variants 1 to 3 each pick one arrangement, and anything
                // else falls to the last.
                case GradientStyle.FromCorner:
                    switch (variant)
                    {
                        case 1:
                            // Variant 1: (0, 0, 100000, 100000) with TileBounds (-100000, -100000,
                            // 0, 0). Variants 2 and 3 and the default swap which of these values
                            // are 0 and which are 100000.
                            gradient = new GradientBrush(0d, 0d, 100000d, 100000d, gradientStops);
                            gradient.TileBounds = new Rect(-100000, -100000, 0, 0);
                            break;
                        case 2:
                            gradient = new GradientBrush(100000d, 0d, 0d, 100000d, gradientStops);
                            gradient.TileBounds = new Rect(0, -100000, -100000, 0);
                            break;
                        case 3:
                            gradient = new GradientBrush(0d, 100000d, 100000d, 0d, gradientStops);
                            gradient.TileBounds = new Rect(-100000, 0, 0, -100000);
                            break;
                        default:
                            gradient = new GradientBrush(100000d, 100000d, 0d, 0d, gradientStops);
                            gradient.TileBounds = new Rect(0, 0, -100000, -100000);
                            break;
                    }
                    break;
                case GradientStyle.Horizontal:
                    // Horizontal: variant 1 gives 90, variant 2 gives 270, variant 3 gives 90, and
                    // any other variant gives 270, so variants 1 and 3 share 90.
                    if (variant == 1 || variant == 2)
                        gradient = new GradientBrush(true, variant == 1 ? 90 : 270, gradientStops);
                    else if (variant == 3)
                        gradient = new GradientBrush(true, 90, gradientStops);
                    else
                        gradient = new GradientBrush(true, 270, gradientStops);
                    break;
                case GradientStyle.Vertical:
                    // Vertical follows the same pattern with 0 and 180.
                    if (variant == 1 || variant == 2)
                        gradient = new GradientBrush(true, variant == 1 ? 0 : 180, gradientStops);
                    else if (variant == 3)
                        gradient = new GradientBrush(true, 0, gradientStops);
                    else
                        gradient = new GradientBrush(true, 180, gradientStops);
                    break;
                default:
                    // Any other style, FromCenter included, gets the four-double constructor with
                    // 50000 in every slot, whatever the variant.
                    gradient = new GradientBrush(50000, 50000, 50000, 50000, gradientStops);
                    break;
            }
            // Set to true on every gradient built here, whatever the shape's previous brush had.
            gradient.RotateWithShape = true;

            var brush = (Brush)gradient;
            // Text mode always writes the text fill, never the text stroke.
            if (_isText)
            {
                var textFormat = WorksheetDrawing.GetOrCreateTextFormat(shape, true);
                textFormat.Fill = brush;
            }
            else
            {
                // Writable properties are fetched first, so a shape pointing at a static
                // ShapeProperties gets its own copy before _fill is replaced.
                var sp = GetMutableShapeProperties(shape);
                sp._fill = brush;
                shape.OnUpdatedFill();
            }
        }

        /// <summary>
        /// Builds a two- or three-stop gradient from the constant color1 and a second colour taken
        /// from ForeColor, then applies it as Gradient does, with group re-marking and one array
        /// clone per additional shape. Every style follows the same variant rule except FromCorner,
        /// which always puts color2 at 0 and color1 at 100000.
        /// </summary>
        public void TwoColorGradient(GradientStyle style, int variant)
        {
            SchemeGradientStop[] gradientStops;

            SchemeColor color1 = SchemeColor.CreateArgbColor(255, 255, 255, 255); //constant white
            SchemeColor color2;
            // ForeColor is built over the whole selection. Its Type decides how color2 is made,
            // and any type other than ARGB or SchemeColor falls back to Accent1.
            switch (ForeColor.Type)
            {
                case GrapeCity.Core.ColorType.ARGB:
                    // Masking with 0xffffff keeps the low 24 bits and drops the top byte; for
                    // example, ARGB 0x80336699 yields 0x336699.
                    color2 = SchemeColor.CreateRgbColor(ForeColor.ARGB & 0xffffff);
                    break;
                case GrapeCity.Core.ColorType.SchemeColor:
                    color2 = SchemeColor.CreateThemeColor(ForeColor.ObjectThemeColor);
                    break;
                default:
                    color2 = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
                    break;
            }

            switch (style)
            {
                case GradientStyle.DiagonalDown:
                    // Variant rule shared by every style except FromCorner: variants 1 and 2 give
                    // color2 at 0 and color1 at 100000; variant 3 gives color2, color1, color2 at
                    // 0, 50000 and 100000; any other variant gives color1, color2, color1.
                    if (variant == 1 || variant == 2)
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color2, 0), new SchemeGradientStop(color1, 100000) };
                    else if (variant == 3)
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color2, 0),  new SchemeGradientStop(color1, 50000), new SchemeGradientStop(color2, 100000) };
                    else
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color1, 0), new SchemeGradientStop(color2, 50000), new SchemeGradientStop(color1, 100000) };
                    break;
                case GradientStyle.DiagonalUp:
                    if (variant == 1 || variant == 2)
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color2, 0), new SchemeGradientStop(color1, 100000) };
                    else if (variant == 3)
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color2, 0),  new SchemeGradientStop(color1, 50000), new SchemeGradientStop(color2, 100000) };
                    else
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color1, 0), new SchemeGradientStop(color2, 50000), new SchemeGradientStop(color1, 100000) };
                    break;
                case GradientStyle.FromCorner:
                    // FromCorner ignores variant when building stops; SetGradientBrush later uses
                    // it to choose the corner arrangement.
                    gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color2, 0), new SchemeGradientStop(color1, 100000) };
                    break;
                case GradientStyle.Horizontal:
                    if (variant == 1 || variant == 2)
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color2, 0), new SchemeGradientStop(color1, 100000) };
                    else if (variant == 3)
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color2, 0),  new SchemeGradientStop(color1, 50000), new SchemeGradientStop(color2, 100000) };
                    else
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color1, 0), new SchemeGradientStop(color2, 50000), new SchemeGradientStop(color1, 100000) };
                    break;
                case GradientStyle.Vertical:
                    if (variant == 1 || variant == 2)
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color2, 0), new SchemeGradientStop(color1, 100000) };
                    else if (variant == 3)
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color2, 0),  new SchemeGradientStop(color1, 50000), new SchemeGradientStop(color2, 100000) };
                    else
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color1, 0), new SchemeGradientStop(color2, 50000), new SchemeGradientStop(color1, 100000) };
                    break;
                default:
                    if (variant == 1 || variant == 2)
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color2, 0), new SchemeGradientStop(color1, 100000) };
                    else if (variant == 3)
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color2, 0),  new SchemeGradientStop(color1, 50000), new SchemeGradientStop(color2, 100000) };
                    else
                        gradientStops = new SchemeGradientStop[] {
                                     new SchemeGradientStop(color1, 0), new SchemeGradientStop(color2, 50000), new SchemeGradientStop(color1, 100000) };
                    break;
            }

            // Same loop as Gradient: the first shape takes the array just built, and later shapes
            // take clones.
            int size = _shapes?.Length ?? 0;
            Shape shape = _shape;
            for (int i = 0; ; i++)
            {
                if (!_isText || shape.IsSupportedText())
                {
                    shape.NotifyUI(false, true, true);
                    SetGradientBrush(shape, style, variant, gradientStops);
                    SetGroupFill(shape);
                    shape.ClearCachePaintingLayout();
                    shape.NotifyUI(true, true, true);
                }
                if (i + 1 >= size) break;
                shape = _shapes[i + 1];
                gradientStops = ArrayHelper.Clone<SchemeGradientStop>(gradientStops);
            }
        }

        /// <summary>
        /// Opens the file for reading while other handles may still read or write it
        /// (FileShare.ReadWrite), builds the brush from the stream, and closes the file once the
        /// ImageBrush constructor returns. A missing file surfaces as FileNotFoundException from
        /// FileStream.
        /// </summary>
        private ImageBrush CreateEmbeddedImageBrush(string file)
        {
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return CreateImageBrush(stream);
            }
        }

        /// <summary>
        /// With embedded true, the file is read now through a stream; with false, the path goes to
        /// ImageBrush's path constructor. TitlePictureAsTexture is not touched here, unlike in
        /// UserTextured. One brush reference is applied to the whole selection.
        /// </summary>
        public void UserPicture(string file, bool embedded = true)
        {
            var brush = embedded ? CreateEmbeddedImageBrush(file) : new ImageBrush(file);
            SetBrush(brush);

        }

        /// <summary>
        /// The caller's stream is not disposed here, and one brush reference is applied to every
        /// selected shape.
        /// </summary>
        public void UserPicture(Stream stream)
        {
            var brush = new ImageBrush(stream);
            SetBrush(brush);
        }

        /// <summary>
        /// Like UserPicture(file, embedded), but seeds TitlePictureAsTexture from the first shape
        /// through GetDefaultTitlePictureAsTexture, and that single value is used for the whole
        /// selection.
        /// </summary>
        public void UserTextured(string file, bool embedded = true)
        {
            var brush = embedded ? CreateEmbeddedImageBrush(file) : new ImageBrush(file);
            brush.TitlePictureAsTexture = GetDefaultTitlePictureAsTexture(_shape);
            SetBrush(brush);
        }
        /// <summary>
        /// Stream overload of UserTextured; the stream stays open and belongs to the caller.
        /// </summary>
        public void UserTextured(Stream stream)
        {
            var brush = CreateImageBrush(stream);
            brush.TitlePictureAsTexture = GetDefaultTitlePictureAsTexture(_shape);
            SetBrush(brush);
        }

        /// <summary>
        /// Thin wrapper around the ImageBrush stream constructor, shared by the embedded-file path
        /// and the stream texture overload.
        /// </summary>
        private ImageBrush CreateImageBrush(Stream stream)
        {
            var brush = new ImageBrush(stream);
            return brush;
        }

        /// <summary>
        /// Decides the tiling flag. An existing ImageBrush on the shape keeps its current setting,
        /// a comment shape whose Brush is not an ImageBrush gets false, and everything else,
        /// including a null shape, gets true. Example: a rectangle with a solid fill yields true,
        /// and a comment with a solid fill yields false.
        /// </summary>
        bool GetDefaultTitlePictureAsTexture(Shape shape)
        {
            if (shape != null)
            {
                var brush = shape.Brush as ImageBrush;
                if (brush != null) return brush.TitlePictureAsTexture;

                var type = shape.Type;
                if (type == ShapeType.Comment) return false;
            }
            return true;
        }

    }
}
