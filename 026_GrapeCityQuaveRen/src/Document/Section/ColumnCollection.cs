using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Variable width collection of columns for use in a table row.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ColumnCollection : CollectionBase
	{
		/// <summary>
		/// Raised for inserts, removes, clears and loads, and for forwarded column changes while
		/// the table's layout is not suspended.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;
		private Column[] clearedColumns;

		#region Properties

		internal BaseTable Table
		{
			get;
			set;
		}
		#endregion

		public void Save(BinaryWriter writer, short fileVersion)
		{
			int count = this.InnerList.Count;
			writer.Write(count);
			for (int i = 0; i < count; i++)
				(this.InnerList[i] as Column).Save(writer, fileVersion);
		}
		public void Load(BinaryReader reader, short fileVersion)
		{
			this.List.Clear();

			int count = reader.ReadInt32();
			Column column;
			for (int i = 0; i < count; i++)
			{
				column = new Column();
				// The table is set before Load, so the column is attached to its table while its
				// own data is being read.
				column.Table = Table;
				column.Load(reader, fileVersion);
				this.List.Add(column);
			}

			// A single "All" notice is raised once every column has loaded.
			if ((this.PropertyChanged != null) && (Table != null) && !Table.IsLayoutSuspended)
				this.PropertyChanged(this, new PropertyChangedEventArgs("All"));
		}

		internal bool WriteXml(XmlElement columnsNode)
		{
			int count = this.InnerList.Count;
			DataDynamics.Utility.XmlUtility.WriteI4Attr(columnsNode, "ColumnCount", count);

			XmlElement node;
			for (int i = 0; i < count; i++)
			{
				node = columnsNode.OwnerDocument.CreateElement("Column" + i.ToString());
				columnsNode.AppendChild(node);

				(this.InnerList[i] as Column).WriteXml(node);
			}

			return true;
		}
		internal bool ReadXml(XmlNode columnsNode)
		{
			this.List.Clear();

			int count = 0;
			DataDynamics.Utility.XmlUtility.ReadInt32(columnsNode, "ColumnCount", ref count);
			XmlNode node = columnsNode.FirstChild;
			Column column;
			for (int i = 0; i < count; i++)
			{
				column = new Column();
				column.Table = Table;
				column.ReadXml(node);
				this.List.Add(column);

				node = node.NextSibling;
			}

			if ((this.PropertyChanged != null) && (Table != null) && !Table.IsLayoutSuspended)
				this.PropertyChanged(this, new PropertyChangedEventArgs("All"));

			return true;
		}

		/// <summary>
		/// Gets the <see cref="QuaveRen.Column">column</see> at the given index.
		/// </summary>
		public Column this[int index]
		{
			get
			{
				return ((Column)List[index]);
			}
		}

		/// <summary>
		/// Returns true if the ColumnCollection contains the given <see cref="QuaveRen.Column">column</see>.
		/// Returns false otherwise.
		/// </summary>
		public bool Contains(Column value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Copies the set of <see cref="QuaveRen.Column">columns</see> to the given array at the given index.
		/// </summary>
		public void CopyTo(Column[] values, int index)
		{
			lock (List)
			{
				List.CopyTo(values, index);
			}
		}

		/// <summary>
		/// Determines the index of a specific <see cref="QuaveRen.Column">column</see> in the <c>ColumnCollection.</c>
		/// </summary>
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
		/// Adds a <see cref="QuaveRen.Column">column</see> to the end of the <c>ColumnCollection.</c>
		/// </summary>
		public int Add(Column value)
		{
			int index = -1;

			lock (List)
			{
				// OnInsertComplete sets the table again, so every path that inserts a column ends
				// up tied to this collection's table.
				value.Table = Table;
				index = List.Add(value);
			}

			return index;
		}

		/// <summary>
		/// Adds the elements of a <see cref="QuaveRen.Column">columns</see> array to the end of
		/// the <c>ColumnCollection.</c>
		/// </summary>
		public void AddRange(Column[] rows)
		{
			lock (List)
			{
				foreach (Column item in rows)
				{
					item.Table = Table;
					List.Add(item);
				}
			}
		}

		/// <summary>
		/// Adds the elements of a <see cref="QuaveRen.Column">columns</see> collection to the end of
		/// the <c>ColumnCollection.</c>
		/// </summary>
		public void AddRange(ColumnCollection columns)
		{
			lock (List)
			{
				// Layout is suspended while columns are added so that forwarded change notices are
				// skipped, then resumed once. This throws if Table is null.
				Table.SuspendLayout();

				foreach (Column item in columns)
				{
					item.Table = Table;
					List.Add(item);
				}

				Table.ResumeLayout();
			}
		}


		/// <summary>
		/// Inserts an <see cref="QuaveRen.Column">column</see> into the <c>ColumnCollection</c> at the given index.
		/// </summary>
		public void Insert(int index, Column value)
		{
			lock (List)
			{
				List.Insert(index, value);
			}
		}

		/// <summary>
		/// Inserts the elements of an <see cref="QuaveRen.Column">columns</see> collection into the <c>ColumnCollection</c> at the given index.
		/// </summary>
		public void InsertRange(int index, ColumnCollection rows)
		{
			lock (List)
			{
				Table.SuspendLayout();

				foreach (Column item in rows)
				{
					List.Insert(index, item);
					index++;
				}

				Table.ResumeLayout();
			}
		}
		/// <summary>
		/// Inserts the elements of an <see cref="QuaveRen.Column">columns</see> array into the <c>ColumnCollection</c> at the given index.
		/// </summary>
		public void InsertRange(int index, Column[] rows)
		{
			lock (List)
			{
				Table.SuspendLayout();

				foreach (Column item in rows)
				{
					List.Insert(index, item);
					index++;
				}

				Table.ResumeLayout();
			}
		}

		/// <summary>
		/// Invoked after the given <see cref="QuaveRen.Column">column</see> is added to the ColumnCollection.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			Column column = (Column)value;
			column.Table = Table;
			column.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedHandler);

			if ((this.Table != null) && !this.Table.RunTime)
			{
				this.Table.OnColumnAdded(column);
			}

			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs("Insert"));
		}
		/// <summary>
		/// Invoked after the given <see cref="QuaveRen.Column">column</see> is removed from the ColumnCollection.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			Column column = (Column)value;

			column.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedHandler);

			if ((this.Table != null) && !this.Table.RunTime)
			{
				this.Table.OnColumnRemoved(column);
			}

			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs("Remove"));
		}
		/// <summary>
		/// Keeps the columns, which are gone from the list by the time OnClearComplete runs.
		/// </summary>
		protected override void OnClear()
		{
			clearedColumns = (Column[])InnerList.ToArray(typeof(Column));
		}
		/// <summary>
		///  Invoked after the ColumnCollection is cleared all child controls.
		/// </summary>
		protected override void OnClearComplete()
		{
			// CollectionBase calls this after the inner list has been emptied, so the columns kept
			// in OnClear are unhooked and reported as removed.
			Column[] cleared = clearedColumns ?? new Column[0];
			clearedColumns = null;
			foreach (Column item in cleared)
				item.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedHandler);
			if ((this.Table != null) && !this.Table.RunTime)
			{
				foreach (Column item in cleared)
				{
					Table.OnColumnRemoved(item);
				}
			}
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs("Clear"));
		}

		/// <summary>
		/// Removes the first occurrence of a specific <see cref="QuaveRen.Column">column</see> from the <c>ColumnCollection.</c>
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
		/// Production of all columns in string type
		/// </summary>
		public override string ToString()
		{
			string info = "";
			foreach (Column item in List)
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
				if (Table != null)
				{
					if (!this.Table.IsLayoutSuspended)
						this.PropertyChanged(sender, e);
				}
		}

		/// <summary>
		/// Methot creates  clone of ColumnCollection
		/// </summary>
		public ColumnCollection Clone()
		{
			ColumnCollection clone = new ColumnCollection();
			clone.Table = Table;
			foreach (Column column in List)
			{
				clone.Add(column.Clone());
			}
			return clone;
		}
	}
}
