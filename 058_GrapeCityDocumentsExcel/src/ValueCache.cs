/*
 * Keeps objects by string key, storing and returning them only while enabled; any change to
 * IsEnabled empties the store, so no value survives a switch.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class ValueCache : ICache
    {
        private bool enabled;

        public bool IsEnabled
        {
            get => this.enabled;
            set
            {
                this.enabled = value;
                this.ClearValues();
            }
        }

        public void ClearValues()
        {
            this.values.Clear();
        }

        public bool TryAddValue(string key, object value)
        {
            if (!this.IsEnabled)
                return false;
            // Dictionary.Add throws on a key that is already present, so each key can be added
            // once until the cache is cleared.
            this.values.Add(key, value);
            return true;
        }

        public T GetValue<T>(string key)
            where T : class
        {
            if (!this.IsEnabled)
                return null;
            object value = null;
            this.values.TryGetValue(key, out value);
            // Returns null both for a missing key and for a stored value that is not a T.
            return value as T;
        }

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
    }
}
