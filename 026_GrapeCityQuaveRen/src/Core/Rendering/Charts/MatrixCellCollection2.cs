/*
 * Presents a matrix's body cells as a grid of IMatrixCell views, built on demand. Each cell is
 * built from the matrix's row and column leaf members, the body row and column definitions they
 * point to, and the data scope where the two members meet.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class MatrixCellCollection2 : IMatrixCellCollection
	{
		private readonly GrapeCity.QuaveRen.Rendering.Components.Matrix.Matrix _matrix;

		internal MatrixCellCollection2(GrapeCity.QuaveRen.Rendering.Components.Matrix.Matrix matrix)
		{
			if (matrix == null)
				throw new ArgumentNullException(nameof(matrix));

			_matrix = matrix;
		}

		public int RowCount => _matrix.CellRows;

		public int ColumnCount => _matrix.CellColumns;

		/// <summary>
		/// The count is the product of the two dimensions, so 3 rows by 4 columns gives 12. Zero in
		/// either dimension gives an empty collection.
		/// </summary>
		public int Count => RowCount * ColumnCount;

		public IMatrixCell this[int row, int column]
		{
			get
			{
				// Each read creates a new adapter, with no caching. Row and column must be within
				// the bounds of the leaf lists.
				MatrixMember2 rowMember = _matrix.RowLeafs[row];
				MatrixMember2 columnMember = _matrix.ColumnLeafs[column];

				PageReportModel.MatrixRow rowDefinition = _matrix.Body.Rows[rowMember.DataMember.DefIndex];
				MatrixLayout2.Column columnDefinition = _matrix.Body.Columns[columnMember.DataMember.DefIndex];
				PageReportModel.MatrixCell cellDefinition = rowDefinition.MatrixCells[columnMember.DataMember.DefIndex];

				// The cell's data scope is looked up from the pair of leaf data members, not from
				// the indices.
				IDataScopeInternal dataScope = _matrix.Data.GetCell(rowMember.DataMember, columnMember.DataMember);

				return new MatrixCellAdapter(_matrix, cellDefinition, dataScope, columnDefinition.Width, rowDefinition.Height);
			}
		}
		public IEnumerator<IMatrixCell> GetEnumerator()
		{
			// Cells are yielded row by row, so a 2 by 2 matrix yields (0,0), (0,1), (1,0), (1,1).
			for (var rowId = 0; rowId < RowCount; rowId++)
				for (var colId = 0; colId < ColumnCount; colId++)
					yield return this[rowId, colId];
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
