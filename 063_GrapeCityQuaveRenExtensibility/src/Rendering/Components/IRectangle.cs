namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines rectangle report item a wrapper around set of report items.
	/// </summary>
	public interface IRectangle : IShape, IReportItemContainer
	{
		/// <summary>
		/// Gets a value indicating whether the rectangle's parent grouping keeps together the rows of groups or the rectangle keeps together the child items.
		/// </summary>
		bool ConsumeWhiteSpace { get; }
	}
}
