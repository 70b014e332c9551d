using System.IO;

namespace GrapeCity.QuaveRen.Export.Html
{
	/// <summary>
	/// Encapsulates the information about the output in the event
	/// <see cref="HtmlFilter.GeneratedContent"/>
	/// </summary>
	public class HtmlOutputInfoArgs
	{
		/// <summary>
		/// Creates a new instance of the class.
		/// </summary>
		public HtmlOutputInfoArgs(HtmlOutputKind outputKind, Stream outputStream)
		{
			// Both values are fixed at construction and exposed read-only, so handlers of
			// GeneratedContent cannot swap the kind or stream.
			this.outputKind = outputKind;
			this.outputStream = outputStream;
		}

		private readonly HtmlOutputKind outputKind;
		private readonly Stream outputStream;

		/// <summary>
		/// Gets the kind of output.
		/// </summary>
		/// <value>
		/// One of the values of the <see cref="HtmlOutputKind"/> enum.
		/// </value>
		public HtmlOutputKind OutputKind => outputKind;

		/// <summary>
		/// Gets the stream provided for for the output.
		/// </summary>
		/// <remarks>
		/// If the output kind is <see cref="HtmlOutputKind.FileContents"/>, the returned stream will be
		/// of type <see cref="FileStream"/>.
		/// </remarks>
		public Stream OutputStream => outputStream;
	}
}
