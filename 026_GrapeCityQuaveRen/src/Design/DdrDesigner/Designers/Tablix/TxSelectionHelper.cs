/*
 * Records a TxCellDimensions, built from the view model, for each grid slot covered by the current
 * selection. The slots sit in a row-by-column array sized to the view model's grid.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations;
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal class TxSelectionHelper
	{
		public TablixOperationContext Selection { get; private set; }
		public TxCellDimensions[,] Matrix { get; private set; }

		public TxSelectionHelper(TxViewModel viewModel)
		{
			Selection = viewModel.CreateContext();
			Matrix = new TxCellDimensions[viewModel.Rows.Count, viewModel.Columns.Count];
			UpdateMatrix(viewModel);
		}

		public void UpdateMatrix(TxViewModel viewModel)
		{
			foreach (var cell in Selection.SelectedCells)
			{
				for (var colShift = 0; colShift < cell.ColSpan; colShift++)
				{
					for (var rowShift = 0; rowShift < cell.RowSpan; rowShift++)
					{
						// Matrix is indexed row first, but TxCellDimensions takes column then row.
						// A cell at row 1, column 2 with ColSpan 2 fills [1,2] and [1,3].
						// Uncovered slots keep their previous value, which is null at first.
						Matrix[cell.Row.Index + rowShift, cell.Column.Index + colShift] = new TxCellDimensions(
							viewModel,
							cell.Column.Index + colShift,
							cell.Row.Index + rowShift);
					}
				}
			}
		}
	}
}
