/*
 * Wraps one horizontal page-break model of a worksheet's page setup, reporting the cell where the
 * break starts and whether it spans all columns, and removing it from the row-break list on
 * Delete.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal class HPageBreak : IHPageBreak
    {
        private readonly PageBreak _pageBreakModel;
        private readonly IPageSetup2 _pageSetup;

        /// <inheritdoc cref="GrapeCity.Documents.Excel.IHPageBreak.Location"/>
        public IRange Location
        {
            get
            {
                // The break's Index is used as the row and FirstColumn as the column of a
                // single-cell range.
                return new CellRange(this._pageSetup.PrintArea.Loader as Worksheet2, _pageBreakModel.Index, _pageBreakModel.FirstColumn, 1, 1, false);
            }
        }
        /// <inheritdoc cref="GrapeCity.Documents.Excel.IHPageBreak.Extent"/>
        public PageBreakExtent Extent
        {
            get
            {
                // Full means columns 0 through 16383, every column of a sheet; any other span is
                // partial.
                if((_pageBreakModel.FirstColumn==0) && (_pageBreakModel.LastColumn==16383))
                    return PageBreakExtent.PageBreakFull;
                return PageBreakExtent.PageBreakPartial;
            }
        }

        public HPageBreak(IPageSetup2 pageSetup, PageBreak pageBreakModel)
        {
            this._pageSetup = pageSetup;
            this._pageBreakModel = pageBreakModel;
        }

        public void Delete()
        {
            // Removes the shared model from the page setup's row-break list.
            _pageSetup.RowBreaks.Remove(_pageBreakModel);
        }
    }
}
