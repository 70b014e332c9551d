using System.Collections.Generic;

namespace GrapeCity.DataVisualization.TypeScript
{
    /// <summary>
    /// The array and map reads the converted code makes as calls: an index or key that is not
    /// there reads as the default value (the script's undefined), as the arrays it came from did.
    /// </summary>
    public static class _CollectionExtension
    {
        public static T _get<T>(this List<T> list, int index)
        {
            if (list == null || index < 0 || index >= list.Count)
            {
                return default(T);
            }
            return list[index];
        }

        public static void _set<T>(this List<T> list, int index, T value)
        {
            while (list.Count <= index)
            {
                list.Add(default(T));
            }
            list[index] = value;
        }

        public static T _find<T>(this List<T> list, System.Predicate<T> match)
        {
            if (list == null)
            {
                return default(T);
            }
            return list.Find(match);
        }

        public static List<T> asArray<T>(this List<T> list) => list;

        public static TValue _get<TKey, TValue>(this Dictionary<TKey, TValue> map, TKey key)
        {
            if (map != null && key != null && map.TryGetValue(key, out var value))
            {
                return value;
            }
            return default(TValue);
        }

        public static void _set<TKey, TValue>(this Dictionary<TKey, TValue> map, TKey key, TValue value)
        {
            map[key] = value;
        }

        /// <summary>
        /// The map itself, as an item of a list of plain objects.
        /// </summary>
        public static object as_<TKey, TValue>(this Dictionary<TKey, TValue> map) => map;
    }
}
