/*
 * Holds the columns of a BaseTable as an ordered, typed list and keeps each column linked to that
 * table. CollectionBase insert, remove and clear hooks subscribe to or unsubscribe from each
 * column's PropertyChanged and report additions and removals to the table, except at runtime.
 * Column changes are forwarded through the collection's own PropertyChanged while the table's
 * layout is not suspended. Binary and XML persistence both write a column count followed by each
 * column's own data. Loading clears the list, rebuilds columns bound to the table, and finally
 * raises an "All" notification.
 */
using System.Collections;
using System.ComponentModel;
using DataDynamics.Utility;
using System;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// A typed collection of <see cref="Column"/> objects.
	/// </summary>
	internal class ColumnCollection : CollectionBase
	{
		/// <summary>
		/// Raised with Insert, Remove and Clear for list changes, with All after loading, and with
		/// the column as sender for forwarded column changes. The column and All events are held
		/// back while the table's layout is suspended.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Holds the columns between OnClear and OnClearComplete, and is reset to null once they
		/// have been processed.
		/// </summary>
		private Column[] clearedColumns;
		internal BaseTable table;

		public ColumnCollection()
		{
		}

        internal BaseTable Table
        {
			set
            {
				this.table = value;
            }
        }

		/// <summary>
		/// Writes the count as an Int32 followed by each column's data, which is the layout Load
		/// reads back.
		/// </summary>
		public void Save(BinaryWriter writer, short fileVersion)
		{
			int n = this.List.Count;
			writer.Write((int)n);
			Column col;
			for (int i = 0; i < n; i++)
			{
				col = this.List[i] as Column;
				col.Save(writer, fileVersion);
			}
		}

		/// <summary>
		/// Clearing first raises Clear and, outside runtime, reports every old column as removed.
		/// Each Add then raises Insert, and a final All follows unless layout is suspended.
		/// </summary>
		public void Load(BinaryReader reader, short fileVersion)
		{
			this.List.Clear();
			Column col;
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				col = new Column();
				// The table is assigned before col.Load, so the column already knows its table
				// while it loads.
				col.Table = this.table;
				col.Load(reader, fileVersion);
				this.List.Add(col);
			}
			if (PropertyChanged != null && table != null && !table.IsLayoutSuspended) PropertyChanged(this, new PropertyChangedEventArgs("All"));
		}

        internal bool WriteXml(XmlElement columnsNode)
		{
			System.Xml.XmlElement columnNode;
			
			int colCount = this.List.Count;
            XmlUtility.WriteI4Attr(columnsNode, "ColumnCount", colCount);

            Column col;
			for(int i=0; i < colCount; i++)
			{
				// Child elements are numbered from zero. With three columns, ColumnCount is 3 and
				// the children are Column0, Column1 and Column2.
				columnNode = columnsNode.OwnerDocument.CreateElement("Column" + i.ToString());
				columnsNode.AppendChild(columnNode);

				col = this.List[i] as Column;
				col.WriteXml(columnNode);
			}

            return true;
		}

        internal bool ReadXml(XmlNode columnsNode)
		{
			this.List.Clear();

            int colCount = 0;
            XmlUtility.ReadInt32(columnsNode, "ColumnCount", ref colCount);
            // Children are read in document order rather than by name, so the count attribute has
            // to match the column elements that follow.
            XmlNode columnNode = columnsNode.FirstChild;

            for (int i = 0; i < colCount; i++)
            {
                Column col = new Column();
                col.Table = this.table;
                col.ReadXml(columnNode);
                this.List.Add(col);
                columnNode = columnNode.NextSibling;
            }

			if (PropertyChanged != null && table != null && !table.IsLayoutSuspended) PropertyChanged(this, new PropertyChangedEventArgs("All"));
			return true;
		}
		public Column this[int index]
		{
			get { return ((Column)List[index]); }
		}

		public bool Contains(Column value)
		{
			return List.Contains(value);
		}

		public void CopyTo(Column[] values, int index)
		{
			lock (List)
				List.CopyTo(values, index);
		}

		public int IndexOf(Column value)
		{
			int n;
			lock (List)
				n = List.IndexOf(value);
			return n;
		}

		public int Add(Column value)
		{
			int n = -1;
			lock (List)
			{
				// value must be non-null because its Table is set before insertion.
				// OnInsertComplete then hooks its events.
				value.Table = this.table;

				n = List.Add(value);
			}
			return n;
		}

		public void AddRange(Column[] rows)
		{
			lock (List)
			{
				foreach (Column c in rows)
				{
					c.Table = this.table; 
					List.Add(c);
				}
			}
		}

        /// <summary>
        /// Requires the table to be set, since its layout is suspended for the loop and resumed
        /// afterwards.
        /// </summary>
        public void AddRange(ColumnCollection columns)
        {
            lock (List)
            {
                this.table.SuspendLayout();
                foreach (Column c in columns)
                {
                    c.Table = this.table; 
                    List.Add(c);
                }
                this.table.ResumeLayout();
            }
        }

		public void Insert(int index, Column value)
		{
            lock (List)
            {
                List.Insert(index, value);
            }
		}

        /// <summary>
        /// index advances after each insert so the columns keep their order. For example, inserting
        /// A and B at 2 puts A at 2 and B at 3.
        /// </summary>
        public void InsertRange(int index,ColumnCollection rows)
        {
            lock (List)
            {
                this.table.SuspendLayout();
                foreach (Column row in rows)
                {
                    List.Insert(index, row);
                    index++;
                }
                this.table.ResumeLayout();
            }
        }

        public void InsertRange(int index,Column[] rows)
        {
            lock (List)
            {
                this.table.SuspendLayout();
                foreach (Column row in rows)
                {
                    List.Insert(index, row);
                    index++;
                }
                this.table.ResumeLayout();
            }
        }

		/// <summary>
		/// Runs for every insertion made through List, including Add, AddRange and both InsertRange
		/// overloads. Each column therefore gets this table and a PropertyChanged hook, while the
		/// table itself is notified only outside runtime.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			Column col = (Column)value;
			col.Table = this.table;

            col.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedHandler);

            if ((table != null) && !(table.runtime))
                table.OnColumnAdded(col);
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Insert"));
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			Column col = (Column)value;
			// A newly built delegate still unsubscribes the hook, because delegate equality
			// compares the target and the method.
			col.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedHandler);

            if ((table != null) && !(table.runtime))
                table.OnColumnRemoved(col);
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Remove"));
		}

		protected override void OnClear()
		{
			clearedColumns = (Column[])InnerList.ToArray(typeof(Column));
		}

		/// <summary>
		/// Runs after the list has been cleared, so the columns kept in OnClear are unhooked and
		/// reported to the table.
		/// </summary>
		protected override void OnClearComplete()
		{
			Column[] cleared = clearedColumns ?? new Column[0];
			clearedColumns = null;
			foreach (Column col in cleared)
				col.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedHandler);
            if ((table != null) && !(table.runtime))
            {
                foreach (Column col in cleared)
                    table.OnColumnRemoved(col);
            }
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Clear"));
		}

		/// <summary>
		/// Removing a column that is not in the list does nothing.
		/// </summary>
		public void Remove(Column value)
		{
			int n = 0;
			lock (List)
			{
				n = List.IndexOf(value);
				if (-1 != n)
					List.Remove(value);
			}
		}

		public override string ToString()
		{
			string str = "";
			foreach (Column row in List)
				str += row.ToString();
			return str;
		}

		/// <summary>
		/// Forwards the event with the column itself as the sender.
		/// </summary>
		private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null && table != null && !table.IsLayoutSuspended) PropertyChanged(sender, e);
		}

        /// <summary>
        /// The copy shares the same table and receives cloned columns through Add, so those clones
        /// get hooked to the copy. The copy starts with no PropertyChanged subscriber.
        /// </summary>
        internal ColumnCollection Clone()
        {
			ColumnCollection coll = new ColumnCollection();
			coll.table = this.table;
			foreach (Column col in this.List)
				coll.Add(col.Clone());
			return coll;
        }
	}
}
