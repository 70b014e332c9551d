using System;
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

		/// <summary>
		/// The innermost object of the type (a nullable type finds its value type's values); null
		/// where the stack holds none.
		/// </summary>
		internal T Get<T>()
		{
			for (int i = _items.Count - 1; i >= 0; i--)
			{
				if (_items[i] is T)
					return (T)_items[i];
			}
			return default(T);
		}

		/// <summary>The innermost object of any of the types; null where the stack holds none.</summary>
		internal object Get(Type[] types)
		{
			for (int i = _items.Count - 1; i >= 0; i--)
			{
				foreach (Type type in types)
				{
					if (type.IsInstanceOfType(_items[i]))
						return _items[i];
				}
			}
			return null;
		}
	}
}
