namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
	/// <summary>
	/// Arguments for PageRendered event
	/// </summary>
	public class PageRenderedEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PageRenderedEventArgs"/> class.
		/// </summary>
		/// <param name="pageNumber">The page number.</param>
		/// <param name="isLastInDocument">if set to <c>true</c> the page is last in the document.</param>
		public PageRenderedEventArgs(int pageNumber, bool isLastInDocument)
		{
			// The page number is stored exactly as passed, with no check of its range.
			this.PageNumber = pageNumber;
			// Lets handlers detect the final page without knowing the page count in advance.
			this.IsLastInDocument = isLastInDocument;
		}

		/// <summary>
		/// Gets the page number.
		/// </summary>
		public int PageNumber { get; }
		/// <summary>
		/// Gets a value indicating whether the page is last in document.
		/// </summary>
		public bool IsLastInDocument { get; }
	}
}
