namespace GrapeCity.QuaveRen.PageReportModel
{
	using System.Collections.ObjectModel;
	using System.Linq;

	/// <summary>
	/// Holds a collection of either <see cref="TablixMember"/> or <see cref="TablixCell"/> items
	/// which gets added or removed from their tablix parent when they themselves are added or removed.
	/// </summary>
	/// <typeparam name="T">
	/// Must be a <see cref="TablixMember"/> or <see cref="TablixCell"/> type.
	/// </typeparam>
	public sealed class TablixItems<T> : Collection<T> where T : ReportComponent
	{
		private readonly IReportComponentContainer
			_parent;

		internal TablixItems(IReportComponentContainer parent)
		{
			_parent = parent;
		}

		/// <summary>
		/// Each inserted or replaced item gets the owning container as its parent, so items always
		/// point back at the collection's owner.
		/// </summary>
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
			// The parent is cleared only for an index in range; an index out of range still
			// reaches the base call, which throws.
			if ((index >= 0) && (index < Count))
			{
				T
					item = this[index];
				item.Parent = null;
			}
			base.RemoveItem(index);
		}
		protected override void ClearItems()
		{
			// Parents are cleared before the base clear, while the items can still be enumerated.
			foreach (T item in this)
				item.Parent = null;
			base.ClearItems();
		}

		/// <summary>
		/// Converts the instance to an array of type <typeparamref name="T"/>.
		/// </summary>
		public T[] ToArray()
		{
			return Items.ToArray();
		}
	}
}
