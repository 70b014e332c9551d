/*
 * Packs "first/last" placement flags for layout pieces into enum bit sets and defines the box
 * types a chart layout pass produces. A plain Arrangement carries first and last bits, and
 * Arrangement2 carries separate vertical and horizontal pairs. GridLayout2 turns per-column stripe
 * results into GridCell2 values, wrapping a cell body in an ArrangedBox only when one of its flags
 * is set. Other boxes (flow, composite, empty, sized, fully arranged) each hold a fixed size and
 * an arrangement through the shared LayoutBox3 base. TextRange is a text leaf that stores its
 * start, end, offset and width only when they differ from the defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using Arrangement = GrapeCity.QuaveRen.Layout.Arrangement;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class ArrangementHelpers
    {
        /// <summary>
        /// Bit 1 marks first and bit 2 marks last, so first=true, last=false gives 1 and both true
        /// gives 3.
        /// </summary>
        public static Arrangement CreateArrangement(this bool first, bool last)
        {
            return (Arrangement) ((first ? (byte) (byte) 1 : (byte) 0) | (last ? (byte) 2 : (byte) 0));
        }

        /// <summary>
        /// The vertical input supplies the V bits and the horizontal input supplies the H bits. The
        /// arguments are passed in the callee's (vFirst, hFirst, vLast, hLast) order, not grouped
        /// by axis.
        /// </summary>
        public static Arrangement2 CombineArrangements(Arrangement vertical, Arrangement horizontal)
        {
            return CreateArrangement(
                (vertical & Layout.Arrangement.First) == Layout.Arrangement.First,
                (horizontal & Layout.Arrangement.First) == Layout.Arrangement.First,
                (vertical & Layout.Arrangement.Last) == Layout.Arrangement.Last,
                (horizontal & Layout.Arrangement.Last) == Layout.Arrangement.Last);
        }
        
        /// <summary>
        /// VFirst, VLast and HFirst use bits 16, 32 and 64, and HLast takes the enum's own value.
        /// For example, vFirst and vLast alone give 16|32 = 48.
        /// </summary>
        public static Arrangement2 CreateArrangement(bool vFirst, bool hFirst, bool vLast, bool hLast)
        {
            return (Arrangement2) ((vFirst ? (byte) (byte) 16 : (byte) 0) | (vLast ? (byte) 32 : (byte) 0) | (hFirst ? (byte) 64 : (byte) 0) | (byte) (hLast ? Arrangement2.HLast : Arrangement2.None));
        }
        
        /// <summary>
        /// Only the vertical pair is read and mapped back to the 1/2 bits of Arrangement. Any
        /// horizontal bits are dropped.
        /// </summary>
        public static Arrangement ExtractVertical(Arrangement2 arrangement2)
        {
            return CreateArrangement((arrangement2 & Arrangement2.VFirst) == Arrangement2.VFirst, (arrangement2 & Arrangement2.VLast) == Arrangement2.VLast);
        }
    }

    internal sealed class FlowContainer : LayoutBox3, ContainerFragment, LayoutItem
    {
        public IEnumerable<PositionedContent> Items { get; private set; }

        /// <summary>
        /// This is a lazy projection over Items, so each enumeration re-runs the Select and drops
        /// the positions.
        /// </summary>
        public IEnumerable<LayoutItem> Content => Items.Select(x => x.Content);

        public FlowContainer(object item, int width, int height, Arrangement2 arrangement, IEnumerable<PositionedContent> content) : base(item, width, height, arrangement)
        {
            Items = content;
        }

        public override string ToString() => $"cf {base.ToString()} [{string.Join(", ", Items.Select(f => f.ToString()).ToArray())}]";
    }

    /// <summary>
    /// Pairs a layout item with its top-left offset inside a FlowContainer.
    /// </summary>
    internal struct PositionedContent
    {
        public readonly Point<int> Position;
        public readonly LayoutItem Content;

        public PositionedContent(int left, int top, LayoutItem content) : this(new Point<int>(left, top), content)
        {
        }

        public PositionedContent(Point<int> position, LayoutItem content)
        {
            Position = position;
            Content = content;
        }
    }

    internal partial class LayoutBox3 : LayoutItem
    {
        /// <summary>
        /// These are set once in the constructor and exposed read-only through Size and
        /// Arrangement.
        /// </summary>
        private readonly Arrangement2 boxArrangement;
        private readonly Size<int> boxSize;
        private object boxItem;

        /// <summary>
        /// The arrangement defaults to None, so boxes built without one report no first/last flags.
        /// </summary>
        public LayoutBox3(object item, int width, int height, Arrangement2 arrangement = Arrangement2.None)
        {
            Item = item;
            boxSize = new Size<int>(width, height);
            boxArrangement = arrangement;
        }

        /// <summary>
        /// Layout item that the result represents
        /// </summary>
        public object Item
        {
            get
            {
                return boxItem;
            }
            private set
            {
                boxItem = value;
            }
        }

        public Size<int> Size => boxSize;

        public Arrangement2 Arrangement => boxArrangement;

        public override string ToString() => $"{{{Width}x{Height}}}";
    }

    internal sealed class CompositeBox : LayoutBox3, ContainerFragment, LayoutItem
    {
        public Direction Direction { get; private set; }
        private readonly IEnumerable<LayoutItem> contentItems;

        public IEnumerable<LayoutItem> Content => contentItems;

        /// <summary>
        /// Delegates with a null item, for composites that represent no layout item of their own.
        /// </summary>
        public CompositeBox(Direction direction, int width, int height, IEnumerable<LayoutItem> content) : this(direction, null, width, height,
            content)
        {
        }

        public CompositeBox(Direction direction, object item, int width, int height, IEnumerable<LayoutItem> content) : base(item, width, height)
        {
            Direction = direction;
            contentItems = content;
        }

        public override string ToString() => $"composite {base.ToString()} [{string.Join(", ", Content.Select(f => f.ToString()).ToArray())}]";
    }
    
    internal sealed class EmptyBox : LayoutBox3
    {
        public EmptyBox(object item) : base(item, 0, 0)
        {
        }

        /// <summary>
        /// Backs the shared zero-size Instance, which has no item.
        /// </summary>
        private EmptyBox() : base(null, 0, 0)
        {
        }

        private EmptyBox(int w, int h) : base(null, w, h)
        {
        }

        /// <summary>
        /// Gives a blank box of the requested size with no item.
        /// </summary>
        public static EmptyBox New(int w, int h) => new EmptyBox(w, h);

        /// <summary>
        /// A single shared zero-size box. GridCell2.Empty uses it as its content.
        /// </summary>
        public static readonly LayoutItem Instance = new EmptyBox();
    }

    internal sealed class SizedBox : LayoutBox3
    {
        private SizedBox(object item, int w, int h, Arrangement2 arrangement) : base(item, w, h, arrangement)
        {
        }

        public static SizedBox New(object item, int w, int h, Arrangement2 arrangement = Arrangement2.None) => new SizedBox(item, w, h, arrangement);
    }

    internal sealed class ArrangedBox : LayoutBox3, IContentWrapper, LayoutItem
    {
        public LayoutItem Content { get; private set; }

        /// <summary>
        /// The wrapper copies the content's width and height, so it takes up exactly the space of
        /// what it wraps.
        /// </summary>
        public ArrangedBox(Arrangement2 arrangement, LayoutItem content) : base(null, content.Width, content.Height, arrangement)
        {
            Content = content;
        }
    }

    internal sealed class FullyArrangedBox : LayoutBox3, IContentWrapper, LayoutItem
    {
        public LayoutItem Content { get; private set; }

        /// <summary>
        /// Always carries Arrangement2.All, whatever flags the wrapped content has, and uses the
        /// given width and height rather than the content's.
        /// </summary>
        public FullyArrangedBox(object item, int width, int height, LayoutItem content) : base(item, width, height, Arrangement2.All)
        {
            Content = content;
        }
    }

    internal sealed class GridLayout2 : LayoutBox3
    {
        /// <summary>
        /// There is one stripe result per column, indexed by column. Each holds that column's cells
        /// indexed by row.
        /// </summary>
        private readonly IList<CanvasLayoutExtensions.StripeLayoutResult<LayoutItem>> columnResults;
        private readonly int[] rowHeights;
        /// <summary>
        /// Optional map from row index to section region. It may be null.
        /// </summary>
        private readonly IDictionary<int, ISectionRegion> rowSections;

        public int[] Heights => rowHeights;
        public IList<CanvasLayoutExtensions.StripeLayoutResult<LayoutItem>> Columns => columnResults;
        public int RowCount => rowHeights.Length;

        public GridLayout2(object item, int width, int height, IList<CanvasLayoutExtensions.StripeLayoutResult<LayoutItem>> columns, int[] heights, IDictionary<int, ISectionRegion> reportSections = null)
            : base(item, width, height)
        {
            columnResults = columns;
            rowHeights = heights;
            rowSections = reportSections;
        }

        /// <summary>
        /// This is a lazy iterator, so GetCell runs again for every column on each enumeration.
        /// </summary>
        public System.Collections.Generic.IEnumerable<GridCell2> GetCells(int row)
        {
            for (int col = 0; col < columnResults.Count; col++)
            {
                yield return GetCell(row, col);
            }
        }

        /// <summary>
        /// Row and col must be in range, because the lists are indexed directly. Holes return the
        /// shared Empty cell.
        /// </summary>
        public GridCell2 GetCell(int row, int col)
        {
            var column = columnResults[col];
            var cell = column.Cells[row];
            if (cell.IsHole())
            {
                return GridCell2.Empty;
            }
            // Spans are clipped to the grid edge. With 4 rows, a cell at row 2 with RowSpan 5 gets
            // min(5, 4-2) = 2.
            var rowSpan = Math.Min(cell.RowSpan, rowHeights.Length - row);
            var colSpan = Math.Min(cell.ColSpan, columnResults.Count - col);

            // ArrangementPrev supplies the vertical flags and Arrangement the horizontal ones.
            var arrangement = ArrangementHelpers.CombineArrangements(cell.ArrangementPrev, cell.Arrangement);

            LayoutItem content = null;
            // A cell with no flags keeps its bare body, so the extra ArrangedBox is only built
            // when a flag is set.
            if (arrangement == Arrangement2.None)
                content = cell.Body;
            else
                content = new ArrangedBox(arrangement, cell.Body);

            return new GridCell2(rowSpan, colSpan, content);
        }

        /// <summary>
        /// Returns null both when no section map was given and when the row has no entry.
        /// </summary>
        public ISectionRegion GetRowSection(int rowIndex)
        {
            if (rowSections == null)
                return null;
            if (rowSections.TryGetValue(rowIndex, out var d))
                return d;
            return null;
        }
    }

    internal sealed class GridCell2
    {
        public readonly int RowSpan;
        public readonly int ColSpan;
        public readonly LayoutItem CellContent;

        public GridCell2(int rowSpan, int colSpan, LayoutItem cellContent)
        {
            RowSpan = rowSpan;
            ColSpan = colSpan;
            CellContent = cellContent;
        }

        public static GridCell2 Empty => emptyCell;
        /// <summary>
        /// This is a reference comparison with the singleton. A separately built GridCell2(1, 1,
        /// EmptyBox.Instance) is not IsEmpty.
        /// </summary>
        public bool IsEmpty => this == emptyCell;

        private static readonly GridCell2 emptyCell = new GridCell2(1, 1, EmptyBox.Instance);
    }

    internal class TextRange : LayoutArea2, ITextContentRange, IContentRange
    {
        private readonly int[] rangeValues;
        private IReportItem owner;
        private float scaleX;

        /// <summary>
        /// "factory" method creating an instance that is interactive or not, based on previous info
        /// </summary>
        public static TextRange New(int width, int height, Arrangement2 arrangement, ITextContentRange content)
        {
            // Owners flagged interactive get the private subclass, which carries an interactivity
            // area list. All others get a plain TextRange.
            return ReportItemExtensions3.IsInteractive(content.Owner)
                ? (TextRange) new InteractiveTextRange(width, height, arrangement, content)
                : new TextRange(width, height, arrangement, content);
        }

        /// <summary>
        /// The bounds start at the origin with the given size. The content's owner, line mode,
        /// range and scale are copied from the source range.
        /// </summary>
        protected TextRange(int width, int height, Arrangement2 arrangement, ITextContentRange content) :
            base(new GrapeCity.QuaveRen.Layout.Rect<int>(Point<int>.Origin, new Size<int>(width, height)), null,
                arrangement)
        {
            Owner = content.Owner;
            IsSingleLine = content.IsSingleLine;
            // The array is kept only when something differs from a full, unshifted range.
            // Otherwise the getters fall back to start 0, end -1, offset 0 and the bounds width.
            if (width != content.Width || content.HorizontalOffset != 0 || content.StartPosition != 0 || content.EndPosition >= 0)
            {
                // The order is fixed as start, end, offset, width, and the getters below read
                // these indexes.
                rangeValues = new[] { content.StartPosition, content.EndPosition, content.HorizontalOffset, content.Width };
            }
            ScaleX = content.ScaleX;
        }

        public override string ToString() => $"Text '{Text}, {base.ToString()}'";

        /// <summary>
        /// Builds a copy of the same kind, interactive or not, by passing itself as the source
        /// range. The copy then gets the new owner in place of the one the constructor copied.
        /// </summary>
        public TextRange Fork(ITextItem item)
        {
            LayoutItem self = this;
            var result = this is InteractiveTextRange
                ? (TextRange) new InteractiveTextRange(self.Width, self.Height, this.Arrangement, this)
                : new TextRange(self.Width, self.Height, this.Arrangement, this);
            result.Owner = item;
            return result;
        }

        public IReportItem Owner
        {
            get { return owner; }
            private set
            {
                owner = value;
            }
        }

        public int StartPosition => rangeValues?[0] ?? 0;

        /// <summary>
        /// -1 is the end value used when no range array is stored. The constructor stores an array
        /// for any end of 0 or more.
        /// </summary>
        public int EndPosition => rangeValues?[1] ?? -1;

        public int HorizontalOffset => rangeValues?[2] ?? 0;

        /// <summary>
        /// Kept in the inherited layoutFlags byte rather than a field of its own. 1 means single
        /// line.
        /// </summary>
        public bool IsSingleLine { get { return layoutFlags.Data1 == 1; } private set { layoutFlags.Data1 = value ? (byte) 1 : (byte) 0; } }

        public float ScaleX { get { return scaleX; } private set { scaleX = value; } }

        /// <summary>
        /// The text is read through OffsetTextRange using this range's own positions.
        /// </summary>
        public virtual string Text => OffsetTextRange.GetText(this);

        /// <summary>
        /// Without a stored range, the text width equals the laid-out bounds width.
        /// </summary>
        int ITextContentRange.Width => rangeValues?[3] ?? Bounds.Width;
        
        int ITextContentRange.Height => Bounds.Height;

        /// <summary>
        /// The range is its own content range. Assignments are ignored.
        /// </summary>
        public override IContentRange ContentRange
        {
            get => this;
            set { }
        }

        /// <summary>
        /// A text range is a leaf: it has no children, and setting them throws.
        /// </summary>
        public override IReadOnlyList<ILayoutArea> Children => ItemCollectionExtensions.Empty<ILayoutArea>();

        internal override void SetChildren<T>(IEnumerable<T> kids)
        {
            throw new NotSupportedException();
        }

        private class InteractiveTextRange : TextRange
        {
            public InteractiveTextRange(int width, int height, Arrangement2 arrangement, ITextContentRange content) : base(width, height, arrangement, content)
            {
                // Each instance gets its own empty list for interactive areas to be added later.
                interactivityAreas = new List<GrapeCity.QuaveRen.Rendering.Components.InteractiveArea>();
            }

            public override bool IsInteractive => true;

            public override IList<GrapeCity.QuaveRen.Rendering.Components.InteractiveArea> InteractivityAreas => interactivityAreas;

            private readonly IList<GrapeCity.QuaveRen.Rendering.Components.InteractiveArea> interactivityAreas;
        }
    }
}
