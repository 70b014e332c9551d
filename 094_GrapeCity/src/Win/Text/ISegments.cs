using CollectionBase = GrapeCity.Win.Spread.InputMan.CellType.CollectionBase<GrapeCity.Win.Text.ISegment>;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// Represents the segments of text.
    /// </summary>
    internal interface ISegments : ISnapable, IText
    {
        /// <summary>
        /// Gets where the selection start.
        /// </summary>
        CharPosition SelectionStart { get; }

        /// <summary>
        /// Gets where the selection end.
        /// </summary>
        CharPosition SelectionEnd { get; }

        /// <summary>
        /// Selects by character positions rather than flat indexes.
        /// </summary>
        void Select(CharPosition selectionStart, CharPosition selectionEnd);

        /// <summary>
        /// The flag says whether the positions may be moved to a valid place first.
        /// </summary>
        void Select(CharPosition selectionStart, CharPosition selectionEnd,
            bool autoAdjustSelectiontPosition);

        /// <summary>
        /// The child segments that make up the text, in order.
        /// </summary>
        CollectionBase Children { get; }

        /// <summary>
        /// Overall fill state of the collection: empty, partly filled or full.
        /// </summary>
        SegmentStatus Status { get; }

        /// <summary>
        /// Gets or sets character used to mark unfilled characters of the segment.
        /// </summary>
        char PromptChar { get; set; }

        bool AutoConvert { get; set; }

        /// <summary>
        /// Whether the collection runs in its simplified mode.
        /// </summary>
        bool IsSimpleMode { get; }

        /// <summary>
        /// True types over existing characters; false inserts them.
        /// </summary>
        bool IsOverwrite { get; set; }

        /// <summary>
        /// The flag says whether literal characters are left out of the result.
        /// </summary>
        string GetSelectedText(bool excludeLiterals);
    }
}
