/*
 * Builds, measures, aligns and paints one table cell. The constructors read row and column spans,
 * the table's cellpadding and border attributes, and the vertical alignment. OnMeasure lays the
 * content out inside the padding (and the borders when they are separate), and the table supplies
 * ColumnIndex and RowIndex and can override the height through SetCellHeight. The width helpers
 * give the table minimum and maximum widths, and AlignCell moves the content within the final
 * height. Draw paints the background (from the cell, its row or its column), then the children,
 * then borders; in collapsed mode the nested BorderInfo settles with the neighbouring cells which
 * of them draws each shared edge.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Drawing;
using BorderStyle = GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables.Table.BorderStyle;
using CssPrimitiveValue = GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css.CssPrimitiveValue;
using System.Globalization;
namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
	/// <summary>
	/// A <see cref="ContainingBlock"/> that stands in
	/// for a &lt;td&gt; element.
	/// </summary>

	internal class TableCellBox : ContainingBlock
    {
        /// <summary>
        /// Converts HTML pixel values to twips, at 1440 twips per inch and 96 pixels per inch;
        /// cellpadding="4" becomes 60.
        /// </summary>
        private const int TwipsPerPixel = 15;

        /// <summary>
        /// Measured size that OnMeasure sets and Size returns; SetCellHeight can replace its
        /// height.
        /// </summary>
        private System.Drawing.SizeF _size;
        /// <summary>
        /// Set on the first read of ContentWidth, so the width property is read from the style only
        /// once.
        /// </summary>
        private bool _contentWidthInitialized;
        private VerticalAlignment _verticalAlignment;
        /// <summary>
        /// Spans stay 1 unless the element gives a positive integer.
        /// </summary>
        private int _rowSpan = 1;
        private int _colSpan = 1;
        /// <summary>
        /// Grid position, -1 until assigned through ColumnIndex and RowIndex; DrawBorder and
        /// BorderInfo treat an out-of-range column as having no grid neighbours.
        /// </summary>
        private int _colIndex = -1;
        /// <summary>
        /// Empty until the first OnMeasure; while empty, MaxSize falls back to the base value.
        /// </summary>
        private SizeF _maxSize = SizeF.Empty;
        /// <summary>
        /// -1 means the style gives no usable width.
        /// </summary>
        private float _contentWidth = -1f;
        private int _rowIndex = -1;

        /// <summary>
        /// The four borders as seen from one grid position, which can differ from the cell's own
        /// borders when a spanning cell covers that position.
        /// </summary>
        private struct Border
        {
            public TableElementBorder Top { get; set; }
            public TableElementBorder Right { get; set; }
            public TableElementBorder Bottom { get; set; }
            public TableElementBorder Left { get; set; }
        }
        /// <summary>
        /// Half-border widths that the columns and rows of a collapsed table hold for this cell's
        /// edges.
        /// </summary>
        private struct BorderWidth
        {
            public float Top { get; set; }
            public float Right { get; set; }
            public float Bottom { get; set; }
            public float Left { get; set; }
        }
        /// <summary>
        /// For each end of each side, the widest border of the grid edges meeting at that corner;
        /// TopLeft is the left end of the top side, LeftTop the top end of the left side.
        /// </summary>
        private struct CornerWidth
        {
            public float TopLeft { get; set; }
            public float TopRight { get; set; }
            public float RightTop { get; set; }
            public float RightBottom { get; set; }
            public float BottomLeft { get; set; }
            public float BottomRight { get; set; }
            public float LeftTop { get; set; }
            public float LeftBottom { get; set; }
        }
        /// <summary>
        /// UseTarget says whether this cell's side wins the edge it shares with its neighbour;
        /// UseBefore and UseAfter say whether the side also wins the corner at its start or end,
        /// and so may extend across it.
        /// </summary>
        private struct Priority
        {
            public bool UseBefore { get; }
            public bool UseTarget { get; }
            public bool UseAfter { get; }

            public Priority(bool useBefore, bool useTarget, bool useAfter)
            {
                this.UseBefore = useBefore;
                this.UseTarget = useTarget;
                this.UseAfter = useAfter;
            }
        }
        /// <summary>
        /// Resolves collapsed borders against the eight cells around this one and records the
        /// winners and the corner widths.
        /// </summary>
        private class BorderInfo
		{
            public Priority Top { get; set; }
            public Priority Right { get; set; }
            public Priority Bottom { get; set; }
            public Priority Left { get; set; }
            public CornerWidth MaxWidths { get; set; }
            /// <summary>
            /// Returns null when the cell has no valid column, which makes DrawBorder draw nothing.
            /// </summary>
            public static BorderInfo FromCell(TableCellBox cell)
			{
                if (cell.ColumnIndex < 0 || cell.ColumnIndex >= cell.TableParent.Columns.Count)
                    return null;

                // Row and column offsets of -1 and +1 address the eight neighbours; positions
                // outside the grid give null, and null neighbours never beat this cell.
                var targetBorder = GetBorder(cell.TableParent, cell.ColumnIndex, cell.RowIndex);
                var beforeBorderAbove = GetBorder(cell.TableParent, cell.ColumnIndex, cell.RowIndex - 1);
                var leftTopCornerBorder = GetBorder(cell.TableParent, cell.ColumnIndex - 1, cell.RowIndex - 1);
                var rightTopCornerBorder = GetBorder(cell.TableParent, cell.ColumnIndex + 1, cell.RowIndex - 1);
                var afterBorder = GetBorder(cell.TableParent, cell.ColumnIndex + 1, cell.RowIndex);
                var beforeBorderBelow = GetBorder(cell.TableParent, cell.ColumnIndex, cell.RowIndex + 1);
                var leftBottomCornerBorder = GetBorder(cell.TableParent, cell.ColumnIndex - 1, cell.RowIndex + 1);
                var rightBottomCornerBorder = GetBorder(cell.TableParent, cell.ColumnIndex + 1, cell.RowIndex + 1);
                var beforeBorder = GetBorder(cell.TableParent, cell.ColumnIndex - 1, cell.RowIndex);

                BorderInfo info = new BorderInfo();
                // The top side keeps its left corner only if it outranks every visible border
                // meeting there, keeps the edge if it outranks the cell above's bottom, and keeps
                // the right corner in the same way as the left.
                info.Top = new Priority(
                    CheckMaxBorder(targetBorder?.Top, true,
                        targetBorder?.Left, beforeBorderAbove?.Left, beforeBorderAbove?.Bottom, beforeBorder?.Top, beforeBorder?.Right, leftTopCornerBorder?.Right, leftTopCornerBorder?.Bottom),
                    CheckMaxBorder(targetBorder?.Top, false, beforeBorderAbove?.Bottom),
                    CheckMaxBorder(targetBorder?.Top, true,
                        targetBorder?.Right, beforeBorderAbove?.Right, beforeBorderAbove?.Bottom, afterBorder?.Top, afterBorder?.Left, rightTopCornerBorder?.Left, rightTopCornerBorder?.Bottom)
                    );
                // Same test for the right side: the corner with the top row, the edge shared with
                // the next cell's left side, and the corner with the row below.
                info.Right = new Priority(
                    CheckMaxBorder(targetBorder?.Right, true,
                        targetBorder?.Top, afterBorder?.Top, afterBorder?.Left, beforeBorderAbove?.Right, beforeBorderAbove?.Bottom, rightTopCornerBorder?.Left, rightTopCornerBorder?.Bottom),
                    CheckMaxBorder(targetBorder?.Right, false, afterBorder?.Left),
                    CheckMaxBorder(targetBorder?.Right, true,
                        targetBorder?.Bottom, afterBorder?.Bottom, afterBorder?.Left, beforeBorderBelow?.Top, beforeBorderBelow?.Right, rightBottomCornerBorder?.Left, rightBottomCornerBorder?.Top)
                    );
                // Bottom side against the cell below's top and the two lower corners.
                info.Bottom = new Priority(
                    CheckMaxBorder(targetBorder?.Bottom, true,
                        targetBorder?.Left, beforeBorderBelow?.Left, beforeBorderBelow?.Top, beforeBorder?.Bottom, beforeBorder?.Right, leftBottomCornerBorder?.Right, leftBottomCornerBorder?.Top),
                    CheckMaxBorder(targetBorder?.Bottom, false, beforeBorderBelow?.Top),
                    CheckMaxBorder(targetBorder?.Bottom, true,
                        targetBorder?.Right, beforeBorderBelow?.Right, beforeBorderBelow?.Top, afterBorder?.Bottom, afterBorder?.Left, rightBottomCornerBorder?.Left, rightBottomCornerBorder?.Top)
                    );
                // Left side against the previous cell's right and both left corners.
                info.Left = new Priority(
                    CheckMaxBorder(targetBorder?.Left, true,
                        targetBorder?.Top, beforeBorder?.Top, beforeBorder?.Right, beforeBorderAbove?.Left, beforeBorderAbove?.Bottom, leftTopCornerBorder?.Right, leftTopCornerBorder?.Bottom),
                    CheckMaxBorder(targetBorder?.Left, false, beforeBorder?.Right),
                    CheckMaxBorder(targetBorder?.Left, true,
                        targetBorder?.Bottom, beforeBorderBelow?.Left, beforeBorderBelow?.Top, beforeBorder?.Bottom, beforeBorder?.Right, leftBottomCornerBorder?.Right, leftBottomCornerBorder?.Top)
                    );

                // corner widths
                var maxWidths = new CornerWidth();
                // Null entries are skipped, so a corner with widths 15, 30 and two missing
                // neighbours gets 30.
                maxWidths.TopLeft = MaxValue(targetBorder?.Top.Width, beforeBorderAbove?.Bottom.Width, beforeBorder?.Top.Width, leftTopCornerBorder?.Bottom.Width);
                maxWidths.TopRight = MaxValue(targetBorder?.Top.Width, beforeBorderAbove?.Bottom.Width, afterBorder?.Top.Width, rightTopCornerBorder?.Bottom.Width);
                maxWidths.RightTop = MaxValue(targetBorder?.Right.Width, afterBorder?.Left.Width, beforeBorderAbove?.Right.Width, rightTopCornerBorder?.Left.Width);
                maxWidths.RightBottom = MaxValue(targetBorder?.Right.Width, afterBorder?.Left.Width, beforeBorderBelow?.Right.Width, rightBottomCornerBorder?.Left.Width);
                maxWidths.BottomLeft = MaxValue(targetBorder?.Bottom.Width, beforeBorderBelow?.Top.Width, beforeBorder?.Bottom.Width, leftBottomCornerBorder?.Top.Width);
                maxWidths.BottomRight = MaxValue(targetBorder?.Bottom.Width, beforeBorderBelow?.Top.Width, afterBorder?.Bottom.Width, rightBottomCornerBorder?.Top.Width);
                maxWidths.LeftTop = MaxValue(targetBorder?.Left.Width, beforeBorder?.Right.Width, beforeBorderAbove?.Left.Width, leftTopCornerBorder?.Right.Width);
                maxWidths.LeftBottom = MaxValue(targetBorder?.Left.Width, beforeBorder?.Right.Width, beforeBorderBelow?.Left.Width, leftBottomCornerBorder?.Right.Width);
                info.MaxWidths = maxWidths;
                return info;
            }
            /// <summary>
            /// Finds the cell covering a grid position and takes its four borders from its box
            /// info.
            /// </summary>
            private static Border? GetBorder(TableBox table, int column, int row)
            {
                if (!TryGetCellByPosition(table, column, row, out var cell))
                {
                    return null;
                }

                var border = new Border()
                {
                    Top = new TableElementBorder(cell.BoxInfo, BoxSide.Top),
                    Right = new TableElementBorder(cell.BoxInfo, BoxSide.Right),
                    Bottom = new TableElementBorder(cell.BoxInfo, BoxSide.Bottom),
                    Left = new TableElementBorder(cell.BoxInfo, BoxSide.Left),
                };
                // for rowspan
                if (cell.RowSpan > 1 && cell.RowIndex != row)
                {
                    // A row-spanning cell reached from a row below its first row has no top edge
                    // at that position, so that side is blanked.
                    border.Top = new TableElementBorder(0, BorderStyle.None, Color.Transparent);
                }
                // for colspan
                if (cell.ColSpan > 1 && cell.ColumnIndex != column)
                {
                    // In the same way, a column-spanning cell reached from a later column has no
                    // left edge there.
                    border.Left = new TableElementBorder(0, BorderStyle.None, Color.Transparent);
                }
                return border;
            }
            /// <summary>
            /// Starts at 0, so with all values null or negative the result is 0; a null compares
            /// false and is skipped.
            /// </summary>
            private static float MaxValue(params float?[] values)
			{
                var max = 0f;
                foreach (var value in values)
				{
                    if (value > max)
                        max = value.Value;
				}
                return max;
			}
            /// <summary>
            /// True when the target side is not outranked by any given border; a null target loses.
            /// For corners a hidden target loses, and hidden neighbours are ignored. The ranking
            /// comes from TableElementBorder's comparison operator, and because only a strictly
            /// greater neighbour defeats the target, a tie leaves it winning.
            /// </summary>
            private static bool CheckMaxBorder(TableElementBorder? targetBorder, bool corner, params TableElementBorder?[] borders)
            {
                if (targetBorder == null || (corner && targetBorder.Value.Style == BorderStyle.Hidden))
                    return false;
                foreach (var border in borders)
                {
                    if (border != null)
                    {
                        if (corner)
                        {
                            if (border.Value.Style == BorderStyle.Hidden)
                                continue;
                        }
                        if (targetBorder < border)
                            return false;
                    }
                }
                return true;
            }
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="TableCellBox"/> class for the specified element and parent.
		/// </summary>
		/// <param name="element">The <see cref="XmlElement"/> for which this box is created.</param>
		/// <param name="container">The parent box of this instance.</param>
		/// <param name="context">The creation context.</param>
		public TableCellBox(CssXmlElement element, IContainer container, CreateBoxContext context)
            : base(element, container, BoxType.Block, context)
        {
            // Cells take no margins, so the margin array is all zeros.
            this.BoxInfo.MarginWidths = new float[4];
            // A non-number, zero or negative rowspan falls back to 1, so rowspan="0" spans a
            // single row.
            if (element.HasAttribute("rowspan"))
            {
                if (!TextHelper.TryParseInt32(element.GetAttribute("rowspan"), out _rowSpan))
                {
                    _rowSpan = 1;
                }
                if (_rowSpan <= 0)
                {
                    _rowSpan = 1;
                }
            }
            // Same rules for colspan.
            if (element.HasAttribute("colspan"))
            {
                if (!TextHelper.TryParseInt32(element.GetAttribute("colspan"), out _colSpan))
                {
                    _colSpan = 1;
                }
                if (_colSpan <= 0)
                {
                    _colSpan = 1;
                }
            }
            // The table attributes apply only when an ancestor TableBox exists.
            if(TableParent != null)
            {
                // The table's own element, read for its HTML cellpadding and border attributes.
                var table = TableParent.Content.Element as XmlElement;
                if (this.BoxInfo.PaddingWidths != null)
                {
                    // cellpadding applies only when the style gave the cell no padding on any
                    // side; a value that is not an integer gives zero padding.
                    if (this.BoxInfo.PaddingWidths.All(x => x == 0) && table != null && table.HasAttribute("cellpadding"))
                    {
                        // Example: cellpadding="4" gives 4 × 15 = 60 twips on every side.
                        float width = TwipsPerPixel * (int.TryParse(table.GetAttribute("cellpadding"), out var result) ? result : 0);
                        this.BoxInfo.PaddingWidths = new[] { width, width, width, width };
                        CalcOffsets();
                    }
                }
                // In collapsed mode the content offsets are set from padding alone, so the borders
                // do not push the content in.
                if(!TableParent.Borders.Separate)
                    if (!(this is TableCaptionBox))
                        CalcOffsets();

                if (table != null && table.HasAttribute("border"))
                {
                    // A table border attribute above zero or not a number (border="", as the table's
                    // own style reads it) gives each side a solid 1-pixel (15-twip) black border,
                    // unless the cell already has a side that outranks it.
                    if (!double.TryParse(table.GetAttribute("border"), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var tableBorder) || tableBorder > 0)
                    {
                        var border = BorderStyle.Solid;
                        var color = Color.Black;
                        float width = TwipsPerPixel * 1;

                        // With no border data yet, all four sides become 15-twip borders; the
                        // style and color arrays are left unchanged.
                        if (this.BoxInfo.BorderWidths == null)
                        {
                            this.BoxInfo.BorderWidths = new[] { width, width, width, width };
                        }
                        else
                        {
                            // Otherwise each side keeps its own border unless the default solid
                            // black one outranks it; BoxSide values index the four arrays.
                            foreach (BoxSide side in Enum.GetValues(typeof(BoxSide)))
                            {
                                var prevBorder = new TableElementBorder(this.BoxInfo, side);
                                if (new TableElementBorder(width, border, color) > prevBorder)
                                {
                                    this.BoxInfo.BorderWidths[(int) side] = width;
                                    this.BoxInfo.BorderStyles[(int) side] = border;
                                    this.BoxInfo.BorderColors[(int) side] = color;
                                }
                            }
                        }

                        // Offsets are recomputed so that the new borders count toward them in
                        // separate mode.
                        CalcOffsets(TableParent.Borders.Separate);
                    }
                }
            }

            // The cell's computed style decides the alignment; any value other than top, bottom or
            // middle, baseline included, gives Middle in this constructor.
            switch (ComputedStyle().GetPropertyValue("vertical-align"))
            {
                case "top":
                    _verticalAlignment = VerticalAlignment.Top;
                    break;
                case "bottom":
                    _verticalAlignment = VerticalAlignment.Bottom;
                    break;
                case "middle":
                    _verticalAlignment = VerticalAlignment.Middle;
                    break;
                default:
                    _verticalAlignment = VerticalAlignment.Middle;
                    break;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCellBox"/> class for the specified element and parent.
        /// </summary>
        /// <param name="style">The cssStyle object for which this box is created.</param>
        /// <param name="container">The parent box of this instance.</param>
        /// <param name="context">The creation context.</param>
        public TableCellBox(ICssStyleDeclaration style, IContainer container, CreateBoxContext context)
            : base(style, container, BoxType.Block, context)
        {
            // A cell built from a bare style declaration gets only the collapsed-mode offsets and
            // no HTML attribute handling.
            if (TableParent != null)
            {
                if (!(TableParent.Borders.Separate))
                    if (!(this is TableCaptionBox))
                        CalcOffsets();
            }

            // This constructor is the only place that sets Baseline, the case AlignCell handles
            // with a shared baseline.
            _verticalAlignment = VerticalAlignment.Baseline;
        }

        /// <summary>
        /// The maximum size of this table cell.
        /// </summary>
        /// <remarks>
        /// A table cell needs a maximum size available to draw properly
        /// keeping its internal children inside it.
        /// </remarks>

        public override SizeF MaxSize => _maxSize.IsEmpty ? base.MaxSize : _maxSize;
        /// <summary>
        /// Sets the flow's inner offsets from padding, plus borders when isSeparate is true. Array
        /// indices run top 0, right 1, bottom 2, left 3. Example: 60 padding and 15 border,
        /// separate, gives a top-left of (75, 75). An empty box info leaves the offsets as they
        /// were.
        /// </summary>
        private void CalcOffsets(bool isSeparate=false)
        {
            if (this.BoxInfo.IsEmpty) return;
            SizeF paddingTopLeft = SizeF.Empty;
            paddingTopLeft.Width += this.BoxInfo.PaddingWidths[3];
            if (isSeparate)
                paddingTopLeft.Width += this.BoxInfo.BorderWidths[3];
            paddingTopLeft.Height += this.BoxInfo.PaddingWidths[0];
            if (isSeparate)
                paddingTopLeft.Height += this.BoxInfo.BorderWidths[0];
            SizeF paddingBottomRight = SizeF.Empty;
            paddingBottomRight.Width += this.BoxInfo.PaddingWidths[1];
            if (isSeparate)
                paddingBottomRight.Width += this.BoxInfo.BorderWidths[1];
            paddingBottomRight.Height += this.BoxInfo.PaddingWidths[2];
            if (isSeparate)
                paddingBottomRight.Height += this.BoxInfo.BorderWidths[2];
            Flow.ResetOffsets(paddingTopLeft, paddingBottomRight);
        }

        /// <summary>
        /// Only the first child decides: the loop returns on its first pass, and a cell with no
        /// children never forces a split.
        /// </summary>
        public override bool ForceToSplit(float maxHeight)
        {
            foreach (Box box in Children)
            {
                return box.ForceToSplit(maxHeight);
            }
            return false;
        }

        /// <summary>
        /// Recursive measure operation.
        /// </summary>
        /// <param name="maxSize">
        /// The maximum size available to this table cell.
        /// </param>
        /// <returns>
        /// The size this table cell can assume considering
        /// the max size the container has given it. This can be
        /// less than the max size.
        /// </returns>
        /// <remarks>
        /// <para>
        /// The <see cref="MaxSize"/> property is used when drawing to
        /// get the correct height for the box.
        /// </para>
        /// <para>
        /// The LayoutManager is used to check which display type
        /// this table cell has. It could be an inline or a block box,
        /// so the correct layout method is invoked based on it.
        /// </para>
        /// </remarks>
        protected override SizeF OnMeasure(SizeF maxSize)
        {
            // A repeat measure clears the lines, floats and positioned boxes left by the previous
            // layout before laying out again.
            if (Lines.Count > 0 || Floats.Count > 0 || PositionedBoxes.Count > 0)
            {
                Flow.Reset();
            }

            // Kept so that MaxSize, and through it ChildSize, reflect the size given by the last
            // measure.
            _maxSize = maxSize;
            float maxWidth = maxSize.Width;

            Flow.MaxSize = maxSize;
            EnsureChildren();

            bool inlineContent = true;
            // Only the first child's type is checked: a block first child selects block layout for
            // the whole cell.
            if (Children.Count > 0 && Children[0].Type == BoxType.Block)
            {
                inlineContent = false;
            }

            if (inlineContent)
            {
                LayoutManager.LayoutInline(this);
            }
            else
            {
                LayoutManager.LayoutBlock(this);
            }
            // The content width leaves out horizontal padding always, and borders only when the
            // table is missing or uses separate borders. Example: 3000 wide, padding 60 + 60 and
            // separate 15 + 15 borders gives 2850.
            if (!this.BoxInfo.IsEmpty)
            {
                maxWidth -= this.BoxInfo.PaddingWidths[3] + this.BoxInfo.PaddingWidths[1];
                if (TableParent == null || TableParent.Borders.Separate)
                {
                    maxWidth -= this.BoxInfo.BorderWidths[3] + this.BoxInfo.BorderWidths[1];
                }
            }
            _size = Flow.CalcSize(maxWidth, -1);

            // Respect the height property if provided.
            if (Content?.Element == null) return _size; // No TD style

            // Percentage and auto heights are ignored; any other height is converted to twips.
            var cssValue = ComputedStyle().GetPropertyCssValue("height");

            if(cssValue != null && ((CssPrimitiveValue)cssValue).PrimitiveType != CssPrimitiveType.Percentage && !"auto".Equals(cssValue.CssText, StringComparison.InvariantCultureIgnoreCase))
            {
                var specifiedHeight = ((CssPrimitiveValue)cssValue).ToTwips();

                // table-layout is read from the cell's own computed style. With fixed, the
                // specified height replaces the content height even when smaller; otherwise it
                // only enlarges it, so content 900 with height 600 stays 900.
                var tableLayout = ComputedStyle().GetPropertyCssValue("table-layout");
                if(tableLayout != null && "fixed".Equals(tableLayout.CssText))
                {
                    _size.Height = specifiedHeight;
                }
                else if (specifiedHeight >= _size.Height)
                {
                    _size.Height = specifiedHeight;
                }
            }

            return _size;
        }

        /// <summary>
        /// Replaces the measured height; Size and the free space used by AlignCell both follow the
        /// new value.
        /// </summary>
        internal void SetCellHeight(float height)
        {
            _size.Height = height;
        }

        /// <summary>
        /// The size this cell uses.
        /// </summary>
        public override SizeF Size => _size;

        /// <summary>
        /// The width of the cell's content box.
        /// </summary>
        /// <remarks>
        /// Can be less than zero if not set, in this case
        /// the largest width is used.
        /// </remarks>
        internal float ContentWidth
        {
            get
            {
                // Cached after the first read, so a percentage is resolved against the container
                // width at that moment.
                if (_contentWidthInitialized) return _contentWidth;
                _contentWidthInitialized = true;
                _contentWidth = -1;

                if (Content?.Element == null) // No TD style
                    return _contentWidth;

                var cssValue = ComputedStyle().GetPropertyCssValue("width");

                if (!(cssValue is CssPrimitiveValue primitiveValue))
                    return _contentWidth;

                if (primitiveValue.PrimitiveType == CssPrimitiveType.Percentage)
                {
                    // A percentage is taken of the container's ChildSize width; 50% of 9000 gives
                    // 4500.
                    _contentWidth = (float)(Container.ChildSize.Width * primitiveValue.GetFloatValue(CssPrimitiveType.Percentage));
                    _contentWidth /= 100f;
                }
                else if (!"auto".Equals(cssValue.CssText, StringComparison.InvariantCultureIgnoreCase))
                {
                    _contentWidth = primitiveValue.ToTwips();
                }

                return _contentWidth;
            }
        }
        /// <summary>
        /// Horizontal borders count toward the cell's width only in separate mode or outside a
        /// table, matching what OnMeasure subtracts.
        /// </summary>
        private float BordersWidth
		{
            get
            {
                float bordersWidth = 0f;
                if (TableParent == null || TableParent.Borders.Separate)
				{
                    if (!this.BoxInfo.IsEmpty)
                    {
                        bordersWidth = this.BoxInfo.BorderWidths[3] + this.BoxInfo.BorderWidths[1];
                    }
                }
                return bordersWidth;
            }
		}
        private float PaddingWidth
        {
            get
            {
                float paddingWidth = 0f;
                if (!this.BoxInfo.IsEmpty)
                {
                    paddingWidth = this.BoxInfo.PaddingWidths[3] + this.BoxInfo.PaddingWidths[1];
                }
                return paddingWidth;
            }
        }
        /// <summary>
        /// Widest minimum width among the boxes on the block's lines, descending into nested blocks
        /// and adding their left and right offsets. Example: an inner block with offsets 60 + 60
        /// whose widest word is 1200 gives 1320.
        /// </summary>
        private static float FindWidestMinBox(ContainingBlock block)
        {
            float minWidth = 0;
            foreach (LineBox line in block.Lines)
            {
                foreach (Box child in line.Boxes)
                {
                    if (child is ContainingBlock childBlock)
                    {
                        float padding = childBlock.TopLeftOffset.Width + childBlock.BottomRightOffset.Width;
                        float innerMin = FindWidestMinBox(childBlock) + padding;
                        minWidth = Math.Max(minWidth, innerMin);
                    }

                    minWidth = Math.Max(minWidth, child.MinimumContentWidth);
                }
            }

            return minWidth;
        }

        /// <summary>
        /// Same walk as FindWidestMinBox, but with maximum content widths.
        /// </summary>
        private static float FindWidestMaxBox(ContainingBlock block)
        {
            float maxWidth = 0;
            foreach (LineBox line in block.Lines)
            {
                foreach (Box child in line.Boxes)
                {
                    if (child is ContainingBlock childBlock)
                    {
                        float padding = childBlock.TopLeftOffset.Width + childBlock.BottomRightOffset.Width;
                        float innerMin = FindWidestMaxBox(childBlock) + padding;
                        maxWidth = Math.Max(maxWidth, innerMin);
                    }

                    maxWidth = Math.Max(maxWidth, child.MaximumContentWidth);
                }
            }

            return maxWidth;
        }

        /// <summary>
        /// Lays the cell out at its content size to get current lines, then restores the stored
        /// MaxSize that OnMeasure overwrote. A set ContentWidth caps the result, then borders and
        /// padding are added.
        /// </summary>
        internal float CalculateMinimumWidth()
        {
            var oldMaxSize = MaxSize;
            try
            {
                OnMeasure(ChildSize);
            }
            finally
            {
                _maxSize = oldMaxSize;
            }

            // The lines built by the measure above are what this walk reads.
            var currMax = FindWidestMinBox(this);

            if (Children.Count > 0 && ContentWidth > 0)
            {
                // Widest word could be placed after width
                currMax = Math.Min(currMax, ContentWidth);
            }

            return currMax + BordersWidth + PaddingWidth;
        }

        /// <summary>
        /// Measures at the current MaxSize, which also stores that size. Here ContentWidth raises
        /// the minimum rather than capping it; a -1 width never wins over a non-negative width.
        /// </summary>
        internal float CalculateMinimumContentWidth()
		{
            OnMeasure(MaxSize);
            float minWidth = FindWidestMinBox(this);

            // Only the first non-empty child is checked, with the text indent added, because the
            // indent applies to the first line.
            foreach (var child in Children)
			{
                if (!child.IsEmpty(true))
				{
                    if (Content != null && Content.Element != null)
					{
                        float textIndent = TextHelper.CalculateTextIndent(ComputedStyle(), this);
                        minWidth = Math.Max(child.MinimumContentWidth + textIndent, minWidth);
                        break;
                    }
                } 
			}

            return Math.Max(minWidth, ContentWidth) + BordersWidth + PaddingWidth;
        }

        /// <summary>
        /// Reads the lines from the last measure without measuring again, then adds the text indent
        /// once and raises the result to ContentWidth.
        /// </summary>
        internal float CalculateMaximumContentWidth()
        {
            float maxWidth = FindWidestMaxBox(this);
            bool needIndent = true;
            // The text indent is added once, with the first child, since it affects just the
            // first line.
            foreach (var child in Children)
            {
                if (needIndent && Content?.Element != null)
                {
                    float textIndent = TextHelper.CalculateTextIndent(ComputedStyle(), this);
                    maxWidth += textIndent;
                    needIndent = false;
                }
                maxWidth = Math.Max(maxWidth, child.MaximumContentWidth);
            }

            return Math.Max(maxWidth, ContentWidth) + BordersWidth + PaddingWidth;
        }
        /// <summary>
        /// The minimum width for this table cell content.
        /// </summary>

        public override float MinimumContentWidth => CalculateMinimumContentWidth();

        /// <summary>
        /// The maximum width for this table cell content.
        /// </summary>

        public override float MaximumContentWidth => CalculateMaximumContentWidth();

        /// <summary>
        /// Status for drawing a non-paged child in full: start 0, end int.MaxValue, status All.
        /// </summary>
        private sealed class SimpleBoxStatusContext : IBoxStatusContext
        {
            public BoxStatus CurrentBoxStatus { get; set; }
            public int CurrentPageNumber { get; set; }
        }

        /// <summary>
        /// Draws the portion of the cell that the given status describes. Everything after the
        /// translation is in cell-local coordinates, with (0, 0) at the cell's corner.
        /// </summary>
        public override void Draw(GraphicsRenderContext context, IBoxStatusContext content)
        {
            // Cells whose status is Complete or None have nothing to draw on this pass.
            if (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Complete)
                return;
            if (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.None)
                return;

            var prevBoxStatus = content.CurrentBoxStatus;
            // Initially, move the drawing point
            // by the cell's location.

            var drawingArea = new RectangleF(Location, Size);

            // Saves the canvas state; the final PopState restores the transform after the cell and
            // its borders are done.
            context.Canvas.PushState();
            context.Canvas.Transform = MatrixEx.Translate(context.Canvas.Transform,
                drawingArea.Location.X, drawingArea.Location.Y, MatrixOrderEx.Prepend);

            var backgroundColor = Color.Transparent;
            if (Content != null && Content.Element != null)
            {
                var cssColor = ComputedStyle().GetPropertyCssValue("background-color");
                if (cssColor != null)
                {
                    backgroundColor = ColorFromCss(cssColor);
                }
            }
            // A fully transparent cell background falls back to its row's color, then to its
            // column's.
            if (backgroundColor.A == Color.Transparent.A)
            {
                var table = TableParent;
                if (table != null)
                {
                    var tr = TableBox.RowByIndex(table, _rowIndex);
                    if (tr != null && tr.Content != null && tr.Content.Element != null)
                    {
                        var cssColor = tr.ComputedStyle().GetPropertyCssValue("background-color");
                        if (cssColor != null)
                        {
                            backgroundColor = ColorFromCss(cssColor);
                        }
                    }
                    if (backgroundColor.A == Color.Transparent.A && _colIndex >= 0 && _colIndex < table.Columns.Count)
					{
                        if (table.Columns[_colIndex] is TableColumnBox tc && tc.Content != null && tc.Content.Element != null)
						{
                            var cssColor = tc.ComputedStyle().GetPropertyCssValue("background-color");
                            if (cssColor != null)
                            {
                                backgroundColor = ColorFromCss(cssColor);
                            }
                        }
                    }
                }

            }

            // When the cell is split across pages, only the first part draws the top border and
            // only the last part draws the bottom border.
            bool handleTop = true, handleBottom = true;
            if (this.SortedChildren.Count > 0)
            {
                if (!DrawingHelper.IsFirstBoxInRange(this, prevBoxStatus))
                {
                    handleTop = false;
                }
                if (!DrawingHelper.IsLastBoxInRange(prevBoxStatus))
                {
                    handleBottom = false;
                }
            }

            var cellArea = new RectangleF(0, 0, Size.Width, Size.Height);
            if (backgroundColor.A != Color.Transparent.A)
			{
                using (var brush = context.Canvas.CreateSolidBrush(backgroundColor))
                {
                    context.Canvas.FillRectangle(brush, cellArea);
                }
            }

            // overflow: hidden clips the children to the cell; the clip is popped before the
            // borders are drawn, so the borders are not clipped.
            var overflow = ComputedStyle().GetPropertyValue("overflow");
            var hiddenParentCanvas = false;
            if ("hidden".Equals(overflow, StringComparison.InvariantCultureIgnoreCase))
            {
                hiddenParentCanvas = true;
                context.Canvas.PushState();
                context.Canvas.IntersectClip(cellArea);
            }

            int prevBoxesNumber = 0;
            // Paged children take their saved states in order, counted by prevBoxesNumber, and
            // CurrentBoxStatus is restored after each. Other children are drawn only if their
            // index falls within the status's range, and the end of the range is ignored when the
            // status is All.
            for (int i = 0; i < this.SortedChildren.Count; i++)
            {
                var child = this.SortedChildren[i];
                if (child is IPaged pagedInnerBox &&
                    pagedInnerBox.SortedChildren.Count > 0 && prevBoxStatus.HasChildren && prevBoxStatus.ChildStates.Count > prevBoxesNumber)
                {
                    content.CurrentBoxStatus = content.CurrentBoxStatus.ChildStates[prevBoxesNumber];
                    ((Box)pagedInnerBox).Draw(context, content);
                    prevBoxesNumber++;

                    content.CurrentBoxStatus = prevBoxStatus;
                    continue;
                }

                var idx = i;
                if (idx < prevBoxStatus.StartPosition)
                    continue;
                if (idx > prevBoxStatus.EndPosition && prevBoxStatus.LayoutStatus != BoxLayoutStatus.All)
                    continue;

                var boxStatus = new SimpleBoxStatusContext { CurrentBoxStatus = new BoxStatus(0, -1, int.MaxValue, BoxLayoutStatus.All), CurrentPageNumber = content.CurrentPageNumber };
                this.SortedChildren[idx].Draw(context, boxStatus);
            }

            if (hiddenParentCanvas)
            {
                context.Canvas.PopState();
            }

            if (!this.BoxInfo.IsEmpty)
            {
                DrawBorder(context, cellArea, handleTop, handleBottom);
            }

            context.Canvas.PopState();
        }

        /// <summary>
        /// Borders are collapsed only when the table exists and does not separate them; a cell with
        /// an out-of-range column index is drawn with plain separate borders instead.
        /// </summary>
        private void DrawBorder(GraphicsRenderContext context, RectangleF area, bool handleTop, bool handleBottom)
        {
            var hasOutline = TableParent?.Borders.Separate == false;

            // A null result comes from an invalid column index, and then no border is drawn.
            var borderInfo = BorderInfo.FromCell(this);
            if (borderInfo == null)
                return;

            BorderWidth columnBorder = new BorderWidth();
            if (hasOutline)
            {
                if (_colIndex >= 0 && _colIndex < TableParent.Columns.Count)
				{
                    columnBorder.Left = ((TableColumnBox) TableParent.Columns[_colIndex]).LeftHalfBorder;
                    // The right and bottom halves come from the last column and row the cell
                    // spans; a missing row gives 0.
                    columnBorder.Right = ((TableColumnBox) TableParent.Columns[_colIndex + _colSpan - 1]).RightHalfBorder;
                    columnBorder.Top = TableBox.RowByIndex(TableParent, _rowIndex)?.TopHalfBorder ?? 0;
                    columnBorder.Bottom = TableBox.RowByIndex(TableParent, _rowIndex + _rowSpan - 1)?.BottomHalfBorder ?? 0;
                }
                else
                {
                    hasOutline = false;
                }
			}

            if (handleTop)
                DrawBorderTop(context, area, borderInfo.Top, borderInfo.MaxWidths, columnBorder,
                    hasOutline);
            if (handleBottom)
                DrawBorderBottom(context, area, borderInfo.Bottom, borderInfo.MaxWidths, columnBorder,
                    hasOutline);
            DrawBorderRight(context, area, borderInfo.Right, borderInfo.MaxWidths, columnBorder,
                    hasOutline);
            DrawBorderLeft(context, area, borderInfo.Left, borderInfo.MaxWidths, columnBorder, 
                    hasOutline);
        }

        /// <summary>
        /// Draws the top edge. In collapsed mode it is skipped when the cell above wins the shared
        /// edge.
        /// </summary>
        private void DrawBorderTop(GraphicsRenderContext context, RectangleF area, Priority priority, CornerWidth maxWidths, 
            BorderWidth columnBorder,bool collapse)
		{
            if (collapse && !priority.UseTarget)
                return;
            PointF start = area.Location, end = new PointF(area.Right, area.Y);

            var color = this.BoxInfo.BorderColors[(int) BoxSide.Top];
            var style = this.BoxInfo.BorderStyles[(int) BoxSide.Top];
            float width = this.BoxInfo.BorderWidths[(int) BoxSide.Top];

            // A zero width draws nothing in either mode.
            if (width == 0) return;

            if (collapse)
            {
                // The line moves up by the larger of the row's half border and half the width,
                // plus another half width. Example: width 30 and a half border of 15 move it up 15
                // + 15 = 30.
                start.Y -= Math.Max(columnBorder.Top, width / 2f) + width / 2f;
                end.Y = start.Y;
                // A won corner extends the line by the corner's full extent; a lost one extends it
                // only by the part of the column half border beyond half the corner width.
                // Example: LeftTop 30 and Left 10 move the start left 30 when won and 0 when lost.
                if (priority.UseBefore)
                    start.X -= Math.Max(columnBorder.Left, maxWidths.LeftTop / 2f) + maxWidths.LeftTop / 2f;
                else
                    start.X -= Math.Max(columnBorder.Left, maxWidths.LeftTop / 2f) - maxWidths.LeftTop / 2f;
                
                if (priority.UseAfter)
                    end.X += Math.Max(columnBorder.Right, maxWidths.RightTop / 2f) + maxWidths.RightTop / 2f;
                else
                    end.X += Math.Max(columnBorder.Right, maxWidths.RightTop / 2f) - maxWidths.RightTop / 2f;

                // In collapsed mode inset is drawn as ridge and outset as groove.
                if (style == BorderStyle.Inset)
                {
                    style = BorderStyle.Ridge;
                }
                else if (style == BorderStyle.Outset)
                {
                    style = BorderStyle.Groove;
                }
            }

	        DrawingHelper.DrawTopBorder(start, end, width, color, style, context.Canvas);
        }
        /// <summary>
        /// Right edge: it moves right by the column's half border, and its ends stretch over the
        /// TopRight and BottomRight corners in the same way as the top edge.
        /// </summary>
        private void DrawBorderRight(GraphicsRenderContext context, RectangleF area, Priority priority, CornerWidth maxWidths, 
            BorderWidth columnBorder, bool collapse)
        {
            if (collapse && !priority.UseTarget)
                return;
            PointF start = new PointF(area.Right, area.Y), end = new PointF(area.Right, area.Bottom);

            var color = this.BoxInfo.BorderColors[(int)BoxSide.Right];
            var style = this.BoxInfo.BorderStyles[(int)BoxSide.Right];
            float width = this.BoxInfo.BorderWidths[(int)BoxSide.Right];

            if (width == 0) return;

            if (collapse)
            {
                start.X += Math.Max(columnBorder.Right, width / 2f) + width / 2f;
                end.X = start.X;
                if (priority.UseBefore)
                    start.Y -= Math.Max(columnBorder.Top, maxWidths.TopRight / 2f) + maxWidths.TopRight / 2f;
                else
                    start.Y -= Math.Max(columnBorder.Top, maxWidths.TopRight / 2f) - maxWidths.TopRight / 2f;

                if (priority.UseAfter)
                    end.Y += Math.Max(columnBorder.Bottom, maxWidths.BottomRight / 2f) + maxWidths.BottomRight / 2f;
                else
                    end.Y += Math.Max(columnBorder.Bottom, maxWidths.BottomRight / 2f) - maxWidths.BottomRight / 2f;

                if (style == BorderStyle.Inset)
                {
                    style = BorderStyle.Ridge;
                }
                else if (style == BorderStyle.Outset)
                {
                    style = BorderStyle.Groove;
                }
            }

            DrawingHelper.DrawRightBorder(start, end, width, color, style, context.Canvas);
        }
        /// <summary>
        /// Bottom edge: it moves down and stretches over the LeftBottom and RightBottom corners.
        /// </summary>
        private void DrawBorderBottom(GraphicsRenderContext context, RectangleF area, Priority priority, CornerWidth maxWidths, 
            BorderWidth columnBorder, bool collapse)
        {
            if (collapse && !priority.UseTarget)
                return;
            PointF start = new PointF(area.X, area.Bottom), end = new PointF(area.Right, area.Bottom);

            var color = this.BoxInfo.BorderColors[(int)BoxSide.Bottom];
            var style = this.BoxInfo.BorderStyles[(int)BoxSide.Bottom];
            float width = this.BoxInfo.BorderWidths[(int)BoxSide.Bottom];

            if (width == 0) return;

            if (collapse)
            {
                start.Y += Math.Max(columnBorder.Bottom, width / 2f) + width / 2f;
                end.Y = start.Y;
                if (priority.UseBefore)
                    start.X -= Math.Max(columnBorder.Left, maxWidths.LeftBottom / 2f) + maxWidths.LeftBottom / 2f;
                else
                    start.X -= Math.Max(columnBorder.Left, maxWidths.LeftBottom / 2f) - maxWidths.LeftBottom / 2f;

                if (priority.UseAfter)
                    end.X += Math.Max(columnBorder.Right, maxWidths.RightBottom / 2f) + maxWidths.RightBottom / 2f;
                else
                    end.X += Math.Max(columnBorder.Right, maxWidths.RightBottom / 2f) - maxWidths.RightBottom / 2f;

                if (style == BorderStyle.Inset)
                {
                    style = BorderStyle.Ridge;
                }
                else if (style == BorderStyle.Outset)
                {
                    style = BorderStyle.Groove;
                }
            }

            DrawingHelper.DrawBottomBorder(start, end, width, color, style, context.Canvas);
        }
        /// <summary>
        /// Left edge: it moves left and stretches over the TopLeft and BottomLeft corners.
        /// </summary>
        private void DrawBorderLeft(GraphicsRenderContext context, RectangleF area, Priority priority, CornerWidth maxWidths,
            BorderWidth columnBorder, bool collapse)
        {
            if (collapse && !priority.UseTarget)
                return;
            PointF start = area.Location, end = new PointF(area.X, area.Bottom);

            var color = this.BoxInfo.BorderColors[(int)BoxSide.Left];
            var style = this.BoxInfo.BorderStyles[(int)BoxSide.Left];
            float width = this.BoxInfo.BorderWidths[(int)BoxSide.Left];

            if (width == 0) return;

            if (collapse)
            {
                start.X -= Math.Max(columnBorder.Left, width / 2f) + width / 2f;
                end.X = start.X;
                if (priority.UseBefore)
                    start.Y -= Math.Max(columnBorder.Top, maxWidths.TopLeft / 2f) + maxWidths.TopLeft / 2f;
                else
                    start.Y -= Math.Max(columnBorder.Top, maxWidths.TopLeft / 2f) - maxWidths.TopLeft / 2f;

                if (priority.UseAfter)
                    end.Y += Math.Max(columnBorder.Bottom, maxWidths.BottomLeft / 2f) + maxWidths.BottomLeft / 2f;
                else
                    end.Y += Math.Max(columnBorder.Bottom, maxWidths.BottomLeft / 2f) - maxWidths.BottomLeft / 2f;

                if (style == BorderStyle.Inset)
                {
                    style = BorderStyle.Ridge;
                }
                else if (style == BorderStyle.Outset)
                {
                    style = BorderStyle.Groove;
                }
            }

            DrawingHelper.DrawLeftBorder(start, end, width, color, style, context.Canvas);
        }

		/// <summary>
		/// Finds the cell covering a grid position. It scans the row leftward from the column for a
		/// cell starting there, drops it if its span ends before the column, and if none is found
		/// retries the rows above, so that row-spanning cells are found. Example: a cell at column
		/// 1 with colspan 2 covers column 2, since 1 + 2 &gt; 2.
		/// </summary>
		static bool TryGetCellByPosition(TableBox table, int column, int row, out TableCellBox cell)
		{
			cell = null;
			if (row < 0 || column < 0 || column >= table.Columns.Count) return false;
			var r = TableBox.RowByIndex(table, row);
			if (r == null) return false;

			for (int j = column; cell == null && j >= 0; j--)
				cell = r.GetCellByColumnIndex(j);
			if (cell != null && cell.ColumnIndex + cell.ColSpan <= column)
				cell = null;

			while (cell == null && row > 0)
			{
				row--;
				TryGetCellByPosition(table, column, row, out cell);
			}

			return cell!=null;
		}

		/// <summary>
		/// Used to recalculate offsets after header/footer has been created. 
		/// </summary>
		internal void RecalculateOffsets()
		{
			// Padding only, like CalcOffsets in collapsed mode but without its empty check, so
			// PaddingWidths must exist.
			var paddingTopLeft = System.Drawing.SizeF.Empty;
			paddingTopLeft.Width += this.BoxInfo.PaddingWidths[3];
			paddingTopLeft.Height += this.BoxInfo.PaddingWidths[0];
			var paddingBottomRight = System.Drawing.SizeF.Empty;
			paddingBottomRight.Width += this.BoxInfo.PaddingWidths[1];
			paddingBottomRight.Height += this.BoxInfo.PaddingWidths[2];
			Flow.ResetOffsets(paddingTopLeft, paddingBottomRight);
			
		}
		/// <summary>
		/// Size of the content box inside this box.
		/// </summary>

		public override SizeF ChildSize
        {
            get
            {
                // Starts from MaxSize, which is the last measured size once one exists, and
                // removes the offsets on each side.
                SizeF size = MaxSize;

                SizeF topLeftOffset = CalculateTopLeftOffset(BoxInfo);
                SizeF bottomRightOffset = CalculateRightBottomOffset(BoxInfo);

                if (!this.BoxInfo.IsEmpty && TableParent != null)
                {
                    // In collapsed mode the borders are taken back out of the offsets, so they use
                    // no content space. Example: 3000 wide with 75 offsets per side that include
                    // 15 borders gives 2880.
                    if (!TableParent.Borders.Separate)
                    {
                        topLeftOffset.Height -= this.BoxInfo.BorderWidths[0];
                        topLeftOffset.Width -= this.BoxInfo.BorderWidths[3];
                        bottomRightOffset.Height -= this.BoxInfo.BorderWidths[2];
                        bottomRightOffset.Width -= this.BoxInfo.BorderWidths[1];
                    }

                }

                size.Height -= topLeftOffset.Height + bottomRightOffset.Height;
                size.Width -= topLeftOffset.Width + bottomRightOffset.Width;

                return size;
            }
        }

        /// <summary>
        /// Table parent box.
        /// </summary>

        internal TableBox TableParent {
            get
            {
                // Walks up the ancestors on every read, returning the nearest TableBox, or null
                // when there is none.
                var p = Parent;
                while (p != null && !(p is TableBox))
                    p = p.Parent;
                return (p == null) ? null : (p as TableBox);
            }
        }

        internal int ColSpan => _colSpan;

        internal int ColumnIndex 
        {
            get { return _colIndex; } 
            set { _colIndex = value; }
        }
        
        internal int RowIndex
        {
            get { return _rowIndex; }
            set { _rowIndex = value; }
        }

        internal int RowSpan => _rowSpan;

        internal void AlignCell(float baseline)
		{
            // The unconstrained content height is compared with the final cell height; when there
            // is no free space nothing moves, and that includes baseline alignment.
            var measuredSize = Flow.CalcSize(-1, -1);
            float freeSpace = Size.Height - measuredSize.Height;

            if (freeSpace <= 0)
                return;

            switch (this.VerticalAlignment)
            {
                case VerticalAlignment.Top:
                    break;
                // Only boxes on lines move, by the free space truncated to whole twips; floats
                // stay in place.
                case VerticalAlignment.Bottom:
                    foreach (var lb in Lines)
                        foreach (var b in lb.Boxes)
                            b.Location = new PointF(b.Location.X, b.Location.Y + (int) freeSpace);
                    break;
                case VerticalAlignment.Middle:
                    // Example: height 900 and content 600 give 300 free, so each box moves down
                    // 150.
                    freeSpace /= 2f;
                    foreach (var lb in Lines)
                        foreach (var b in lb.Boxes)
                            b.Location = new PointF(b.Location.X, b.Location.Y + (int) freeSpace);
                    break;
                case VerticalAlignment.Baseline:
                default:
                    // The first line's baseline is moved to the shared row baseline; a baseline of
                    // 240 and a first line at 200 move each box down 40. A cell with no lines uses
                    // 0.
                    var currentBaseline = 0f;
                    if(Lines.Count > 0)
                    {
                        currentBaseline = Lines[0].Baseline;
                    }
                    var shiftVert = baseline - currentBaseline;
                    foreach (var lb in Lines)
                        foreach (var b in lb.Boxes)
                            b.Location = new PointF(b.Location.X, b.Location.Y + (int) shiftVert);
                    break;
            }
        }
        internal VerticalAlignment VerticalAlignment => _verticalAlignment;
    }
}
