namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents the set of report items may contain placeholders, such as <see cref="IPageSection" />, <see cref="IBody" />.
    /// </summary>
    public interface IPage : IReportItemContainer
	{
        /// <summary>
        /// Represents a flag indicates the behavior of the report item if it contains a blank place holder.
        /// </summary>
		bool ThrowIfPlaceHoldersEmpty { get; }
	}
}
