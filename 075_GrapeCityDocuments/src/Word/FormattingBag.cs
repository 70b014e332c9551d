/*
 * Keeps one formatting object's settings as entries in a string-keyed dictionary owned by an
 * IFormattingSource2 store. Each setting's key is a '#'-joined path of parent key, BaseKey and
 * property name. Reads go through the store's own lookup, unless the bag has a unique key whose
 * UseDirectValues flag entry is stored; then only direct entries count. Writes and removals are
 * repeated under any sync parent roots, keep that flag in step, and raise the store's
 * ISchemeIndexed level. Static helpers build key paths, deep-copy entries and recompute
 * theme-derived RGB values.
 */
namespace GrapeCity.Documents.Word
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using GrapeCity.Documents.Core;
    using CultureInfo = System.Globalization.CultureInfo;

    /// <summary>
    /// Derived bags set their key prefix through BaseKey and the parent key given to the
    /// constructor. A bag sees only the dictionary entries under its own root or its sync parent
    /// roots.
    /// </summary>
    public abstract class FormattingBag
    {
        protected internal const string KeyDelimiter = "#";
        /// <summary>
        /// Joins a root and a child with the delimiter: root '#Font' and child 'Bold' give
        /// '#Font#Bold'. An empty root gives a leading '#'.
        /// </summary>
        protected internal const string KeyFormat = "{0}#{1}";

        /// <summary>
        /// Each sync base key followed by '#' and BaseKey, or null when no sync keys were given. It
        /// is only exposed through SyncBaseKeys here.
        /// </summary>
        private readonly string[] _syncBaseKeys;
        private readonly IFormattingSource2 _formatting;
        /// <summary>
        /// Prefix placed before BaseKey in every key; it is empty for a bag that is its own store.
        /// </summary>
        private string _parentKey;
        /// <summary>
        /// Holds '#' plus each sync base key. Values written or removed under this bag's own root
        /// are repeated under each of these roots, and keys under them also count as this bag's
        /// keys.
        /// </summary>
        private string[] _syncParentKeys;
        /// <summary>
        /// Prefix of the keys that may switch to direct-only reads; null turns that mode off. It is
        /// set only by the syncParentKey constructor or by FormattingKey.
        /// </summary>
        private string _uniqueKey;

        /// <summary>
        /// For a store that is also its own bag. The instance must implement IFormattingSource2, or
        /// construction fails with InvalidCastException. No sync keys or unique key are set.
        /// </summary>
        internal FormattingBag()
        {
            _parentKey = string.Empty;
            _formatting = this as IFormattingSource2;
            if (_formatting == null) throw new InvalidCastException("To use this constructor the class must implament IFormatting interface.");
        }

        internal FormattingBag(IFormattingSource2 formatting, string parentKey) : this(formatting, parentKey, null, null)
        {
        }

        internal FormattingBag(IFormattingSource2 formatting, string parentKey, string syncParentKey) : this(formatting, parentKey, syncParentKey, null)
        {
        }

        internal FormattingBag(IFormattingSource2 formatting, string parentKey, string[] syncBaseKeys) : this(formatting, parentKey, null, syncBaseKeys)
        {
        }

        /// <summary>
        /// syncParentKey becomes the unique key, not a sync parent. With syncBaseKeys ['Style'] and
        /// BaseKey 'Font', _syncBaseKeys becomes ['Style#Font'] and _syncParentKeys becomes
        /// ['#Style']. A null array leaves both fields null.
        /// </summary>
        private FormattingBag(IFormattingSource2 formatting, string parentKey, string syncParentKey, params string[] syncBaseKeys)
        {
            _formatting = formatting;
            _parentKey = parentKey;
            _uniqueKey = syncParentKey;
            _syncBaseKeys = ConcateKeys(syncBaseKeys, BaseKey);
            _syncParentKeys = ConcateKeys(string.Empty, syncBaseKeys);
        }

        /// <summary>
        /// Removes every entry under this bag's root or its sync parent roots. The keys are copied
        /// first, because removing entries while enumerating the dictionary would throw. The flag
        /// cleanup and the level bump run only when something was actually removed.
        /// </summary>
        public virtual void ClearFormatting()
        {
            bool changed = false;

            string[] keys = _formatting.DirectFormatting.Keys.ToArray();
            foreach (string key in keys)
            {
                if (IsMyKey(key))
                {
                    changed = true;
                    _formatting.RemoveDirectFormatting(key);
                }
            }

            if (changed)
            {
                this.TryRemoveUseDirectValues();
                this.UpdateVersion();
            }
        }

        /// <summary>
        /// Example: 'Font' becomes '#Font#'.
        /// </summary>
        internal static string WrapKey(string input)
        {
            return KeyDelimiter + input + KeyDelimiter;
        }

        /// <summary>
        /// Joins path parts so that each part starts with exactly one delimiter. A part that
        /// already starts with '#', or that follows a part ending with '#', is appended unchanged.
        /// ['Font','FillFormat'] gives '#Font#FillFormat', and ['#a#','b'] gives '#a#b'.
        /// </summary>
        internal static string JoinKeyPath(params string[] keys)
        {
            bool previousEndsWithSharp = false;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (var key in keys)
            {
                if (previousEndsWithSharp)
                {
                    builder.Append(key);
                }
                else if (key.StartsWith(KeyDelimiter))
                {
                    builder.Append(key);
                }
                else
                {
                    builder.Append(KeyDelimiter + key);
                }

                previousEndsWithSharp = key.EndsWith(KeyDelimiter);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Recomputes stored RGB values for colors that refer to a theme color listed in
        /// themeColorIdsToUpdate. Only entries that already have an RGB sibling are updated; no new
        /// entries are added.
        /// </summary>
        internal static void ResolveThemeColors(IFormattingSource2 formatting, Settings settings, HashSet<ThemeColorId> themeColorIdsToUpdate)
        {
            var props = formatting.DirectFormatting;
            const string thcTag = "ThemeColor";
            string thcSuffix = "#WordColor#" + thcTag;
            // The keys are copied because SetDirectFormatting below writes into the same
            // dictionary during the loop.
            var keys = props.Keys.ToArray();
            foreach (var key in keys)
            {
                if (key.EndsWith(thcSuffix))
                {
                    var themeColorId = (ThemeColorId)props[key];
                    if (themeColorIdsToUpdate.Contains(themeColorId))
                    {
                        // Cutting 'ThemeColor' keeps the trailing delimiter.
                        // '#Font#Color#WordColor#ThemeColor' gives the base
                        // '#Font#Color#WordColor#' and the RGB key '#Font#Color#WordColor#RGB'.
                        var keyBase = key.Substring(0, key.Length - thcTag.Length);
                        var rgbKey = keyBase + "RGB";
                        if (props.ContainsKey(rgbKey))
                        {
                            var shadeKey = keyBase + "ThemeShade";
                            var tintKey = keyBase + "ThemeTint";
                            var rgb = settings.GetThemeColor((ThemeColorId)props[key]).ResolveRgb();
                            // A shade takes precedence. A tint is applied only when no shade entry
                            // exists, so the two are never combined.
                            if (props.ContainsKey(shadeKey))
                            {
                                rgb = HslColor.Darken(rgb, (byte)props[shadeKey]);
                            }
                            else if (props.ContainsKey(tintKey))
                            {
                                rgb = HslColor.Lighten(rgb, (byte)props[tintKey]);
                            }

                            formatting.SetDirectFormatting(rgbKey, rgb);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies one entry and duplicates the mutable value kinds listed below, so the two
        /// dictionaries don't share them. Any other value, including other reference types, is
        /// shared as is. The key must exist in from, or the indexer throws KeyNotFoundException.
        /// </summary>
        internal static void CopyFormattingEntry(Dictionary<string, object> from, Dictionary<string, object> to, string key)
        {
            var value = from[key];
            var boxEx = value as AdjustValueCollection;
            if (boxEx != null)
            {
                to[key] = boxEx.Clone();
            }
            else if (value is List<AdjustValueCollection> boxExList)
            {
                // Null elements stay null through the conditional Clone.
                to[key] = boxExList.Select(x => x?.Clone()).ToList();
            }
            else if (value is Dictionary<string, AdjustValueCollection> dicBoxEx)
            {
                to[key] = dicBoxEx.ToDictionary(x => x.Key, x => x.Value?.Clone());
            }
            else if (value is PointF pointF)
            {
                to[key] = new PointF(pointF.X, pointF.Y);
            }
            else if (value is List<PointF> pointFs)
            {
                to[key] = pointFs.Select(c => new PointF(c.X, c.Y)).ToList();
            }
            else if (value is List<Guid> guids)
            {
                to[key] = guids.ToList();
            }
            else if (value is Uri uri)
            {
                // Rebuilt from OriginalString, so the copy keeps the text as written, whether
                // relative or absolute.
                to[key] = new Uri(uri.OriginalString, UriKind.RelativeOrAbsolute);
            }
            else
            {
                to[key] = value;
            }
        }

        internal IFormattingSource2 Store { get => _formatting; }

        /// <summary>
        /// Decided by the store's GetProperties for RootKey only; sync parent roots are not
        /// consulted.
        /// </summary>
        internal virtual bool HasAnyFormatting { get => this.Store.GetProperties(this.RootKey).Any(); }

        /// <summary>
        /// Only this bag's keys are deep-copied into a new dictionary; the store's other entries
        /// are left out.
        /// </summary>
        internal Dictionary<string, object> SnapshotFormatting()
        {
            var formatting = new Dictionary<string, object>();
            this.CopyFormattingValues(_formatting.DirectFormatting, formatting);
            return formatting;
        }

        /// <summary>
        /// Writes straight into the target's dictionary rather than through SetDirectFormatting. No
        /// level is raised on either store.
        /// </summary>
        internal virtual void CopyFormattingsTo(IFormattingSource2 otherFormatting)
        {
            this.CopyFormattingValues(_formatting.DirectFormatting, otherFormatting.DirectFormatting);
        }

        internal void CopyFormattingValues(Dictionary<string, object> from, Dictionary<string, object> to)
        {
            foreach (var key in from.Keys.ToArray())
            {
                if (IsMyKey(key))
                {
                    FormattingBag.CopyFormattingEntry(from, to, key);
                }
            }
        }

        /// <summary>
        /// Copies this bag's keys for which findTarget returns false; CopyFormattingValuesWhere
        /// below copies the rest.
        /// </summary>
        internal void CopyFormattingValuesExcept(Dictionary<string, object> from, Dictionary<string, object> to, Predicate<string> findTarget)
        {
            foreach (var key in from.Keys.ToArray())
            {
                if (IsMyKey(key) && !findTarget(key))
                {
                    FormattingBag.CopyFormattingEntry(from, to, key);
                }
            }
        }

        internal void CopyFormattingValuesWhere(Dictionary<string, object> from, Dictionary<string, object> to, Predicate<string> findTarget)
        {
            foreach (var key in from.Keys.ToArray())
            {
                if (IsMyKey(key) && findTarget(key))
                {
                    FormattingBag.CopyFormattingEntry(from, to, key);
                }
            }
        }

        internal bool MatchesFormatting(FormattingBag otherFormattingBag)
        {
            // Null counts as no match.
            if (otherFormattingBag == null) return false;

            return this.MatchesStore(otherFormattingBag.Store);
        }

        /// <summary>
        /// True when both stores hold the same set of this bag's keys with equal values. Values are
        /// compared with Equals, so a type that doesn't override it, such as List&lt;T&gt;, matches
        /// only when it is the same instance.
        /// </summary>
        internal bool MatchesStore(IFormattingSource2 otherFormatting)
        {
            var props = _formatting.DirectFormatting;
            var otherProps = otherFormatting.DirectFormatting;
            foreach (var key in props.Keys.ToArray())
            {
                if (IsMyKey(key))
                {
                    if (!otherProps.ContainsKey(key)) return false;
                    if (!otherProps[key].Equals(props[key])) return false;
                }
            }

            // This second pass catches keys present only in the other store, which the first pass
            // cannot see.
            foreach (var key in otherProps.Keys.ToArray())
            {
                if (IsMyKey(key) && !props.ContainsKey(key))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Collects, with this store's value, each of this bag's entries that is missing from or
        /// unequal in the other store. Keys found only in the other store are marked with
        /// DeletedValueMarker, which TryGetDirectFormatting treats as absent.
        /// </summary>
        internal Dictionary<string, object> GetFormattingDifferences(IFormattingSource2 otherFormatting)
        {
            var diff = new Dictionary<string, object>();
            var props = _formatting.DirectFormatting;
            var otherProps = otherFormatting.DirectFormatting;
            foreach (var key in props.Keys.ToArray())
            {
                if (IsMyKey(key))
                {
                    if (!otherProps.ContainsKey(key))
                    {
                        diff.Add(key, props[key]);
                    }
                    else if (otherProps[key] != props[key])
                    {
                        // The reference check above skips identical instances. Null is tested
                        // before Equals is called on the other value.
                        if (otherProps[key] == null || !otherProps[key].Equals(props[key]))
                        {
                            diff.Add(key, props[key]);
                        }
                    }
                }
            }

            foreach (var key in otherProps.Keys.ToArray())
            {
                if (IsMyKey(key) && !props.ContainsKey(key))
                {
                    diff.Add(key, new DeletedValueMarker());
                }
            }

            return diff;
        }

        /// <summary>
        /// Setting a different unique key first removes the flag entry built from the old key.
        /// DirectValuesKey is still computed from the old field value at that point, before the
        /// field is replaced.
        /// </summary>
        internal string FormattingKey
        {
            get
            {
                return _uniqueKey;
            }

            set
            {
                if (value == _uniqueKey) return;
                if (_uniqueKey != null)
                {
                    _formatting.RemoveDirectFormatting(DirectValuesKey);
                }

                _uniqueKey = value;
            }
        }

        /// <summary>
        /// True only when a unique key exists and its flag entry is stored directly; an inherited
        /// flag does not count.
        /// </summary>
        internal bool UsesDirectValues
        {
            get
            {
                if (_uniqueKey == null) return false;
                if (!_formatting.HasDirectFormatting(null)) return false;
                return _formatting.DirectFormatting.ContainsKey(DirectValuesKey);
            }
        }

        /// <summary>
        /// Hook for derived bags. EnsureDirectValues calls it on the bag resolved by
        /// GetFormattingFor_UseDirectValues just before it turns the flag on. It does nothing here.
        /// </summary>
        protected internal virtual void FixInheritedValues()
        {
        }

        /// <summary>
        /// Defaults to the runtime type's name. A derived class named Font that keeps this default
        /// gets the root '#Font' under an empty parent key.
        /// </summary>
        protected internal virtual string BaseKey { get => this.GetType().Name; }

        protected internal string ParentKey { get => _parentKey; }

        /// <summary>
        /// With parent key '#Font' and BaseKey 'FillFormat', this is '#Font#FillFormat'.
        /// </summary>
        protected internal string RootKey { get => this.ToKey(null); }

        protected internal string[] SyncBaseKeys { get => _syncBaseKeys; }

        protected internal string GetFormattingKey(string key)
        {
            return this.ToFullKey(key, null);
        }

        /// <summary>
        /// Removes every occurrence of RootKey plus '#': '#Font#Bold' gives 'Bold'. Keys under a
        /// sync parent root come back unchanged.
        /// </summary>
        protected internal string GetShortKey(string formattingKey)
        {
            return formattingKey.Replace(string.Format(CultureInfo.InvariantCulture, KeyFormat, this.RootKey, string.Empty), string.Empty);
        }

        /// <summary>
        /// Returns the first segment of the short key: '#Font#Shading#Color' gives 'Shading'. A
        /// short key that starts with '#' gives an empty string.
        /// </summary>
        protected internal string GetChildKeyPart(string formattingKey)
        {
            var shortKey = this.GetShortKey(formattingKey);
            var parts = shortKey.Split(KeyDelimiter.ToCharArray());
            return parts[0];
        }

        protected internal string ConcateKeys(string rootKey, string key)
        {
            return string.Format(CultureInfo.InvariantCulture, KeyFormat, rootKey, key);
        }

        /// <summary>
        /// Null in gives null out, which the constructor relies on when no sync keys are given.
        /// </summary>
        protected internal string[] ConcateKeys(string[] rootKeys, string key)
        {
            if (rootKeys == null)
            {
                return null;
            }

            return rootKeys.Select(x => this.ConcateKeys(x, key)).ToArray();
        }

        protected internal string[] ConcateKeys(string rootKey, string[] keys)
        {
            if (keys == null)
            {
                return null;
            }

            return keys.Select(x => this.ConcateKeys(rootKey, x)).ToArray();
        }

        protected internal T GetFormatting<T>(string key, T defaultValue)
        {
            int level;
            return this.GetFormatting<T>(key, defaultValue, out level);
        }

        /// <summary>
        /// When the full key falls under the unique key and direct-values mode is on, only the
        /// stored entry is read. That gives level 0 if the entry is found, or int.MaxValue and
        /// defaultValue if not. Otherwise the store resolves the value itself and reports the
        /// level.
        /// </summary>
        protected internal T GetFormatting<T>(string key, T defaultValue, out int level, bool isFullKey = false)
        {
            var fullKey = isFullKey ? key : this.GetFormattingKey(key);
            if (this.IsSyncFormatting(fullKey))
            {
                bool result = this.TryGetDirectFormatting<T>(key, defaultValue, out var retVal2, isFullKey);
                level = result ? 0 : int.MaxValue;
                return retVal2;
            }

            return _formatting.GetProperty<T>(fullKey, defaultValue, out level);
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so a property named Bold reads
        /// the key 'Bold'.
        /// </summary>
        protected internal T GetPropertyFormatting<T>(T defaultValue, [CallerMemberName] string propName = "")
        {
            return this.GetFormatting<T>(propName, defaultValue);
        }

        /// <summary>
        /// Writes the value under this bag's key and under the same key at each sync parent root.
        /// Unless tryRemoveInheritance is false, EnsureDirectValues then switches the unique-key
        /// prefix to direct-only reads. The level is raised last.
        /// </summary>
        protected internal virtual void SetFormatting(string key, object value, bool tryRemoveInheritance = true)
        {
            _formatting.SetDirectFormatting(this.GetFormattingKey(key), value);
            if (_syncParentKeys != null)
            {
                foreach (var parentKey in _syncParentKeys)
                {
                    _formatting.SetDirectFormatting(this.ToFullKey(key, parentKey), value);
                }
            }

            if (tryRemoveInheritance)
            {
                this.EnsureDirectValues();
            }

            this.UpdateVersion();
        }

        /// <summary>
        /// Only stores that implement ISchemeIndexed carry a level; for other stores nothing
        /// happens. Without newValue, the level goes up by one.
        /// </summary>
        protected internal void UpdateVersion(int? newValue = null)
        {
            if (_formatting is ISchemeIndexed indexed)
            {
                indexed.Level = newValue ?? indexed.Level + 1;
            }
        }

        protected internal void SetPropertyFormatting(object value, [CallerMemberName] string key = "")
        {
            this.SetFormatting(key, value);
        }

        /// <summary>
        /// Storing a value equal to the default removes the entry instead. Example: default 0 and
        /// value 0 remove the key, while value 5 stores 5. With a non-null default and a null
        /// value, Equals returns false and null is stored.
        /// </summary>
        protected internal void SetFormatting<T>(string key, object value, T defaultValue, bool tryRemoveInheritance = true)
        {
            if (defaultValue == null && value == null)
            {
                this.RemoveDirectFormatting(key);
            }
            else if (defaultValue == null && value != null)
            {
                this.SetFormatting(key, value, tryRemoveInheritance);
            }
            else
            {
                // defaultValue is non-null here, so calling Equals on it can't throw.
                if (defaultValue.Equals(value))
                {
                    this.RemoveDirectFormatting(key);
                }
                else
                {
                    this.SetFormatting(key, value, tryRemoveInheritance);
                }
            }
        }

        protected internal void SetPropertyFormattingEx<T>(object value, T defaultValue, [CallerMemberName] string key = "")
        {
            this.SetFormatting<T>(key, value, defaultValue);
        }

        /// <summary>
        /// Ignores inheritance and DeletedValueMarker entries, and returns defaultValue for either.
        /// </summary>
        protected internal T GetDirectFormatting<T>(string key, T defaultValue)
        {
            _ = this.TryGetDirectFormatting<T>(key, defaultValue, out var retVal);
            return retVal;
        }

        /// <summary>
        /// isFullKey means key already includes the root. A DeletedValueMarker entry reports false
        /// and leaves defaultValue in place. A stored value of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        protected internal bool TryGetDirectFormatting<T>(string key, T defaultValue, out T value, bool isFullKey = false)
        {
            value = defaultValue;

            if (!isFullKey) key = this.GetFormattingKey(key);

            // The dictionary is consulted only when the store's HasDirectFormatting(null) returns
            // true.
            if (_formatting.HasDirectFormatting(null))
            {
                if (_formatting.DirectFormatting.TryGetValue(key, out object boxedValue))
                {
                    if (boxedValue is DeletedValueMarker) return false;
                    value = (T)boxedValue;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Drops the first six characters of the caller's name, so a caller named DirectBold reads
        /// 'Bold'. A name shorter than six characters makes Substring throw.
        /// </summary>
        protected internal T GetDirectPropertyFormatting<T>(T defaultValue, [CallerMemberName] string key = "")
        {
            return this.GetDirectFormatting<T>(key.Substring(6), defaultValue);
        }

        /// <summary>
        /// Uses the same six-character trim as the getter, then the normal set path with its sync
        /// copies and level bump.
        /// </summary>
        protected internal void SetDirectPropertyFormatting(object value, [CallerMemberName] string key = "")
        {
            this.SetPropertyFormatting(value, key.Substring(6));
        }

        protected internal void SetDirectPropertyFormattingEx<T>(object value, T defaultValue, [CallerMemberName] string key = "")
        {
            this.SetPropertyFormattingEx<T>(value, defaultValue, key.Substring(6));
        }

        /// <summary>
        /// Does nothing unless this bag's own key is stored, even if copies exist under sync parent
        /// roots. Otherwise it removes the key and its sync copies, drops the flag if nothing else
        /// remains under the unique key, and raises the level.
        /// </summary>
        protected internal void RemoveDirectFormatting(string key)
        {
            if (!this.HasDirectFormatting(key)) return;

            _formatting.RemoveDirectFormatting(this.GetFormattingKey(key));
            if (_syncParentKeys != null)
            {
                foreach (var syncParentKey in _syncParentKeys)
                {
                    _formatting.RemoveDirectFormatting(this.ToFullKey(key, syncParentKey));
                }
            }

            this.TryRemoveUseDirectValues();
            this.UpdateVersion();
        }

        protected internal bool HasDirectFormatting([CallerMemberName] string key = "")
        {
            var fullKey = this.GetFormattingKey(key);
            return _formatting.HasDirectFormatting(null) && _formatting.DirectFormatting.ContainsKey(fullKey);
        }

        protected internal bool HasDirectPropertyFormatting([CallerMemberName] string key = "")
        {
            // Trims nine characters, so a caller named HasDirectBold checks 'Bold'.
            return this.HasDirectFormatting(key.Substring(9));
        }

        /// <summary>
        /// True when any stored key starts with 'parentKey#baseKey#', that is, when a child bag
        /// with that root has any entry at all.
        /// </summary>
        protected internal virtual bool HasDirectFormatting(string parentKey, string baseKey)
        {
            var fullKeyPattern = string.Format(CultureInfo.InvariantCulture, KeyFormat, parentKey, baseKey) + KeyDelimiter;
            return _formatting.HasDirectFormatting(null) && _formatting.DirectFormatting.Keys.FirstOrDefault(x => x.StartsWith(fullKeyPattern)) != null;
        }

        /// <summary>
        /// Works like the overload below with an empty parent key. Keys that contain ignoredKeyPart
        /// anywhere, not only as a whole segment, are skipped.
        /// </summary>
        protected internal bool HasDirectFormattingWithIgnore(string baseKey, string ignoredKeyPart)
        {
            var fullKeyPattern = string.Format(CultureInfo.InvariantCulture, KeyFormat, string.Empty, baseKey) + KeyDelimiter;
            return _formatting.HasDirectFormatting(null) && _formatting.DirectFormatting.Keys.FirstOrDefault(x => x.StartsWith(fullKeyPattern) && !x.Contains(ignoredKeyPart)) != null;
        }

        protected internal bool HasDirectFormattingWithIgnore(string parentKey, string baseKey, string ignoredKeyPart)
        {
            var fullKeyPattern = string.Format(CultureInfo.InvariantCulture, KeyFormat, parentKey, baseKey) + KeyDelimiter;
            return _formatting.HasDirectFormatting(null) && _formatting.DirectFormatting.Keys.FirstOrDefault(x => x.StartsWith(fullKeyPattern) && !x.Contains(ignoredKeyPart)) != null;
        }

        /// <summary>
        /// Mirrors GetFormatting. Outside direct-values mode the store reports the level. Inside
        /// it, the answer is 0 for a stored entry and int.MaxValue otherwise.
        /// </summary>
        internal virtual int GetFormattingLevel(string key)
        {
            string fullKey = this.GetFormattingKey(key);
            if (!this.IsSyncFormatting(fullKey))
            {
                return _formatting.GetFormattingLevel(fullKey);
            }

            if (this.HasDirectFormatting(key))
            {
                return 0;
            }

            return int.MaxValue;
        }

        internal virtual object GetFormattingSource(string key)
        {
            return this.GetFormattingSource(key, false);
        }

        /// <summary>
        /// In direct-values mode the source is this store when it holds the key, and null
        /// otherwise; it is never an inherited source.
        /// </summary>
        internal virtual object GetFormattingSource(string key, bool isFullKey)
        {
            if (!isFullKey) key = this.GetFormattingKey(key);
            if (!this.IsSyncFormatting(key))
            {
                return _formatting.GetFormattingSource(key);
            }

            if (!_formatting.HasDirectFormatting(null) || !_formatting.DirectFormatting.ContainsKey(key)) return null;

            return _formatting;
        }

        /// <summary>
        /// Removes from this store each of this bag's entries whose value equals the other store's
        /// value under the same key; object.Equals treats two nulls as equal. No flag cleanup or
        /// level bump follows.
        /// </summary>
        internal void RemoveMatchingFormatting(IFormattingSource2 from)
        {
            var otherProps = from.DirectFormatting;
            var props = _formatting.DirectFormatting;
            foreach (var key in otherProps.Keys)
            {
                if (IsMyKey(key))
                {
                    var otherValue = otherProps[key];
                    if (props.TryGetValue(key, out object value))
                    {
                        if (object.Equals(otherValue, value))
                        {
                            props.Remove(key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ClearFormatting can drop the flag entry, either directly when the flag lies under
        /// RootKey or through TryRemoveUseDirectValues. When recursive, the code first checks
        /// whether the flag resolves anywhere in the store's chain, and if so writes it back
        /// afterwards as a direct entry. In that case the store must implement IFormattingChain, or
        /// the cast throws.
        /// </summary>
        internal void ClearFormattingPreservingFlag(bool recursive)
        {
            bool isUsedDirectValues = false;
            if (recursive && _uniqueKey != null)
            {
                isUsedDirectValues = ((IFormattingChain)_formatting).GetFormattingSource(this.DirectValuesKey) != null;
            }
            this.ClearFormatting();
            if (isUsedDirectValues)
            {
                _formatting.SetDirectFormatting(this.DirectValuesKey, true);
            }
        }

        /// <summary>
        /// A null parent key means this bag's own parent key; sync parent roots are passed in
        /// explicitly.
        /// </summary>
        private string ToKey(string parentKey)
        {
            return string.Format(CultureInfo.InvariantCulture, KeyFormat, parentKey ?? _parentKey, this.BaseKey);
        }

        private string ToFullKey(string key, string parentKey)
        {
            var rootKey = this.ToKey(parentKey);
            return string.Format(CultureInfo.InvariantCulture, KeyFormat, rootKey, key);
        }

        /// <summary>
        /// A plain prefix test against RootKey and against each sync parent root.
        /// </summary>
        private bool IsMyKey(string key, string parentKey = null)
        {
            var rootKey = parentKey ?? this.RootKey;
            if (key.StartsWith(rootKey)) return true;

            if (_syncParentKeys != null)
            {
                foreach (var syncParentKey in _syncParentKeys)
                {
                    if (key.StartsWith(this.ToKey(syncParentKey))) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Example: the unique key '#Font#FillFormat#' gives '#Font#FillFormat#UseDirectValues'.
        /// The flag entry itself starts with the unique key, which is why TryRemoveUseDirectValues
        /// has to exclude it.
        /// </summary>
        private protected string DirectValuesKey
        {
            get
            {
                if (_uniqueKey == null) return null;
                return $"{_uniqueKey}UseDirectValues";
            }
        }

        /// <summary>
        /// True only for keys under the unique key while the flag is stored directly.
        /// </summary>
        private bool IsSyncFormatting(string key)
        {
            if (_uniqueKey == null) return false;
            if (!key.StartsWith(_uniqueKey)) return false;
            return this.UsesDirectValues;
        }

        /// <summary>
        /// Turns direct-values mode on for the unique-key prefix, and reports whether a unique key
        /// exists. Outside document loading, and unless forceFix is true, FixInheritedValues runs
        /// on the resolved bag before the flag is written, while the mode is still off.
        /// </summary>
        private protected bool EnsureDirectValues(bool forceFix = false)
        {
            if (_uniqueKey == null) return false;
            if (this.UsesDirectValues) return true;

            if (!_formatting.Document.IsLoading && !forceFix)
            {
                this.GetFormattingFor_UseDirectValues().FixInheritedValues();
            }
            _formatting.SetDirectFormatting(this.DirectValuesKey, true);
            return true;
        }

        /// <summary>
        /// Turns the mode off only when no other entry under the unique key remains. It returns
        /// false when such an entry exists, and true otherwise.
        /// </summary>
        private bool TryRemoveUseDirectValues()
        {
            if (!this.UsesDirectValues) return true;

            var useDirectValuesKey = this.DirectValuesKey;
            foreach (var fullKey in _formatting.DirectFormatting.Keys)
            {
                if (fullKey.StartsWith(_uniqueKey) && fullKey != useDirectValuesKey)
                {
                    return false;
                }
            }

            _formatting.RemoveDirectFormatting(useDirectValuesKey);
            return true;
        }

        /// <summary>
        /// Maps the unique key to a property path on the store and returns the bag at the end of
        /// that path. An unrecognized key throws NotImplementedException. So does table shading on
        /// a store of none of the four listed kinds.
        /// </summary>
        private FormattingBag GetFormattingFor_UseDirectValues()
        {
            // Builds a property chain from a constant that holds the store; the constant's
            // expression type is the store's runtime type, so the names are looked up there. A
            // missing property, or a result not assignable to FormattingBag, throws
            // ArgumentException. The lambda is compiled again on every call.
            FormattingBag Resolve(params string[] path)
            {
                Expression expression = Expression.Constant(_formatting);
                foreach (var name in path)
                {
                    expression = Expression.Property(expression, name);
                }

                return Expression.Lambda<Func<FormattingBag>>(expression).Compile().Invoke();
            }

            // Each unique key compared here is the joined path plus a trailing delimiter, for
            // example '#Font#FillFormat#'.
            if (_uniqueKey == JoinKeyPath(new[] { "Font", "FillFormat" }) + KeyDelimiter)
            {
                return Resolve("Font", "Fill");
            }

            if (_uniqueKey == JoinKeyPath(new[] { "Font", "LineFormat" }) + KeyDelimiter)
            {
                return Resolve("Font", "Line");
            }

            if (_uniqueKey == JoinKeyPath(new[] { "TableFormat", "Shading" }) + KeyDelimiter)
            {
                if (_formatting is Cell)
                {
                    return Resolve("Format", "Shading");
                }

                if (_formatting is Table)
                {
                    return Resolve("Format", "Shading");
                }

                if (_formatting is Style)
                {
                    return Resolve("Table", "TableFormat", "Shading");
                }

                if (_formatting is ConditionalStyle)
                {
                    return Resolve("CellFormat", "Shading");
                }

                throw new NotImplementedException();
            }

            if (_uniqueKey == JoinKeyPath(new[] { "Font", "TextEffects", "OuterShadow" }) + KeyDelimiter)
            {
                return Resolve("Font", "Effects", "Shadow");
            }

            if (_uniqueKey == JoinKeyPath(new[] { "Font", "TextEffects", "Reflection" }) + KeyDelimiter)
            {
                return Resolve("Font", "Effects", "Reflection");
            }

            if (_uniqueKey == JoinKeyPath(new[] { "Font", "TextEffects", "Glow" }) + KeyDelimiter)
            {
                return Resolve("Font", "Effects", "Glow");
            }

            if (_uniqueKey == JoinKeyPath(new[] { "Font", "TextEffects", "ThreeDFormat" }) + KeyDelimiter)
            {
                return Resolve("Font", "Effects", "ThreeDFormat");
            }

            if (_uniqueKey == JoinKeyPath(new[] { "Font", "TextEffects", "ThreeDScene" }) + KeyDelimiter)
            {
                return Resolve("Font", "Effects", "ThreeDScene");
            }

            throw new NotImplementedException();
        }
    }
}
