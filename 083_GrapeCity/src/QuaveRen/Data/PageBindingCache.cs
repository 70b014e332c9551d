/*
 * Caches the current values of a section's bound data fields so they can be read by name.
 * PrepareCache must run first: it makes one entry per control whose DataField is non-empty and
 * does not start with "=", kept both in order and by name. Update refreshes every entry from the
 * report's fields, and GetFieldValue returns the last refreshed value.
 */
using System;
using System.Collections;
using SM = GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Data
{
    internal class PageBindingCache
    {
        private class BindingCacheItem
        {
            public readonly string FieldName;
            public object FieldValue;
            public BindingCacheItem(string fieldName) { FieldName = fieldName; }
        }

        private ArrayList _items;
        private Hashtable _nameTable;

        public PageBindingCache()
        {
            _items = null;
        }

        public void PrepareCache (SM.Section section)
        {
            SM.ControlCollection controls = section.Controls;
            SM.ARControl control;
            int count = controls.Count;

            _items = new ArrayList();
            _nameTable = new Hashtable();
            for(int i=0; i<count; ++i)
            {
                control = controls[i];
                if(!String.IsNullOrEmpty(control.DataField) && !control.DataField.StartsWith("="))
                {
                    BindingCacheItem item = new BindingCacheItem(control.DataField);
                    // When two controls share a DataField, the table keeps the later entry but the
                    // list keeps both, so both are refreshed and lookups return the same value.
                    _nameTable[control.DataField] = item;
                    _items.Add(item);
                }
            }
        }

        public void Update(SectionReport report)
        {
            int count = _items == null ? 0 : _items.Count;
            if(count == 0)
                return;
            FieldCollection fields = report.AllFields();
            for(int i=0; i<count; ++i)
            {
                BindingCacheItem item = (BindingCacheItem)_items[i];
                try
                {
                    Field field = fields[item.FieldName];
                    item.FieldValue = field == null ? null : field.Value;
                }
                catch
                {
                    // A failed lookup yields null instead of stopping the refresh of the remaining
                    // fields.
                    item.FieldValue = null;
                }
            }
        }

        public object GetFieldValue (string fieldName)
        {
            // A name not found in the table gives null.
            BindingCacheItem item = (BindingCacheItem)_nameTable[fieldName];
            if(item != null)
                return item.FieldValue;
            return null;
        }

    }
}
