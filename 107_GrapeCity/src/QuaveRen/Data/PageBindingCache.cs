/*
 * Caches the current values of the fields a section's controls are bound to, so they can be read
 * by name. PrepareCache records one entry per control whose DataField is set and does not start
 * with "=". Update copies each entry's value from the report's field collection, and GetFieldValue
 * returns the copy. PrepareCache has to run first, because it creates both collections.
 */
using GrapeCity.QuaveRen.SectionReportModel;
using System.Collections;

namespace GrapeCity.QuaveRen.Data
{
    internal class PageBindingCache
    {
        private ArrayList _items;
        private Hashtable _nameTable;

        public PageBindingCache()
        {
            _items = null;
        }

        public void PrepareCache(Section section)
        {
            ControlCollection collection = section.Controls;
            var cnt = collection.Count;

            _items = new ArrayList();
            _nameTable = new Hashtable();

            for (int i = 0; i < cnt; i++)
            {
                var control = collection[i];

                // Two controls bound to the same field add two items. The name table keeps the
                // later one, and Update fills both.
                if (!string.IsNullOrEmpty(control.DataField) && !control.DataField.StartsWith("="))
                {
                    var item = new BindingCacheItem(control.DataField);
                    _nameTable[control.DataField] = item;
                    _items.Add(item);
                }
            }
        }

        public void Update(SectionReport report)
        {
            int cnt = _items == null ? 0 : _items.Count;

            if (cnt == 0)
                return;

            var allFields = report.AllFieldsInternal();

            for (int i = 0; i < cnt; i++)
            {
                var item = (BindingCacheItem)_items[i];

                try
                {
                    // A missing field or a failing lookup leaves the cached value null.
                    var field = allFields[item.FieldName];
                    item.FieldValue = field == null ? null : field.Value;
                }
                catch
                {
                    item.FieldValue = null;
                }
            }
        }

        public object GetFieldValue(string fieldName)
        {
            // Hashtable returns null for an unknown key, so a name that is not cached gives null.
            var item = (BindingCacheItem)_nameTable[fieldName];

            if (item != null)
                return item.FieldValue;

            return null;
        }

        class BindingCacheItem
        {
            public readonly string FieldName;
            public object FieldValue;

            public BindingCacheItem(string fieldName)
            {
                FieldName = fieldName;
            }
        }
    }
}
