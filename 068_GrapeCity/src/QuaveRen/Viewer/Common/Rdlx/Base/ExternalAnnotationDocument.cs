/*
 * Builds a companion document of blank section pages whose page count follows a host document's.
 * It starts with one page more than the host's current page count, which is one page when that
 * count is unknown. It appends blank pages whenever the host's total page count grows, ignoring an
 * unknown total or one of 1,000,000 or more. AnnoDocumentModel also appends pages when an index
 * past the end is requested. Disposal removes the host listener and the section document before
 * the model.
 */
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Viewer.Common.Rdf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections.Generic;
using System.Linq;


namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx.Base
{
	internal sealed class ExternalAnnotationDocument : IDisposable
	{
		private readonly DisposablesCollection _disposables;
		private readonly AnnoDocumentModel _doc;

		public ExternalAnnotationDocument(DocumentModel hostDocument)
		{
			if (hostDocument == null)
			{
				throw new ArgumentNullException(nameof(hostDocument));
			}

			_disposables = new DisposablesCollection();

			var rdfDoc = new SectionDocument();
			var generatePages = new Func<int, Page[]>(count =>
				Enumerable.Range(1, count).Select(i => new Page()).ToArray());

			rdfDoc.Pages.AddRange(generatePages(1 + hostDocument.PageCount.GetValueOrDefault()));
			_doc = new AnnoDocumentModel(rdfDoc, generatePages);

			Action updatePages = () =>
			{
				if (!hostDocument.TotalPageCount.HasValue || hostDocument.TotalPageCount.Value >= 1000000)
					return;

				// E.g. a host total of 10 with 4 pages present appends 6.
				var count = hostDocument.TotalPageCount.Value - rdfDoc.Pages.Count;
				if (count <= 0)
					return;

				rdfDoc.Pages.AddRange(generatePages(count));
				_doc.PageCount = hostDocument.PageCount;
			};

			updatePages();
			_disposables.Add(hostDocument.Listen(d => d.TotalPageCount, updatePages), rdfDoc);
		}

		public DocumentModel Document => _doc;

		public void Dispose()
		{
			_disposables.Dispose();
			_doc.Dispose();
		}

		private class AnnoDocumentModel : RdfDocumentModel
		{
			private readonly Func<int, Page[]> _generatePages;

			public AnnoDocumentModel(SectionDocument document, Func<int, Page[]> generatePages)
				: base(document)
			{
				_generatePages = generatePages;
			}

			public override Page GetSectionPage(int index)
			{
				// E.g. index 5 with 3 pages gives diff 3, growing to 6 pages so that index 5
				// exists.
				var diff = index - Document.Pages.Count + 1;
				if (diff > 0)
				{
					Document.Pages.AddRange(_generatePages(diff));
					PageCount = Document.Pages.Count;
				}
				return Document.Pages[index];
			}
		}
	}
}
