namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents layout area that supports visibility toggling.
	/// </summary>
	public interface ILayoutAreaCollapsible : ILayoutArea
	{
		/// <summary>
		/// Gets the visibility of the area.
		/// </summary>
		bool Visible { get; }
	}
}
