using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core
{
	/// <summary>
	/// Provides arguments for the page rendered event.
	/// </summary>
	public class PageRenderedEventArgs
	{
		/// <summary>
		/// The number of the page that was rendered.
		/// </summary>
		public int PageNumber { get; }
		/// <summary>
		/// A value indicating whether the page is the last one in the document.
		/// </summary>
		public bool IsLastInDocument { get; }

		/// <summary>
		/// Creates an instance of the <see cref="PageRenderedEventArgs"/> class.
		/// </summary>
		/// <param name="pageNumber"></param>
		/// <param name="isLastInDocument"></param>
		public PageRenderedEventArgs(int pageNumber, bool isLastInDocument)
		{
			// The number is stored as given, with no range check, so callers decide whether
			// counting starts at zero or one.
			PageNumber = pageNumber;
			// Handlers can use this flag to finish the output once the final page has been
			// written.
			IsLastInDocument = isLastInDocument;
		}
	}

	/// <summary>
	/// Arguments for obtaining a stream for writing Html output into.
	/// </summary>
	public class HtmlStream
	{
		/// <summary>
		/// The <see cref="System.IO.Stream"/> to write Html into.
		/// </summary>
		public Stream Stream { get; set; }

		/// <summary>
		/// An <see cref="Uri"/> to use to reference this stream.
		/// </summary>
		public Uri Uri { get; set; }

		/// <summary>
		/// Creates an instance of the <see cref="HtmlStream"/> class.
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="uri"></param>
		public HtmlStream(Stream stream, Uri uri)
		{
			// Both values are settable and may be replaced after construction; the constructor
			// does not check either for null.
			Stream = stream;
			Uri = uri;
		}
	}

	/// <summary>
	/// Information about an Html stream.
	/// </summary>
	public class HtmlStreamInfo
	{
		/// <summary>
		/// Name of the stream. This can be used as a stream identifier when making requests.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Media-type of the stream.
		/// </summary>
		public string MimeType { get; set; }

		/// <summary>
		/// Creates an instance of the <see cref="HtmlStreamInfo"/> class.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="mimeType"></param>
		public HtmlStreamInfo(string name, string mimeType)
		{
			// Name is stored unchanged, so it must match the identifier later used to request this
			// stream.
			Name = name;
			MimeType = mimeType;
		}
	}
}
