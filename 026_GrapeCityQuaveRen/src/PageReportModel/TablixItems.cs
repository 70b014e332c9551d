/*
 * Collection of report components that keeps each item's Parent in step with membership. Inserting
 * or replacing an item assigns the owning container as Parent, and removing or clearing resets
 * Parent to null.
 */
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class TablixItems<T> : System.Collections.ObjectModel.Collection<T> where T : ReportComponent
	{
		private readonly IReportComponentContainer _parent;

		internal TablixItems(IReportComponentContainer parent)
		{
			_parent = parent;
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			item.Parent = _parent;
		}

		protected override void SetItem(int index, T item)
		{
			base.SetItem(index, item);
			item.Parent = _parent;
		}

		protected override void RemoveItem(int index)
		{
			// An out-of-range index skips the Parent reset and goes on to base.RemoveItem, which
			// throws ArgumentOutOfRangeException.
			if (index >= 0 && index < Count)
			{
				this[index].Parent = null;
			}
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			using (var enumerator = GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					// Parents are cleared before base.ClearItems empties the list, while the items
					// can still be enumerated.
					enumerator.Current.Parent = null;
				}
			}
			base.ClearItems();
		}

		public T[] ToArray()
		{
            return Items.ToArray();
		}
	}
}
