namespace GrapeCity.QuaveRen.Export.Html
{
	///<summary>
	/// HtmlOutputKind is an enum that specifies the type of HTML output produced by a report. There are five possible values for this enum: ImagePng, ImageJpg, HtmlPage, BookmarksHtml, and FramesetHtml.
	///</summary>
	public enum HtmlOutputKind
	{
		/// <summary>
		/// HTML image output in PNG format
		/// </summary>
		ImagePng,
		/// <summary>
		/// HTML image output in JPG format
		/// </summary>
		ImageJpg,
		/// <summary>
		/// HTML page output
		/// </summary>
		HtmlPage,
		/// <summary>
		/// HTML output for separate bookmarks
		/// </summary>
		BookmarksHtml,
		/// <summary>
		/// HTML output the frames
		/// </summary>
		FramesetHtml
	}
}
