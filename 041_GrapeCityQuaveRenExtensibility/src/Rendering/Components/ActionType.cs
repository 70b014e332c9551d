namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Specifies a set of Actions.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// No action.
        /// </summary>
        None = 0,
        /// <summary>
        /// Calls hyperlink.
        /// </summary>
        HyperLink = 1,
        /// <summary>
        /// Calls drillthrough.
        /// </summary>
        DrillThrough = 2,
        /// <summary>
        /// Calls link to the bookmark.
        /// </summary>
        BookmarkLink = 3
    }
}
