namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Provides access to the the properties that identify List report item contents.
	/// </summary>
	public interface IListContent : IReportItemContainer, IGroup, ISectionRegion
	{
		/// <summary>
		/// Gets a value indicating whether the list content is consuming the white space of the report.
		/// </summary>
		bool ConsumeWhiteSpace { get; }
	}
}
