/*
 * Bundles a row's index and height with its cells, kept in a SortedList keyed by int, and exposes
 * the cells as ExcelCell wrappers.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers
{
	internal class ExcelRow : IEnumerable<ExcelCell>
	{
		private readonly SortedList<int, Cell> _row;

		public ExcelRow(int index, int height, SortedList<int, Cell> row)
		{
			Index = index;
			Height = height;
			_row = row;
		}

		public int Index { get; internal set; }

		public int Height { get; private set; }

		/// <summary>
		/// Yields cells in ascending key order and creates a fresh wrapper for each cell on every
		/// enumeration.
		/// </summary>
		public IEnumerator<ExcelCell> GetEnumerator()
		{
			foreach (var keyValue in _row)
			{
				yield return new ExcelCell(keyValue.Value);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
