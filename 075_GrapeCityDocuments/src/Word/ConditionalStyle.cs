using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the formatting a table style gives to one part of a table (the first row, odd
    /// columns, the top left cell...), on top of the style's formatting for the whole table.
    /// </summary>
    public class ConditionalStyle : TableStyleBase, IFormattingChain
    {
        private readonly Style _style;
        private readonly TableStyleOverride _type;
        private Dictionary<string, object> _directFormatting;
        private ParagraphFormat _paragraphFormat;
        private Font _font;

        internal ConditionalStyle(Style style, TableStyleOverride type)
        {
            _style = style;
            _type = type;
        }

        /// <summary>
        /// Gets the part of the table this formatting applies to.
        /// </summary>
        public TableStyleOverride Type => _type;

        /// <summary>
        /// Gets the paragraph formatting of this part of the table.
        /// </summary>
        public ParagraphFormat ParagraphFormat => _paragraphFormat ?? (_paragraphFormat = new ParagraphFormat(this, string.Empty));

        /// <summary>
        /// Gets the character formatting of this part of the table.
        /// </summary>
        public Font Font => _font ?? (_font = new Font(this, string.Empty));

        internal bool HasParagraphFormatting => _paragraphFormat != null || ((IFormattingSource2)this).HasDirectFormatting("ParagraphFormat");

        internal bool HasFontFormatting => _font != null || ((IFormattingSource2)this).HasDirectFormatting(FontBase.FontKey);

        /// <summary>
        /// True when the part has formatting of its own.
        /// </summary>
        internal bool HasAnyDirectFormatting => _directFormatting != null && _directFormatting.Count > 0;

        /// <summary>
        /// Copies this formatting to <paragraph name="target"/>.
        /// </summary>
        internal void CopyFormatting(ConditionalStyle target)
        {
            ((IFormattingSource2)this).CopyDirectFormattingTo(target);
        }

        /// <summary>
        /// The same part of the table in the base style of the style, if it formats it.
        /// </summary>
        private ConditionalStyle BaseConditional
        {
            get
            {
                var bs = _style?.BaseStyle;
                if (bs != null && bs.HasTableFormatting && bs.Table.HasConditional(_type))
                    return bs.Table.Conditionals[_type];
                return null;
            }
        }

        #region IFormattingSource2

        DocumentBase IFormattingSource2.Document => ((IFormattingSource2)_style)?.Document;

        Dictionary<string, object> IFormattingSource2.DirectFormatting => _directFormatting ?? (_directFormatting = new Dictionary<string, object>());

        bool IFormattingSource2.HasDirectFormatting(string name)
        {
            if (_directFormatting == null || _directFormatting.Count == 0)
                return false;
            if (string.IsNullOrEmpty(name))
                return true;
            name = WrapKey(name);
            return _directFormatting.Keys.Any(k => k.StartsWith(name));
        }

        void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 target)
        {
            if (_directFormatting == null)
                return;
            var to = target.DirectFormatting;
            foreach (var key in _directFormatting.Keys.ToArray())
                CopyFormattingEntry(_directFormatting, to, key);
        }

        T IFormattingSource2.GetProperty<T>(string name, T defaultValue) => ((IFormattingSource2)this).GetProperty(name, defaultValue, out _);

        T IFormattingSource2.GetProperty<T>(string name, T defaultValue, out int foundInLevel)
        {
            foundInLevel = 0;
            if (((IFormattingChain)this).TryGetPropertyValue(name, defaultValue, out T value, out _, ref foundInLevel, false, true, _type))
                return value;
            foundInLevel = int.MaxValue;
            return defaultValue;
        }

        Dictionary<string, object> IFormattingSource2.GetProperties(string prefix)
        {
            var result = new Dictionary<string, object>();
            var layers = ((IFormattingChain)this).GetInheritedFormattingLayers(false, true, _type);
            for (int i = layers.Count - 1; i >= 0; i--)
                foreach (var pair in layers[i])
                    if (prefix == null || pair.Key.StartsWith(prefix))
                        result[pair.Key] = pair.Value;
            return result;
        }

        void IFormattingSource2.SetDirectFormatting(string name, object value)
        {
            ((IFormattingSource2)this).DirectFormatting[name] = value;
        }

        void IFormattingSource2.RemoveDirectFormatting(string name)
        {
            _directFormatting?.Remove(name);
        }

        int IFormattingSource2.GetFormattingLevel(string name)
        {
            int level = 0;
            if (((IFormattingChain)this).TryGetPropertyValue<object>(name, null, out _, out _, ref level, false, true, _type))
                return level;
            return int.MaxValue;
        }

        IFormattingSource2 IFormattingSource2.GetFormattingSource(string name)
        {
            int level = 0;
            return ((IFormattingChain)this).TryGetPropertyValue<object>(name, null, out _, out IFormattingSource2 owner, ref level, false, true, _type) ? owner : null;
        }

        #endregion

        #region IFormattingChain

        /// <summary>
        /// This part's own formatting, then the same part of the base styles.
        /// </summary>
        List<Dictionary<string, object>> IFormattingChain.GetInheritedFormattingLayers(bool avoidTableLook, bool processInfoSameLevel, TableStyleOverride tableStyleOverride)
        {
            var list = new List<Dictionary<string, object>>();
            if (HasAnyDirectFormatting)
                list.Add(_directFormatting);
            var bc = BaseConditional;
            if (bc != null)
                list.AddRange(((IFormattingChain)bc).GetInheritedFormattingLayers(avoidTableLook, processInfoSameLevel, tableStyleOverride));
            return list;
        }

        bool IFormattingChain.TryGetPropertyValue<T>(string name, T queryValue, out T fetchedValue, out IFormattingSource2 owner, ref int relativePosition, bool avoidTableLook, bool processInfoSameLevel, TableStyleOverride tableStyleOverride)
        {
            relativePosition++;
            if (DirectFormatLookup.TryGetDirectValue(this, name, queryValue, ref relativePosition, out fetchedValue))
            {
                owner = this;
                return true;
            }
            var bc = BaseConditional;
            if (bc != null && ((IFormattingChain)bc).TryGetPropertyValue(name, queryValue, out fetchedValue, out owner, ref relativePosition, avoidTableLook, processInfoSameLevel, tableStyleOverride))
                return true;
            owner = null;
            fetchedValue = queryValue;
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Represents the formatting a table style gives to the parts of a table.
    /// </summary>
    public class ConditionalStyleCollection : IEnumerable<ConditionalStyle>
    {
        private readonly Style _style;
        private readonly Dictionary<TableStyleOverride, ConditionalStyle> _items = new Dictionary<TableStyleOverride, ConditionalStyle>();

        internal ConditionalStyleCollection(Style style)
        {
            _style = style;
        }

        /// <summary>
        /// Gets the formatting of a part of the table (created when first asked for).
        /// </summary>
        public ConditionalStyle this[TableStyleOverride type]
        {
            get
            {
                if (!_items.TryGetValue(type, out ConditionalStyle item))
                {
                    item = new ConditionalStyle(_style, type);
                    _items.Add(type, item);
                }
                return item;
            }
        }

        /// <summary>
        /// True when the part of the table has formatting of its own.
        /// </summary>
        internal bool HasOverride(TableStyleOverride type) => _items.TryGetValue(type, out ConditionalStyle item) && item.HasAnyDirectFormatting;

        /// <summary>
        /// Returns the parts of the table that have formatting of their own, in the order of
        /// <see cref="TableStyleOverride"/>.
        /// </summary>
        public IEnumerator<ConditionalStyle> GetEnumerator() => _items.Values.Where(i => i.HasAnyDirectFormatting).OrderBy(i => i.Type).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
