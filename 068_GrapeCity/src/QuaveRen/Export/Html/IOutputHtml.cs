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
		FramesetHtml,

		/// <summary>
		/// A page as SVG (read by the web viewer's MHT writer; the section HTML export writes none).
		/// </summary>
		SvgPage,

		// The names the section HTML export's render strategy and the web viewers' output handlers use for the same
		// outputs: a PNG picture (the web viewer's SvgImage, written as .png), a JPEG one (its Image), a page (Html,
		// Document) and the bookmarks (Toc).
		Png = ImagePng,
		Jpeg = ImageJpg,
		SvgImage = ImagePng,
		Image = ImageJpg,
		Html = HtmlPage,
		Document = HtmlPage,
		Toc = BookmarksHtml,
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
