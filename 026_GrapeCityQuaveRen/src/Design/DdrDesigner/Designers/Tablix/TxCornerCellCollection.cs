/*
 * Wraps one corner row's cells as TxCornerCellDesigner entries bound to the given site, and
 * reports the largest RowSpan and ColSpan among their contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxCornerCellCollection : DesignCollection<TablixCornerCell, TxCornerCellDesigner>
	{
		public TxCornerCellCollection(IList<TablixCornerCell> members, System.ComponentModel.ISite site)
		{
			if (members == null)
			{
				throw new ArgumentNullException("members");
			}
			Site = site;
			Initialize(members);
		}

		public override bool SkipComponentChanged
		{
			get { return true; }
		}

		public int RowSpan
		{
			get
			{
				// Cells without contents are skipped, and if none remain the result is 0; contents
				// with row spans 1 and 2 give 2.
				return this
					.Select(c => c.CellContents)
					.Where(cc => cc != null)
					.Select(cc => cc.RowSpan)
					.DefaultIfEmpty(0)
					.Max();
			}
		}

		public int ColSpan
		{
			get
			{
				return this
					.Select(c => c.CellContents)
					.Where(cc => cc != null)
					.Select(cc => cc.ColSpan)
					.DefaultIfEmpty(0)
					.Max();
			}
		}
	}
}
