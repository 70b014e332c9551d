/*
 * Wraps a corner row's TablixCornerCell list in a design collection of TxCornerCellDesigner items.
 * It also reports the largest row and column span among the cells' contents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TxCornerCellCollection : DesignCollection<TablixCornerCell, TxCornerCellDesigner>
    {
        public TxCornerCellCollection(IList<TablixCornerCell> members, ISite site)
        {
            if (members == null)
            {
                throw new ArgumentNullException("members");
            }
            Site = site;
            Initialize(members);
        }

        public override bool SkipComponentChanged { get { return true; } }

        /// <summary>
        /// Cells without contents are skipped, and an empty result gives 0. For example, contents
        /// with RowSpan 1 and 2 plus one cell without contents give 2.
        /// </summary>
        public int RowSpan => this
            .Select(c => c.CellContents)
            .Where(cc => cc != null)
            .Select(cc => cc.RowSpan)
            .DefaultIfEmpty(0)
            .Max();

        /// <summary>
        /// Works the same way over ColSpan: if no cell has contents the result is 0, otherwise it
        /// is the largest ColSpan found.
        /// </summary>
        public int ColSpan => this
            .Select(c => c.CellContents)
            .Where(cc => cc != null)
            .Select(cc => cc.ColSpan)
            .DefaultIfEmpty(0)
            .Max();
    }
}
