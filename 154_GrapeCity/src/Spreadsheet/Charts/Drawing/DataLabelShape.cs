/*
 * Positions one chart data label. The label is a container shape holding a text box child and,
 * optionally, a legend-key symbol child, and it keeps the chart, series and point indexes it
 * belongs to. Layout serves non-pie charts: it measures the text within a size limit, places the
 * box around the data point's rectangle by label position, applies any manual layout offset, then
 * clamps to the point, the plot area or the chart. LayoutPie does the same around a pie sector,
 * using the sector's mid-angle. Both methods write the container bounds, the child bounds relative
 * to the container, and the callout pointer adjustments. LineHeight should hold a value before
 * either runs so the symbol can be centred on the first text line.
 */
using System;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    /// <summary>
    /// One label of one data point; the debugger shows its Name and the text of its text box.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name}: {TextDocument.Text}")]
    // 数据标志
    internal class DataLabelShape : ChartElementShape
    {
        /// <summary>
        /// Values for the revertDir argument of Layout: no change, negate the manual X offset, or
        /// negate the manual Y offset.
        /// </summary>
        internal const int REVERT_MANUAL_NONE = 0;
        internal const int REVERT_MANUAL_X = 1;
        internal const int REVERT_MANUAL_Y = 2;
        /// <summary>
        /// Gap between the data point and the label. Layout multiplies it by the zoom and DPI
        /// scale, while LayoutPie adds it unscaled to the pie radius.
        /// </summary>
        internal const double PADDING = 5;
        /// <summary>
        /// In Layout, a callout tip is aimed this many scaled paddings inside the data point edge
        /// unless the chart sticks callouts on the edge. With a padding of 5 at scale 1, the tip
        /// sits 18 units in.
        /// </summary>
        const double CALLOUT_RATIO = 3.6;

        /// <summary>
        /// Chart, series and point indexes are fixed at construction and handed unchanged to the
        /// instance made by CreateInstance.
        /// </summary>
        private int _chartIndex;
        private int _seriesIndex;
        private int _dataPointIndex;
        /// <summary>
        /// Optional legend-key symbol drawn left of the text. When it is null, no symbol space or
        /// extra gap is reserved during layout.
        /// </summary>
        private ChartElementShape _symbolShape;
        /// <summary>
        /// Text box child that carries the text body, rotation and callout geometry. Layout
        /// measures and sizes it, and GetAbsoluteRect reports its rectangle.
        /// </summary>
        private ChartElementShape _textShape;

        internal double SymbolWidth;
        /// <summary>
        /// Height of one text line. Both layout methods use it to centre the symbol vertically on
        /// the first line.
        /// </summary>
        internal double LineHeight;

        /// <summary>
        /// 获取或设置数据标志的位置。
        /// </summary>
        internal DataLabelPosition DataLabelPosition { get; set; }

        /// <summary>
        /// Side of the data point the label was laid out against, stored by Layout from its
        /// position argument.
        /// </summary>
        internal Position AnchorPosition { get; set; }

        /// <summary>
        /// 获取或设置引导线。
        /// </summary>
        internal LeaderLineShape LeaderLineShape { get; set; }

        /// <summary>
        /// Used by CreateInstance. It adopts the given text shape as its child instead of building
        /// one, and skips the body-property setup done by the public constructor.
        /// </summary>
        private DataLabelShape(ChartElementShape textShape, int chartIndex, int seriesIndex, int valueIndex) : base(null,
            GetAutoShapeType(textShape.ShapeProperties), ChartElement.DataLabel)
        {
            _textShape = textShape;
            InsertChild(textShape, -1, true);
            _chartIndex = chartIndex;
            _seriesIndex = seriesIndex;
            _dataPointIndex = valueIndex;
            _showAdjustHandlers = true;
        }

        /// <summary>
        /// Builds the text box from the shape properties and text document, sets up its body
        /// properties, and adds it as the first child, before any symbol.
        /// </summary>
        public DataLabelShape(ShapeProperties spPr, TextDocument txDoc, int chartIndex, int seriesIndex, int valueIndex)
            : base(null, GetAutoShapeType(spPr), ChartElement.DataLabel)
        {
            // 创建文本框
            ChartElementShape textShape = new ChartElementShape(spPr, GetAutoShapeType(spPr), ChartElement.None);
            textShape._txBody = txDoc;
            // Without body properties, a wrapping default is created, so every later read of
            // BodyProperties finds an object.
            if (txDoc.BodyProperties == null)
            {
                // 如果没有文本框属性则创建一个默认的文本属性
                TextBodyProperties textBodyProperties = new TextBodyProperties();
                textBodyProperties.WrapText = true;
                txDoc.BodyProperties = textBodyProperties;
            } 
            else if (txDoc.BodyProperties.VerticalText == TextOrientation.Vertical)
            {
                // Vertical text is drawn by turning the whole text shape a quarter turn; the body
                // itself is left as is.
                textShape.ShapeProperties._transform2D.Rotation = 90;
            }
            else if(!txDoc.BodyProperties.IsRotationUnset)
            {
                // A set body rotation is moved onto the shape transform and cleared on the body.
                // The text is then laid out unrotated, and the angle is applied once, by the
                // shape.
                textShape.ShapeProperties._transform2D.Rotation = txDoc.BodyProperties.Rotation;
                txDoc.BodyProperties.Rotation = 0;
            }
            _textShape = textShape;
            InsertChild(textShape, -1, true);
            // An unset vertical overflow becomes Ellipsis, so text taller than the box is cut
            // rather than spilling out.
            if (txDoc.BodyProperties.VerticalOverflow == TextBodyProperties.UnsetOverflow)
            {
                txDoc.BodyProperties.VerticalOverflow = GrapeCity.Drawing.TextOverflowType.Ellipsis;
            }

            _chartIndex = chartIndex;
            _seriesIndex = seriesIndex;
            _dataPointIndex = valueIndex;
            _showAdjustHandlers = true;
        }

        /// <summary>
        /// Read-only views of the indexes passed to the constructor.
        /// </summary>
        internal int SeriesIndex
        {
            get { return _seriesIndex; }
        }

        internal int DataPointIndex
        {
            get { return _dataPointIndex; }
        }

        internal int ChartIndex
        {
            get { return _chartIndex; }
        }

        /// <summary>
        /// 获取或设置款数据标识图形
        /// </summary>
        internal ChartElementShape SymbolShape
        {
            get { return _symbolShape; }
            // Each assignment also adds the new value as a child of this label, so the symbol is
            // laid out and drawn with it.
            set
            {
                _symbolShape = value;
                AddChild(_symbolShape);
            }
        }

        /// <summary>
        /// Fills a copy of this label with its layout state. The cast throws InvalidCastException
        /// if other is not a DataLabelShape. The symbol is also added as a child of the copy. The
        /// text shape and indexes come from CreateInstance, not from here.
        /// </summary>
        internal override void CopyTo(Shape other, bool direct = false)
        {
            var o = (DataLabelShape)other;
            o.AnchorPosition = this.AnchorPosition;
            o.DataLabelPosition = this.DataLabelPosition;
            o.LeaderLineShape = this.LeaderLineShape;
            o.BoundsCore = this.BoundsCore;
            if (_symbolShape != null)
            {
                o._symbolShape = _symbolShape;
                o.AddChild(_symbolShape);
            }
        }

        /// <summary>
        /// Creates the target for copying. It hands over the existing text shape and the three
        /// indexes through the private constructor.
        /// </summary>
        private protected override DrawingObject CreateInstance()
        {
            return new DataLabelShape(_textShape, _chartIndex, _seriesIndex, _dataPointIndex);
        }

        internal ChartElementShape TextShape
        {
            get { return _textShape; }
        }

        /// <summary>
        /// Unspecified shape types fall back to Rectangle, so the container and text box always get
        /// a concrete geometry.
        /// </summary>
        private static AutoShapeType GetAutoShapeType(ShapeProperties spPr)
        {
            var autoShapeType = spPr._autoShapeType;
            if (autoShapeType == AutoShapeType.Unspecified)
            {
                return AutoShapeType.Rectangle;
            }
            return autoShapeType;
        }

        /// <summary>
        /// Loads the built-in properties for this container's own auto shape type, not the text
        /// box's.
        /// </summary>
        private protected override void GetBuiltInShapeProperties()
        {
            Shape.GetBuiltinShapeProperties(_shapeProperties._autoShapeType, _shapeProperties, false, true);
        }

        /// <summary>
        /// 数据标志文本的布局。
        /// </summary>
        /// <param name="labelPos">数据标志的位置。</param>
        /// <param name="dataPointRect">数据点的矩形区域。</param>
        /// <param name="limitSize">限制文本框的大小（如果高度小于等于 0 则以绘图区为限）。</param>
        /// <param name="cumulativePadding">套叠之前的填充的累加值。</param>
        /// <param name="revertDir">需要对手动布局偏移取反的方向（REVERT_MANUAL_X 或 REVERT_MANUAL_Y）。</param>
        internal bool Layout(ChartPaintingContext context, IDrawingContext drawingContext, Chart chart, DataLabelPosition labelPos, Rectangle dataPointRect, Position position, // [Bug 102442]
            Size limitSize, ManualLayout translateLayout, double cumulativePadding = 0, int revertDir = REVERT_MANUAL_NONE)
        {
            // Layout works in pixel coordinates around dataPointRect. It measures the text, picks
            // a top-left point from labelPos and position, applies the manual layout, clamps, and
            // finally stores BoundsCore relative to the plot area. Its only return is true.
            Rectangle plotBounds = context.PlotAreaRect;

            bool isLimitedByPlotArea = limitSize.Height <= 0; // 聚类百分比图“Data Label”最大宽高不能超过PlotArea 7_8docs\Defect_ID_List\Defect_ID_List.md 139521
            double rotate = _textShape.Rotation;//标签角度顺时针为正
            // A non-positive height means the caller gives no limit, so the plot height is used
            // instead; the caller's width limit still applies.
            if (isLimitedByPlotArea)
            {
                limitSize.Height = plotBounds.Height;
            }
            // Example: cumulativePadding 2 at a scale of 1.5 gives padding (5 + 2) × 1.5 = 10.5. A
            // 200 × 100 limit then shrinks by 21 to 179 × 79.
            double padding = (PADDING + cumulativePadding) * Utils.ZoomScaleIncludeDpi(drawingContext);
            double doublePadding = padding * 2;
            limitSize = new Size(limitSize.Width - doublePadding, limitSize.Height - doublePadding);
            // Padding larger than the limit would leave a zero or negative size, so a tiny
            // positive size is kept for measuring.
            if (limitSize.Height <= 0) limitSize.Height = 0.00001;
            if (limitSize.Width <= 0) limitSize.Width = 0.00001;

            // Data and the text box's built-in properties are refreshed first, so GetAutoSize
            // measures with current fonts and insets.
            EnsureData();
            Shape.GetBuiltinShapeProperties(_textShape._shapeProperties._autoShapeType, _textShape._shapeProperties, false, true);

            Size autoSize;

            if (rotate == 0)
            {
                // Unrotated text is measured directly against the shrunk limit.
                autoSize = _textShape.GetAutoSize(drawingContext, context.Worksheet.Drawing, limitSize);//TextBox自身自动大小
            }
            else
            {
                // Measuring happens in the text's own unrotated frame. At a quarter turn the limit
                // swaps width and height; at other angles it becomes the bounding box of the
                // rotated limit.
                if (rotate == 90 || rotate == -90)
                {
                    limitSize = new Size(limitSize.Height, limitSize.Width);
                }
                else
                {
                    limitSize = GetRotatedRectangle(new Rectangle(default(Point), limitSize), rotate).Size;
                }
                autoSize = _textShape.GetAutoSize(drawingContext, context.Worksheet.Drawing, limitSize); // 聚类百分比图“Data Label”最大宽高不能超过PlotArea 7_8docs\Defect_ID_List\Defect_ID_List.md 139521
            }

            // A null manual layout means automatic placement. translateLayoutIsEmpty is also true
            // when a layout exists but gives neither X nor Y.
            bool autoLayout = translateLayout == null;
            // A manual layout makes the stored position Unspecified, so later logic no longer treats
            // this label as auto-placed.
            DataLabelPosition = autoLayout ? labelPos : DataLabelPosition.Unspecified;
            // AnchorPosition keeps the caller's side even when a manual layout clears
            // DataLabelPosition.
            AnchorPosition = position;
            bool translateLayoutIsEmpty = autoLayout || (double.IsNaN(translateLayout._x) && double.IsNaN(translateLayout._y));
            double originX;
            double originY;
            Size dataLabelTextRectSize;
            // originX and originY collect the manual offset, and dataLabelTextRectSize holds the
            // unrotated text box size. In automatic mode these are zero and the measured size.
            if (autoLayout)
            {
                originX = originY = 0;
                dataLabelTextRectSize = autoSize;
            }
            else
            {
                // The plot bounds are converted against the plot area shape's bounds, and the
                // manual layout is resolved against the result.
                var plotAreaRect = plotBounds.ToFractionOf(context.ChartShape.PlotAreaShape.BoundsCore);
                var relativeRect = translateLayout.Calculate(plotAreaRect);
                // With neither X nor Y there is no offset. The measured size is kept unless a
                // width is given.
                if (double.IsNaN(relativeRect.X) && double.IsNaN(relativeRect.Y))
                {
                    originX = originY = 0;
                    if (double.IsNaN(translateLayout._w))
                    {
                        dataLabelTextRectSize = autoSize;
                    }
                    else
                    {
                        // Without X or Y, the resolved right and bottom edges serve directly as
                        // width and height.
                        dataLabelTextRectSize = new Size(relativeRect.Right, relativeRect.Bottom);//仅指定了W 在本坐标系中的右、下边界
                    }
                }
                else
                {
                    // revertDir flips the sign of one offset, so a caller can mirror the manual
                    // offset along X or along Y.
                    originX = double.IsNaN(relativeRect.X) ? 0 : (revertDir == REVERT_MANUAL_X ? -relativeRect.X : relativeRect.X);//X/Y偏移
                    originY = double.IsNaN(relativeRect.Y) ? 0 : (revertDir == REVERT_MANUAL_Y ? -relativeRect.Y : relativeRect.Y);
                    // When only one of width and height is given, the measured size is kept for
                    // the other.
                    if (double.IsNaN(translateLayout._w) || double.IsNaN(translateLayout._h))
                    {
                        dataLabelTextRectSize = autoSize;
                        if (!double.IsNaN(translateLayout._w))
                        {
                            dataLabelTextRectSize.Width = translateLayout.GetWidth(ref relativeRect);
                        }

                        if (!double.IsNaN(translateLayout._h))
                        {
                            dataLabelTextRectSize.Height = translateLayout.GetHeight(ref relativeRect);
                        }
                    }
                    else
                    {
                        // With both given, the manual size replaces the measured size entirely.
                        dataLabelTextRectSize = new Size(translateLayout.GetWidth(ref relativeRect), translateLayout.GetHeight(ref relativeRect));
                    }
                }
            }


            // The symbol's current bounds give its size; without a symbol both values stay zero.
            var ss = SymbolShape;
            double symbolWidth;
            double symbolHeight;
            if (ss != null)
            {
                Rectangle symbolRect = ss.BoundsCore;
                symbolWidth = symbolRect.Width;
                symbolHeight = symbolRect.Height;
            }
            else
            {
                symbolWidth = symbolHeight = 0;
            }

            // rotatedRect is the bounding box of the text box rotated within its own frame at the
            // origin. Its Left and Top may be negative, and subtracting them below moves that box
            // so its visible corner lands on the chosen point.
            Rectangle rotatedRect =
                GetRotatedRectangle(new Rectangle(default(Point), dataLabelTextRectSize), rotate); // 对于文本最大宽高的占用空间（考虑点的外接范围）
            Rectangle oldRect =
                new Rectangle(default(Point), dataLabelTextRectSize);
            // oldRect keeps only the size of the rotated box, then grows to reserve room for the
            // symbol.
            oldRect = GetRotatedRectangle(oldRect, rotate);
            oldRect = new Rectangle(default(Point), oldRect.Size);
            double additionWidth = 0;
            if (ss != null)
            {
                // A symbol adds a 10-unit gap, which only the Left and Right positions use.
                additionWidth = 10;
                var body = _textShape.TextDocument.BodyProperties;
                // The symbol sits left of the text origin, past the left inset, and is centred on
                // the first line using LineHeight.
                double symbolX = -body.InsetLeft - symbolWidth;
                double symbolY = body.InsetTop + (LineHeight - symbolHeight) / 2;
                ss.BoundsCore = new Rectangle(symbolX, symbolY, symbolX + symbolWidth, symbolY + symbolHeight);
                oldRect.Width = oldRect.Width + symbolWidth + body.InsetLeft; // 加上 Symbol 的宽度
                // The height is the larger of symbol and text, so a tall symbol still fits.
                oldRect.Height = Math.Max(symbolHeight, oldRect.Height);
            }

            // From here, dataLabelSize is the unrotated text size used for the final bounds.
            // dataLabelTextRectSize is the rotated size plus the symbol, used for alignment.
            var dataLabelSize = dataLabelTextRectSize;
            dataLabelTextRectSize = oldRect.Size;
            bool clampToDataPoint = false;
            double x;
            double y;

            // Each case picks the top-left of the label's rotated box around dataPointRect. Left,
            // Right, Top and Bottom place it outside; Center centres it; InsideEnd and InsideBase
            // place it inside an edge.
            switch (labelPos)
            {
                case DataLabelPosition.Left:
                    // Example: a point at X 100, padding 5, a 40-wide label, no symbol and no
                    // rotation gives x = 100 - 5 - 40 - 0 - 0 = 55.
                    x = dataPointRect.X - padding - dataLabelTextRectSize.Width - additionWidth - rotatedRect.Left;
                    y = dataPointRect.Y + ((dataPointRect.Height - dataLabelTextRectSize.Height) / 2) - rotatedRect.Top;
                    break;
                case DataLabelPosition.Right:
                    x = dataPointRect.Right + padding + additionWidth - rotatedRect.Left;
                    y = dataPointRect.Y + ((dataPointRect.Height - dataLabelTextRectSize.Height) / 2) - rotatedRect.Top;
                    break;
                case DataLabelPosition.Top:
                    x = dataPointRect.X + ((dataPointRect.Width - dataLabelTextRectSize.Width) / 2) - rotatedRect.Left;
                    // The label's bottom sits padding above the point's top, with its centre over
                    // the point's centre.
                    y = dataPointRect.Y - padding - dataLabelTextRectSize.Height - rotatedRect.Top;
                    break;
                case DataLabelPosition.Bottom:
                    x = dataPointRect.X + ((dataPointRect.Width - dataLabelTextRectSize.Width) / 2) - rotatedRect.Left;
                    y = dataPointRect.Bottom + padding - rotatedRect.Top;
                    break;
                case DataLabelPosition.Center:
                    x = dataPointRect.X + ((dataPointRect.Width - dataLabelTextRectSize.Width) / 2) - rotatedRect.Left;
                    y = dataPointRect.Y + ((dataPointRect.Height - dataLabelTextRectSize.Height) / 2) - rotatedRect.Top;
                    // With a manual layout, a centred label moves only half of its offset along
                    // the axis named by position. An automatic centred label is clamped into the
                    // point later.
                    if (!autoLayout)
                    {
                        switch (position)
                        {
                            case Position.Bottom:
                            case Position.Top:
                                originY = originY / 2;
                                break;
                            case Position.Right:
                            case Position.Left:
                                originX = originX / 2;
                                break;
                        }
                    }
                    else
                    {
                        clampToDataPoint = true;
                    }
                    break;
                case DataLabelPosition.InsideEnd:
                case DataLabelPosition.InsideBase:
                    Position insidePosition = position;
                    // InsideBase mirrors the side: Top becomes Bottom, Bottom becomes Top, Left
                    // becomes Right, and any other value becomes Left. Position.InnerBase is
                    // therefore only reached through InsideEnd.
                    if (labelPos == DataLabelPosition.InsideBase)
                    {
                        switch (position)
                        {
                            case Position.Top:
                                insidePosition = Position.Bottom;
                                break;
                            case Position.Bottom:
                                insidePosition = Position.Top;
                                break;
                            case Position.Left:
                                insidePosition = Position.Right;
                                break;
                            default:
                                insidePosition = Position.Left;
                                break;
                        }
                    }
                    if (translateLayoutIsEmpty)
                    {
                        switch (insidePosition)
                        {
                            // InnerBase places the label in the bottom-left corner inside the
                            // point. When the caller set a limit and the point is too short, the
                            // label's top is held at the top edge plus padding.
                            case Position.InnerBase:
                                x = dataPointRect.X + padding;
                                y = dataPointRect.Bottom - padding - dataLabelTextRectSize.Height;
                                if (!isLimitedByPlotArea && y < dataPointRect.Top + padding)
                                {
                                    y = dataPointRect.Top + padding;
                                }
                                break;
                            case Position.Top:
                                x = dataPointRect.X + ((dataPointRect.Width - dataLabelTextRectSize.Width) / 2) - rotatedRect.Left;
                                y = dataPointRect.Y + padding - rotatedRect.Top;
                                break;
                            case Position.Bottom:
                                x = dataPointRect.X + ((dataPointRect.Width - dataLabelTextRectSize.Width) / 2) - rotatedRect.Left;
                                y = dataPointRect.Bottom - padding - dataLabelTextRectSize.Height - rotatedRect.Top;
                                break;
                            case Position.Left:
                                x = dataPointRect.X + padding - rotatedRect.Left;
                                y = dataPointRect.Y + ((dataPointRect.Height - dataLabelTextRectSize.Height) / 2) - rotatedRect.Top;
                                break;
                            default:
                                x = dataPointRect.Right - padding - dataLabelTextRectSize.Width - rotatedRect.Left;
                                y = dataPointRect.Y + ((dataPointRect.Height - dataLabelTextRectSize.Height) / 2) - rotatedRect.Top;
                                break;
                        }
                        // Only automatic inside labels are clamped into the point afterwards.
                        clampToDataPoint = autoLayout;
                    }
                    else
                    {
                        // With a manual offset, x and y start at the middle of the chosen edge of
                        // the point, and the offset is added from there.
                        switch (insidePosition)
                        {
                            case Position.Top:
                                x = dataPointRect.X + (dataPointRect.Width / 2);
                                y = dataPointRect.Y;
                                break;
                            case Position.Bottom:
                                x = dataPointRect.X + (dataPointRect.Width / 2);
                                y = dataPointRect.Bottom;
                                break;
                            case Position.Left:
                                x = dataPointRect.X;
                                y = dataPointRect.Y + (dataPointRect.Height / 2);
                                break;
                            default:
                                x = dataPointRect.Right;
                                y = dataPointRect.Y + (dataPointRect.Height / 2);
                                break;
                        }
                    }
                    break;
                default:
                    // Any other label position puts the label outside the side named by position,
                    // starting from the centre of that edge.
                    switch (position)
                    {
                        case Position.Left:
                            x = dataPointRect.X - padding - rotatedRect.Width - rotatedRect.Left;
                            y = dataPointRect.CenterY;
                            break;
                        case Position.Right:
                            x = dataPointRect.Right + padding - rotatedRect.Left;
                            y = dataPointRect.CenterY;
                            break;
                        case Position.Bottom:
                            x = dataPointRect.CenterX;
                            y = dataPointRect.Bottom + padding - rotatedRect.Top;
                            break;
                        default:
                            x = dataPointRect.CenterX;
                            y = dataPointRect.Y - padding - rotatedRect.Height - rotatedRect.Top;
                            break;
                    }
                    // Without an offset, the label is centred across the edge by moving it back by
                    // half its size.
                    if (translateLayoutIsEmpty)
                    {
                        if (position == Position.Bottom || position == Position.Top)
                        {
                            // 无 translateLayout 时，Top、Bottom将标签中心点移动标签宽度/2以保持与扇区双向居中
                            x = x - dataLabelTextRectSize.Width / 2 - rotatedRect.Left;
                        }
                        else
                        {
                            y = y - dataLabelTextRectSize.Height / 2 - rotatedRect.Top;
                        }
                    }
                    else
                    {
                        // With an offset, the centring goes into the offset instead. Bottom also
                        // negates the Y offset and Left negates the X offset.
                        switch (position)
                        {
                            case Position.Top:
                                originX = originX - dataLabelTextRectSize.Width / 2;
                                break;
                            case Position.Bottom:
                                originX = originX - dataLabelTextRectSize.Width / 2;
                                originY = -originY;
                                break;
                            case Position.Left:
                                originX = -originX;
                                originY = originY - dataLabelTextRectSize.Height / 2;
                                break;
                            case Position.Right:
                                originY = originY - dataLabelTextRectSize.Height / 2;
                                break;
                        }
                    }
                    break;
            }
            // Edge mode makes the offset an absolute coordinate that replaces the computed one;
            // other modes add it to the computed one.
            if (!translateLayoutIsEmpty)
            {
                if (translateLayout._xMode == LayoutMode.Edge)
                {
                    x = originX;
                }
                else
                {
                    x += originX;
                }
                if (translateLayout._yMode == LayoutMode.Edge)
                {
                    y = originY;
                }
                else
                {
                    y += originY;
                }
            }
            // The text box shifts right by the inset and symbol width, leaving the symbol's space
            // on its left.
            if (ss != null)
            {
                TextBodyProperties body = _textShape.TextDocument.BodyProperties;
                x = x + body.InsetLeft + symbolWidth;
            }

            // width and height hold the right and bottom edges, not sizes, until the Rectangle is
            // built.
            double width = x + dataLabelSize.Width;
            double height = y + dataLabelSize.Height;

            // newRect is the rotated footprint; the clamps below test it for overflow.
            var newRect = GetRotatedRectangle(new Rectangle(x, y, width, height), rotate);

            // Bug 102442 Data label compresses when series name is too long.
            // Center的情况，不在插值框内部就移动，X Y
            if (clampToDataPoint)
            {
                // Automatic centred and inside labels are pulled back into the point. If the
                // footprint crosses the edge opposite the side named by position, the label is
                // moved to sit padding inside that edge.
                switch (position)
                {

                    case Position.Top:
                        if (newRect.Bottom > dataPointRect.Bottom)
                        {
                            y = dataPointRect.Bottom - padding - dataLabelTextRectSize.Height - rotatedRect.Top;
                            height = y + dataLabelSize.Height;
                        }
                        break;
                    case Position.Bottom:
                        if (newRect.Y < dataPointRect.Y)
                        {
                            y = dataPointRect.Y + padding - rotatedRect.Top;
                            height = y + dataLabelSize.Height;
                        }
                        break;
                    case Position.Left:
                        if (newRect.Right > dataPointRect.Right)
                        {
                            x = dataPointRect.Right - padding - dataLabelTextRectSize.Width - rotatedRect.Left;
                            width = x + dataLabelSize.Width;
                        }
                        break;
                    case Position.Right:
                        if (newRect.X < dataPointRect.X)
                        {
                            x = dataPointRect.X + padding - rotatedRect.Left;
                            width = x + dataLabelSize.Width;
                        }
                        break;

                }
            }
            else if (isLimitedByPlotArea)
            {// 限长
                // This runs only when the caller gave no height limit. The label is kept inside
                // the plot area or inside the whole chart, depending on the first chart's
                // PreferDataLabelInsidePlotArea.
                var chartSize = context.ChartSize;
                var usePlotArea = context.ChartObject.PlotArea.GetChart(0).PreferDataLabelInsidePlotArea; //当Chart中“数据标签”为周中时，启用PlotArea中的DataLabel尺寸确定逻辑  bug: 136122
                var plotAreaLimitedRange = usePlotArea // 该尺寸是为了实现数据标签可显示范围为PlotArea
                    ? plotBounds
                : new Rectangle(default(Point), chartSize);
                if (newRect.X < plotAreaLimitedRange.X)
                {
                    x = plotAreaLimitedRange.X - rotatedRect.Left;
                    width = x + dataLabelSize.Width;
                }
                if (newRect.Y < plotAreaLimitedRange.Y)
                {
                    y = plotAreaLimitedRange.Y - rotatedRect.Top;
                    height = y + dataLabelSize.Height;
                }
                if (newRect.Right > plotAreaLimitedRange.Right)
                {
                    // When the label is wider than the range, x stays at the range's left and the
                    // right edge is cut to the range width; the bottom is handled the same way.
                    x = Math.Max(plotAreaLimitedRange.Right - dataLabelTextRectSize.Width - rotatedRect.Left, plotAreaLimitedRange.X);
                    width = x + Math.Min(dataLabelSize.Width, plotAreaLimitedRange.Width);//外接盒不超过右边界
                }
                if (newRect.Bottom > plotAreaLimitedRange.Bottom)
                {
                    y = Math.Max(plotAreaLimitedRange.Bottom - dataLabelTextRectSize.Height - rotatedRect.Top, plotAreaLimitedRange.Y);
                    height = y + Math.Min(dataLabelSize.Height, plotAreaLimitedRange.Height);//外接盒不超出下边界
                }
            }
            else
            {// 平移，限宽
                // With a caller limit, the label is only trimmed so its right and bottom edges
                // stop at the point's edges less padding. Max keeps each edge from moving before
                // the label's start.
                height = Math.Min(height, Math.Max(y, dataPointRect.Bottom - padding - rotatedRect.Top));
                width = Math.Min(width, Math.Max(x, dataPointRect.Right - padding - rotatedRect.Left));
            }



            // Each side is forced to at least 0.00001, so a fully trimmed label still has a
            // positive size.
            var bound = new Rectangle(x, y, Math.Max(width, x + .00001), Math.Max(height, y + .00001));//文本框区域（受旋转影响形成平移X,Y,Width Height不受影响）
            var rotatedBound = _textShape.GetRotatedRectangle(bound, rotate);

            // The container takes the rotated footprint, stored relative to the plot bounds.
            BoundsCore = rotatedBound.ComputeRelativeTo(ref plotBounds);//数据标签区域，包括边框

            // The text box is placed unrotated inside the container. It is offset by -r.Left and
            // -r.Top and expressed relative to the rotated size, so its rotated form fills the
            // container frame.
            var r = _textShape.GetRotatedRectangle(new Rectangle(default(Point), bound.Size), rotate);
            x = -r.Left;
            y = -r.Top;
            _textShape.BoundsCore = new Rectangle(x, y, x + bound.Width, y + bound.Height).RelativeToSize(r.Size);
            if (ss != null)
            {
                // The symbol bounds, set earlier in absolute units, are converted to the same
                // relative frame.
                ss.BoundsCore = ss.BoundsCore.RelativeToSize(r.Size);
            }
            var useNotTopMargin = false;
            var shapeProperties = _textShape.ShapeProperties;
            // For callout shapes, the pointer tip is aimed at a point on or inside the data point.
            // useNotTopMargin decides whether a tip on the point's border still counts as inside.
            if (PaintableDataLabel.IsCallout(shapeProperties))
            {
                bool stickOnEdge = chart.StickLabelCalloutOnEdge;
                useNotTopMargin = stickOnEdge;
                switch (position)
                {
                    case Position.Top:
                        x = dataPointRect.X + (dataPointRect.Width / 2);
                        // Example: with padding 5 and no edge sticking, the tip sits 5 × 3.6 = 18
                        // below the point's top.
                        y = dataPointRect.Y + (stickOnEdge ? 0 : padding * CALLOUT_RATIO);
                        // If the inset tip passes the far edge of a short point, the tip returns
                        // to the near edge. A zero-height point then accepts a tip exactly on its
                        // border.
                        if (y >= dataPointRect.Bottom)
                        {
                            y = dataPointRect.Y;
                            useNotTopMargin = dataPointRect.Height == 0;
                        }
                        break;
                    case Position.Bottom:
                        x = dataPointRect.X + (dataPointRect.Width / 2);
                        // Bottom and Right mirror Top and Left, and always accept the border when
                        // the tip falls back to the edge.
                        y = dataPointRect.Bottom - (stickOnEdge ? 0 : padding * CALLOUT_RATIO);
                        if (y < dataPointRect.Y)
                        {
                            y = dataPointRect.Bottom;
                            useNotTopMargin = true;
                        }
                        break;
                    case Position.Left:
                        x = dataPointRect.X + (stickOnEdge ? 0 : padding * CALLOUT_RATIO);
                        y = dataPointRect.Y + (dataPointRect.Height / 2);
                        if (x >= dataPointRect.Right)
                        {
                            x = dataPointRect.X;
                            useNotTopMargin = dataPointRect.Width == 0;
                        }
                        break;
                    case Position.Right:
                        x = dataPointRect.Right - (stickOnEdge ? 0 : padding * CALLOUT_RATIO);
                        y = dataPointRect.Y + (dataPointRect.Height / 2);
                        if (x < dataPointRect.X)
                        {
                            x = dataPointRect.Right;
                            useNotTopMargin = true;
                        }
                        break;
                    default:
                        // Any other side asks the chart for the anchor point and always accepts
                        // the border.
                        var calloutPoint = chart.GetLabelCalloutAnchorPoint(dataPointRect);
                        x = calloutPoint.X;
                        y = calloutPoint.Y;
                        useNotTopMargin = true;
                        break;
                }

                // A copy of the point rectangle is normalised, so negative widths or heights still
                // give a proper containment test.
                Rectangle dataPointRectTemp = dataPointRect;
                if (dataPointRectTemp.Width < 0)
                {
                    GrapeCity.CalcEngine.Utils.Swap(ref dataPointRectTemp.left, ref dataPointRectTemp.right);
                }
                if (dataPointRectTemp.Height < 0)
                {
                    GrapeCity.CalcEngine.Utils.Swap(ref dataPointRectTemp.top, ref dataPointRectTemp.bottom);
                }
                // The pointer is set only when the tip lies in the point and outside the label;
                // otherwise the adjustments reset to fixed values.
                if ((useNotTopMargin ? dataPointRectTemp.ContainsInclusive(x, y) : dataPointRectTemp.Contains(x, y)) &&
                    !bound.Contains(x, y))
                {
                    var dataCenterPoint = new Point(bound.X + (bound.Width / 2), bound.Y + (bound.Height / 2));
                    var designPoint = new Point(x, y);

                    var visualShape = drawingContext.CreateVisualShape(_textShape, bound.Size);
                    // If the renderer supports rotated text, the tip is rotated back by the label
                    // angle around the label centre, so the adjustment is in the unrotated frame.
                    if (rotate != 0 && visualShape.IsSupportRotatedText(context.Worksheet.Workbook))
                    {
                        designPoint = GeometryHelper.Rotate(dataCenterPoint, designPoint, GeometryHelper.ToRadians(-rotate));
                    }

                    // Adjustments are the tip's offset from the label centre as a fraction of the
                    // label size, scaled by SHAPE_GUIDE_ADJUSTMENT. A tip 30 right of the centre
                    // of a 100-wide label gives 0.3 of that scale.
                    _textShape.SetAdjustmentValue(0, (designPoint.X - dataCenterPoint.X) / bound.Width * SHAPE_GUIDE_ADJUSTMENT, true);
                    _textShape.SetAdjustmentValue(1, (designPoint.Y - dataCenterPoint.Y) / bound.Height * SHAPE_GUIDE_ADJUSTMENT, true);
                }
                else
                {
                    _textShape.SetAdjustmentValue(0, -50000, true);
                    _textShape.SetAdjustmentValue(1, 0, true);
                }
            }
            return true;
        }

        /// <summary>
        /// Measures the height of a single line holding "0". It uses the first paragraph's default
        /// format and this shape's default font, with a fixed negative size passed as the limit.
        /// </summary>
        private double GetLineHeight(IDrawingContext drawingContext)
        {
            var doc = new TextDocument("", false);
            var p = doc.CreateParagraph(false);
            p.DefaultFormat = _textShape._txBody[0].DefaultFormat;
            doc.AddParagraph(p);
            doc.Text = "0";
            var context = drawingContext;
            var font = ShapeProperties.GetDefaultFont(context.Workbook, _shapeProperties);
            var size = context.MeasureText(doc, font, new Size(-10000, -10000), true);
            return size.Height;
        }

        /// <summary>
        /// Adds the outline thickness to a measured size. A centred pen adds its width and an
        /// outset pen twice its width; for example, a 2-unit outset pen adds 4 to each side. Other
        /// alignments, or no pen, leave the size unchanged.
        /// </summary>
        private Size GetDisplayedAutoSize(IDrawingContext context, WorksheetDrawing drawing, Size autoSize)
        {
            Pen pen = _textShape.ShapeProperties.GetOutlinePen(_textShape, context.Workbook.Theme, true, true);
            if (pen != null)
            {
                double penWidth;
                switch (pen.Alignment)
                {
                    case PenAlignment.Center:
                        penWidth = pen.Width;
                        return new Size(autoSize.Width + penWidth, autoSize.Height + penWidth);
                    case PenAlignment.Outset:
                        penWidth = pen.Width * 2;
                        return new Size(autoSize.Width + penWidth, autoSize.Height + penWidth);
                }
            }
            return autoSize;
        }

        /// <summary>
        /// Places the label of one pie sector in chart coordinates, anchored on the sector's
        /// mid-angle, then stores the bounds relative to pieChartRect. Angles are in degrees, with
        /// 0 pointing right and 90 pointing down, as the quadrant cases show.
        /// </summary>
        internal void LayoutPie(ChartPaintingContext context, IDrawingContext drawingContext, DataLabelPosition dataLabelPosition, Rectangle pieChartRect, double centerX, double centerY,
            double startAngle, double endAngle, double holeSize, double absRadius, ManualLayout translateLayout, bool fitInsideChart = true)
        {
            // Manual layouts for pie labels are resolved against the whole chart, not the plot
            // area.
            var plotBounds = new Rectangle(default(Point), context.ChartSize);

            double customWidth = double.NaN;
            double customHeight = double.NaN;
            bool autoLayout = translateLayout == null;
            Rectangle relativeRect = Rectangle.Empty;
            if (!autoLayout)
            {
                relativeRect = translateLayout.Calculate(plotBounds);
                double customWidthTemp = translateLayout.GetWidth(ref relativeRect);
                if (!double.IsNaN(customWidthTemp))
                {
                    customWidth = customWidthTemp;
                }
                double customHeightTemp = translateLayout.GetHeight(ref relativeRect);
                if (!double.IsNaN(customHeightTemp))
                {
                    customHeight = customHeightTemp;
                }
                // A missing X or Y offset counts as zero, so Move receives a usable location.
                if (double.IsNaN(relativeRect.Left))
                {
                    relativeRect.Left = 0;
                }
                if (double.IsNaN(relativeRect.Top))
                {
                    relativeRect.Top = 0;
                }
            }
            var chartSize = context.ChartSize;
            // Without a manual width, the width limit comes from DataLabel.GetLimitWidth of the
            // chart width; the height limit is the chart height.
            var limitWidth = double.IsNaN(customWidth) ? DataLabel.GetLimitWidth(chartSize.Width) : customWidth;
            EnsureData();
            Shape.GetBuiltinShapeProperties(_textShape._shapeProperties._autoShapeType, _textShape._shapeProperties, false, true);
            double rotate = _textShape.Rotation;//标签角度顺时针为正
            var limitWidth2 = limitWidth;
            var limitHeight = chartSize.Height;
            // At a quarter turn, the width and height limits trade places, with the chart height
            // passed negated as the width.
            if (rotate == 90 || rotate == -90)
            {
                limitWidth2 = -chartSize.Height;
                limitHeight = limitWidth;
            }

            var autoSize = _textShape.GetAutoSize(drawingContext, context.Worksheet.Drawing, // BUG 71012
                new Size(limitWidth2, limitHeight));
            var ss = SymbolShape;
            double symbolWidth;
            double symbolHeight;
            if (ss != null)
            {
                Rectangle symbolRect = ss.BoundsCore;
                symbolWidth = symbolRect.Width;
                symbolHeight = symbolRect.Height;
            }
            else
            {
                symbolWidth = symbolHeight = 0;
            }

            Size dataLabelTextRectSize;
            if (autoLayout)
            {
                // Automatic labels add the outline thickness to the measured size. Manual ones use
                // any given width and height and fall back to the measured size for the rest.
                dataLabelTextRectSize = GetDisplayedAutoSize(drawingContext, context.Worksheet.Drawing, autoSize);
            }
            else
            {
                if (double.IsNaN(customWidth))
                {
                    customWidth = autoSize.Width;
                }
                if (double.IsNaN(customHeight))
                {
                    customHeight = autoSize.Height;
                }
                dataLabelTextRectSize = new Size(customWidth, customHeight);
            }
            Rectangle newRect = Rectangle.Empty;

            // middle is the sector's mid-angle folded into 0 to 360. Start -30 and end 10 give
            // -10, which becomes 350; start 350 and end 400 give 15.
            double middle = (startAngle + endAngle) / 2 % 360;
            if (middle < 0)
            {
                middle += 360;
            }
            double radian = GeometryHelper.ToRadians(middle);
            var sectorRectCenter = new Point(centerX, centerY);
            switch (dataLabelPosition)
            {
                // Center sits at half the radius on a full pie, or at the radius when there is a
                // hole, then moves by any manual offset.
                case DataLabelPosition.Center:
                    {
                        Point p = GeometryHelper.Rotate(sectorRectCenter,
                            new Point(centerX + (holeSize == 0 ? (absRadius / 2) : (absRadius)), centerY), radian);
                        if (!autoLayout)
                        {
                            p = translateLayout.Move(p, relativeRect.Location);
                        }
                        double left = p.X - dataLabelTextRectSize.Width / 2;
                        double top = p.Y - dataLabelTextRectSize.Height / 2;
                        newRect = new Rectangle(left, top, left + dataLabelTextRectSize.Width, top + dataLabelTextRectSize.Height);
                        break;
                    }
                case DataLabelPosition.InsideEnd:
                case DataLabelPosition.BestFit:
                    {
                        // BestFit with a manual layout skips straight to outside placement.
                        if (dataLabelPosition == DataLabelPosition.BestFit && !autoLayout)
                        {
                            goto default;
                        }
                        // InsideEnd and BestFit centre the label on a point at three quarters of
                        // the radius.
                        Point p = GeometryHelper.Rotate(sectorRectCenter,
                            new Point(centerX + absRadius * 0.75, centerY),
                             radian);
                        if (!autoLayout)
                        {
                            p = translateLayout.Move(p, relativeRect.Location);
                        }
                        double left = p.X - dataLabelTextRectSize.Width / 2;
                        double top = p.Y - dataLabelTextRectSize.Height / 2;
                        newRect = new Rectangle(left, top, left + dataLabelTextRectSize.Width, top + dataLabelTextRectSize.Height);
                        // For automatic BestFit, the text area inside the insets is tested. If it
                        // crosses either sector edge, or misses the pie circle, the label falls
                        // through to outside placement.
                        if (dataLabelPosition == DataLabelPosition.BestFit
                            && autoLayout)
                        {
                            TextBodyProperties body = _textShape.TextDocument.BodyProperties;
                            Rectangle r = newRect;
                            r.Left += body.InsetLeft;
                            r.Right -= body.InsetRight;
                            r.Top += body.InsetTop;
                            r.Bottom -= body.InsetBottom;
                            if (GeometryHelper.ContainsLine(sectorRectCenter,
                                    GeometryHelper.Rotate(
                                        sectorRectCenter,
                                        new Point(centerX + absRadius, centerY),
                                        GeometryHelper.ToRadians(startAngle)), r) // 起点
                                ||
                                GeometryHelper.ContainsLine(sectorRectCenter,
                                    GeometryHelper.Rotate(
                                        sectorRectCenter,
                                        new Point(centerX + absRadius, centerY),
                                        GeometryHelper.ToRadians(endAngle)), r) // 终点
                                ||
                                !GeometryHelper.IsIntersect(r, new Point(centerX, centerY), absRadius, absRadius))
                            {
                                goto default;
                            }
                        }
                    }
                    break;
                default:
                    {
                        // Outside placement starts PADDING beyond the rim on the mid-angle line;
                        // this padding is not zoom-scaled.
                        Point p = GeometryHelper.Rotate(sectorRectCenter,
                            new Point(centerX + absRadius + PADDING, centerY), radian);
                        if (!autoLayout)
                        {
                            p = translateLayout.Move(p, relativeRect.Location);
                        }
                        double left;
                        double top;
                        // (int)(middle / 90) picks the quadrant. Within 7.5 degrees of an axis the
                        // label is centred on that axis; otherwise it hangs off the corner facing
                        // away from the pie. Example: 350 is quadrant 3 and below 352.5, so the
                        // label's bottom-left corner meets the point.
                        switch ((int)(middle / 90))
                        {
                            case 0: // Q1
                                // Only this near-right case also shifts the label right by the
                                // symbol width.
                                if (middle < 7.5)
                                {
                                    // 右
                                    left = p.X + symbolWidth;
                                    top = p.Y - (dataLabelTextRectSize.Height / 2);
                                }
                                else if (middle > 82.5)
                                {
                                    // 下
                                    left = p.X - (dataLabelTextRectSize.Width / 2);
                                    top = p.Y;
                                }
                                else
                                {
                                    // 右下角
                                    left = p.X;
                                    top = p.Y;
                                }
                                break;
                            case 1: // Q2
                                if (middle < 97.5)
                                {
                                    // 下
                                    left = p.X - (dataLabelTextRectSize.Width / 2);
                                    top = p.Y;
                                }
                                else if (middle > 172.5)
                                {
                                    // 左
                                    left = p.X - dataLabelTextRectSize.Width;
                                    top = p.Y - (dataLabelTextRectSize.Height / 2);
                                }
                                else
                                {
                                    // 左下角
                                    left = p.X - dataLabelTextRectSize.Width;
                                    top = p.Y;
                                }
                                break;
                            case 2: // Q3
                                if (middle < 187.5)
                                {
                                    // 左
                                    left = p.X - dataLabelTextRectSize.Width;
                                    top = p.Y - (dataLabelTextRectSize.Height / 2);
                                }
                                else if (middle > 262.5)
                                {
                                    // 上
                                    left = p.X - (dataLabelTextRectSize.Width / 2);
                                    top = p.Y - dataLabelTextRectSize.Height;
                                }
                                else
                                {
                                    // 左上角
                                    left = p.X - dataLabelTextRectSize.Width;
                                    top = p.Y - dataLabelTextRectSize.Height;
                                }
                                break;
                            default: // Q4
                                if (middle < 277.5)
                                {
                                    // 上
                                    left = p.X - (dataLabelTextRectSize.Width / 2);
                                    top = p.Y - dataLabelTextRectSize.Height;
                                }
                                else if (middle > 352.5)
                                {
                                    // 右
                                    left = p.X;
                                    top = p.Y - (dataLabelTextRectSize.Height / 2);
                                }
                                else
                                {
                                    // 右上角
                                    left = p.X;
                                    top = p.Y - dataLabelTextRectSize.Height;
                                }
                                break;
                        }
                        newRect = new Rectangle(left, top, left + dataLabelTextRectSize.Width, top + dataLabelTextRectSize.Height);
                        break;
                    }
            }
            // Clamping runs for automatic layouts, and for manual layouts whose resolved width or
            // height is missing.
            if (fitInsideChart)
            {
                if (autoLayout ||
                    double.IsNaN(relativeRect.Width) ||
                    double.IsNaN(relativeRect.Height))
                {
                    var chartRect = new Rectangle(default(Point), chartSize);
                    double left = newRect.X;
                    double top = newRect.Y;
                    double width = newRect.Width;
                    double height = newRect.Height;
                    if (left < chartRect.X)
                    {
                        left = chartRect.X;
                    }
                    if (top < chartRect.Y)
                    {
                        top = chartRect.Y;
                    }
                    // A label larger than the chart is pinned to the left or top edge and cut to
                    // the chart size.
                    if (left + width > chartRect.Right)
                    {
                        left = Math.Max(chartRect.Right - width, chartRect.X);
                        width = Math.Min(width, chartSize.Width);
                    }
                    if (top + height > chartRect.Bottom)
                    {
                        top = Math.Max(chartRect.Bottom - height, chartRect.Y);
                        height = Math.Min(height, chartSize.Height);
                    }

                    newRect = new Rectangle(left, top, left + width, top + height);
                }
            }
            // Container bounds are the rotated footprint relative to pieChartRect. The text box
            // and symbol then use the same relative frame as in Layout.
            BoundsCore = _textShape.GetRotatedRectangle(newRect, rotate).ComputeRelativeTo(ref pieChartRect);// 绘图区内
            Rectangle r1 = _textShape.GetRotatedRectangle(new Rectangle(default(Point), newRect.Size), rotate);
            double x = -r1.Left;
            double y = -r1.Top;
            Rectangle textRect = new Rectangle(x, y, x + newRect.Width, y + newRect.Height);
            _textShape.BoundsCore = textRect.RelativeToSize(r1.Size);
            if (ss != null)
            {
                TextBodyProperties body = _textShape.TextDocument.BodyProperties;
                // The symbol sits left of the text past its left inset, centred on the first line
                // via LineHeight.
                double x1 = -symbolWidth - body.InsetLeft;
                double y1 = body.InsetTop + ((LineHeight - symbolHeight) / 2);
                ss.BoundsCore = new Rectangle(x1, y1, x1 + symbolWidth, y1 + symbolHeight).RelativeToSize(r1.Size);
            }
            // The callout tip points at the sector's rim on the mid-angle. It is used only when
            // the tip lies outside the label; otherwise the adjustments reset to fixed values.
            if (PaintableDataLabel.IsCallout(_textShape.ShapeProperties))
            {
                var p = GeometryHelper.Rotate(sectorRectCenter,
                            new Point(centerX + absRadius, centerY), radian);
                if (!newRect.ContainsPoint(p))
                {
                    // The label centre is taken from the unrotated size, matching the frame the
                    // adjustments use.
                    double designX = newRect.X + (dataLabelTextRectSize.Width / 2);
                    double designY = newRect.Y + (dataLabelTextRectSize.Height / 2);

                    // The tip is rotated back into the label's unrotated frame only when the label
                    // is rotated and the renderer supports rotated text.
                    if (rotate != 0)
                    {
                        var textShape = _textShape;
                        var visualShape = drawingContext.CreateVisualShape(textShape, textRect.Size);
                        if (visualShape.IsSupportRotatedText(context.Worksheet.Workbook))
                        {
                            p = GeometryHelper.Rotate(
                                new Point(designX, designY), p, GeometryHelper.ToRadians(-rotate));
                        }
                    }

                    // Offsets are fractions of the label size scaled by SHAPE_GUIDE_ADJUSTMENT. A
                    // tip 25 above the centre of a 50-high label gives -0.5 of that scale for the
                    // second value.
                    _textShape.SetAdjustmentValue(0, (p.X - designX) / dataLabelTextRectSize.Width * SHAPE_GUIDE_ADJUSTMENT, true);
                    _textShape.SetAdjustmentValue(1, (p.Y - designY) / dataLabelTextRectSize.Height * SHAPE_GUIDE_ADJUSTMENT, true);
                }
                else
                {
                    _textShape.SetAdjustmentValue(0, -50000, true);
                    _textShape.SetAdjustmentValue(1, 0, true);
                }
            }
        }

        /// <summary>
        /// The absolute rectangle is the text box's when one exists, and the container's otherwise.
        /// </summary>
        internal override Rectangle GetAbsoluteRect()
        {
            if (_textShape != null)
                return _textShape.GetAbsoluteRect();
            return base.GetAbsoluteRect();
        }
    }
}
