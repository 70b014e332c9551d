/*
 * Exposes the panes of a worksheet view, counting one pane per selection and creating a new Pane
 * for each index lookup.
 */
using System;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal class Panes : IPanes
    {
        readonly IWorksheet2 _book;

        /// <inheritdoc/>
        public int Count => this._book.SheetView.Selections.Count;

        /// <inheritdoc/>
        public IPane this[int index]
        {
            get
            {
                // Only the upper bound is checked here.
                if (index >= this.Count)
                    throw new IndexOutOfRangeException();
                return new Pane(this._book, index);
            }
        }

        public Panes(IWorksheet2 book)
        {
            this._book = book;
        }
    }
}
