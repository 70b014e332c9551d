/*
 * Walks a range one row at a time: each read of Current builds a new RowSequence for the current
 * row, spanning columns Column through Column + Width - 1.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	class RowSequence : RangeWrapper
	{
		public RowSequence(GrapeCity.SharpCells.MSApi.Range range) : base(range)
		{
		}

        public override int Count
		{
			get
			{
				return Height;
			}
		}

		public override System.Collections.IEnumerator GetEnumerator()
		{
			return new RowSequenceEnumerator(this);
		}

		class RowSequenceEnumerator : System.Collections.IEnumerator
		{
			RowSequence range;

			int row = -1;
			int columnIndex, lastColumnIndex;

			public RowSequenceEnumerator(RowSequence range)
			{
				this.range = range;
				columnIndex = range.Column;
				lastColumnIndex = range.Width + range.Column - 1;
			}

			public void Reset()
			{
				row = -1;
			}

			public object Current
			{
				get
				{
					return new RowSequence(
						GrapeCity.SharpCells.MSApi.Range.GetRange(range.Worksheet, row, columnIndex, row, lastColumnIndex));
				}
			}

			public bool MoveNext()
			{
				// -1 marks the position before the first row; with Row 4 and Height 3, calls yield
				// rows 4, 5 and 6, then false.
				if (row == -1)
				{
					row = range.Row;
					return true;
				}
				else if (row < range.Row + range.Height - 1)
				{
					row++;
					return true;
				}

				return false;
			}
		}
	}
}
