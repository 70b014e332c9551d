using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document.Support;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
    /// <summary>
    /// Represents a collection of Column objects.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ColumnCollection : CollectionBase
    {
        /// <summary>
        /// Occurs when the collection changes.
        /// </summary>
        internal PropertyChangedEventHandler PropertyChanged;
        private BaseTable parent;
        private Column[] clearedColumns;

        /// <summary>
        /// Initializes a new instance of the ColumnCollection class.
        /// </summary>
        public ColumnCollection() : base()
        {
        }

        internal BaseTable OwningTable
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Writes the column count as a 32-bit int, then each column in list order; Load reads the
        /// same layout back, so both must change together.
        /// </summary>
        public void Save(BinaryWriter writer, short fileVersion)
        {
            int count = this.List.Count;
            writer.Write(count);
            for (int i = 0; i < count; i++)
            {
                ((Column)this.List[i]).SaveBinary(writer, fileVersion);
            }
        }

        public void Load(BinaryReader reader, short fileVersion)
        {
            // Clearing first runs OnClearComplete, which reports removal of the old columns before
            // the stream is read.
            this.List.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Column c = new Column();
                // The owner table is set before LoadBinary so the column can reach its table while
                // it reads itself.
                c.OwnerTable = this.OwningTable;
                c.LoadBinary(reader, fileVersion);
                this.List.Add(c);
            }
            // Columns added here still raise per-column insert events; this extra notice is
            // skipped when there is no owning table or the table holds a layout lock.
            if (PropertyChanged == null) return;
            if (this.OwningTable == null || this.OwningTable.HasLayoutLock) return;
            PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(34760)));
        }

        internal bool SaveToXml(System.Xml.XmlElement parent)
        {
            System.Xml.XmlElement ex;
            int i;
            int count = this.List.Count;

            // The count attribute written here is read back under a different resource key in
            // LoadFromXml; the two keys must name the same attribute or loading finds no columns.
            XmlAttributeHelper.SetIntAttribute(parent, ResourceStrings.GetString(34764), count);
            for (i = 0; i < count; i++)
            {
                // Each column gets its own element named with a common prefix plus its index, for
                // example a prefix followed by 0, 1, 2.
                ex = parent.OwnerDocument.CreateElement(ResourceStrings.GetString(33848) + i.ToString());
                parent.AppendChild(ex);
                (List[i] as Column).WriteXml(ex);
            }

            return true;
        }

        internal bool LoadFromXml(System.Xml.XmlNode ndProject)
        {
            System.Xml.XmlNode ndTemp;
            int nCount = 0;
            int i;
            Column col;

            this.List.Clear();
            // If the count attribute is absent, nCount stays 0 and the collection is left empty.
            XmlAttributeHelper.TryGetIntAttribute(ndProject, ResourceStrings.GetString(33841), ref nCount);
            ndTemp = ndProject.FirstChild;
            // Columns are read from consecutive child nodes starting at the first child, so the
            // count must not exceed the number of child elements or ndTemp becomes null.
            for (i = 0; i < nCount; i++)
            {
                col = new Column();
                col.OwnerTable = this.OwningTable;

                col.ReadXml(ndTemp);

                this.List.Add(col);
                ndTemp = ndTemp.NextSibling;
            }
            if (PropertyChanged == null) return true;
            if ((this.OwningTable == null) || this.OwningTable.HasLayoutLock) return true;
            PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(33837)));
            return true;
        }

        /// <summary>
        /// Gets the column at the specified index.
        /// </summary>
		public Column this[int index]
		{
			get
			{
				return ((Column)(this.List[index]));
			}
		}

        /// <summary>
        /// Determines whether the specified Column is in the ColumnCollection.
        /// </summary>
        /// <param name="value">The Column to locate in the ColumnCollection.</param>
        /// <returns>true if column is found in the ColumnCollection; otherwise, false.</returns>
        public bool Contains(Column value)
		{
			return this.List.Contains(value);
		}

        /// <summary>
        /// Copies the columns of this ColumnCollection to an array, starting at the specified index.
        /// </summary>
        /// <param name="values">The destination array.</param>
        /// <param name="index">The index in the array at which copying begins.</param>
        public void CopyTo(Column[] values, int index)
		{
			// This locks the inner list while the other members lock the collection itself, so
			// CopyTo does not exclude concurrent Add or Remove.
			lock (this.List)
			{
				this.List.CopyTo(values, index);
			}
		}

        /// <summary>
        /// Searches for the specified Column and returns the zero-based index of the first occurrence within the entire ColumnCollection.
        /// </summary>
        /// <param name="value">The Column to locate in the ColumnCollection.</param>
        /// <returns>The zero-based index of the first occurrence of column value within the entire ColumnCollection, if found; otherwise, -1.</returns>
        public int IndexOf(Column value)
		{
			int result = 0;
			lock (this)
			{
				result =  this.List.IndexOf(value);
			}
			return result;
		}

        /// <summary>
        /// Appends a tableColumn to the end of the ColumnCollection.
        /// </summary>
        /// <param name="value">The tableColumn object to be added to the end of the ColumnCollection.</param>
        /// <returns>The index at which the column was added.</returns>
        public int Add(Column value)
        {
            int result = -1;
            lock (this)
            {
                // Ownership is set before adding; OnInsertComplete sets it again and also hooks
                // the change handler.
                value.OwnerTable = this.OwningTable;
                result = this.List.Add(value);
            }
            return result;
        }

        /// <summary>
        /// Adds array of columns to the end of the ColumnCollection.
        /// </summary>
        /// <param name="rows">The array to be added to the end of the ColumnCollection.</param>
        public void AddRange(Column[] rows)
        {
            lock (this)
            {
                foreach (Column column in rows)
                {
                    column.OwnerTable = this.OwningTable;
                    this.List.Add(column);
                }
            }
        }

        /// <summary>
        /// Adds the collection of columns to the end of the ColumnCollection.
        /// </summary>
        /// <param name="columns">ColumnCollection to be added.</param>
        public void AddRange(ColumnCollection columns)
        {
            lock (this)
            {
                // These paths call OwningTable without a null check, so they need an owning table;
                // suspending layout groups the per-column insert notices into one layout pass.
                this.OwningTable.SuspendLayout();
                foreach (Column column in columns)
				{
					column.OwnerTable = this.OwningTable;
					this.List.Add(column);
				}
                this.OwningTable.ResumeLayout();
            }
        }

        /// <summary>
        /// Inserts a table column into a particular position in the ColumnCollection.
        /// </summary>
        /// <param name="index">The location to insert the table column.</param>
        /// <param name="value">The column object to be inserted in the collection.</param>
        public void Insert(int index, Column value)
        {
            lock (this)
            {
                this.List.Insert(index, value);
            }
        }

        /// <summary>
        /// Inserts a collection of table columns into a particular position in the ColumnCollection.
        /// </summary>
        /// <param name="index">The location to insert the table column collection.</param>
        /// <param name="rows">The column collection to be inserted in the collection.</param>
        public void InsertRange(int index, ColumnCollection rows)
        {
            lock (this)
            {
                this.OwningTable.SuspendLayout();
                foreach (Column row in rows)
				{
					// Index advances after each insert so the inserted columns keep their source
					// order, for example inserting A, B at 2 gives A at 2 and B at 3.
					this.List.Insert(index, row);
					index++;
				}
                this.OwningTable.ResumeLayout();
            }
        }

        /// <summary>
        /// Inserts a collection of table columns into a particular position in the ColumnCollection.
        /// </summary>
        /// <param name="index">The location to insert the table column collection.</param>
        /// <param name="rows">The array of columns to be inserted in the collection.</param>
        public void InsertRange(int index, Column[] rows)
        {
            lock (this)
            {
                this.OwningTable.SuspendLayout();
                foreach (Column row in rows)
                {
                    this.List.Insert(index, row);
                    index++;
                }
                this.OwningTable.ResumeLayout();
            }
        }

        /// <summary>
        /// Occurs after an element is inserted in the ColumnCollection.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The column object that was inserted.</param>
        protected override void OnInsertComplete(int index, object value)
        {
            // Every insert path lands here, so ownership and the change subscription are always
            // set once a column is in the list.
            Column col = (Column)value;
            col.OwnerTable = this.OwningTable;
            col.ChangedHandler += new System.ComponentModel.PropertyChangedEventHandler(col_whenColumnChanged);
            // In border layout the table is not told about individual column inserts.
            if (parent != null && !this.parent.UseBorderLayout)
                this.parent.OnColumnInserted(col);

            if (PropertyChanged == null) return;
            PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(33825)));
        }

        /// <summary>
        /// Occurs once an element has been removed from the ColumnCollection.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The column object that was removed.</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            Column col = (Column)value;
            // Unhooks the handler added on insert so a removed column no longer forwards its
            // changes through this collection.
            col.ChangedHandler -= new System.ComponentModel.PropertyChangedEventHandler(col_whenColumnChanged);
            if (parent != null && !this.parent.UseBorderLayout)
                this.parent.OnColumnRemoved(col);

            if (PropertyChanged == null) return;
            PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(33830)));
        }

        /// <summary>
        /// Keeps the columns, which can no longer be accessed once the collection is cleared.
        /// </summary>
        protected override void OnClear()
        {
            clearedColumns = (Column[])this.InnerList.ToArray(typeof(Column));
        }

        /// <summary>
        /// Occurs once the collection has been cleared and the items cannot be accessed.
        /// </summary>
        protected override void OnClearComplete()
        {
            Column[] cleared = clearedColumns ?? new Column[0];
            clearedColumns = null;
            foreach (Column col in cleared)
                col.ChangedHandler -= new System.ComponentModel.PropertyChangedEventHandler(col_whenColumnChanged);
            if (parent != null)
            {
                if (!this.parent.UseBorderLayout)
                {
                    // CollectionBase has already emptied the list when this runs, so the columns
                    // captured in OnClear are reported instead.
                    foreach (Column col in cleared)
                        this.parent.OnColumnRemoved(col);
                }
            }
            if (PropertyChanged == null) return;
            PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(33823)));
        }

        /// <summary>
        /// Removes the specified Column from the CollectionBase.
        /// </summary>
        /// <param name="value">The Column to be removed.</param>
        public void Remove(Column value)
		{
			lock (this)
			{
				int index = this.List.IndexOf(value);
				// Removing a column that is not present does nothing instead of throwing.
				if (-1 != index)
					this.List.Remove(value);
			}
		}

		/// <summary>
		/// Returns table column collection as string.
		/// </summary>
		/// <returns>Table column collection as string.</returns>
		public override string ToString()
		{
			string str = "";
			foreach (Column item in this.List)
			{
				str = str + item.ToString();
			}
			return str;
		}

        private void col_whenColumnChanged(object source, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChanged == null) return;
            // Column changes are forwarded with the column as sender, and only while the owning
            // table exists and holds no layout lock.
            if (this.parent != null && !this.parent.HasLayoutLock)
                PropertyChanged(source, e);
        }
        /// <summary>
        /// Clones this instance of the <see cref="ColumnCollection" />.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public ColumnCollection Clone()
        {
            var cc = new ColumnCollection();
            // The copy shares the owning table; each Add sets that table on the cloned column.
            cc.OwningTable = this.OwningTable;

            foreach (var item in this)
            {
                cc.Add(((Column)item).Clone());
            }

            return cc;
        }
    }
}
