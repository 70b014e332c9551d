/*
 * ListChangedEventArgs that also carries the affected item, so ListChanged handlers get the added,
 * removed or moved object without looking it up. Each constructor mirrors one base constructor and
 * only adds the item.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal class ListChangedEventArgsWithItem<T> : ListChangedEventArgs
	{
		public ListChangedEventArgsWithItem(ListChangedType listChangedType, int newIndex, T item) : base(listChangedType, newIndex)
		{
			Item = item;
		}

		public ListChangedEventArgsWithItem(ListChangedType listChangedType, int newIndex, PropertyDescriptor propDesc, T item)
			: base(listChangedType, newIndex, propDesc)
		{
			Item = item;
		}

		public ListChangedEventArgsWithItem(ListChangedType listChangedType, PropertyDescriptor propDesc, T item)
			: base(listChangedType, propDesc)
		{
			Item = item;
		}

		public ListChangedEventArgsWithItem(ListChangedType listChangedType, int newIndex, int oldIndex, T item)
			: base(listChangedType, newIndex, oldIndex)
		{
			Item = item;
		}

		/// <summary>
		/// Its type depends on the sender: DesignCollection passes designers from Insert and
		/// RemoveAt, and model items from Initialize.
		/// </summary>
		public T Item { get; private set; }
	}
}
