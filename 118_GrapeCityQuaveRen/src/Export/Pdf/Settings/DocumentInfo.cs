using System.ComponentModel;

namespace GrapeCity.QuaveRen.Export.Pdf.Settings
{
	/// <summary>
	/// The PDF document's information (title, author, subject, keywords, the producing application)
	/// and the PDF files merged before and after the report. Written from its callers (PdfStreamGenerator).
	/// </summary>
	public sealed class DocumentInfo
	{
		[DefaultValue("")]
		public string Title { get; set; } = string.Empty;

		[DefaultValue("")]
		public string Author { get; set; } = string.Empty;

		[DefaultValue("")]
		public string Subject { get; set; } = string.Empty;

		[DefaultValue("")]
		public string Keywords { get; set; } = string.Empty;

		[DefaultValue("QuaveRen")]
		public string Application { get; set; } = "QuaveRen";

		/// <summary>Path of a PDF file whose pages come before the report's.</summary>
		[DefaultValue("")]
		public string DocumentToAddBeforeReport { get; set; } = string.Empty;

		/// <summary>Path of a PDF file whose pages come after the report's.</summary>
		[DefaultValue("")]
		public string DocumentToAddAfterReport { get; set; } = string.Empty;
	}
}

namespace GrapeCity.QuaveRen.Export.Pdf.Settings
{
	internal static class KeywordsExtensions
	{
		/// <summary>
		/// Splits the document's keywords on commas and semicolons; a keyword in double quotes
		/// keeps its separators and loses its quotes. Blank input gives none.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<string> ParseKeywords(this string keywords)
		{
			if (string.IsNullOrWhiteSpace(keywords))
				yield break;
			foreach (System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(keywords, @"""[^""]*""|[^,;]+"))
			{
				var keyword = match.Value.Trim().Trim('"').Trim();
				if (keyword.Length > 0)
					yield return keyword;
			}
		}
	}
}
