using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Core.Export.Pdf.Section;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Export.Html;
using GrapeCity.QuaveRen.Export.Rdf;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.IO;
using CorePdfExport = GrapeCity.QuaveRen.Core.Export.Pdf.Section.PdfExport;

namespace GrapeCity.QuaveRen.Export.Pdf.Section
{
	/// <summary>
	/// Exports a section document to PDF (in no part; written from its callers: the viewers' export, which creates it by
	/// name and calls it as an IDocumentExportEx, the web handlers' <c>new PdfExport().Export(document, stream)</c>).
	/// It picks the pages of the range and draws them through the core section export with its settings. A page report
	/// or a run report is first rendered to a section document through the RDF export, as the section TIFF export does.
	/// </summary>
	public class PdfExport : Component, IDocumentExportEx
	{
		/// <summary>The settings the core section export writes the document with.</summary>
		public PdfSettings Settings { get; } = new PdfSettings();

		public void Export(SectionDocument document, string filePath)
		{
			Export(document, filePath, string.Empty);
		}

		public void Export(SectionDocument document, string filePath, string pageRange)
		{
			if (filePath == null)
				throw new ArgumentNullException("filePath");
			using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
				Export(document, stream, pageRange);
		}

		public void Export(SectionDocument document, Stream outputStream)
		{
			Export(document, outputStream, string.Empty);
		}

		/// <param name="pageRange">Pages to export, e.g. "1,3-5"; all pages when empty.</param>
		public void Export(SectionDocument document, Stream outputStream, string pageRange)
		{
			if (document == null)
				throw new ArgumentNullException("document");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");
			var pagesMap = new Dictionary<int, int>();
			var pages = document.ConvertToFilteredDocument().FilterByPageRange(pageRange, pagesMap).Pages
				.Select(page => document.Pages.GetPageByIdentifierInternal(page.PageIdentifier)).ToList();
			new CorePdfExport(null, new CorePdfExport.ExportSettings()).Export(pages, document.Bookmarks, pagesMap, outputStream, Settings);
		}

		public void Export(PageDocument document, string filePath)
		{
			Export(document, filePath, string.Empty);
		}

		public void Export(PageDocument document, string filePath, string pageRange)
		{
			if (filePath == null)
				throw new ArgumentNullException("filePath");
			using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
				Export(document, stream, pageRange);
		}

		public void Export(PageDocument document, Stream outputStream)
		{
			Export(document, outputStream, string.Empty);
		}

		public void Export(PageDocument document, Stream outputStream, string pageRange)
		{
			var streams = new MemoryStreamProvider();
			document.Render(new RdfRenderingExtension(), streams, new NameValueCollection());
			using (var rdf = streams.GetPrimaryStream().OpenStream())
			using (var sectionDocument = new SectionDocument())
			{
				sectionDocument.Load(rdf);
				Export(sectionDocument, outputStream, pageRange);
			}
		}

		public void Export(IReport report, string filePath)
		{
			Export(report, filePath, string.Empty);
		}

		public void Export(IReport report, string filePath, string pageRange)
		{
			Export(report.RenderSectionDocument(new NameValueCollection()), filePath, pageRange);
		}

		public void Export(IReport report, Stream outputStream)
		{
			Export(report, outputStream, string.Empty);
		}

		public void Export(IReport report, Stream outputStream, string pageRange)
		{
			Export(report.RenderSectionDocument(new NameValueCollection()), outputStream, pageRange);
		}

		void IDocumentExport.Export(SectionDocument document, IOutputHtml outputHandler, string pageRange)
		{
			throw new NotImplementedException("Can only be called from HtmlExport");
		}
	}
}
