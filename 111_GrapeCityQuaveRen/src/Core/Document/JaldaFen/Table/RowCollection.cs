/*
 * Keeps a table's ordered rows on top of CollectionBase, whose insert, remove and clear hooks
 * attach rows to the owning BaseTable. Those hooks set row.Table, fill in missing row and cell
 * borders, report cells and rows to the table outside run time, and relay row changes through
 * PropertyChanged. The binary, quick and XML formats all write a count, then each row's type name
 * and data. Loading re-creates each row from its type name moved into this collection's namespace,
 * falling back to a plain Row. Table should be set before adding or loading, because both the
 * hooks and the loaded rows read it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Xml;

using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	/// <summary>
	/// Collection containing all the rows for the table
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class RowCollection : CollectionBase, IQuickSerializable, IDisposable
	{
		protected bool disposed;

		/// <summary>
		/// True only while Dispose runs, so the clear hooks skip their notifications while rows are
		/// being torn down.
		/// </summary>
		protected volatile bool disposing;

		/// <summary>
		/// Raised as "Insert", "Remove", "Clear", "Load" and "ReadXml", and for relayed row
		/// changes.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;

		public RowCollection()
		{
			// -1 means no type; OnInsertComplete copies Type into row.InternalType only when it is
			// something else.
			Type = -1;
		}

		protected virtual void Dispose(bool dispose)
		{
			if(dispose)
			{
				if(!disposed)
				{
					disposing = true;
					// Every row is disposed first, then Clear removes them while the disposing
					// flag suppresses the clear notifications.
					foreach(Row row in List)
					{
						row.Dispose();
					}

					Clear();

					this.disposed = true;
					disposing = false;
				}
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize( this );
		}

		#region Properties

		internal BaseTable Table {get; set;}
		
		internal int Type{get; set;}
		#endregion

		#region Public Methods

		/// <summary>
		/// Clears the collection
		/// </summary>
		new public void Clear() 
		{
			// Only rows flagged Cloned are disposed here; the others stay usable after removal.
			// base.Clear then runs OnClear and OnClearComplete.
			Row row; 
			int listCount = List.Count;
			for(int i =0; i<listCount; i++)
			{
				row = List[i] as Row;
				if (row.Cloned) 
				{
					row.Dispose();
					row = null;
				}
			}

			base.Clear();
		}
		#endregion

		#region Persistence methods

		internal virtual void Save(BinaryWriter writer, short fileVersion)
		{
			Row row;
			int listCount = List.Count;
			// Layout: an int row count, then for each row a type-name string followed by that
			// row's data.
			writer.Write(listCount);
			for(int i =0; i<listCount; i++)
			{
				row = List[i] as Row;
				writer.Write(GetTypeToSave(row));
				row.Save(writer, fileVersion);
			}
		}

		private string GetTypeToSave(Row row)
		{
			Type type = row.GetType();
			// A row whose type comes from another assembly is saved under Row's full name, so
			// loading can build it from this assembly.
			if (type.Assembly.FullName != Assembly.GetExecutingAssembly().FullName)
			{
				type = typeof(Row);
			}

			return type.FullName;
		}

		internal virtual void Load(BinaryReader reader, short fileVersion,
			IImageConverterService imageConverterService)
		{
			List.Clear();
			if(asm == null)
				asm = System.Reflection.Assembly.GetExecutingAssembly();
			int listCount = reader.ReadInt32();
			string rowtype;
			Row row;
			for(int i=0; i<listCount; i++)
			{
				rowtype = reader.ReadString();
				// switch namespace to the collection's own namespace
				string newName = rowtype;
				// For "A.B.HeaderRow" the substring is ".HeaderRow", giving this namespace plus
				// ".HeaderRow". With no dot, or a dot at position 0, the name is used unchanged.
				int index = rowtype.LastIndexOf('.');
				if (index > 0)
				{
					string subst = rowtype.Substring(index);
					newName = this.GetType().Namespace + subst;
				}
				// CreateInstance yields null when the name is not found in the cached assembly,
				// and a plain Row is used instead.
				row = asm.CreateInstance(newName) as Row;
				if(row == null)
					row = new Row();
				// The table is attached before the row loads, so the row can use it while reading.
				row.Table = Table;
				row.Load(reader, fileVersion, imageConverterService);
				// List.Add runs OnInsertComplete for each loaded row, which wires its borders and
				// handler.
				List.Add(row);
			}

			// "Load" is raised only when a table is set and its layout is not suspended.
			if (PropertyChanged != null
				&& this.Table != null
				&& !this.Table.IsLayoutSuspended)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("Load"));
			}
		}
		void IQuickSerializable.QuickSave(BinaryWriter writer)
		{
			Row row;
			int listCount = List.Count;
			writer.Write(listCount);
			for(int i =0; i<listCount; i++)
			{
				row = List[i] as Row;
				writer.Write(GetTypeToSave(row));
				((IQuickSerializable)row).QuickSave(writer);
			}
		}

		/// <summary>
		/// Mirrors Load but reads through each row's IQuickSerializable and raises no event at the
		/// end.
		/// </summary>
		void IQuickSerializable.QuickLoad(DeviceInfo deviceInfo, BinaryReader reader)
		{
			List.Clear();
			if(asm == null)
				asm = System.Reflection.Assembly.GetExecutingAssembly();
			int listCount = reader.ReadInt32();
			string rowtype;
			Row row;
			for(int i=0; i<listCount; i++)
			{
				rowtype = reader.ReadString();
				// switch namespace to the collection's own namespace
				string newName = rowtype;
				int index = rowtype.LastIndexOf('.');
				if (index > 0)
				{
					string subst = rowtype.Substring(index);
					newName = this.GetType().Namespace + subst;
				}
				row = asm.CreateInstance(newName) as Row;
				if(row == null)
					row = new Row();
				row.Table = Table;
				((IQuickSerializable)row).QuickLoad(deviceInfo, reader);
				List.Add(row);
			}
		}

		internal virtual bool WriteXml(XmlElement rowsNode)
		{
			XmlElement rowNode;
			Row row;
			int listCount = List.Count;
			XmlAttributeHelper.WriteInt32(rowsNode, "RowCount", listCount);
			for(int i =0; i<listCount; i++)
			{
				// Rows become child elements named Row0, Row1 and so on, each with a RowType
				// attribute.
				rowNode = rowsNode.OwnerDocument.CreateElement("Row"+i.ToString());
				rowsNode.AppendChild(rowNode);
				row = List[i] as Row;
				XmlAttributeHelper.WriteStringAttr(rowNode, "RowType", GetTypeToSave(row));
				row.WriteXml(rowNode);
			}
			
			return true;
		}

		internal virtual bool ReadXml(XmlNode rowsNode)
		{
			string typeName=String.Empty;
			List.Clear();
			int count = 0;
			XmlAttributeHelper.ReadInt32(rowsNode, "RowCount", ref count);
			if(asm == null)
				asm = System.Reflection.Assembly.GetExecutingAssembly();
			// Children are walked in document order from the first child, not looked up by name;
			// if RowCount is missing, count stays 0 and no rows are read.
			XmlNode rowNode = rowsNode.FirstChild;
			Row row;
			for(int i=0; i<count; i++)
			{
				XmlAttributeHelper.ReadString(rowNode, "RowType", ref typeName);
				string newName = typeName;
				int index = typeName.LastIndexOf('.');
				if (index > 0)
				{
					string subst = typeName.Substring(index);
					newName = this.GetType().Namespace + subst;
				}
				row = asm.CreateInstance(newName) as Row;
				if(row == null)
					row = new Row();
				row.Table = Table;
				row.ReadXml(rowNode);
				List.Add(row);
				rowNode = rowNode.NextSibling;
			}
			
			if (PropertyChanged != null
				&& this.Table != null
				&& !this.Table.IsLayoutSuspended)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("ReadXml"));
			}
			return true;
		}

		#endregion
		#region Collection Methods

		/// <summary>
		/// Gets the <see cref="Row"/> at the specified index position
		/// </summary>
		public Row this[int index] 
		{
			get { return (Row)List[index]; }
		}


		/// <summary>
		/// Gets a value that indicates whether the value was inside the collection
		/// </summary>
		public bool Contains(Row value) 
		{
			return List.Contains(value);
		}


		/// <summary>
		/// Copies the contents of the collection to the specified array
		/// </summary>
		public void CopyTo(Row[] values, int index) 
		{
			lock(List)
			{
				List.CopyTo(values, index);
			}
		}


		/// <summary>
		/// Returns the position of the specified <see cref="Row"/> within this collection
		/// </summary>
		public int IndexOf(Row value) 
		{
			int returnValue = 0;
			lock(List)
			{
				returnValue = List.IndexOf(value);
			}
			return returnValue;
		}


		/// <summary>
		/// Add a <see cref="Row"/> to the collection
		/// </summary>
		public int Add(Row value) 
		{
			int returnValue = -1;
			lock(List)
			{
				returnValue = List.Add(value);
			}
			return returnValue;
		}
		
		/// <summary>
		/// Add an array of <see cref="Row"/>s to the collection
		/// </summary>
		public void AddRange(Row[] rows) 
		{
			lock(List)
			{
				// Layout stays suspended across the whole batch, so per-row changes are not
				// relayed until the single ResumeLayout.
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


		/// <summary>
		/// Add a <see cref="RowCollection"/> to the end of the collection
		/// </summary>
		public void AddRange(RowCollection rows) 
		{
			lock(List)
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


		/// <summary>
		/// Insert a  <see cref="Row"/> into the collection at the specified location</summary>
		public void Insert(int index, Row value) 
		{
			lock(List)
			{
				List.Insert(index, value);
			}
		}

		/// <summary>
		/// Adds a range of <see cref="Row"/>s into the collection
		/// </summary>
		public void InsertRange(int index, RowCollection rows) 
		{
			lock(List)
			{
				if (Table != null)
					Table.SuspendLayout();
				foreach (Row row in rows)
				{
					List.Insert(index,row);
					// Advancing index keeps the source order: inserting [A, B] at 2 puts A at 2
					// and B at 3.
					index++;
				}
				if (Table != null)
					Table.ResumeLayout();
			}
		}


		/// <summary>
		/// Adds a range of <see cref="Row"/>s into the collection
		/// </summary>
		public void InsertRange(int index, Row[] rows) 
		{
			lock(List)
			{
				if (Table != null)
					Table.SuspendLayout();
				foreach (Row row in rows)
				{
					List.Insert(index,row);
					index++;
				}
				if (Table != null)
					Table.ResumeLayout();
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			Row row = (Row)value;
			if(Table != null)
			{
				if(!Table.RunTime)
				{
					// Cells are reported only for a row that has no table yet, which is why
					// row.Table is assigned afterwards.
					if (row.Table == null)
					{
						foreach(ITableCell cell in row.Cells)
						{
							Table.OnCellAdded(cell);
						}
					}
					Table.OnRowAdded(row);
				}
			}

			row.Table = Table;
			if(Table != null)
			{
				if(Type != -1)
				{
					row.InternalType = Type;
				}
				// At run time, a missing row border is taken from Table.Rules and missing cell
				// borders share the row's border. The early return means no row handler is
				// subscribed and no "Insert" is raised.
				if(Table.RunTime)
				{
					Table.SuspendLayout();
					if(row.Attributes.Border == null)
						row.Attributes.Border = Table.Rules;
					CellCollection cc = row.Cells;
					int cellCount = cc.Count;
					ITableCell cell;
					for(int i = 0; i<cellCount; i++)
					{
						cell = cc[i];
						if (cell.Attributes.Border == null)
							cell.Attributes.Border = row.Attributes.Border;
					}
					Table.ResumeLayout();
					return;

				}
				// Outside run time, each missing row or cell border gets its own new Border before
				// the row's changes are subscribed.
				Table.SuspendLayout();
				if(row.Attributes.Border == null)
					row.Attributes.Border = new Border();
				foreach(ITableCell cell in row.Cells)
				{
					if (cell.Attributes.Border == null)
						cell.Attributes.Border = new Border();
				}

				Table.ResumeLayout();

				row.PropertyChanged += PropertyChangedHandler;

				if(PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Insert"));
				}

			}
		}
		protected override void OnRemoveComplete(int index, object value)
		{
			Row row = value as Row;
			// Uses the row's own table, not the collection's. Cells and the row are reported only
			// outside run time, then the row is detached.
			if(row.Table != null)
			{
				if(!row.Table.RunTime)
				{
					foreach(ITableCell cell in row.Cells)
					{
						row.Table.OnCellRemoved(cell);
					}
					row.Table.OnRowRemoved(row);
				}
			}
			row.Table = null;
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("Remove"));
			}
		}

		protected override void OnClear()
		{
			if(disposing)
				return;
			// Runs before the base removes the items, so the rows are still listed and can be
			// reported as removed.
			if (Table != null && !Table.RunTime)
			{
				if(!Table.RunTime)
				{
					foreach(Row row in List)
					{
						if(row.Table != null)
						{
							foreach(ITableCell cell in row.Cells)
							{
								row.Table.OnCellRemoved(cell);
							}
							row.Table.OnRowRemoved(row);
						}
					}
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Clear"));
					}
				}
			}
		}

		protected override void OnClearComplete()
		{
			// "Clear" is raised in every mode except during Dispose.
			if(disposing)
				return;
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs("Clear"));
			}
		}
		/// <summary>
		/// Removes  a <see cref="Row"/> from the collection
		/// </summary>
		public void Remove(Row value) 
		{
			int index = 0;
			lock(List)
			{
				index=List.IndexOf(value);
				if (-1 != index)
				{
					List.Remove(value);
				}
			}
		}

		public override string ToString()
		{
			string strRow="";
			foreach(Row row in List)
			{
				// Row texts are joined with no separator; an empty collection gives "".
				strRow=strRow+row.ToString();
			}
			return strRow;
		}
		private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			// Row changes are dropped, not queued, while no table is set or its layout is
			// suspended.
			if(PropertyChanged != null && Table!=null)
			{
				if(!Table.IsLayoutSuspended)
					PropertyChanged(sender, e);
			}
		}
		internal RowCollection ShallowClone()
		{
			RowCollection rows = new RowCollection();
			// Table is set before the adds so OnInsertComplete attaches each copied row to the
			// same table; the new collection has no listeners yet.
			rows.Table = Table;
			int listCount = List.Count;
			Row row;
			for(int i = 0; i<listCount; i++)
			{
				row = List[i] as Row;
				rows.Add(row.ShallowClone());
			}
			
			return rows;
		}
		
		public RowCollection Clone()
		{
			RowCollection rows = new RowCollection();
			rows.Table = Table;
			int listCount = List.Count;
			Row row;
			for(int i = 0; i<listCount; i++)
			{
				row = List[i] as Row;
				rows.Add(row.Clone());
			}
			
			return rows;
		}
		#endregion

		/// <summary>
		/// Cached on first load; it is always the executing assembly, so row types are resolved
		/// only there.
		/// </summary>
		private System.Reflection.Assembly asm;
	}
}
