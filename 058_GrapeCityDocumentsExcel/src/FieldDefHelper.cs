using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Appends items to a collection that has no AddRange of its own (form action field lists, page
    /// lists). Written from its callers.
    /// </summary>
    internal static class FieldDefHelper
    {
        public static void AddRange<T>(ICollection<T> target, IEnumerable<T> items)
        {
            foreach (T item in items)
                target.Add(item);
        }
    }
}
