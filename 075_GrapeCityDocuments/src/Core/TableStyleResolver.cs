/*
 * Resolves a table style's formatting by walking a chain: first this resolver's own direct
 * formatting, then the resolver of the style's base style, and so on up the chain. It also keeps
 * one on/off flag for each conditional override the style defines, such as first row or banding.
 * UpdateConditionals clears and rebuilds these flags before every lookup. The flags live in an
 * AvailableConditionalsBag and are exposed through the indexer and as a ConditionalFlags snapshot.
 * When the document has CacheFormatting on, the layer list and the snapshot are cached and rebuilt
 * only when the document version changes.
 */
using GrapeCity.Documents.Word;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Immutable snapshot of which conditional overrides a table style defines, built by
    /// TableStyleResolver.GetAvailableConditionals from its flag properties; a
    /// default(ConditionalFlags) has every field false, including IsValid.
    /// </summary>
    internal readonly struct ConditionalFlags
    {
        // 该构造函数可以避免IsValid赋值false.
        public ConditionalFlags(bool firstRow, bool lastRow, bool firstCol, bool lastCol,
            bool band1Vert, bool band2Vert, bool band1Horz, bool band2Horz,
            bool neCell, bool nwCell, bool seCell, bool swCell)
        {
            IsValid = true;
            FirstRow = firstRow;
            LastRow = lastRow;
            FirstColumn = firstCol;
            LastColumn = lastCol;
            Band1Vertical = band1Vert;
            Band2Vertical = band2Vert;
            Band1Horizontal = band1Horz;
            Band2Horizontal = band2Horz;
            NorthEastCell = neCell;
            NorthWestCell = nwCell;
            SouthEastCell = seCell;
            SouthWestCell = swCell;
        }

        public readonly bool FirstRow;
        public readonly bool LastRow;
        public readonly bool FirstColumn;
        public readonly bool LastColumn;
        public readonly bool Band1Vertical;
        public readonly bool Band2Vertical;
        public readonly bool Band1Horizontal;
        public readonly bool Band2Horizontal;
        public readonly bool NorthEastCell;
        public readonly bool NorthWestCell;
        public readonly bool SouthEastCell;
        public readonly bool SouthWestCell;

        // true 是为了区分null,避免判断this == null.
        public readonly bool IsValid;
    }

    internal class TableStyleResolver : IFormattingChain, IFormattingSource2
    {
        /// <summary>
        /// The style being resolved; its Store is cast to Style to reach the base style and the
        /// style's Conditionals collection.
        /// </summary>
        TableStyle _tableStyle;
        /// <summary>
        /// Document version at which the cached layers or flag snapshot were last rebuilt; it is
        /// compared with doc.Version to decide whether to rebuild.
        /// </summary>
        ulong _version;
        readonly DocumentBase _document = null;

        /// <summary>
        /// Holds the per-override bool flags, each under its override name, and is built with this
        /// resolver as its formatting source.
        /// </summary>
        AvailableConditionalsBag _ConditionalStyles;
        /// <summary>
        /// Cached layer list from GetInheritedFormattingLayers, set to null whenever caching is
        /// turned off.
        /// </summary>
        List<Dictionary<string, object>> _formatting;
        Dictionary<string, object> _directFormatting;
        /// <summary>
        /// Cached flag snapshot returned while the document version is unchanged.
        /// </summary>
        ConditionalFlags _availableConditionals;

        /// <summary>
        /// Reads the document from tableStyle.Store.Document, so the style must already be attached
        /// to a store that has a document.
        /// </summary>
        public TableStyleResolver(TableStyle tableStyle)
        {
            _tableStyle = tableStyle;
            _document = tableStyle.Store.Document;
            _ConditionalStyles = new AvailableConditionalsBag(this, String.Empty);
        }

        /// <summary>
        /// Returns a new snapshot on every read when caching is off; otherwise returns the cached
        /// snapshot for the current document version.
        /// </summary>
        public ConditionalFlags CurrentConditionalFlags => GetAvailableConditionals();

        /// <summary>
        /// Maps each TableStyleOverride value to its flag property; WholeTable always reads true,
        /// and an unknown value throws ArgumentException.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("i")]
        public bool this[TableStyleOverride index]
        {
            get
            {
                switch (index)
                {
                    case TableStyleOverride.WholeTable:
                        return _wholeTable;
                    case TableStyleOverride.FirstRow:
                        return _firstRow;
                    case TableStyleOverride.LastRow:
                        return _lastRow;
                    case TableStyleOverride.FirstColumn:
                        return _firstColumn;
                    case TableStyleOverride.LastColumn:
                        return _lastColumn;
                    case TableStyleOverride.Band1Vertical:
                        return _band1Vertical;
                    case TableStyleOverride.Band2Vertical:
                        return _band2Vertical;
                    case TableStyleOverride.Band1Horizontal:
                        return _band1Horizontal;
                    case TableStyleOverride.Band2Horizontal:
                        return _band2Horizontal;
                    case TableStyleOverride.NorthEastCell:
                        return _northEastCell;
                    case TableStyleOverride.NorthWestCell:
                        return _northWestCell;
                    case TableStyleOverride.SouthEastCell:
                        return _southEastCell;
                    case TableStyleOverride.SouthWestCell:
                        return _southWestCell;
                    default: throw new ArgumentException();
                }
            }
            // The setter only accepts true, so a flag can be switched on here but never off; flags
            // are cleared only by UpdateConditionals emptying the bag.
            private set
            {
                if (!value)
                    throw new ArgumentException();
                switch (index)
                {
                    case TableStyleOverride.WholeTable:
                        // Assigning WholeTable has no effect because its backing property ignores
                        // writes.
                        _wholeTable = value;
                        return;
                    case TableStyleOverride.FirstRow:
                        _firstRow = value;
                        return;
                    case TableStyleOverride.LastRow:
                        _lastRow = value;
                        return;
                    case TableStyleOverride.FirstColumn:
                        _firstColumn = value;
                        return;
                    case TableStyleOverride.LastColumn:
                        _lastColumn = value;
                        return;
                    case TableStyleOverride.Band1Vertical:
                        _band1Vertical = value;
                        return;
                    case TableStyleOverride.Band2Vertical:
                        _band2Vertical = value;
                        return;
                    case TableStyleOverride.Band1Horizontal:
                        _band1Horizontal = value;
                        return;
                    case TableStyleOverride.Band2Horizontal:
                        _band2Horizontal = value;
                        return;
                    case TableStyleOverride.NorthEastCell:
                        _northEastCell = value;
                        return;
                    case TableStyleOverride.NorthWestCell:
                        _northWestCell = value;
                        return;
                    case TableStyleOverride.SouthEastCell:
                        _southEastCell = value;
                        return;
                    case TableStyleOverride.SouthWestCell:
                        _southWestCell = value;
                        return;
                }
                // Reached only by enum values with no case above.
                throw new ArgumentException();
            }
        }

        DocumentBase IFormattingSource2.Document => _document;

        Dictionary<string, object> IFormattingSource2.DirectFormatting
        {
            // 已应用的直接格式化.
            get
            {
                // Created on first access so callers can write into the dictionary without a null
                // check.
                if (_directFormatting == null)
                    _directFormatting = new Dictionary<string, object>();
                return _directFormatting;
            }
        }

        /// <summary>
        /// Builds the layers from highest to lowest priority: index 0 holds this style's direct
        /// formatting (only when it has any), followed by every layer from the base style's
        /// resolver, appended recursively.
        /// </summary>
        List<Dictionary<string, object>> IFormattingChain.GetInheritedFormattingLayers(bool includeConditional, bool includeStyle, TableStyleOverride type)
        {
            // Refreshes the conditional flags so they match the style's Conditionals before any
            // layer is read.
            UpdateConditionals();
            List<Dictionary<string, object>> lstFormatting = new List<Dictionary<string, object>>();
            if (((IFormattingSource2)this).HasDirectFormatting(null))
            {
                lstFormatting.Add(((IFormattingSource2)this).DirectFormatting);
            }
            Style baseStyle = ((Style)_tableStyle.Store).BaseStyle;
            if (baseStyle != null && baseStyle?.Table != null)
            {
                // The recursive call passes false for includeConditional and forwards includeStyle
                // and type unchanged.
                lstFormatting.AddRange(((IFormattingChain)baseStyle.Table.Resolver).GetInheritedFormattingLayers(false, includeStyle, type));
            }
            return lstFormatting;
        }

        /// <summary>
        /// Raises level once for each resolver visited. For example, if the value comes from the
        /// base style, this call raises 0 to 1 and the base resolver raises it to 2, plus any
        /// change TryGetDirectValue makes through its own ref level.
        /// </summary>
        bool IFormattingChain.TryGetPropertyValue<T>(string key, T defaultValue, out T value, out IFormattingSource2 se, ref int level, bool includeDirect, bool includeStyle, TableStyleOverride type)
        {
            UpdateConditionals();
            level++;
            // A hit in this resolver's direct formatting stops the search here and reports this
            // resolver as the source.
            if (DirectFormatLookup.TryGetDirectValue(this, key, defaultValue, ref level, out value))
            {
                se = this;
                return true;
            }
            Style baseStyle = ((Style)_tableStyle.Store).BaseStyle;
            // Otherwise the search moves up to the base style's resolver, passing false for
            // includeDirect and keeping the running level.
            if (baseStyle != null && ((IFormattingChain)baseStyle.Table.Resolver).TryGetPropertyValue(key, defaultValue, out value, out se, ref level, false, includeStyle, type))
            {
                return true;
            }
            // On a miss the out values are reset to default and null, so callers must rely on the
            // return value.
            value = default(T);
            se = null;
            return false;
        }

        /// <summary>
        /// A null or empty key tests whether any direct formatting exists at all. Any other key is
        /// wrapped by FormattingBag.WrapKey and matched as a prefix, so one call covers every
        /// stored key nested under it.
        /// </summary>
        bool IFormattingSource2.HasDirectFormatting(string key)
        {
            if (_directFormatting == null || _directFormatting.Count == 0)
                return false;
            if (string.IsNullOrEmpty(key))
                return true;
            key = FormattingBag.WrapKey(key);
            foreach (var k in _directFormatting.Keys)
            {
                if (k.StartsWith(key))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Copies entry by entry with FormattingBag.CopyFormattingEntry into the target's
        /// DirectFormatting, and does nothing when this resolver has none.
        /// </summary>
        void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 into)
        {
            if (!((IFormattingSource2)this).HasDirectFormatting(null))
                return;
            var dict = ((IFormattingSource2)this).DirectFormatting;
            var to = into.DirectFormatting;
            foreach (var key in dict.Keys)
            {
                FormattingBag.CopyFormattingEntry(dict, to, key);
            }
        }

        /// <summary>
        /// Same lookup as the overload below, with the level discarded.
        /// </summary>
        T IFormattingSource2.GetProperty<T>(string key, T defaultValue)
        {
            int level;
            return ((IFormattingSource2)this).GetProperty(key, defaultValue, out level);
        }

        /// <summary>
        /// cascaded starts at 0 and ends as the lookup level on a hit. On a miss it becomes
        /// int.MaxValue and defaultValue is returned, so callers can treat int.MaxValue as "not
        /// found".
        /// </summary>
        T IFormattingSource2.GetProperty<T>(string key, T defaultValue, out int cascaded)
        {
            cascaded = 0;
            T value;
            IFormattingSource2 x;
            if (((IFormattingChain)this).TryGetPropertyValue(key, defaultValue, out value, out x, ref cascaded, true, true, TableStyleOverride.WholeTable))
                return value;
            cascaded = int.MaxValue;
            return defaultValue;
        }

        // 将样式信息缓存起来.
        private List<Dictionary<string, object>> FormattingCache
        {
            // With caching off, the layers are rebuilt on every read and the stored list is
            // dropped. With caching on, they are rebuilt only when the document version differs
            // from _version.
            get
            {
                var doc = ((IFormattingSource2)this).Document;
                if (!doc.CacheFormatting)
                {
                    _formatting = null;
                    return ((IFormattingChain)this).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
                }
                if (_version != doc.Version)
                {
                    _version = ((IFormattingSource2)this).Document.Version;
                    _formatting = ((IFormattingChain)this).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
                }
                return _formatting;
            }
        }

        /// <summary>
        /// Walks the layers from last to first so that higher-priority layers overwrite lower ones.
        /// For example, if the base layer at index 1 holds "X"=1 and this style's layer at index 0
        /// holds "X"=2, the result is "X"=2. Only keys starting with bagKey are copied.
        /// </summary>
        Dictionary<string, object> IFormattingSource2.GetProperties(string bagKey)
        {
            var bag = new Dictionary<string, object>();
            var formatting = FormattingCache;

            for (var i = formatting.Count - 1; i >= 0; i--)
            {
                var source = formatting[i];
                foreach (var key in source.Keys)
                {
                    if (key.StartsWith(bagKey))
                        bag[key] = source[key];
                }
            }

            return bag;
        }

        /// <summary>
        /// Adds the key or overwrites its existing value, creating the dictionary if needed.
        /// </summary>
        void IFormattingSource2.SetDirectFormatting(string key, object value)
        {
            ((IFormattingSource2)this).DirectFormatting[key] = value;
        }

        /// <summary>
        /// Removing a key that is not present does nothing.
        /// </summary>
        void IFormattingSource2.RemoveDirectFormatting(string key)
        {
            if (!((IFormattingSource2)this).DirectFormatting.ContainsKey(key))
                return;
            ((IFormattingSource2)this).DirectFormatting.Remove(key);
        }

        // 返回样式级别.
        // 因为格式类型的属性都不设置默认值. 所以这个方法仅用于属性为枚举, bool, 数值类型时才有意义.
        int IFormattingSource2.GetFormattingLevel(string key)
        {
            // Passes null as the default, so a miss is reported only by the false return, which
            // becomes int.MaxValue.
            int level = 0;
            object value;
            IFormattingSource2 z;
            if (!((IFormattingChain)this).TryGetPropertyValue<object>(key, null, out value, out z, ref level, true, true, TableStyleOverride.WholeTable))
                return int.MaxValue;
            return level;
        }

        /// <summary>
        /// Returns the resolver in the chain that held the value, or null when no resolver in the
        /// chain has it.
        /// </summary>
        IFormattingSource2 IFormattingSource2.GetFormattingSource(string key)
        {
            int level = 0;
            object value;
            IFormattingSource2 fo;
            if (!((IFormattingChain)this).TryGetPropertyValue<object>(key, null, out value, out fo, ref level, true, true, TableStyleOverride.WholeTable))
                return null;
            return fo;
        }

        /// <summary>
        /// Clearing the bag first matters because the indexer can only set flags to true. Without
        /// the clear, a flag for an override that has since been removed would stay on.
        /// </summary>
        private void UpdateConditionals()
        {
            _ConditionalStyles.ClearFormatting();
            foreach (TableStyleOverride type in System.Enum.GetValues(typeof(TableStyleOverride)))
            {
                // Every TableStyleOverride value is checked on every call. WholeTable passes
                // through the indexer too, but its write has no effect.
                if (((Style)_tableStyle.Store).Table.Conditionals.HasOverride(type))
                {
                    this[type] = true;
                }
            }
        }

        /// <summary>
        /// Uses the same version check as FormattingCache: a fresh snapshot when caching is off,
        /// and the cached snapshot until the document version changes when it is on.
        /// </summary>
        ConditionalFlags GetAvailableConditionals()
        {
            var doc = ((IFormattingSource2)this).Document;
            if (!doc.CacheFormatting)
            {
                return new ConditionalFlags(_firstRow, _lastRow, _firstColumn, _lastColumn, _band1Vertical, _band2Vertical, _band1Horizontal,
                    _band2Horizontal, _northEastCell, _northWestCell, _southEastCell, _southWestCell);
            }
            if (_version != doc.Version)
            {
                _version = ((IFormattingSource2)this).Document.Version;
                _availableConditionals = new ConditionalFlags(_firstRow, _lastRow, _firstColumn, _lastColumn, _band1Vertical, _band2Vertical, _band1Horizontal,
                    _band2Horizontal, _northEastCell, _northWestCell, _southEastCell, _southWestCell);
            }
            return _availableConditionals;
        }

        /// <summary>
        /// WholeTable always counts as present and has no stored flag.
        /// </summary>
        bool _wholeTable { get => true; set { } }
        /// <summary>
        /// Each flag is read from the bag under its own name and defaults to false when nothing is
        /// stored; the properties below follow the same pattern.
        /// </summary>
        bool _firstRow { get => _ConditionalStyles.GetPropertyFormatting<bool>(false, "FirstRow"); set => _ConditionalStyles.SetPropertyFormatting(value, "FirstRow"); }
        bool _lastRow { get => _ConditionalStyles.GetPropertyFormatting<bool>(false, "LastRow"); set => _ConditionalStyles.SetPropertyFormatting(value, "LastRow"); }
        bool _firstColumn { get => _ConditionalStyles.GetPropertyFormatting<bool>(false, "FirstColumn"); set => _ConditionalStyles.SetPropertyFormatting(value, "FirstColumn"); }
        bool _lastColumn { get => _ConditionalStyles.GetPropertyFormatting<bool>(false, "LastColumn"); set => _ConditionalStyles.SetPropertyFormatting(value, "LastColumn"); }
        bool _band1Vertical { get => _ConditionalStyles.GetPropertyFormatting<bool>(false, "Band1Vertical"); set => _ConditionalStyles.SetPropertyFormatting(value, "Band1Vertical"); }
        bool _band2Vertical { get => _ConditionalStyles.GetPropertyFormatting<bool>(false, "Band2Vertical"); set => _ConditionalStyles.SetPropertyFormatting(value, "Band2Vertical"); }
        bool _band1Horizontal { get => _ConditionalStyles.GetPropertyFormatting<bool>(false, "Band1Horizontal"); set => _ConditionalStyles.SetPropertyFormatting(value, "Band1Horizontal"); }
        bool _band2Horizontal { get => _ConditionalStyles.GetPropertyFormatting<bool>(false, "Band2Horizontal"); set => _ConditionalStyles.SetPropertyFormatting(value, "Band2Horizontal"); }
        bool _northEastCell { get => _ConditionalStyles.GetPropertyFormatting<bool>(false, "NorthEastCell"); set => _ConditionalStyles.SetPropertyFormatting(value, "NorthEastCell"); }
        bool _northWestCell { get => _ConditionalStyles.GetPropertyFormatting<bool>(false, "NorthWestCell"); set => _ConditionalStyles.SetPropertyFormatting(value, "NorthWestCell"); }
        bool _southEastCell { get => _ConditionalStyles.GetPropertyFormatting<bool>(false, "SouthEastCell"); set => _ConditionalStyles.SetPropertyFormatting(value, "SouthEastCell"); }
        bool _southWestCell { get => _ConditionalStyles.GetPropertyFormatting<bool>(false, "SouthWestCell"); set => _ConditionalStyles.SetPropertyFormatting(value, "SouthWestCell"); }

        /// <summary>
        /// Bag whose BaseKey, "AvailableConditionals", groups all the flag keys under one root.
        /// </summary>
        internal class AvailableConditionalsBag : FormattingBag
        {
            internal AvailableConditionalsBag(IFormattingSource2 doc, string parentKey) : base(doc, parentKey) { }
            internal static string AvailableConditionals => "AvailableConditionals";
            protected internal override string BaseKey => AvailableConditionals;
        }
    }
}
