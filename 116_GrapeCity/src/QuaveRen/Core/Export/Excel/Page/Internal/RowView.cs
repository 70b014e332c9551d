/*
 * Presents one WorksheetRow, together with its row index, as row data with outline properties that
 * read and write through to the row. The typed enumerator yields cell views that carry their row
 * and column positions, while the untyped one returns the row's raw cells.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal class RowView : IRowData, IOutlineProperties, IEnumerable<ICellValue>, IEnumerable
	{
		public RowView(int index, WorksheetRow row)
		{
			_row = row;
			_index = index;
		}

		IEnumerator<ICellValue> IEnumerable<ICellValue>.GetEnumerator()
		{
			// The column counter advances for empty slots too, so positions stay true; for example
			// cells [A, null, B] yield columns 0 and 2.
			var colIdx = 0;
			foreach (var c in _row)
			{
				if (c == null)
				{
					colIdx++;
					continue;
				}

				yield return new CellView(Index, colIdx, c);
				colIdx++;
			}
		}

		public float Height => _row.Height;

		public int OutLevel
		{
			get => _row.OutLevel;
			set => _row.OutLevel = value;
		}

		public bool Hidden
		{
			get => _row.Hidden;
			set => _row.Hidden = value;
		}

		public bool Collapsed
		{
			get => _row.Collapsed;
			set => _row.Collapsed = value;
		}

		public int Index => _index;

		public IEnumerator GetEnumerator()
		{
			// Unlike the typed enumerator, this one returns the row's own enumerator, so null
			// slots are included.
			return _row.GetEnumerator();
		}

		private readonly WorksheetRow _row;
		private readonly int _index;
	}
}
