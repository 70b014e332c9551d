namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates the behavior of a banded list.
    /// </summary>
    public interface IBandedList : IOverflowItem, ISectionRegion, IFixedSizeItem
    {
        /// <summary>
        /// Gets band that renders once at the start of list.
        /// </summary>
        IBand Header { get; }
        /// <summary>
        /// Gets band that renders once at the end of the list.
        /// </summary>
        IBand Footer { get; }
        /// <summary>
        /// Gets detail bands collection.
        /// </summary>
        IBandedListGroupCollection Groups { get; }
        /// <summary>
        /// Gets detail bands collection.
        /// </summary>
        IDetailBandCollection Details { get; }
        /// <summary>
        /// Gets or sets value indicating whether all small page splits and column breaks should be moved in to the same page.
        /// </summary>
        bool KeepTogether { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the PageBreak should occur at the start of the bandedList.
        /// </summary>
        bool PageBreakAtStart { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the PageBreak should occur at the end of the bandedList.
        /// </summary>
        bool PageBreakAtEnd { get; set; }
        /// <summary>
        /// Determine if the item can grow horizontally
        /// </summary>
        bool CanGrowHorizontally { get; }
        /// <summary>
        /// Determine if the item has grouping that can grow horizontally
        /// </summary>
        bool GroupingCanGrowHorizontally { get; }
    }
}
