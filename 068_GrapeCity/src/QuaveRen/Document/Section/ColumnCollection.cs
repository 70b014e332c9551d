using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.VisualStudio.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    ///		Strongly typed collection of Column objects.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ColumnCollection : System.Collections.CollectionBase
    {
        #region Fields
        internal PropertyChangedEventHandler PropertyChanged;
        private Column[] clearedColumns;
        #endregion

        #region Constructors
        public ColumnCollection()
        {
        }
        #endregion

        #region Properties
        internal BaseTable Table { get; set; }
        #endregion

        #region Serialization

#pragma warning disable 612

        public void Save(BinaryWriter writer, short fileVersion)
        {
            int count = this.List.Count;
            // The count goes first so that Load knows how many columns to read. Both methods must
            // keep the same order: an Int32 count, then each column in list order.
            writer.Write(count);
            for (int i = 0; i < count; i++)
            {
                (this.List[i] as Column).Save(writer, fileVersion);
            }
        }

#pragma warning restore 612

        public void Load(BinaryReader reader, short fileVersion)
        {
            // Clearing runs OnClearComplete, so listeners see a "Clear" before any column is read
            // back.
            this.List.Clear();
            // The leading Int32 count written by Save is the only record of how many columns
            // follow.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Column row = new Column();
                // The table is set before the column reads its own data, so that data can refer to
                // the table. OnInsertComplete sets it again when the column is added.
                row.Table = this.Table;
                row.Load(reader, fileVersion);
                // Each Add goes through OnInsertComplete, so every loaded column is subscribed and
                // reported to the table one at a time.
                this.List.Add(row);
            }
            // Listeners get one "All" notification after the whole load, but only when a table is
            // attached and its layout is not suspended. The Clear and per-column Insert
            // notifications raised during the load are not held back by this check.
            if (this.PropertyChanged != null && Table != null && !Table.IsLayoutSuspended)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("All"));
            }
        }

        #endregion

        #region XmlSerialization

        internal bool WriteXml(XmlElement columnsNode)
        {
            int count = this.List.Count;
            XmlHelper.WriteI4Attr(columnsNode, "ColumnCount", count);
            for (int i = 0; i < count; i++)
            {
                // Elements are named Column0, Column1 and so on in list order. ReadXml ignores
                // these names and reads the children by position.
                XmlElement node = columnsNode.OwnerDocument.CreateElement("Column" + i.ToString());
                columnsNode.AppendChild(node);
                (this.List[i] as Column).WriteXml(node);
            }
            return true;
        }

        internal bool ReadXml(XmlNode columnsNode)
        {
            this.List.Clear();
            int count = 0;
            // The count stays 0 if the attribute cannot be read, and the loop then reads no
            // columns.
            XmlHelper.ReadInt32(columnsNode, "ColumnCount", ref count);
            // Children are read in document order, one per counted column. The first ColumnCount
            // children of the node must be the column elements.
            XmlNode node = columnsNode.FirstChild;
            for (int i = 0; i < count; i++)
            {
                Column row = new Column();
                row.Table = this.Table;
                row.ReadXml(node);
                this.List.Add(row);
                node = node.NextSibling;
            }
            if (this.PropertyChanged != null && Table != null && !Table.IsLayoutSuspended)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("All"));
            }
            return true;
        }

        #endregion

        #region Default implementation

        /// <value>
        ///		The instance of type Column stored at the specified index in this CollectionBase.
        ///	</value>
        /// <param name="index">
        ///		The zero-based index to get in this Type-safe collection.
        ///	</param>
        /// <returns>
        ///		A Column.
        ///	</returns>
        /// <remarks>
        ///		The index is zero-based.
        ///	</remarks>
        /// <seealso cref="CollectionBase.List"/>
        public Column this[int index]
        {
            get { return ((Column)(List[index])); }
        }

        /// <summary>
        ///	Determines if a specified value of type Column is in this CollectionBase.
        /// </summary>
        /// <param name="value">
        ///		The Column value to locate in this CollectionBase.
        /// </param>
        /// <returns>
        ///		<see langword="true"/> if value is found in the CollectionBase; 
        ///		otherwise, <see langword="false"/>.
        ///	</returns>
        /// <seealso cref="ArrayList.Contains"/>
        public bool Contains(Column value)
        {
            return List.Contains(value);
        }

        /// <summary>
        ///		Retrieve the zero-based index of the specified value stored in this CollectionBase.
        ///	</summary>
        /// <param name="value">
        ///		The Column value to locate in this collection.
        ///	</param>
        /// <returns>
        ///		<para>
        ///     The zero-based index of the location of value
        ///     in the CollectionBase.
        ///		</para>
        ///		<para>
        ///     If specified value cannot be found, a '-1' is returned.
        ///		</para>
        ///	</returns>
        /// <seealso cref="ArrayList.IndexOf"/>
        public int IndexOf(Column value)
        {
            int result;
            // For a CollectionBase, List returns the collection itself, so these locks are taken
            // on this instance. The indexer and Contains read without taking the lock.
            lock (List)
            {
                result = List.IndexOf(value);
            }

            return result;
        }


        /// <summary>
        ///		Copies all Column objects from the CollectionBase to a specified Array.
        ///	</summary>
        /// <param name="values">
        ///		The target Column[] to copy to.
        ///	</param>
        /// <param name="index">
        ///		The zero-based index of target Array.
        ///	</param>
        /// <seealso cref="ArrayList.CopyTo(Array,int)"/>
        public void CopyTo(Column[] values, int index)
        {
            lock (List)
            {
                List.CopyTo(values, index);
            }
        }

        /// <summary>
        ///		Inserts an instance of type Column into this CollectionBase at a specified index.
        ///	</summary>
        /// <param name="index">
        ///		The zero-based index at which to insert value.
        ///	</param>
        /// <param name="value">
        ///		The instance of Column to insert.
        ///	</param>
        /// <seealso cref="CollectionBase.List"/>
        public void Insert(int index, Column value)
        {
            lock (List)
            {
                List.Insert(index, value);
            }
        }

        /// <summary>
        ///		Add an instance of type Column to the end of this Collection.
        /// </summary>
        /// <param name="value">
        ///		The instance of Column to add.
        ///	</param>
        /// <returns>
        ///		The index at which the value has been added.
        ///	</returns>
        /// <seealso cref="ArrayList.Add"/>
        public int Add(Column value)
        {
            int result = -1;
            lock (List)
            {
                value.Table = Table;
                // The returned value is the zero-based position of the new column, which is the
                // count before the add.
                result = List.Add(value);
            }
            return result;
        }

        public void AddRange(Column[] rows)
        {
            lock (List)
            {
                foreach (Column row in rows)
                {
                    row.Table = this.Table;
                    this.List.Add(row);
                }
            }
        }

        public void AddRange(ColumnCollection columns)
        {
            lock (List)
            {
                // Table must not be null here. Suspending layout stops the per-column change
                // forwarding in PropertyChangedHandler while the columns are added.
                Table.SuspendLayout();
                foreach (Column row in columns)
                {
                    row.Table = this.Table;
                    this.List.Add(row);
                }
                Table.ResumeLayout();
            }
        }

        public void InsertRange(int index, ColumnCollection rows)
        {
            lock (List)
            {
                Table.SuspendLayout();
                foreach (Column row in rows)
                {
                    this.List.Insert(index, row);
                    // Moving the index forward keeps the inserted columns in their given order.
                    // Inserting A and B at index 2 puts A at 2 and B at 3.
                    ++index;
                }
                Table.ResumeLayout();
            }
        }

        public void InsertRange(int index, Column[] rows)
        {
            lock (List)
            {
                // Table must not be null here. Table is not set in this loop because
                // OnInsertComplete sets it on each insert.
                Table.SuspendLayout();
                foreach (Column row in rows)
                {
                    this.List.Insert(index, row);
                    ++index;
                }
                Table.ResumeLayout();
            }
        }

        /// <summary>
        ///	Performs additional custom processes after inserting a new element into this CollectionBase.
        ///	</summary>
        /// <param name="index">
        ///		The zero-based index at which to insert value.
        ///	</param>
        ///	<param name="value">
        ///		The new value of the element at index.
        ///	</param>
        protected override void OnInsertComplete(int index, object value)
        {
            // This hook runs for every List.Add and List.Insert, including Load, ReadXml and the
            // range methods. Columns therefore always end up bound to this table and subscribed,
            // even where the caller did not set Table.
            Column item = (Column)value;
            item.Table = Table;
            item.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedHandler);

            // The table is told about structural changes only at design time, not when RunTime is
            // set.
            if (Table != null && !Table.RunTime)
            {
                Table.OnColumnAdded(item);
            }

            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Insert"));
            }
        }

        /// <summary>
        ///	Performs additional custom processes after removing an element from this CollectionBase.
        ///	</summary>
        /// <param name="index">
        ///		The zero-based index at which value can be found.
        ///	</param>
        /// <param name="value">
        ///		The value of the element to remove from index.
        ///	</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            Column item = (Column)value;
            // Unsubscribing here keeps a removed column from raising change events through this
            // collection.
            item.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedHandler);
            if (Table != null && !Table.RunTime)
            {
                Table.OnColumnRemoved(item);
            }
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Remove"));
            }
        }

        protected override void OnClear()
        {
            clearedColumns = (Column[])InnerList.ToArray(typeof(Column));
        }

        protected override void OnClearComplete()
        {
            // The list is already empty here, so the columns kept in OnClear are used.
            Column[] cleared = clearedColumns ?? new Column[0];
            clearedColumns = null;
            foreach (Column c in cleared)
                c.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedHandler);
            if (Table != null)
            {
                if (!Table.RunTime)
                {
                    foreach (Column c in cleared)
                    {
                        Table.OnColumnRemoved(c);
                    }
                }
            }
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Clear"));
            }
        }

        /// <summary>
        /// Removes specified item from collection.
        /// </summary>
        /// <param name="value">The item to remove from collection.</param>
        public void Remove(Column value)
        {
            lock (List)
            {
                // List.Remove runs OnRemoveComplete only when the column was actually found and
                // removed.
                int i = List.IndexOf(value);
                if (-1 != i)
                    List.Remove(value);
            }
        }

        #endregion

        #region Additional functions

        public override string ToString()
        {
            string res = "";
            foreach (Column column in List)
            {
                // The columns' strings are joined with no separator, and an empty collection gives
                // an empty string.
                res += column.ToString();
            }
            return res;
        }

        public ColumnCollection Clone()
        {
            ColumnCollection clone = new ColumnCollection();
            // Each copy goes through Add, which binds it to this same table. Listeners on
            // PropertyChanged are not carried over to the clone.
            clone.Table = this.Table;
            foreach (Column column in List)
            {
                clone.Add(column.Clone());
            }
            return clone;
        }
        #endregion

        #region Event forwarders

        private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // Column changes are forwarded with the column as sender. They are forwarded only
                // when a table is attached and its layout is not suspended, and are dropped
                // otherwise.
                if (Table != null && !Table.IsLayoutSuspended)
                    PropertyChanged(sender, e);
            }
        }

        #endregion
    }
}
