using System;
using System.Collections;


namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
    /// <summary>
    /// Represents Worksheet contents.
    /// </summary>
    internal class Contents : IEnumerable, ICloneable
    {
        #region Fields (2) 

        /// <summary>
        /// Keyed by boxed ushort row numbers; lookups must also use ushort keys, or an int key will
        /// never match.
        /// </summary>
        private SortedList rows = new SortedList();
        /// <summary>
        /// The template areas in the worksheet.
        /// </summary>
        public Hashtable TemplateAreasLabels = new Hashtable();
        #endregion Fields 

        #region Constructors (2) 
        /// <summary>
        /// Initializes a new instance of the <see cref="Contents"/> class.
        /// </summary>
        public Contents ()
        {
        }

        /// <summary>
        /// Deep copies rows only; TemplateAreasLabels starts empty in the copy.
        /// </summary>
        internal Contents (Contents anotherContents)
        {
            rows = new SortedList();
            foreach (DictionaryEntry d in anotherContents.rows)
            {
                Row r = (Row)d.Value;
                rows.Add(d.Key, r.Clone());
            }
        }
        #endregion Constructors 

        #region Methods 

        /// <summary>
        /// Makes a deep copy of the instance.
        /// </summary>
        public object Clone ()
        {
            return new Contents(this);
        }

        /// <summary>
        /// Gets an instance of <see cref="Row"/> structure according to the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the row.</param>
        /// <returns>An instance of <see cref="Row"/> structure.</returns>
        public Row this[int index]
        {
            get
            {
                // Reading a missing row creates and stores it, so the indexer never returns null
                // but does grow Count.
                if (!rows.Contains((ushort)index))
                {
                    // Rows created on read get option word 256, while rows created by Add get 0.
                    rows.Add((ushort)index, new Row(0, 0, (ushort)index, 255, 256, 15));
                }
                return rows[(ushort)index] as Row;
            }
        }


        /// <summary>
        /// Adds a new <see cref="CellRecord"/> to the worksheet contents.
        /// </summary>
        /// <param name="id">ID of the added record.</param>
        /// <param name="row">The zero-based index of the row of the cell is added.</param>
        /// <param name="column">The zero-based index of the column of the cell is added.</param>
        /// <param name="xf">Index of the XF record for the cell.</param>
        /// <param name="data">The cell data.</param>
        public void Add (short id, ushort row, ushort column, short xf, byte[] data)
        {
            if (!rows.Contains(row))
            {
                rows.Add(row, new Row(0, 0, row, 255, 0, 15));
            }
            // The cell's row number is taken from the stored Row, so the record matches the row it
            // is filed under.
            this[row].Add(column, new CellRecord(id, column, data, xf, this[row].RowNumber));
        }
        /// <summary>
        /// Adds a new <see cref="CellRecord"/> to the worksheet contents.
        /// </summary>
        /// <param name="record">The cell record to be added.</param>
        public void Add (CellRecord record)
        {
            if (!rows.Contains(record.Row))
            {
                rows.Add(record.Row, new Row(0, 0, record.Row, 255, 0, 15));
            }
            // Ensures the record's row matches the Row it is stored in.
            record.Row = this[record.Row].RowNumber;
            this[record.Row].Add(record.Column, record);
        }
        /// <summary>
        /// Adds a new <see cref="Row"/> to the worksheet contents.
        /// </summary>
        /// <param name="row">The zero-based index of the row.</param>
        /// <param name="firstColumn">The zero-based index of the first column in the row.</param>
        /// <param name="lastColumn">The zero-based index of the last column in the row.</param>
        /// <param name="height">Row height.</param>
        /// <param name="grbit">Row options (for details see ROW record description).</param>
        /// <param name="xf">The index of the XF record for the row.</param>
        public void AddRow (ushort row, ushort firstColumn, ushort lastColumn, ushort height, ushort grbit,
            ushort xf)
        {
            if (!rows.Contains(row))
            {
                // A later ROW record replaces an existing Row object, dropping any cells already
                // added to it.
                rows.Add(row, new Row(firstColumn, lastColumn, row, height, grbit, xf));
            }
            else
            {
                rows[row] = new Row(firstColumn, lastColumn, row, height, grbit, xf);
            }
        }



        /// <summary>
        /// Yields DictionaryEntry items in ascending row order, not Row values.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator ()
        {
            return rows.GetEnumerator();
        }
        /// <summary>
        /// Removes indicated row from the worksheet contents.
        /// </summary>
        /// <param name="row">The zero-based index of the row to remove.</param>
        public void Remove (ushort row)
        {
            rows.Remove(row);
        }
        #endregion Methods 

        #region Properties (1) 

        /// <summary>
        /// Returns the count of rows with cell records in the current instance.
        /// </summary>
        public ushort Count
        {
            get
            {
                // Truncates to ushort; a sheet with more than 65535 rows would wrap.
                return (ushort)rows.Count;
            }
        }
        #endregion Properties 


    }
}
