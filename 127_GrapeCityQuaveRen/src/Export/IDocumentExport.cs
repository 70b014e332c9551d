using System.IO;
using GrapeCity.QuaveRen.Export.Html;

namespace GrapeCity.QuaveRen.Export
{
	/// <summary>
	/// Interface for document export functionality
	/// </summary>
	public interface IDocumentExport
	{
		/// <summary>
		/// Exports document to file.
		/// </summary>
		/// <param name="document">Document to be exported.</param>
		/// <param name="filePath">Path to file for exporting.</param>
		/// <param name="pageRange">Text representation of page numbers and ranges separated by comma "x-y,a-b,...,n", example "2-5,7" etc.</param>
		void Export(GrapeCity.QuaveRen.Document.SectionDocument document, string filePath, string pageRange);
		/// <summary>
		/// Exports document to file.
		/// </summary>
		/// <param name="document">Document to be exported.</param>
		/// <param name="filePath">Path to file for exporting.</param>
		void Export(GrapeCity.QuaveRen.Document.SectionDocument document, string filePath);
		/// <summary>
		/// Exports document to stream.
		/// </summary>
		/// <param name="document">Document to be exported.</param>
		/// <param name="outputStream">Stream for exporting.</param>
		void Export(GrapeCity.QuaveRen.Document.SectionDocument document, Stream outputStream);
		/// <summary>
		/// Exports document to stream.
		/// </summary>
		/// <param name="document">Document to be exported.</param>
		/// <param name="outputStream">Stream for exporting.</param>
		/// <param name="pageRange">Text representation of page numbers and ranges separated by comma "x-y,a-b,...,n", example "2-5,7" etc.</param>
		void Export(GrapeCity.QuaveRen.Document.SectionDocument document, Stream outputStream, string pageRange);
		/// <summary>
		/// Exports document to custom IOutputHtml implementation.
		/// </summary>
		/// <param name="document">Document to be exported.</param>
		/// <param name="outputHandler">Custom implementation of IOutputHtml.</param>
		/// <param name="pageRange">Text representation of page numbers and ranges separated by comma "x-y,a-b,...,n", example "2-5,7" etc.</param>
		void Export(GrapeCity.QuaveRen.Document.SectionDocument document, IOutputHtml outputHandler, string pageRange);
	}
}
