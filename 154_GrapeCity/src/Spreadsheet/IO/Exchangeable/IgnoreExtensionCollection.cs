/*
 * Provides an extension collection that always stays empty and read-only: each add, clear and copy
 * does nothing, each lookup misses, and each enumeration yields nothing. Because it keeps no
 * state, one shared instance per T can be handed out wherever an object should carry no
 * extensions.
 */
namespace GrapeCity.Spreadsheet.IO.Exchangeable
{
    using System.Collections; 
    using System.Collections.Generic;




    internal sealed class IgnoreExtensionCollection<T> : IExtensionCollection<T> where T : IExtensibleObject<T>
    {
        /// <summary>
        /// Static fields of a generic class exist separately for each T, so every T gets its own
        /// single instance.
        /// </summary>
        public static readonly IgnoreExtensionCollection<T> Default = new IgnoreExtensionCollection<T>();



        public int Count
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// True tells callers that changes will not take effect, matching the empty Add and Clear
        /// bodies.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        public void Add(System.Guid key, IExtension<T> item)
        {
            // Ignore.
        }

        public void Add(IExtension<T> item)
        {
            // Ignore.
        }

        public void Clear()
        {
            // Ignore.
        }

        public bool Contains(IExtension<T> item)
        {
            return false;
        }

        public void CopyTo(IExtension<T>[] array, int arrayIndex)
        {
            // Ignore.
        }

        /// <summary>
        /// default(E) is null when E is a reference type and a zeroed value when E is a struct, so
        /// callers must check the result before use.
        /// </summary>
        public E Find<E>() where E : IExtension<T>
        {
            return default(E);
        }

        public E Find<E>(System.Guid key) where E : IExtension<T>
        {
            return default(E);
        }

        /// <summary>
        /// Each call builds a new list, so a caller that adds to it changes neither this collection
        /// nor other callers' results.
        /// </summary>
        public ICollection<E> FindAll<E>() where E : IExtension<T>
        {
            // Returns an empty collection, so callers can iterate without checking.
            return new List<E>();
        }

        public IEnumerator<IExtension<T>> GetEnumerator()
        {
            yield break;
        }

        public bool Remove(IExtension<T> item)
        {
            return true;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            yield break;
        }

        /// <summary>
        /// All three enumerators, including this keyed one, end at once, so a foreach over any of
        /// them runs zero times.
        /// </summary>
        IEnumerator<KeyValuePair<System.Guid, IExtension<T>>> IEnumerable<KeyValuePair<System.Guid, IExtension<T>>>.GetEnumerator()
        {
            yield break;
        }
    }
}
