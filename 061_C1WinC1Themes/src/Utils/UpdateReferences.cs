/*
 * Records source-to-target path redirects on the ActionList being applied; they take effect only
 * when ActionList.Apply rewrites references after all tasks have run. The owner is held only for
 * the duration of ApplyTheme, so that Do can call AddRedirect.
 */
using System;

namespace C1.Win.C1Themes.Utils
{
	internal class UpdateReferences : ThemeSerializerBase
	{
		private const string Prop_Old = "Old";
		private const string Prop_New = "New";

		private ActionList _owner;
		private string _old;
		private string _new;

		public override void Reset()
		{
			_old = null;
			_new = null;
		}

		public override void ReadProp(Serialization.Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case Prop_Old:
					_old = serializer.ReadString();
					break;
				case Prop_New:
					_new = serializer.ReadString();
					break;
				default:
					base.ReadProp(serializer, propName, type, objectName);
					break;
			}
		}

		protected string GetOldValue()
		{
			return _old;
		}

		protected string GetNewValue()
		{
			return _new;
		}

		public override void ApplyTheme(C1Theme currentTheme, C1Theme newTheme, ActionList updater)
		{
			SetOwner(updater);

			// A trailing backslash on both paths maps a whole subtree, and on neither path it
			// records a single redirect of the raw strings. A mix of the two does nothing.
			bool dirtyOld = (GetOldValue()[GetOldValue().Length - 1] == '\\');
			bool dirtyNew = (GetNewValue()[GetNewValue().Length - 1] == '\\');

			if (dirtyOld && dirtyNew)
			{
				ThemeItem itemOld, itemNew;
				if (TryGetItemPair(currentTheme, GetOldValue(), newTheme, GetNewValue(), out itemOld, out itemNew))
				{
					Do(itemOld, itemNew);
				}
			}
			else if (!dirtyOld && !dirtyNew)
			{
				Do(GetOldValue(), GetNewValue());
			}

			ClearOwner();
		}
		
		protected void SetOwner(ActionList updater)
		{
			_owner = updater;
		}

		protected void ClearOwner()
		{
			_owner = null;
		}

		private void Do(string sourceFullName, string targetFullName)
		{
			_owner.AddRedirect(sourceFullName, targetFullName);
		}

		private void Do(ThemeItem itemOld, ThemeItem itemNew)
		{
			if (itemOld == null || itemNew == null)
				return;

			_owner.AddRedirect(itemOld.FullName, itemNew.FullName);

			// Children are paired by name, and only where the new item has the same child. For
			// example, old children X and Y with only X under the new item record redirects for
			// the pair and for X, skipping Y.
			if (itemOld.HasChildren)
			{
				foreach (ThemeItem childOld in itemOld.Children)
				{
					ThemeItem childNew = itemNew.Children.GetItemByPath(childOld.Name);
					if (childNew != null)
					{
						Do(childOld, childNew);
					}
				}
			}
		}
	}
}
