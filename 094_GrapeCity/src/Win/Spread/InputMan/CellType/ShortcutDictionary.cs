using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Represents a collection of keys and properties related to shortcut keys.
    /// </summary>
    [Serializable()]
    [ListBindable(false)]
    public class ShortcutDictionary : IDictionary<Keys, string>, ICloneable, ICollection, IKeyValueList
    {
        /// <summary>
        /// Method names that GetAllActionMethods leaves out when its checkBlackList argument is
        /// true; the match is exact and case-sensitive.
        /// </summary>
        private static readonly string[] Blacklist = {
            "AboutBox", "BringToFront", "CreateControl", "Dispose",
            "Hide", "Invalidate", "PerformLayout", "Refresh", "ResetBackColor",
            "ResetBindings", "ResetCursor", "ResetFont", "ResetForeColor",
            "ResetImeMode", "ResetRightToLeft", "ResetText", "ResumeLayout",
            "SendToBack", "Show", "SuspendLayout", "Update",
            "NextFieldThenControl", "PreviousFieldThenControl",
            "ResetDisabledBackColor", "ResetDisabledForeColor", "ResetSingleBorderColor",
            "BeginUpdate", "EndUpdate"
        };

        /// <summary>
        /// The Type is not serialized; after deserialization the editor type is recovered from
        /// _typeName through the Type property.
        /// </summary>
        [NonSerialized]
        private Type _type;

        private string _typeName;
        private Dictionary<Keys, string> _items = new Dictionary<Keys, string>();
        private List<string> _allMethods;

        internal ShortcutDictionary()
        {
        }

        /// <summary>
        /// A null type gives an empty type name, which turns off action-name validation in Add and
        /// the indexer.
        /// </summary>
        internal ShortcutDictionary(Type type)
        {
            _typeName = type == null ? string.Empty : type.Name;
        }

        /// <summary>
        /// Built once on first use and cached. It is filled with checkBlackList false, so
        /// blacklisted names still count as valid actions. Reading it when Type is null fails in
        /// GetAllActionMethods, so callers check TypeName first.
        /// </summary>
        internal List<string> AllMethods
        {
            get
            {
                if (_allMethods == null)
                {
                    _allMethods = new List<string>();
                    MethodInfo[] methods = GetAllActionMethods(Type, false);
                    foreach (MethodInfo method in methods)
                    {
                        _allMethods.Add(method.Name);
                    }
                }

                return _allMethods;
            }
        }

        /// <summary>
        /// Fills _typeName from _type only when the name is still null, so a name set in the
        /// constructor wins.
        /// </summary>
        private string TypeName
        {
            get
            {
                if (_type != null && _typeName == null)
                    _typeName = _type.Name;

                return _typeName;
            }
        }

        /// <summary>
        /// Maps the stored name back to one of the known editing-control types; any other name,
        /// including an empty one, gives null.
        /// </summary>
        internal Type Type
        {
            get
            {
                switch (TypeName)
                {
                    case nameof(GcDateTimeEditingControl):
                        return typeof(GcDateTimeEditingControl);
                    case nameof(GcNumberEditingControl):
                        return typeof(GcNumberEditingControl);
                    case nameof(GcTextBoxEditingControl):
                        return typeof(GcTextBoxEditingControl);
                    case nameof(GcComboBoxEditingControl):
                        return typeof(GcComboBoxEditingControl);
                    case nameof(GcMaskEditingControl):
                        return typeof(GcMaskEditingControl);
                    case nameof(GcTimeSpanEditingControl):
                        return typeof(GcTimeSpanEditingControl);
                    case nameof(GcCharMaskEditingControl):
                        return typeof(GcCharMaskEditingControl);
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// An action is a public instance method with no parameters that returns void. Inherited
        /// public methods are included. For example, Control.Refresh qualifies unless the blacklist
        /// is applied.
        /// </summary>
        internal static MethodInfo[] GetAllActionMethods(Type type, bool checkBlackList)
        {
            BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public;
            MethodInfo[] allMethods = type.GetMethods(bindingFlags);
            List<MethodInfo> ret = new List<MethodInfo>();
            foreach (MethodInfo info in allMethods)
            {
                if (info.GetParameters().Length == 0 && info.ReturnType == typeof(void))
                {
                    if (!checkBlackList || !ContainsInBlackList(info.Name))
                        ret.Add(info);
                }
            }

            return ret.ToArray();
        }
         
        private static bool ContainsInBlackList(string methodName)
        {
            foreach (string str in Blacklist)
            {
                if (str == methodName)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Adds a command to the dictionary.
        /// </summary>
        /// <param name="key">The selected key as a System.Windows.Forms.Keys.</param>
        /// <param name="value">The system values as a string.</param>
        public void Add(Keys key, string value)
        {
            // Adding a key that is already present throws rather than overwriting; use the indexer
            // to replace an action.
            if (_items.ContainsKey(key))
            {
                throw new Exception();
            }

            if (value == null)
            {
                throw new Exception();
            }

            // Validation happens only when a type name is set. An untyped dictionary accepts any
            // non-null string.
            if (!string.IsNullOrEmpty(TypeName) && !AllMethods.Contains(value))
            {
                throw new Exception();
            }

            _items.Add(key, value);
        }

        /// <summary>
        /// Initializes the dictionary.
        /// </summary>
        /// <param name="entries">A list of ShortcutDictionaryEntry objects to initialize the dictionary</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddRange(ShortcutDictionaryEntry[] entries)
        {
            if (entries == null)
            {
                throw new Exception();
            }

            // Entries are added one at a time, so a failure partway leaves the earlier entries in
            // the dictionary.
            foreach (ShortcutDictionaryEntry entry in entries)
            {
                if (entry == null)
                {
                    throw new Exception();
                }

                this.Add(entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// Determines whether the dictionary contains an element with the specified key.
        /// </summary>
        /// <param name="key">The shortcut keys whose value to get.</param>
        public bool ContainsKey(Keys key)
        {
            return _items.ContainsKey(key);
        }

        /// <summary>
        /// Gets a collection containing the keys in the <see cref="ShortcutDictionary"/>.
        /// </summary>
        public ICollection<Keys> Keys
        {
            get { return _items.Keys; }
        }

        /// <summary>
        /// Removes the element with the specified key from the dictionary.
        /// </summary>
        /// <param name="key">The specified key as a System.Windows.Forms.Keys.</param>
        public bool Remove(Keys key)
        {
            return _items.Remove(key);
        }

        /// <summary>
        /// Gets the value associated with the specified key, if the key exists in the dictionary.
        /// </summary>
        /// <param name="key">The key whose value to get.</param>
        /// <param name="value">When this method returns, contains the value associated with the specified key, if the key is found; otherwise, the default value for the type of the value parameter. This parameter is passed uninitialized.</param>
        public bool TryGetValue(Keys key, out string value)
        {
            return _items.TryGetValue(key, out value);
        }

        /// <summary>
        /// Clears the dictionary.
        /// </summary>
        public void Clear()
        {
            _items.Clear();
        }

        /// <summary>
        /// Gets a collection containing the values in the <see cref="ShortcutDictionary"/>.
        /// </summary>
        public ICollection<string> Values
        {
            get { return _items.Values; }
        }

        /// <summary>
        /// Gets or sets the action assigned to the specified key.
        /// </summary>
        /// <param name="key">The key of the element system value to find.</param>
        public string this[Keys key]
        {
            get
            {
                return _items[key];
            }
            set
            {
                if (value == null)
                {
                    throw new Exception();
                }

                string typeName = TypeName;

                // The same null and action-name rules as Add, but an existing key is overwritten
                // instead of rejected.
                if (!string.IsNullOrEmpty(typeName) && !AllMethods.Contains(value))
                {
                    throw new Exception();
                }

                _items[key] = value;
            }
        }

        /// <summary>
        /// Gets the number of items in the <see cref="ShortcutDictionary"/>. This property is read-only.
        /// </summary>
        public int Count
        {
            get { return _items.Count; }
        }

        void ICollection<KeyValuePair<Keys, string>>.Add(KeyValuePair<Keys, string> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<Keys, string>>.Contains(KeyValuePair<Keys, string> item)
        {
            return ((ICollection<KeyValuePair<Keys, string>>)_items).Contains(item);
        }

        void ICollection<KeyValuePair<Keys, string>>.CopyTo(KeyValuePair<Keys, string>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<Keys, string>>)_items).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<Keys, string>>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<KeyValuePair<Keys, string>>.Remove(KeyValuePair<Keys, string> item)
        {
            // Removes the pair only when both the key and the value match, not the key alone.
            if (((ICollection<KeyValuePair<Keys, string>>)this).Contains(item))
            {
                this.Remove(item.Key);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        public IEnumerator<KeyValuePair<Keys, string>> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator yields ShortcutDictionaryEntry objects, while the generic one
        /// yields KeyValuePair values. Consumers going through IEnumerable see the entry type.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (Keys key in this._items.Keys)
            {
                yield return new ShortcutDictionaryEntry(key, this[key]);
            }
        }

        #region ICollection メンバ

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)_items).IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)_items).SyncRoot; }
        }

        #endregion

        #region ICloneable メンバ

        /// <summary>
        /// Creates a copy of this <see cref="ShortcutDictionary"/>.
        /// </summary>
        public object Clone()
        {
            // The copy is rebuilt through Add, so every entry is validated again against the type.
            // Entries stored while the dictionary was untyped can throw here if Type now resolves.
            ShortcutDictionary result = new ShortcutDictionary(Type);
            foreach (KeyValuePair<Keys, string> d in this)
            {
                result.Add(d.Key, d.Value);
            }

            return result;
        }

        #endregion

        #region IKeyValueList メンバ

        int IKeyValueList.Count
        {
            get { return this.Count; }
        }

        /// <summary>
        /// Turns text such as "Ctrl+C" into a Keys value with KeysConverter. Text that cannot be
        /// parsed throws.
        /// </summary>
        private Keys ConvertFromString(string key)
        {
            KeysConverter converter = new KeysConverter();
            return (Keys)converter.ConvertFromString(key);
        }

        void IKeyValueList.Add(string key, object value)
        {
            Keys k = this.ConvertFromString(key);
            // A value that is not a string becomes null through the as cast, so Add rejects it.
            this.Add(k, value as string);
        }

        object IKeyValueList.this[string key]
        {
            get
            {
                Keys k = this.ConvertFromString(key);
                return this[k];
            }
        }

        /// <summary>
        /// Key names are produced by the same KeysConverter, so they round-trip through
        /// ConvertFromString.
        /// </summary>
        string[] IKeyValueList.Keys
        {
            get
            {
                KeysConverter converter = new KeysConverter();
                List<string> buffer = new List<string>();
                foreach (Keys k in this.Keys)
                {
                    buffer.Add(converter.ConvertToString(k));
                }

                return buffer.ToArray();
            }
        }

        #endregion
    }
}
