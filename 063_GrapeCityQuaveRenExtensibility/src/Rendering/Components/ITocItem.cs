namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents a TOC item for rendering.
    /// </summary>
    public interface ITocItem : ITextItem
    {
        /// <summary>
        /// Text of the TOC entry, kept apart from the Value it inherits.
        /// </summary>
        string Text { get; }
        #region public
        #region properties

        /// <summary>
        /// Leader character, page number text and nesting level of the entry.
        /// </summary>
        string LeadingChar { get; }
        string PageNumber { get; }
        int Level { get; }
        #endregion
        #endregion
    }
}
