/*
 * Keeps a string-to-string map for a ThemeFontCollection. Every public change checks the owning
 * document's read-only flag, rejects blank keys and values, updates an inner Dictionary, and then
 * calls the theme FontScheme's LoadFontNames so that its cached resolved names are rebuilt. Reads
 * go straight to the inner dictionary and trigger nothing. AddIfAbsent is the quiet path: it skips
 * blank input and keys that already exist, and it does no read-only check and no reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class FontNameDictionary : IDictionary<string, string>
    {
        /// <summary>
        /// Used for the read-only check and to reach Document.Document.Theme.FontScheme, which is
        /// reloaded after each change.
        /// </summary>
        private readonly ThemeFontCollection owner;
        private readonly Dictionary<string, string> data = new Dictionary<string, string>();

        internal FontNameDictionary(ThemeFontCollection owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Copies the source's entries into a new inner dictionary under a new owner. The source's
        /// keys come from a dictionary, so Add cannot hit a duplicate, and this path does not
        /// reload names.
        /// </summary>
        internal FontNameDictionary(ThemeFontCollection owner, FontNameDictionary source) : this(owner)
        {
            foreach (KeyValuePair<string, string> entry in source)
            {
                this.data.Add(entry.Key, entry.Value);
            }
        }

        #region IDictionary imp

        /// <summary>
        /// Read from the owning document on every call, so the same instance can go from writable
        /// to read-only.
        /// </summary>
        public bool IsReadOnly => owner.Document.Document.IsReadOnly;

        public string this[string key]
        {
            get
            {
                // A missing key throws KeyNotFoundException and a null key throws
                // ArgumentNullException, as with Dictionary.
                return data[key];
            }
            set
            {
                if (IsReadOnly) throw new InReadingModeException();
                // Null, empty and whitespace-only strings are all rejected, and each of them
                // raises ArgumentNullException.
                if (string.IsNullOrWhiteSpace(key))
                    throw new ArgumentNullException("key");
                if (string.IsNullOrWhiteSpace(value))
                    throw new ArgumentNullException("value");
                string oldValue;
                // Writing the value that is already stored returns before the reload. For example,
                // setting "k" to "A" when "k" already maps to "A" leaves the FontScheme cache
                // untouched.
                if (data.TryGetValue(key, out oldValue) && oldValue == value)
                    return;
                data[key] = value;

                // Rebuilds all eight cached theme font names, not only the name that depends on
                // this key.
                owner.Document.Document.Theme.FontScheme.LoadFontNames();
            }
        }

        public ICollection<string> Keys
        {
            get
            {
                return data.Keys;
            }
        }

        public ICollection<string> Values
        {
            get
            {
                return data.Values;
            }
        }

        public int Count
        {
            get
            {
                return data.Count;
            }
        }

        public void Add(string key, string value)
        {
            if (IsReadOnly) throw new InReadingModeException();
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException("key");
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentNullException("value");
            // A duplicate key throws ArgumentException here, before the reload, so the cache is
            // not rebuilt.
            data.Add(key, value);

            owner.Document.Document.Theme.FontScheme.LoadFontNames();
        }

        public void Clear()
        {
            if (IsReadOnly) throw new InReadingModeException();
            // The reload runs even if the dictionary was already empty.
            data.Clear();
            owner.Document.Document.Theme.FontScheme.LoadFontNames();
        }

        public bool ContainsKey(string key)
        {
            return data.ContainsKey(key);
        }

        /// <summary>
        /// The key is not checked for blank text. A null key throws from Dictionary.Remove, and the
        /// reload runs only when an entry was actually removed.
        /// </summary>
        public bool Remove(string key)
        {
            if (IsReadOnly) throw new InReadingModeException();

            bool ret = data.Remove(key);
            if (ret)
                owner.Document.Document.Theme.FontScheme.LoadFontNames();
            return ret;
        }

        public bool TryGetValue(string key, out string value)
        {
            return data.TryGetValue(key, out value);
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return data.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return data.GetEnumerator();
        }

        /// <summary>
        /// Applies the same checks as Add(key, value), but reports the parameter names "Key" and
        /// "Value".
        /// </summary>
        void ICollection<KeyValuePair<string, string>>.Add(KeyValuePair<string, string> item)
        {
            if (IsReadOnly) throw new InReadingModeException();
            if (string.IsNullOrWhiteSpace(item.Key))
                throw new ArgumentNullException("Key");
            if (string.IsNullOrWhiteSpace(item.Value))
                throw new ArgumentNullException("Value");
            ((ICollection<KeyValuePair<string, string>>)data).Add(item);
            owner.Document.Document.Theme.FontScheme.LoadFontNames();
        }

        bool ICollection<KeyValuePair<string, string>>.Contains(KeyValuePair<string, string> item)
        {
            return ((ICollection<KeyValuePair<string, string>>)data).Contains(item);
        }

        void ICollection<KeyValuePair<string, string>>.CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, string>>)data).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes the entry only when both the key and the value match the stored pair.
        /// </summary>
        bool ICollection<KeyValuePair<string, string>>.Remove(KeyValuePair<string, string> item)
        {
            if (IsReadOnly) throw new InReadingModeException();
            bool ret = ((ICollection<KeyValuePair<string, string>>)data).Remove(item);
            if (ret)
                owner.Document.Document.Theme.FontScheme.LoadFontNames();
            return ret;
        }
        #endregion IDictionary imp

        /// <summary>
        /// Used to fill in entries without the reload that Add performs: blank arguments and
        /// existing keys are ignored silently instead of throwing.
        /// </summary>
        internal void AddIfAbsent(string typeface, string panose)
        {
            if (string.IsNullOrWhiteSpace(typeface))
                return;
            if (string.IsNullOrWhiteSpace(panose))
                return;

            if (ContainsKey(typeface))
                return;
            data.Add(typeface, panose);
        }
    }
}
