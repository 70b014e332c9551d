/*
 * Wraps a dictionary and a list so that every write first checks the owning document's read-only
 * flag and throws InReadingModeException when it is set. A write that changes the contents then
 * raises a modified flag, which the owner reads and resets through IsModified. The list version
 * also keeps its count within a range. It is pre-filled to its minimum from a factory, and adds
 * past the maximum or removals below the minimum throw ArgumentException. Copy constructors
 * rebuild the contents through a caller-supplied copy function and carry the modified flag over.
 * The attribute classes and the marker class hold no logic beyond storing a name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class DocumentDictionary<T0, T1> : IDictionary<T0, T1>
    {
        readonly DocumentBase _doc;
        /// <summary>
        /// Backing store for all reads and writes; reads pass straight through with no read-only
        /// check.
        /// </summary>
        IDictionary<T0, T1> _src = new Dictionary<T0, T1>();
        /// <summary>
        /// Set by each successful write and cleared only through the IsModified setter.
        /// </summary>
        bool _changed;

        internal DocumentDictionary(DocumentBase doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// Each source pair goes through copy before Add, so if copy maps two pairs to the same
        /// key, Add throws ArgumentException.
        /// </summary>
        internal DocumentDictionary(DocumentBase doc, DocumentDictionary<T0, T1> src, Func<KeyValuePair<T0, T1>, KeyValuePair<T0, T1>> copy)
        {
            _doc = doc;
            _changed = src._changed;
            foreach (var pair in src)
            {
                _src.Add(copy(pair));
            }
        }

        public DocumentBase Document => _doc;

        /// <summary>
        /// Read from the document on every call rather than cached, so write checks follow the
        /// document's current mode.
        /// </summary>
        public bool IsReadOnly => Document.Document.IsReadOnly;

        public ICollection<T0> Keys => _src.Keys;
        public ICollection<T1> Values => _src.Values;

        public int Count => _src.Count;

        //IEnumerable
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _src.GetEnumerator();
        }
        // IDictionary
        public IEnumerator<KeyValuePair<T0, T1>> GetEnumerator()
        {
            return _src.GetEnumerator();
        }

        public bool TryGetValue(T0 key, out T1 value)
        {
            return _src.TryGetValue(key, out value);
        }

        public bool ContainsKey(T0 key)
        {
            return _src.ContainsKey(key);
        }

        public T1 this[T0 key]
        {
            get
            {
                return _src[key];
            }
            set
            {
                CheckIsReadOnly();
                _src[key] = value;
                _changed = true;
            }
        }

        public void Add(T0 key, T1 value)
        {
            CheckIsReadOnly();
            _src.Add(key, value);
            _changed = true;
        }

        public bool Remove(T0 key)
        {
            CheckIsReadOnly();
            // Tested first so that removing an absent key returns false and leaves IsModified
            // unchanged.
            if (!ContainsKey(key))
                return false;
            _changed = true;
            return _src.Remove(key);
        }

        public void Clear()
        {
            CheckIsReadOnly();
            // Clearing an already empty dictionary does not count as a change.
            if (_src.Count == 0)
                return;
            _src.Clear();
            _changed = true;
        }

        void ICollection<KeyValuePair<T0, T1>>.Add(KeyValuePair<T0, T1> pair)
        {
            CheckIsReadOnly();
            _src.Add(pair);
            _changed = true;
        }

        bool ICollection<KeyValuePair<T0, T1>>.Contains(KeyValuePair<T0, T1> pair)
        {
            return _src.Contains(pair);
        }

        void ICollection<KeyValuePair<T0, T1>>.CopyTo(KeyValuePair<T0, T1>[] arr, int i)
        {
            _src.CopyTo(arr, i);
        }

        bool ICollection<KeyValuePair<T0, T1>>.Remove(KeyValuePair<T0, T1> pair)
        {
            CheckIsReadOnly();
            if (!_src.Contains(pair))
                return false;
            _changed = true;
            return _src.Remove(pair);
        }
        internal bool IsModified
        {
            get
            {
                return _changed;
            }
            set
            {
                _changed = value;
            }
        }

        void CheckIsReadOnly()
        {
            if (IsReadOnly)
                throw new InReadingModeException();
        }
    }
    
    internal class FixedList<T0> : IList<T0>
    {
        readonly DocumentBase _doc;
        bool _changed;

        /// <summary>
        /// With max int.MaxValue and min 0, the list has no effective limits and defVal is never
        /// called, so null is accepted.
        /// </summary>
        internal FixedList(DocumentBase doc) : this(doc, int.MaxValue, 0, null)
        {
        }

        readonly List<T0> _src = new List<T0>();
        readonly int _max;
        readonly int _min;

        internal FixedList(DocumentBase doc, int max, int min, Func<T0>? defVal)
        {
            _doc = doc;

            _max = max;
            _min = min;

            // Fills the list to MinCount with fresh values from defVal without setting _changed;
            // for example, min 2 calls the factory twice and starts with Count 2. defVal must be
            // non-null whenever min is above zero.
            if (this.MinCount == 0)
                return;

            for (int i = 0; i < this.MinCount; i++)
            {
                _src.Add(defVal!());
            }
        }

        /// <summary>
        /// Keeps the source's limits, so the copy enforces the same range as the original.
        /// </summary>
        internal FixedList(DocumentBase doc, FixedList<T0> src, Func<T0, T0> copy)
        {
            _doc = doc;

            _max = src.MaxCount;
            _min = src.MinCount;
            _changed = src._changed;

            foreach (var elem in src)
            {
                _src.Add(copy(elem));
            }
        }

        public DocumentBase Document => _doc;

        public bool IsReadOnly => Document.Document.IsReadOnly;

        public int Count => _src.Count;

        public bool Contains(T0 item)
        {
            return _src.Contains(item);
        }

        public void CopyTo(T0[] arr, int i)
        {
            _src.CopyTo(arr, i);
        }

        public IEnumerator<T0> GetEnumerator()
        {
            return _src.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _src.GetEnumerator();
        }

        public int IndexOf(T0 item)
        {
            return _src.IndexOf(item);
        }

        /// <summary>
        /// The setter replaces an element in place, so the count is unchanged and no limit check is
        /// needed.
        /// </summary>
        public virtual T0 this[int index]
        {
            get { return _src[index]; }
            set
            {
                CheckIsReadOnly();
                _src[index] = value;
                _changed = true;
            }
        }

        public virtual void Add(T0 item)
        {
            CheckIsReadOnly();
            // For example, with max 3 and three elements, the fourth Add throws and the list is
            // left unchanged.
            if (Count == MaxCount)
                throw new ArgumentException(string.Format(LocalizedMessages.Message123, MaxCount));
            _src.Add(item);
            _changed = true;
        }

        public virtual void Insert(int index, T0 item)
        {
            CheckIsReadOnly();
            // Insert uses the same cap as Add; an invalid index is rejected by List.Insert only
            // after this check passes.
            if (Count == MaxCount)
                throw new ArgumentException(string.Format(LocalizedMessages.Message123, MaxCount));

            _src.Insert(index, item);
            _changed = true;
        }

        public bool Remove(T0 item)
        {
            CheckIsReadOnly();
            if (!Contains(item))
                return false;
            // Comes after Contains, so an absent item returns false even when the list is at its
            // minimum.
            if (Count == MinCount)
                throw new ArgumentException(string.Format(LocalizedMessages.Message124, MinCount));
            _changed = true;
            return _src.Remove(item);
        }

        public void RemoveAt(int index)
        {
            CheckIsReadOnly();
            // Indexing first makes a bad index throw ArgumentOutOfRangeException before the
            // minimum check can report a count error.
            _ = _src[index];
            if (Count == MinCount)
                throw new ArgumentException(string.Format(LocalizedMessages.Message124, MinCount));
            _src.RemoveAt(index);
            _changed = true;
        }

        public void Clear()
        {
            CheckIsReadOnly();
            if (_src.Count == 0)
                return;
            // A non-empty list with a positive minimum cannot be partly cleared; the whole call
            // throws and nothing is removed.
            if (MinCount > 0)
                throw new ArgumentException(string.Format(LocalizedMessages.Message124, MinCount));
            _src.Clear();
            _changed = true;
        }

        /// <summary>
        /// Lets the owner observe changes and reset the flag once it has handled them.
        /// </summary>
        internal bool IsModified
        {
            get
            {
                return _changed;
            }
            set
            {
                _changed = value;
            }
        }

        internal int MaxCount => _max;
        internal int MinCount => _min;

        void CheckIsReadOnly()
        {
            if (IsReadOnly)
                throw new InReadingModeException();
        }
    }

    internal class NavigationAttribute : Attribute
    {
        public NavigationAttribute()
        {
        }
    }

    internal class CollectionAttribute : Attribute
    {
        public CollectionAttribute()
        {
        }
    }

    /// <summary>
    /// Stores the given name, which is readable through Name and cannot be changed from outside the
    /// class.
    /// </summary>
    internal class MapToAttribute : Attribute
    {
        public MapToAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// Restricted to properties; the other attributes here carry no usage restriction.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal class ApiMemberAttribute : Attribute
    {
        public ApiMemberAttribute()
        {
        }
    }

    internal class DeletedValueMarker
    {
        public DeletedValueMarker()
        {
        }
    }

}
