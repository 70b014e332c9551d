using System.Collections.Generic;
using DF = DocumentFormat;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Provides a type-safe collection of header or footers of sections.
    /// </summary>
    public class HeaderFooterCollection
    {
        private bool isHeader;

        private Section section;

        private Dictionary<HeaderFooterType, HeaderFooter> headersFooters;

        internal HeaderFooterCollection(Section section, bool bIsHeader)
        {
            this.section = section;
            this.isHeader = bIsHeader;
            this.headersFooters = new Dictionary<HeaderFooterType, HeaderFooter>();
        }

        /// <summary>
        /// Provides access to the header or footer specified by the header or footer type.
        /// If the specified header or footer does not exist, this method adds a new header or footer to this collection, but only in memory.
        /// </summary>
        /// <param name="type">The type of the header or footer.</param>
        public HeaderFooter this[HeaderFooterType type]
        {
            get
            {
                if (!headersFooters.ContainsKey(type))
                {
                    // A header or footer created on demand is linked to the previous section, so
                    // reading it through the indexer does not change the visible layout until
                    // LinkToPrevious is cleared.
                    Add(new HeaderFooter.HeaderFooterStory(section.Document.Document, isHeader, null), type).LinkToPrevious = true;
                }

                return headersFooters[type];
            }
        }

        internal Dictionary<HeaderFooterType, HeaderFooter> Entries => headersFooters;

        internal HeaderFooter Add(HeaderFooter.HeaderFooterStory hf, HeaderFooterType type)
        {
            var f = new HeaderFooter(this.section, hf, type);
            // Dictionary.Add throws if the type already exists, so callers check Entries or the
            // indexer first.
            headersFooters.Add(type, f);
            return f;
        }
    }
}
