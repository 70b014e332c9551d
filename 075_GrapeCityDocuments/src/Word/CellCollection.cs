using System;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a collection of cells in a row.
    /// </summary>
    [Collection]
    public class CellCollection : ContentObjectCollection<Cell>
    {
        /// <summary>
        /// Set only by the row-based constructors; when set, an explicit "before" cell must belong
        /// to this row, and enumeration walks the row itself.
        /// </summary>
        private Row _row;

        internal CellCollection(RangeBase range) : base(range)
        {
        }

        internal CellCollection(RangeBase range, Func<ContentSource<Cell>> contentGetter)
            : base(range, contentGetter)
        {
        }

        internal CellCollection(Row row) : base(row.GetRange())
        {
            _row = row;
        }

        internal CellCollection(Row row, Func<ContentSource<Cell>> contentGetter)
            : this(row)
        {
            // Assigned after the row constructor runs, so CreateCursor prefers this getter over
            // enumerating the row directly.
            rangeFactory = contentGetter;
        }

        /// <summary>
        /// Adds an empty cell to the end of row or the end of row collection of the current table.
        /// </summary>
        /// <returns>A <see cref="Cell"/> object representating the added cell.</returns>
        /// <exception cref="InvalidInsertPositionException">
        /// Thrown when neither end of row nor a cell is specified.
        /// </exception>
        public Cell Add()
        {
            return Insert((Cell)null);
        }

        /// <summary>
        /// Adds an empty cell before the given cell.
        /// </summary>
        /// <param name="before">The <see cref="Cell"/> object that the new cell is inserted before.</param>
        /// <returns>A <see cref="Cell"/> object representating the added cell.</returns>
        /// <exception cref="InvalidInsertPositionException">
        /// Thrown when <paramref name="before"/> is a <see langword="null"/> reference,
        /// neither end of row nor a cell is specified, or <paramref name="before"/> does not belong to the collection.
        /// </exception>
        public Cell Insert(Cell before)
        {
            return Insert((string)null, before);
        }

        /// <summary>
        /// Adds a cell with text at the end of row or the end of row collection of the current table.
        /// </summary>
        /// <param name="text">Text to fill the cell.</param>
        /// <returns>A <see cref="Cell"/> object representating the added cell.</returns>
        /// <exception cref="InvalidInsertPositionException">
        /// Thrown when neither end of row nor a cell is specified.
        /// </exception>
        public Cell Add(string text)
        {
            return Insert(text, (Cell)null);
        }

        /// <summary>
        /// Adds a cell with text before the given cell.
        /// </summary>
        /// <param name="text">Text to fill the cell.</param>
        /// <param name="before">The <see cref="Cell"/> object that the new cell is inserted before.</param>
        /// <returns>A <see cref="Cell"/> object representating the added cell.</returns>
        /// <exception cref="InvalidInsertPositionException">
        /// Thrown when <paramref name="before"/> is a <see langword="null"/> reference,
        /// neither end of row nor a cell is specified, or <paramref name="before"/> does not belong to the collection.
        /// </exception>
        public Cell Insert(string text, Cell before)
        {
            // Appending needs a row to append into; with no "before" cell and no row in the range
            // there is nowhere to put the cell.
            if (before == null && Range.Rows.Last == null)
                throw new InvalidInsertPositionException(LocalizedMessages.Message056);
            if (before != null)
            {
                // A collection bound to a row rejects cells of other rows, even when those rows
                // are inside the same range.
                if (_row != null && before.Row != _row)
                    throw new InvalidInsertPositionException(string.Format(LocalizedMessages.Message055, nameof(before)));
                if (!Range.Rows.Contains(before.Row))
                    throw new InvalidInsertPositionException(string.Format(LocalizedMessages.Message055, nameof(before)));
            }
            // Anchor preference: the given cell, then the owning row, then the last row in the
            // range, then the range itself.
            var range = (RangeBase)before?.GetRange() ?? _row?.GetRange() ?? Range.Rows.Last.GetRange() ?? Range;
            var location = before != null ? InsertLocation.Before : InsertLocation.End;
            return InsertCell(range, text, location);
        }

        /// <summary>
        /// Insert a cell with text before or after the range.
        /// </summary>
        /// <param name="text">Text to fill the cell.</param>
        /// <param name="location">
        /// Specifies where to insert the cell.
        /// The <see cref = "InsertLocation.Contents" /> value is ignored, and treated as same as <see cref = "InsertLocation.End" />.
        /// </param>
        /// <returns>A <see cref="Cell"/> object representating the added cell.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when <paramref name="location"/> is neither <see cref = "InsertLocation.Before" /> nor <see cref = "InsertLocation.After" />.
        /// </exception>
        public Cell Insert(string text, InsertLocation location)
        {
            return InsertCell(Range, text, location);
        }

        /// <summary>
        /// Enumeration source priority: explicit getter, then the owning row's children, then
        /// whatever cells fall inside the range.
        /// </summary>
        internal override ContentSource<Cell> CreateCursor()
        {
            if (rangeFactory != null)
                return rangeFactory();
            if (_row != null)
                return new ContentEnumerator<Cell>(_row);
            return new RangeObjectEnumerator<Cell>(Range);
        }

        /// <summary>
        /// The new cell always gets content: an empty paragraph when text is null, otherwise the
        /// text inserted at its start.
        /// </summary>
        internal Cell InsertCell(RangeBase range, string text, InsertLocation location)
        {
            var newObj = Insert3(new Cell(Range.OwnerBody), location, range, true);

            if (text == null)
            {
                newObj.GetRange().Paragraphs.Insert(InsertLocation.Start);
            }
            else
            {
                Text.InsertAt(newObj.GetRange(), text, null, InsertLocation.Start);
            }
            return newObj;
        }

        internal bool TryInsert(InsertLocation location, out Exception reason)
        {
            // Same anchor order as Insert, but a missing last row falls back to the range instead
            // of throwing.
            RangeBase range = (RangeBase)_row?.GetRange() ?? Range.Rows.Last?.GetRange() ?? Range;
            return TryInsert(new Cell(Range.OwnerBody), location, range, out reason, true);
        }
    }
}
