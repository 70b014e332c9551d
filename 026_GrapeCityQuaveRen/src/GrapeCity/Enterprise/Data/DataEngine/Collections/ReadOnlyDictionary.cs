namespace GrapeCity.Enterprise.Data.DataEngine.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// Static class that provides of the types ReadOnlyDictionary&lt;TKey,TValue&gt;.Empty
    /// </summary>
    static class ReadOnlyDictionary
    {
        /// <summary>
        /// Return the empty dictionary instance for a given key and value.
        /// </summary>
        /// <typeparam name="TKey">The key type</typeparam>
        /// <typeparam name="TValue">The value type</typeparam>
        /// <returns>A read only dictionary</returns>
        public static IDictionary<TKey, TValue> Empty<TKey, TValue>()
        {
            // Hands back the shared empty instance kept per key and value type, so repeated calls
            // allocate nothing.
            return ReadOnlyDictionary<TKey, TValue>.Empty;
        }
    }
}
