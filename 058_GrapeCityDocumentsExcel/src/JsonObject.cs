/*
 * Stores JSON properties by name for JsonParser and returns their names as column names. A
 * repeated name overwrites the earlier value, and GetValue returns null for an absent name.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class JsonObject : IColumnNameProvider
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public void Add(string propertyName, object value)
        {
            properties[propertyName] = value;
        }
        public object GetValue(string name)
        {
            properties.TryGetValue(name, out var r);
            return r;
        }
        public IReadOnlyCollection<string> GetColumnNames() => properties.Keys;
    }
}
