using System;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a table in a document.
    /// </summary>
    public class Table : FormattedContentObject, IBrowsable<Table>
    {
        private RowCollection _rowCollection;
        private TableFormat _tableFormat;

        private static readonly Type[] ValidParentTypes = { typeof(Body), typeof(Cell), typeof(ControlContent), typeof(TextFrame) };
        private static readonly ContentControlLevel[] cclevels = { default(ContentControlLevel) };


        internal Table(Body body) : base(body)
        {
        }

        /// <summary>
        /// Gets the previous <see cref="Table"/> object that precedes the current table
        /// or <see langword="null"/> if this is the first table in the document.
        /// </summary>
        [Navigation]
        public Table Previous => ParentBody.findPreviousContentByDoubleLinkedList<Table>(Start, null, MarkerType.End);

        /// <summary>
        /// Gets the next <see cref="Table"/> object that follows the current table
        /// or <see langword="null"/> if this is the last table in the document.
        /// </summary>
        [Navigation]
        public Table Next => ParentBody.findNextContentByDoubleLinkedList<Table>(End, null, MarkerType.Start);

        /// <summary>
        /// Gets the row collection of this table.
        /// </summary>
        public RowCollection Rows
        {
            get
            {
                if (_rowCollection == null)
                {
                    _rowCollection = new RowCollection(this);
                }
                return _rowCollection;
            }
        }

        /// <summary>
        /// Gets the parent <see cref="Table"/> object in which this table is contained in.
        /// </summary>
        /// <returns>A <see cref="Table"/> object.</returns>
        [Navigation]
        public Table ParentTable
        {
            get
            {
                // Only a table whose direct parent is a cell has a parent table; tables inside
                // other containers report null.
                if (ParentContent == null || ParentContent.ContentKind != GrapeCity.Documents.Core.ContentKind.Cell2) 
                    return null;
                return ((Cell)ParentContent).Table;
            }
        }

        private bool IsParentOf(Table other)
        {
            return other.ParentTable == this;
        }

        /// <summary>
        /// Gets the nested tables contained in this table.
        /// </summary>
        /// <returns>A <see cref="Table"/> object collection.</returns>
        [Navigation]
        public Table[] NestedTabels
        {
            // Only direct children are returned: every table in this table's range is collected,
            // then deeper nested tables are filtered out by ParentTable.
            get
            {
                var range = new TableCollection(this.GetRange());
                return range.Where(IsParentOf).ToArray();
            }
        }

        /// <summary>
        /// Gets the format object of the current table.
        /// </summary>
        public TableFormat Format
        {
            get
            {
                if (_tableFormat == null)
                {
                    _tableFormat = new TableFormat(this, string.Empty);
                }
                return _tableFormat;
            }
        }

        /// <summary>
        /// Gets the <see cref="Style"/> object of the current table.
        /// </summary>
        [Navigation]
        [MapTo("WordName")]
        public Style Style
        {
            get
            {
                return GetBaseStyle();
            }
            set
            {
                // Null is allowed and clears StyleName, which makes GetBaseStyle fall back to the
                // default table style.
                if (value != null && value.Type != StyleType.Table)
                {
                    throw new ArgumentException(LocalizedMessages.FormatMessage(LocalizedMessages.Message020, "Table", null, "Style"));
                }
                StyleName = value?.StyleIdKey;
            }
        }

        /// <summary>
        /// Gets the cell at specified <paramref name="rowIndex"/> and <paramref name="cellIndex"/>.
        /// </summary>
        /// <param name="rowIndex">The row index of the returned cell.</param>
        /// <param name="cellIndex">The column index of the returned cell.</param>
        /// <returns>A <see cref="Cell"/> object which represents the cell at specified position.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when specified indices are out of range.
        /// </exception>
        public Cell this[int rowIndex, int cellIndex] => Rows[rowIndex].Cells[cellIndex];

        /// <summary>
        /// Split the table at a specified row.
        /// </summary>
        /// <param name="row">
        /// If splitting location is <see cref="InsertLocation.Before"/> or <see cref="InsertLocation.After"/> of a row,
        /// this parameter must be specified the splitting row.
        /// Otherwise, must be specified a <see langword="null"/> reference.
        /// </param>
        /// <param name="location">
        /// Specify where to split the table.
        /// If <paramref name="row"/> is specifed, value must be
        /// <see cref="InsertLocation.Before"/> or <see cref="InsertLocation.After"/>.
        /// Otherwise, value must be <see cref="InsertLocation.Start"/>
        /// or <see cref="InsertLocation.End"/>.
        /// </param>
        /// <returns>A newly created <see cref="Table"/> object.</returns>
        /// <exception cref="InvalidSplitPositionException">
        /// Thrown when <paramref name="row"/> is not contained by this table,
        /// or <paramref name="row"/> is a <see langword="null"/> reference and
        /// <paramref name="location"/> is <see cref="InsertLocation.Before"/> or <see cref="InsertLocation.After"/>,
        /// or <paramref name="row"/> is not a <see langword="null"/> reference
        /// and <paramref name="location"/> is <see cref="InsertLocation.Start"/> or <see cref="InsertLocation.End"/>.
        /// </exception>
        /// <remarks>
        /// If <paramref name="location"/> is <see cref="InsertLocation.Before"/>, the table will be split before the specified row,
        /// so that the specified row and following rows are moved to a new table.
        /// If <paramref name="location"/> is <see cref="InsertLocation.After"/>, the table will be split after the specified row,
        /// and the table will there be three tables.
        /// </remarks>
        public Table Split(Row row, InsertLocation location)
        {
            if (row != null && row.Table != this)
                throw new InvalidSplitPositionException(string.Format(LocalizedMessages.Message051, nameof(row)));

            // A row-relative split needs Before or After; a table-edge split without a row needs
            // Start or End.
            if (row != null && location != InsertLocation.Before && location != InsertLocation.After)
                throw new InvalidSplitPositionException(LocalizedMessages.Message052);

            if (row == null && location != InsertLocation.Start && location != InsertLocation.End)
                throw new InvalidSplitPositionException(LocalizedMessages.Message053);

            return ParentBody.splitRight<Table>(this, row, location);

        }

        /// <overloads>
        /// <summary>
        /// Adds a structured document tag (content control) in the table.
        /// </summary>
        /// </overloads>
        /// <summary>
        /// Adds a structured document tag (content control) containing the current table.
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

        internal override GrapeCity.Documents.Core.ContentKind ContentKind => GrapeCity.Documents.Core.ContentKind.Section2;

        internal override ContentObject Split2()
        {
            return Clone(ParentBody);
        }

        internal override ContentCategory ParentRelation => ContentCategory.Block;

        internal override ContentObject Clone(Body newParent)
        {
            Table result = new Table(newParent);
            result.StyleName = StyleName;
            ((IFormattingSource2)this).CopyDirectFormattingTo(result);
            return result;
        }

        internal override Type[] AllowedParentTypes => ValidParentTypes;

        internal override ContentControlLevel[] AllowedControlLevels => cclevels;

        /// <summary>
        /// A missing name, an unknown name, or a name that resolves to a non-table style all fall
        /// back to the document's default table style.
        /// </summary>
        internal override Style GetBaseStyle()
        {
            Style style = StyleName != null ? Document.Styles.FindStyle(StyleName) : null;
            if (style != null && style.Type != StyleType.Table)
            {
                style = null;
            }
            return style ?? Document.Styles.GetDefaultStyle(StyleType.Table);
        }

        /// <summary>
        /// Assumes other is a Table; any other type causes a null dereference here.
        /// </summary>
        internal override bool MatchesStructure(ContentObject other)
        {
            Table t = other as Table;
            if (StyleName != t.StyleName)
            {
                return false;
            }
            return base.MatchesStructure(t);
        }

        internal bool HasFormatting
        {
            get
            {
                return (_tableFormat != null
                    || ((IFormattingSource2)this).HasDirectFormatting(TableFormatBase.TableFormatKey));
            }
        }

    }
}
