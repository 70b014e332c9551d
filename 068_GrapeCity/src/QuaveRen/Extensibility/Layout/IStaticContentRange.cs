namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents range of static content item (rectangle,image,cell, newpage).
	/// </summary>
	public interface IStaticContentRange : IContentRange
	{
		/// <summary>
		/// Starting vertical range.
		/// </summary>
		float StartVertRange { get; }

		/// <summary>
		/// Ending vertical range.
		/// </summary>
		float EndVertRange { get; }

		/// <summary>
		/// Starting horizontal range.
		/// </summary>
		float StartHorzRange { get; }

		/// <summary>
		/// Ending horizontal range.
		/// </summary>
		float EndHorzRange { get; }

		/// <summary>
		/// Gets or sets a value indicating whether range completes item horizontally.
		/// </summary>
		bool CompleteItemHorizontally { get; }

		/// <summary>
		/// Gets or sets a value indicating whether range completes item vertically.
		/// </summary>
		bool CompleteItemVertically { get; }

		/// <summary>
		/// Gets the item width.
		/// </summary>
		int ItemWidth { get; }

		/// <summary>
		/// Gets the item height.
		/// </summary>
		int ItemHeight { get; }
	}
}
