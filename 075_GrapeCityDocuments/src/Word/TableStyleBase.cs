using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the base class for table style (<see cref="TableStyle"/>) and table direct formatting (<see cref="Table"/>).
    /// </summary>
    public class TableStyleBase : FormattingBag
    {
        internal TableStyleBase(IFormattingSource2 doc, string parentKey) : base(doc, parentKey) { }
        internal TableStyleBase() { }

        /// <summary>
        /// Get or sets how the table is aligned horizontally.<br/>
        /// Left alignment means that only the right side of the table can be shifted from the paragraph alignment guides without
        /// breaking the existing table properties for the table (allowOverlap, the table indent).
        /// This restriction also applies to centered and right alignment on the left side of the table.<br/>
        /// Inheritable property (inherited from the <see cref="TableStyle.Conditionals"/> with <see cref="TableStyleOverride.WholeTable"/> value).
        /// </summary>
        public TableAlignment Alignment
        {
            // Alignment, Indent, Padding, Shading and Spacing live in the shared table-format bag
            // under this ParentKey.
            get { return TableFormat.Alignment; }
            set { TableFormat.Alignment = value; }
        }

        /// <summary>
        /// Gets or sets a value that specifies whether to allow row to break between pages.<br/>
        /// Inheritable property.         
        /// </summary>
        public bool AllowBreakAcrossPages
        {
            // Row-level values go through RowFormatStore, so GetFormattingSource must route the
            // same keys to it.
            get { return RowFormatStore.AllowBreakAcrossPages; }
            set { RowFormatStore.AllowBreakAcrossPages = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the row is the header row.<br/>
        /// Inheritable property.
        /// </summary>       
        [Navigation]
        public bool HeadingFormat
        {
            get { return RowFormatStore.HeadingFormat; }
            set { RowFormatStore.HeadingFormat = value; }
        }

        /// <summary>
        /// Gets or sets the indent at the leading edge of the table (left edge in LTR table, right edge in RTL table), in points.<br/>
        /// This value determines how far the leading edge of the table is placed from the leading margin.<br/>
        /// A positive indent moves the table to the right (LTR) or left (RTL), while a negative indent moves the table to the left (LTR) or right (RTL).<br/>
        /// This element is ignored if the table is explicitly positioned as a floating table (<see cref="Table.Position"/> property).<br/>
        /// Inheritable property (inherited from the <see cref="TableStyle.Conditionals"/> with <see cref="TableStyleOverride.WholeTable"/> value).
        /// </summary>
        [Navigation]
        public float Indent
        {
            get { return TableFormat.Indent; }
            set { TableFormat.Indent = value; }
        }

        /// <summary>
        /// Gets the default table cell margins used by all the cells in the table, in points.<br/>
        /// Inheritable property (inherited from the <see cref="TableStyle.Conditionals"/> with <see cref="TableStyleOverride.WholeTable"/> value).
        /// </summary>
        [ApiMember]
        public CellPadding Padding => TableFormat.Padding;

        /// <summary>
        /// Gets the default shading applied to all the cells in the table.<br/>
        /// Inheritable property (inherited from the <see cref="TableStyle.Conditionals"/> with <see cref="TableStyleOverride.WholeTable"/> value).
        /// </summary>
        [ApiMember]
        public Shading Shading => TableFormat.Shading;

        /// <summary>
        /// Gets or sets the spacing between adjacent cells (the cell’s outside corner to the next cell's outside corner), in points.<br/>
        /// Inheritable property (inherited from the <see cref="TableStyle.Conditionals"/> with <see cref="TableStyleOverride.WholeTable"/> value).
        /// </summary>
        public float Spacing
        {
            get { return TableFormat.Spacing; }
            set { TableFormat.Spacing = value; }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of text within all cells of the row.<br/>
        /// Inheritable property (inherited from the <see cref="TableStyle.Conditionals"/> with <see cref="TableStyleOverride.WholeTable"/> value).
        /// </summary>
        [Navigation]
        public CellVerticalAlignment VerticalAlignment
        {
            get { return CellFormat.VerticalAlignment; }
            set { CellFormat.VerticalAlignment = value; }
        }

        /// <summary>
        /// Gets or sets a value that specifies whether wrapping to be used on text within the cell.<br/>
        /// Inheritable property (inherited from the <see cref="TableStyle.Conditionals"/> with <see cref="TableStyleOverride.WholeTable"/> value).
        /// </summary>
        [Navigation]
        public bool WordWrap
        {
            get { return CellFormat.WordWrap; }
            set { CellFormat.WordWrap = value; }
        }

        /// <summary>
        /// Removes all direct formatting.
        /// </summary>
        public override void ClearFormatting()
        {
            // Each sub-bag is cleared only if it was created or has stored values, so clearing
            // does not create empty bags.
            base.ClearFormatting();
            if (HasTableFormat)
                TableFormat.ClearFormatting();
            if (HasRowFormat)
                RowFormatStore.ClearFormatting();
            if (HasCellFormat)
                CellFormat.ClearFormatting();
        }

        internal static string TableStyleKey => "TableStyle";

        /// <summary>
        /// Builds a new TableStyleBase under name in doc and copies this object's formatting,
        /// including table, row and cell bags, into doc.
        /// </summary>
        internal TableStyleBase CreateCopy(IFormattingSource2 doc, string name)
        {
            var clone = new TableStyleBase(doc, name);
            CopyFormattingsTo(doc);
            return clone;
        }

        internal override void CopyFormattingsTo(IFormattingSource2 to)
        {
            // Base entries first, then each sub-bag that exists; bags that were never used are
            // skipped.
            base.CopyFormattingsTo(to);
            if (HasTableFormat)
                TableFormat.CopyFormattingsTo(to);
            if (HasRowFormat)
                RowFormatStore.CopyFormattingsTo(to);
            if (HasCellFormat)
                CellFormat.CopyFormattingsTo(to);
        }

        /// <summary>
        /// Maps a property name to the sub-bag that owns it; names not listed fall through to the
        /// base lookup.
        /// </summary>
        internal override object GetFormattingSource(string key)
        {
            // A property added to a sub-bag must also be added to this switch or its source is
            // looked up in the base bag.
            switch (key)
            {
                case "Alignment":
                case "Indent":
                case "Spacing":
                    return TableFormat.GetFormattingSource(key);
                case "AllowBreakAcrossPages":
                case "HeadingFormat":
                    return RowFormatStore.GetFormattingSource(key);
                case "VerticalAlignment":
                case "WordWrap":
                    return CellFormat.GetFormattingSource(key);
            }
            return base.GetFormattingSource(key);
        }

        TableFormatBase _tableFormat = null;
        /// <summary>
        /// All three sub-bags share Store and ParentKey with this object, so they read and write
        /// the same storage under different keys.
        /// </summary>
        internal TableFormatBase TableFormat
        {
            get
            {
                if (_tableFormat == null)
                    _tableFormat = new TableFormatBase(Store, ParentKey);
                return _tableFormat;
            }
        }

        RowFormat _rowFormat = null;
        internal RowFormat RowFormatStore
        {
            get
            {
                if (_rowFormat == null)
                    _rowFormat = new RowFormat(Store, ParentKey);
                return _rowFormat;
            }
        }

        CellFormat _cellFormat = null;
        internal CellFormat CellFormat
        {
            get
            {
                if (_cellFormat == null)
                    _cellFormat = new CellFormat(Store, ParentKey);
                return _cellFormat;
            }
        }

        /// <summary>
        /// True once the bag object exists, even if it holds no values, or when the store already
        /// has entries under the table-format key.
        /// </summary>
        internal bool HasTableFormat => _tableFormat != null || HasDirectFormatting(ParentKey, TableFormatBase.TableFormatKey);
        internal bool HasRowFormat => _rowFormat != null || HasDirectFormatting(ParentKey, "RowFormat");
        /// <summary>
        /// Virtual so that derived types can change how the presence of cell formatting is decided.
        /// </summary>
        internal virtual bool HasCellFormat => _cellFormat != null || HasDirectFormatting(ParentKey, "CellFormat");

        /// <summary>
        /// Copies this object's formatting into the store of tableStyle, then copies each of
        /// tableStyle's sub-bags into that same store.
        /// </summary>
        protected internal void CopyFormatting(TableStyleBase tableStyle)
        {
            IFormattingSource2 store = tableStyle.Store;
            CopyFormattingsTo(store);
            // The checks use this object's bags while the copies use tableStyle's bags, which may
            // be created on demand here.
            if (HasTableFormat)
                tableStyle.TableFormat.CopyFormattingsTo(store);
            if (HasRowFormat)
                tableStyle.RowFormatStore.CopyFormattingsTo(store);
            if (HasCellFormat)
                tableStyle.CellFormat.CopyFormattingsTo(store);
        }
    }
}
