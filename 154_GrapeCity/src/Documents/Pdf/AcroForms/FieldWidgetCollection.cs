/*
 * Keeps the widgets of one field and each widget's Field back-reference in step: a widget gets the
 * field when it enters the list and loses it when it leaves. A widget that already belongs to a
 * field is rejected, and null entries are allowed and skipped.
 */
using System;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Common.Localization;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	public class FieldWidgetCollection : System.Collections.ObjectModel.Collection<WidgetAnnotation>
	{
		Field m_Field;

		internal FieldWidgetCollection(Field field)
		{
			m_Field = field;
		}

		protected override void ClearItems()
		{
			foreach (var item in this)
			{
				item.Field = null;
			}
			base.ClearItems();
		}

		protected override void InsertItem(int index, WidgetAnnotation item)
		{
			if (item != null && item.Field != null)
			{
				throw new Exception(Strings.ItemAlreadyHasOwner);
			}
			base.InsertItem(index, item);
			if (item != null)
				item.Field = m_Field;
		}

		protected override void RemoveItem(int index)
		{
			var wa = this[index];
			base.RemoveItem(index);
			if (wa != null)
				wa.Field = null;
		}

		/// <summary>
		/// The new widget is checked before anything changes; the old widget is released only after
		/// the slot holds the new one.
		/// </summary>
		protected override void SetItem(int index, WidgetAnnotation item)
		{
			if (item != null && item.Field != null)
			{
				throw new Exception(Strings.ItemAlreadyHasOwner);
			}
			var old = this[index];
			base.SetItem(index, item);
			if (item != null) item.Field = m_Field;
			if (old != null) old.Field = null;
		}

		public Field Owner
		{
			get { return m_Field; }
		}
	}
}
