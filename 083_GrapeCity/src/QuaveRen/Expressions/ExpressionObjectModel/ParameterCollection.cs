using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
	/// <summary>
	/// A collection of <see cref="Parameter" /> objects that can be accessed by name.
	/// </summary>
	#region Public API
	public sealed class ParameterCollection : 
		System.Collections.ObjectModel.Collection<Parameter>
	#endregion
	{		
		/// <summary>
		/// Name lookup runs alongside the list. HybridDictionary(true) ignores case, so names
		/// differing only in case share one entry and the later insert wins.
		/// </summary>
		private readonly System.Collections.Specialized.HybridDictionary _values = new System.Collections.Specialized.HybridDictionary(true);

		#region Public API
		public ParameterCollection() : base() {}
		#endregion

		#region Collection Overrides
		/// <exclude />
		protected override void InsertItem(int index, Parameter item)
		{
			base.InsertItem(index, item);
			// The name entry is set after the base insert, so a failed insert leaves no stale
			// entry.
			_values[item.Name] = item;
		}

		/// <exclude />
		protected override void SetItem(int index, Parameter item)
		{
			Parameter oldItem = this[index];
			base.SetItem(index, item);
			// The old item's name entry is removed when it still maps to the old item, so only the
			// new name stays mapped.
			if (object.ReferenceEquals(_values[oldItem.Name], oldItem))
				_values.Remove(oldItem.Name);
			_values[item.Name] = item;
		}

		/// <exclude />
		protected override void RemoveItem(int index)
		{
			// The item is read before removal, since its name is needed after the base call drops
			// it.
			Parameter toRemove = this[index];
			base.RemoveItem(index);
			_values.Remove(toRemove.Name);			
		}

		/// <exclude />
		protected override void ClearItems()
		{
			base.ClearItems();
			_values.Clear();
		}
		#endregion

		#region Public API
		/// <summary>
		/// Returns the parameter with the specified <paramref name="name" />.
		/// </summary>
		#region Public API
		public Parameter this[string name] { 
		#endregion
			get
			{
				// A missing name returns null instead of throwing.
				return (Parameter)_values[name];
			}
		}

		/// <summary>
		/// Returns whether a parameter with the specified <paramref name="name" /> exists in the collection.
		/// </summary>
		#region Public API
		public bool Contains(string name)
		{
			return _values.Contains(name);
		}
		#endregion

		#region Public API
		#region Public API
		public bool IsReadOnly { get { return false; } }
		#endregion
		#endregion
		#endregion
	}
}
