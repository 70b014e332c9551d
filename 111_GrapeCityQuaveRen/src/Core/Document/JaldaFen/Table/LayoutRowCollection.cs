/*
 * A list of LayoutRow objects. Its indexer casts on read, so an item of another type throws
 * InvalidCastException.
 */
using System.Collections;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LayoutRowCollection : ArrayList
	{
		public LayoutRowCollection(int capacity)
				: base(capacity)
		{
		}

		public LayoutRow this[int index]
		{
			get
			{
				return (LayoutRow)base[index];
			}
			set
			{
				base[index] = value;
			}
		}

		/// <summary>
		/// Each row is cloned with its heights and flags but without its items, into a collection
		/// with the same capacity.
		/// </summary>
		public override object Clone()
		{
			LayoutRowCollection newCollection = new LayoutRowCollection(Capacity);

			foreach (LayoutRow layoutRow in this)
			{
				newCollection.Add(layoutRow.Clone());
			}

			return newCollection;
		}
	}
}
