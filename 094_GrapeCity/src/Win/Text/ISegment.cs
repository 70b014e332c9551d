namespace GrapeCity.Win.Text
{
    /// <summary>
    /// Represents the segment of text
    /// </summary>
    internal interface ISegment : IText, ISnapable
    {
        /// <summary>
        /// Gets minimum number of characters. The characters count exclude literal characters.
        /// </summary>
        int MinimumLength { get; }

        /// <summary>
        /// Gets maximum number of characters. The characters count exclude literal characters.
        /// </summary>
        int MaximumLength { get; }

        /// <summary>
        /// Gets or sets whether the segment is visible.
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// Gets number of actual characters, include prompt char.
        /// </summary>
        int CurrentLength { get; }

        /// <summary>
        /// Gets status of the segment.
        /// </summary>
        SegmentStatus Status { get; }

        /// <summary>
        /// Gets whether is reach the maximum length. Always true while segment is invalid.
        /// </summary>
        bool IsOver { get; }

        /// <summary>
        /// Marks unfilled positions, which CurrentLength counts.
        /// </summary>
        char PromptChar { get; set; }

        bool AutoConvert { get; set; }

        bool ShowPromptChar { get; set; }

        /// <summary>
        /// Selected text with any prompt characters left out.
        /// </summary>
        string GetSelectedTextExcludePromptChar();
    }
}
