using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// The Resources dictionary of a page, form or pattern: named fonts, graphics states, external
    /// objects, patterns, colour spaces, shadings and marked content properties, each kept in its
    /// sub-dictionary and read into wrapper objects on demand.
    /// </summary>
    internal partial class PageResources : PdfDictWrapper
    {
        public PageResources()
            : this(new PdfDictObject())
        {
        }

        public PageResources(IPdfDict dict)
            : base(dict ?? new PdfDictObject())
        {
        }

        internal static PageResources Create() => new PageResources();

        internal static PageResources Create(EldeRaDocument doc, IPdfDict dict) => new PageResources(dict) { Document = doc };

        internal static PageResources FromDict(EldeRaDocument doc, IPdfDict dict) => Create(doc, dict);

        internal static PageResources Wrap(EldeRaDocument doc, IPdfDict dict) => Create(doc, dict);

        internal static PageResources a(EldeRaDocument doc, IPdfDict dict) => Create(doc, dict);

        /// <summary>The document the resources belong to (it resolves indirect objects); may be null.</summary>
        internal EldeRaDocument Document { get; set; }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) => new PageResources((IPdfDict)null);
    }
}
