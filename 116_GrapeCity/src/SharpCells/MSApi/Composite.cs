/*
 * Presents several areas as one Range. Merge, Unmerge, Hidden and the size setters go to every
 * area, while position, size, FormatConditions and Worksheet come from the first area alone.
 * Getters that read a value across areas return it only when all areas agree, and a mixed marker
 * (null or NaN) otherwise. Enumeration yields the cells of each area in list order through the
 * nested Enumerator, which chains the enumerators of the separate areas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.SharpCells.MSApi
{
	internal class Composite : Range
	{
		/// <summary>
		/// Requires at least one area, because range0 and Address read element 0. Each element must
		/// be a Range or the cast below throws.
		/// </summary>
		public Composite(IList ranges)
		{
			if (ranges.Count == 0)
			{
				throw new ArgumentException(
					String.Format(CultureInfo.InvariantCulture,
						Resources.GetString("InternalError"),
						161, "Composite range can't contain 0 areas"));
			}
			// Copies the list, so later changes to the caller's list do not alter the areas.
			this.ranges = new ArrayList(ranges);
			range0 = (Range)ranges[0];
		}

		public override int Width
		{
			get
			{
				return range0.Width;
			}
		}

		public override int Height
		{
			get
			{
				return range0.Height;
			}
		}

		/// <summary>
		/// Joins each area's address with commas in area order, passing every argument unchanged to
		/// each area; for example, areas giving "$A$1:$B$2" and "$D$4" yield "$A$1:$B$2,$D$4".
		/// </summary>
		public override string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle ReferenceStyle, bool External, Range RelativeTo)
		{
			string address = string.Empty;

			ArrayList separateAddresses = new ArrayList();
			for (int i = 0; i < Areas.Count; i++)
			{
				separateAddresses.Add(((Range)Areas[i]).Address(rowAbsolute, columnAbsolute, ReferenceStyle, External, RelativeTo));
			}
			address = (string)separateAddresses[0];
			for (int i = 1; i < separateAddresses.Count; i++)
			{
				address = address + "," + separateAddresses[i];
			}

			return address;
		}


		public override BooleanWrapper Hidden
		{
			// True only when every area is hidden; the first visible area ends the scan with
			// false.
			get
			{
				foreach (Range range in ranges)
					if (!range.Hidden)
						return false;
				return true;
			}
			set
			{
				foreach (Range range in ranges)
					range.Hidden = value;

			}
		}


		public override FormatConditions FormatConditions
		{
			get { return range0.FormatConditions; }
		}

		public override void Merge(bool across)
		{
			foreach (Range range in ranges)
				range.Merge(across);
		}

		public override void Unmerge()
		{
			foreach (Range range in ranges)
				range.Unmerge();
		}

		public override IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		public override IList Areas
		{
			get { return ranges; }
		}

		/// <summary>
		/// Sums the cells of each area, so a cell that lies in two overlapping areas is counted
		/// twice.
		/// </summary>
		public override int Count
		{
			get
			{
				int count = 0;
				foreach (Range range in ranges)
				{
					count += range.Count;
				}
				return count;
			}
		}

		public override int Column
		{
			get { return range0.Column; }
		}

		public override int Row
		{
			get { return range0.Row; }
		}

		public override BooleanWrapper UseStandardWidth
		{
			get
			{
				// Null marks both "not yet read" and the mixed result: the first area's value is
				// taken, and any area that differs makes the getter return null.
				BooleanWrapper value = null;
				foreach (Range range in Areas)
				{
					if (value == null)
						value = range.UseStandardWidth;
					if ((bool)value != (bool)range.UseStandardWidth)
						return null;

				}
				return value;
			}
			set
			{
				foreach (Range range in Areas)
				{
					range.UseStandardWidth = value;
				}
			}
		}

		public override BooleanWrapper UseStandardHeight
		{
			get
			{
				BooleanWrapper value = null;
				foreach (Range range in Areas)
				{
					if (value == null)
						value = range.UseStandardHeight;
					if ((bool)value != (bool)range.UseStandardHeight)
						return null;

				}
				return value;
			}
			set
			{
				foreach (Range range in Areas)
				{
					range.UseStandardHeight = value;
				}
			}
		}

		public override double RowHeight
		{
			get
			{
				// NaN is the mixed result. valueAssigned marks the first read because NaN never
				// equals itself. Heights 15 and 15 give 15, while 15 and 20 give NaN.
				double value = double.NaN;
				bool valueAssigned = false;
				foreach (Range range in ranges)
				{
					if (!valueAssigned)
					{
						value = range.RowHeight;
						valueAssigned = true;
					}
					if (value != range.RowHeight)
						return double.NaN;
				}
				return value;
			}
			set
			{
				foreach (Range range in ranges)
				{
					range.RowHeight = value;
				}
			}
		}

		public override double ColumnWidth
		{
			get
			{
				bool valueAssigned = false;
				double value = double.NaN;
				foreach (Range range in ranges)
				{
					if (!valueAssigned)
					{
						value = range.ColumnWidth;
						valueAssigned = true;
					}
					if (value != range.ColumnWidth)
						return double.NaN;
				}
				return value;
			}
			set
			{
				foreach (Range range in ranges)
				{
					range.ColumnWidth = value;
				}
			}
		}

		public override Implementation.WorksheetData Worksheet
		{
			get
			{
				return ((Range)Areas[0]).Worksheet;
			}
		}
		/// <summary>
		/// Walks rangeEnum over the areas and, inside each area, cellEnum over its cells; cellEnum
		/// stays null until the first MoveNext. The GetEnumerator result of each area must be an
		/// IEnumerator&lt;Cell&gt;.
		/// </summary>
		private sealed class Enumerator : IEnumerator<Implementation.Cell>
		{
			private readonly IEnumerator rangeEnum;
			private IEnumerator<Implementation.Cell> cellEnum;

			public Enumerator(Composite range)
			{
				rangeEnum = range.ranges.GetEnumerator();
			}

			Implementation.Cell IEnumerator<Implementation.Cell>.Current
			{
				get
				{
					return cellEnum.Current;
				}
			}

			object IEnumerator.Current
			{
				get
				{
					return cellEnum.Current;
				}
			}

			/// <summary>
			/// Advances cellEnum and, when the current area is exhausted, opens the next area's
			/// enumerator, looping so that areas with no cells are skipped; returns false once the
			/// last area is exhausted.
			/// </summary>
			private bool AdvanceToNextValid()
			{
				bool ret = cellEnum.MoveNext();
				while (!ret)
				{
					if (rangeEnum.MoveNext())
					{
						cellEnum = (IEnumerator<Implementation.Cell>)((Range)rangeEnum.Current).GetEnumerator();
						ret = cellEnum.MoveNext();
					}
					else
					{
						return false;
					}
				}
				return true;
			}

			public bool MoveNext()
			{
				// On the first call, opens the first area's enumerator before advancing, because
				// AdvanceToNextValid calls MoveNext on cellEnum.
				if (cellEnum == null)
				{
					if (rangeEnum.MoveNext())
					{
						cellEnum = (IEnumerator<Implementation.Cell>)((Range)rangeEnum.Current).GetEnumerator();
					}
					else
					{
						return false;
					}
				}
				return AdvanceToNextValid();
			}

			public void Reset()
			{
				rangeEnum.Reset();
				cellEnum = null;
			}


			public void Dispose()
			{
			}
		}

		private System.Collections.ArrayList ranges;
		private Range range0;
	}
}
