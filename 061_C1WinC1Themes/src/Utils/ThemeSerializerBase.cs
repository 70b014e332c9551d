/*
 * Abstract base for theme serializer objects: by default it rejects unknown properties and refuses
 * to write, leaving Reset and ApplyTheme to subclasses. Its helpers find items by path in a base
 * and a target C1Theme and link one item to another by reference.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel.Design.Serialization;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes.Utils
{
	internal abstract class ThemeSerializerBase : ISerializable
	{
		#region ISerializable Members

		public virtual void ReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			// Fallback for any property a subclass does not handle; the exception carries the
			// serializer's reader.
			throw new SerializerException(string.Format("Unknown property [{0}].", propName), serializer.Reader);
		}

		public abstract void Reset();

		public virtual void Write(Serializer serializer)
		{
			// Throws unless overridden, so any subclass that is written must supply its own Write.
			throw new EShouldNeverBeHere();
		}

        public abstract void ApplyTheme(C1Theme baseTheme, C1Theme targetTheme, ActionList actions);

		public virtual void AfterDeserialization(Serializer serializer)
		{
		}

		#endregion ISerializable Members
		#region ChangeListeners

		protected bool TryGetItemPair(C1Theme baseTheme, string basePath, C1Theme targetTheme, string targetPath, out ThemeItem baseItem, out ThemeItem targetItem)
		{
			// A side whose theme or path is null stays null without failing. A given path that
			// resolves to nothing fails, and so do two found items of different types unless the
			// target can reference the base.
			baseItem = null;
			targetItem = null;
			if (baseTheme != null && basePath != null)
			{
				baseItem = baseTheme.Children.GetItemByPath(basePath);
				if (baseItem == null) return false;
			}
			if (targetTheme != null && targetPath != null)
			{
				targetItem = targetTheme.Children.GetItemByPath(targetPath);
				if (targetItem == null) return false;
			}
			if (baseItem != null && targetItem != null)
			{
				if (baseItem.GetType() != targetItem.GetType() && !targetItem.CanReference(baseItem)) return false;
			}
			return true;
		}

		protected void SetReferenceByPath(C1Theme theme, string path, ThemeItem item)
		{
			ThemeItem ti = theme.Children.GetItemByPath(path);
			// A path that resolves to nothing is silently ignored.
			if (ti == null) return;
			SetReference(ti, item);
		}

		protected void SetReferenceFromPath(C1Theme theme, ThemeItem item, string path)
		{
			ThemeItem ti = theme.Children.GetItemByPath(path);
			if (ti == null) return;
			SetReference(item, ti);
		}

		protected void SetReference(ThemeItem item, ThemeItem item2)
		{
			// Does nothing when item cannot reference item2; otherwise item is emptied before its
			// Ref is set.
			if (!item.CanReference(item2)) return;
			item.MakeEmpty();
			item.Ref = item2;
		}

		#endregion ChangeListeners
		#region Debug

		[System.Diagnostics.Conditional("DEBUG")]
		protected void LogDebug(string name, params string[] props)
		{
			IsEnabled();
		}

		private bool m_canDeserialize = true;

		protected bool IsEnabled()
		{
			return m_canDeserialize;
		}

		protected void SetEnabled(bool value)
		{
			m_canDeserialize = value;
		}

		#endregion Debug
	}
}
