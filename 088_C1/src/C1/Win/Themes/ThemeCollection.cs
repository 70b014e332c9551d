/*
 * Holds an ordered list of theme collection items that outside code can read and enumerate but not
 * change through the IList and ICollection members; items enter only through the constructors, the
 * protected Add, or deserialization. Reference work fans out to each item: GetReferences collects,
 * ContainsReference tests, and ReplaceReference builds a new collection through the subclass's
 * CreateInstance when any item holds the old reference. Deserialization clears the list in Reset,
 * then each ReadProp call appends one object, while Write emits every item as an unnamed object.
 */
#pragma warning restore 1591
#region ** Factory
namespace C1.Win.Themes
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using C1.Win.Themes.Serialization;

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal abstract class ThemeCollection<T> :
		IList<T>,
		IThemeItemRefOwner,
		C1.Win.Themes.Serialization.ISerializable
		where T : ThemeCollectionItem
	{
		private List<T> _list = new List<T>();

		public ThemeCollection()
		{
		}

		public ThemeCollection(params T[] items)
		{
			foreach (T item in items)
				_list.Add(item);
		}

		public ThemeCollection(IEnumerable<T> items)
		{
			foreach (T item in items)
				_list.Add(item);
		}

		protected void Add(T item)
		{
			_list.Add(item);
		}

		/// <summary>
		/// Subclasses return an empty collection of their own type; ReplaceReference fills it
		/// through Add.
		/// </summary>
		protected abstract ThemeCollection<T> CreateInstance();

		public virtual void GetReferences(List<ThemeItem> references)
		{
			foreach (T item in this)
				item.GetReferences(references);
		}

		public virtual object ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
		{
			int i = 0;
			// The empty loop body only advances i to the first item holding oldRef; with Count 3
			// and no match, i ends at 3 and this same instance is returned unchanged.
			for (; i < Count && !this[i].ContainsReference(oldRef); ++i) ;
			if (i >= Count)
				return this;
			ThemeCollection<T> c = CreateInstance();
			foreach (T item in this)
			{
				ThemeCollectionItem ti = (ThemeCollectionItem)item;
				// Every item, not only matching ones, goes through the item's ReplaceReference,
				// and its result must cast to T or the cast throws.
				c.Add((T)ti.ReplaceReference(oldRef, newRef));

			}
			return c;
		}

		public bool ContainsReference(ThemeItem r)
		{
			foreach (T item in this)
			{
				if (item.ContainsReference(r))
					return true;
			}
			return false;
		}


		/// <summary>
		/// Items are compared by position with their own IsStateEqual, so the same items in another
		/// order are not state-equal.
		/// </summary>
		public virtual bool IsStateEqual(object obj)
		{
			ThemeCollection<T> coll = obj as ThemeCollection<T>;
			if (coll == null)
				return false;
			if (ReferenceEquals(this, coll))
				return true;
			if (Count != coll.Count)
				return false;
			for (int i = 0; i < Count; ++i)
			{
				if (!this[i].IsStateEqual(coll[i]))
					return false;
			}
			return true;
		}


		public override int GetHashCode()
		{
			// XOR ignores order and starts at 0, so an empty collection hashes to 0.
			int iRet = 0;
			foreach (T item in this)
				iRet ^= item.GetHashCode();
			return iRet;
		}


		public override bool Equals(object obj)
		{
			ThemeCollection<T> coll = obj as ThemeCollection<T>;
			// Unlike IsStateEqual there is no same-instance shortcut; items are compared with
			// Equals.
			if (coll == null || Count != coll.Count)
				return false;
			for (int i = 0; i < Count; ++i)
			{
				if (!this[i].Equals(coll[i]))
					return false;
			}
			return true;
		}

		public int Count { get { return _list.Count; } }

		public T this[int index] { get { return _list[index]; } }

		void C1.Win.Themes.Serialization.ISerializable.Reset()
		{
			_list.Clear();
		}

		void C1.Win.Themes.Serialization.ISerializable.ReadProp(
			C1.Win.Themes.Serialization.Serializer serializer,
			string propName, Type type, string objectName)
		{
			// A read object that is null or not a T stops loading with a SerializerException built
			// from the reader.
			T t = serializer.ReadObject() as T;
			if (t == null)
				throw new C1.Win.Themes.Serialization.SerializerException(serializer.Reader);
			_list.Add(t);
		}


		void C1.Win.Themes.Serialization.ISerializable.Write(C1.Win.Themes.Serialization.Serializer serializer)
		{
			foreach (T item in this)
			{
				ThemeCollectionItem t = (ThemeCollectionItem)item;
				serializer.WriteObjectProp(null, t, false);
			}
		}

		void C1.Win.Themes.Serialization.ISerializable.AfterDeserialization(C1.Win.Themes.Serialization.Serializer serializer)
		{
		}

		#region ** IList
		int IList<T>.IndexOf(T item)
		{
			return _list.IndexOf(item);
		}

		void IList<T>.Insert(int index, T item)
		{
			// Mutating interface members throw, matching IsReadOnly returning true.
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
		#region ** ICollection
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
			return _list.Contains(item);
		}

		void ICollection<T>.CopyTo(T[] array, int arrayIndex)
		{
			_list.CopyTo(array, arrayIndex);
		}

		int ICollection<T>.Count
		{
			get { return Count; }
		}

		bool ICollection<T>.IsReadOnly
		{
			get { return true; }
		}

		bool ICollection<T>.Remove(T item)
		{
			throw new NotSupportedException();
		}
		#endregion
		#region ** IEnumerable

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		#endregion
	}	
}
#endregion
#pragma warning restore 1591
