/*
 * Holds LayoutRow entries with a typed indexer. A cast fails for any other item type.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen
{
	internal class LayoutRowCollection : ArrayList
	{
		public LayoutRowCollection(int capacity) : base(capacity)
		{
		}
	
		public new LayoutRow this[int index]
		{
			get { return (LayoutRow)base[index]; }
			set { base[index] = value; }
		}

		#region ICloneable Members

		/// <summary>
		/// Keeps the original capacity and fills the copy with a clone of each row. Those clones
		/// carry no cells.
		/// </summary>
		public override object Clone()
		{
			LayoutRowCollection collection = new LayoutRowCollection(this.Capacity);
			foreach(LayoutRow row in this)
				collection.Add(row.Clone());

			return collection;
		}

		#endregion
	}
}
