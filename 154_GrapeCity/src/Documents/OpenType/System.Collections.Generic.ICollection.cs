/*
 * Presents a collection of PdfName values as a collection of strings, converting on each call
 * instead of storing strings. Add, Contains and Remove turn the string into a PdfName with
 * PdfName.GetOrCreate and pass it to the wrapped collection, while CopyTo and enumeration turn
 * each name back with AsString. Count, IsReadOnly and Clear pass straight through, so a change
 * made through either view shows in the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    class PdfNameStringCollection : ICollection<string>
    {

        public readonly ICollection<PdfName> PdfNames;

        public PdfNameStringCollection(ICollection<PdfName> a)
        {
            PdfNames = a;
        }

        public int Count => PdfNames.Count;

        public bool IsReadOnly => PdfNames.IsReadOnly;

        public void Add(string item)
        {
            PdfNames.Add(PdfName.GetOrCreate(item));

        }

        public void Clear()
        {
            PdfNames.Clear();
        }

        public bool Contains(string item)
        {
            return PdfNames.Contains(PdfName.GetOrCreate(item));
        }

        public void CopyTo(string[] array, int arrayIndex)
        {
            foreach (PdfName item in PdfNames)
            {
                // Items are written in the wrapped collection's order starting at arrayIndex, so
                // three names with arrayIndex 2 fill slots 2, 3 and 4.
                array[arrayIndex] = item.AsString();
                arrayIndex++;
            }
        }

        public bool Remove(string item)
        {
            return PdfNames.Remove(PdfName.GetOrCreate(item));
        }

        /// <returns>An enumerator that iterates through the collection.</returns>
        public IEnumerator<string> GetEnumerator()
        {
            return new PdfNameStringEnumerator(PdfNames.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new PdfNameStringEnumerator(PdfNames.GetEnumerator());
        }


        /// <summary>
        /// Converts one name per MoveNext, so nothing is converted ahead of use.
        /// </summary>
        class PdfNameStringEnumerator : IEnumerator<string>
        {

            public readonly IEnumerator<PdfName> InnerEnumerator;

            public PdfNameStringEnumerator(IEnumerator<PdfName> a)
            {
                InnerEnumerator = a;
            }

            public string Current { private set; get; }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                var ret = InnerEnumerator.MoveNext();
                var c = InnerEnumerator.Current;
                // A null name becomes a null string rather than failing in AsString.
                this.Current = c == null ? null : c.AsString();
                return ret;
            }

            public void Reset()
            {
                InnerEnumerator.Reset();
                // Current reads null after Reset until the next MoveNext.
                this.Current = null;
            }
        }

    }
}
