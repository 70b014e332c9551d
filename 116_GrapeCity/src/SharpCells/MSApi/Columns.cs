/*
 * Presents a range as a sequence of its columns, with Count equal to the width. Enumeration yields
 * a new Columns proxy for each column, each covering the range's full row span.
 */
using System;
using System.Collections;

namespace GrapeCity.SharpCells.MSApi
{
	internal class Columns : Proxy
	{
		public Columns(Range range)
			: base(range)
		{ }

		class Enumerator : IEnumerator
		{
			private Columns range;

			private int firstRow, lastRow;

			/// <summary>
			/// A value of -1 means MoveNext has not run yet, and the first call moves to
			/// range.Column.
			/// </summary>
			private int currentColumn = -1;

			public Enumerator(Columns range)
			{
				this.range = range;
				firstRow = range.Row;
				// The row span is fixed when the enumerator is created: Row 2 with Height 3 gives
				// rows 2 to 4.
				lastRow = range.Height + range.Row - 1;
			}

			public void Reset()
			{
				currentColumn = -1;
			}

			public object Current
			{
				get
				{
					return new Columns(Range.GetRange(range.Worksheet, firstRow, currentColumn, lastRow, currentColumn));
				}
			}

			public bool MoveNext()
			{
				if (currentColumn == -1)
				{
					currentColumn = range.Column;
					return true;
				}
				else if (currentColumn < range.Column + range.Width - 1)
				{
					currentColumn++;
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		public override int Count
		{
			get
			{
				return Width;
			}
		}

		public override IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}
	}
}
