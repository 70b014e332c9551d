/*
 * Builds, measures and draws one table row and supplies its pagination settings. The row's cells
 * are built lazily from the element's child content, and any run of non-cell boxes is wrapped in a
 * new TableCellBox so the children list holds only cells. Measuring finds the enclosing TableBox
 * to get the border spacing, applies an absolute CSS height, and sets each cell's height. Spanning
 * cells get their height from the rows below through TableBox.RowHeightByIndex, and every cell is
 * then aligned on one shared baseline. Drawing walks SortedChildren and pairs each drawable cell,
 * in order, with the next child entry of the current BoxStatus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
    /// <summary>
    /// Represents a table row.
    /// </summary>
    internal class TableRowBox : Box, IContainer, IPaged
    {
        /// <summary>
        /// Built from the computed style at construction; ChildSize passes it to the containing
        /// block to work out the offsets that shrink the space given to the cells.
        /// </summary>
        private BoxInfo _boxInfo;
        /// <summary>
        /// Set only by the style-based constructor; when it is non-null, ComputedStyle returns it,
        /// so a row with no element still has a style.
        /// </summary>
        private ICssStyleDeclaration _style;
        /// <summary>
        /// _cellHeight only grows inside OnMeasure and can also be set through CellHeight; the top
        /// half border becomes every cell's Y, and the bottom half border is added to the row
        /// height.
        /// </summary>
        private float 
            _cellHeight,
            _topHalfBorder,
            _bottomHalfBorder;
        private BoxCollection _children;
        /// <summary>
        /// Both stay 2 unless the style gives a number value for orphans or widows.
        /// </summary>
        private int
            _orphans = 2,
            _widows = 2;
        /// <summary>
        /// Inside defaults to Avoid; before and after keep the enum's default value unless the
        /// style names a keyword.
        /// </summary>
        private PageBreak
            _pageBreakBefore,
            _pageBreakAfter,
            _pageBreakInside = PageBreak.Avoid;
        /// <summary>
        /// Filled on the first SortedChildren access and never rebuilt after that.
        /// </summary>
        private BoxCollection _sortedChildren;

        /// <summary>
        /// Initializes a new instance of <see cref="TableRowBox"/>.
        /// </summary>
        /// <param name="element"><see cref="CssXmlElement"/> represented by this box.</param>
        /// <param name="container"><see cref="IContainer"/> that contains this box.</param>
        public TableRowBox(CssXmlElement element, IContainer container)
            : base(ContentRange.Create(element), container, BoxType.Inline)
        {
            // Computed after the base constructor has stored the content, so the style resolves
            // against the element.
            ICssStyleDeclaration style = this.ComputedStyle();
            this._boxInfo = new BoxInfo(style, this);
            LoadPaginationValues(style);
        }
        /// <summary>
        /// Initializes a new instance of <see cref="TableRowBox"/>.
        /// </summary>
        /// <param name="style"><see cref="ICssStyleDeclaration"/> used by this box.</param>
        /// <param name="container"><see cref="IContainer"/> that contains this box.</param>
        public TableRowBox(ICssStyleDeclaration style, IContainer container)
            : base(null, container, BoxType.Inline)
        {
            // This constructor has no content, so the style passed in goes straight to BoxInfo and
            // the pagination loader, and is also kept for ComputedStyle.
            this._boxInfo = new BoxInfo(style, this);
            this._style = style;
            LoadPaginationValues(style);
        }

        //==constructor fin

        /// <summary>
        /// Determines the maximum size available for these box's children.
        /// </summary>
        private SizeF DetermineMaxSize()
        {
            // With no container the result stays empty, so the cells are given a zero size.
            SizeF result = SizeF.Empty;
            IContainer container = this.Container;
            if (container != null)
                result = container.ChildSize;
            return result;
        }

        /// <summary>
        /// Determines the maximum baseline for cells with VA.BASELINE
        /// </summary>
        private float DetermineBaseline()
        {
            // -1 means no baseline-aligned cell has any lines, and AlignCell receives it
            // unchanged; with first-line baselines of 120 and 180 the result is 180.
            float baselineMax = -1;
            foreach (TableCellBox cell in Children)
                if (cell.VerticalAlignment == VerticalAlignment.Baseline)
                    if (cell.Lines.Count > 0)
                        baselineMax = Math.Max(baselineMax, cell.Lines[0].Baseline);
            return baselineMax;
        }

        /// <summary>
        /// Maps a column index to the cell that covers it by adding up ColSpan values; with spans
        /// 1, 2, 1 the running totals are 1, 3, 4, so index 2 returns the second cell and index 4
        /// or more returns null.
        /// </summary>
        internal TableCellBox GetCellByColumnIndex(int index)
        {
            int builtIndex = 0;
            foreach (TableCellBox cell in Children)
            {
                builtIndex += cell.ColSpan;
                if (index < builtIndex) return cell;
            }
            return null;
        }

        internal BoxInfo BoxInfo
        {
            get { return this._boxInfo; }
        }

        /// <summary>
        /// Measures and aligns this row's cells.
        /// </summary>
        protected override SizeF OnMeasure(FormattedTextContext context, SizeF maxSize)
        {
            // Walks up through the containers to the nearest TableBox; it stays null for a row
            // that has no table above it.
            IContainer parentTable = this.Parent;
            while (parentTable != null && !(parentTable is TableBox)) parentTable = parentTable.Parent;
            TableBox tableParent = parentTable as TableBox;
            // True only when the table collapses its borders; in that case the right half border
            // of each cell's last column is added to the row width.
            bool backgroundDrawedEarly = false;
            //Размер с учётом горизонтальных разделителей между строками (если строка таблицы)
            float spaceBetweenRows = 0f;
            float spaceBetweenColumns = 0f;
            if (tableParent != null)
                if (tableParent.Borders.Separate)
                {
                    // In separate-border mode the table's horizontal and vertical spacing feed the
                    // width and the spanning-height math below.
                    spaceBetweenRows = tableParent.Borders.Horizontal;
                    spaceBetweenColumns = tableParent.Borders.Vertical;
                }
                else backgroundDrawedEarly = true;
            // Only element-backed rows read a CSS height, and only an absolute length counts; in
            // twips, a current 300 and a height of 20pt (400) raise _cellHeight to 400, and a
            // smaller value leaves it unchanged.
            if ((Content != null) && (Content.Element != null))
            {
                ICssValue value = this.ComputedStyle().GetPropertyCssValue("height");
                if (value != null)
                    if (value is CssAbsPrimitiveLengthValue)
                    {
                        float cellBoundaryValue = ((CssPrimitiveValue)value).ToTwips();
                        if (cellBoundaryValue > _cellHeight)
                            _cellHeight = cellBoundaryValue;
                    }
            }
            // Taken from the cells' first lines before any height is set, so every
            // baseline-aligned cell lines up on the same value.
            float baseline = DetermineBaseline();
            foreach (TableCellBox cell in this.Children)
            {
                // Each cell keeps its X and starts just below the top half border.
                cell.Location = new PointF(cell.Location.X, _topHalfBorder);
                // A cell spanning N rows gets the height of the next N-1 rows, taken from the
                // table, plus this row's height; a row outside a table leaves that cell's height
                // unset.
                if (cell.RowSpan > 1)
                {
                    if (parentTable != null)
                        cell.SetCellHeight(TableBox.RowHeightByIndex(parentTable, this, cell.RowSpan - 1, spaceBetweenColumns) + _cellHeight);
                }
                else cell.SetCellHeight(_cellHeight);
                // Aligning comes after SetCellHeight so that vertical alignment works within the
                // final height.
                cell.AlignCell(baseline);
            }
            float heightResult = 0;
            float widthResult = 0;
            float spaceToRightColumnCorner = 0;
            TableColumnBox column;

            // The second pass runs after every cell has its size and position.
            foreach (TableCellBox cell in this.Children)
            {
                if (backgroundDrawedEarly)
                {
                    // Picks the cell's last spanned column; a cell at column 2 with ColSpan 2
                    // reads column 3.
                    column = tableParent.Columns[cell.ColumnIndex + cell.ColSpan - 1] as TableColumnBox;
                    if (column != null)
                        spaceToRightColumnCorner = column.RightHalfBorder;
                }
                // Counts only this row's share of a spanning cell; Y 10, height 900, RowSpan 3,
                // spacing 30 and bottom border 10 give 10 + 300 - 60 + 10 = 260.
                heightResult = Math.Max(cell.Location.Y + (cell.Size.Height / cell.RowSpan) - spaceBetweenColumns * (cell.RowSpan - 1) + _bottomHalfBorder,
                    heightResult);
                // The width is the right edge of the farthest cell plus the collapsed-border
                // allowance.
                widthResult = Math.Max(cell.Location.X + cell.Size.Width + spaceToRightColumnCorner, widthResult);
            }
            // The separate-mode horizontal spacing is added once, after the widest cell is found.
            widthResult += spaceBetweenRows;
            return new SizeF(widthResult, heightResult);
        }

        /// <summary>
        /// Can be set from outside before measuring; OnMeasure only raises it.
        /// </summary>
        internal float CellHeight
        {
            get { return _cellHeight; }
            set { _cellHeight = value; }
        }


        internal float TopHalfBorder
        {
            get { return _topHalfBorder; }
            set { _topHalfBorder = value; }
        }

        internal float BottomHalfBorder
        {
            get { return _bottomHalfBorder; }
            set { _bottomHalfBorder = value; }
        }


        public override void Draw(IGraphicsRenderContext context, FormattedTextContentRange content)
        {
            // Nothing is drawn, not even the transform, when the row's status is Complete or
            // Empty.
            if ((content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Complete) ||
                (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Empty))
                return;

            // Kept so that it can be restored after each cell draws under its own child state.
            BoxStatus baseStatus = content.CurrentBoxStatus;
            RectangleF bounds = new RectangleF(this.Location, this.Size);
            // The row origin is pushed and translated so that cells draw in row-local coordinates;
            // the PopState at the end balances it.
            context.Canvas.PushState();
            context.Canvas.TranslateTransform(bounds.Location.X, bounds.Location.Y);

            int count = this.SortedChildren.Count;

            IPaged child;
            int crtIndex = 0;
            // crtIndex advances only for IPaged children that have sorted children and a matching
            // child state, so states pair in order with those cells; other children use no state.
            for (int i = 0; i < this.SortedChildren.Count; i++)
            {
                child = this.SortedChildren[i] as IPaged;
                if (child != null)
                {
                    if (child.SortedChildren.Count > 0)
                    {
                        if (baseStatus.HasChildren && baseStatus.ChildStates.Count > crtIndex)
                        {
                            // The cell draws under its own state, and the restore at 239 makes the
                            // next lookup index from the row's state again.
                            content.CurrentBoxStatus = content.CurrentBoxStatus.ChildStates[crtIndex];
                            (child as Box).Draw(context, content);
                            crtIndex++;
                            content.CurrentBoxStatus = baseStatus;
                        }
                    }
                }
            }

            context.Canvas.PopState();
        }

        //===========Container
        public SizeF ChildSize
        {
            get
            {
                // The container's child size minus this row's offsets on each side; a width of
                // 10000 with offsets of 100 and 150 leaves 9750.
                SizeF maxSize = this.MaxSize;
                SizeF topLeftOffset = this.ContainingBlock.CalculateTopLeftOffset(_boxInfo);
                SizeF rightBottomOffset = this.ContainingBlock.CalculateRightBottomOffset(_boxInfo);

                maxSize.Height -= topLeftOffset.Height + rightBottomOffset.Height;
                maxSize.Width -= topLeftOffset.Width + rightBottomOffset.Width;
                return maxSize;
            }
        }

        /// <summary>
        /// Worked out again on every access from the container's current ChildSize.
        /// </summary>
        public SizeF MaxSize
        {
            get { return this.DetermineMaxSize(); }
        }

        public IContainer Parent
        {
            get
            {
                return this.Container;
            }
        }

        /// <summary>
        /// Reading Children builds the cell list on first use.
        /// </summary>
        public BoxCollection Children
        {
            get
            {
                this.EnsureChildren();
                return _children;
            }
        }

        public override bool HasChildren
        {
            get
            {
                return this.Children.Count > 0;
            }
        }

        /// <summary>
        /// Override to change how the children are regenerated.
        /// </summary>
        protected virtual void EnsureChildren()
        {
            // Built only once; later calls keep the cached list, which only ReEnsureChildren
            // rewrites in place.
            if (_children != null)
                return;

            _children = new BoxCollection();
            // A row with no content, or with an element that has no children, ends up with an
            // empty list.
            if (Content == null || this.Content.Element.FirstChild == null)
                return;

            // The creator walks the element's children, starting from the first.
            BoxFromContentCreator childCreator = BoxFromContentCreator.Create(this.Content.Element.FirstChild, this, false);


            while (childCreator.MoveNext())
            {
                Box child = childCreator.Current;
                if (child == null)
                    continue;
                // Cells are kept as they are; this.Children returns _children, which is already
                // non-null here.
                if (child is TableCellBox)
                    this.Children.Add(child);
                else
                {
                    // Consecutive non-cell boxes share one wrapper cell styled like the row, so
                    // [text, span, td, text] becomes [cell(text, span), td, cell(text)].
                    bool cellNotClosed = true;
                    TableCellBox notClosedCell = new TableCellBox(ComputedStyle(), this);
                    // Each loose box is added as a new box created from its content.
                    Box child2 = Box.Create(child.Content, notClosedCell);
                    notClosedCell.Children.Add(child2);

                    // The inner loop consumes the shared enumerator, so the outer loop resumes
                    // after the cell that closed the wrapper.
                    while (childCreator.MoveNext())
                    {
                        child = childCreator.Current;
                        if (child == null)
                            continue;
                        if (child is TableCellBox)
                        {
                            this.Children.Add(notClosedCell);
                            cellNotClosed = false;
                            this.Children.Add(child);
                            break;
                        }
                        else
                        {
                            child2 = Box.Create(child.Content, notClosedCell);
                            notClosedCell.Children.Add(child2);
                        }
                    }

                    // The wrapper is still added when the content runs out before another cell
                    // appears.
                    if (cellNotClosed) this.Children.Add(notClosedCell);
                }

            }
            
        }

        /// <summary>
        /// Regroups existing children only for rows whose content has no first child, such as rows
        /// built from a style with children added directly.
        /// </summary>
        internal void ReEnsureChildren()
        {
            if (Content != null && Content.Element.FirstChild != null) 
                return;

            // Makes sure _children exists before it is enumerated below.
            if (_children == null)       //Метод сработал - отрисовка идёт не от PrepareDraw
                EnsureChildren();        //и BoxFromContentCreator.Create(.. Content = null вызываяе ошибку

            Box child;
            // Uses the same grouping as EnsureChildren, but moves the existing box objects into
            // the wrappers instead of creating new boxes from content.
            BoxCollection sortedChildren = new BoxCollection();
            IEnumerator boxEnumerator = _children.GetEnumerator();

            while (boxEnumerator.MoveNext())
            {
                child = boxEnumerator.Current as Box;
                if (child is TableCellBox)
                    sortedChildren.Add(child);
                else
                {
                    bool cellNotClosed = true;
                    TableCellBox notClosedCell = new TableCellBox(ComputedStyle(), this);
                    notClosedCell.Children.Add(child);

                    while (boxEnumerator.MoveNext())
                    {
                        child = boxEnumerator.Current as Box;
                        if (child is TableCellBox)
                        {
                            sortedChildren.Add(notClosedCell);
                            cellNotClosed = false;
                            sortedChildren.Add(child);
                            break;
                        }
                        else
                            notClosedCell.Children.Add(child);
                    }

                    if (cellNotClosed) sortedChildren.Add(notClosedCell);
                }


            }
            // The collection is refilled in place so that holders of it see the regrouped cells;
            // the foreach cast relies on the grouping having left only cells.
            _children.Clear();
            foreach (TableCellBox cell in sortedChildren)
                _children.Add(cell);
        }
        
        public override ICssStyleDeclaration ComputedStyle()
        {
            // The stored style wins, so style-built rows never fall back to the base lookup.
            if (_style != null)            
                return _style;            
            return base.ComputedStyle();
        }
        //===========Container fin
        //======= IPaged

        public int OrphanMinimum
        {
            get
            {
                return _orphans;
            }
        }

        public int WidowMinimum
        {
            get
            {
                return _widows;
            }
        }

        public PageBreak PageBreakBefore
        {
            get
            {
                return _pageBreakBefore;
            }
        }

        public PageBreak PageBreakAfter
        {
            get
            {
                return _pageBreakAfter;
            }
        }

        public PageBreak PageBreakInside
        {
            get
            {
                return _pageBreakInside;
            }
        }

        public bool ContentCanOverflow
        {
            get
            {
                // Rows report that their content can overflow, while row groups report that theirs
                // cannot.
                return true;
            }
        }

        public BoxCollection SortedChildren
        {
            get
            {
                // Reads the _children field rather than Children, so the children must already
                // have been built before the first access; the sorted copy is not refreshed later.
                if (_sortedChildren == null)
                {
                    _sortedChildren = new BoxCollection();
                    _sortedChildren.AddRange(_children);
                    _sortedChildren.Sort();
                }
                return _sortedChildren;
            }
        }

        private void LoadPaginationValues(ICssStyleDeclaration style)
        {
            // Only a CSS primitive length value is read, and the cast truncates, so 3.7 becomes 3.
            ICssValue value = style.GetPropertyCssValue("orphans");
            if (value != null)
            {
                if (value is CssPrimitiveLengthValue)
                {
                    _orphans = (int)((CssPrimitiveLengthValue)value).GetFloatValue(CssPrimitiveType.Number);
                }
            }

            value = style.GetPropertyCssValue("widows");
            if (value != null)
            {
                if (value is CssPrimitiveLengthValue)
                {
                    _widows = (int)((CssPrimitiveLengthValue)value).GetFloatValue(CssPrimitiveType.Number);
                }
            }

            // Five keywords map to PageBreak values; a null or unlisted value leaves the field as
            // it was.
            string pageBreak = style.GetPropertyValue("page-break-before");
            if (pageBreak != null)
            {
                switch (pageBreak)
                {
                    case "auto":
                        _pageBreakBefore = PageBreak.Auto;
                        break;
                    case "avoid":
                        _pageBreakBefore = PageBreak.Avoid;
                        break;
                    case "always":
                        _pageBreakBefore = PageBreak.Always;
                        break;
                    case "left":
                        _pageBreakBefore = PageBreak.Left;
                        break;
                    case "right":
                        _pageBreakBefore = PageBreak.Right;
                        break;
                }
            }

            pageBreak = style.GetPropertyValue("page-break-after");
            if (pageBreak != null)
            {
                switch (pageBreak)
                {
                    case "auto":
                        _pageBreakAfter = PageBreak.Auto;
                        break;
                    case "avoid":
                        _pageBreakAfter = PageBreak.Avoid;
                        break;
                    case "always":
                        _pageBreakAfter = PageBreak.Always;
                        break;
                    case "left":
                        _pageBreakAfter = PageBreak.Left;
                        break;
                    case "right":
                        _pageBreakAfter = PageBreak.Right;
                        break;
                }
            }

            // Inside accepts only auto and avoid; anything else keeps the default Avoid.
            pageBreak = style.GetPropertyValue("page-break-inside");
            if (pageBreak != null)
            {
                switch (pageBreak)
                {
                    case "auto":
                        _pageBreakInside = PageBreak.Auto;
                        break;
                    case "avoid":
                        _pageBreakInside = PageBreak.Avoid;
                        break;
                }
            }
        }
    }
}
