/*
 * Lays out static items and shapes as pieces that can be split across pages in both directions,
 * each recording which part of the full item it shows. StaticItemLayout nests a horizontal Static
 * combinator inside a vertical one, so every vertical slice is split again horizontally, and each
 * piece becomes a StaticContentRange carrying the combined arrangement, offsets and piece size.
 * StaticContentRangeWrapper forwards another range's data and replaces only its owner item.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
using System;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;

internal static class StaticItemLayouts
{
    /// <summary>
    /// Creates a range of items which contains the static item plus optional range information in terms of <see cref="IStaticContentRange"/>.
    /// </summary>
    /// <param name="item">The report item which has content.</param>
    /// <param name="size">The available size.</param>
    /// <param name="pageSize">The size of page (if the item is to be rendered on the page).</param>
    /// <returns>The layout containing static ranges.</returns>
    public static PageRemainder<PageRemainder<LayoutItem>> StaticItemLayout(this IReportItem item, Size<int> size,
        Size<int>? pageSize)
    {
        if (item == null)
            throw new ArgumentNullException(nameof(item));

        // The combinators' spaces become the piece width and height and their offsets the piece
        // position; both start at offset 0.
        return LayoutCombinators.Static(size.Height, pageSize?.Height, 0, (vArrangement, vspace, voffset) =>
            LayoutCombinators.Static(size.Width, pageSize?.Width, 0, (hArrangement, hspace, hoffset) =>
                new StaticContentRange(
                    item,
                    size,
                    ArrangementHelpers.CombineArrangements(vArrangement, hArrangement),
                    hoffset, voffset, hspace, vspace)));
    }

    private sealed class StaticContentRange : LayoutBox3, IStaticContentRange
    {
        private readonly int[] staticInfo;
        public StaticContentRange(IReportItem item, Size<int> fullSize, Arrangement2 arrangement, int offsetX, int offsetY, int width, int height) : base(item, width, height, arrangement)
        {
            // A piece that covers the whole item at offset zero keeps no range data, so the
            // properties fall back to its own size and zero offsets.
            if (fullSize.Equals(Size) && offsetX == 0 && offsetY == 0)
                return;
            // Stored order: full width, full height, horizontal offset, vertical offset.
            staticInfo = new[] { fullSize.Width, fullSize.Height, offsetX, offsetY };
        }

        public IReportItem Owner => (IReportItem)Item;
        public int ItemWidth => staticInfo == null ? Width : staticInfo[0];
        public int ItemHeight => staticInfo == null ? Height : staticInfo[1];
        public float StartHorzRange => staticInfo?[2] ?? 0;
        public float StartVertRange => staticInfo?[3] ?? 0;
        /// <summary>
        /// An end of -1 means the piece reaches the item's far edge. With item width 1000, a piece
        /// at 600 of width 400 ends at 1000, which is not less than 1000, so -1; a piece at 0 of
        /// width 600 ends at 600.
        /// </summary>
        public float EndHorzRange => StartHorzRange + Width is var end && end < ItemWidth ? end : -1;
        public float EndVertRange => StartVertRange + Height is var end && end < ItemHeight ? end : -1;
        /// <summary>
        /// A piece is complete in a direction only when it starts at 0 and reaches the far edge.
        /// </summary>
        public bool CompleteItemHorizontally => StartHorzRange == 0 && EndHorzRange == -1;
        public bool CompleteItemVertically => StartVertRange == 0 && EndVertRange == -1;
    }
}

internal sealed class StaticContentRangeWrapper : IStaticContentRange
{
    private IStaticContentRange original;
    private IReportItem owner;

    public StaticContentRangeWrapper(IReportItem owner, IStaticContentRange original)
    {
        Owner = owner;
        Original = original;
    }

    private IStaticContentRange Original
    {
        get { return this.original; }
        set { this.original = value; }
    }

    public IReportItem Owner
    {
        get { return this.owner; }
        private set { this.owner = value; }
    }

    public float StartVertRange
    {
        get { return this.Original.StartVertRange;  }
    }

    public float EndVertRange
    {
        get { return this.Original.EndVertRange; }
    }

    public float StartHorzRange
    {
        get { return this.Original.StartHorzRange; }
    }

    public float EndHorzRange
    {
        get { return this.Original.EndHorzRange; }
    }

    public bool CompleteItemHorizontally
    {
        get { return this.Original.CompleteItemHorizontally; }
    }

    public bool CompleteItemVertically
    {
        get { return this.Original.CompleteItemVertically; }
    }

    public int ItemWidth
    {
        get { return this.Original.ItemWidth; }
    }

    public int ItemHeight
    {
        get { return this.Original.ItemHeight; }
    }
}
}
