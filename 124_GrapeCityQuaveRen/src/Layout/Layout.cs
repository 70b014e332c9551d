/*
 * Defines the node types of a finished page layout: a tree of pages, grids, rows, columns and
 * cells that outside code reads through the extensibility interfaces. LayoutTree keeps the pages
 * and can report progress as pages arrive. LGrid and LRow take their cells through SetCells after
 * construction, not through SetChildren, so SetCells has to run before their cells are read. A
 * grid cell is handed out as an LCell, which holds at most one content area. BordersImpl copies a
 * content area's border style into plain values.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Layout
{
    /// <summary>
    /// Base for synthetic containers. Such a container is never interactive, has no name, report
    /// item or content range, and reports itself as both first and last in each direction.
    /// Subclasses supply only Children.
    /// </summary>
    internal abstract class LContainer : Rendering.Layout.ILayoutAreaInternal
    {
        public LContainer(Rect<int> bounds, Extensibility.Layout.ILayoutArea parent)
        {
            Bounds = bounds;
            Parent = parent;
        }

        /// <summary>
        /// These explicit ICell members let the container serve directly as a 1x1 grid cell whose
        /// content is itself. This is why LGrid.NewCell can use such an area without wrapping it.
        /// </summary>
        Extensibility.Layout.ILayoutArea Rendering.Layout.ICell.Content { get { return this; } }
        int Rendering.Layout.ICell.RowSpan { get { return 1; } }
        int Rendering.Layout.ICell.ColSpan { get { return 1; } }

        public Rect<int> Bounds { get; private set; }

        public bool IsInteractive => false;

        public float Left => Bounds.Left;

        public float Top => Bounds.Top;

        public float Width => Bounds.Width;

        public float Height => Bounds.Height;

        public Extensibility.Layout.IContentRange ContentRange => SimpleContentRange.Null;
        public bool IsFirstHorizontally => true;

        public bool IsLastHorizontally => true;

        public bool IsFirstVertically => true;

        public bool IsLastVertically => true;

        /// <summary>
        /// The page is found by walking up through Parent. A container with no parent has no page.
        /// </summary>
        public virtual Extensibility.Layout.ILayoutPage Page => Parent?.Page;

        public Extensibility.Layout.ILayoutArea Parent { get; private set; }

        public string Name => string.Empty;

        public Extensibility.Rendering.Components.IReportItem ReportItem => null;

        public IList<Rendering.Components.InteractiveArea> InteractivityAreas => null;

        public abstract IReadOnlyList<Extensibility.Layout.ILayoutArea> Children { get; }
    }

    internal sealed class LayoutTree : Extensibility.Layout.ILayoutTree
    {
        private readonly ThreadSafeList<Extensibility.Layout.ILayoutPage> _pages;

        public LayoutTree(ReportLayoutState reportState, string evalMessage)
        {
            State = reportState;
            MasterReport = reportState.Report;
            MetadataDictionary = reportState.Metadata;
            _pages = new ThreadSafeList<Extensibility.Layout.ILayoutPage>(this);
            EvaluationMessage = evalMessage;
        }

        /// <summary>
        /// Each page is appended before the callback sees it. The callback gets a zero-based index,
        /// PageNumber - 1. If it returns false, the remaining pages are never enumerated, but the
        /// pages already added stay. Example: for pages 1 to 5 with a callback that returns false
        /// on page 3, the tree keeps pages 1 to 3.
        /// </summary>
        public void SetPages(Extensibility.Layout.ITargetDevice targetDevice,
            IEnumerable<Extensibility.Layout.ILayoutPage> pages,
            Extensibility.Layout.LayoutNotificationCallback callback)
        {
            foreach (var page in pages)
            {
                _pages.Add(page);
                if (callback == null)
                    continue;

                var s = new Extensibility.Layout.LayoutState(this, targetDevice, page.PageNumber - 1);
                if (!callback(s))
                    return;
            }
        }

        /// <summary>
        /// Disposes only the shared report state; the pages are not disposed here.
        /// </summary>
        public void Dispose()
        {
            State.Dispose();
        }

        public ReportLayoutState State { get; private set; }

        public Extensibility.Rendering.Components.IReport MasterReport { get; private set; }

        /// <summary>
        /// An out-of-range index returns null instead of throwing. Example: with three pages, index
        /// 3 or -1 gives null.
        /// </summary>
        public Extensibility.Layout.ILayoutPage this[int index] => index < 0 || index >= PageCount ? null : _pages[index];

        public IEnumerable<Extensibility.Layout.ILayoutPage> Pages => _pages;

        public int PageCount => _pages.Count;

        public Extensibility.Rendering.Components.IMetadataDictionary MetadataDictionary { get; private set; }

        public string EvaluationMessage { get; private set; }
    }

    /// <summary>
    /// Grid of cells stored as one flat array. As its own Children list it enumerates only the
    /// non-empty cells, in row order.
    /// </summary>
    internal sealed class LGrid : LayoutArea, Extensibility.Layout.IGrid, Extensibility.Layout.ISpanCellMethodResolver,
        IItemCollection<Extensibility.Layout.ILayoutArea>, IReadOnlyList<Extensibility.Layout.ILayoutArea>, Extensibility.Layout.IGridColumns
    {
        private class Cell : Rendering.Layout.ICell
        {
            public Cell(Extensibility.Layout.ILayoutArea content)
            {
                Content = content;
            }

            public Extensibility.Layout.ILayoutArea Content { get; private set; }
            public int RowSpan => 1;
            public int ColSpan => 1;
        }

        private class Span : Rendering.Layout.ICell
        {
            public Span(Extensibility.Layout.ILayoutArea content, int rowSpan, int colSpan)
            {
                Content = content;
                RowSpan = rowSpan;
                ColSpan = colSpan;
            }

            public Extensibility.Layout.ILayoutArea Content { get; private set; }
            public int RowSpan { get; private set; }
            public int ColSpan { get; private set; }
        }

        /// <summary>
        /// Row-major array, where entry (row, column) sits at row * Columns + column. It is null
        /// until SetCells is called, and any entry may be null for an empty or spanned-over
        /// position.
        /// </summary>
        private Rendering.Layout.ICell[] _cells;

        /// <summary>
        /// A 1x1 cell reuses content that already implements the internal cell interface and wraps
        /// any other content in Cell. Any other span is recorded in a Span.
        /// </summary>
        public static Rendering.Layout.ICell NewCell(Extensibility.Layout.ILayoutArea content, int rowSpan, int colSpan)
        {
            return rowSpan == 1 && colSpan == 1
                ? (content as Rendering.Layout.ILayoutAreaInternal) ?? new Cell(content)
                : new Span(content, rowSpan, colSpan);
        }

        public LGrid(Rect<int> bounds,
            Extensibility.Layout.ILayoutArea parent,
            int rows, int cols,
            Arrangement2 arrangement2,
            int[] columnWidths)
          : base(bounds, parent, arrangement2)
        {
            Rows = rows;
            Columns = cols;
            ColumnWidths = Array.AsReadOnly(columnWidths);
        }

        public int Rows { get; private set; }
        public int Columns { get; private set; }

        /// <summary>
        /// Example: with Columns = 4, row 2 and column 1 map to index 9. Positions outside the
        /// array are not checked and throw from the array access. An existing LCell is returned as
        /// it is. Any other cell gets a new LCell on every call, with bounds taken from its
        /// content. Such copies compare equal through LCell.Equals but are not the same object.
        /// </summary>
        public Extensibility.Layout.IGridCell GetCellAt(int row, int column)
        {
            var index = row * Columns + column;
            var c = _cells[index];
            if (c == null || c.Content == null)
                return null;

            if (c is LCell)
                return c as LCell;

            return new LCell(c.Content.Bounds(), this, c.Content, c.ColSpan, c.RowSpan);
        }

        public override Extensibility.Layout.IContentRange ContentRange { get; set; }

        public override IReadOnlyList<Extensibility.Layout.ILayoutArea> Children => this;

        /// <summary>
        /// Grid children come only from SetCells.
        /// </summary>
        internal override void SetChildren<T>(IEnumerable<T> kids)
        {
            throw new NotSupportedException();
        }

        public void SetCells(Rendering.Layout.ICell[] cells)
        {
            _cells = cells;
        }

        #region IGridContainer

        public Extensibility.Layout.SpanCellResolveMethod SpanResolveMethod => Extensibility.Layout.SpanCellResolveMethod.NullCell;
        public IReadOnlyList<int> ColumnWidths { get; }

        #endregion

        #region IReadOnlyCollection

        /// <summary>
        /// Each yielded item comes from GetCellAt, so a non-LCell cell gets a new wrapper on every
        /// pass. Empty positions are skipped.
        /// </summary>
        private IEnumerable<Extensibility.Layout.ILayoutArea> GetCells()
        {
            for (var row = 0; row < Rows; row++)
            {
                for (var col = 0; col < Columns; col++)
                {
                    var c = GetCellAt(row, col) as Extensibility.Layout.ILayoutArea;
                    if (c != null)
                        yield return c;
                }
            }
        }

        public IEnumerator<Extensibility.Layout.ILayoutArea> GetEnumerator()
        {
            return GetCells().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Count and the indexer rescan the whole grid on every call. The indexer returns the
        /// index-th non-empty cell. An index past the end gives null through FirstOrDefault, and a
        /// negative index skips nothing, so it gives the first cell.
        /// </summary>
        public int Count => GetCells().Count();

        public Extensibility.Layout.ILayoutArea this[int index] => GetCells().Skip(index).FirstOrDefault();

        #endregion
    }

    /// <summary>
    /// Row of cells kept exactly as passed to SetCells. Unlike LGrid, it does not filter out empty
    /// cells.
    /// </summary>
    internal sealed class LRow : LayoutArea, IItemCollection<Extensibility.Layout.ILayoutArea>, IReadOnlyList<Extensibility.Layout.ILayoutArea>
    {
        public LRow(Rect<int> bounds, Extensibility.Layout.ILayoutArea parent, Arrangement2 arrangement)
            : base(bounds, parent, arrangement)
        {
        }

        #region ILayoutRow

        /// <summary>
        /// Count is 0 before SetCells is called.
        /// </summary>
        public int Count => _cells?.Length ?? 0;

        /// <summary>
        /// A cell that is not a layout area reads as null here. The generic enumerator below skips
        /// such cells through OfType, so enumeration can yield fewer items than Count.
        /// </summary>
        public Extensibility.Layout.ILayoutArea this[int index] => _cells[index] as Extensibility.Layout.ILayoutArea;
        
        #endregion

        #region IReadOnlyCollection

        public System.Collections.Generic.IEnumerator<Extensibility.Layout.ILayoutArea> GetEnumerator()
        {
            return _cells.OfType<Extensibility.Layout.ILayoutArea>().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator walks the raw cell array, so it also yields cells that
            // are not layout areas.
            return _cells.GetEnumerator();
        }

        private Rendering.Layout.ICell[] _cells;

        public override Extensibility.Layout.IContentRange ContentRange { get; set; }

        public override IReadOnlyList<Extensibility.Layout.ILayoutArea> Children => this;

        internal override void SetChildren<T>(IEnumerable<T> kids)
        {
            throw new NotSupportedException();
        }

        public void SetCells(Rendering.Layout.ICell[] cells)
        {
            _cells = cells;
        }

        #endregion
    }

    /// <summary>
    /// Growable list of cells, filled through Add. Enumeration yields only the cells that are
    /// layout areas, while the indexer gives null for the others.
    /// </summary>
    internal class LColumn : IEnumerable<Extensibility.Layout.ILayoutArea>
    {
        private IList<Rendering.Layout.ICell> _cells;

        public LColumn()
        {
            _cells = new List<Rendering.Layout.ICell>();
        }

        #region ILayoutColumn

        public Extensibility.Layout.ILayoutArea this[int index] => _cells[index] as Extensibility.Layout.ILayoutArea;

        public void Add(Rendering.Layout.ICell cell)
        {
            _cells.Add(cell);
        }

        #endregion

        #region

        public IEnumerator<Extensibility.Layout.ILayoutArea> GetEnumerator()
        {
            return _cells.OfType<Extensibility.Layout.ILayoutArea>().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _cells.GetEnumerator();
        }
        #endregion
    }

    /// <summary>
    /// Grid cell holding at most one content area together with its spans. As its own Children list
    /// it holds 0 or 1 items.
    /// </summary>
    internal sealed class LCell : LContainer, Extensibility.Layout.IGridCell,
        IItemCollection<Extensibility.Layout.ILayoutArea>, IReadOnlyList<Extensibility.Layout.ILayoutArea>
    {
        /// <summary>
        /// Chains to the span-only constructor, then sets the content. The argument order is column
        /// span, then row span.
        /// </summary>
        public LCell(Rect<int> bounds, Extensibility.Layout.ILayoutArea parent, Extensibility.Layout.ILayoutArea content, int colSpan, int rowSpan) : this(bounds, parent, colSpan, rowSpan)
        {
            Content = content;
        }

        public LCell(Rect<int> bounds, Extensibility.Layout.ILayoutArea parent, int colSpan, int rowSpan) : base(bounds, parent)
        {
            RowSpan = rowSpan;
            ColumnSpan = colSpan;
        }

        public int RowSpan { get; }

        public override IReadOnlyList<Extensibility.Layout.ILayoutArea> Children => this;

        public int ColumnSpan { get; }

        public Extensibility.Layout.ILayoutArea Content { get; }

        /// <summary>
        /// Builds a new BordersImpl from the content's style on every read. Without content it is
        /// null.
        /// </summary>
        public Extensibility.Layout.IBorders EffectiveBorders => Content == null
            ? (Extensibility.Layout.IBorders)null
            : new BordersImpl(Content);

        #region IEnumerable

        public IEnumerator<Extensibility.Layout.ILayoutArea> GetEnumerator()
        {
            if (Content != null)
                yield return Content;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count => Content == null ? 0 : 1;

        public Extensibility.Layout.ILayoutArea this[int index]
        {
            get
            {
                // With no content, every index is out of range. With content, only index 0 is
                // valid.
                if (index < 0 || index >= (Content == null ? 0 : 1))
                    throw new ArgumentOutOfRangeException("index");
                return Content;
            }
        }
        #endregion IEnumerable

        /// <summary>
        /// Value equality on both spans and the content. This is what lets separate wrappers for
        /// the same grid cell compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var cell = obj as LCell;

            return cell != null
                   && RowSpan.Equals(cell.RowSpan)
                   && ColumnSpan.Equals(cell.ColumnSpan)
                   && Equals(cell.Content, Content);
        }

        /// <summary>
        /// With content, the hash combines the two spans and the content's hash with XOR. Without
        /// content, it falls back to the base hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Content == null ? base.GetHashCode() :
                RowSpan.GetHashCode() ^
                ColumnSpan.GetHashCode() ^
                Content.GetHashCode();
        }
    }

    /// <summary>
    /// Reads the area's style once, at construction, so later changes to the style are not
    /// reflected here.
    /// </summary>
    internal sealed class BordersImpl : Extensibility.Layout.IBorders
    {
        public BordersImpl(Extensibility.Layout.ILayoutArea area)
        {
            var style = area.GetStyle();

            LeftBorderWidth = style.GetBorderWidth(Rendering.GraphicalRenderers.BorderType.Left);
            TopBorderWidth = style.GetBorderWidth(Rendering.GraphicalRenderers.BorderType.Top);
            RightBorderWidth = style.GetBorderWidth(Rendering.GraphicalRenderers.BorderType.Right);
            BottomBorderWidth = style.GetBorderWidth(Rendering.GraphicalRenderers.BorderType.Bottom);

            // Every side's style and color is resolved against the style's default, taken once
            // here and passed to each per-side lookup.
            var defaultStyle = style.GetDefaultBorderStyle();

            LeftBorderStyle = style.GetBorderStyle(Rendering.GraphicalRenderers.BorderType.Left, defaultStyle);
            TopBorderStyle = style.GetBorderStyle(Rendering.GraphicalRenderers.BorderType.Top, defaultStyle);
            RightBorderStyle = style.GetBorderStyle(Rendering.GraphicalRenderers.BorderType.Right, defaultStyle);
            BottomBorderStyle = style.GetBorderStyle(Rendering.GraphicalRenderers.BorderType.Bottom, defaultStyle);

            var defaultColor = style.DefaultBorderColor;

            LeftBorderColor = style.GetBorderColorAsString(Rendering.GraphicalRenderers.BorderType.Left, defaultColor);
            TopBorderColor = style.GetBorderColorAsString(Rendering.GraphicalRenderers.BorderType.Top, defaultColor);
            RightBorderColor = style.GetBorderColorAsString(Rendering.GraphicalRenderers.BorderType.Right, defaultColor);
            BottomBorderColor = style.GetBorderColorAsString(Rendering.GraphicalRenderers.BorderType.Bottom, defaultColor);
        }

        public PageReportModel.Length LeftBorderWidth { get; private set; }

        public PageReportModel.Length TopBorderWidth { get; private set; }

        public PageReportModel.Length RightBorderWidth { get; private set; }

        public PageReportModel.Length BottomBorderWidth { get; private set; }

        public string LeftBorderStyle { get; private set; }

        public string TopBorderStyle { get; private set; }

        public string RightBorderStyle { get; private set; }

        public string BottomBorderStyle { get; private set; }

        public string LeftBorderColor { get; private set; }

        public string TopBorderColor { get; private set; }

        public string RightBorderColor { get; private set; }

        public string BottomBorderColor { get; private set; }

    }
}
