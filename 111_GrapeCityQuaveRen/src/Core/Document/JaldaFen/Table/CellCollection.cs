using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using GrapeCity.QuaveRen.Document.Section;
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	/// <summary>
	/// Ordered cells of one table row. Every cell gets a TableSite when inserted, and outside run
	/// time the owning table is told of each add and remove, so all changes must go through the
	/// collection's list.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CellCollection : CollectionBase, IQuickSerializable, IDisposable
	{
		// fields
		#region fields

		internal PropertyChangedEventHandler PropertyChanged;
		private  BaseTable table;
		private Row row;
		private Assembly asm;

		// Flags
		protected bool disposed = false,
			disposing = false;

		#endregion

		// constructor
		#region constructor

		//
		// <function(public CellCollection())>
		//		Standard constructor
		//  Validated: OK
		public CellCollection()
		{
		}

		#endregion

		// interface dispose
		#region dispose

		// Dispose(bool)
		// <function(Dispose)>
		// Well known dispose pattern, disposes every cell of the collection
		protected virtual void Dispose(bool disposing)
		{
			// Only the explicit Dispose path does work. There is no finalizer cleanup, so cells
			// are released only when Dispose() is called.
			if (disposing)
			{
				if (!disposed)
				{
					// Raising this flag makes OnClear and OnClearComplete return early, so
					// disposal neither reports cells removed to the table nor raises a "Clear"
					// notice.
					this.disposing = true;
					for (int i = 0; i < List.Count; i++)
						(List[i] as ITableCell).Dispose();
					List.Clear();
					disposed = true;
					this.disposing = false;
				}
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		// common functions
		#region common functions

		// sets table
		//
		// <function(Table set)>
		//  Validated: OK
		// is called when one table inherited from base
		internal BaseTable Table
		{
			// Re-points the site of every existing cell at the new table. Cells added later pick
			// up the table in OnInsertComplete.
			set
			{
				table = value;
				int count;
				count = List.Count;
				for (int i = 0; i < count; i++)
					((TableSite)(List[i] as IInternalTableCell).Site).Table = table;
			}
		}

		//
		// sets row
		//
		// <function(Row set)>
		//  Validated: OK
		internal Row Row
		{
			set
			{
				// Setting the row also takes the table from it, so the row must not be null and
				// should already know its table.
				row = value;
				table = row.Table;
				int count;
				count = List.Count;
				for (int i = 0; i < count; i++)
					((TableSite)(List[i] as IInternalTableCell).Site).Table = table;
			}
		}

		#endregion

		// Saving Layout of Table
		#region Design Time

		//
		// Save
		//
		// <function(Save)>
		//  Validated: OK
		// writes the content of a Cell to a BinaryWriter
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			int count;
			IInternalTableCell cell;
			count = List.Count;
			// Layout is the cell count, then for each cell its type name followed by its own data.
			// Load reads in exactly this order.
			writer.Write(count);
			for (int i = 0; i < count; i++)
			{
				cell = List[i] as IInternalTableCell;
				writer.Write(GetTypeToSave(cell));
				cell.Save(writer, fileVersion);
			}
		}

		/// <summary>
		/// Cell types from other assemblies are written as PageCell, so the stream only ever names
		/// types that Load can create from this assembly.
		/// </summary>
		private string GetTypeToSave(IInternalTableCell cell)
		{
			var type = cell.GetType();
			if (type.Assembly.FullName != Assembly.GetExecutingAssembly().FullName)
			{
				type = typeof(GrapeCity.QuaveRen.Document.Section.PageCell);
			}

			return type.FullName;
		}

		// loads Cell from binary file
		//
		// <function(Load)>
		//  Validated: OK
		internal void Load(BinaryReader reader, short fileVersion, IImageConverterService imageConverterService)
		{
			// Clearing first raises the usual removal notices for cells that were there before.
			List.Clear();
			if (asm == null)
				asm = Assembly.GetExecutingAssembly();

			string fullName;
			IInternalTableCell cell;
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				fullName = reader.ReadString();
				string newFullName = fullName;
				// Only the text from the last dot onward is kept and placed in PageCell's
				// namespace. For example "A.B.TextCell" is looked up as "<PageCell
				// namespace>.TextCell".
				var pos = fullName.LastIndexOf('.');
				if (pos > 0)
				{
					var part = fullName.Substring(pos);
					newFullName = typeof(GrapeCity.QuaveRen.Document.Section.PageCell).Namespace + part;
				}

				cell = asm.CreateInstance(newFullName) as IInternalTableCell;
				// An unknown or non-cell type name falls back to PageCell. The stream stays in
				// step only if PageCell reads the same data the writer wrote.
				if (cell == null)
					cell = new GrapeCity.QuaveRen.Document.Section.PageCell();

				cell.Load(reader, fileVersion, imageConverterService);
				List.Add(cell);
			}
		}

		#endregion

		#region Interface IQuickSerializable

		//
		// IQuickSerializable.QuickSave(BinaryWriter)
		// <function(QuickSave)>
		//  Validated: OK
		// saves layout in quick format
		void IQuickSerializable.QuickSave(BinaryWriter writer)
		{
			int count;
			IInternalTableCell cell;
			count = List.Count;
			writer.Write(count);
			for (int i = 0; i < count; i++)
			{
				cell = List[i] as IInternalTableCell;
				writer.Write(GetTypeToSave(cell));
				// The quick format always uses file version 13, whatever version the caller works
				// with. QuickLoad must read with the same number.
				cell.Save(writer, 13);
			}
		}

		//
		// IQuickSerializable.QuickLoad(DeviceInfo, BinaryReader)
		// <function(QuickLoad)>
		//  Validated: OK
		// loads layout in quick format
		void IQuickSerializable.QuickLoad(DeviceInfo deviceInfo, BinaryReader reader)
		{
			List.Clear();
			if (asm == null)
				asm = Assembly.GetExecutingAssembly();

			string fullName;
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				fullName = reader.ReadString();
				string newFullName = fullName;
				var pos = fullName.LastIndexOf('.');
				if (pos > 0)
				{
					var part = fullName.Substring(pos);
					newFullName = typeof(GrapeCity.QuaveRen.Document.Section.PageCell).Namespace + part;
				}
				var cell = asm.CreateInstance(newFullName) as IInternalTableCell;
				if (cell == null)
					cell = new GrapeCity.QuaveRen.Document.Section.PageCell();

				// No image converter is available in the quick format, so cells are loaded without
				// one.
				cell.Load(reader, 13, null);
				List.Add(cell);
			}
		}

		//
		// WriteXml
		//
		// <function(WriteXml)>
		//  Validated: OK
		internal bool WriteXml(XmlElement cellsNode)
		{
			XmlElement cellNode;
			IInternalTableCell cell;
			int count = List.Count;
			cellsNode.WriteInt32Attr("CellCount", count);
			for (int i = 0; i < count; i++)
			{
				// Children are named "Cell0", "Cell1" and so on, but ReadXml goes by child order
				// and not by name.
				cellNode = cellsNode.OwnerDocument.CreateElement("Cell" + i.ToString());
				cellsNode.AppendChild(cellNode);
				cell = List[i] as IInternalTableCell;
				cellNode.WriteStringAttr("CellFullName", GetTypeToSave(cell));
				cell.WriteXml(cellNode);
			}
			return true;
		}

		//
		// ReadXml
		//
		// <function(ReadXml)>
		//  Validated: OK
		internal bool ReadXml(XmlNode cellsNode)
		{
			string strType = string.Empty;
			List.Clear();
			if (asm == null)
				asm = Assembly.GetExecutingAssembly();

			IInternalTableCell cell;
			int count = 0;
			// If "CellCount" is missing, count stays 0 and no cells are read. A count larger than
			// the number of child nodes makes cellNode null and the loop throws.
			cellsNode.ReadInt32("CellCount", ref count);
			XmlNode cellNode = cellsNode.FirstChild;
			for (int i = 0; i < count; i++)
			{
				cellNode.ReadString("CellFullName", ref strType);
				string newType = strType;
				var pos = strType.LastIndexOf('.');
				if (pos > 0)
				{
					var part = strType.Substring(pos);
					newType = typeof(GrapeCity.QuaveRen.Document.Section.PageCell).Namespace + part;
				}
				cell = asm.CreateInstance(newType) as IInternalTableCell;
				if (cell == null)
					cell = new GrapeCity.QuaveRen.Document.Section.PageCell();
				cell.ReadXml(cellNode);
				List.Add(cell);
				cellNode = cellNode.NextSibling;
			}
			return true;
		}

		#endregion

		// ICollection implementation
		#region ICollection

		//
		// Indexer
		//
		// <property(this[int index])>
		//  Validated: OK
		public ITableCell this[int index]
		{
			get
			{
				return (ITableCell)List[index];
			}
		}

		// ICollection.Contains(Object)
		// <function(Contains)>
		//  Validated: OK
		public bool Contains(ITableCell value)
		{
			return List.Contains(value);
		}

		// ICollection.CopyTo(Array, int)
		// <function(CopyTo)>
		//  Validated: OK
		public void CopyTo(ITableCell[] values, int index)
		{
			// The locks are taken on the inner list. They only order callers that lock the same
			// object, and the indexer and Contains take no lock.
			lock (List)
				List.CopyTo(values, index);
		}

		// ICollection.IndexOf(ITableCell)
		// <function(IndexOf)>
		//  Validated: OK
		public int IndexOf(ITableCell value)
		{
			int nIndex = 0;
			lock (List)
				nIndex = List.IndexOf(value);
			return nIndex;
		}

		// int ICollection.Insert(int, ITableCell)
		// <function(Insert)>
		//  Validated: OK
		public int Add(ITableCell value)
		{
			int ret = -1;
			lock (List)
			{
				// A cell with no border gets its own copy of the row border, so later edits to one
				// cell's border do not change its siblings or the row.
				if (row != null && row.Border != null && value.Attributes.Border == null)
				{
					//always create a separate copy of border for table cells
					value.Attributes.Border = new Border();
					row.Border.CopyTo(value.Attributes.Border);
				}
				ret = List.Add(value);
			}
			return ret;
		}

		// AddRange(ITableCell[])
		// <function(Insert)>
		//  Validated: OK
		public void AddRange(ITableCell[] cells)
		{
			lock (List)
			{
				for (int i = 0; i < cells.Length; i++)
				{
					ITableCell cell = cells[i];
					if (row != null && row.Border != null && cell.Attributes.Border == null)
					{
						//always create a separate copy of border for table cells
						cell.Attributes.Border = new Border();
						row.Border.CopyTo(cell.Attributes.Border);
					}
					List.Add(cell);
				}
			}
		}

		// AddRange(CellCollection)
		// <function(Insert)>
		//  Validated: OK
		public void AddRange(CellCollection cells)
		{
			lock (List)
			{
				for (int i = 0; i < cells.Count; i++)
				{
					ITableCell cell = cells[i];
					if (row != null && row.Border != null && cell.Attributes.Border == null)
					{
						//always create a separate copy of border for table cells
						cell.Attributes.Border = new Border();
						row.Border.CopyTo(cell.Attributes.Border);
					}
					List.Add(cell);
				}
			}
		}

		// void ICollection.Insert(int, ITableCell)
		// <function(Insert)>
		//  Validated: OK
		public void Insert(int index, ITableCell value)
		{
			lock (List)
			{
				if (row != null && row.Border != null && value.Attributes.Border == null)
				{
					//always create a separate copy of border for table cells
					value.Attributes.Border = new Border();
					row.Border.CopyTo(value.Attributes.Border);
				}
				List.Insert(index, value);
			}
		}

		// void ICollection.InsertRange(int, CellCollection)
		// <function(Insert)>
		//  Validated: OK
		public void InsertRange(int index, CellCollection cells)
		{
			lock (List)
			{
				for (int i = 0; i < cells.Count; i++)
				{
					ITableCell cell = cells[i];
					if (row != null && row.Border != null && cell.Attributes.Border == null)
					{
						//always create a separate copy of border for table cells
						cell.Attributes.Border = new Border();
						row.Border.CopyTo(cell.Attributes.Border);
					}
					// The index is advanced after each insert so the cells keep their source
					// order, starting at the given position.
					List.Insert(index, cell);
					index++;
				}
			}
		}

		// void ICollection.InsertRange(int, ITableCell[])
		// <function(Insert)>
		//  Validated: OK
		public void InsertRange(int index, ITableCell[] cells)
		{
			lock (List)
			{
				for (int i = 0; i < cells.Length; i++)
				{
					ITableCell cell = cells[i];
					if (row != null && row.Border != null && cell.Attributes.Border == null)
					{
						//always create a separate copy of border for table cells
						cell.Attributes.Border = new Border();
						row.Border.CopyTo(cell.Attributes.Border);
					}
					List.Insert(index, cell);
					index++;
				}
			}
		}

		// void ICollection.Remove(ITableCell)
		// <function(Remove)>
		//  Validated: OK
		public void Remove(Object value)
		{
			int nIndex = 0;
			lock (List)
			{
				nIndex = List.IndexOf(value);
				// Removing a value that is not in the list does nothing instead of throwing.
				if (-1 != nIndex)
					List.Remove(value);
			}
		}
		#endregion

		// CollectionBase
		#region CollectionBase

		// Overriden array handling
		// CollectionBase.OnInsertComplete()
		// <function(OnInsertComplete)>
		//  Validated: OK
		protected override void OnInsertComplete(int index, object value)
		{
			IInternalTableCell internalTableCell = value as IInternalTableCell;
			ITableCell cell = value as ITableCell;
			// Any exception from the table's add notice or from creating the site is swallowed, so
			// the insert itself always stands.
			try
			{
				if (table != null)
				{
					if (!table.RunTime)
						table.OnCellAdded(cell);
				}
				internalTableCell.Site = new TableSite(table, cell);
			}
			catch (Exception)
			{
			}
			// At run time the cell shares the row's border object and nothing is subscribed. At
			// design time the cell's changes are forwarded and "Insert" is raised. With no table,
			// neither happens.
			if (table != null)
				if (table.RunTime)
				{
					if (cell.Attributes.Border == null && row != null)
						cell.Attributes.Border = row.Attributes.Border;
				}
				else
				{
					cell.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedHandler);
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Insert"));
				}
		}

		// CollectionBase.OnRemoveComplete()
		// <function(OnRemoveComplete)>
		//  Validated: OK
		protected override void OnRemoveComplete(int index, object value)
		{
			if (table != null)
				if (!table.RunTime)
					table.OnCellRemoved((ITableCell)value);
			((ITableCell)value).PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedHandler);
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs("Remove"));
		}

		// CollectionBase.OnClear()
		// <function(OnClear)>
		//  Validated: OK
		protected override void OnClear()
		{
			// OnClear runs before the items are removed, so the table can still be told about each
			// cell that is leaving.
			if (disposing)
				return;
			if (table != null)
				if (!table.RunTime)
					for (int i = 0; i < List.Count; i++)
					{
						ITableCell cell = List[i] as ITableCell;
						table.OnCellRemoved(cell);
					}
		}

		// CollectionBase.OnClearComplete()
		// <function(OnClearComplete)>
		//  Validated: OK
		protected override void OnClearComplete()
		{
			if (disposing)
				return;
			if (!disposing)
			{
				if ((PropertyChanged != null))
					PropertyChanged(this, new PropertyChangedEventArgs("Clear"));
			}
		}

		#endregion

		// common functions
		#region common functions

		//
		// internal: string ToString()
		// <function(ToString)>
		//  Validated: OK
		public override string ToString()
		{
			string strAttributes = "";

			for (int i = 0; i < List.Count; i++)
			{
				ITableCell cell = List[i] as ITableCell;
				strAttributes += cell.ToString();
			}
			return strAttributes;
		}

		// Event handling
		// private void PropertyChangedHandler(object, PropertyChangedEventArgs)
		// <function(PropertyChangedHandler)>
		//  Validated: OK
		private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				// Cell changes are passed on only while a table is set and its layout is not
				// suspended. Without a table, nothing is forwarded.
				if (table != null)
					if (!table.IsLayoutSuspended)
						PropertyChanged(sender, e);
			}

		}

		// internal: CellCollection ShallowClone()
		// <function(ShallowClone)>
		//  Validated: OK
		// clones a collection
		internal CellCollection ShallowClone()
		{
			// The copy shares the table but no row. Add therefore copies no row border, and the
			// table is not re-pointed at the copy.
			CellCollection cells = new CellCollection();
			cells.table = table;
			IInternalTableCell cell;
			for (int i = 0; i < List.Count; i++)
			{
				cell = List[i] as IInternalTableCell;
				// This goes through Add, so OnInsertComplete gives each cloned cell its own site
				// and raises the table notices.
				cells.Add(cell.ShallowClone() as ITableCell);
			}
			return cells;
		}

		//
		// internal: CellCollection Clone()
		// <function(Clone)>
		//  Validated: OK
		// clones a collection
		public CellCollection Clone()
		{
			CellCollection cells = new CellCollection();
			cells.table = table;
			ITableCell cell;
			for (int i = 0; i < List.Count; i++)
			{
				cell = List[i] as ITableCell;
				cells.Add(cell.Clone());
			}
			return cells;
		}

		#endregion
	}
}
