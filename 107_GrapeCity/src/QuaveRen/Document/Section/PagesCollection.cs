using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document.Drawing;
using GrapeCity.QuaveRen.Document.Rendering;
using ImageCore = GrapeCity.QuaveRen.Core.Document.Drawing.Image;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Represents a collection of <see cref="Page"/> objects.
    /// </summary>
    public class PagesCollection : Core.Document.PagesCollection<Page>
    {
        public PagesCollection()
        {
        }

        public PagesCollection(SectionDocument document) : base(document)
        {
        }

        /// <summary>
        /// Returns a range of pages from the PagesCollection
        /// </summary>
        /// <param name="index">The index of the first page in the range</param>
        /// <param name="count">The number of page items in the range</param>
        /// <returns>A new PagesCollection object containing the page items in the given range</returns>
        public PagesCollection GetRange(int index, int count)
        {
            //***** input parameters validation
            if (index < 0 || (index + count) > this.Count)
                throw new ArgumentOutOfRangeException("index", "The combination of the index and count value are out of the range of the PagesCollection");

            PagesCollection rangeCollection = new PagesCollection();
            // Reading the pages under the collection lock keeps the range consistent with other
            // users of the same lock while it is copied.
            lock (_lock)
            {
                for (int i = index; i < index + count; ++i)
                {
                    Page page = this[i];
                    // The new collection holds the same page objects, not copies, under their
                    // original identifiers.
                    rangeCollection.Add(page.Identifier, page);
                }
            }

            return rangeCollection;
        }

        /// <summary>
        /// Creates a copy of the current instance.
        /// </summary>
        public override object Clone()
        {
            // The copy is created without the owning document, unlike the constructor that takes
            // one.
            PagesCollection pages = new PagesCollection();
            base.FillCloneCore(pages);
            return pages;
        }
    }
}
