/*
 * Sets a new value or reference on an item in the new theme, but only when the matching item in
 * the current theme is empty or still holds a known default. The default can be a value string,
 * compared after ReadValue parses it, or a reference path resolved in the current theme. A
 * NewValue takes precedence over a NewReference.
 */
using System;
using System.Windows.Forms;

namespace C1.Win.C1Themes.Utils
{
	internal class SetIfEmptyOrDefault : ThemeSerializerBase
	{
		private const string Prop_Old = "Old";
		private const string Prop_New = "New";
		private const string Prop_DefaultValue = "DefaultValue";
		private const string Prop_NewValue = "NewValue";
		private const string Prop_DefaultReference = "DefaultReference";
		private const string Prop_NewReference = "NewReference";

		private string _old;
		private string _new;
		private string _defaultValue;
		private string _newValue;
		private string _defaultReference;
		private string _newReference;

		public override void Reset()
		{
			_old = null;
			_new = null;
			_defaultValue = null;
			_newValue = null;
			_defaultReference = null;
			_newReference = null;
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
				case Prop_DefaultValue:
					_defaultValue = serializer.ReadString();
					break;
				case Prop_NewValue:
					_newValue = serializer.ReadString();
					break;
				case Prop_DefaultReference:
					_defaultReference = serializer.ReadString();
					break;
				case Prop_NewReference:
					_newReference = serializer.ReadString();
					break;
				default:
					base.ReadProp(serializer, propName, type, objectName);
					break;
			}
		}

		protected string GetOldPath()
		{
			return _old;
		}

		protected string GetNewPath()
		{
			return _new;
		}

		protected string GetDefaultValue()
		{
			return _defaultValue;
		}

		protected string GetNewValue()
		{
			return _newValue;
		}

		protected string GetDefaultReference()
		{
			return _defaultReference;
		}

		protected string GetNewReference()
		{
			return _newReference;
		}

		/// <summary>
		/// Only ThicknessProp strings are parsed, into a Padding. "5" gives 5 on all sides, and
		/// "1,2,3,4" gives left 1, top 2, right 3, bottom 4. Two or three parts, or any other type,
		/// give null, and a non-number makes int.Parse throw.
		/// </summary>
		private object ReadValue(string value, Type type)
		{
			if (value == null)
				return null;

			if (type == typeof(ThicknessProp))
			{
				// create padding
				string[] strs = value.Split(',');
				if (strs.Length == 1)
					return new Padding(int.Parse(strs[0]));
				else if (strs.Length == 4)
					return new Padding(int.Parse(strs[0]), int.Parse(strs[1]), int.Parse(strs[2]), int.Parse(strs[3]));
				return null;
			}

			return null;
		}

		public override void ApplyTheme(C1Theme currentTheme, C1Theme newTheme, ActionList updater)
		{
			ThemeItem item, refItem;
			if (!TryGetItemPair(currentTheme, GetOldPath(), newTheme, GetNewPath(), out item, out refItem))
				return;

			// we would not overwrite
			if (!item.IsEmpty)
			{
				object itemValue = ReadValue(GetDefaultValue(), item.GetType());
				ThemePropBase itemProp = item as ThemePropBase;
				// A parsed default counts as a match when it equals the prop's Value. ReadValue
				// returns null for types other than ThicknessProp, so those items can only match
				// through DefaultReference.
				bool isDefault = itemValue != null && (itemProp == null || object.Equals(itemValue, itemProp.Value));
				if (!isDefault)
				{
					if (GetDefaultReference() == null)
						return;

					ThemeItem itemReference = currentTheme.Children.GetItemByPath(GetDefaultReference());
					if (item.Ref != itemReference)
						return;
				}
			}

			// A ThemePropBase target is emptied before the parsed value is set, and the method
			// returns, so NewReference is ignored. A target that is not a ThemePropBase falls
			// through to NewReference.
			if (GetNewValue() != null)
			{
				ThemePropBase obj = refItem as ThemePropBase;
				if (obj != null)
				{
					obj.MakeEmpty();
					obj.Value = ReadValue(GetNewValue(), refItem.GetType());
					return;
				}
			}

			if (GetNewReference() != null)
			{
				SetReferenceFromPath(newTheme, refItem, GetNewReference());
			}
		}
	}
}
