using System.Collections.Generic;

namespace Infragistics.Documents.Excel.Serialization
{
	/// <summary>
	/// The objects a reader or writer is inside of, innermost last: the workbook, a sheet, a row,
	/// a format. A record or part finds the one it works on by its type.
	/// </summary>
	internal sealed class ContextStack
	{
		private readonly List<object> _items = new List<object>();

		internal int Count { get { return _items.Count; } }

		internal void Push(object item)
		{
			_items.Add(item);
		}

		/// <summary>Takes the innermost object off; null where the stack is empty.</summary>
		internal object Pop()
		{
			if (_items.Count == 0)
				return null;

			object item = _items[_items.Count - 1];
			_items.RemoveAt(_items.Count - 1);
			return item;
		}

		/// <summary>The innermost object of the type; null where the stack holds none.</summary>
		internal T Get<T>() where T : class
		{
			for (int i = _items.Count - 1; i >= 0; i--)
			{
				T item = _items[i] as T;
				if (item != null)
					return item;
			}
			return null;
		}
	}
}
