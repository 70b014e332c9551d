using System;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Variable width collection of cells for use in a table row.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CellCollection : CollectionBase, IQuickSaveAndLoad, System.IDisposable
	{
		/// <summary>
		/// Raised only while the table is not in run-time mode; cell changes are forwarded here
		/// unless the table's layout is suspended.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;

		BaseTable table = null;
		Row row = null;
		Assembly asm;
		/// <summary>
		/// Indicates whether the resources of collection were released or not.
		/// </summary>
		protected bool disposed = false;
		/// <summary>
		/// Occurs when collection disposing
		/// </summary>
		protected bool disposing = false;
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
		protected virtual void Dispose(bool disposing)
		{
			// Check to see if object was disposed before
			if (disposing && !disposed)
			{
				// Set for the duration of the clear so OnClear and OnClearComplete skip their
				// removal and change notices for cells that are being disposed.
				this.disposing = true;

				// Foreach item in the collection, clear it

				for (int i = 0; i < List.Count; i++)
					(List[i] as ITableCell).Dispose();

				// Clearing after each cell is disposed leaves the collection empty, so a second
				// Dispose finds nothing left to dispose.
				List.Clear();

				disposed = true;
				this.disposing = false;
			}
		}

		internal BaseTable Table
		{
			set
			{
				table = value;
				// Each cell's site must follow the new table, otherwise cells would keep reporting
				// to the table they were first added under.
				for (int i = 0, c = List.Count; i < c; i++)
				{
					((CellSite)(List[i] as IInternalTableCell).Site).Table = table;

				}
			}
		}

		internal Row Row
		{
			set
			{
				row = value;
				// The table is taken from the row, so assigning a row also moves every cell's site
				// onto that row's table.
				table = row.Table;
				for (int i = 0, c = List.Count; i < c; i++)
				{
					((CellSite)(List[i] as IInternalTableCell).Site).Table = table;
				}
			}
		}

		internal void Save(BinaryWriter writer, short fileVersion)
		{
			// The count is written first and each cell is preceded by its type name; Load reads
			// back in exactly this order.
			int count = this.InnerList.Count;
			writer.Write(count);

			IInternalTableCell cell;
			for (int i = 0; i < count; i++)
			{
				cell = this.InnerList[i] as IInternalTableCell;
				writer.Write(cell.GetType().FullName);
				cell.Save(writer, fileVersion);
			}
		}
		internal void Load(BinaryReader reader, short fileVersion)
		{
			// Clearing first runs OnClear, which reports each existing cell as removed to a
			// design-time table before the loaded cells replace it.
			this.List.Clear();
			if (asm == null)
			{
				asm = System.Reflection.Assembly.GetAssembly(this.GetType());
			}

			int count = reader.ReadInt32();
			string cellType;
			IInternalTableCell cell;
			for (int i = 0; i < count; i++)
			{
				cellType = reader.ReadString();
				// Only the short type name after the last dot is kept and joined to this class's
				// namespace. For example, a saved name "X.Y.TableCell" becomes this namespace
				// followed by ".TableCell".
				string s = this.GetType().Namespace + cellType.Substring(cellType.LastIndexOf('.'));
				// If the type cannot be created, cell is null and the following Load call throws.
				cell = asm.CreateInstance(s) as IInternalTableCell;
				cell.Load(reader, fileVersion);
				this.List.Add(cell);
			}
		}

		void IQuickSaveAndLoad.QuickSave(BinaryWriter writer)
		{
			int count = this.InnerList.Count;
			writer.Write(count);

			IQuickSaveAndLoad cell;
			for (int i = 0; i < count; i++)
			{
				cell = this.InnerList[i] as IQuickSaveAndLoad;
				writer.Write(cell.GetType().FullName);
				cell.QuickSave(writer);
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
			string cellType;
			IQuickSaveAndLoad cell;
			for (int i = 0; i < count; i++)
			{
				cellType = reader.ReadString();
				// Unlike Load, the full type name is used here unchanged, so it must resolve
				// within this collection's own assembly.
				cell = asm.CreateInstance(cellType) as IQuickSaveAndLoad;
				cell.QuickLoad(reader);
				this.List.Add(cell);
			}
		}

		internal bool WriteXml(XmlElement cellsNode)
		{
			int count = this.InnerList.Count;
			// The count is stored as an attribute, and each cell gets its own child element named
			// "Cell0", "Cell1" and so on; ReadXml relies on the count and on the child order.
			DataDynamics.Utility.XmlUtility.WriteI4Attr(cellsNode, "CellCount", count);

			XmlElement node;
			IInternalTableCell cell;
			for (int i = 0; i < count; i++)
			{
				node = cellsNode.OwnerDocument.CreateElement("Cell" + i.ToString());
				cellsNode.AppendChild(node);

				cell = this.InnerList[i] as IInternalTableCell;
				DataDynamics.Utility.XmlUtility.WriteStringAttr(node, "CellFullName", cell.GetType().FullName);
				cell.WriteXml(node);
			}

			return true;
		}
		internal bool ReadXml(XmlNode cellsNode)
		{
			string cellType = string.Empty;
			this.List.Clear();
			if (asm == null)
			{
				asm = System.Reflection.Assembly.GetAssembly(this.GetType());
			}

			IInternalTableCell cell;

			int count = 0;
			DataDynamics.Utility.XmlUtility.ReadInt32(cellsNode, "CellCount", ref count);
			// Children are read by position, not by name, so the element order must match the
			// order that WriteXml produced.
			XmlNode node = cellsNode.FirstChild;
			for (int i = 0; i < count; i++)
			{
				DataDynamics.Utility.XmlUtility.ReadString(node, "CellFullName", ref cellType);
				cell = asm.CreateInstance(cellType) as IInternalTableCell;
				cell.ReadXml(node);

				this.List.Add(cell);

				node = node.NextSibling;
			}

			return true;
		}

		/// <summary>
		/// Gets the <see cref="QuaveRen.TableCell">cell</see> at the given index.
		/// </summary>
		public ITableCell this[int index]
		{
			get
			{
				return ((ITableCell)List[index]);
			}
		}


		/// <summary>
		/// Returns true if the CellCollection contains the given <see cref="QuaveRen.TableCell">cell</see>.
		/// Returns false otherwise.
		/// </summary>
		public bool Contains(ITableCell value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Copies the set of <see cref="QuaveRen.TableCell">cells</see> to the given array at the given index.
		/// </summary>
		public void CopyTo(ITableCell[] values, int index)
		{
			lock (List)
			{
				List.CopyTo(values, index);
			}
		}

		/// <summary>
		/// Determines the index of a specific <see cref="QuaveRen.TableCell">cell</see> in the <c>CellCollection.</c>
		/// </summary>
		public int IndexOf(ITableCell value)
		{
			int index = 0;
			lock (List)
			{
				index = List.IndexOf(value);
			}
			return index;
		}

		/// <summary>
		/// Adds a <see cref="QuaveRen.TableCell">cell</see> to the end of the <c>CellCollection.</c>
		/// </summary>
		public int Add(ITableCell value)
		{
			int index = -1;

			lock (List)
			{
				// A new cell inherits a copy of the row's border only when it has none of its own;
				// a border it already has is left untouched.
				if (row != null)
				{
					if (row.Border != null && value.Attributes.Border == null)
					{
						value.Attributes.Border = new Border();
						row.Border.CopyTo(value.Attributes.Border);
					}
				}
				index = List.Add(value);
			}
			return index;
		}

		/// <summary>
		/// Adds the elements of a <see cref="QuaveRen.TableCell">cells</see> array to the end of
		/// the <c>CellCollection</c>.
		/// </summary>
		public void AddRange(ITableCell[] cells)
		{
			lock (List)
			{
				ITableCell itemCell;
				for (int i = 0; i < cells.Length; i++)
				{
					{
						itemCell = cells[i];
						// Unlike Add, this does not check for a missing row, so it throws if no
						// row has been assigned.
						if (row.Border != null && itemCell.Attributes.Border == null)
						{
							itemCell.Attributes.Border = new Border();
							row.Border.CopyTo(itemCell.Attributes.Border);
						}
						List.Add(itemCell);
					}
				}
			}
		}

		/// <summary>
		/// Adds the elements of a <see cref="QuaveRen.TableCell">cells</see> collection to the end of
		/// the <c>CellCollection</c>.
		/// </summary>
		public void AddRange(CellCollection cells)
		{
			lock (List)
			{
				{
					ITableCell itemCell;
					for (int i = 0; i < cells.Count; i++)
					{
						itemCell = cells[i];
						if (row.Border != null && itemCell.Attributes.Border == null)
						{
							itemCell.Attributes.Border = new Border();
							row.Border.CopyTo(itemCell.Attributes.Border);
						}
						List.Add(itemCell);
					}
				}
			}
		}

		/// <summary>
		/// Inserts an <see cref="QuaveRen.TableCell">cell</see> into the <c>CellCollection</c> at the given index.
		/// </summary>
		public void Insert(int index, ITableCell value)
		{
			lock (List)
			{
				if (row.Border != null && value.Attributes.Border == null)
				{
					value.Attributes.Border = new Border();
					row.Border.CopyTo(value.Attributes.Border);
				}

				List.Insert(index, value);
			}
		}

		/// <summary>
		/// Inserts the elements of an <see cref="QuaveRen.TableCell">cells</see> into the <c>CellCollection</c> at the given index.
		/// </summary>
		public void InsertRange(int index, CellCollection cells)
		{
			lock (List)
			{
				{
					ITableCell itemCell;
					for (int i = 0; i < cells.Count; i++)
					{
						itemCell = cells[i];
						if (row.Border != null && itemCell.Attributes.Border == null)
						{
							itemCell.Attributes.Border = new Border();
							row.Border.CopyTo(itemCell.Attributes.Border);
						}
						List.Insert(index, itemCell);
						// Advancing the index keeps the inserted cells in their source order. For
						// example, inserting A and B at index 2 gives A at 2 and B at 3.
						index++;
					}
				}
			}
		}

		/// <summary>
		/// Inserts the elements of an <see cref="QuaveRen.TableCell">cells</see> array into the <c>CellCollection</c> at the given index.
		/// </summary>
		public void InsertRange(int index, ITableCell[] cells)
		{
			lock (List)
			{
				{
					ITableCell itemCell;
					for (int i = 0; i < cells.Length; i++)
					{
						itemCell = cells[i];
						if (row.Border != null && itemCell.Attributes.Border == null)
						{
							itemCell.Attributes.Border = new Border();
							row.Border.CopyTo(itemCell.Attributes.Border);
						}
						List.Insert(index, itemCell);
						index++;
					}
				}
			}
		}

		/// <summary>
		/// Removes the first occurrence of a specific <see cref="QuaveRen.TableCell">cell</see> from the <c>CellCollection.</c>
		/// </summary>
		public void Remove(object value)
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
		/// Invoked after the given <see cref="QuaveRen.TableCell">cell</see> is added to the CellCollection.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			IInternalTableCell icell = value as IInternalTableCell;
			ITableCell cell = value as ITableCell;
			try
			{
				// In design mode the table is told about the cell before the cell's site is set.
				if ((this.table != null) && (!this.table.RunTime))
				{
					this.table.OnCellAdded(cell);
				}
				// Any exception from OnCellAdded or from creating the site is swallowed, so the
				// insert still completes.
				icell.Site = new CellSite(table, cell);
			}
			catch (Exception)
			{
			}
			if (table != null)
			{
				if (table.RunTime)
				{
					if (cell.Attributes.Border == null && row != null)
					{
						// At run time the cell shares the row's border object rather than a copy,
						// so changing one changes the other.
						cell.Attributes.Border = row.Attributes.Border;
					}

				}
				else
				{
					// Only design-time cells are subscribed here; the remove path unsubscribes
					// whatever was subscribed.
					cell.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedHandler);

					if (this.PropertyChanged != null)
						this.PropertyChanged(this, new PropertyChangedEventArgs("Insert"));
				}
			}
		}
		/// <summary>
		/// Invoked after the given <see cref="QuaveRen.TableCell">cell</see> is removed from the CellCollection.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			if ((this.table != null) && (!this.table.RunTime))
			{
				this.table.OnCellRemoved((ITableCell)value);
			}
			((ITableCell)value).PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedHandler);
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs("Remove"));
		}
		/// <summary>
		/// Invoked before the CellCollection is cleared all child controls.
		/// </summary>
		protected override void OnClear()
		{
			// Cells being cleared during Dispose are not reported as removed to the table.
			if (this.disposing)
				return;

			if ((table != null) && (!table.RunTime))
			{
				ITableCell cell;
				for (int i = 0; i < List.Count; i++)
				{
					cell = List[i] as ITableCell;
					table.OnCellRemoved(cell);
				}
			}
		}

		/// <summary>
		///  Invoked after the CellCollection is cleared all child controls.
		/// </summary>
		protected override void OnClearComplete()
		{
			if (this.disposing)
				return;

			if (!this.disposing && (this.PropertyChanged != null))
				this.PropertyChanged(this, new PropertyChangedEventArgs("Clear"));
		}

		/// <summary>
		/// Production of all cells in string type
		/// </summary>
		public override string ToString()
		{
			string info = "";
			ITableCell itemCell;
			for (int i = 0; i < List.Count; i++)
			{
				itemCell = List[i] as ITableCell;
				info += itemCell.ToString();
			}

			return info;
		}

		/// <summary>
		/// Method catches  event of cells 
		/// </summary>
		void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
				if (table != null)
				{
					// While the table's layout is suspended, cell change notices are dropped
					// rather than queued.
					if (!this.table.IsLayoutSuspended)
						this.PropertyChanged(sender, e);
				}
		}
		
		internal CellCollection ShallowClone()																			 
		{
			// A clone built this way has no row, so Add copies no row border onto the cloned
			// cells.
			CellCollection clone = new CellCollection();
			clone.table = this.table;
			IInternalTableCell cell ;
			for (int i = 0; i < List.Count; i++)
			{					 
				cell = List[i] as IInternalTableCell;
			  clone.Add(cell.ShallowClone() as ITableCell);
			}	
			return clone;
		}

		/// <summary>
		/// Methot creates  clone of CellCollection
		/// </summary>
		public CellCollection Clone()
		{
			CellCollection clone = new CellCollection();
			clone.table = this.table;
			ITableCell cell;
			for (int i = 0; i < List.Count; i++)
			{
				cell = List[i] as ITableCell;
				clone.Add(cell.Clone());
			}
			return clone;
		}
	}
}
