/*
 * Describes one column of a layout grid and holds the cells placed in it as list items. It tracks
 * minimum, maximum and actual width, whether cells begin or end in the column, its bounds and an
 * optional Column description.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen
{
	internal class LayoutColumn : System.Collections.ArrayList
	{
		/// <summary>
		/// Both limits start at .1 and not zero. Reset restores that value.
		/// </summary>
		private float minWidth = .1f;
		private float maxWidth = .1f;
		private float actualWidth;
		private bool widthSet;
		private bool areThereCellsThatBeginInThisColumn;
		private bool areThereCellsThatEndInThisColumn;
		private RectangleF bounds = RectangleF.Empty;
		private Column columnInfo;

		public LayoutColumn()
		{
		}

		/// <summary>
		/// Returns the column to its freshly built state, which drops the Column description and
		/// every held item, so the same instance can be reused for a new layout pass.
		/// </summary>
		public void Reset()
		{
			this.areThereCellsThatBeginInThisColumn = false;
			this.areThereCellsThatEndInThisColumn = false;
			this.widthSet = false;
			this.minWidth = .1f;
			this.maxWidth = .1f;
			this.actualWidth = 0;
			this.bounds = RectangleF.Empty;
			this.columnInfo = null;
			this.Clear();
		}

#region ICloneable Members

		/// <summary>
		/// The copy starts with an empty list, because held cells are not copied. It takes over the
		/// width, flag and bounds state, and gets its own clone of the Column when there is one.
		/// </summary>
		public override object Clone()
		{
			LayoutColumn o = new LayoutColumn();
			o.areThereCellsThatBeginInThisColumn = this.areThereCellsThatBeginInThisColumn;
			o.areThereCellsThatEndInThisColumn = this.areThereCellsThatEndInThisColumn;
			o.widthSet = this.widthSet;
			o.minWidth = this.minWidth;
			o.maxWidth = this.maxWidth;
			o.actualWidth = this.actualWidth;
			o.bounds = this.bounds;
			if(columnInfo != null)
				o.columnInfo = (Column)columnInfo.Clone();

			return o;
		}

		#endregion

		public override string ToString()
		{
			return string.Format("LayoutColumn Min Width: {0}, Max Width: {1}, Actual Width: {2}\n", this.minWidth, this.maxWidth, this.actualWidth);
		}

		public RectangleF Bounds
		{
			get { return bounds; }
		}

		public Column ColumnInfo
		{
			get { return columnInfo; }
		}

		internal RectangleF InternalBounds
		{
			set { this.bounds = value; }
		}

		internal float MinWidth
		{
			get { return this.minWidth; }
			// Setting either limit marks the width as set, even if the value is still the .1
			// default.
			set 
			{
				minWidth = value;
				widthSet = true;
			}
		}

		internal float MaxWidth
		{
			get { return this.maxWidth; }
			set 
			{
				this.maxWidth = value; 
				this.widthSet = true;
			}
		}

		internal float ActualWidth
		{
			get { return this.actualWidth; }
			set { this.actualWidth = value; }
		}

		public Column InternalColumnInfo
		{
			set { columnInfo = value; }
		}

		/// <summary>
		/// Hides the list's public Add and indexer behind internal versions for callers typed as
		/// LayoutColumn.
		/// </summary>
		internal new void Add(object data)
		{
			base.Add(data);
		}

		internal new object this[int index]
		{
			get { return (object)base[index]; }
		}

		internal bool IsWidthSet
		{
			get { return this.widthSet; }
		}

		internal bool AreThereCellsThatEndInThisColumn
		{
			get { return this.areThereCellsThatEndInThisColumn; }
			set { this.areThereCellsThatEndInThisColumn = value; }
		}

		internal bool AreThereCellsThatBeginInThisColumn
		{
			get { return this.areThereCellsThatBeginInThisColumn; }
			set { this.areThereCellsThatBeginInThisColumn = value; }
		}
	}
}
