using System.IO;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export.Html;

namespace GrapeCity.QuaveRen.Export
{
	/// <summary>
	/// Defines methods to export a section document.
	/// </summary>
	public interface IDocumentExport
	{
		/// <summary>
		/// Exports the page range of the document to a file.
		/// </summary>
		void Export(SectionDocument document, string filePath, string pageRange);

		/// <summary>
		/// Exports the document to a file.
		/// </summary>
		void Export(SectionDocument document, string filePath);

		/// <summary>
		/// Exports the document to a stream.
		/// </summary>
		void Export(SectionDocument document, Stream outputStream);

		/// <summary>
		/// Exports the page range of the document to a stream.
		/// </summary>
		void Export(SectionDocument document, Stream outputStream, string pageRange);

		/// <summary>
		/// Exports the page range of the document through an HTML output handler.
		/// </summary>
		void Export(SectionDocument document, IOutputHtml outputHandler, string pageRange);
	}
}
