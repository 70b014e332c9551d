namespace GrapeCity.QuaveRen.Export.Html
{
	/// <summary>
	/// Specifies the kind of HTML export output.
	/// </summary>
	public enum HtmlOutputKind
	{
		/// <summary>
		/// PNG image.
		/// </summary>
		ImagePng,

		/// <summary>
		/// JPEG image.
		/// </summary>
		ImageJpg,

		/// <summary>
		/// HTML page.
		/// </summary>
		HtmlPage,

		/// <summary>
		/// Bookmarks HTML page.
		/// </summary>
		BookmarksHtml,

		/// <summary>
		/// Frameset HTML page.
		/// </summary>
		FramesetHtml
	}

	/// <summary>
	/// Handles the output of the HTML export.
	/// </summary>
	public interface IOutputHtml
	{
		/// <summary>
		/// Outputs the HTML data.
		/// </summary>
		/// <param name="info">Output information.</param>
		/// <returns>Name of the output.</returns>
		string OutputHtmlData(HtmlOutputInfoArgs info);

		/// <summary>
		/// Finishes the output.
		/// </summary>
		void Finish();
	}
}
