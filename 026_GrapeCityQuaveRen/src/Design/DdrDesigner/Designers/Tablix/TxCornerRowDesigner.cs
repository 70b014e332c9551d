/*
 * Wraps one tablix corner row and turns its TablixCornerCell list into a TxCornerCellCollection
 * sited on the row as CornerCells. Corner designers therefore nest as corner, rows, cells. The
 * collection is also registered as a hidden property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxCornerRowDesigner : ItemDesignerBase, IItemDesigner<TablixCornerRow>
	{
		public TxCornerRowDesigner(TablixCornerRow tablixCornerRow)
		{
			if (tablixCornerRow == null)
			{
				throw new ArgumentException("tablixCornerRow");
			}
			Component = tablixCornerRow;

			// The model's TablixCornerCell member is the row's list of corner cells, not a single
			// cell.
			CornerCells = new TxCornerCellCollection(tablixCornerRow.TablixCornerCell, new ItemSite(() => Site, tablixCornerRow, "CornerCells"));
			this.AddProperty(this, x => x.CornerCells, BrowsableAttribute.No);
		}

		public override bool SkipComponentChanged
		{
			get { return true; }
		}

		[Browsable(false)]
		public TablixCornerRow Component { get; private set; }

		public TxCornerCellCollection CornerCells { get; private set; }
	}
}
