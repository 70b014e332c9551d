using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a collection of the tables in a document.
    /// </summary>
    [Collection]
    public class TableCollection : ContentObjectCollection<Table>
    {
        internal TableCollection(RangeBase range) : base(range)
        {
        }

        internal TableCollection(RangeBase range, Func<ContentSource<Table>> contentGetter)
            : base(range, contentGetter)
        {
        }

        /// <summary>
        /// Adds a new empty table with one row and one column on the end of the collection.
        /// </summary>
        /// <returns>A <see cref="Table"/> object representating the added table.</returns>
        public Table Add()
        {
            // One column and one row produce the documented table with a single cell.
            return Insert(1, 1, InsertLocation.End);
        }

        /// <summary>
        /// Adds a new empty table with one row and one column, and specified style on the end of the collection.
        /// </summary>
        /// <param name="style">The style applied to the new table.</param>
        /// <returns>A <see cref="Table"/> object representating the added table.</returns>
        public Table Add(Style style)
        {
            return Insert(1, 1, style, InsertLocation.End);
        }

        /// <summary>
        /// Adds a new empty table with specified number of columns and rows on the end of the collection.
        /// </summary>
        /// <param name="columns">Number of columns of the new table.</param>
        /// <param name="rows">Number of rows of the new table.</param>
        /// <returns>A <see cref="Table"/> object representating the added table.</returns>
        public Table Add(int columns, int rows)
        {
            return Insert(columns, rows, InsertLocation.End);
        }

        /// <summary>
        /// Adds a new empty table with specified number of columns, rows and style on the end of the collection.
        /// </summary>
        /// <param name="columns">Number of columns of the new table.</param>
        /// <param name="rows">Number of rows of the new table.</param>
        /// <param name="style">The style applied to the new table.</param>
        /// <returns>A <see cref="Table"/> object representating the added table.</returns>
        public Table Add(int columns, int rows, Style style)
        {
            return Insert(columns, rows, style, InsertLocation.End);
        }

        /// <overloads>
        /// <summary>
        /// Insert a new table with empty paragraph.
        /// </summary>
        /// </overloads>
        /// <summary>
        /// Insert a new empty table with one row and one column before or after the range.
        /// </summary>
        /// <param name="location">
        /// Specifies where to insert.
        /// The <see cref = "InsertLocation.Contents" /> value is ignored, and treated as same as <see cref = "InsertLocation.End" />.
        /// </param>
        /// <returns>A <see cref="Table"/> object representating the added table.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when the <paramref name="location"/> is not <see cref = "InsertLocation.Before" />
        /// or <see cref = "InsertLocation.After" />.
        /// </exception>
        public Table Insert(InsertLocation location)
        {
            return Insert(1, 1, location);
        }

        /// <summary>
        /// Insert a new empty table with one row and one column with the specified style before or after the range.
        /// </summary>
        /// <param name="style">The style applied to the new table.</param>
        /// <param name="location">
        /// Specifies where to insert.
        /// The <see cref = "InsertLocation.Contents" /> value is ignored, and treated as same as <see cref = "InsertLocation.End" />.
        /// </param>
        /// <returns>A <see cref="Table"/> object representating the added table.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when the <paramref name="location"/> is not <see cref = "InsertLocation.Before" />
        /// or <see cref = "InsertLocation.After" />.
        /// </exception>
        public Table Insert(Style style, InsertLocation location)
        {
            return Insert(1, 1, style, location);
        }

        /// <summary>
        /// Insert a new empty table with a given number of cells and rows before or after the range.
        /// </summary>
        /// <param name="columns">Number of columns of the new table.</param>
        /// <param name="rows">Number of rows of the new table.</param>
        /// <param name="location">
        /// Specifies where to insert.
        /// The <see cref = "InsertLocation.Contents" /> value is ignored, and treated as same as <see cref = "InsertLocation.End" />.
        /// </param>
        /// <returns>A <see cref="Table"/> object representating the added table.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when the <paramref name="location"/> is not <see cref = "InsertLocation.Before" />
        /// or <see cref = "InsertLocation.After" />.
        /// </exception>
        public Table Insert(int columns, int rows, InsertLocation location)
        {
            // Each row array holds null entries, so every cell is created with an empty paragraph.
            // A negative count throws.
            var texts = new string[rows][];
            for (int i = 0; i < rows; i++)
            {
                texts[i] = new string[columns];
            }
            return Insert(texts, location);
        }

        /// <summary>
        /// Insert a new empty table with a given number of cells and rows before or after the range.
        /// </summary>
        /// <param name="columns">Number of columns of the new table.</param>
        /// <param name="rows">Number of rows of the new table.</param>
        /// <param name="style">The style applied to the new table.</param>
        /// <param name="location">
        /// Specifies where to insert.
        /// The <see cref = "InsertLocation.Contents" /> value is ignored, and treated as same as <see cref = "InsertLocation.End" />.
        /// </param>
        /// <returns>A <see cref="Table"/> object representating the added table.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when the <paramref name="location"/> is not <see cref = "InsertLocation.Before" />
        /// or <see cref = "InsertLocation.After" />.
        /// </exception>
        public Table Insert(int columns, int rows, Style style, InsertLocation location)
        {
            var texts = new string[rows][];
            for (int i = 0; i < rows; i++)
            {
                texts[i] = new string[columns];
            }
            return Insert(texts, style, location);
        }

        /// <overloads>
        /// <summary>
        /// Insert a new table.
        /// </summary>
        /// </overloads>
        /// <summary>
        /// Adds a new table with given texts on the end of the collection.
        /// </summary>
        /// <param name="texts">The texts to initialize the content of the table.</param>
        /// <param name="style">The style applied to the new table.</param>
        /// <returns>A <see cref="Table"/> object representating the added table.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when <paramref name="texts"/> is <see langword="null"/>,
        /// or <paramref name="texts"/> has a table with a column whose last row is not completed.
        /// </exception>
        public Table Add(string[][] texts, Style style = null)
        {
            return Insert(texts, style, InsertLocation.End);
        }

        /// <summary>
        /// Insert a new table with given texts before or after the range.
        /// </summary>
        /// <param name="texts">The texts to initialize the content of the table.</param>
        /// <param name="location">
        /// Specifies where to insert. 
        /// The <see cref = "InsertLocation.Contents" /> value is ignored, and treated as same as <see cref = "InsertLocation.End" />.
        /// </param>
        /// <returns>A <see cref="Table"/> object representating the added table.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when <paramref name="texts"/> is <see langword="null"/>,
        /// or <paramref name="texts"/> has a table with a column whose last row is not completed,
        /// or the <paramref name="location"/> is not <see cref = "InsertLocation.Before" />
        /// or <see cref = "InsertLocation.After" />.
        /// </exception>
        public Table Insert(string[][] texts, InsertLocation location)
        {
            return Insert(texts, (Style)null, location);
        }

        /// <summary>
        /// Insert a new table with given texts before or after the range.
        /// </summary>
        /// <param name="texts">The texts to initialize the content of the table.</param>
        /// <param name="style">The style applied to the new table.</param>
        /// <param name="location">
        /// Specifies where to insert. 
        /// The <see cref = "InsertLocation.Contents" /> value is ignored, and treated as same as <see cref = "InsertLocation.End" />.
        /// </param>
        /// <returns>A <see cref="Table"/> object representating the added table.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when <paramref name="texts"/> is <see langword="null"/>,
        /// or <paramref name="texts"/> has a table with a column whose last row is not completed,
        /// or the <paramref name="location"/> is not <see cref = "InsertLocation.Before" />
        /// or <see cref = "InsertLocation.After" />.
        /// </exception>
        public Table Insert(string[][] texts, Style style, InsertLocation location)
        {
            if (style != null && style.Type != StyleType.Table)
            {
                throw new ArgumentException(LocalizedMessages.FormatMessage(LocalizedMessages.Message020, "Table", null, "Insert"));
            }
            var newObj = new Table(this.Range.OwnerBody);
            Marker start, end;
            // Resolves the markers before insertion; inside a cell they may be moved so the table
            // lands before the cell's trailing paragraph.
            FindInsertRange(newObj, location, out start, out end);

            newObj = Insert2(newObj, start, end);

            // set default table position.
            var pos = newObj.Format.Position;
            pos.Horizontal.Type = TablePositionType.Alignment;
            pos.Horizontal.RelativeTo = TableHorizontalRelativePosition.Column;
            pos.Vertical.RelativeTo = TableVerticalRelativePosition.Margin;
            // The position and style options are set before any rows are created, so rows are
            // built under the default options.
            newObj.Format.StyleOptions = TableStyleOptions.Default;

            if (style != null)
            {
                newObj.Style = style;
            }

            // create cells.
            var range = (RangeBase)newObj.GetRange();
            var col = newObj.Rows;
            // A null texts throws here, after the empty table has already been inserted.
            for (int row = 0; row < texts.Length; row++)
            {
                col.InsertRow(range, texts[row], InsertLocation.End);
            }
            return newObj;
        }

        internal bool TryInsert(InsertLocation location, out Exception reason)
        {
            var newObj = new Table(this.Range.OwnerBody);
            Marker start, end;
            FindInsertRange(newObj, location, out start, out end);

            return TryInsert(newObj, start, end, out reason);
        }

        /// <summary>
        /// When the target end falls in the cell's last paragraph, the table goes in front of that
        /// paragraph so the cell still ends with a paragraph. An empty last paragraph is reused;
        /// otherwise a new one is added after it first.
        /// </summary>
        private void FindInsertRange(ContentObject content, InsertLocation location, out Marker start, out Marker end)
        {
            ResolveMarkers(content, location, out start, out end);
            if (this.Range is Range r)
            {
                var tc = r.ParentCell;
                if (tc == null) return;

                var lastParagraph = tc.GetRange().Paragraphs.Last;
                var storyRange = r.OwnerBody.GetPersistentRange(lastParagraph.End, tc.End);
                // Inserting outside the cell's trailing paragraph region keeps the resolved
                // markers.
                if (!IsBetween(storyRange, end))
                {
                    return;
                }
                end = storyRange.Start;
                start = end.Previous;

                var lastCellRange = lastParagraph.GetRange();
                if (!IsBetween(lastCellRange, end))
                {
                    return;
                }

                if (lastCellRange.IsEmpty)
                {
                    end = lastParagraph.Start;
                    start = end.Previous;
                }
                else
                {
                    var newLastParagraph = lastCellRange.Paragraphs.Insert(InsertLocation.After);
                    end = newLastParagraph.Start;
                    start = end.Previous;
                }
            }
        }

        /// <summary>
        /// Walks backward from End, stopping before Start is tested, so a position equal to
        /// range.Start counts as outside.
        /// </summary>
        private bool IsBetween(Range range, Marker pos)
        {
            for (var m = range.End; m != range.Start; m = m.Previous)
            {
                if (m == pos) return true;
            }
            return false;
        }
    }
}
