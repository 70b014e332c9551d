/*
 * Presents a host DocumentModel as a section-document model made of blank placeholder pages, so
 * the viewer can index pages before they hold content. The constructor seeds the pages and applies
 * the host's known total page count. It then listens for total-count changes and grows the list
 * when the total rises. Pages past the end are also added on demand when requested. Dispose drops
 * the listener and section document, then the lazy model.
 */
using System;
using System.Linq;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using Doc = GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    sealed class DocumentModelHost : IDisposable
    {
        private readonly DisposablesCollection _disposables;
        private readonly LazyPageDocument _doc;

        public DocumentModelHost(DocumentModel hostDocument)
        {
            if (hostDocument == null) throw new ArgumentNullException(nameof(hostDocument));

            _disposables = new DisposablesCollection();
            var rdfDoc = new Doc.SectionDocument();
            Func<int, Doc.Section.Page[]> generatePages = count =>
                Enumerable.Range(1, count).Select(i => new Doc.Section.Page()).ToArray();
            // Seeds PageCount + 1 pages: a null PageCount gives 1 page, a PageCount of 5 gives 6.
            rdfDoc.Pages.AddRange(generatePages(1 + hostDocument.PageCount.GetValueOrDefault(0)));

            _doc = new LazyPageDocument(rdfDoc, generatePages);

            Action onHostDocumentPageCountChanged = () =>
            {
                if (!hostDocument.TotalPageCount.HasValue) return;
                // Totals of 1,000,000 or more are ignored, so no placeholder array of that size is
                // built.
                if (hostDocument.TotalPageCount.Value >= 1000000) return;

                // Example: total 10 with 6 pages present adds 4 pages.
                int restDocPages = hostDocument.TotalPageCount.Value - rdfDoc.Pages.Count;

                if (restDocPages <= 0) return; //in case number of pages was reduced

                rdfDoc.Pages.AddRange(generatePages(restDocPages));

                _doc.PageCount = hostDocument.PageCount;
            };

            // Runs once now so a total already known before listening is applied.
            onHostDocumentPageCountChanged();

            _disposables.Add(hostDocument.Listen(d => d.TotalPageCount, onHostDocumentPageCountChanged), rdfDoc);
        }

        public DocumentModel Document => _doc;

        public void Dispose()
        {
            _disposables.Dispose();
            _doc.Dispose();
        }

        private class LazyPageDocument : RdfDocumentModel
        {
            private readonly Func<int, Doc.Section.Page[]> _generatePages;

            public LazyPageDocument(Doc.SectionDocument document, Func<int, Doc.Section.Page[]> generatePages) : base(document)
            {
                _generatePages = generatePages;
            }

            public override Doc.Section.Page GetSectionPage(int index)
            {
                // Example: index 7 with 5 pages gives 3, growing the list to 8 so index 7 exists;
                // a zero or negative value adds nothing.
                int pageCount = index - Document.Pages.Count + 1;
                if (pageCount > 0)
                {
                    Document.Pages.AddRange(_generatePages(pageCount));
                    PageCount = Document.Pages.Count;
                }
                return Document.Pages[index];
            }
        }
    }
}
