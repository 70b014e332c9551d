/*
 * Builds a blank section document of empty pages to hold annotations over a host document, exposed
 * as an RdfDocumentModel. It starts with one more page than the host's PageCount. It grows
 * whenever the host's TotalPageCount rises, and also when a page past the end is requested. The
 * host subscription and the section document are disposed together with the model.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen;
namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx.Base {
    using global::GrapeCity.Viewer.Common.Model;
    using global::GrapeCity.QuaveRen.Document;
    using global::GrapeCity.QuaveRen.Document.Section;
    internal sealed class ExternalAnnotationDocument : IDisposable {
        private readonly global::GrapeCity.Viewer.Common.DisposablesCollection _disposables;
        private readonly AnnoDocumentModel _doc;
        public ExternalAnnotationDocument(DocumentModel hostDocument) {
            if (hostDocument == null) {
                throw new ArgumentNullException(nameof(hostDocument));
            }
            _disposables = new global::GrapeCity.Viewer.Common.DisposablesCollection();
            var rdfDoc = new SectionDocument();
            Func<int, Page[]> generatePages = count => Enumerable.Range(1, count).Select(
                i => {
                    var page = new Page();
                    return page;
                }).ToArray();
            // A null host PageCount gives a single page.
            rdfDoc.Pages.AddRange(generatePages(1 + (hostDocument.PageCount ?? 0)));
            _doc = new AnnoDocumentModel(rdfDoc, generatePages);
            var update = new Action(() => {
                // No pages are added while TotalPageCount is null or reaches 1000000.
                if (hostDocument.TotalPageCount == null || hostDocument.TotalPageCount >= 1000000) {
                    return;
                }
                // Pages are only ever added: a host total of 5 against 6 existing pages gives -1
                // and nothing happens.
                var count = hostDocument.TotalPageCount.Value - rdfDoc.Pages.Count;
                if (count <= 0) {
                    return;
                }
                rdfDoc.Pages.AddRange(generatePages(count));
                _doc.PageCount = hostDocument.PageCount;
            });
            update();
            // Holds the TotalPageCount subscription and the section document so that Dispose
            // releases both.
            _disposables.Add(
                hostDocument.Listen(d => d.TotalPageCount, update),
                rdfDoc
                );
        }
        public DocumentModel Document {
            get { return _doc; }
        }
        public void Dispose() {
            _disposables.Dispose();
            _doc.Dispose();
        }
        private class AnnoDocumentModel : global::GrapeCity.QuaveRen.Viewer.Win.Rdf.RdfDocumentModel {
            private readonly Func<int, Page[]> _generatePages;
            public AnnoDocumentModel(SectionDocument document, Func<int, Page[]> generatePages) : base(document) {
                _generatePages = generatePages;
            }
            /// <summary>
            /// Grows the document so the index is valid: with 3 pages, index 5 gives a diff of 3,
            /// which creates pages 3 to 5 and updates PageCount.
            /// </summary>
            public override Page GetSectionPage(int index) {
                var diff = index - Document.Pages.Count + 1;
                if (diff > 0) {
                    Document.Pages.AddRange(_generatePages(diff));
                    PageCount = Document.Pages.Count;
                }
                return Document.Pages[index];
            }
        }
    }
}
