namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents range of text box contents.
    /// </summary>
    public interface ITextContentRange : IContentRange
    {
        /// <summary>
        /// Vertical text wrapping is allowed.
        /// </summary>
        /// <remarks>
        /// When false this is a single line text and it will not be broken even if there's not enough space.
        /// </remarks>
        bool AllowWrapping { get; }

        /// <summary>
        /// All the contents of item is rendered in the area.
        /// </summary>
        bool CompleteTextBox { get; }

        /// <summary>
        /// Text box begins at this character index.
        /// </summary>
        int StartPosition { get; }

        /// <summary>
        /// Start character index for current portion of text.
        /// </summary>
        int EndPosition { get; set; }

        /// <summary>
        /// Horizontal offset from the start of the text.
        /// </summary>
        float ViewPortHorizontalOffset { get; set; }

        /// <summary>
        /// Horizontal size of the scrolling window.
        /// </summary>
        float ViewPortHorizontalSize { get; set; }

        /// <summary>
        /// Vertical offset from the start of the text.
        /// </summary>
        float ViewPortVerticalOffset { get; set; }

        /// <summary>
        /// Vertical size of the scrolling window.
        /// </summary>
        float ViewPortVerticalSize { get; set; }

        /// <summary>
        /// Has more pieces of contents.
        /// </summary>
        bool HasMoreContent { get; set; }
    }
}
