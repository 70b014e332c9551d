namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents an item with measured content size.
	/// </summary>
	public interface IContentItem
	{
		/// <summary>
		/// Gets or sets the width of the content.
		/// </summary>
		float? ContentWidth { get; set; }

		/// <summary>
		/// Gets or sets the height of the content.
		/// </summary>
		float? ContentHeight { get; set; }
	}
}
