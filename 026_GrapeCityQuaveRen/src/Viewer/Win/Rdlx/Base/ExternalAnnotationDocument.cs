/*
 * Creates a blank section document whose page count follows a host document, so annotations can
 * sit on pages matching the host. The constructor seeds pages from the host's PageCount, then
 * listens to the host's TotalPageCount and appends blank pages when it grows. The nested model
 * also adds pages on demand when a page index past the end is requested. Dispose releases the
 * listener result and section document, then the model.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx.Base
{
	/// <summary>
	/// The new instance of report document which used in annotation tool for new empty annotation tool document.
	/// </summary>
	internal sealed class ExternalAnnotationDocument : IDisposable
	{
		private readonly DisposablesCollection _disposables;
		private readonly AnnoDocumentModel _doc;

		public ExternalAnnotationDocument(DocumentModel hostDocument)
		{
			if (hostDocument == null)
			{
				throw new ArgumentNullException("hostDocument");
			}
			_disposables = new DisposablesCollection();
			var rdfDoc = new GrapeCity.QuaveRen.Document.SectionDocument();
			
			Func<int, Page[]> generatePages = count => Enumerable.Range(1, count).Select(i => new Page()).ToArray();

			// One extra page beyond the host's count: PageCount 5 gives 6 blank pages, and a null
			// PageCount gives 1.
			rdfDoc.Pages.AddRange(
				generatePages(1 + (hostDocument.PageCount ?? 0)));

			_doc = new AnnoDocumentModel(rdfDoc, generatePages);

			Action updatePages = () =>
				{
					// Nothing is added while the total is unknown or is 1000000 or more; pages are
					// only ever appended, never removed.
					if (hostDocument.TotalPageCount == null || hostDocument.TotalPageCount.Value >= 1000000)
						return;
					int missingPages = hostDocument.TotalPageCount.Value - rdfDoc.Pages.Count;
					if (missingPages <= 0)
						return;

					rdfDoc.Pages.AddRange(generatePages(missingPages));
				    _doc.PageCount = hostDocument.PageCount;
				};
			// Runs once now so the pages match the current total before any change notification
			// arrives.
			updatePages();
			_disposables.Add(
				hostDocument.Listen(d => d.TotalPageCount, updatePages),
				rdfDoc
				);
		}

		public DocumentModel Document
		{
			get
			{
				return _doc;
			}
		}

		public void Dispose()
		{
			_disposables.Dispose();
			_doc.Dispose();
		}

		private class AnnoDocumentModel : RdfDocumentModel
		{
			private readonly Func<int, Page[]> _generatePages;

			public AnnoDocumentModel(GrapeCity.QuaveRen.Document.SectionDocument document, Func<int, Page[]> generatePages) : base(document)
			{
				_generatePages = generatePages;
			}

			public override Page GetSectionPage(int index)
			{
				// Grows the page list so index is valid: with 5 pages and index 7, missingCount is
				// 3, pages 5 to 7 are added and PageCount becomes 8.
				int missingCount = index - Document.Pages.Count + 1;
				if (missingCount > 0)
				{
					Document.Pages.AddRange(_generatePages(missingCount));
                    PageCount = Document.Pages.Count;
				}
				return Document.Pages[index];
			}
		}
	}
}
