using System.Drawing;
using System.Collections;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Holds the cells placed in one layout column, along with the width limits and bounds worked
	/// out for that column during layout.
	/// </summary>
	internal class LayoutColumn : ArrayList
	{
		RectangleF bounds = RectangleF.Empty;

		bool areThereCellsThatBeginInThisColumn;
		bool areThereCellsThatEndInThisColumn;
		bool widthSet;

		float actualWidth;
		/// <summary>
		/// The width limits start at 0.1 and not at zero, so an unconstrained column still has a
		/// small positive minimum and maximum.
		/// </summary>
		float minWidth = .1F;
		float maxWidth = .1F;

		Column columnInfo;

		public LayoutColumn()
		{
		}

		/// <summary>
		/// Resets the column to its default value.
		/// </summary>
		public void Reset()
		{
			this.areThereCellsThatBeginInThisColumn = false;
			this.areThereCellsThatEndInThisColumn = false;
			// Reset returns the column to the state of a new instance, including the 0.1 limits,
			// so it can be reused for another layout pass.
			this.widthSet = false;

			this.minWidth = .1F;
			this.maxWidth = .1F;
			this.actualWidth = 0;
			this.bounds = RectangleF.Empty;
			this.columnInfo = null;

			base.Clear();
		}
		/// <summary>
		/// Creates a clone of this LayoutColumn.
		/// </summary>
		/// <returns>A clone of this layout column.</returns>
		/// <remarks>The returned LayoutColumn is completely independent of the original one so
		/// alterations made in one column do not affect the other.</remarks>
		public override object Clone()
		{
			LayoutColumn column = new LayoutColumn();
			column.areThereCellsThatBeginInThisColumn = this.areThereCellsThatBeginInThisColumn;
			column.areThereCellsThatEndInThisColumn = this.areThereCellsThatEndInThisColumn;
			column.widthSet = this.widthSet;

			column.minWidth = this.minWidth;
			column.maxWidth = this.maxWidth;
			column.actualWidth = this.actualWidth;
			// The cells themselves are not copied, so the clone starts with no entries even when
			// the source holds cells.
			column.bounds = this.bounds;

			if (this.columnInfo != null)
				column.columnInfo = (Column)this.columnInfo.Clone();

			return column;
		}

		/// <summary>
		/// Creates a string representation of this LayoutColumn.
		/// </summary>
		/// <returns>A string representation of this LayoutColumn.</returns>
		/// <remarks><para>The string representation of the LayoutColumn contains
		/// useful information for debugging.</para></remarks>
		public override string ToString()
		{
			return string.Format("LayoutColumn Min Width: {0}, Max Width: {1}, Actual Width: {2}\n",
				this.minWidth, this.maxWidth, this.actualWidth);
		}

		#region Properties
		/// <summary>
		/// Returns the layout of this column relative to the layout of its containing object.
		/// </summary>
		/// <value>The layout of this column relative to the layout of its containing object.</value>
		public RectangleF Bounds
		{
			get
			{
				return this.bounds;
			}
		}

		/// <summary>
		/// Returns the layout column information for this column.
		/// </summary>
		/// <value>The <see cref="QuaveRen.Column">column</see> used to establish the
		/// parameters of this LayoutColumn.</value>
		public Column ColumnInfo
		{
			get
			{
				return this.columnInfo;
			}
		}
		#endregion

		#region Internal Properties

		internal RectangleF InternalBounds
		{
			set
			{
				this.bounds = value;
			}
		}
		internal float MinWidth
		{
			get
			{
				return this.minWidth;
			}
			set
			{
				this.minWidth = value;
				// Setting either limit marks the width as set, even when the value given equals
				// the 0.1 default.
				this.widthSet = true;
			}
		}
		internal float MaxWidth
		{
			get
			{
				return this.maxWidth;
			}
			set
			{
				this.maxWidth = value;
				this.widthSet = true;
			}
		}
		internal float ActualWidth
		{
			get
			{
				return this.actualWidth;
			}

			set
			{
				// Assigning the actual width leaves IsWidthSet unchanged; only the minimum and
				// maximum setters mark it.
				this.actualWidth = value;
			}
		}

		/// <summary>
		/// Sets the layout column information for this column.
		/// </summary>
		public Column InternalColumnInfo
		{
			set
			{
				this.columnInfo = value;
			}
		}
		#endregion

		/// <summary>
		/// Adds an object to the column.
		/// </summary>
		/// <param name="data">The <see cref="QuaveRen.ITableCell">cell</see> to add to
		/// this LayoutColumn.</param>
		internal void Add(object data)
		{
			base.Add(data);
		}

		/// <summary>
		/// Returns the object in this column at the index specified by param{index}.
		/// </summary>
		/// <param name="index">The index of the object to return.</param>
		/// <value>The <see cref="QuaveRen.ITableCell">cell</see> at the given index number.</value>
		internal object this[int index]
		{
			get
			{
				return base[index];
			}
		}

		/// <summary>
		/// Returns true if the specs for object's width have been set such as the maxiumum or minimum
		/// width of the object.
		/// </summary>
		/// <value>True if the minimum or maximum width has been set.</value>
		internal bool IsWidthSet
		{
			get
			{
				return this.widthSet;
			}
		}

		/// <summary>
		/// Returns true if there is a cell with its layoutcolumn.last property set
		/// to this layoutcolumn.
		/// </summary>
		internal bool AreThereCellsThatEndInThisColumn
		{
			get
			{
				return this.areThereCellsThatEndInThisColumn;
			}
			set
			{
				this.areThereCellsThatEndInThisColumn = value;
			}
		}

		/// <summary>
		/// Returns true if there is a cell with its layoutcolumn.first property set
		/// to this layoutcolumn.
		/// </summary>
		internal bool AreThereCellsThatBeginInThisColumn
		{
			get
			{
				return this.areThereCellsThatBeginInThisColumn;
			}
			set
			{
				this.areThereCellsThatBeginInThisColumn = value;
			}
		}

	}
}
