namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents a navigation item.
    /// </summary>
    public interface INavigationItem
    {
        /// <summary>
        /// Gets or sets the referenced report item name.
        /// </summary>
        string ReportItemReference { get; set; }

        /// <summary>
        /// Gets or sets the report item.
        /// </summary>
        IReportItem ReportItem { get; set; }
    }
}
