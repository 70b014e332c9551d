/*
 * Supplies shared building blocks for the theme model. These are a font description that
 * round-trips through a semicolon-separated text form, a default value that can be absent as
 * distinct from null, comparable snapshots of an item's reference, and the name-keyed collection
 * that holds an item's children. The collection gives each child exactly one owner and a valid,
 * unique name. It refuses edits while its owner has fixed children, unless the change goes through
 * an Int method, and resolves backslash-separated paths by descending through children. It
 * serializes either by updating pre-created children in place or by reading and adding new ones,
 * depending on the owner's InitChildren attribute.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using C1.Win.C1Themes.Serialization;
using System.Collections.ObjectModel;
using C1.Win.C1Themes.Utils;

namespace C1.Win.C1Themes
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	public struct ThemeFont
	{
		/// <summary>
		/// Never assigned, so Empty is the default struct: a null name, size 0 and Regular style.
		/// </summary>
		static ThemeFont mEmpty;

		string mName;
		float mSize;
		FontStyle mStyle;

		public ThemeFont(string name, float size, FontStyle style)
		{
			mName = name;
			mSize = size;
			mStyle = style;
		}

		public ThemeFont(Font font)
		{
			mName = font.Name;
			mSize = font.Size;
			mStyle = font.Style;
		}

		public ThemeFont(string name, float size, bool bold, bool italic,  bool underline,  bool strikeout)
		{
			mName = name;
			mSize = size;
			mStyle = FontStyle.Regular;
			if (bold)
				mStyle |= FontStyle.Bold;
			if (italic)
				mStyle |= FontStyle.Italic;
			if (underline)
				mStyle |= FontStyle.Underline;
			if (strikeout)
				mStyle |= FontStyle.Strikeout;
		}

		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		public float Size
		{
			get { return mSize; }
			set { mSize = value; }
		}

		public FontStyle Style
		{
			get { return mStyle; }
			set { mStyle = value; }
		}

		/// <summary>
		/// Produces the text that TryParse reads: the name, then the size formatted with the
		/// invariant culture, then the style only when it is not Regular, for example a name
		/// followed by "; 10; Bold, Italic".
		/// </summary>
		public override string ToString()
		{
			string s = string.Format("{0}; {1}", mName, Utils.Utils.DoubleToString(mSize, 2, true, true, CultureInfo.InvariantCulture));
			if (mStyle != FontStyle.Regular)
				s += "; " + mStyle.ToString();
			return s;
		}

		public override int GetHashCode()
		{
			// The name is hashed ignoring case to match Equals. The size is truncated to int, so
			// sizes that differ only in their fraction share a hash, and Equals still tells them
			// apart.
			return ((mName == null) ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(mName)) ^ (int)mSize ^ (int)mStyle;
		}

		public override bool Equals(object obj)
		{
			if (obj is ThemeFont)
			{
				ThemeFont i = (ThemeFont)obj;
				return (String.Compare(i.Name, mName, true) == 0) &&
					(i.Size == mSize) &&
					(i.Style == mStyle);
			}
			return false;
		}

		public static bool operator ==(ThemeFont t1, ThemeFont t2)
		{
			return t1.Equals(t2);
		}

		public static bool operator !=(ThemeFont t1, ThemeFont t2)
		{
			return !t1.Equals(t2);
		}

		public Font ToFont()
		{
			return new Font(mName, mSize, mStyle);
		}

		/// <summary>
		/// Splits on semicolons. The first part is the name and the second must parse as a number;
		/// an optional third part is parsed as FontStyle names, and any later parts are ignored. On
		/// any failure, value stays Empty and the method returns false.
		/// </summary>
		public static bool TryParse(string s, out ThemeFont value)
		{
			value = Empty;
			if (string.IsNullOrEmpty(s))
				return false;
			string[] parts = s.Split(new char[] { ';' });
			if (parts.Length < 2)
				return false;
			double sizeValue;
			if (!Utils.Utils.TryStringToDouble(parts[1].Trim(), out sizeValue))
				return false;
			FontStyle styleValue = FontStyle.Regular;
			if (parts.Length > 2)
			{
				try
				{
					// Enum.Parse throws on an unknown name; the catch turns that into a false
					// result.
					styleValue = (FontStyle)Enum.Parse(typeof(FontStyle), parts[2].Trim());
				}
				catch
				{
					return false;
				}
			}
			value.Name = parts[0].Trim();
			value.Size = (float)sizeValue;
			value.Style = styleValue;
			return true;
		}

		public static ThemeFont Empty
		{
			get { return mEmpty; }
		}

		public static implicit operator Font(ThemeFont value)
		{
			return value.ToFont();
		}

		public static implicit operator ThemeFont(Font value)
		{
			return new ThemeFont(value);
		}
	}


    [EditorBrowsable(EditorBrowsableState.Never)]
	public struct DefaultValue
	{
		/// <summary>
		/// The default struct has HasValue false. A DefaultValue built from null still has a value,
		/// which is how a null default is told apart from no default.
		/// </summary>
		private static readonly DefaultValue mEmpty = new DefaultValue();
		private bool mHasValue;
		private object mValue;

		public DefaultValue(object value)
		{
			mHasValue = true;
			mValue = value;
		}

		public bool HasValue
		{
			get { return mHasValue; }
		}

		/// <summary>
		/// Throws when there is no value, so callers check HasValue first.
		/// </summary>
		public object Value
		{
			get
			{
				if (!mHasValue)
					throw new ArgumentException();
				return mValue;
			}
		}

		public static DefaultValue NoValue
		{
			get { return mEmpty; }
		}
	}


    [EditorBrowsable(EditorBrowsableState.Never)]
	public class ItemState
	{
		/// <summary>
		/// A snapshot of an item's reference; subclasses add their own fields to Compare.
		/// </summary>
		public string Ref;

		public virtual bool Compare(ItemState value)
		{
			return Ref == value.Ref;
		}
	}


    [EditorBrowsable(EditorBrowsableState.Never)]
	public class ThemeItemCollection : KeyedCollection<string, ThemeItem>, ISerializable
	{
		/// <summary>
		/// Set only for the duration of an Int method, so that the Fixed checks below let that
		/// single change through.
		/// </summary>
		private bool mFixed;
		private ThemeItem mOwner;

		public ThemeItemCollection()
		{
		}

		public ThemeItemCollection(ThemeItem owner)
			: this()
		{
			mOwner = owner;
		}

		private ThemeItemAttrs OwnerAttrs
		{
			get { return (mOwner != null) ? mOwner.Attrs : ThemeItemAttrs.None; }
		}

		/// <summary>
		/// Validates a name for the item: it must be non-empty, accepted by IsNameValid, and not
		/// used by a different item here. The key is changed only when the item already belongs to
		/// this collection; for an item being inserted the call only validates. The Dictionary
		/// check covers an empty collection, for which KeyedCollection has not yet created its
		/// dictionary.
		/// </summary>
		internal void RenameItem(ThemeItem item, string value)
		{
			if (string.IsNullOrEmpty(value))
				throw new Exception(Strings.ItemNameCanNotBeEmpty);
			if (!C1.Win.C1Themes.Utils.Utils.IsNameValid(value))
				throw new Exception(string.Format(Strings.InvalidItemName, value));
			ThemeItem foundItem;
			if ((Dictionary != null) && Dictionary.TryGetValue(value, out foundItem))
			{
				if (foundItem != item)
					throw new Exception(string.Format(Strings.ItemNameAlreadyExists, value));
			}
			if (item.Owner == this)
				ChangeItemKey(item, value);
		}

		protected override string GetKeyForItem(ThemeItem item)
		{
			return item.Name;
		}

		protected override void ClearItems()
		{
			// This guard, repeated in each mutator, throws only when the owner has fixed children
			// and the call did not come through an Int method.
			if (!mFixed && Fixed)
				throw new Exception(string.Format(Strings.CollectionCanNotBeModified, Path));
			base.ClearItems();
		}

		protected override void InsertItem(int index, ThemeItem item)
		{
			if (!mFixed && Fixed)
				throw new Exception(string.Format(Strings.CollectionCanNotBeModified, Path));

			// An item can belong to only one collection, so it must leave the old one first;
			// removal clears Owner.
			if (item.Owner != null)
				throw new Exception(Strings.ItemAlreadyHasOwner);
			// The name is checked before anything changes, so a duplicate or invalid name leaves
			// both the item and the collection untouched.
			RenameItem(item, item.Name);
			item.Owner = this;
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			if (!mFixed && Fixed)
				throw new Exception(string.Format(Strings.CollectionCanNotBeModified, Path));

			this[index].Owner = null;
			base.RemoveItem(index);
		}

		protected override void SetItem(int index, ThemeItem item)
		{
			if (!mFixed && Fixed)
				throw new Exception(string.Format(Strings.CollectionCanNotBeModified, Path));

			if (item.Owner != null)
				throw new Exception(Strings.ItemAlreadyHasOwner);
			// When the new item has the same name as the one it replaces, the old item is passed
			// in, so the duplicate check treats the name as its own instead of rejecting it.
			RenameItem(item.Name == this[index].Name ? this[index] : item, item.Name);
			this[index].Owner = null;
			item.Owner = this;
			base.SetItem(index, item);
		}

		public void SortByName()
		{
			((List<ThemeItem>)Items).Sort(ItemNameComparer.Instance);
		}

		public ThemeItem GetItemByType(Type itemType)
		{
			foreach (ThemeItem item in this)
			{
				if (item.GetType() == itemType)
					return item;
			}
			return null;
		}

		/// <summary>
		/// Splits on backslashes, skipping empty segments, and looks up each segment at the current
		/// level before moving into that item's children. For "A\B", A is found here and B is found
		/// in A's children. If a segment is missing or an intermediate item has no children, the
		/// result is null; an empty path also gives null.
		/// </summary>
		public ThemeItem GetItemByPath(string path)
		{
			ThemeItemCollection itemCollection = this;
			ThemeItem item = null;
			string[] parts = path.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string part in parts)
			{
				if ((itemCollection == null) || (itemCollection.Dictionary == null) || !itemCollection.Dictionary.TryGetValue(part, out item))
				{
					item = null;
					break;
				}
				itemCollection = item.HasChildren ? item.Children : null;
			}
			return item;
		}

		/// <summary>
		/// Unlike the inherited key indexer, this one accepts a path and throws when nothing is
		/// found.
		/// </summary>
		public ThemeItem this[string itemName]
		{
			get
			{
				ThemeItem item = GetItemByPath(itemName);
				if (item == null)
					throw new Exception(string.Format(Strings.ItemNotFound, itemName));
				return item;
			}
		}

		public ThemeItem Owner
		{
			get { return mOwner; }
		}

		/// <summary>
		/// Empty when there is no owner or the owner has no owner itself. Otherwise it is the
		/// owner's full name with a trailing backslash, used as a prefix in the modification error
		/// messages.
		/// </summary>
		public string Path
		{
			get
			{
				if ((Owner == null) || (Owner.Owner == null))
					return string.Empty;
				return Owner.FullName + "\\";
			}
		}

		public bool Fixed
		{
			get { return (mOwner != null) && mOwner.FixedChildren; }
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

		/// <summary>
		/// Each Int method wraps one change in mFixed so that it passes even while Fixed is true;
		/// deserialization, for example, adds items through AddInt.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AddInt(ThemeItem item)
		{
			mFixed = true;
			this.Add(item);
			mFixed = false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClearInt()
		{
			mFixed = true;
			this.Clear();
			mFixed = false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RemoveAtInt(int i)
		{
			mFixed = true;
			this.RemoveAt(i);
			mFixed = false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void InsertInt(int i, ThemeItem item)
		{
			mFixed = true;
			this.Insert(i, item);
			mFixed = false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetInt(int i, ThemeItem item)
		{
			mFixed = true;
			this[i] = item;
			mFixed = false;
		}

		/// <summary>
		/// Visits items depth first, each item before its children, and ends the whole walk with
		/// false as soon as the callback returns false.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IterateItems<T>(ThemeItemIterate<T> method, T callbackData)
		{
			foreach (ThemeItem item in this)
			{
				if (!method(item, callbackData))
					return false;
				if (item.HasChildren && !item.Children.IterateItems<T>(method, callbackData))
					return false;
			}
			return true;
		}

		#region ISerializer
		/// <summary>
		/// With InitChildren the children already exist and are kept so that reading can update
		/// them; otherwise the collection is emptied before reading.
		/// </summary>
		void ISerializable.Reset()
		{
			if ((OwnerAttrs & ThemeItemAttrs.InitChildren) != ThemeItemAttrs.InitChildren)
				ClearInt();
		}

		void ISerializable.ReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			// Pre-created children are matched by the object name, or by the property name when
			// the object name is empty, and are read in place. An unknown name, or no name at all,
			// is a serializer error.
			if ((OwnerAttrs & ThemeItemAttrs.InitChildren) == ThemeItemAttrs.InitChildren)
			{
				string curObjectName = objectName;
				if (String.IsNullOrEmpty(curObjectName))
				{
					curObjectName = propName;
					if (String.IsNullOrEmpty(curObjectName))
						throw new SerializerException(serializer.Reader);
				}
				ThemeItem item;
				if (TryGetValue(curObjectName, out item))
					serializer.ReadObject(item);
				else
					throw new SerializerException(serializer.Reader);
			}
			else
			{
				// In this mode each entry is a complete item read from the stream and added past
				// the Fixed guard.
				ThemeItem item = serializer.ReadObject() as ThemeItem;
				if (item == null)
					throw new SerializerException(serializer.Reader);				
				AddInt(item);
			}
		}

		void ISerializable.Write(Serializer serializer)
		{
			// Pre-created children whose whole tree is empty are skipped, and on reading they stay
			// as Reset left them. In the other mode every child is written.
			if ((OwnerAttrs & ThemeItemAttrs.InitChildren) == ThemeItemAttrs.InitChildren)
			{
				foreach (ThemeItem item in this)
				{
					if (!item.IsTreeEmpty())
						serializer.WriteObjectProp(null, item);
				}
			}
			else
			{
				foreach (ThemeItem item in this)
					serializer.WriteObjectProp(null, item);
			}
		}

		void ISerializable.AfterDeserialization(Serializer serializer)
		{
		}
		#endregion


		private class ItemNameComparer : IComparer<ThemeItem>
		{
			public static readonly ItemNameComparer Instance = new ItemNameComparer();
			public int Compare(ThemeItem x, ThemeItem y)
			{
				// Orders items by name using a culture-sensitive, case-sensitive comparison.
				return String.Compare(x.Name, y.Name);
			}
		}
    }
}
