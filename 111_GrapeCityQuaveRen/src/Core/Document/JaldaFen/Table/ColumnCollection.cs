/*
 * Holds a table's columns and keeps each Column's Table pointing at this collection's Table. Saves
 * them in binary form as a count followed by each column, or in XML as a ColumnCount attribute
 * followed by one child element per column. The CollectionBase hooks subscribe or unsubscribe each
 * column's PropertyChanged. When the table is not RunTime, they also tell the Table about added or
 * removed columns. Each hook raises "Insert", "Remove" or "Clear". Load and ReadXml replace the
 * whole contents and then raise "All" once, unless layout is suspended.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	/// <summary>
	/// A collection of Column objects which represent the table columns.
	/// </summary>
	/// <overloads>
	/// The Insert and Add methods have several overloads of each.
	/// </overloads>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ColumnCollection : CollectionBase
	{
		/// <summary>
		/// Raised with this collection as sender for list changes, or with the column as sender for
		/// forwarded column changes.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Snapshot taken in OnClear and used, then set back to null, in OnClearComplete.
		/// </summary>
		private Column[] clearedColumns;

		public ColumnCollection()
		{
		}

		internal BaseTable Table { get; set; }

		/// <summary>
		/// Writes the count before the columns. Load reads the count first and then the same number
		/// of columns, so the two methods must change together.
		/// </summary>
		public void Save(BinaryWriter writer, short fileVersion)
		{
			int count = List.Count;
			writer.Write(count);

			for (int i = 0; i < count; i++)
			{
				((Column)List[i]).Save(writer, fileVersion);
			}
		}

		public void Load(BinaryReader reader, short fileVersion)
		{
			// Clearing runs OnClear and OnClearComplete, so the old columns are unhooked and
			// reported as removed before the new ones are read.
			List.Clear();
			int count = reader.ReadInt32();

			for (int j = 0; j < count; j++)
			{
				Column column = new Column();
				// Table is assigned before Load, so the column already belongs to this table while
				// it reads.
				column.Table = Table;
				column.Load(reader, fileVersion);
				// Each Add runs OnInsertComplete, which raises "Insert" for every column before
				// the single "All".
				List.Add(column);
			}

			if (PropertyChanged != null && Table != null && !Table.IsLayoutSuspended)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("All"));
			}


		}

		internal bool WriteXml(System.Xml.XmlElement columnsNode)
		{
			int count = List.Count;
			XmlAttributeHelper.WriteInt32Attr(columnsNode, "ColumnCount", count);
			for (int i = 0; i < count; i++)
			{
				// Elements are named Column0, Column1 and so on. ReadXml ignores these names and
				// walks the child nodes in order.
				System.Xml.XmlElement columnNode = columnsNode.OwnerDocument.CreateElement("Column" + i.ToString());
				columnsNode.AppendChild(columnNode);
				((Column)List[i]).WriteXml(columnNode);
			}
			return true;
		}

		internal bool ReadXml(System.Xml.XmlNode columnsNode)
		{
			List.Clear();
			int count = 0;
			XmlAttributeHelper.ReadInt32(columnsNode, "ColumnCount", ref count);

			// Columns are read by position, starting at the first child and moving through the
			// next siblings, count times.
			System.Xml.XmlNode firstColumn = columnsNode.FirstChild;
			for (int j = 0; j < count; j++)
			{
				Column column = new Column();
				column.Table = Table;
				column.ReadXml(firstColumn);
				List.Add(column);
				firstColumn = firstColumn.NextSibling;
			}

			if (PropertyChanged != null && Table != null && !Table.IsLayoutSuspended)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("All"));
			}

			return true;
		}

		public Column this[int index]
		{
			get
			{
				return (Column)List[index];
			}
		}

		public bool Contains(Column value)
		{
			return List.Contains(value);
		}

		public void CopyTo(Column[] values, int index)
		{
			lock (List)
			{
				List.CopyTo(values, index);
			}
		}

		public int IndexOf(Column value)
		{
			int index = 0;

			lock (List)
			{
				index = List.IndexOf(value);
			}

			return index;
		}

		/// <summary>
		/// Table is set here and set again in OnInsertComplete. Returns the index of the new
		/// column.
		/// </summary>
		public int Add(Column value)
		{
			int index = -1;

			lock (List)
			{
				value.Table = Table;
				index = List.Add(value);
			}

			return index;
		}

		/// <summary>
		/// Unlike the ColumnCollection overload, this one does not suspend the table's layout while
		/// adding.
		/// </summary>
		public void AddRange(Column[] rows)
		{
			lock (List)
			{
				foreach (Column row in rows)
				{
					row.Table = Table;
					List.Add(row);
				}
			}
		}

		/// <summary>
		/// Needs a non-null Table. Layout is suspended for the whole batch, so column changes are
		/// not forwarded while the columns are added.
		/// </summary>
		public void AddRange(ColumnCollection columns)
		{
			lock (List)
			{
				Table.SuspendLayout();
				foreach (Column column in columns)
				{
					column.Table = Table;
					List.Add(column);
				}
				Table.ResumeLayout();
			}
		}

		/// <summary>
		/// The Table link and the change handler are attached in OnInsertComplete, not here.
		/// </summary>
		public void Insert(int index, Column value)
		{
			lock (List)
			{
				List.Insert(index, value);
			}
		}

		/// <summary>
		/// The index moves forward after each insert, so the new columns keep their source order.
		/// For example, inserting A and B at 1 into X and Y gives X, A, B, Y.
		/// </summary>
		public void InsertRange(int index, ColumnCollection rows)
		{
			lock (List)
			{
				Table.SuspendLayout();
				foreach (Column row in rows)
				{
					List.Insert(index, row);
					++index;
				}
				Table.ResumeLayout();
			}
		}

		public void InsertRange(int index, Column[] rows)
		{
			lock (List)
			{
				Table.SuspendLayout();
				foreach (Column row in rows)
				{
					List.Insert(index, row);
					++index;
				}
				Table.ResumeLayout();
			}
		}

		/// <summary>
		/// Runs for every insert or add path. It links the column to the table, starts forwarding
		/// the column's changes, and raises "Insert".
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			Column data = (Column)value;
			data.Table = Table;
			data.PropertyChanged += PropertyChangedHandler;

			if (Table != null && !Table.RunTime)
			{
				Table.OnColumnAdded(data);
			}


			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("Insert"));
			}
		}

		/// <summary>
		/// Unhooks the handler, so a removed column's later changes no longer reach this
		/// collection's listeners.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			Column data = (Column)value;
			data.PropertyChanged -= PropertyChangedHandler;

			if (Table != null)
			{
				if (!Table.RunTime)
				{
					Table.OnColumnRemoved(data);
				}
			}

			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("Remove"));
			}
		}

		/// <summary>
		/// The snapshot is needed because the inner list is already empty when OnClearComplete
		/// runs.
		/// </summary>
		protected override void OnClear()
		{
			clearedColumns = (Column[])InnerList.ToArray(typeof(Column));
		}

		/// <summary>
		/// CollectionBase has already emptied the list by now, so the columns kept in OnClear are
		/// unhooked and reported.
		/// </summary>
		protected override void OnClearComplete()
		{
			Column[] cleared = clearedColumns ?? new Column[0];
			clearedColumns = null;
			foreach (Column data in cleared)
				data.PropertyChanged -= PropertyChangedHandler;
			if (Table != null && !Table.RunTime)
			{
				foreach (Column data in cleared)
				{
					Table.OnColumnRemoved(data);
				}
			}

			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("Clear"));
			}
		}

		/// <summary>
		/// Removes only when IndexOf finds the column, so removing a column that is absent does
		/// nothing.
		/// </summary>
		public void Remove(Column value)
		{
			int index = 0;

			lock (List)
			{
				index = List.IndexOf(value);

				if (-1 != index)
				{
					List.Remove(value);
				}
			}
		}

		/// <summary>
		/// Joins the columns' text with no separator. An empty collection gives an empty string.
		/// </summary>
		public override string ToString()
		{
			string buffer = "";

			foreach (Column column in List)
			{
				buffer += column.ToString();
			}

			return buffer;
		}

		/// <summary>
		/// Forwards a column's change with the column as sender. Nothing is forwarded when Table is
		/// null or its layout is suspended.
		/// </summary>
		private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				if (Table != null)
				{
					if (!Table.IsLayoutSuspended)
					{
						PropertyChanged(sender, e);
					}
				}
			}

		}

		/// <summary>
		/// Each cloned column goes through Add, so its Table is set. The clone's PropertyChanged
		/// starts out null.
		/// </summary>
		public ColumnCollection Clone()
		{
			ColumnCollection columns = new ColumnCollection();
			columns.Table = Table;

			foreach (Column column in List)
			{
				columns.Add(column.Clone());
			}
			return columns;
		}

	}
}
