/*
 * Defines the layout-tree nodes the chart renderer builds: a base area that acts as its own
 * single, non-interactive 1x1 cell; a tree that collects pages and reports each one to a callback;
 * a grid and a flat list that keep cells in arrays handed in through SetCells; and a grid cell
 * with at most one child. The grid stores cells row-major and wraps each slot into a GridCell3 on
 * demand, so its enumeration, Count and indexer all go through GetCellAt. The grid and list refuse
 * SetChildren, so SetCells must run before they are enumerated or counted, or indexing the unset
 * array fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Each area serves as its own cell content with row and column span 1, is first and last in
    /// both directions, and has an empty content range, no name and no report item.
    /// </summary>
    internal abstract class LayoutAreaBase : InteractiveLayoutArea, ILayoutArea, ISpannedCell
    {
        public Rect<int> Bounds { get; private set; }

        public LayoutAreaBase(Rect<int> bounds, ILayoutArea parent) : base()
        {
            this.Bounds = bounds;
            this.Parent = parent;
        }
        
        public abstract IReadOnlyList<ILayoutArea> Children { get; }

        ILayoutArea ISpannedCell.Content => this;
        int ISpannedCell.RowSpan => 1;
        int ISpannedCell.ColSpan => 1;
        public bool IsInteractive => false;

        /// <summary>
        /// Edges come from the integer bounds given at construction, widened to float.
        /// </summary>
        public float Left => Bounds.Left;
        public float Top => Bounds.Top;
        public float Width => Bounds.Width;
        public float Height => Bounds.Height;
        
        public IContentRange ContentRange => EmptyContentRange.Null;
        public bool IsFirstHorizontally => true;
        public bool IsLastHorizontally => true;
        public bool IsFirstVertically => true;
        public bool IsLastVertically => true;

        /// <summary>
        /// Resolves the page by asking each parent in turn, so a root area with no parent yields
        /// null unless a subclass overrides this.
        /// </summary>
        public virtual ILayoutPage Page => Parent?.Page;

        public ILayoutArea Parent { get; private set; }

        public string Name => string.Empty;

        public IReportItem ReportItem => null;

        public IList<InteractiveArea> InteractivityAreas => null;
    }

    /// <summary>
    /// Dispose disposes the render state passed in, so the tree owns that state once constructed.
    /// </summary>
    internal sealed class LayoutTree : ILayoutTree, IDisposable
    {
        private readonly SyncPageCollection<ILayoutPage> pages;

        public LayoutTree(ReportRenderState reportState, string evalMessage)
        {
            this.State = reportState;
            this.MasterReport = reportState.Report;
            this.MetadataDictionary = reportState.Metadata;
            this.pages = new SyncPageCollection<ILayoutPage>(this);
            EvaluationMessage = evalMessage;
        }

        public ReportRenderState State { get; private set; }

        public IReport MasterReport { get; private set; }

        public ILayoutPage this[int index]
        {
            get
            {
                // An out-of-range index writes a trace warning and returns null rather than
                // throwing.
                if (0 <= index && index < this.PageCount) return this.pages[index];
                System.Diagnostics.Trace.TraceWarning("Invalid page index for this report");
                return null;
            }
        }

        public IEnumerable<ILayoutPage> Pages => this.pages;
        public int PageCount => this.pages.Count;
        public IMetadataDictionary MetadataDictionary { get; private set; }
        public string EvaluationMessage { get; private set; }

        public void SetPages(ITargetDevice targetDevice, IEnumerable<ILayoutPage> pages, LayoutNotificationCallback callback)
        {
            foreach (var page in pages)
            {
                this.pages.Add(page);
                // The callback gets a zero-based index taken from the page number, so page number
                // 1 is reported as index 0; it runs after the page is added, so PageCount already
                // includes it.
                callback?.Invoke(new LayoutState(this, targetDevice, page.PageNumber - 1));
            }
        }

        public void Dispose()
        {
            this.State.Dispose();
        }
    }

    internal sealed class GridArea : LayoutArea2, IGrid, IGridColumns, ISpanCellMethodResolver, IItemCollection<ILayoutArea>
    {
        /// <summary>
        /// 1D array of IGridCell or ILayoutArea elements.
        /// </summary>
        private ISpannedCell[] cellContent;

        /// <summary>
        /// Only a 1x1 cell whose content is already an InteractiveLayoutArea is used as its own
        /// cell; other 1x1 content is wrapped in SingleCell, and any other span, including 0, gets
        /// a SpannedCell.
        /// </summary>
        public static ISpannedCell NewCell(ILayoutArea content, int rowSpan, int colSpan)
        {            
            return rowSpan == 1
                ? colSpan == 1
                    ? content is InteractiveLayoutArea t ? t : (ISpannedCell) new SingleCell(content)
                    : new SpannedCell(content, rowSpan, colSpan)
                : new SpannedCell(content, rowSpan, colSpan);
        }

        private class SingleCell : ISpannedCell
        {
            public SingleCell(ILayoutArea content)
            {
                this.Content = content;
            }

            public ILayoutArea Content { get; private set; }

            public int RowSpan => 1;

            public int ColSpan => 1;
        }

        private class SpannedCell : ISpannedCell
        {
            public SpannedCell(ILayoutArea content, int rowSpan, int colSpan)
            {
                this.Content = content;
                RowSpan = rowSpan;
                ColSpan = colSpan;
            }

            public ILayoutArea Content { get; private set; }
            public int RowSpan { get; private set; }
            public int ColSpan { get; private set; }
        }

        public GridArea(Rect<int> bounds, ILayoutArea parent, int rows, int cols, Arrangement2 arrangement2)
            : base(bounds, parent, arrangement2)
        {
            Rows = rows;
            Columns = cols;
        }

        public int Rows { get; private set; }
        public int Columns { get; private set; }

        /// <summary>
        /// Each column's width, taken from the first cell in it that spans no other column.
        /// </summary>
        public IEnumerable<int> ColumnWidths => Enumerable.Range(0, Columns).Select(c => (int)(Enumerable.Range(0, Rows)
            .Select(r => GetCellAt(r, c)).FirstOrDefault(cell => cell != null && cell.ColumnSpan == 1 && cell.Content != null)?.Content.Width ?? 0f));
                
        public IGridCell GetCellAt(int row, int column)
        {
            // Row-major position: with 3 columns, row 1 column 2 maps to 1*3+2 = 5; nothing checks
            // row or column against the grid size.
            var index = row*Columns + column;

            var cell = this.cellContent[index];

            if (cell == null || cell.Content == null)
                return null;

            // Entries that are not already GridCell3 are wrapped in a new GridCell3 on every call,
            // using the content's bounds, so repeated calls return different instances that
            // compare equal through GridCell3.Equals.
            return cell is GridCell3 t
                ? t
                : new GridCell3(cell.Content.Bounds(), this, cell.Content, cell.ColSpan, cell.RowSpan);
        }


        public override IContentRange ContentRange { get; set; }

        public override IReadOnlyList<ILayoutArea> Children => this;

        /// <summary>
        /// Children come only from SetCells; this path always throws.
        /// </summary>
        internal override void SetChildren<T>(IEnumerable<T> kids)
        {
            throw new NotSupportedException();
        }

        public void SetCells(ISpannedCell[] cells)
        {
            this.cellContent = cells;
        }

        public SpanCellResolveMethod SpanResolveMethod => SpanCellResolveMethod.NullCell;
        
        private IEnumerable<ILayoutArea> EnumerateCells()
        {
            for (var r = 0; r < this.Rows; ++r)
            {
                for (var c = 0; c < this.Columns; ++c)
                {
                    // Empty slots, and slots whose entry has null content, are skipped, so the
                    // sequence can be shorter than Rows*Columns.
                    if (this.GetCellAt(r, c) is ILayoutArea content)
                        yield return content;
                }
            }
        }

        public IEnumerator<ILayoutArea> GetEnumerator() => EnumerateCells().GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Count and the indexer each re-enumerate the whole grid; an index past the end yields
        /// null instead of throwing.
        /// </summary>
        public int Count => EnumerateCells().Count();
        
        public ILayoutArea this[int index] => EnumerateCells().Skip(index).FirstOrDefault();
    }

    internal sealed class CellListArea : LayoutArea2, IItemCollection<ILayoutArea>
    {
        /// <summary>
        /// Unlike the grid, slots are read directly, so an entry that is only an ISpannedCell and
        /// not an ILayoutArea still counts toward Count but is skipped by the generic enumerator
        /// and read as null by the indexer.
        /// </summary>
        private ISpannedCell[] itemAreas;

        public CellListArea(Rect<int> bounds, ILayoutArea parent, Arrangement2 arrangement)
            : base(bounds, parent, arrangement)
        {   
        }

        public int Count => this.itemAreas.Length;

        public ILayoutArea this[int index] => this.itemAreas[index] as ILayoutArea;

        public IEnumerator<ILayoutArea> GetEnumerator()
        {
            return this.itemAreas.OfType<ILayoutArea>().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator returns the raw array entries, including any that are not
            // ILayoutArea.
            return this.itemAreas.GetEnumerator();
        }

        public override IContentRange ContentRange { get; set; }

        public override IReadOnlyList<ILayoutArea> Children => this;

        internal override void SetChildren<T>(IEnumerable<T> kids)
        {
            throw new NotSupportedException();
        }

        public void SetCells(ISpannedCell[] cells)
        {
            this.itemAreas = cells;
        }

    }

    /// <summary>
    /// Represents cell arrangements.
    /// </summary>
    internal sealed class GridCell3 : LayoutAreaBase, IGridCell, IItemCollection<ILayoutArea>
    {
        /// <summary>
        /// Spans and content are fixed at construction; the cell carries no other state beyond the
        /// base bounds and parent.
        /// </summary>
        private readonly int rowSpan;
        private readonly int colSpan;
        private readonly ILayoutArea content;

        

        /// <summary>
        /// Chains to the span-only constructor and then sets the content; built through that
        /// constructor alone, the cell stays empty with Count 0.
        /// </summary>
        public GridCell3(Rect<int> bounds, ILayoutArea parent, ILayoutArea content, int colSpan, int rowSpan)
            : this(bounds, parent, colSpan, rowSpan)
        {
            this.content = content;
        }

        public GridCell3(Rect<int> bounds, ILayoutArea parent, int colSpan, int rowSpan) : base(bounds, parent)
        {
            this.rowSpan = rowSpan;
            this.colSpan = colSpan;
        }        

        public int RowSpan => rowSpan;

        public override IReadOnlyList<ILayoutArea> Children => this;

        public int ColumnSpan => colSpan;

        public ILayoutArea Content => content;

        /// <summary>
        /// Returns borders built from the content when there is content and null otherwise; the
        /// loop body runs at most once.
        /// </summary>
        public IBorders EffectiveBorders
        {
            get
            {
                ILayoutArea content = this.Content;
                while(content != null)
                { 
                    if (content is ILayoutArea area)
                        return new LayoutBorders(area);
                    break;                    
                }
                return null;
            }
        }

        public IEnumerator<ILayoutArea> GetEnumerator()
        {
            // Yields the content as the only child, or nothing for an empty cell, matching Count.
            if (Content != null)
            {
                yield return Content;
            }

            yield break;
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public int Count
        {
            get { return (this.Content != null) ? 1 : 0; }
        }

        public ILayoutArea this[int index]
        {
            get
            {
                // The only valid index is 0, and only when content is present; an empty cell
                // throws for every index.
                if (index < 0 || index >= (this.Content != null ? 1 : 0))
                    throw new ArgumentOutOfRangeException("index");

                return this.Content;
            }
        }

        /// <summary>
        /// Equality compares spans and content only, so two cells with different bounds or parents
        /// but the same content and spans are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is GridCell3 other)
            {
                return
                    object.Equals(other.RowSpan, this.RowSpan) &&
                    object.Equals(other.ColumnSpan, this.ColumnSpan) &&
                    object.Equals(other.Content, this.Content);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Equal spans cancel in the XOR: row span 2 and column span 2 give 2^2 = 0, leaving
            // just the content's hash; with no content the base hash is used.
            return this.Content != null
                ? this.RowSpan.GetHashCode() ^ this.ColumnSpan.GetHashCode() ^ this.Content.GetHashCode()
                : base.GetHashCode();
        }
    }
}
