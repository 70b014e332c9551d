namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates the Action property of ReportItem.
    /// </summary>
    public interface IAction
    {
        /// <summary>
        /// Gets bookmark link.
        /// </summary>
        string BookmarkLink { get; }
        /// <summary>
        /// Gets hyperlink.
        /// </summary>
        string HyperLink { get; }
        /// <summary>
        /// Gets Drillthrough.
        /// </summary>
        IDrillthrough Drillthrough { get; }
        /// <summary>
        /// Gets action type.
        /// </summary>
        ActionType ActionType { get; }
    }
}
