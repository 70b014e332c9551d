/*
 * Keeps a table's ordered list of Row objects and ties each row to the owning Table: the
 * CollectionBase hooks attach or detach rows, fill in missing borders, tell the Table about added
 * and removed rows and cells outside run time, and raise PropertyChanged notices. Rows persist in
 * three formats, binary Save/Load, QuickSave/QuickLoad and XML, each writing the row's type name
 * first so the loader can create the right Row subclass by reflection. Table should be set before
 * rows are added or loaded, since the hooks and loaders read it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Xml;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class RowCollection : CollectionBase, VisualStudio.Internal.fci, IDisposable
	{
		protected bool disposed;
		/// <summary>
		/// Set while Dispose empties the list so that OnClear and OnClearComplete send no notices.
		/// </summary>
		protected volatile bool disposing = false;

		internal PropertyChangedEventHandler PropertyChanged;
		private Assembly asm;

		public RowCollection()
		{
			// -1 means inserted rows keep their own InternalType; any other value is stamped on
			// each inserted row.
			Type = -1;
		}

		protected virtual void Dispose(bool dispose)
		{
			// Disposes each row, then runs this class's Clear; once disposed is set, later calls
			// do nothing.
			if (dispose && !disposed)
			{
				disposing = true;
				foreach (var row in List)
				{
					((Row)row).Dispose();
				}
				Clear();
				disposed = true;
				disposing = false;
			}
		}

		/// <exclude/>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <exclude/>
		internal BaseTable Table { get; set; }
		/// <exclude/>
		internal int Type { get; set; }

		/// <exclude/>
		public new void Clear()
		{
			// Hides CollectionBase.Clear, so only calls made through a RowCollection reference
			// dispose rows marked Cloned before the list is emptied; other rows are only removed.
			int count = List.Count;

			for (int i = 0; i < count; i++)
			{
				Row row = List[i] as Row;
				if (row.Cloned)
				{
					row.Dispose();
					row = null;
				}
			}

			base.Clear();
		}

		/// <exclude/>
		internal virtual void Save(BinaryWriter writer, short fileVersion)
		{
			int count = List.Count;

			writer.Write(count);
			for (int i = 0; i < count; i++)
			{
				Row row = List[i] as Row;
				writer.Write(row.GetType().FullName);
				row.Save(writer, fileVersion);
			}
		}

		/// <exclude/>
		internal virtual void Load(BinaryReader reader, short fileVersion)
		{
			IList list = List;
			list.Clear();

			if (asm == null)
				asm = Assembly.GetAssembly(GetType());
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string strt = reader.ReadString();
				// Only the last dotted segment of the saved name is kept, dot included, and joined
				// to this collection's namespace: a saved "X.Y.CustomRow" yields ".CustomRow" and
				// is created as that namespace plus ".CustomRow".
				string rtype = strt.Substring(strt.LastIndexOf('.'));

				string rtname = GetType().Namespace + rtype;

				Row row = asm.CreateInstance(rtname) as Row;
				row.Table = Table;
				row.Load(reader, fileVersion);
				List.Add(row);
			}


			// The Load notice needs a Table and is skipped while that Table's layout is suspended.
			if (PropertyChanged != null)
			{
				if (Table != null)
				{
					if (Table.IsLayoutSuspended)
						return;
					PropertyChanged(this, new PropertyChangedEventArgs("Load"));
				}
			}
		}

		void VisualStudio.Internal.fci.QuickSave(BinaryWriter writer)
		{
			int count = List.Count;

			writer.Write(count);
			for (int i = 0; i < count; i++)
			{
				Row row = List[i] as Row;
				writer.Write(row.GetType().FullName);
				((VisualStudio.Internal.fci)row).QuickSave(writer);
			}

		}

		void VisualStudio.Internal.fci.QuickLoad(BinaryReader reader)
		{
			IList list = List;
			list.Clear();

			if (asm == null)
				asm = Assembly.GetAssembly(GetType());
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string rname = reader.ReadString();
				// Unlike Load, the saved full name is used as is, so the type must exist in this
				// assembly under exactly that name.
				Row row = asm.CreateInstance(rname) as Row;
				row.Table = Table;
				((VisualStudio.Internal.fci)row).QuickLoad(reader);
				List.Add(row);
			}
		}

		internal virtual bool WriteXml(XmlElement rowsNode)
		{
			int count = List.Count;
			VisualStudio.Internal.faw.WriteI4Attr(rowsNode, "RowCount", count);

			for (int i = 0; i < count; i++)
			{
				// Children are named Row0, Row1 and so on, but ReadXml reads them by position, not
				// by name.
				XmlElement rowNode =
					rowsNode.OwnerDocument.CreateElement("Row" + i.ToString());
				rowsNode.AppendChild(rowNode);

				Row row = List[i] as Row;
				VisualStudio.Internal.faw.WriteStringAttr(rowNode, "RowType", row.GetType().FullName);
				row.WriteXml(rowNode);
			}

			return true;
		}

		internal virtual bool ReadXml(XmlNode rowsNode)
		{
			string rname = string.Empty;

			IList list = List;
			list.Clear();

			int count = 0;
			VisualStudio.Internal.faw.ReadInt32(rowsNode, "RowCount", ref count);

			if (asm == null)
				asm = Assembly.GetAssembly(GetType());
			XmlNode rowNode = rowsNode.FirstChild;
			// Walks RowCount siblings from the first child, so the element must hold exactly the
			// row children, in order.
			for (int i = 0; i < count; i++)
			{
				VisualStudio.Internal.faw.ReadString(rowNode, "RowType", ref rname);
				Row row = asm.CreateInstance(rname) as Row;
				row.Table = Table;
				row.ReadXml(rowNode);
				List.Add(row);

				rowNode = rowNode.NextSibling;
			}


			if (PropertyChanged != null)
			{
				if (Table != null)
				{
					if (Table.IsLayoutSuspended)
						return true;
					PropertyChanged(this, new PropertyChangedEventArgs("ReadXml"));
				}
			}

			return true;
		}

		/// <exclude/>
		public Row this[int index]
		{
			get { return (Row)List[index]; }
		}

		/// <exclude/>
		public bool Contains(Row value)
		{
			return List.Contains(value);
		}

		/// <exclude/>
		public void CopyTo(Row[] values, int index)
		{
			IList list = List;
			lock (list)
			{
				List.CopyTo(values, index);
			}
		}

		/// <exclude/>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
		public int IndexOf(Row value)
		{
			IList list = List;
			int ret;
			lock (list)
				ret = List.IndexOf(value);

			return ret;
		}

		/// <exclude/>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
		public int Add(Row value)
		{
			IList list = List;
			int ret;
			lock (list)
				ret = List.Add(value);

			return ret;
		}

		/// <exclude/>
		public void AddRange(Row[] rows)
		{
			IList list = List;
			lock (list)
			{
				// Layout stays suspended for the whole batch; row changes forwarded by
				// PropertyChangedHandler are dropped until ResumeLayout.
				if (Table != null)
					Table.SuspendLayout();
				foreach (Row row in rows)
				{
					List.Add(row);
				}

				if (Table != null)
					Table.ResumeLayout();
			}
		}

		/// <exclude/>
		public void AddRange(RowCollection rows)
		{
			IList list = List;
			lock (list)
			{
				if (Table != null)
					Table.SuspendLayout();
				foreach (Row row in rows)
				{
					List.Add(row);
				}

				if (Table != null)
					Table.ResumeLayout();
			}
		}

		/// <exclude/>
		public void Insert(int index, Row value)
		{
			IList list = List;
			lock (list)
			{
				List.Insert(index, value);
			}
		}

		/// <exclude/>
		public void InsertRange(int index, RowCollection rows)
		{
			IList list = List;
			lock (list)
			{
				if (Table != null)
					Table.SuspendLayout();
				foreach (Row row in rows)
				{
					// The index moves after each insert so rows keep their source order: inserting
					// A, B at 2 puts A at 2 and B at 3.
					List.Insert(index, row);
					index++;
				}

				if (Table != null)
					Table.ResumeLayout();
			}
		}

		/// <exclude/>
		public void InsertRange(int index, Row[] rows)
		{
			IList list = List;
			lock (list)
			{
				if (Table != null)
					Table.SuspendLayout();
				foreach (Row row in rows)
				{
					List.Insert(index, row);
					index++;
				}

				if (Table != null)
					Table.ResumeLayout();
			}
		}

		/// <exclude/>
		protected override void OnInsertComplete(int index, object value)
		{
			// Runs after every Add or Insert.
			Row row = (Row)value;
			if (Table != null)
			{
				if (!Table.RunTime)
				{
					// Cells are announced only when the row had no Table before, and this check
					// runs before row.Table is overwritten below.
					if (row.Table == null)
					{
						foreach (ITableCell cell in row.Cells)
						{
							Table.OnCellAdded(cell);
						}
					}
					Table.OnRowAdded(row);
				}
			}

			row.Table = Table;
			if (Table != null)
			{
				if (Type != -1)
					row.InternalType = Type;

				// At run time missing borders come from Table.Rules, cells inherit the row border,
				// and the method returns without subscribing to the row or raising Insert.
				if (Table.RunTime)
				{
					Table.SuspendLayout();
					if (row.Attributes.Border == null)
						row.Attributes.Border = Table.Rules;

					CellCollection cells = row.Cells;
					int cellCount = cells.Count;
					for (int i = 0; i < cellCount; i++)
					{
						ITableCell cell = cells[i];
						if (cell.Attributes.Border == null)
							cell.Attributes.Border = row.Attributes.Border;
					}

					Table.ResumeLayout();
					return;
				}
				else
				{
					// Outside run time each missing border gets a fresh Border, then the row's
					// changes are routed through PropertyChangedHandler.
					Table.SuspendLayout();
					if (row.Attributes.Border == null)
						row.Attributes.Border = new Border();

					foreach (ITableCell cell in row.Cells)
					{
						if (cell.Attributes.Border == null)
							cell.Attributes.Border = new Border();
					}

					Table.ResumeLayout();
				}
				row.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedHandler);

				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Insert"));
				}
			}
		}

		/// <exclude/>
		protected override void OnRemoveComplete(int index, object value)
		{
			Row row = value as Row;
			// The Table removal callbacks read row.Table, so they must run before it is set to
			// null.
			if (row.Table != null)
			{
				if (!row.Table.RunTime)
				{
					foreach (ITableCell cell in row.Cells)
					{
						row.Table.OnCellRemoved(cell);
					}
					row.Table.OnRowRemoved(row);
				}
			}
			row.Table = null;

			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("Remove"));
			}
		}

		/// <exclude/>
		protected override void OnClear()
		{
			if (disposing)
				return;

			// With no Table nothing is announced here; the Clear notice goes out only at design
			// time, while OnClearComplete sends another one in every mode.
			if (Table != null && !Table.RunTime)
			{
				foreach (Row row in List)
				{
					if (row.Table != null)
					{
						foreach (ITableCell cell in row.Cells)
						{
							row.Table.OnCellRemoved(cell);
						}
						row.Table.OnRowRemoved(row);
					}
				}
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Clear"));
				}
			}
		}

		/// <exclude/>
		protected override void OnClearComplete()
		{
			if (disposing)
				return;

			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs("Clear"));
		}

		/// <exclude/>
		public void Remove(Row value)
		{
			IList list = List;
			lock (list)
			{
				// Checking the index first makes removing a row that is not in the list a no-op
				// instead of the ArgumentException CollectionBase raises.
				int index = List.IndexOf(value);

				if (-1 != index)
					List.Remove(value);
			}
		}

		public override string ToString()
		{
			string retstr = "";

			foreach (Row row in List)
			{
				retstr += row.ToString();
			}

			return retstr;
		}

		private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			// Row notices are passed on with the row as sender, and are dropped while the Table's
			// layout is suspended.
			PropertyChangedEventHandler tmpEvent = PropertyChanged;

			if (tmpEvent != null)
			{
				if (Table != null)
				{
					if (Table.IsLayoutSuspended)
						return;
				}
				PropertyChanged(sender, e);
			}
		}

		internal RowCollection ShallowClone()
		{
			// Both copies share the Table but get rows from Row.ShallowClone; adding them through
			// Add runs OnInsertComplete against the shared Table, as for any insert.
			RowCollection list = new RowCollection();
			list.Table = Table;

			int count = List.Count;
			for (int i = 0; i < count; i++)
			{
				Row row = List[i] as Row;
				list.Add(row.ShallowClone());
			}

			return list;
		}

		public RowCollection Clone()
		{
			RowCollection list = new RowCollection();
			list.Table = Table;

			int count = List.Count;
			for (int i = 0; i < count; i++)
			{
				Row row = List[i] as Row;
				list.Add(row.Clone());
			}

			return list;
		}
	}
}
