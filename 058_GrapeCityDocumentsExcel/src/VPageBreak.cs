/*
 * Wraps one vertical page-break model, reporting its starting cell and span and removing it from
 * the page setup's column-break list on Delete.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal class VPageBreak : IVPageBreak
    {
        private readonly PageBreak _pageBreakModel;
        private readonly IPageSetup2 _pageSetup;

        /// <inheritdoc cref="GrapeCity.Documents.Excel.IVPageBreak.Location"/>
        public IRange Location
        {
            get
            {
                // Here FirstColumn supplies the row and Index the column, the reverse of
                // HPageBreak.
                return new CellRange(this._pageSetup.PrintArea.Loader as Worksheet2, _pageBreakModel.FirstColumn, _pageBreakModel.Index, 1, 1, false);
            }
        }
        /// <inheritdoc cref="GrapeCity.Documents.Excel.IVPageBreak.Extent"/>
        public PageBreakExtent Extent
        {
            get
            {
                // Full means the span runs from 0 to 1048575, every row of a sheet; anything else
                // is partial.
                if ((_pageBreakModel.FirstColumn == 0) && (_pageBreakModel.LastColumn == 1048575))
                    return PageBreakExtent.PageBreakFull;
                return PageBreakExtent.PageBreakPartial;
            }
        }

        public VPageBreak(IPageSetup2 pageSetup, PageBreak pageBreakModel)
        {
            this._pageSetup = pageSetup;
            this._pageBreakModel = pageBreakModel;
        }

        public void Delete()
        {
            // Removes the shared model from the page setup's column-break list.
            _pageSetup.ColumnBreaks.Remove(_pageBreakModel);
        }
    }
}
