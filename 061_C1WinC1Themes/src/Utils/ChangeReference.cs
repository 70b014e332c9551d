/*
 * Re-points an item in the new theme from one reference to another, but only when its reference
 * still matches the expected old one.
 */
using System;

namespace C1.Win.C1Themes.Utils
{
	internal class ChangeReference : ThemeSerializerBase
	{
		private const string Prop_Path = "Path";
		private const string Prop_Old = "Old";
		private const string Prop_New = "New";

		private string _path;
		private string _oldReference;
		private string _newReference;

		public override void Reset()
		{
			_path = null;
			_oldReference = null;
			_newReference = null;
		}

		public override void ReadProp(Serialization.Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case Prop_Path:
					_path = serializer.ReadString();
					break;
				case Prop_Old:
					_oldReference = serializer.ReadString();
					break;
				case Prop_New:
					_newReference = serializer.ReadString();
					break;
				default:
					base.ReadProp(serializer, propName, type, objectName);
					break;
			}
		}

		protected string GetPath()
		{
			return _path;
		}

		protected string GetOldReference()
		{
			return _oldReference;
		}

		protected string GetNewReference()
		{
			return _newReference;
		}

		public override void ApplyTheme(C1Theme currentTheme, C1Theme newTheme, ActionList updater)
		{
			ThemeItem currentItem, newItem;
			if (!TryGetItemPair(currentTheme, GetPath(), newTheme, GetPath(), out currentItem, out newItem))
				return;

			ThemeItem oldReference = newTheme.Children.GetItemByPath(GetOldReference());
			if (newItem.Ref == oldReference)
			{
				// Replaces the reference when the new item already points at the old target, or
				// when no old target is named.
				if (oldReference != null || string.IsNullOrEmpty(GetOldReference()))
				{
					SetReferenceFromPath(newTheme, newItem, GetNewReference());
					return;
				}

				// Otherwise the old target is absent from the new theme, so newItem.Ref is null
				// here, and the outcome depends on the current theme. For example, if old path X
				// is missing in the new theme but the current item references X there, the new
				// item still gets the new reference.
				if (currentItem != null)
				{
					ThemeItem currentReference = currentTheme.Children.GetItemByPath(GetOldReference());
					if (currentItem.Ref == currentReference && currentReference != null)
					{
						SetReferenceFromPath(newTheme, newItem, GetNewReference());
					}
				}
			}
		}
	}
}
