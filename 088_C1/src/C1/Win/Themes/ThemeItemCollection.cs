/*
 * Keeps theme items keyed by Name, owns them by setting Owner on insert and clearing it on
 * removal, and checks names before they enter the key index. Edits are refused when the owner
 * marks its children fixed, except through the *Int methods, which raise _serializeMode around the
 * call. GetItemByPath and the string indexer walk nested collections with a backslash path, and
 * IterateItems visits the whole subtree depth first. During serialization an owner with
 * InitChildren has its existing children read in place by name with empty trees skipped on write;
 * any other owner has the collection cleared and rebuilt from the objects read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using C1.Win.Themes.Serialization;

namespace C1.Win.Themes
{
	// один уровень тоже поддерживает
	[EditorBrowsable(EditorBrowsableState.Never)]
	class ThemeItemCollection : KeyedCollection<string, ThemeItem>, ISerializable
	{
		/// <summary>
		/// Lets deserialization bypass the Fixed check; each *Int method sets it only for the
		/// duration of one call.
		/// </summary>
		private bool _serializeMode; // исключительно для сериализации, что бы можно было менять небезопасно коллекцию при этом
		private ThemeItem _owner;

		public ThemeItemCollection()
			: base()
		{
		}

		public ThemeItemCollection(ThemeItem owner)
			: this()
		{
			_owner = owner;
		}

        public ThemeItem Owner
        {
            get
            {
                return _owner;
            }
        }

        public string Path
        {
            get
            {
                // Empty for a collection with no owner or whose owner has no owner of its own;
                // otherwise the owner's FullName plus a backslash, used in error messages.
                if (Owner == null || Owner.Owner == null)
                    return string.Empty;

                return Owner.FullName + "\\";
            }
        }

		public bool Fixed
		{
			get
			{
				return _owner != null && _owner.FixedChildren;
			}
		}

		private ThemeItemAttrs Attrs
		{
			get
			{
				if (_owner != null)
				{
                    return _owner.Attrs;
				}
				else
				{
					return ThemeItemAttrs.None;
				}
			}
		}

		#region Override method

		internal void ValidateItemName(ThemeItem changedItem, string newName)
		{
			// в проверку входят:
			// 1. null
			// 2. недопустимые символы
			// 3. дубликат имен
			if (string.IsNullOrEmpty(newName))
				throw new Exception(Strings.ItemNameCanNotBeEmpty);
			if (!Utils.Utils.IsNameValid(newName))
				throw new Exception(string.Format(Strings.InvalidItemName, newName));
			ThemeItem ti;
			if ((Dictionary != null) && Dictionary.TryGetValue(newName, out ti) && ti != changedItem)
				throw new Exception(string.Format(Strings.ItemNameAlreadyExists, newName));

			// Only an item already in this collection is rekeyed; during insertion Owner is still
			// null and the base class adds the key itself.
			if (changedItem.Owner == this)
				ChangeItemKey(changedItem, newName);
		}

		protected override string GetKeyForItem(ThemeItem item)
		{
			return item.Name;
		}

		protected override void ClearItems()
		{
			if (!_serializeMode && Fixed)
				throw new Exception(string.Format(Strings.CollectionCanNotBeModified, Path));
			base.ClearItems();
		}

		protected override void InsertItem(Int32 index, ThemeItem item)
		{
			if (!_serializeMode && Fixed)
				throw new Exception(string.Format(Strings.CollectionCanNotBeModified, Path));

			// An item belongs to one collection at a time, so it must be removed from its old
			// owner first.
			if (item.Owner != null)
				throw new Exception(Strings.ItemAlreadyHasOwner);

			ValidateItemName(item, item.Name);
			item.Owner = this;

			base.InsertItem(index, item);
		}

		protected override void RemoveItem(Int32 index)
		{
			if (!_serializeMode && Fixed)
				throw new Exception(string.Format(Strings.CollectionCanNotBeModified, Path));
			this[index].Owner = null;
			base.RemoveItem(index);
		}

		protected override void SetItem(Int32 index, ThemeItem item)
		{
			if (!_serializeMode && Fixed)
				throw new Exception(string.Format(Strings.CollectionCanNotBeModified, Path));

			if (item.Owner != null)
				throw new Exception(Strings.ItemAlreadyHasOwner);

			// When the replacement has the same name as the item it replaces, the name is
			// validated against the old item so the old item does not count as a duplicate; e.g.
			// replacing "Font" at index 2 with another "Font" passes.
			ValidateItemName(item.Name == this[index].Name ? this[index] : item, item.Name);
			this[index].Owner = null;
			item.Owner = this;
			base.SetItem(index, item);
		}

		#endregion

		// сортировка коллекции по имени
        private class NameComparer : IComparer<ThemeItem>
        {
            public static readonly NameComparer Instance = new NameComparer();

            public int Compare(ThemeItem x, ThemeItem y)
            {
                return string.Compare(x.Name, y.Name);
            }
        }

        /// <summary>
        /// Sorts the underlying list in place with culture-sensitive string.Compare; keys do not
        /// change, so the key index stays valid.
        /// </summary>
        public void SortByName()
		{
			((List<ThemeItem>)Items).Sort(NameComparer.Instance);
		}

		public ThemeItem GetItemByType(Type itemType)
		{
			foreach (var item in this)
			{
				if (item.GetType() == itemType)
					return item;
			}
			return null;
		}

        public ThemeItem GetItemByPath(string path)
        {
            ThemeItemCollection curr = this;
            ThemeItem res = null;

            // Empty segments are dropped, so "\\A\\B" and "A\\B" match the same item, while an
            // empty path returns null. A segment below an item without children also ends in null.
            string[] splitted = path.Split(new Char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var s in splitted)
            {
                if (curr == null || curr.Dictionary == null ||
                    !curr.Dictionary.TryGetValue(s, out res))
                    return null;
                curr = res.HasChildren == true ? res.Children : null;
            }
            return res;
        }

        public bool TryGetValue(string name, out ThemeItem themeItem)
        {
            if (Dictionary == null)
            {
                themeItem = null;
                return false;
            }
            return Dictionary.TryGetValue(name, out themeItem);
        }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AddInt(ThemeItem item)
		{
			_serializeMode = true;
			Add(item);
			_serializeMode = false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClearInt()
		{
			_serializeMode = true;
			Clear();
			_serializeMode = false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RemoveAtInt(Int32 i)
		{
			_serializeMode = true;
			RemoveAt(i);
			_serializeMode = false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void InsertInt(Int32 i, ThemeItem item)
		{
			_serializeMode = true;
			Insert(i, item);
			_serializeMode = false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetInt(Int32 i, ThemeItem item)
		{
			_serializeMode = true;
			this[i] = item;
			_serializeMode = false;
		}

		// функция обхода всех объектов в коллекции и вложенных в нее
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IterateItems<T>(ThemeItemIterate<T> method, T callbackData)
		{
			// Pre-order, depth first: each item is passed to the callback before its children, and
			// the first callback that returns false stops the entire walk, with false returned at
			// every level.
			foreach (ThemeItem item in this)
			{
				if (method(item, callbackData) == false)
					return false;
				if (item.HasChildren && !item.Children.IterateItems<T>(method, callbackData))
					return false;
			}
			return true;
		}

		public ThemeItem this[string itemName]
		{
			get
			{
				// Accepts a nested path as well as a plain name, and throws instead of returning
				// null when nothing matches.
				ThemeItem res = GetItemByPath(itemName);
				if (res == null)
					throw new Exception(string.Format(Strings.ItemNotFound, itemName));
				return res;
			}
		}

		#region ISerializable Members

		void ISerializable.Reset()
		{
			// Children of an InitChildren owner already exist and are filled in place, so only
			// other collections are cleared before reading.
			if ((Attrs & ThemeItemAttrs.InitChildren) != ThemeItemAttrs.InitChildren)
				ClearInt();
		}

		void ISerializable.ReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if ((Attrs & ThemeItemAttrs.InitChildren) == ThemeItemAttrs.InitChildren)
			{
				// The element's object name is preferred over its property name; a name that
				// matches no existing child throws.
				string name = objectName;
				if (String.IsNullOrEmpty(name))
				{
					name = propName;
					if (String.IsNullOrEmpty(name))
						throw new Serialization.SerializerException(serializer.Reader);
				}

				ThemeItem ti;
				if (TryGetValue(name, out ti))
				{
					serializer.ReadObject(ti);
				}
				else
					throw new Serialization.SerializerException(serializer.Reader);
			}
			else
			{
				// Any non-ThemeItem result is rejected; AddInt is used so that even a fixed
				// collection can be rebuilt.
				ThemeItem item = serializer.ReadObject() as ThemeItem;
				if (item == null)
					throw new Serialization.SerializerException(serializer.Reader);
				AddInt(item);
			}
		}

		void ISerializable.Write(Serializer serializer)
		{
			// For InitChildren owners, children whose whole tree is empty are omitted because
			// reading restores them in place anyway; other collections write every item so they
			// can be recreated.
			if ((Attrs & ThemeItemAttrs.InitChildren) == ThemeItemAttrs.InitChildren)
			{
				foreach (ThemeItem item in this)
				{
					if (!item.IsTreeEmpty())
						serializer.WriteObjectProp(null, item, false);
				}

			}
			else
			{
				foreach (ThemeItem item in this)
					serializer.WriteObjectProp(null, item, false);
			}
		}

		void ISerializable.AfterDeserialization(Serializer serializer)
		{
		}
		#endregion
	}
}
