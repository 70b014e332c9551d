/*
 * Keeps the ordered headers of a MIME part in an untyped ArrayList and looks them up by position,
 * by header name or by full header text. Name lookups always ignore case and return the first
 * match; full-header lookups compare with Header.ToString() and let the caller choose case
 * handling. MimePart and MimeMultipart find, update and remove their named headers through it, and
 * ToString joins the headers in insertion order.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Rendering.IO.Mht
{
    internal class HeaderList : IEnumerable, ICollection
    {
        private ArrayList headers = new ArrayList();

        public HeaderList()
        {
        }

        public HeaderList(Header header)
        {
            this.headers.Add((object)header);
        }

        /// <summary>
        /// Null entries are skipped; a null array throws when foreach starts.
        /// </summary>
        public HeaderList(Header[] headers)
        {
            foreach (Header header in headers)
            {
                if (header != null)
                    this.headers.Add((object)header);
            }
        }

        public HeaderList(HeaderList headers)
        {
            foreach (Header header in headers)
            {
                if (header != null)
                    this.headers.Add((object)header);
            }
        }

        public void Clear()
        {
            this.headers.Clear();
        }

        public int Count => this.headers.Count;

        public Header this[int index]
        {
            get => (Header)this.headers[index];
            set => this.headers[index] = (object)value;
        }

        public Header this[string headerName]
        {
            get
            {
                IEnumerator enumerator = this.headers.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        // The true argument ignores case, so "content-type" finds a "Content-Type"
                        // header; the first match wins, and null is returned when nothing matches.
                        if (string.Compare(((Header)enumerator.Current).Name, headerName, true) == 0)
                            return (Header)enumerator.Current;
                    }
                }
                finally
                {
                    if (enumerator is IDisposable disposable)
                        disposable.Dispose();
                }
                return (Header)null;
            }
        }

        public IEnumerator GetEnumerator() => this.headers.GetEnumerator();

        /// <summary>
        /// Unlike Add(Header[]), this adds without a null check and returns the new item's index,
        /// not the new Count.
        /// </summary>
        public int Add(Header header) => this.headers.Add((object)header);

        public int Add(Header[] headers)
        {
            foreach (Header header in headers)
            {
                if (header != null)
                    this.headers.Add((object)header);
            }
            return this.headers.Count;
        }

        public int IndexOf(Header header) => this.headers.IndexOf((object)header);

        /// <summary>
        /// Returns the position of the first header whose full text matches; null or empty input
        /// gives -1 without scanning.
        /// </summary>
        public int IndexOf(string fullHeader, bool ignoreCase)
        {
            if (fullHeader == null || fullHeader == "")
                return -1;
            int num = 0;
            foreach (Header header in this)
            {
                if (string.Compare(fullHeader, header.ToString(), ignoreCase) == 0)
                    return num;
                ++num;
            }
            return -1;
        }

        public void Remove(Header header) => this.headers.Remove((object)header);

        /// <summary>
        /// Out-of-range indexes, including -1 from a failed IndexOf, are ignored rather than
        /// throwing, so Remove(string, bool) can pass a miss straight through.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (index < 0 || index >= this.headers.Count)
                return;
            this.headers.RemoveAt(index);
        }

        public bool Exists(string fullHeader, bool ignoreCase)
        {
            if (fullHeader == null || fullHeader == "")
                return false;
            foreach (object header in this)
            {
                if (string.Compare(((Header)header).ToString(), fullHeader, ignoreCase) == 0)
                    return true;
            }
            return false;
        }

        public bool Exists(Header header) => this.headers.Contains((object)header);

        /// <summary>
        /// Matches are collected first and removed afterwards, because removing from the ArrayList
        /// while enumerating it would make the enumerator throw.
        /// </summary>
        public void RemoveAll(string name, bool ignoreCase)
        {
            ArrayList arrayList = new ArrayList();
            foreach (Header header in this)
            {
                if (string.Compare(name, header.Name, ignoreCase) == 0)
                    arrayList.Add((object)header);
            }
            foreach (Header header in arrayList)
                this.headers.Remove((object)header);
        }

        /// <summary>
        /// Removes only the first header whose full text matches.
        /// </summary>
        public void Remove(string fullHeader, bool ignoreCase) => this.RemoveAt(this.IndexOf(fullHeader, ignoreCase));

        public override string ToString()
        {
            string str = "";
            // Headers are concatenated with no separator, in list order.
            foreach (Header header in this)
                str += header.ToString();
            return str;
        }

        /// <summary>
        /// CopyTo, IsSynchronized and SyncRoot pass through to the inner ArrayList to meet
        /// ICollection.
        /// </summary>
        public void CopyTo(Array array, int index) => this.headers.CopyTo(array, index);

        public bool IsSynchronized => this.headers.IsSynchronized;

        public object SyncRoot => this.headers.SyncRoot;
    }
}
