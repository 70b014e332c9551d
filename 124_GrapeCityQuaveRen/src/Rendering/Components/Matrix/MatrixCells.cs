/*
 * Exposes a matrix's body cells as a row-by-column grid whose size comes from the matrix's cell
 * row and column counts. Cells are not stored. Each indexer read looks up the row and column leaf
 * members, finds the matching definitions and data, and builds a new MatrixCell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Data;
using MatrixCellDef = GrapeCity.QuaveRen.PageReportModel.MatrixCell;

namespace GrapeCity.QuaveRen.Rendering.Components.Matrix
{
	internal sealed class MatrixCells :
		IMatrixCellCollection
	{
		private readonly Matrix _matrix;

		internal MatrixCells(Matrix matrix)
		{
			if (matrix == null)
				throw new ArgumentNullException("matrix");

			_matrix = matrix;
		}

		/// <inheritdoc />
		public int RowCount { get { return _matrix.CellRows; } }
		/// <inheritdoc />
		public int ColumnCount { get { return _matrix.CellColumns; } }
		/// <inheritdoc />
		public int Count { get { return RowCount * ColumnCount; } }

		/// <inheritdoc />
		public IMatrixCell this[int row, int column]
		{
			get
			{
				// The leaf's DataMember.DefIndex, not the visual row or column number, selects the
				// definition row, the column and the cell within the row.
				MatrixMember rowMember = _matrix.RowLeafs[row];
				MatrixMember colMember = _matrix.ColumnLeafs[column];

				MatrixRow rowDef = _matrix.Body.Rows[rowMember.DataMember.DefIndex];
				ReportsCore.DataBuilder.MatrixBody.Column columnDef = _matrix.Body.Columns[colMember.DataMember.DefIndex];
				MatrixCellDef cellDef = rowDef.MatrixCells[colMember.DataMember.DefIndex];

				// The cell's data scope is taken where the row leaf's and the column leaf's data
				// members meet.
				var data = _matrix.Data.GetCell(rowMember.DataMember, colMember.DataMember);
				return new MatrixCell(_matrix, cellDef, data, columnDef.Width, rowDef.Height);
			}
		}

		/// <inheritdoc />
		public IEnumerator<IMatrixCell> GetEnumerator()
		{
			// Rows are the outer loop and columns the inner one. For example, 3 rows by 4 columns
			// gives Count 12, enumerated as (0,0), (0,1) up to (0,3), then (1,0).
			for (int r = 0; r < RowCount; r++)
			{
				for (int c = 0; c < ColumnCount; c++)
				{
					yield return this[r, c];
				}
			}
		}

		/// <inheritdoc />
		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
