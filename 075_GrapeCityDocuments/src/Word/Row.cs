using System;
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a row in a table.
    /// </summary>
    public class Row : FormattedContentObject, IBrowsable<Row>
    {
        private CellCollection _cellCollection;
        private RowFormat _rowFormat;
        private RowRevisionId _rowRevisionId;

        private static readonly Type[] ValidParentTypes = { typeof(Table), typeof(ControlContent) };
        private static readonly ContentControlLevel[] cclevels = { ContentControlLevel.Row };

        /// <summary>
        /// Backing fields for Height and MinHeight, despite their names.
        /// </summary>
        uint _paraId;
        uint _textId;

        internal Row(Body body) : base(body, false, false)
        {
        }

        /// <summary>
        /// Gets the previous <see cref="Row"/> object that precedes the current row
        /// or <see langword="null"/> if this is the first row of the table.
        /// </summary>
        [Navigation]
        public Row Previous => ParentBody.findPreviousContentByDoubleLinkedList<Row>(Start, null, MarkerType.End);

        /// <summary>
        /// Gets the next <see cref="Row"/> object that follows the current row
        /// or <see langword="null"/> if this is the last row of the table.
        /// </summary>
        [Navigation]
        public Row Next => ParentBody.findNextContentByDoubleLinkedList<Row>(End, null, MarkerType.Start);


        /// <summary>
        /// Gets the <see cref="Table"/> object to which this row belongs.
        /// </summary>
        [Navigation]
        public Table Table => FindAncestor<Table>();

        /// <summary>
        /// Gets the index position of this row in its parent <see cref="Table"/> object.
        /// </summary>
        public int Index => Table.Rows.IndexOf(this);

        /// <summary>
        /// Gets the cell collection of this row.
        /// </summary>
        public CellCollection Cells
        {
            get
            {
                if (_cellCollection == null)
                {
                    _cellCollection = new CellCollection(this);
                }
                return _cellCollection;
            }
        }


        /// <summary>
        /// Gets the format object of the current row.
        /// </summary>
        public RowFormat Format
        {
            get
            {
                if (_rowFormat == null)
                {
                    _rowFormat = new RowFormat(this, string.Empty);
                }
                return _rowFormat;
            }
        }

        /// <summary>
        /// Gets a <see cref="RowRevisionId"/> object that contains id numbers
        /// of revision that created this row.
        /// </summary>
        /// <remarks>
        /// When revisions are accepted or rejected,
        /// revisions included in <see cref="RevisionId"/> are accepted or rejected together.
        /// So if rows A and B have the same <see cref="RevisionId"/> value, 
        /// they are considered as the same revision to accept or reject.
        /// </remarks>
        [Navigation]
        public RowRevisionId RevisionId
        {
            get
            {
                if (_rowRevisionId == null)
                {
                    _rowRevisionId = new RowRevisionId();
                }
                return _rowRevisionId;
            }
        }

        /// <overloads>
        /// <summary>
        /// Adds a structured document tag (content control) in the row.
        /// </summary>
        /// </overloads>
        /// <summary>
        /// Adds a structured document tag (content control) containing the current row.
        /// </summary>
        /// <param name="type">The type of the new content control.</param>
        /// <param name="fillContent">Specifies whether or not <see cref = "ControlContent.Text" />
        /// is set to the content control when it is inserted in the document.</param>
        /// <returns>The added structured document tag.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when <paramref name="type"/> is an unexpected value.
        /// </exception>
        public ContentControl AddContentControl(ContentControlType type, bool fillContent = true)
        {
            return GetRange().ContentControls.Add(type, fillContent);
        }

        internal override GrapeCity.Documents.Core.ContentKind ContentKind => GrapeCity.Documents.Core.ContentKind.Row;

        internal override bool IsSplittable => true;

        /// <summary>
        /// Splitting a row produces an empty clone that shares the original's formatting reference,
        /// with no cells.
        /// </summary>
        internal override ContentObject Split2()
        {
            return Clone(ParentBody);
        }

        internal override ContentCategory ParentRelation => ContentCategory.Block;

        internal override ContentObject Clone(Body newParent)
        {
            var result = new Row(newParent);
            ((IFormattingSource2)this).CopyDirectFormattingTo(result);
            return result;
        }

        internal override Type[] AllowedParentTypes => ValidParentTypes;

        internal override ContentControlLevel[] AllowedControlLevels => cclevels;

        internal uint Height
        {
            get
            {
                return _paraId;
            }
            set
            {
                _paraId = value;
            }
        }

        internal uint MinHeight
        {
            get
            {
                return _textId;
            }
            set
            {
                _textId = value;
            }
        }

        internal bool HasRevision
        {
            get
            {
                return (_rowRevisionId != null);
            }
        }

        /// <summary>
        /// Adds the property values of the single highest-priority conditional override that
        /// applies to this row: first row, then last row, then band 1, then band 2. Returns false
        /// when none applies.
        /// </summary>
        internal override bool IsFormattingComplete(List<Dictionary<string, object>> st_list)
        {
            var tableStyle = this.Table.Style?.Table;
            var hit = GetConditionalStyleFlags(tableStyle);
            // Read before the None check, so a table without a resolved table style fails here
            // rather than returning false.
            var opts = tableStyle.Resolver.CurrentConditionalFlags;
            if (hit == CellFormatFlags.None)
                return false;

            var retmatched = true;
            if (hit.HasFlag(CellFormatFlags.FirstRow) 
                && opts.FirstRow)
            {
                st_list.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.FirstRow]).GetInheritedFormattingLayers(false, true, TableStyleOverride.FirstRow));
            }
            else if(hit.HasFlag(CellFormatFlags.LastRow)
                && opts.LastRow)
            {
                st_list.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.LastRow]).GetInheritedFormattingLayers(false, true, TableStyleOverride.LastRow));
            }
            else if (hit.HasFlag(CellFormatFlags.Band1Horizontal)
                && opts.Band1Horizontal)
            {
                st_list.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.Band1Horizontal]).GetInheritedFormattingLayers(false, true, TableStyleOverride.Band1Horizontal));
            }
            else if (hit.HasFlag(CellFormatFlags.Band2Horizontal)
                && opts.Band2Horizontal)
            {
                st_list.AddRange(((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.Band2Horizontal]).GetInheritedFormattingLayers(false, true, TableStyleOverride.Band2Horizontal));
            }
            else
                retmatched = false;

            return retmatched;
        }

        /// <summary>
        /// Same priority order as IsFormattingComplete; the first matching override answers the
        /// lookup even if it lacks the property. bRoot stays true only when no override applies.
        /// </summary>
        internal override bool TryFindTableFormatting<T>(string angProp, T def, out T result, out IFormattingSource2 st, ref int match, out bool bRoot)
        {
            st = null;
            result = default(T);
            bRoot = true;

            var tableStyle = this.Table.Style?.Table;
            var hit = GetConditionalStyleFlags(tableStyle);
            var opts = tableStyle.Resolver.CurrentConditionalFlags;
            if (hit == CellFormatFlags.None)
                return false;

            if (hit.HasFlag(CellFormatFlags.FirstRow) && opts.FirstRow)
            {
                bRoot = false;
                // 우선순위는 Firstrow
                return ((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.FirstRow]).TryGetPropertyValue<T>(angProp, def, out result, out st, ref match, false, true, TableStyleOverride.FirstRow);
            }
            if (hit.HasFlag(CellFormatFlags.LastRow) && opts.LastRow)
            {
                bRoot = false;
                // lastrow가 그다음 우선순위
                return ((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.LastRow]).TryGetPropertyValue<T>(angProp, def, out result, out st, ref match, false, true, TableStyleOverride.LastRow);
            }
            if (hit.HasFlag(CellFormatFlags.Band1Horizontal) && opts.Band1Horizontal)
            {
                bRoot = false;
                return ((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.Band1Horizontal]).TryGetPropertyValue<T>(angProp, def, out result, out st, ref match, false, true, TableStyleOverride.Band1Horizontal);
            }
            if (hit.HasFlag(CellFormatFlags.Band2Horizontal) && opts.Band2Horizontal)
            {
                bRoot = false;
                return ((IFormattingChain)tableStyle.Conditionals[TableStyleOverride.Band2Horizontal]).TryGetPropertyValue<T>(angProp, def, out result, out st, ref match, false, true, TableStyleOverride.Band2Horizontal);
            }

            return false;
        }

        /// <summary>
        /// Combines the table's direct style options, which enable conditions, with the style's
        /// resolver flags, which say whether the style defines them. A null style yields None.
        /// </summary>
        internal CellFormatFlags GetConditionalStyleFlags(TableStyle tableStyle)
        {
            CellFormatFlags hit = CellFormatFlags.None;
            if (tableStyle == null)
                return hit;

            var opts = this.Table.Format.DirectStyleOptions;
            var opt = tableStyle.Resolver.CurrentConditionalFlags;

            bool bUseFirstRow = opts.HasFlag(TableStyleOptions.FirstRow);
            if (bUseFirstRow)
            {
                if (this.Table.Rows.First == this)
                {
                    hit |= CellFormatFlags.FirstRow;
                }
            }
            if (opts.HasFlag(TableStyleOptions.LastRow))
            {
                if (this.Table.Rows.Last == this)
                {
                    hit |= CellFormatFlags.LastRow;
                }
            }

            // Banding is computed only when the style defines at least one horizontal band.
            if (opts.HasFlag(TableStyleOptions.RowBands) && (opt.Band1Horizontal || opt.Band2Horizontal))
            {
                int nIndex = this.Index;
                // The header row is excluded from band counting, so the row after it starts band
                // 1. With RowStripe 2 and a header present, row indexes 1-2 give band 1 and 3-4
                // give band 2.
                if (bUseFirstRow && opt.FirstRow && nIndex != 0)
                {
                    nIndex--;
                }
                var mod2 = (nIndex / (int)tableStyle.RowStripe) % 2;
                if (mod2 == 0)
                {
                    if (opt.Band1Horizontal)
                        hit |= CellFormatFlags.Band1Horizontal;
                }
                else   
                {
                    if (opt.Band2Horizontal)
                        hit |= CellFormatFlags.Band2Horizontal;
                }
            }
            
            return hit;
        }

        internal bool HasRowFormatting
        {
            get
            {
                // True once Format has been accessed, even if nothing was set on it.
                return (_rowFormat != null
                    || ((IFormattingSource2)this).HasDirectFormatting("RowFormat")
                    || ((IFormattingSource2)this).HasDirectFormatting(TableFormatBase.TableFormatKey));
            }
        }
    }
}
