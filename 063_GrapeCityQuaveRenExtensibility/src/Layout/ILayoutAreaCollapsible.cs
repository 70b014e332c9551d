namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents a layout area that can be collapsed.
	/// </summary>
	public interface ILayoutAreaCollapsible : ILayoutArea
	{
		/// <summary>
		/// Processes the descendant areas.
		/// </summary>
		void ProcessDescendants();

		/// <summary>
		/// Gets a value indicating whether the area is visible.
		/// </summary>
		bool Visible { get; }
	}
}
