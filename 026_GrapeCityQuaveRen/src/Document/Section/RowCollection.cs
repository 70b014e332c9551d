using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Variable height collection of rows for use in a table.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class RowCollection : CollectionBase, IQuickSaveAndLoad, System.IDisposable
	{
		/// <summary>
		/// Indicates whether the resources of collection were released or not.
		/// </summary>
		protected bool disposed = false;
		/// <summary>
		/// Occurs when collection disposing
		/// </summary>
		protected volatile bool disposing = false;
		/// <summary>
		/// Raised for inserts, removes, clears and loads, and for forwarded row changes while the
		/// table's layout is not suspended.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;
		Assembly asm;
		/// <summary>
		/// Implement IDisposable.
		/// </summary>
		/// <remarks>
		/// Do not make this method virtual.
		/// A derived class should not be able to override this method.
		/// </remarks>
		public void Dispose()
		{
			this.Dispose(true);
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SupressFinalize to
			// take this object off the finalization queue
			// and prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Additional cleanup tasks
		/// </summary>
		protected virtual void Dispose(bool dispose)
		{
			// Check to see if object was disposed before
			if (dispose && !disposed)
			{
				disposing = true;
				// Foreach item in the collection, clear it
				foreach (object row in List)
				{
					(row as Row).Dispose();
				}
				// This calls the Clear defined below, which also disposes cloned rows; rows
				// already disposed above may therefore receive Dispose a second time.
				Clear();
				disposed = true;
				disposing = false;
			}
		}

		#region Properties
		internal BaseTable Table
		{
			get;
			set;
		}
		internal int Type
		{
			get;
			set;
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the RowCollection class.
		/// </summary>
		public RowCollection()
		{
			// A value of -1 means no row type is forced; any other value is stamped onto each
			// inserted row as InternalType.
			this.Type = -1;
		}

		#endregion

		public new void Clear()
		{
			int count = List.Count;
			Row row;
			for (int i = 0; i < count; i++)
			{
				row = List[i] as Row;
				// Only rows flagged as cloned are disposed here; other rows are left intact after
				// being removed from the list.
				if (row.Cloned)
				{
					row.Dispose();
					row = null;
				}


			}

			base.Clear();
		}
		internal virtual void Save(BinaryWriter writer, short fileVersion)
		{
			int count = this.InnerList.Count;
			writer.Write(count);
			Row row;
			for (int i = 0; i < count; i++)
			{
				row = this.InnerList[i] as Row;
				writer.Write(row.GetType().FullName);
				row.Save(writer, fileVersion);
			}
		}
		internal virtual void Load(BinaryReader reader, short fileVersion)
		{
			this.List.Clear();
			if (asm == null)
			{
				asm = System.Reflection.Assembly.GetAssembly(this.GetType());
			}

			int count = reader.ReadInt32();
			Row row;
			for (int i = 0; i < count; i++)
			{
				string rowType = reader.ReadString();
				// As with cells, the saved namespace is replaced by this class's namespace, and
				// only the last segment of the type name is kept.
				string s1 = rowType.Substring(rowType.LastIndexOf('.'));
				string s = this.GetType().Namespace + s1;
				row = asm.CreateInstance(s) as Row;
				// The table is assigned before Load so that the row's cells are set up against
				// their table while loading.
				row.Table = Table;
				row.Load(reader, fileVersion);

				this.List.Add(row);
			}
			if ((this.PropertyChanged != null) && (this.Table != null) && !this.Table.IsLayoutSuspended)
				this.PropertyChanged(this, new PropertyChangedEventArgs("Load"));
		}

		void IQuickSaveAndLoad.QuickSave(BinaryWriter writer)
		{
			int count = this.InnerList.Count;
			writer.Write(count);
			Row row;
			for (int i = 0; i < count; i++)
			{
				row = this.InnerList[i] as Row;
				writer.Write(row.GetType().FullName);
				(row as IQuickSaveAndLoad).QuickSave(writer);
			}
		}
		void IQuickSaveAndLoad.QuickLoad(BinaryReader reader)
		{
			this.List.Clear();
			if (asm == null)
			{
				asm = System.Reflection.Assembly.GetAssembly(this.GetType());
			}

			int count = reader.ReadInt32();
			string rowType;
			Row row;
			for (int i = 0; i < count; i++)
			{
				rowType = reader.ReadString();
				row = asm.CreateInstance(rowType) as Row;
				row.Table = Table;
				(row as IQuickSaveAndLoad).QuickLoad(reader);
				this.List.Add(row);
			}
		}

		internal virtual bool WriteXml(XmlElement rowsNode)
		{
			int count = this.InnerList.Count;
			DataDynamics.Utility.XmlUtility.WriteI4Attr(rowsNode, "RowCount", count);

			XmlElement node;
			Row row;
			for (int i = 0; i < count; i++)
			{
				node = rowsNode.OwnerDocument.CreateElement("Row" + i.ToString());
				rowsNode.AppendChild(node);
				row = this.InnerList[i] as Row;
				DataDynamics.Utility.XmlUtility.WriteStringAttr(node, "RowType", row.GetType().FullName);

				row.WriteXml(node);
			}

			return true;
		}
		internal virtual bool ReadXml(XmlNode rowsNode)
		{
			string rowType = string.Empty;
			this.List.Clear();

			int count = 0;
			DataDynamics.Utility.XmlUtility.ReadInt32(rowsNode, "RowCount", ref count);
			if (asm == null)
			{
				asm = System.Reflection.Assembly.GetAssembly(this.GetType());
			}

			XmlNode node = rowsNode.FirstChild;
			Row row;
			for (int i = 0; i < count; i++)
			{
				DataDynamics.Utility.XmlUtility.ReadString(node, "RowType", ref rowType);
				row = asm.CreateInstance(rowType) as Row;
				row.Table = Table;
				row.ReadXml(node);
				this.List.Add(row);

				node = node.NextSibling;
			}
			if ((this.PropertyChanged != null) && (this.Table != null) && !this.Table.IsLayoutSuspended)
				this.PropertyChanged(this, new PropertyChangedEventArgs("ReadXml"));

			return true;
		}

		/// <summary>
		/// Gets the <see cref="QuaveRen.Row">row</see> at the given index.
		/// </summary>
		public Row this[int index]
		{
			get
			{
				return ((Row)List[index]);
			}
		}

		/// <summary>
		/// Returns true if the RowCollection contains the given <see cref="QuaveRen.Row">row</see>.
		/// Returns false otherwise.
		/// </summary>
		public bool Contains(Row value)
		{
			return List.Contains(value);
		}
		/// <summary>
		/// Copies the set of <see cref="QuaveRen.Row">rows</see> to the given array at the given index.
		/// </summary>
		public void CopyTo(Row[] values, int index)
		{
			lock (List)
			{
				List.CopyTo(values, index);
			}
		}
		/// <summary>
		/// Determines the index of a specific <see cref="QuaveRen.Row">row</see> in the <c>RowCollection.</c>
		/// </summary>
		public int IndexOf(Row value)
		{
			int index = 0;
			lock (List)
			{
				index = List.IndexOf(value);
			}
			return index;
		}

		/// <summary>
		/// Adds a <see cref="QuaveRen.Row">row</see> to the end of the <c>RowCollection.</c>
		/// </summary>
		public int Add(Row value)
		{
			int index = -1;

			lock (List)
			{
				index = List.Add(value);
			}

			return index;
		}

		/// <summary>
		/// Adds the elements of a <see cref="QuaveRen.Row">rows</see> array to the end of
		/// the <c>RowCollection</c>.
		/// </summary>
		public void AddRange(Row[] rows)
		{
			lock (List)
			{
				if (this.Table != null)
				{
					this.Table.SuspendLayout();
				}

				foreach (Row item in rows)
				{
					List.Add(item);
				}

				if (this.Table != null)
				{
					this.Table.ResumeLayout();
				}
			}
		}
		/// <summary>
		/// Adds the elements of a <see cref="QuaveRen.Row">rows</see> collection to the end of
		/// the <c>RowCollection</c>.
		/// </summary>
		public void AddRange(RowCollection rows)
		{
			lock (List)
			{
				if (this.Table != null)
				{
					this.Table.SuspendLayout();
				}

				foreach (Row item in rows)
				{
					List.Add(item);
				}

				if (this.Table != null)
				{
					this.Table.ResumeLayout();
				}
			}
		}


		/// <summary>
		/// Inserts an <see cref="QuaveRen.Row">row</see> into the <c>RowCollection</c> at the given index.
		/// </summary>
		public void Insert(int index, Row value)
		{
			lock (List)
			{
				List.Insert(index, value);
			}
		}
		/// <summary>
		/// Inserts the elements of an <see cref="QuaveRen.Row">rows</see> collection into the <c>RowCollection</c> at the given index.
		/// </summary>
		public void InsertRange(int index, RowCollection rows)
		{
			lock (List)
			{
				if (this.Table != null)
				{
					this.Table.SuspendLayout();
				}

				foreach (Row item in rows)
				{
					List.Insert(index, item);
					index++;
				}

				if (this.Table != null)
				{
					this.Table.ResumeLayout();
				}
			}
		}
		/// <summary>
		/// Inserts the elements of an <see cref="QuaveRen.Row">rows</see> array into the <c>RowCollection</c> at the given index.
		/// </summary>
		public void InsertRange(int index, Row[] rows)
		{
			lock (List)
			{
				if (this.Table != null)
				{
					this.Table.SuspendLayout();
				}

				foreach (Row item in rows)
				{
					List.Insert(index, item);
					index++;
				}

				if (this.Table != null)
				{
					this.Table.ResumeLayout();
				}
			}
		}

		/// <summary>
		/// Invoked after the given <see cref="QuaveRen.Row">row</see> is added to the RowCollection.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			Row row = (Row)value;
			if ((this.Table != null) && !this.Table.RunTime)
			{
				// A row that has no table yet has never had its cells reported, so each cell is
				// announced to the table before the row itself.
				if (row.Table == null)
				{
					foreach (ITableCell item in row.Cells)
					{
						Table.OnCellAdded(item);
					}
				}

				Table.OnRowAdded(row);
			}

			// The table is assigned after the check above, because that check depends on the row's
			// previous table.
			row.Table = this.Table;
			if (this.Table != null)
			{
				if (this.Type != -1)
				{
					row.InternalType = this.Type;
				}

				if (this.Table.RunTime)
				{
					this.Table.SuspendLayout();

					if (row.Attributes.Border == null)
					{
						// At run time rows share the table's rule border, and cells without a
						// border share the row's border; nothing is copied.
						row.Attributes.Border = this.Table.Rules;
					}

					CellCollection cells = row.Cells;
					ITableCell cell;
					int count = cells.Count;
					{
						for (int i = 0; i < count; i++)
						{
							cell = cells[i];
							if (cell.Attributes.Border == null)
							{
								cell.Attributes.Border = row.Attributes.Border;
							}
						}
					}

					this.Table.ResumeLayout();
				}
				else
				{
					this.Table.SuspendLayout();

					// In design mode each row and cell gets its own new Border, so editing one
					// does not change another.
					if (row.Attributes.Border == null)
						row.Attributes.Border = new Border();
					foreach (ITableCell item in row.Cells)
					{
						if (item.Attributes.Border == null)
							item.Attributes.Border = new Border();
					}
					this.Table.ResumeLayout();
					row.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedHandler);

					if (this.PropertyChanged != null)
						this.PropertyChanged(this, new PropertyChangedEventArgs("Insert"));
				}
			}
		}
		/// <summary>
		/// Invoked after the given <see cref="QuaveRen.Row">row</see> is removed from the RowCollection.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			Row row = value as Row;
			// This uses the row's own table, not the collection's, so a row that was never
			// attached raises no removal calls.
			if ((row.Table != null) && (!row.Table.RunTime))
			{
				foreach (ITableCell item in row.Cells)
				{
					row.Table.OnCellRemoved(item);
				}

				row.Table.OnRowRemoved(row);
			}
			row.Table = null;
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs("Remove"));
		}

		/// <summary>
		/// Invoked before the RowCollection is cleared all child controls.
		/// </summary>
		protected override void OnClear()
		{
			if (this.disposing)
				return;

			if ((Table != null) && (!Table.RunTime))
			{
				foreach (Row row in List)
				{
					if (row.Table != null)
					{
						foreach (ITableCell item in row.Cells)
						{
							row.Table.OnCellRemoved(item);
						}
						row.Table.OnRowRemoved(row);
					}
				}

				// In design mode "Clear" is raised here before clearing and again in
				// OnClearComplete, so listeners receive it twice.
				if (this.PropertyChanged != null)
					this.PropertyChanged(this, new PropertyChangedEventArgs("Clear"));
			}
		}

		/// <summary>
		///  Invoked after the RowCollection is cleared all child controls.
		/// </summary>
		protected override void OnClearComplete()
		{
			// Dispose sets disposing before clearing, so neither clear hook reports or notifies
			// during disposal.
			if (this.disposing)
				return;
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs("Clear"));
		}

		/// <summary>
		/// Removes the first occurrence of a specific <see cref="QuaveRen.Row">row</see> from the <c>RowCollection.</c>
		/// </summary>
		public void Remove(Row value)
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
		/// Production of all rows in string type
		/// </summary>
		public override string ToString()
		{
			string info = "";
			foreach (Row item in List)
			{
				info += item.ToString();
			}

			return info;
		}

		/// <summary>
		/// Method catches  event of colls 
		/// </summary>
		void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
				if (this.Table != null)
				{
					if (!this.Table.IsLayoutSuspended)
						this.PropertyChanged(sender, e);
				}
		}
		internal RowCollection ShallowClone()
		{
			RowCollection clone = new RowCollection();
			clone.Table = this.Table;
			Row row;
			int count = List.Count;
			for (int i = 0; i < count; i++)
			{
				row = List[i] as Row;
				// Adding each clone runs OnInsertComplete, which attaches it to this table and
				// applies the row type and borders.
				clone.Add(row.ShallowClone());
			}

			return clone;
		}

		/// <summary>
		/// Methot creates  clone of RowCollection
		/// </summary>
		public RowCollection Clone()
		{
			RowCollection clone = new RowCollection();
			clone.Table = this.Table;
			Row row;
			int count = List.Count;
			for (int i = 0; i < count; i++)
			{
				row = List[i] as Row;
				clone.Add(row.Clone());
			}
			return clone;
		}
	}
}
