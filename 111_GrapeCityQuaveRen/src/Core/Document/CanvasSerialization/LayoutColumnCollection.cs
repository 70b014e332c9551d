/*
 * A list of LayoutColumn objects. Its indexer casts on read, so an item of another type throws
 * InvalidCastException when it is fetched.
 */
using System.Collections;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
	internal class LayoutColumnCollection : ArrayList
	{
		public LayoutColumnCollection(int capacity)
				: base(capacity)
		{
		}

		public LayoutColumn this[int index]
		{
			get
			{
				return (LayoutColumn)base[index];
			}
			set
			{
				base[index] = value;
			}
		}

		/// <summary>
		/// Each column is cloned with its widths and flags but without its items. The new
		/// collection keeps this collection's capacity.
		/// </summary>
		public override object Clone()
		{
			LayoutColumnCollection newCollection = new LayoutColumnCollection(this.Capacity);

			foreach (LayoutColumn layoutColumn in this)
			{
				newCollection.Add(layoutColumn.Clone());
			}

			return newCollection;
		}
	}
}
