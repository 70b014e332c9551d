namespace GrapeCity.QuaveRen.Export.Html
{
	/// <summary>Interface for getting HTML markup for each of exported pages.</summary>
	public interface IOutputHtml
	{
		/// <summary>
		/// Outputs HTML data based on the provided HtmlOutputInfoArgs.
		/// </summary>
		/// <param name="info">The HtmlOutputInfoArgs containing the necessary information for outputting HTML data.</param>
		/// <returns>The generated HTML data.</returns>
		string OutputHtmlData(HtmlOutputInfoArgs info);
		/// <summary>
		/// Finishes the HTML output.
		/// </summary>
		void Finish();
	}
}
