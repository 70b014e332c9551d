using System;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a collection of rows of a table.
    /// </summary>
    [Collection]
    public class RowCollection : ContentObjectCollection<Row>
    {
        private Table _table;

        internal RowCollection(RangeBase range) : base(range)
        {
        }

        internal RowCollection(RangeBase range, Func<ContentSource<Row>> contentGetter)
            : base(range, contentGetter)
        {
        }

        internal RowCollection(Table table) : base(table.GetRange())
        {
            _table = table;
        }

        internal RowCollection(Table table, Func<ContentSource<Row>> contentGetter)
            : this(table)
        {
            rangeFactory = contentGetter;
        }

        /// <summary>
        /// Adds an empty row to the end of the table.
        /// </summary>
        /// <returns>A <see cref="Row"/> object representating the added row.</returns>
        /// <exception cref="InvalidInsertPositionException">
        /// Thrown when the <see cref="RowCollection.Range"/> property
        /// does not contain any table.
        /// </exception>
        public Row Add()
        {
            return Insert((Row)null);
        }

        /// <summary>
        /// Adds an empty row before the given row.
        /// </summary>
        /// <param name="before">The <see cref="Row"/> object that the new row is inserted before.</param>
        /// <returns>A <see cref="Row"/> object representating the added row.</returns>
        /// <exception cref="InvalidInsertPositionException">
        /// Thrown when <paramref name="before"/> is a <see langword="null"/> reference,
        /// or <paramref name="before"/> does not belong to the collection.
        /// </exception>
        public Row Insert(Row before)
        {
            return Insert((string[])null, before);
        }

        /// <summary>
        /// Adds a row with given texts to the end of the table.
        /// </summary>
        /// <param name="texts">Texts to fill cells in the new row.</param>
        /// <returns>A <see cref="Row"/> object representating the added row.</returns>
        /// <exception cref="InvalidInsertPositionException">
        /// Thrown when <paramref name="texts"/> is a <see langword="null"/> reference,
        /// wihout initializing the contents of cells,
        /// or the <see cref="RowCollection.Range"/> property does not contain any table.
        /// </exception>
        public Row Add(params string[] texts)
        {
            return Insert(texts, (Row)null);
        }

        /// <summary>
        /// Adds a row with given texts before the given row.
        /// </summary>
        /// <param name="texts">Texts to fill cells in the new row.</param>
        /// <param name="before">The <see cref="Row"/> object that the new row is inserted before.</param>
        /// <returns>A <see cref="Row"/> object representating the added row.</returns>
        /// <exception cref="InvalidInsertPositionException">
        /// Thrown when <paramref name="texts"/> is a <see langword="null"/> reference,
        /// wihout initializing the contents of cells,
        /// or, <paramref name="before"/> is a <see langword="null"/> reference,
        /// or <paramref name="before"/> does not belong to the collection.
        /// </exception>
        public Row Insert(string[] texts, Row before)
        {
            // Appending needs a table in the range; with no "before" row and no table, there is
            // nowhere to add.
            if (before == null && Range.Tables.Last == null)
                throw new InvalidInsertPositionException(LocalizedMessages.Message054);
            if (before != null)
            {
                if (_table != null && before.Table != _table)
                    throw new InvalidInsertPositionException(string.Format(LocalizedMessages.Message051, nameof(before)));
                if (!Range.Tables.Contains(before.Table))
                    throw new InvalidInsertPositionException(string.Format(LocalizedMessages.Message051, nameof(before)));
            }

            // Anchor preference: the given row, then the owning table, then the last table in the
            // range, then the range.
            var range = (RangeBase)before?.GetRange() ?? _table?.GetRange() ?? Range.Tables.Last.GetRange() ?? Range;
            var location = before != null ? InsertLocation.Before : InsertLocation.End;
            return InsertRow(range, texts, location);
        }

        /// <summary>
        /// Insert a row with text before or after the range.
        /// </summary>
        /// <param name="texts">Texts to fill cells in the new row.</param>
        /// <returns>A <see cref="Row"/> object representating the added row.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when <paramref name="location"/> is neither <see cref = "InsertLocation.Before" /> nor <see cref = "InsertLocation.After" />.
        /// </exception>
        public Row Insert(string[] texts, InsertLocation location)
        {
            return InsertRow(Range, texts, location);
        }

        internal override ContentSource<Row> CreateCursor()
        {
            if (rangeFactory != null) 
                return rangeFactory();
            if (_table != null)
                return new ContentEnumerator<Row>(_table);
            return new RangeObjectEnumerator<Row>(Range);
        }

        /// <summary>
        /// One cell is appended per entry in texts; null texts gives a row with no cells, and a
        /// null entry gives an empty-paragraph cell.
        /// </summary>
        internal Row InsertRow(RangeBase range, string[] texts, InsertLocation location)
        {
            var newObj = Insert3(new Row(Range.OwnerBody), location, range, true);

            if(texts != null)
            {
                var col = newObj.Cells;
                var cr = (RangeBase)newObj.GetRange();
                foreach (var text in texts)
                {
                    // add cell
                    col.InsertCell(cr, text, InsertLocation.End);
                }
            }
            return newObj;
        }

        internal bool TryInsert(InsertLocation location, out Exception reason)
        {
            // Unlike Insert, a missing table falls back to the range instead of throwing.
            RangeBase range = (RangeBase)_table?.GetRange() ?? Range.Tables.Last?.GetRange() ?? Range;
            return TryInsert(new Row(Range.OwnerBody), location, range, out reason, true);
        }

    }
}
