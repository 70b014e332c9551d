/*
 * Describes one row of a layout grid and holds the cells placed in it as list items. It tracks
 * minimum, maximum and actual height, whether cells begin or end in the row, its bounds and an
 * optional Row description.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen
{
	internal class LayoutRow : System.Collections.ArrayList
	{
		/// <summary>
		/// Both limits start at .1 and not zero. Reset restores that value.
		/// </summary>
		private float minHeight = .1f;
		private float maxHeight = .1f;
		private float actualHeight;
		private bool heightSet;
		private bool areThereCellsThatEndInThisRow;
		private bool areThereCellsThatBeginInThisRow;
		private RectangleF bounds = RectangleF.Empty;
		private Row rowInfo;

		public LayoutRow()
		{
		}

		/// <summary>
		/// Returns the row to its freshly built state, which clears all items and the Row
		/// description, so the same instance can be reused for another layout pass.
		/// </summary>
		public void Reset()
		{
			this.areThereCellsThatEndInThisRow = false;
			this.areThereCellsThatBeginInThisRow = false;
			this.heightSet = false;
			this.minHeight = .1f;
			this.maxHeight = .1f;
			this.actualHeight = 0;
			this.bounds = RectangleF.Empty;
			this.Clear();
			this.rowInfo = null;
		}

#region ICloneable Members

		/// <summary>
		/// The copy starts with an empty list, because held cells are not copied. It takes over the
		/// height, flag and bounds state, and gets its own clone of the Row when there is one.
		/// </summary>
		public override object Clone()
		{
			LayoutRow o = new LayoutRow();
			o.areThereCellsThatEndInThisRow = this.areThereCellsThatEndInThisRow;
			o.areThereCellsThatBeginInThisRow = this.areThereCellsThatBeginInThisRow;
			o.heightSet = this.heightSet;
			o.minHeight = this.minHeight;
			o.maxHeight = this.maxHeight;
			o.actualHeight = this.actualHeight;
			o.bounds = this.bounds;
			if(rowInfo != null)
				o.rowInfo = (Row)rowInfo.Clone();

			return o;
		}

		#endregion

		public override string ToString()
		{
			return string.Format("LayoutRow Min Height: {0}, Max Height: {1}, Actual Height: {2}\n", this.minHeight, this.maxHeight, this.actualHeight);
		}

		public RectangleF Bounds
		{
			get{return bounds;}
		}

		public Row RowInfo
		{
			get{return rowInfo;}
		}

		internal RectangleF InternalBounds
		{
			set {this.bounds = value;}
		}

		internal bool IsHeightSet
		{
			get { return this.heightSet; }
		}

		internal float MinHeight
		{
			get { return this.minHeight; }

			// Setting either limit marks the height as set, even if the value is still the .1
			// default.
			set 
			{
				this.minHeight = value; 
				this.heightSet = true; 
			}
		}

		internal float MaxHeight
		{
			get { return this.maxHeight; }

			set 
			{
				this.maxHeight = value; 
				this.heightSet = true; 
			}
		}

		internal float ActualHeight
		{
			get { return this.actualHeight; }
			set { this.actualHeight = value; }
		}

		public Row InternalRowInfo
		{
			set { rowInfo = value; }
		}

		/// <summary>
		/// Hides the list's public Add and indexer behind internal versions for callers typed as
		/// LayoutRow.
		/// </summary>
		internal new void Add(object data)
		{
			base.Add(data);
		}

		internal new object this[int index]
		{
			get { return (object)base[index]; }
		}

		internal bool AreThereCellsThatBeginInThisRow
		{
			get { return this.areThereCellsThatBeginInThisRow; }
			set { this.areThereCellsThatBeginInThisRow = value; }
		}

		internal bool AreThereCellsThatEndInThisRow
		{
			get { return this.areThereCellsThatEndInThisRow; }
			set { this.areThereCellsThatEndInThisRow = value; }
		}
	}
}
