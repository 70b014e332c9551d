/*
 * Holds the items placed in one table row during layout, together with that row's height limits,
 * actual height, bounds, flags for cells that begin or end in it, and the Row it describes. Reset
 * returns every field to its initial default and empties the list for reuse. Clone copies only the
 * layout state.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LayoutRow : ArrayList
	{
		private bool areThereCellsThatEndInThisRow;
		private bool areThereCellsThatBeginInThisRow;
		private bool heightSet;
		private float minHeight = 0.1f;
		private float maxHeight = 0.1f;
		private float actualHeight;
		private RectangleF bounds = RectangleF.Empty;
		private Row rowInfo;

		public LayoutRow() { }

		/// <summary>
		/// Uses the same defaults as the field initializers: 0.1 for min and max height, zero
		/// actual height and empty bounds.
		/// </summary>
		public void Reset()
		{
			areThereCellsThatEndInThisRow = false;
			areThereCellsThatBeginInThisRow = false;
			heightSet = false;
			minHeight = 0.1f;
			maxHeight = 0.1f;
			actualHeight = 0;
			bounds = RectangleF.Empty;
			Clear();
			rowInfo = null;
		}

		/// <summary>
		/// Copies the flags, heights and bounds and clones RowInfo when it is set, but copies no
		/// list items, so the clone starts empty.
		/// </summary>
		public override object Clone()
		{
			LayoutRow newLayoutRow = new LayoutRow();
			newLayoutRow.areThereCellsThatEndInThisRow = areThereCellsThatEndInThisRow;
			newLayoutRow.areThereCellsThatBeginInThisRow = areThereCellsThatBeginInThisRow;
			newLayoutRow.heightSet = heightSet;
			newLayoutRow.minHeight = minHeight;
			newLayoutRow.maxHeight = maxHeight;
			newLayoutRow.actualHeight = actualHeight;
			newLayoutRow.bounds = bounds;

			if (rowInfo != null)
			{
				newLayoutRow.rowInfo = rowInfo.Clone();
			}

			return newLayoutRow;
		}

		public override string ToString()
		{
			return string.Format("LayoutRow Min Height: {0}, Max Height: {1}, Actual Height: {2}\n", minHeight, maxHeight, actualHeight);
		}


		public RectangleF Bounds
		{
			get
			{
				return bounds;
			}
		}

		public Row RowInfo
		{
			get
			{
				return rowInfo;
			}
		}

		/// <summary>
		/// Write-only partner of Bounds, for internal layout code.
		/// </summary>
		internal RectangleF InternalBounds
		{
			set
			{
				bounds = value;
			}
		}

		/// <summary>
		/// True after any assignment to MinHeight or MaxHeight, until Reset is called.
		/// </summary>
		internal bool IsHeightSet
		{
			get
            {
                return heightSet;
            }
		}

		internal float MinHeight
        {
			get
			{
				return minHeight;
			}

			// Marks the height as set even when the value equals the 0.1 default.
			set
			{
				minHeight = value;
                heightSet = true;
            }
		}

		internal float MaxHeight
		{
			get
			{
				return maxHeight;
			}

			// Like MinHeight, any assignment marks the height as set.
			set
			{
				maxHeight = value;
                heightSet = true;
            }
		}

		public float ActualHeight
		{
			get
			{
				return actualHeight;
			}

			set
			{
				actualHeight = value;
			}
		}

		/// <summary>
		/// Write-only partner of RowInfo. Reset sets it back to null.
		/// </summary>
		public Row InternalRowInfo
        {
			set
			{
				rowInfo = value;
			}
		}

		/// <summary>
		/// Adds to the underlying ArrayList without any type check.
		/// </summary>
		internal void Add(object data)
		{
			base.Add(data);
		}

		internal object this[int index]
		{
			get
			{
				return base[index];
			}
		}

		internal bool AreThereCellsThatBeginInThisRow
        {
			get
			{
				return areThereCellsThatBeginInThisRow;
			}

			set
			{
				areThereCellsThatBeginInThisRow = value;
			}
		}

		internal bool AreThereCellsThatEndInThisRow
		{
			get
			{
				return areThereCellsThatEndInThisRow;
			}

			set
			{
				areThereCellsThatEndInThisRow = value;
			}
		}

	}
}
