/*
 * Keeps an ordered, lock-guarded list of table cells for a table or row. On insert it gives each
 * cell a TableCellSite bound to the owning table, reports adds, removes and clears to that table
 * outside run time, and relays cell property changes through PropertyChanged. A cell added while a
 * bordered row is set gets its own copy of the row border. Cells are saved in binary, quick binary
 * and XML forms, and reloaded by recreating each one from its stored type name in this
 * collection's assembly.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Xml;
using GrapeCity.QuaveRen.VisualStudio.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// CellCollection class represents a System.Collections.CollectionBase-derived strongly-typed collection of 
	/// ITableCell objects.
	/// </summary> 
	/// <remarks>
	/// This class is intended for internal use.
	/// </remarks>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class CellCollection : CollectionBase, IQuickSerializable, IDisposable
	{

		#region Internal Members	
		#region Properties
		/// <summary>
		/// Raised with "Insert", "Remove" or "Clear" for list changes outside run time, and with
		/// the cell as sender for relayed cell property changes.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;

		private BaseTable table;
		/// <summary>
		/// Rebinds the site of every cell already held, so cells moved to another table report to
		/// the new one.
		/// </summary>
		internal BaseTable Table	{ set {	table = value;
				foreach( IInternalTableCell cell in List)
					((TableCellSite)cell.Site).Table = table;	} }

		private Row row;
		/// <summary>
		/// The row must not be null, because its table is read at once and becomes this
		/// collection's table.
		/// </summary>
		internal Row Row	{ set {	row = value;
				table = row.Table;
				foreach( IInternalTableCell cell in List)
					((TableCellSite)cell.Site).Table = table;	} }
		#endregion
		#region Stream Functions		

		/// <summary>
		/// Writes the count, then each cell's type full name followed by the cell's own data; Load
		/// reads the same order back.
		/// </summary>
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			int i, count = List.Count;
			writer.Write(count);
			for(i=0; i < count; i++)
			{
				IInternalTableCell cell = List[i] as IInternalTableCell;
				writer.Write(cell.GetType().FullName);
				cell.Save(writer, fileVersion);
			}
		}
		internal void Load(BinaryReader reader, short fileVersion)
		{
			List.Clear();
			if(asm == null)
				asm = Assembly.GetAssembly(this.GetType());
			int i, count = reader.ReadInt32();
			for (i=0; i < count; i++)
			{
	  		string fullName=reader.ReadString();
	  		// Only the last dotted segment of the stored name is kept, with its dot, and joined to
	  		// this collection's namespace, so the cell type must live in that namespace; a name
	  		// with no dot makes Substring throw.
	  		string tmp = this.GetType().Namespace + fullName.Substring(fullName.LastIndexOf('.'));
				IInternalTableCell cell = asm.CreateInstance(tmp) as IInternalTableCell;
				cell.Load(reader, fileVersion);
				List.Add(cell);
			}
		}
		/// <summary>
		/// Same layout as Save, but the stored full name is used unchanged on QuickLoad.
		/// </summary>
		void IQuickSerializable.QuickSave(BinaryWriter writer)
		{
			int i, count = List.Count;
			writer.Write(count);
			for (i=0; i < count; i++)
			{
				IQuickSerializable cell = List[i] as IQuickSerializable;
				writer.Write(cell.GetType().FullName);
				cell.QuickSave(writer);
			}
		}
		void IQuickSerializable.QuickLoad(BinaryReader reader)
		{
			List.Clear();
			if (asm == null)
				asm = Assembly.GetAssembly(this.GetType());
			int i, count = reader.ReadInt32();
			for (i=0; i < count; i++)
			{
				string fullName=reader.ReadString();
				IQuickSerializable cell = asm.CreateInstance(fullName) as IQuickSerializable;
				cell.QuickLoad(reader);
				List.Add(cell);
			}
		}
		#endregion
		#region Dispose
		/// <summary>
		/// The disposing flag stops OnClear and OnClearComplete from reporting removals while cells
		/// are torn down; the disposed flag makes repeat calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!disposed)
				{
					this.disposing = true;
					for (int i=0; i < List.Count; i++)
						(List[i] as ITableCell).Dispose();
					this.List.Clear();
					disposed=true;
					this.disposing = false;
				}
			}
		}
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		#endregion Dispose
		#endregion Internal Members
		#region Fields
		protected bool disposed = false;
		protected bool disposing = false;
		/// <summary>
		/// Cached on first load so the assembly lookup runs only once per collection.
		/// </summary>
		private Assembly asm;
		#endregion

		#region Constructor

		public CellCollection()
		{
		}
		#endregion

		#region External Members
		#region Stream Functions

		/// <summary>
		/// Writes a CellCount attribute and one child element per cell, named Cell0, Cell1 and so
		/// on, each carrying the cell's type full name.
		/// </summary>
		internal bool WriteXml(XmlElement cellsNode)
		{
			int i, count = List.Count;
			XmlUtils.WriteI4Attr(cellsNode, "CellCount", count);
			for(i=0; i < count; i++)
			{
				XmlElement elementCell = cellsNode.OwnerDocument.CreateElement("Cell" + i.ToString());
				cellsNode.AppendChild(elementCell);
				IInternalTableCell cell = List[i] as IInternalTableCell;
				XmlUtils.WriteStringAttr(elementCell,"CellFullName", cell.GetType().FullName);
				cell.WriteXml(elementCell);
			}
			return true;
		}
		internal bool ReadXml(XmlNode cellsNode)
		{
			string fullName=string.Empty;
			List.Clear();
			if (asm == null)
				asm = Assembly.GetAssembly(this.GetType());
			int i, count = 0;
			XmlUtils.ReadInt32(cellsNode, "CellCount", ref count);
			// Children are read in document order, starting at the first, for CellCount steps;
			// element names are not checked.
			XmlNode Node=cellsNode.FirstChild;
			for (i=0; i < count; i++)
			{
				XmlUtils.ReadString(Node, "CellFullName", ref fullName);
				IInternalTableCell cell = asm.CreateInstance(fullName) as IInternalTableCell;
				cell.ReadXml(Node);
				List.Add(cell);
				Node = Node.NextSibling;
			}
			return true;
		}
		#endregion	
		#region Properties
		public ITableCell this[int index]
		{
			get
			{
				return (ITableCell)List[index];
			}
		}
		#endregion	

		#region Methods
	#region LOWLEVEL: CellCollection Methods	
			public bool Contains(ITableCell value)
		{
			return List.Contains(value);
		}

		public void CopyTo(ITableCell[] values, int index)
		{
			lock(List.SyncRoot)
			{
				List.CopyTo(values, index);
			}
		}

		public int IndexOf(ITableCell value)
		{
			int index;
			lock(List.SyncRoot)
			{
				index = List.IndexOf(value);
			}
			return index;
		}

		/// <summary>
		/// With a row set whose Border is not null, a borderless cell gets a new Border copied from
		/// it, so later edits to the row border do not reach the cell.
		/// </summary>
		public int Add(ITableCell value)
		{
			int index = -1;
			lock( List.SyncRoot )
			{
				if(row != null && row.Border != null && value.Attributes.Border == null)
				{
					value.Attributes.Border = new Border();
					row.Border.CopyTo(value.Attributes.Border);
				}
				index = List.Add(value);
			}
			return index;
		}

		public void AddRange(ITableCell[] cells)
		{
			lock( List.SyncRoot )
			{
				foreach (ITableCell cell in cells)
				{
					if(row != null && row.Border != null && cell.Attributes.Border == null)
					{
						cell.Attributes.Border = new Border();
						row.Border.CopyTo(cell.Attributes.Border);
					}
					List.Add(cell);
				}
			}
		}

		public void AddRange(CellCollection cells)
		{
			lock( List.SyncRoot )
			{
				foreach (ITableCell cell in cells)
				{
					if(row != null && row.Border != null && cell.Attributes.Border == null)
					{
						cell.Attributes.Border = new Border();
						row.Border.CopyTo(cell.Attributes.Border);
					}
					List.Add(cell);
				}
			}
		}

		public void Insert(int index, ITableCell value)
		{
			lock( List.SyncRoot )
			{
				if(row != null && row.Border != null && value.Attributes.Border == null)
				{
					value.Attributes.Border = new Border();
					row.Border.CopyTo(value.Attributes.Border);
				}
				List.Insert(index, value);
			}
		}

		public void InsertRange(int index, CellCollection cells)
		{
			lock( List.SyncRoot )
			{
				foreach (ITableCell cell in cells)
				{
					if(row != null && row.Border != null && cell.Attributes.Border == null)
					{
						cell.Attributes.Border = new Border();
						row.Border.CopyTo(cell.Attributes.Border);
					}
					// The index moves up with each cell so the range keeps its order: inserting
					// three cells at 2 places them at 2, 3 and 4.
					List.Insert(index++, cell);
				}
			}
		}

		public void InsertRange(int index, ITableCell[] cells)
		{
			lock( List.SyncRoot )
			{
				foreach (ITableCell cell in cells)
				{
					if(row != null && row.Border != null && cell.Attributes.Border == null)
					{
						cell.Attributes.Border = new Border();
						row.Border.CopyTo(cell.Attributes.Border);
					}
					List.Insert(index++, cell);
				}
			}
		}

		public void Remove(object value)
		{
			int index = 0;
			lock( List.SyncRoot )
			{
				index = List.IndexOf(value);
				// CollectionBase throws when asked to remove a value it does not hold, so a
				// missing value is skipped here.
				if( -1 != index )
				{
					List.Remove(value);
				}
			}
		}
		#endregion
		#region Overrides
		protected override void OnInsertComplete(int index, object value)
		{
			// Handle the element just added
			// This function is called after a new element is inserted
			IInternalTableCell cell = value as IInternalTableCell;
			ITableCell tableCell =  value as ITableCell;
			// The while loop breaks after one pass and so works as an if; any exception from the
			// table callback or the site setup is swallowed.
			try
			{
				BaseTable tableTmp = table;
			  while(table != null)
				{
					if (!table.RunTime)
						table.OnCellAdded(tableCell);
					break;
				}
				cell.Site = new TableCellSite(table, tableCell);
			}
			catch(Exception){}
			if (table != null)
				if(table.RunTime)
				{
					// At run time a borderless cell takes the row's own Border object, not a copy,
					// so edits to it show on both; a collection without a row (a clone) leaves
					// the border unset.
					if(tableCell.Attributes.Border == null && row != null)
						tableCell.Attributes.Border = row.Attributes.Border;
				}
				else
				{
					// Handlers are only hooked outside run time, so run-time cells never relay
					// property changes.
					tableCell.PropertyChanged += new PropertyChangedEventHandler(this.PropertyChangedHandler);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Insert" ));
				}
		}

		/// <summary>
		/// Removing the handler works with a fresh delegate because delegates with the same target
		/// and method compare equal; for a cell never hooked it does nothing.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			// Handle the element just removed
			// This function is called after an element is deleted
			BaseTable tableTmp = table;
			while(table != null)
			{
				if (!table.RunTime)
				  table.OnCellRemoved((ITableCell) value);
				break;
			}
			((ITableCell) value).PropertyChanged -= new PropertyChangedEventHandler(this.PropertyChangedHandler);
			if(PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs("Remove" ));
		}

		/// <summary>
		/// Runs before the list is emptied, so each cell can still be reported to the table as
		/// removed.
		/// </summary>
		protected override void OnClear()
		{		
			// Handle a collection that is being cleared
			if (disposing)
				return;
			BaseTable tableTmp = table;
			while(table != null)
			{
				if (!this.table.RunTime)
				{
					for(int i=0; i < List.Count; i++)
					{
						ITableCell cell = List[i] as ITableCell;
						table.OnCellRemoved(cell);
					}
				}
				break;
			}
		}

		protected override void OnClearComplete()
		{
			// Handle a collection that has been cleared
			if (disposing)
				return;
			if ( PropertyChanged != null && !disposing )
				PropertyChanged(this, new PropertyChangedEventArgs("Clear" ));
		}
		#endregion
		#endregion
		#endregion
		#region Implementation
	
		/// <summary>
		/// Joins every cell's text with no separator; an empty collection gives an empty string.
		/// </summary>
		public override string ToString()
		{
			string str = "";
			for ( int i=0; i<List.Count; i++ )
				str += (List[i] as ITableCell).ToString();
			return str;
		}

		/// <summary>
		/// Relays a cell's change with the cell as sender, but drops it while the owning table has
		/// layout suspended.
		/// </summary>
		private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
				if (!(table != null && this.table.IsLayoutSuspended))
					PropertyChanged(sender, e);
		}

		/// <summary>
		/// The copy shares the table but has no row, so Add copies no row border and the run-time
		/// borrowing of the row border is skipped. Each added copy still passes through
		/// OnInsertComplete and gets a new site on the shared table.
		/// </summary>
		internal CellCollection ShallowClone()
		{
			CellCollection result = new CellCollection();
			result.table = table;
			for(int i = 0; i < List.Count; i++)
			{
				IInternalTableCell cell = List[i] as IInternalTableCell;
				result.Add(cell.ShallowClone() as ITableCell);
			}
			return result;
		}

		/// <summary>
		/// Built like ShallowClone, but each cell is copied with its own Clone.
		/// </summary>
		public CellCollection Clone()
		{
			CellCollection result = new CellCollection();
			result.table = table;
			for(int i = 0; i < List.Count; i++)
			{
				ITableCell cell = List[i] as ITableCell;
				result.Add(cell.Clone());
			}
			return result;
		}
	#endregion
	}
}
