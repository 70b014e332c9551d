/*
 * Holds per-row layout state for a table section: a list of entries plus minimum, maximum and
 * actual heights, bounds, the linked Row, and flags telling whether cells begin or end in the row.
 * Internal setters record sizes while callers read them through public getters, and
 * LayoutRowCollection keeps these rows as a typed list that can be cloned row by row.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LayoutRow : ArrayList
	{
		private bool areThereCellsThatEndInThisRow;
		private bool areThereCellsThatBeginInThisRow;
		/// <summary>
		/// Becomes true once MinHeight or MaxHeight is assigned, even with an unchanged value; only
		/// Reset clears it again.
		/// </summary>
		private bool heightSet;
		private float actualHeight;
		private Row rowInfo;

		/// <summary>
		/// Returns the row to the values the field initializers give a new instance (heights 0.1,
		/// zero actual height, empty bounds, no Row, no flags) and empties the entry list.
		/// </summary>
		public void Reset()
		{
			areThereCellsThatEndInThisRow = areThereCellsThatBeginInThisRow = false;
			minHeight = 0.1f;
			maxHeight = 0.1f;
			actualHeight = 0;
			bounds = RectangleF.Empty;
			heightSet = false;
			Clear();
			rowInfo = null;
		}

		#region ICloneable Members

		public override object Clone()
		{
			LayoutRow newRow = new LayoutRow();

			newRow.areThereCellsThatEndInThisRow = areThereCellsThatEndInThisRow;
			newRow.areThereCellsThatBeginInThisRow = areThereCellsThatBeginInThisRow;
			newRow.heightSet = heightSet;
			newRow.minHeight = minHeight;
			newRow.maxHeight = maxHeight;
			newRow.actualHeight = actualHeight;
			newRow.bounds = bounds;
			// The copy gets its own Row from Row.Clone rather than sharing this reference; a null
			// Row stays null.
			if (rowInfo != null)
				newRow.rowInfo = (Row)rowInfo.Clone();

			return newRow;
		}
		#endregion

		public override string ToString()
		{
			return string.Format("LayoutRow Min Height: {0}, Max Height: {1}, Actual Height: {2}\n", minHeight, maxHeight, actualHeight);
		}

		private float minHeight = 0.1f;
		private float maxHeight = 0.1f;
		private RectangleF bounds = RectangleF.Empty;

		public RectangleF Bounds => bounds;

		public Row RowInfo => rowInfo;

		internal RectangleF InternalBounds
		{
			set { bounds = value; }
		}

		internal bool IsHeightSet => heightSet;

		internal float MinHeight
		{
			get => minHeight;
			set
			{
				minHeight = value;
				heightSet = true;
			}
		}

		internal float MaxHeight
		{
			get => maxHeight;
			set
			{
				maxHeight = value;
				heightSet = true;
			}
		}

		public float ActualHeight
		{
			get => actualHeight;
			set => actualHeight = value;
		}

		public Row InternalRowInfo
		{
			set => rowInfo = value;
		}

		internal void Add(object data)
		{
			base.Add(data);
		}

		internal object this[int index] => base[index];

		internal bool AreThereCellsThatBeginInThisRow
		{
			get => areThereCellsThatBeginInThisRow;
			set => areThereCellsThatBeginInThisRow = value;
		}

		internal bool AreThereCellsThatEndInThisRow
		{
			get => areThereCellsThatEndInThisRow;
			set => areThereCellsThatEndInThisRow = value;
		}
	}

	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LayoutRowCollection : ArrayList
	{
		public LayoutRowCollection(int capacity)
			: base(capacity)
		{
		}

		public LayoutRow this[int index]
		{
			get => (LayoutRow)base[index];
			set => base[index] = value;
		}

		#region ICloneable Members

		public override object Clone()
		{
			// Keeps the source capacity and fills it with per-row clones, so the two collections
			// hold no LayoutRow in common.
			var newColl = new LayoutRowCollection(Capacity);

			foreach (LayoutRow row in this)
			{
				newColl.Add(row.Clone());
			}

			return newColl;
		}
		#endregion
	}
}
