/*
 * Deletes the item at Path from the new theme, after emptying every item that GetLinkedItems
 * collects for it.
 */
using System;
using System.Collections.Generic;

namespace C1.Win.C1Themes.Utils
{
	internal class RemoveItem : ThemeSerializerBase
	{
		private const string Prop_Path = "Path";

		private string _path;
		private string _enclosingPath;
		private string _name;

		public override void Reset()
		{
			_enclosingPath = null;
		}

		public override void ReadProp(Serialization.Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == Prop_Path)
			{
				_path = serializer.ReadString();

				// parse path
				int slash = GetPath().LastIndexOf('\\');
				// Splits at the last backslash: A\B\C gives parent A\B and name C. A path with no
				// backslash leaves both unset.
				if (slash >= 0)
				{
					_enclosingPath = GetPath().Substring(0, slash);
					_name = GetPath().Substring(slash+1);
				}
			}
			else
			{
				base.ReadProp(serializer, propName, type, objectName);
			}
		}

		protected string GetPath()
		{
			return _path;
		}

		protected string GetParentPath()
		{
			return _enclosingPath;
		}
		
		protected string GetItemName()
		{
			return _name;
		}

		public override void ApplyTheme(C1Theme currentTheme, C1Theme newTheme, ActionList updater)
		{
			ThemeItem item, refItem;
			// Only the new theme is looked up; there is no current-theme item to match.
			if (!TryGetItemPair(null, null, newTheme, GetPath(), out item, out refItem))
			return;

			// now collect all items which refers to this item
			List<ThemeItem> items = new List<ThemeItem>();
			refItem.GetLinkedItems(items, true, true);

			// now remove all items which refers to refItem
			foreach (ThemeItem removeItem in items)
			{
				removeItem.MakeEmpty();
			}

			// remove this item
			ThemeItem enclosingItem = newTheme.Children.GetItemByPath(GetParentPath());
			// Removal is by name within the parent, and it is skipped if the parent is missing or
			// has no children.
			if (enclosingItem != null && enclosingItem.HasChildren)
			{
				enclosingItem.Children.Remove(GetItemName());
			}
		}
	}
}
