/*
 * Holds the items placed in one table column during layout, together with that column's width
 * limits, its actual width, its bounds, flags for cells that begin or end in it, and the Column it
 * describes. Reset puts every field back to its initial default and empties the list, so an
 * instance can be reused. Clone copies only the layout state. Setting MinWidth or MaxWidth marks
 * the width as set.
 */
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
	internal class LayoutColumn : ArrayList
	{
		public LayoutColumn()
		{

		}
		/// <summary>
		/// Uses the same defaults as the field initializers (0.1 for min and max, zero actual
		/// width, empty bounds), so a reset column matches a new one.
		/// </summary>
		public void Reset()
		{
			layoutColumnHasEndingCells = false;
			layoutColumnHasBeginningCells = false;
			layoutColumnHasWidthBeenSet = false;
			layoutColumnMinWidth = 0.1f;
			layoutColumnMaxWidth = 0.1f;
			layoutColumnActualWidth = 0;
			layoutColumnBounds = RectangleF.Empty;
			layoutColumnInfo = null;
			Clear();
		}

		/// <summary>
		/// Copies the flags, widths and bounds and clones ColumnInfo when it exists, but copies
		/// none of the list items, so the clone starts with a count of zero.
		/// </summary>
		public override object Clone()
		{
			LayoutColumn newLayoutRow = new LayoutColumn();
			newLayoutRow.layoutColumnHasEndingCells = layoutColumnHasEndingCells;
			newLayoutRow.layoutColumnHasBeginningCells = layoutColumnHasBeginningCells;
			newLayoutRow.layoutColumnHasWidthBeenSet = layoutColumnHasWidthBeenSet;
			newLayoutRow.layoutColumnMinWidth = layoutColumnMinWidth;
			newLayoutRow.layoutColumnMaxWidth = layoutColumnMaxWidth;
			newLayoutRow.layoutColumnActualWidth = layoutColumnActualWidth;
			newLayoutRow.layoutColumnBounds = layoutColumnBounds;

			if (layoutColumnInfo != null)
			{
				newLayoutRow.layoutColumnInfo = layoutColumnInfo.Clone();
			}

			return newLayoutRow;
		}

		public override string ToString()
		{
			return string.Format("LayoutColumn Min Width: {0}, Max Width: {1}, Actual Width: {2}\n", layoutColumnMinWidth, layoutColumnMaxWidth, layoutColumnActualWidth);
		}

		private bool layoutColumnHasEndingCells;
		private bool layoutColumnHasBeginningCells;
		private bool layoutColumnHasWidthBeenSet;
		private float layoutColumnMinWidth = 0.1f;
		private float layoutColumnMaxWidth = 0.1f;
		private float layoutColumnActualWidth;
		private RectangleF layoutColumnBounds = RectangleF.Empty;
		private Column layoutColumnInfo;

		public RectangleF Bounds
		{
			get
			{
				return layoutColumnBounds;
			}
		}

		public Column ColumnInfo
		{
			get
			{
				return layoutColumnInfo;
			}
		}

		/// <summary>
		/// Write-only partner of Bounds, so only internal layout code can move the column.
		/// </summary>
		internal RectangleF InternalBounds
		{
			set
			{
				layoutColumnBounds = value;
			}
		}

		internal float MinWidth
		{
			get
			{
				return layoutColumnMinWidth;
			}

			// Any assignment marks the width as set, even one that repeats the default 0.1. Reset
			// is the only member that clears the flag.
			set
			{
				layoutColumnMinWidth = value;
				layoutColumnHasWidthBeenSet = true;
			}
		}

		internal float MaxWidth
		{
			get
			{
				return layoutColumnMaxWidth;
			}

			// Like MinWidth, any assignment marks the width as set.
			set
			{
				layoutColumnMaxWidth = value;
				layoutColumnHasWidthBeenSet = true;
			}
		}

		internal float ActualWidth
		{
			get
			{
				return layoutColumnActualWidth;
			}
			set
			{
				layoutColumnActualWidth = value;
			}
		}

		public Column InternalColumnInfo
		{
			set
			{
				layoutColumnInfo = value;
			}
		}

		/// <summary>
		/// Adds to the underlying ArrayList, which places no type check on data.
		/// </summary>
		internal void AddItem(object data)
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

		internal bool IsWidthSet
		{
			get
			{
				return layoutColumnHasWidthBeenSet;
			}
		}

		internal bool AreThereCellsThatBeginInThisColumn
		{
			get
			{
				return layoutColumnHasBeginningCells;
			}
			set
			{
				layoutColumnHasBeginningCells = value;
			}
		}

		internal bool AreThereCellsThatEndInThisColumn
		{
			get
			{
				return layoutColumnHasEndingCells;
			}
			set
			{
				layoutColumnHasEndingCells = value;
			}
		}
	}
}
