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
        /// Leader character and nesting level of the entry.
        /// </summary>
        string LeadingChar { get; }
        int Level { get; }

        /// <summary>
        /// The TOC level the entry belongs to (its style tells whether page numbers show).
        /// </summary>
        ITocLevel TocLevel { get; }

        /// <summary>
        /// The item's index in its TOC list (the layout re-forks an entry by it; as 076's version).
        /// </summary>
        int Index { get; }

        bool IsLicenceBanner { get; }
        #endregion
        #endregion
    }
}
