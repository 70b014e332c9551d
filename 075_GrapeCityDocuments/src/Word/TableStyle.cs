using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a table style in a Word document.
    /// </summary>
    public class TableStyle : TableStyleBase
    {
        /// <summary>
        /// Created on first read of Conditionals and reset to null by ClearFormatting, so null
        /// means no conditional formatting has been touched on this style.
        /// </summary>
        ConditionalStyleCollection _conditionalStyles = null;

        internal TableStyle(IFormattingSource2 doc, string parentKey) : base(doc, parentKey) { }

        /// <summary>
        /// Gets the collection of standard table cell borders.
        /// </summary>
        [ApiMember]
        public TableBorderCollection Borders => TableFormat.Borders;

        /// <summary>
        /// Gets or sets the band size (number of rows) of all the vertical bands within the table.
        /// A value of 0 means the property is undefined.
        /// The default value is 1.
        /// </summary>
        public uint ColumnStripe
        {
            // A value of 0 is stored as is; the fallback of 1 applies only when nothing is found
            // for the key.
            get { return this.GetPropertyFormatting<uint>(1, nameof(ColumnStripe)); }
            set { this.SetPropertyFormatting(value, nameof(ColumnStripe)); }
        }

        /// <summary>
        /// Gets or sets the band size (number of rows) of all the horizontal bands within the table.
        /// A value of 0 means the property is undefined.
        /// The default value is 1.        
        /// </summary>
        public uint RowStripe
        {
            get { return this.GetPropertyFormatting<uint>(1, nameof(RowStripe)); }
            set { this.SetPropertyFormatting(value, nameof(RowStripe)); }
        }

        /// <summary>
        /// Gets the formatting for table conditional styles (such as FirstRow, FirstColumn).
        /// </summary>
        [ApiMember]
        public ConditionalStyleCollection Conditionals
        {
            get
            {
                // The collection is built over Store cast to Style; if Store is not a Style the
                // cast yields null and that null is what the collection receives.
                if (_conditionalStyles == null)
                    _conditionalStyles = new ConditionalStyleCollection(Store as Style);
                return _conditionalStyles;
            }
        }

        /// <summary>
        /// Removes all direct formatting.
        /// </summary>
        public override void ClearFormatting()
        {
            base.ClearFormatting();
            // Dropping the cached collection makes the next Conditionals read build a fresh one
            // over the cleared store.
            _conditionalStyles = null;
        }

        /// <summary>
        /// Returns a new TableStyle keyed by name in doc, copying this style's formatting into doc
        /// and then each conditional override that is present.
        /// </summary>
        internal TableStyle CreateCopy(IFormattingSource2 doc, string name)
        {
            var clone = new TableStyle(doc, name);
            CopyFormattingsTo(doc);
            if (_conditionalStyles != null)
            {
                // Every TableStyleOverride value is visited, so a newly added enum member is
                // copied without changes here.
                foreach (TableStyleOverride type in System.Enum.GetValues(typeof(TableStyleOverride)))
                {
                    if (_conditionalStyles.HasOverride(type))
                        _conditionalStyles[type].CopyFormatting(clone.Conditionals[type]);
                }
            }
            return clone;
        }

        /// <summary>
        /// The resolver is created once per style and reused, so its version-keyed caches persist
        /// between lookups.
        /// </summary>
        internal TableStyleResolver Resolver => _conditional ?? (_conditional = new TableStyleResolver(this));
        TableStyleResolver _conditional;

        internal bool HasDirectColumnStripe => HasDirectPropertyFormatting("HasDirectColumnStripe");
        internal bool HasDirectRowStripe => HasDirectPropertyFormatting("HasDirectRowStripe");
        internal bool HasConditionalFormatting
        {
            get
            {
                // True only when the conditional collection has been created and holds at least
                // one override; an untouched style reports false.
                if (_conditionalStyles != null)
                {
                    foreach (TableStyleOverride type in System.Enum.GetValues(typeof(TableStyleOverride)))
                    {
                        if (_conditionalStyles.HasOverride(type))
                            return true;
                    }
                }
                return false;
            }
        }

        internal bool HasConditional(TableStyleOverride type)
        {
            // Checks the field rather than Conditionals so that asking does not create the
            // collection.
            return _conditionalStyles != null && _conditionalStyles.HasOverride(type);
        }

        internal uint DirectColumnStripe => this.GetDirectPropertyFormatting<uint>(1, "DirectColumnStripe");

        /// <summary>
        /// True when both table styles hold the same formatting, for the whole table and for each
        /// part of it.
        /// </summary>
        internal bool ValueEquals(TableStyle other)
        {
            if (other == null)
                return false;
            if (!SameValues(SnapshotFormatting(), other.SnapshotFormatting()))
                return false;
            foreach (TableStyleOverride type in System.Enum.GetValues(typeof(TableStyleOverride)))
            {
                bool has = HasConditional(type);
                if (has != other.HasConditional(type))
                    return false;
                if (has && !SameValues(((IFormattingSource2)Conditionals[type]).DirectFormatting, ((IFormattingSource2)other.Conditionals[type]).DirectFormatting))
                    return false;
            }
            return true;
        }

        private static bool SameValues(System.Collections.Generic.Dictionary<string, object> a, System.Collections.Generic.Dictionary<string, object> b)
        {
            if (a.Count != b.Count)
                return false;
            foreach (var pair in a)
                if (!b.TryGetValue(pair.Key, out object v) || !Equals(pair.Value, v))
                    return false;
            return true;
        }
        internal uint DirectRowStripe => this.GetDirectPropertyFormatting<uint>(1, "DirectRowStripe");
    }
}
