namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents a range of static content.
	/// </summary>
	public interface IStaticContentRange : IContentRange
	{
		/// <summary>
		/// Gets the start of the vertical range.
		/// </summary>
		float StartVertRange { get; }

		/// <summary>
		/// Gets or sets the end of the vertical range.
		/// </summary>
		float EndVertRange { get; set; }

		/// <summary>
		/// Gets the start of the horizontal range.
		/// </summary>
		float StartHorzRange { get; }

		/// <summary>
		/// Gets or sets the end of the horizontal range.
		/// </summary>
		float EndHorzRange { get; set; }

		/// <summary>
		/// Gets a value indicating whether the item is completed horizontally.
		/// </summary>
		bool CompleteItemHorizontally { get; }

		/// <summary>
		/// Gets a value indicating whether the item is completed vertically.
		/// </summary>
		bool CompleteItemVertically { get; }
	}
}
