namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines a content of a fixed page.
	/// </summary>
	public interface IFixedPageContent
	{
		/// <summary>
		/// Gets the pages of the content.
		/// </summary>
		IFixedPagesCollection Pages { get; }

		/// <summary>
		/// Gets the label of the content.
		/// </summary>
		string Label { get; }
	}
}
