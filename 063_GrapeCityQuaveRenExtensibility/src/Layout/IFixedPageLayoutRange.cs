namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents range of content containing <see cref="GrapeCity.QuaveRen.Extensibility.Rendering.Components.FixedPage"/>.
	/// </summary>
	public interface IFixedPageLayoutRange : IContentRange
	{
		/// <summary>
		/// Gets index of the report instance producing the fixed page.
		/// </summary>
		int GroupIndex { get; }

		/// <summary>
		/// Gets the fixed page number.
		/// </summary>
		int PageIndex { get; }
	}
}
