/*
 * Copies the value of the item at the Old path in the current theme onto the item at the New path
 * in the new theme. With UpdateRefs set, it also records redirects as UpdateReferences does.
 */
using System;

namespace C1.Win.C1Themes.Utils
{
	internal class CopyValue : UpdateReferences
	{
		private const string Prop_UpdateRefs = "UpdateRefs";

		private bool _updateReferences;

		public override void Reset()
		{
			base.Reset();
			_updateReferences = false;
		}

		public override void ReadProp(Serialization.Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == Prop_UpdateRefs)
			{
				_updateReferences = serializer.ReadBool();
			}
			else
			{
				base.ReadProp(serializer, propName, type, objectName);
			}
		}

		/// <summary>
		/// Hides the base method and only reports the UpdateRefs flag; the base ApplyTheme still
		/// calls its own ClearOwner.
		/// </summary>
		protected new bool ClearOwner()
		{
			return _updateReferences;
		}

		public override void ApplyTheme(C1Theme currentTheme, C1Theme newTheme, ActionList updater)
		{
			ThemeItem itemOld, itemNew;
			if (!TryGetItemPair(currentTheme, GetOldValue(), newTheme, GetNewValue(), out itemOld, out itemNew))
				return;

			itemNew.AssignValueFrom(itemOld);

			itemNew.RedirectReferences(newTheme);

			SetEnabled(false);
			SetReferenceByPath(newTheme, GetOldValue(), itemNew);
			SetEnabled(true);

			if (ClearOwner())
			{
				base.ApplyTheme(currentTheme, newTheme, updater);
			}
		}
	}
}
