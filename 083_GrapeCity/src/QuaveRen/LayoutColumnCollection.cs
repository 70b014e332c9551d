/*
 * Holds LayoutColumn entries with a typed indexer. A cast fails for any other item type.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen
{
	internal class LayoutColumnCollection : ArrayList
	{
		public LayoutColumnCollection(int capacity) : base(capacity)
		{
		}

		public new LayoutColumn this[int index]
		{
			get { return (LayoutColumn)base[index]; }
			set { base[index] = value; }
		}

#region ICloneable Members

		/// <summary>
		/// Keeps the original capacity and fills the copy with a clone of each column. Those clones
		/// carry no cells.
		/// </summary>
		public override object Clone()
		{
			LayoutColumnCollection collection = new LayoutColumnCollection(this.Capacity);
			foreach(LayoutColumn column in this)
				collection.Add(column.Clone());

			return collection;
		}

#endregion
	}
}
