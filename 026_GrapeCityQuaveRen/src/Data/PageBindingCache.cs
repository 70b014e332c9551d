/*
 * Caches, for one section, the current values of the fields its controls are bound to.
 * PrepareCache collects each plain DataField name, skipping empty names and expressions starting
 * with "=". Update then copies each field's value from the report's fields, storing null on a miss
 * or exception. GetFieldValue reads the cached value back.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Data
{
	class PageBindingCache
	{
		ArrayList _items;
		Hashtable _nameTable;

		class BindingCacheItem
		{
			public readonly string FieldName;
			public object FieldValue;

			public BindingCacheItem(string fieldName)
			{
				FieldName = fieldName;
			}
		}

		public PageBindingCache()
		{
			_items = null;
		}

		public void PrepareCache(SectionReportModel.Section section)
		{
			var controls = section.Controls;
			var cnt = controls.Count;
			SectionReportModel.ARControl ctl;
			_items = new ArrayList();
			_nameTable = new Hashtable();
			for (var i = 0; i < cnt; i++)
			{
				ctl = controls[i];
				if (string.IsNullOrEmpty(ctl.DataField) || ctl.DataField.StartsWith("="))
					continue;
				var item = new BindingCacheItem(ctl.DataField);
				// A repeated DataField adds a second item, but the name table keeps only the last
				// one; Update still fills both.
				_nameTable[ctl.DataField] = item;
				_items.Add(item);
			}
		}

		public void Update(SectionReport report)
		{
			var cnt = (_items == null) ? 0 : _items.Count;
			if (cnt == 0)
				return;

			var fields = report.AllFields();

			for (var i = 0; i < cnt; i++)
			{
				var item = (BindingCacheItem)_items[i];
				try
				{
					var field = fields[item.FieldName];
					item.FieldValue = field == null ? null : field.Value;
				}
				catch
				{
					item.FieldValue = null;
				}
			}
		}

		/// <summary>
		/// This needs PrepareCache to have run first, because it reads _nameTable; an unknown name
		/// returns null.
		/// </summary>
		public object GetFieldValue(string fieldName)
		{
			var item = (BindingCacheItem)_nameTable[fieldName];
			if (item != null)
			{
				return item.FieldValue;
			}
			return null;
		}
	}
}
