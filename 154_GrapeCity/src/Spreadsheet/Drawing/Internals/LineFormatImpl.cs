/*
 * Provides line formatting for one or more drawing shapes, or for the outline of their text.
 * Getters read from the first shape, while setters change every shape in the array. Most getters
 * resolve a pen through GetOrCreatePen without creating one and return a fixed default when there
 * is none. Every setter goes through SetLineInfor. For each shape it calls NotifyUI, applies the
 * change, clears the painting layout cache and calls NotifyUI again. SetLineInforCore then gets or
 * creates a pen, changes the one attribute selected by UpdatelineFormatType, and writes the pen
 * back for shape outlines. Changes recurse into the children of group shapes and containers.
 */
namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    using Charts;
    using Core;
    using GrapeCity.Core;
    using System;
    using GrapeCity.Drawing;

    /// <summary>
    /// Gets the ILineFormat.
    /// </summary>
    internal sealed class LineFormatImpl : ILineFormat
    {
        #region Internal method

        /// <summary>
        /// Used to indicate the type of line whose status need to update.
        /// </summary>
        internal enum UpdatelineFormatType
        {
            /// <summary>
            /// Each member selects one branch of the switch in SetLineInforCore. Visible set to
            /// true also changes how the pen is obtained there.
            /// </summary>
            BeginArrowheadLength,
            BeginArrowheadStyle,
            BeginArrowheadWidth,
            DashStyle,
            EndArrowheadLength,
            EndArrowheadStyle,
            EndArrowheadWidth,
            InsetPen,
            Pattern,
            Style,
            Transparency,
            Visible,
            Weight,
        }

        #endregion

        #region Fileds and Constructors
        /// <summary>
        /// The LineFormat's shape.
        /// </summary>
        private Shape[] _shapes;

        /// <summary>
        /// Current Workbook.
        /// </summary>
        private Workbook _workbook;

        /// <summary>
        /// When true, the pen is the stroke of the shape's text format instead of the shape
        /// outline, and SetLineInforCore skips ModifyLine and OnUpdatedLine.
        /// </summary>
        private bool _isText;

        /// <summary>
        /// Supports creating LineFormat object.
        /// </summary>
        /// <param name="shapes">The specified shapes in LineFormat interface.</param>
        /// <param name="isText">TextEffects or ShapeEffects.</param>
        internal LineFormatImpl(Shape[] shapes, bool isText = false)
        {
            this._shapes = shapes;
            // The workbook supplies the theme used to resolve style-based outline pens and theme
            // line brushes. It stays null when the first shape has no worksheet drawing, and the
            // array must hold at least one shape.
            var wd = this._shapes[0].WorksheetDrawing;
            this._workbook = wd == null ? null : wd.Worksheet.Workbook;
            this._isText = isText;
        }

        /// <summary>
        /// Supports creating LineFormat object for chart.
        /// </summary>
        /// <param name="shape">The specified shape in LineFormat interface.</param>
        public LineFormatImpl(ChartElementShapeWrapper shape, Charts.ChartObject chartObject)
        {
            this._shapes = new Shape[] { shape };
            // Chart elements take the workbook from the drawing that owns the chart object, so
            // that parent and its worksheet must exist here.
            this._workbook = chartObject._parent.WorksheetDrawing.Worksheet.Workbook;
            this._isText = false;
        }

        public LineFormatImpl(ShapeProperties shapeProperties, Charts.ChartObject chartObject)
        {
            // Wraps the raw chart shape properties in a Shape so chart element lines use the same
            // code path as worksheet shapes.
            this._shapes = new[] { new ChartElementShapeWrapper(shapeProperties, chartObject) };
            this._workbook = chartObject._parent.WorksheetDrawing.Worksheet.Workbook;
            this._isText = false;
        }
        #endregion

        #region Private method

        /// <summary>
        /// Get the line object which describes how to render an outline.
        /// 
        /// Note: If there is no line property and current shape style has theme line style,
        /// we will create a new pen equal with the style line pen an return it, then we can 
        /// modify the new created line pen.
        /// </summary>
        /// <param name="shape">The specified shape.</param>
        /// <param name="isCreate">Is create forcibly.</param>
        /// <returns>A line object which describes how to render an outline.</returns>
        private Pen GetOrCreatePen(Shape shape, bool isCreate = false)
        {
            Pen pen = null;

            // Text path: the stroke lives on the text format, which GetOrCreateTextFormat is asked
            // to create only when isCreate is set.
            if (this._isText)
            {
                TextFormat textFormat = WorksheetDrawing.GetOrCreateTextFormat(shape, isCreate);

                if (isCreate)
                {
                    // A missing or hidden stroke is replaced by a 1-point solid pen in the Text1
                    // theme color, so the caller gets a visible pen to edit.
                    if (textFormat.Stroke == null || textFormat.Stroke.Visible == false)
                    {
                        textFormat.Stroke = new Pen(new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), 1);
                    }
                }

                // Without isCreate the text format may be null, and the result is then null.
                pen = textFormat == null ? null : textFormat.Stroke;
            }
            else
            {
                // With no shape properties, read mode returns null. In create mode the pen stays
                // null and the default line properties are created below.
                if (shape.ShapeProperties == null)
                {
                    if (!isCreate)
                        return null;
                }
                else if (shape.ShapeProperties._lineProperties == null)
                {
                    // With no explicit line properties, the pen is resolved from the shape style
                    // and theme, so reads reflect what is drawn even though nothing is stored on
                    // the shape yet.
                    pen = shape.ShapeProperties.GetOutlinePen(shape, this._workbook?.Theme, true, true);
                }
                else
                {
                    pen = shape.ShapeProperties._lineProperties;
                }

                // In create mode, a visible pen, whether stored or resolved from the style, is
                // returned as is. A missing or hidden pen is replaced and stored through
                // ModifyLine so that later edits persist.
                if (isCreate)
                {
                    if (pen == null)
                    {
                        pen = shape.CreateDefaultLineProperties();
                    }
                    else if (pen.Visible)
                    {
                        return pen;
                    }
                    else
                    {
                        // A hidden pen is replaced by a new 1-point, center-aligned Text1 solid
                        // pen rather than made visible, so its earlier width, dash and arrowhead
                        // settings are dropped.
                        pen = new Pen();
                        pen.Width = 1;
                        pen.Alignment = PenAlignment.Center;
                        pen.Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
                    }

                    // Stores the new pen on the shape and raises the line-updated notification
                    // before the caller edits it further.
                    shape.ModifyLine(pen);
                    shape.OnUpdatedLine();
                }
            }

            return pen;
        }

        /// <summary>
        /// Sets the shape fill to the specified pattern, the background and foreground colors
        /// can be specified by the BackColor and Foreground properties.
        /// </summary>
        /// <param name="pen">Outline color of shape.</param>
        /// <param name="type">The specified pattern type.</param>
        private void SetPatternType(ref Pen pen, PatternType type)
        {
            // An existing pattern brush keeps its colors and only its type changes.
            if (pen.Brush is PatternBrush)
            {
                ((PatternBrush)pen.Brush).presetType = type;
            }
            else
            {
                // A pen that does not yet use a pattern brush gets a new one with opaque black as
                // its scheme color and the requested preset. The pen's dash style is unset
                // afterwards.
                SchemeColor foreColor = SchemeColor.CreateArgbColor((int)0, (int)0, (int)0, (byte)0xff);

                var patternBrush = new PatternBrush();
                patternBrush.WithSchemeColor(ref foreColor);
                patternBrush.presetType = type;

                pen.Brush = patternBrush;

                pen.Unset(Pen.Attributes.DashStyle);
            }
        }

        /// <summary>
        /// Update line format infor.
        /// </summary>
        /// <param name="shape">The specified shape need to update.</param>
        /// <param name="updateType">The line format type.</param>
        /// <param name="value">The value be setted.</param>
        private void SetLineInfor(Shape shape, UpdatelineFormatType updateType, object value)
        {
            // The shape itself is changed first, then each child of a container shape receives the
            // same update recursively.
            SetLineInforCore(shape, updateType, value);

            var groupShape = shape as IShapeElementContainer;
            if (groupShape != null)
            {
                for (int i = 0, l = groupShape.Count; i < l;i ++)
                {
                    SetLineInfor(groupShape[i], updateType, value);
                }
            }
        }

        private void SetLineInforCore(Shape shape, UpdatelineFormatType updateType, object value)
        {
            // Null shapes are ignored so that the recursion over child slots can pass any entry.
            if (shape == null)
                return;

            ShapeProperties properties = shape.ShapeProperties;
            Pen pen;

            // Turning the line on starts from the existing pen without forcing creation and
            // repairs it so it shows, which keeps its width, dash and arrowhead settings.
            if (updateType == UpdatelineFormatType.Visible && Convert.ToBoolean(value))
            {
                pen = this.GetOrCreatePen(shape);

                if (pen == null)
                {
                    // With no pen at all, create mode produces a visible default pen.
                    pen = this.GetOrCreatePen(shape, true);
                }
                else if (pen.Brush == Brush.Empty)
                {
                    // Pen.NoPen is cloned before its brush is set so the static NoPen instance is
                    // not changed. Other pens with an empty brush are edited in place.
                    if (pen == Pen.NoPen)
                        pen = pen.Clone(false, false, false);

                    pen.Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
                }
                else if (!pen.Visible)
                {
                    // A pen that is still hidden is shown by giving it a Text1 brush if it has
                    // none, or by making its existing brush visible.
                    if (pen.Brush == null)
                        pen.Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
                    else if (!pen.Brush.Visible)
                        pen.Brush.Visible = true;
                }
            }
            else
            {
                // Every other update, including turning the line off, forces a pen. If none could
                // be made or the result is NoPen, a clone of NoPen is edited instead so NoPen
                // itself stays unchanged.
                pen = this.GetOrCreatePen(shape, true);

                if (pen == null || pen == Pen.NoPen)
                    pen = Pen.NoPen.Clone(false, false, false);
            }

            // Each arrowhead case edits one of these local values and assigns it back to the pen,
            // so the change reaches the pen only through that assignment.
            CustomLineEnd headEnd = pen.LineEndHead;
            CustomLineEnd tailEnd = pen.LineEndTail;

            switch (updateType)
            {
                case UpdatelineFormatType.BeginArrowheadLength:
                    headEnd.Length = (ArrowheadLength)value;
                    pen.LineEndHead = headEnd;
                    break;
                case UpdatelineFormatType.BeginArrowheadStyle:
                    headEnd.Type = (ArrowheadStyle)value;
                    pen.LineEndHead = headEnd;
                    break;
                case UpdatelineFormatType.BeginArrowheadWidth:
                    headEnd.Width = (ArrowheadWidth)value;
                    pen.LineEndHead = headEnd;
                    break;
                case UpdatelineFormatType.DashStyle:
                    // Dash styles are applied on a solid brush. A missing brush becomes Text1, and
                    // any other brush type is replaced by a solid brush of its GetColor() result.
                    if (pen.Brush == null)
                    {
                        pen.Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
                    }
                    else if (pen.Brush is SolidColorBrush == false)
                    {
                        pen.Brush = new SolidColorBrush(pen.Brush.GetColor());
                    }
                    pen.DashStyle = (DashStyle)value;
                    break;
                case UpdatelineFormatType.EndArrowheadLength:
                    tailEnd.Length = (ArrowheadLength)value;
                    pen.LineEndTail = tailEnd;
                    break;
                case UpdatelineFormatType.EndArrowheadStyle:
                    tailEnd.Type = (ArrowheadStyle)value;
                    pen.LineEndTail = tailEnd;
                    break;
                case UpdatelineFormatType.EndArrowheadWidth:
                    tailEnd.Width = (ArrowheadWidth)value;
                    pen.LineEndTail = tailEnd;
                    break;
                case UpdatelineFormatType.InsetPen:
                    // true maps to Inset and false maps to Center. The InsetPen getter reports
                    // true only for Inset.
                    pen.Alignment = (bool)value ? PenAlignment.Inset : PenAlignment.Center;
                    break;
                case UpdatelineFormatType.Pattern:
                    this.SetPatternType(ref pen, (PatternType)value);
                    break;
                case UpdatelineFormatType.Style:
                    pen.Style = (LineStyle)value;
                    break;
                case UpdatelineFormatType.Transparency:
                    Brush brush = pen.Brush;
                    // With no brush, one is built from the shape style's line reference. The theme
                    // pen chosen is idx modulo the pen count, so idx 5 with 3 pens uses pens[2],
                    // recolored with the reference color. This path needs a workbook and a shape
                    // style.
                    if (brush == null)
                    {
                        int idx = shape.ShapeProperties._shapeStyle._lineRef._idx;
                        Pen[] pens = _workbook.Theme.EffectScheme._c;
                        brush = pens[idx % pens.Length].Brush.WithSchemeColor(ref shape.ShapeProperties._shapeStyle._lineRef._color);
                        pen.Brush = brush;
                    }
                    // The Transparency setter has already limited value to the range 0 to 1.
                    pen.Brush.Transparency = (double)value;
                    break;
                case UpdatelineFormatType.Visible:
                    pen.Visible = (bool)value;
                    break;
                case UpdatelineFormatType.Weight:
                    // value arrives boxed as a double, so it must be unboxed as double before
                    // narrowing to float.
                    pen.Width = (float)(double)value;
                    break;
                default:
                    break;
            }

            // Only shape outlines are passed to ModifyLine and OnUpdatedLine. Text strokes are
            // never written back here.
            if (this._isText == false)
            {
                shape.ModifyLine(pen);

                shape.OnUpdatedLine();
            }

            // Group shapes also push the same update to each child through SetLineInfor.
            var groupShape = shape as GroupShape;
            if (groupShape != null)
            {
                var items = groupShape._childShapes._innerArray;
                for (int i = 0, l = groupShape._childShapes._size; i < l; i++)
                {
                    this.SetLineInfor(items[i], updateType, value);
                }
            }
        }

        private void SetLineInfor(UpdatelineFormatType updateType, object value)
        {
            // Reading _shapes[0] before the loop means the array must hold at least one shape. The
            // do-while then visits indexes 0 to Length-1 in order.
            Shape shape = _shapes[0];

            int l = _shapes == null ? 0 : _shapes.Length;
            int i = 0;

            do
            {
                // For text updates, shapes that do not support text are skipped. Shape updates
                // apply to all shapes.
                if (_isText == false || shape.IsSupportedText())
                {
                    shape.NotifyUI(false, true, true);
                    SetLineInfor(shape, updateType, value);
                    // The painting layout cache is cleared before the closing NotifyUI so the next
                    // paint uses the changed pen.
                    shape.ClearCachePaintingLayout();
                    shape.NotifyUI(true, true, true);
                }

                if (++i >= l)
                {
                    break;
                }

                shape = _shapes[i];
            }
            while (true);
        }

        #endregion

        #region Implements ILineFormat

        /// <summary>
        /// Gets a value that represents the BackColor of the LineFormat.
        /// </summary>
        public IColorFormat BackColor
        {
            get
            {
                // Same construction as ForeColor except for the last argument, which is false here
                // and true there.
                return new ColorFormatImpl(_shapes, false, this._isText, false);
            }
        }

        /// <summary>
        /// Gets or sets the length of the beginning of the line.
        /// </summary>
        public ArrowheadLength BeginArrowheadLength
        {
            get
            {
                // Reads the first shape's pen without creating one. Medium is reported when the
                // shape has no pen.
                Shape shape = this._shapes[0];
                Pen pen = this.GetOrCreatePen(shape);

                if (pen != null)
                {
                    return pen.LineEndHead.Length;
                }
                else
                {
                    return ArrowheadLength.Medium;
                }
            }

            set
            {
                SetLineInfor(UpdatelineFormatType.BeginArrowheadLength, value);
            }
        }

        /// <summary>
        /// Gets or sets the style of the arrowhead at the beginning of a line.
        /// </summary>
        public ArrowheadStyle BeginArrowheadStyle
        {
            get
            {
                Shape shape = this._shapes[0];
                // With no pen the beginning arrowhead reports None.
                Pen pen = this.GetOrCreatePen(shape);

                if (pen != null)
                {
                    return pen.LineEndHead.Type;
                }
                else
                {
                    return ArrowheadStyle.None;
                }
            }

            set
            {
                SetLineInfor(UpdatelineFormatType.BeginArrowheadStyle, value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the arrowhead at the beginning of a line.
        /// </summary>
        public ArrowheadWidth BeginArrowheadWidth
        {
            get
            {
                Shape shape = this._shapes[0];
                Pen pen = this.GetOrCreatePen(shape);

                if (pen != null)
                {
                    return pen.LineEndHead.Width;
                }
                else
                {
                    return ArrowheadWidth.Medium;
                }
            }

            set
            {
                SetLineInfor(UpdatelineFormatType.BeginArrowheadWidth, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that represents the dash style.
        /// </summary>
        public DashStyle DashStyle
        {
            get
            {
                Shape shape = this._shapes[0];
                Pen pen = this.GetOrCreatePen(shape);

                // A missing pen reads as a solid line.
                var dashStyle = pen != null ? pen.DashStyle : DashStyle.Solid;

                return dashStyle;
            }

            set
            {
                // Custom dash styles are ignored by the setter, so only preset styles are applied.
                if (value != DashStyle.Custom)
                    SetLineInfor(UpdatelineFormatType.DashStyle, value);
            }
        }

        /// <summary>
        /// Gets or sets the length of the end of the line.
        /// </summary>
        public ArrowheadLength EndArrowheadLength
        {
            get
            {
                Shape shape = this._shapes[0];
                Pen pen = this.GetOrCreatePen(shape);

                if (pen != null)
                {
                    return pen.LineEndTail.Length;
                }
                else
                {
                    return ArrowheadLength.Medium;
                }
            }

            set
            {
                SetLineInfor(UpdatelineFormatType.EndArrowheadLength, value);
            }
        }

        /// <summary>
        /// Gets or sets the style of the arrowhead at the end of a line.
        /// </summary>
        public ArrowheadStyle EndArrowheadStyle
        {
            get
            {
                Shape shape = this._shapes[0];
                // With no pen the ending arrowhead reports None.
                Pen pen = this.GetOrCreatePen(shape);

                if (pen != null)
                {
                    return pen.LineEndTail.Type;
                }
                else
                {
                    return ArrowheadStyle.None;
                }
            }

            set
            {
                SetLineInfor(UpdatelineFormatType.EndArrowheadStyle, value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the arrowhead at the end of a line.
        /// </summary>
        public ArrowheadWidth EndArrowheadWidth
        {
            get
            {
                Shape shape = this._shapes[0];
                Pen pen = this.GetOrCreatePen(shape);

                if (pen != null)
                {
                    return pen.LineEndTail.Width;
                }
                else
                {
                    return ArrowheadWidth.Medium;
                }
            }

            set
            {
                SetLineInfor(UpdatelineFormatType.EndArrowheadWidth, value);
            }
        }

        /// <summary>
        /// Gets a value that represents the forecolor of the LineFormat.
        /// </summary>
        public IColorFormat ForeColor
        {
            get
            {
                return new ColorFormatImpl(_shapes, false, this._isText, true);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether line pattern elements overlap due to an inset effect.
        /// </summary>
        public bool InsetPen
        {
            get
            {
                Shape shape = this._shapes[0];
                Pen pen = this.GetOrCreatePen(shape);

                // A missing pen reads as not inset.
                return pen != null && pen.Alignment == PenAlignment.Inset;
            }

            set
            {
                SetLineInfor(UpdatelineFormatType.InsetPen, value);
            }
        }

        /// <summary>
        /// Gets or sets the pattern used to display the line.
        /// </summary>
        public PatternType Pattern
        {
            get
            {
                // A line whose brush is not a PatternBrush, or that has no pen, reports
                // Unspecified.
                Pen pen = this.GetOrCreatePen(_shapes[0]);
                if (pen != null)
                {
                    PatternBrush brush = pen.Brush as PatternBrush;
                    if (brush != null)
                    {
                        return brush.presetType;
                    }
                }
                return PatternType.Unspecified;
            }

            set
            {
                SetLineInfor(UpdatelineFormatType.Pattern, value);
            }
        }

        /// <summary>
        /// Gets a value that represents the Style of the LineFormat.
        /// </summary>
        public LineStyle Style
        {
            get
            {
                Shape shape = this._shapes[0];
                Pen pen = this.GetOrCreatePen(shape);
                if (pen != null)
                {
                    // A missing pen reads as Single.
                    return pen.Style;
                }
                return LineStyle.Single;
            }

            set
            {
                SetLineInfor(UpdatelineFormatType.Style, value);
            }
        }

        private double GetTransparency(Brush brush, int index = 0)
        {
            var color = SchemeColor.Default;

            if (brush is SolidColorBrush)
            {
                color = (brush as SolidColorBrush).Color;
            }
            else if (brush is GradientBrush)
            {
                var gb = brush as GradientBrush;
                color = gb.Stops[index].Color;
            }

            return color.InternalAlpha;
        }

        /// <summary>
        /// Gets or sets value that represents the transparency of the LineFormat.
        /// </summary>
        public double Transparency
        {
            get
            {
                Shape shape = this._shapes[0];
                Pen pen = this.GetOrCreatePen(shape);
                if (pen != null && pen.Brush != null)
                {
                    // Transparency is read from the pen's brush. It is 0 when there is no pen or
                    // no brush.
                    return pen.Brush.Transparency;
                }
                return 0;
            }
            set
            {
                // Values outside 0 to 1, and NaN, fail this test and are ignored rather than
                // clamped.
                if (!(value >= 0 && value <= 1))
                    return;
                SetLineInfor(UpdatelineFormatType.Transparency, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the line is visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                var shape = this._shapes[0];
                Pen pen = null;
                // Unlike the other getters, this reads the text stroke directly or asks the shape
                // for its resolved outline pen with the worksheet theme. A null or empty brush
                // counts as invisible before pen.Visible is checked.
                if (_isText)
                {
                    TextFormat textFormat = WorksheetDrawing.GetOrCreateTextFormat(shape, false);
                    pen = textFormat == null ? null : textFormat.Stroke;
                }
                else
                {
                    var wd = shape.WorksheetDrawing;
                    pen = shape.GetOutlinePen(
                        shape,
                        wd == null ? null : wd.Worksheet._workbook.Theme,
                        true,
                        false
                        );
                }
                if (pen == null || pen.Brush == null || pen.Brush == Brush.Empty)
                {
                    return false;
                }
                else
                {
                    return pen.Visible;
                }
            }
            set
            {
                SetLineInfor(UpdatelineFormatType.Visible, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that represents the width of the LineFormat, in points.
        /// </summary>
        public double Weight
        {
            get
            {
                Shape shape = this._shapes[0];
                Pen pen = this.GetOrCreatePen(shape);
                // Width counts only when it is explicitly set on the pen. Otherwise the default of
                // 1 point is reported.
                if (pen != null && pen.IsSet(Pen.Attributes.Width))
                {
                    return pen.Width;
                }
                return 1;
            }
            set
            {
                // Negative weights are ignored, while 0 is accepted.
                if (value >= 0)
                    SetLineInfor(UpdatelineFormatType.Weight, value);
            }
        }
        #endregion
    }
}
