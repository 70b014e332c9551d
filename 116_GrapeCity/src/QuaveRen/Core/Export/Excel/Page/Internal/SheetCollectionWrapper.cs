/*
 * Presents a workbook's sheet list as public Sheet objects. The count, both indexers, the
 * page-break collections and enumeration all read the wrapped workbook data's Sheets list at the
 * time of each call, so they follow later changes to it. Every access builds a new Sheet or
 * page-break collection around the same underlying data instead of caching one, so two reads of
 * the same index give distinct wrapper objects over one sheet.
 */
using System.Collections;

using ss = GrapeCity.SharpCells;
using sd=GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// This class models the SharpCell Worksheets
    /// </summary>
    internal sealed class SheetCollectionWrapper : IEnumerable
    {
        /// <summary>
        /// The workbook whose Sheets list every member reads; it is set once by the constructor.
        /// </summary>
        private sd.WorkbookData book;

        internal SheetCollectionWrapper(sd.WorkbookData ds)
        {
            book = ds;
        }

        #region IEnumerable Members

        public int Count
        {
            get { return book.Sheets.Count; }
        }

        public HorizontalPageBreakCollection HPageBreaks
        {
            get
            {
                return new HorizontalPageBreakCollection(this.book.Sheets);
            }
        }

        public ss::Sheet this[int index]
        {
            // The index goes to the sheets list unchanged, with no 1-based shift such as the
            // Shapes indexer applies.
            get { return new ss::Sheet(book.Sheets[index]); }
        }
        public ss::Sheet this[string name]
        {
            get { return new ss::Sheet(book.GetSheetByNames(name)); }
        }

        public VerticalPageBreakCollection VPageBreaks
        {
            get
            {
                return new VerticalPageBreakCollection(this.book.Sheets);
            }
        }

        #endregion

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new SheetEnumerator(book.Sheets.GetEnumerator());
        }

        private class SheetEnumerator : System.Collections.IEnumerator
        {
            private readonly System.Collections.IEnumerator parent;

            public SheetEnumerator(IEnumerator parent)
            {
                this.parent = parent;
            }

            #region IEnumerator Members

            public void Reset()
            {
                this.parent.Reset();
            }

            public object Current
            {
                get
                {
                    // Each item of the underlying enumerator is cast to sheet data, so an item of
                    // another type throws here, and a new Sheet is built on every read of Current.
                    return new ss.Sheet((sd.SheetData)this.parent.Current);
                }
            }

            public bool MoveNext()
            {
                return this.parent.MoveNext();
            }
            #endregion
        }
    }
}
