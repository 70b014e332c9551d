namespace GrapeCity.Enterprise.Data.DataEngine.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// A dictionary that can't be changed, with one shared empty instance per key and value type.
    /// </summary>
    sealed class ReadOnlyDictionary<TKey, TValue> : System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue>
    {
        public static readonly ReadOnlyDictionary<TKey, TValue> Empty = new ReadOnlyDictionary<TKey, TValue>(new Dictionary<TKey, TValue>());

        public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary)
        {
        }
    }
}
