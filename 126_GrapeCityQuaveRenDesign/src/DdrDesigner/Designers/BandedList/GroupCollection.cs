/*
 * Keeps an ordered, editable list of Group objects tied to one BandedListComponent, exposing it
 * through typed members and through the non-generic IList interface. The explicit IList members
 * cast each object to Group and then forward to the typed members or the inner list, so a value of
 * another type throws InvalidCastException. Duplicates and nulls are not filtered out, and the
 * component is only stored and handed out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
	internal sealed class GroupCollection : IList
	{
		/// <summary>
		/// Set once in the constructor; none of the list operations read it.
		/// </summary>
		private readonly BandedListComponent _bandedListComponent;
		private readonly List<Group> _list = new List<Group>();

		internal GroupCollection(BandedListComponent bandedListComponent)
		{
			_bandedListComponent = bandedListComponent;
		}

		internal BandedListComponent BandedListComponent
		{
			get { return _bandedListComponent; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool IsFixedSize
		{
			get { return ((IList)_list).IsFixedSize; }
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (Group)value; }
		}

		void IList.Insert(int index, object value)
		{
			_list.Insert(index, (Group)value);
		}

		void IList.Remove(object value)
		{
			Remove((Group)value);
		}

		bool IList.Contains(object value)
		{
			return _list.Contains((Group)value);
		}

		public void Clear()
		{
			_list.Clear();
		}

		int IList.IndexOf(object value)
		{
			return IndexOf((Group)value);
		}

		int IList.Add(object value)
		{
			return Add((Group)value);
		}

		public bool IsSynchronized
		{
			get { return ((ICollection)_list).IsSynchronized; }
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			((ICollection)_list).CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return ((ICollection)_list).SyncRoot; }
		}

		public Group this[string name]
		{
			get
			{
				foreach (var group in _list)
				{
					// The comparison is case-sensitive under the invariant culture, and the first
					// match in list order wins, so with duplicate names the later groups are never
					// found by name.
					if (String.Compare(name, @group.Name, false, CultureInfo.InvariantCulture) == 0)
						return group;
				}
				// An unknown name, or an empty collection, gives null rather than throwing.
				return null;
			}
		}

		public Group this[int index]
		{
			get { return _list[index]; }
			set { _list[index] = value; }
		}

		public int Add(Group value)
		{
			// Going through IList.Add yields the new item's index, e.g. 3 when the list already
			// held three groups.
			return ((IList)_list).Add(value);
		}

		public int IndexOf(Group value)
		{
			return _list.IndexOf(value);
		}

		public void AddRange(GroupCollection collection)
		{
			// A null source is ignored; otherwise its groups are appended one by one in the
			// source's order.
			if (collection == null)
				return;
			foreach (Group group in collection)
			{
				Add(group);
			}
		}

		public void Insert(int index, Group value)
		{
			_list.Insert(index, value);
		}

		public void Remove(Group value)
		{
			_list.Remove(value);
		}

		public void RemoveAt(int index)
		{
			_list.RemoveAt(index);
		}

		public bool Contains(Group value)
		{
			return _list.Contains(value);
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		public Group[] ToArray()
		{
			return _list.ToArray();
		}
	}
}
