/*
 * Lays out and draws a group of table rows, and serves as the base for header and footer groups.
 * The child list is built lazily from the element's content, and only table-related boxes are
 * kept. Measuring stacks each child below the previous one, with a gap when the direct parent
 * table uses separate borders. The bounding extent of the stacked children becomes the group size.
 * Drawing fills the CSS background and then draws each child under its matching BoxStatus child
 * state, as rows do with their cells. Orphan, widow and page-break settings are read from the
 * style once, at construction.
 */
using System;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using System.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
    #region TableRowGroupBox
    /// <summary>
    /// Represents a table body group.
    /// </summary>
    internal class TableRowGroupBox : Box, IContainer, IPaged
    {
        /// <summary>
        /// Built from the computed style at construction and used by ChildSize to work out the
        /// offsets that shrink the space given to children.
        /// </summary>
        private BoxInfo _boxInfo;
        private BoxCollection _children;
        /// <summary>
        /// Both stay 2 unless the style supplies a number value.
        /// </summary>
        private int
            _orphans = 2,
            _widows  = 2;
        /// <summary>
        /// Inside defaults to Avoid; before and after keep the enum's default value unless the
        /// style names a keyword.
        /// </summary>
        private PageBreak
            _pageBreakBefore,
            _pageBreakAfter,
            _pageBreakInside = PageBreak.Avoid;
        /// <summary>
        /// Filled on the first SortedChildren access and never rebuilt.
        /// </summary>
        private BoxCollection _sortedChildren;

        /// <summary>
        /// Initializes a new instance of <see cref="TableRowGroupBox"/>.
        /// </summary>
        /// <param name="element"><see cref="CssXmlElement"/> represented by this box.</param>
        /// <param name="container"><see cref="IContainer"/> that contains this box.</param>
        public TableRowGroupBox(CssXmlElement element, IContainer container)
            : base(ContentRange.Create(element), container, BoxType.Inline)
        {
            // Computed after the base constructor has stored the content, so the style resolves
            // against the element.
            ICssStyleDeclaration style = this.ComputedStyle();
            this._boxInfo = new BoxInfo(style, this);
            LoadPaginationValues(style);
        }

        //===============constructor fin

        /// <summary>
        /// Determines the maximum size available for these box's children.
        /// </summary>
        private SizeF DetermineMaxSize()
        {
            // With no container the result stays empty, so the rows get a zero maximum size.
            SizeF result = SizeF.Empty;
            IContainer container = this.Container;
            if (container != null)
                result = container.ChildSize;
            return result;
        }

        internal BoxInfo BoxInfo
        {
            get { return this._boxInfo; }
        }

        /// <summary>
        /// Measures and positions this box's children.
        /// </summary>
        protected override SizeF OnMeasure(FormattedTextContext context, SizeF maxSize)
        {
            //Размер с учётом горизонтальных разделителей между строками (если heading group вложен в таблицу)
            float spaceBetweenRows = 0f;
            // True only when the direct parent is a TableBox, since a null from the as cast fails
            // the is test; the gap comes from the table's vertical border spacing, and only in
            // separate mode.
            if (this.Parent as TableBox is TableBox)
                if ((this.Parent as TableBox).Borders.Separate)
                    spaceBetweenRows = (this.Parent as TableBox).Borders.Vertical;
            // Rows are placed in this box's coordinate space starting from zero, so each
            // row's top is the sum of the earlier row heights plus one gap per earlier row.
            float heightCount = 0f;
            // Each row is measured against this group's MaxSize, which is the container's child
            // size; with row heights 400 and 500 and a gap of 30, the rows sit at Y 0 and 430.
            foreach (Box row in this.Children)
            {
                SizeF rowSize = row.Measure(context, this.MaxSize);
                row.Location = new PointF(0f, heightCount);
                heightCount += rowSize.Height + spaceBetweenRows;
            }
            // The extent is the farthest bottom and right edge, so the example gives a height of
            // 930, and the gap after the last row is not counted.
            float heightResult = 0;
            float widthResult = 0;
            foreach (Box row in this.Children)
            {
                heightResult = Math.Max(row.Location.Y + row.Size.Height, heightResult);
                widthResult = Math.Max(row.Location.X + row.Size.Width, widthResult);
            }
            return new SizeF(widthResult, heightResult);
        }

        public override void Draw(IGraphicsRenderContext context, FormattedTextContentRange content)
        {
            // Nothing is drawn, not even the background, when the group's status is Complete or
            // Empty.
            if ((content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Complete) ||
                (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Empty))
                return;

            // Kept so that it can be restored after each child draws under its own child state.
            BoxStatus baseStatus = content.CurrentBoxStatus;
            RectangleF bounds = new RectangleF(this.Location, this.Size);
            // The canvas is translated to the group origin, so everything below draws in
            // group-local coordinates.
            context.Canvas.PushState();
            context.Canvas.TranslateTransform(bounds.Location.X, bounds.Location.Y);

            int count = this.SortedChildren.Count;

            //Background
            if (this.Content != null && this.Content.Element != null)
            {
                // Only element-backed groups paint a background; a missing background-color is
                // filled as Transparent.
                ICssValue value = this.ComputedStyle().GetPropertyCssValue("background-color");
                Color bgColor = Color.Transparent;
                if (value != null)
                    bgColor = this.ContainingBlock.ColorFromCss(value);
                // The rectangle is moved to the origin because the canvas is already translated to
                // the group's location.
                bounds.Location = PointF.Empty;
                using (var brush = context.Canvas.CreateSolidBrush(ToColorEx(bgColor)))
                    context.Canvas.FillRectangle(brush, ToRectangleFEx(bounds));
            }
            //Background

            IPaged child;
            int crtIndex = 0;
            // crtIndex advances only for IPaged children that have sorted children and a matching
            // child state, so the states pair in order with those children.
            for (int i = 0; i < this.SortedChildren.Count; i++)
            {
                child = this.SortedChildren[i] as IPaged;
                if (child != null)
                {
                    if (child.SortedChildren.Count > 0)
                    {
                        if (baseStatus.HasChildren && baseStatus.ChildStates.Count > crtIndex)
                        {
                            // The child draws under its own state, and the restore at 675 makes
                            // the next lookup index from the group's state again.
                            content.CurrentBoxStatus = content.CurrentBoxStatus.ChildStates[crtIndex];
                            (child as Box).Draw(context, content);
                            crtIndex++;
                            content.CurrentBoxStatus = baseStatus;
                        }
                    }
                }
            }

            // Balances the PushState made before the translation.
            context.Canvas.PopState();
        }

        //===========Container
        public SizeF ChildSize
        {
            get
            {
                // The container's child size minus this group's offsets on each side; a height of
                // 8000 with offsets of 200 and 300 leaves 7500.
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
        /// Reading Children builds the child list on first use.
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
            // Built only once; later calls return the cached list.
            if (_children != null)
                return;

            _children = new BoxCollection();
            // Dereferences Content directly, which relies on the constructor always creating it
            // from an element.
            if (this.Content.Element.FirstChild == null)
                return;
            BoxFromContentCreator childCreator = BoxFromContentCreator.Create(this.Content.Element.FirstChild, this, false);

            while (childCreator.MoveNext())
            {
                Box child = childCreator.Current;
                // Only table-kind boxes are kept, including nested tables, and any other box the
                // creator yields is dropped rather than wrapped.
                if (child is TableRowBox || child is TableRowGroupBox || child is TableHeaderGroupBox || child is TableFooterGroupBox
                    || child is TableColumnGroupBox || child is TableColumnBox || child is TableCellBox
                    || child is TableCaptionBox || child is TableBox)
                    this.Children.Add(child);
            }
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

        public bool ContentCanOverflow
        {
            get
            {
                // Row groups report that their content cannot overflow.
                return false;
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

        public BoxCollection SortedChildren
        {
            get
            {
                // Goes through Children, so the first access also builds the child list; the
                // sorted copy is not refreshed afterwards.
                if (_sortedChildren == null)
                {
                    _sortedChildren = new BoxCollection();
                    _sortedChildren.AddRange(this.Children);
                    _sortedChildren.Sort();
                }
                return _sortedChildren;
            }
        }


        private void LoadPaginationValues(ICssStyleDeclaration style)
        {
            // Only a CSS primitive length value is read, and the cast truncates, so 2.9 becomes 2.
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

    #endregion
    #region TableFooterGroupBox
    /// <summary>
    /// Represents a table foot group.
    /// </summary>
    internal class TableFooterGroupBox : TableRowGroupBox
    {
        /// <summary>
        /// Initializes a new instance of <see cref="TableFooterGroupBox"/>.
        /// </summary>
        /// <param name="element"><see cref="CssXmlElement"/> represented by this box.</param>
        /// <param name="container"><see cref="IContainer"/> that contains this box.</param>
        public TableFooterGroupBox(CssXmlElement element, IContainer container)
            : base(element, container)
        { }
    }
    #endregion
    #region TableHeaderGroupBox
    /// <summary>
    /// Represents a table head group.
    /// </summary>
    internal class TableHeaderGroupBox : TableRowGroupBox
    {
        /// <summary>
        /// Initializes a new instance of <see cref="TableHeaderGroupBox"/>.
        /// </summary>
        /// <param name="element"><see cref="CssXmlElement"/> represented by this box.</param>
        /// <param name="container"><see cref="IContainer"/> that contains this box.</param>
        public TableHeaderGroupBox(CssXmlElement element, IContainer container)
            : base(element, container)
        { }
    }
    #endregion
}
