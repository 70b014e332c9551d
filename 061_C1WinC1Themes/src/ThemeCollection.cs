/*
 * Collection of theme items that outside callers can read but not change. The IList and
 * ICollection mutators throw NotSupportedException, so items enter only through the constructors,
 * the protected Add, or deserialization. Deserialization clears the list in Reset and appends one
 * item per property read. Reference replacement works copy-on-write: a new collection is created
 * only when some item holds the old reference. Subclasses supply that new instance through
 * CreateInstance.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ThemeCollection<T> :
		IList<T>,
		IThemeItemRefOwner,
		ISerializable
		where T : ThemeCollectionItem
	{
		private List<T> m_coll = new List<T>(); //hold items

		public ThemeCollection()
		{
		}

		public ThemeCollection(params T[] items)
		{
			foreach (var item in items) m_coll.Add(item);
		}

		public ThemeCollection(IEnumerable<T> items)
		{
			foreach (var item in items) m_coll.Add(item);
		}

		protected void Add(T item)
		{
			m_coll.Add(item);
		}

		public virtual void GetReferences(List<ThemeItem> references)
		{
			foreach (var item in this)
				item.GetReferences(references);
		}

		/// <summary>
		/// This method scans for the first item that holds oldRef. If no item holds it, the same
		/// instance comes back unchanged. Otherwise every item is passed through its own
		/// ReplaceReference into a fresh collection, which keeps the original order. Callers should
		/// use the returned object rather than assume this instance changed.
		/// </summary>
		public virtual object ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
		{
			int i = 0;
			while (i < Count && !this[i].ContainsReference(oldRef))
				i++;
			if (i >= Count)
				return this;
			ThemeCollection<T> coll = CreateInstance();
			foreach (var orgItem in this)
			{
				var item = (ThemeCollectionItem)orgItem;
				coll.Add((T)item.ReplaceReference(oldRef, newRef));
			}
			return coll;
		}

		public bool ContainsReference(ThemeItem r)
		{
			foreach (var item in this)
				if (item.ContainsReference(r))
					return true;
			return false;
		}

		protected abstract ThemeCollection<T> CreateInstance();

		/// <summary>
		/// The check compares item by item with each item's IsStateEqual, in order. A null argument
		/// or one of another type returns false. The same instance returns true at once. A count
		/// mismatch returns false before any item is compared.
		/// </summary>
		public virtual bool IsStateEqual(object obj)
		{
			var coll = obj as ThemeCollection<T>;
			if (coll == null)
				return false;
			if (ReferenceEquals(this, coll))
				return true;
			if (Count != coll.Count)
				return false;
			for (int i = 0; i < Count; i++)
				if (!this[i].IsStateEqual(coll[i]))
					return false;
			return true;
		}

		/// <summary>
		/// XOR makes the hash independent of order: [a, b] and [b, a] both hash to a^b. Two items
		/// with equal hashes cancel out, so [a, a] hashes to 0, the same as an empty list.
		/// </summary>
		public override int GetHashCode()
		{
			int i = 0;
			foreach (var item in this)
				i = i ^ item.GetHashCode();
			return i;
		}

		/// <summary>
		/// Unlike IsStateEqual, this comparison uses each item's Equals and compares positions, so
		/// the same items in a different order are not equal.
		/// </summary>
		public override bool Equals(object obj)
		{
		    var coll = obj as ThemeCollection<T>;
		    if (coll == null || Count != coll.Count)
		        return false;
		    for (int i = 0; i < Count; i++)
		        if (!this[i].Equals(coll[i]))
		            return false;
		    return true;
		}

		public int Count
		{
			get { return m_coll.Count; }
		}

		public T this[int index]
		{
			get { return m_coll[index]; }
		}

		#region ISerializable Members

		void ISerializable.Reset()
		{
			m_coll.Clear();
		}

		/// <summary>
		/// The property name is ignored and every property read becomes the next item. An object
		/// that is missing or not a T raises a SerializerException.
		/// </summary>
		void ISerializable.ReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			T item = serializer.ReadObject() as T;
			if (item == null)
				throw new SerializerException(serializer.Reader);
			m_coll.Add(item);
		}

		/// <summary>
		/// Each item is written with a null property name. This matches ReadProp, which takes items
		/// in order rather than by name.
		/// </summary>
		void ISerializable.Write(Serializer serializer)
		{
			foreach (var orgItem in this)
			{
				ThemeCollectionItem item = (ThemeCollectionItem)orgItem;
				serializer.WriteObjectProp(null, item, false);
			}
		}

		void ISerializable.AfterDeserialization(Serializer serializer)
		{
		}

		#endregion

		#region IList<T> Members

		int IList<T>.IndexOf(T item)
		{
			return m_coll.IndexOf(item);
		}

		void IList<T>.Insert(int index, T item)
		{
			throw new NotSupportedException();
		}

		void IList<T>.RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		T IList<T>.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		#endregion

		#region ICollection<T> Members

		void ICollection<T>.Add(T item)
		{
			throw new NotSupportedException();
		}

		void ICollection<T>.Clear()
		{
			throw new NotSupportedException();
		}

		bool ICollection<T>.Contains(T item)
		{
			return m_coll.Contains(item);
		}

		void ICollection<T>.CopyTo(T[] array, int arrayIndex)
		{
			m_coll.CopyTo(array, arrayIndex);
		}

		int ICollection<T>.Count
		{
			get { return Count; }
		}

		/// <summary>
		/// The collection reports itself read-only, consistent with Add, Clear, Remove, Insert,
		/// RemoveAt and the indexer setter throwing.
		/// </summary>
		bool ICollection<T>.IsReadOnly
		{
			get { return true; }
		}

		bool ICollection<T>.Remove(T item)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region IEnumerable<T> Members

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return m_coll.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return m_coll.GetEnumerator();
		}

		#endregion
	}
}
