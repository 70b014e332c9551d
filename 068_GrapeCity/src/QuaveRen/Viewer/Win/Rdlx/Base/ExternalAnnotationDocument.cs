using System;
using System.Linq;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx.Base
{
	/// <summary>
	/// Implements a decorator that synchronizes input document model page count by estimating its page count.
	/// </summary>
	internal sealed class ExternalAnnotationDocument : IDisposable
	{
		private readonly DisposablesCollection _disposables;
		private readonly AnnoDocumentModel _doc;

		public ExternalAnnotationDocument(DocumentModel hostDocument)
		{
			if(hostDocument == null)
			{
				throw new ArgumentNullException(nameof(hostDocument));
			}
			_disposables = new DisposablesCollection();
			var rdfDoc = new SectionDocument();
			// Returns count new empty pages; a count of 0 gives an empty array.
			Func<int, Page[]> generatePages = count => Enumerable.Range(1, count).Select(i => new Page()).ToArray();
			// Seeds one page more than PageCount: a null PageCount gives 1 page, and 5 gives 6.
			rdfDoc.Pages.AddRange(generatePages(1 + hostDocument.PageCount.GetValueOrDefault()));
			_doc = new AnnoDocumentModel(rdfDoc, generatePages);
			Action onUpdate = () =>
			{
				var actualPageCount = hostDocument.TotalPageCount;
				// Skips unknown totals and totals of a million or more, so no page list that large
				// is built.
				if(actualPageCount != null && actualPageCount.Value < 1000000)
				{
					// Pages are only ever added: a total of 10 with 6 pages adds 4, and a smaller
					// total removes nothing.
					var pageCountToGenerate = actualPageCount.Value - rdfDoc.Pages.Count;
					if(pageCountToGenerate > 0)
					{
						rdfDoc.Pages.AddRange(generatePages(pageCountToGenerate));
						_doc.PageCount = hostDocument.PageCount;
					}
				}
			};
			// Applies a total that is already known before the listener is attached.
			onUpdate();
			_disposables.Add(
				hostDocument.Listen(d => d.TotalPageCount, onUpdate),
				rdfDoc
			);
		}

		public DocumentModel Document { get { return _doc; } }

		public void Dispose()
		{
			_disposables.Dispose();
			_doc.Dispose();
		}

		private class AnnoDocumentModel : RdfDocumentModel
		{
			readonly System.Func<int, Page[]> _generatePages;
			public AnnoDocumentModel(SectionDocument document, System.Func<int, Page[]> generatePages) : base(document)
			{
				_generatePages = generatePages;
			}
			public override Page GetSectionPage(int index)
			{
				int num;
				// num counts the pages missing up to and including index: index 7 with 5 pages
				// gives 3, making 8, so the loop ends after one pass.
				while((num = index - Document.Pages.Count + 1) > 0)
				{
					Document.Pages.AddRange(_generatePages(num));
					PageCount = new int?(Document.Pages.Count);
				}
				return Document.Pages[index];
			}
		}
	}
}
