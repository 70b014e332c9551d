/*
 * Presents a PDF dictionary whose values are names as a string-to-string dictionary. Keys and
 * values are converted to names with PdfName.GetOrCreate on the way in and to strings with
 * AsString on the way out, and any value that is not a name reads as null. Keys and Values return
 * live views over the underlying dictionary, and the nested enumerators do the same conversion
 * lazily as they advance. Pair-based Contains and Remove are not supported and throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
    class PdfNameDictionary : PdfDictWrapper, IDictionary<string, string>, ICollection<KeyValuePair<string, string>>
    {
        internal PdfNameDictionary(IPdfDict pdfObject) : base(pdfObject) { }

        internal static PdfNameDictionary Create(EldeRaDocument doc, IPdfDict dict)
        {
            return new PdfNameDictionary(dict);
        }

        /// <summary>
        /// A merge produces a wrapper around a null dictionary.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            return new PdfNameDictionary(null);
        }

        #region IDictionary<string, string> Members

        string IDictionary<string, string>.this[string key]
        {
            get
            {
                // The key is converted to a name first, and null is passed as the fallback value
                // for the lookup.
                return this.m_PdfObject.GetName(PdfName.GetOrCreate(key), null);
            }
            set
            {
                // The string value is stored as a PDF name object, not as a PDF string.
                this.m_PdfObject.Set(PdfName.GetOrCreate(key), (IPdfObject)PdfName.GetOrCreate(value));
            }
        }

        ICollection<string> IDictionary<string, string>.Keys
        {
            get
            {
                // Wraps the live key collection, so later changes to the dictionary show through
                // this view.
                return new PdfNameStringCollection(m_PdfObject.Dict.Keys);
            }
        }

        ICollection<string> IDictionary<string, string>.Values
        {
            get
            {
                // Live view of the value objects; any value that is not a name appears as null in
                // it.
                return new PdfNameCollection(m_PdfObject.Dict.Values);
            }
        }

        int ICollection<KeyValuePair<string, string>>.Count
        {
            // Count comes from the wrapped PDF dictionary and includes entries whose values are
            // not names.
            get { return this.m_PdfObject.Count(); }
        }

        bool ICollection<KeyValuePair<string, string>>.IsReadOnly
        {
            get { return false; }
        }

        void IDictionary<string, string>.Add(string key, string value)
        {
            m_PdfObject.Dict.Add(PdfName.GetOrCreate(key), (IPdfObject)PdfName.GetOrCreate(value));
            // Add goes straight to the inner Dict, so the wrapper's change flag is set here
            // explicitly.
            m_PdfObject.Changed = true;
        }

        void ICollection<KeyValuePair<string, string>>.Add(KeyValuePair<string, string> item)
        {
            ((ICollection<KeyValuePair<PdfName,IPdfObject>>)m_PdfObject.Dict).Add(new KeyValuePair<PdfName, IPdfObject>(PdfName.GetOrCreate(item.Key), (IPdfObject)PdfName.GetOrCreate(item.Value)));
            // As with the keyed Add, both parts are converted to names and the change flag is set
            // explicitly.
            m_PdfObject.Changed = true;
        }

        void ICollection<KeyValuePair<string, string>>.Clear()
        {
            this.m_PdfObject.Clear();
        }
        /// <summary>
        /// Pair lookup throws; use ContainsKey or TryGetValue to test for entries.
        /// </summary>
        bool ICollection<KeyValuePair<string, string>>.Contains(KeyValuePair<string, string> item)
        {
            throw new NotSupportedException();
        }

        bool IDictionary<string, string>.ContainsKey(string key)
        {
            return this.m_PdfObject.Dict.ContainsKey(PdfName.GetOrCreate(key));
        }

        /// <summary>
        /// Writes one pair per entry starting at index, with null for values that are not names, so
        /// the array needs room for every entry from index onward.
        /// </summary>
        void ICollection<KeyValuePair<string, string>>.CopyTo(KeyValuePair<string, string>[] array, int index)
        {
            foreach (var de in m_PdfObject.Dict)
            {
                IPdfName ret = de.Value as IPdfName;
                array[index] = new KeyValuePair<string, string>(de.Key.AsString(), ret?.AsString());
                index++;
            }
        }

        bool IDictionary<string, string>.Remove(string key)
        {
            return this.m_PdfObject.Remove(PdfName.GetOrCreate(key));
        }

        bool ICollection<KeyValuePair<string, string>>.Remove(KeyValuePair<string, string> item)
        {
            throw new NotSupportedException();
        }

        bool IDictionary<string, string>.TryGetValue(string key, out string value)
        {
            return this.m_PdfObject.TryGetName(PdfName.GetOrCreate(key), out value);
        }

        #endregion

        #region IEnumerable<KeyValuePair<string, string>> Members

        IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator()
        {
            // Both enumerators wrap a fresh enumerator of the inner dictionary and convert each
            // pair only when it is reached.
            return new PdfNameDictionaryEnumerator(m_PdfObject.Dict.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new PdfNameDictionaryEnumerator(m_PdfObject.Dict.GetEnumerator());
        }

        #endregion

        /// <summary>
        /// Converts each name-keyed pair to strings as MoveNext advances; Current holds the last
        /// converted pair.
        /// </summary>
        class PdfNameDictionaryEnumerator : IEnumerator<KeyValuePair<string, string>>
        {
            public IEnumerator<KeyValuePair<PdfName, IPdfObject>> Inner;

            public PdfNameDictionaryEnumerator(IEnumerator<KeyValuePair<PdfName, IPdfObject>> items)
            {
                this.Inner = items;
            }

            private KeyValuePair<string, string> m_item;

            public KeyValuePair<string, string> Current
            {
                get { return this.m_item; }
            }

            object IEnumerator.Current
            {
                get { return this.m_item; }
            }

            public void Dispose()
            {
            }

            /// <summary>
            /// Inner.Current is read only when MoveNext returns true; past the end its key is null.
            /// </summary>
            public bool MoveNext()
            {
                bool ret = this.Inner.MoveNext();
                if (!ret)
                    return false;
                var item = this.Inner.Current;
                // A value that is not a name becomes null instead of making the cast fail.
                m_item = new KeyValuePair<string, string>(item.Key.AsString(), (item.Value as IPdfName)?.AsString());
                return ret;
            }

            public void Reset()
            {
                this.Inner.Reset();
                // Reset also clears Current back to the default pair, so no stale pair is seen
                // before the next MoveNext.
                this.m_item = default(KeyValuePair<string, string>);
            }
        }

        /// <summary>
        /// String view over the dictionary's value objects: Add, Contains and Remove convert the
        /// string to a name first, and reads turn values that are not names into null.
        /// </summary>
        class PdfNameCollection : ICollection<string>
        {
            public readonly ICollection<IPdfObject> Items;

            public PdfNameCollection(ICollection<IPdfObject> items)
            {
                this.Items = items;
            }

            #region ICollection<string> Members

            public int Count
            {
                get { return this.Items.Count; }
            }

            public bool IsReadOnly
            {
                // The read-only state follows the wrapped collection.
                get { return this.Items.IsReadOnly; }
            }

            public void Add(string item)
            {
                this.Items.Add(PdfName.GetOrCreate(item));
            }

            public void Clear()
            {
                this.Items.Clear();
            }

            public bool Contains(string item)
            {
                return this.Items.Contains(PdfName.GetOrCreate(item));
            }

            public void CopyTo(string[] array, int arrayIndex)
            {
                foreach (var item in this.Items)
                {
                    // Values that are not names are copied as null, so each value keeps its
                    // position relative to the wrapped collection.
                    if (item is IPdfName)
                        array[arrayIndex] = ((IPdfName)item).AsString();
                    else
                        array[arrayIndex] = null;
                    arrayIndex++;
                }
            }

            public bool Remove(string item)
            {
                return this.Items.Remove(PdfName.GetOrCreate(item));
            }

            #endregion

            #region IEnumerable<string> Members

            public IEnumerator<string> GetEnumerator()
            {
                return new PdfNameCollectionEnumerator(this.Items.GetEnumerator());
            }

            #endregion

            #region IEnumerable Members

            IEnumerator IEnumerable.GetEnumerator()
            {
                return new PdfNameCollectionEnumerator(this.Items.GetEnumerator());
            }

            #endregion

            /// <summary>
            /// Enumerator over the value objects that exposes each one in its string form.
            /// </summary>
            private class PdfNameCollectionEnumerator : IEnumerator<string>
            {
                public readonly IEnumerator<IPdfObject> Enumerator;

                public PdfNameCollectionEnumerator(IEnumerator<IPdfObject> items)
                {
                    this.Enumerator = items;
                }

                #region IEnumerator<string> Members

                public string Current
                {
                    get;
                    private set;
                }

                #endregion

                #region IDisposable Members

                public void Dispose()
                {
                }

                #endregion

                #region IEnumerator Members

                object IEnumerator.Current
                {
                    get { return this.Current; }
                }

                public bool MoveNext()
                {
                    bool ret = this.Enumerator.MoveNext();
                    IPdfName item = this.Enumerator.Current as IPdfName;
                    this.Current = item == null ? null : item.AsString();
                    return ret;
                }

                public void Reset()
                {
                    this.Enumerator.Reset();
                    // Reset also clears Current, so it reads null until the next MoveNext.
                    this.Current = null;
                }

                #endregion
            }
        }
    }
}
