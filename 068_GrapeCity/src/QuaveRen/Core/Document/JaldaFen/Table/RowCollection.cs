/*
 * Keeps an ordered list of Row objects for a table and keeps that table in step as rows come and
 * go. The CollectionBase hooks run on every change made through base.List, including the Add,
 * Insert, range and load paths. They attach rows to Table, fill in missing borders and report
 * inserted or removed cells and rows to the table. Row property changes and collection changes go
 * out through PropertyChangedHandler. Rows persist as binary, quick binary or XML: a count, then
 * each row's type name and data. Loaders rebuild each row by creating that type from rowAssembly
 * and setting its Table before the row reads itself.
 */
namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using GrapeCity.QuaveRen.Core.Document.Support;

    /// <summary>
    /// Hidden from editor member lists; callers normally reach it through a table, which sets Table
    /// and PropertyChangedHandler.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class RowCollection : CollectionBase, IQuickSerializable, IDisposable
    {
        public RowCollection()
        {
            // -1 means OnInsertComplete leaves a row's InitialType alone.
            this.InsertIndex = -1;
        }

        /// <summary>
        /// Runs after base.List has stored the row, so it covers Add, Insert, the range methods,
        /// cloning and every loader.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            Row row = (Row) value;
            if ((this.Table != null) && !this.Table.UseBorderLayout)
            {
                // Cells are announced only for a row not yet attached to a table; a row that
                // already had a Table only gets OnRowInserted.
                if (row.Table == null)
                {
                    foreach (ITableCell insertedCell in row.Cells)
                    {
                        this.Table.OnCellInserted(insertedCell);
                    }
                }
                this.Table.OnRowInserted(row);
            }
            // The row always takes this collection's Table, even null; with no table the method
            // stops here.
            row.Table = this.Table;
            if (this.Table == null)
            {
                return;
            }
            // Any value other than -1 is stamped onto the row as its InitialType.
            if (this.InsertIndex != -1)
            {
                row.InitialType = this.InsertIndex;
            }
            // In border layout, a missing row border defaults to the table's Rules and each
            // borderless cell shares the row's border. This path returns before subscribing to row
            // changes or raising an event.
            if (this.Table.UseBorderLayout)
            {
                this.Table.SuspendLayout();
                if (row.Attributes.Border == null)
                {
                    row.Attributes.Border = this.Table.Rules;
                }
                foreach (ITableCell cell in row.Cells)
                {
                    if (cell.Attributes.Border == null)
                    {
                        cell.Attributes.Border = row.Attributes.Border;
                    }
                }
                this.Table.ResumeLayout();
                return;
            }
            // Outside border layout every missing border gets its own new Border instance instead
            // of a shared one.
            this.Table.SuspendLayout();
            if (row.Attributes.Border == null)
            {
                row.Attributes.Border = new Border();
            }
            foreach (ITableCell cell2 in row.Cells)
            {
                if (cell2.Attributes.Border == null)
                {
                    cell2.Attributes.Border = new Border();
                }
            }
            this.Table.ResumeLayout();
            row.propertyChanged += new PropertyChangedEventHandler(this.OnRowPropertyChanged);
            if (this.PropertyChangedHandler != null)
            {
                this.PropertyChangedHandler(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39647)));
            }
        }

        /// <summary>
        /// Notifications go to the row's own Table, not this collection's, and are skipped for
        /// border-layout tables; the row is then detached.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            Row row = value as Row;
            if ((row.Table != null) && !row.Table.UseBorderLayout)
            {
                foreach (ITableCell cell in row.Cells)
                {
                    row.Table.OnCellRemoved(cell);
                }
                row.Table.OnRowRemoved(row);
            }
            row.Table = null;
            if (this.PropertyChangedHandler != null)
            {
                this.PropertyChangedHandler(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39636)));
            }
        }

        /// <summary>
        /// Hides CollectionBase.Clear, so it runs only through a RowCollection reference. Rows
        /// flagged Cloned are disposed first; base.Clear then fires OnClear and OnClearComplete.
        /// </summary>
        public new void Clear()
        {
            int count = base.List.Count;
            for (int i = 0; i < count; i++)
            {
                Row row = base.List[i] as Row;
                if (row.Cloned)
                {
                    row.Dispose();
                }
            }
            base.Clear();
        }

        /// <summary>
        /// The copy shares this Table, and filling it through Add sends each shallow-cloned row
        /// through OnInsertComplete.
        /// </summary>
        internal RowCollection ShallowClone()
        {
            RowCollection collection = new RowCollection {
                Table = this.Table
            };
            for (int i = 0; i < base.List.Count; i++)
            {
                Row row = base.List[i] as Row;
                collection.Add(row.ShallowClone());
            }
            return collection;
        }

        /// <summary>
        /// Same as ShallowClone but with each row's deep Clone.
        /// </summary>
        public RowCollection Clone()
        {
            RowCollection collection = new RowCollection {
                Table = this.Table
            };
            for (int i = 0; i < base.List.Count; i++)
            {
                Row row = base.List[i] as Row;
                collection.Add(row.Clone());
            }
            return collection;
        }

        /// <summary>
        /// A row type from another assembly is recorded as plain Row, because loaders create types
        /// only from rowAssembly.
        /// </summary>
        private string GetTypeName(Row row)
        {
            Type type = row.GetType();
            if (type.Assembly.FullName != Assembly.GetExecutingAssembly().FullName)
            {
                type = typeof(Row);
            }
            return type.FullName;
        }

        /// <summary>
        /// Format: Int32 count, then for each row its type name (same rule as GetTypeName) followed
        /// by the row's own data for version v.
        /// </summary>
        internal virtual void SaveBinary(BinaryWriter b, short v)
        {
            b.Write(base.List.Count);
            for (int i = 0; i < base.List.Count; i++)
            {
                Row row = base.List[i] as Row;
                if (row.GetType().Assembly.FullName != Assembly.GetExecutingAssembly().FullName)
                {
                    b.Write(typeof(Row).FullName);
                }
                else
                {
                    b.Write(row.GetType().FullName);
                }
                row.WriteBinary(b, v);
            }
        }

        /// <summary>
        /// Replaces the contents. Only the text from the last '.' of the stored name is kept and
        /// joined to this collection's runtime namespace, so "X.Y.Row" becomes that namespace plus
        /// ".Row".
        /// </summary>
        internal virtual void LoadBinary(BinaryReader b, short v, IImagePersistenceService service)
        {
            base.List.Clear();
            // rowAssembly is filled lazily with this assembly and then reused by later loads.
            if (rowAssembly == null)
            {
                this.rowAssembly = Assembly.GetExecutingAssembly();
            }
            int num = b.ReadInt32();
            for (int i = 0; i < num; i++)
            {
                string str = b.ReadString();
                string str2 = str.Substring(str.LastIndexOf('.'));
                string typeName = base.GetType().Namespace + str2;
                Row row = this.rowAssembly.CreateInstance(typeName) as Row;
                // Table is set before the row reads itself; base.List.Add then runs
                // OnInsertComplete as for any insert.
                row.Table = this.Table;
                row.ReadBinary(b, v, service);
                base.List.Add(row);
            }
            // One event covers the whole load and is skipped when there is no table or the table
            // holds a layout lock.
            if ((this.PropertyChangedHandler != null) && (this.Table != null) && !this.Table.HasLayoutLock)
            {
                this.PropertyChangedHandler(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39562)));
            }
        }

        /// <summary>
        /// Same layout as SaveBinary, with each row's quick format.
        /// </summary>
        void IQuickSerializable.QuickSave(BinaryWriter b)
        {
            b.Write(base.List.Count);
            for (int i = 0; i < base.List.Count; i++)
            {
                Row row = base.List[i] as Row;
                if (row.GetType().Assembly.FullName != Assembly.GetExecutingAssembly().FullName)
                {
                    b.Write(typeof(Row).FullName);
                }
                else
                {
                    b.Write(row.GetType().FullName);
                }
                ((IQuickSerializable) row).QuickSave(b);
            }
        }

        /// <summary>
        /// Unlike LoadBinary, the stored type name is used whole, so it must name a type found in
        /// rowAssembly.
        /// </summary>
        void IQuickSerializable.QuickLoad(DeviceInfo a, BinaryReader b)
        {
            base.List.Clear();
            if (this.rowAssembly == null)
            {
                this.rowAssembly = Assembly.GetExecutingAssembly();
            }
            int num = b.ReadInt32();
            for (int i = 0; i < num; i++)
            {
                string typeName = b.ReadString();
                Row row = this.rowAssembly.CreateInstance(typeName) as Row;
                row.Table = this.Table;
                ((IQuickSerializable) row).QuickLoad(a, b);
                base.List.Add(row);
            }
        }

        /// <summary>
        /// Writes the count as an attribute of n, then one child element per row named by a fixed
        /// prefix plus its index (prefix0, prefix1, …). Each child holds the type name and the
        /// row's data.
        /// </summary>
        internal virtual bool SaveXml(XmlElement n)
        {
            XmlAttributeHelper.SetIntAttribute(n, ResourceStrings.GetString(39553), base.List.Count);
            for (int i = 0; i < base.List.Count; i++)
            {
                XmlElement newChild = n.OwnerDocument.CreateElement(ResourceStrings.GetString(39672) + i.ToString());
                n.AppendChild(newChild);
                Row node = base.List[i] as Row;
                XmlAttributeHelper.SetStringAttribute(newChild, ResourceStrings.GetString(39676), this.GetTypeName(node));
                node.WriteXml(newChild);
            }
            return true;
        }

        /// <summary>
        /// If the count attribute is absent, attributeInt stays 0 and no rows load. Children are
        /// read in order from FirstChild, one sibling per row, whatever their names. A child
        /// without a type attribute reuses the previous row's type name.
        /// </summary>
        internal virtual bool LoadXml(XmlNode n)
        {
            string str = string.Empty;
            base.List.Clear();
            int attributeInt = 0;
            XmlAttributeHelper.TryGetIntAttribute(n, ResourceStrings.GetString(39668), ref attributeInt);
            if (this.rowAssembly == null)
            {
                this.rowAssembly = Assembly.GetExecutingAssembly();
            }
            XmlNode firstChild = n.FirstChild;
            for (int i = 0; i < attributeInt; i++)
            {
                XmlAttributeHelper.TryGetStringAttribute(firstChild, ResourceStrings.GetString(39663), ref str);
                Row node = this.rowAssembly.CreateInstance(str) as Row;
                node.Table = this.Table;
                node.ReadXml(firstChild);
                base.List.Add(node);
                firstChild = firstChild.NextSibling;
            }
            if ((this.PropertyChangedHandler != null) && (this.Table != null) && !this.Table.HasLayoutLock)
            {
                this.PropertyChangedHandler(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39655)));
            }
            return true;
        }

        /// <summary>
        /// The disposing flag makes OnClear and OnClearComplete skip table notices and events while
        /// rows are disposed and removed; disposed makes repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool dispose)
        {
            if (dispose && !this.disposed)
            {
                this.disposing = true;
                foreach (Row row in this.List)
                {
                    row.Dispose();
                }
                this.Clear();
                this.disposed = true;
                this.disposing = false;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Forwards a row's change with the row as sender, only while a table is set and not
        /// layout-locked.
        /// </summary>
        private void OnRowPropertyChanged(object s, PropertyChangedEventArgs e)
        {
            if ((this.PropertyChangedHandler != null) && (this.Table != null) && !this.Table.HasLayoutLock)
            {
                this.PropertyChangedHandler(s, e);
            }
        }

        /// <summary>
        /// Runs before rows are removed. It does nothing during dispose or for border-layout
        /// tables. Otherwise each attached row reports its cells and itself removed to its own
        /// Table, followed by one event.
        /// </summary>
        protected override void OnClear()
        {
            if (this.disposing)
            {
                return;
            }
            if ((this.Table != null) && this.Table.UseBorderLayout)
            {
                return;
            }
            foreach (Row row in base.List)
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
            if (this.PropertyChangedHandler != null)
            {
                this.PropertyChangedHandler(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39629)));
            }
        }

        /// <summary>
        /// Raised after removal even for border-layout tables, which OnClear skips, but never
        /// during dispose.
        /// </summary>
        protected override void OnClearComplete()
        {
            if (!this.disposing && (this.PropertyChangedHandler != null))
            {
                this.PropertyChangedHandler(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39619)));
            }
        }

        /// <summary>
        /// Locks the list instance, so insert hooks and table notifications run while the lock is
        /// held; returns the new row's index.
        /// </summary>
        public int Add(Row value)
        {
            int num;
            ICollection list = base.List;
            lock (list)
            {
                num = base.List.Add(value);
            }
            return num;
        }

        /// <summary>
        /// Layout is suspended around the whole batch; each row still passes through
        /// OnInsertComplete.
        /// </summary>
        public void AddRange(Row[] rows)
        {
            ICollection list = base.List;
            lock (list)
            {
                if (this.Table != null)
                {
                    this.Table.SuspendLayout();
                }
                foreach (Row row in rows)
                {
                    base.List.Add(row);
                }
                if (this.Table != null)
                {
                    this.Table.ResumeLayout();
                }
            }
        }

        public void AddRange(RowCollection rows)
        {
            ICollection list = base.List;
            lock (list)
            {
                if (this.Table != null)
                {
                    this.Table.SuspendLayout();
                }
                foreach (Row row in rows)
                {
                    base.List.Add(row);
                }
                if (this.Table != null)
                {
                    this.Table.ResumeLayout();
                }
            }
        }

        public bool Contains(Row value)
        {
            return base.List.Contains(value);
        }

        public void CopyTo(Row[] values, int index)
        {
            ICollection list = base.List;
            lock (list)
            {
                base.List.CopyTo(values, index);
            }
        }

        public int IndexOf(Row value)
        {
            int num;
            ICollection list = base.List;
            lock (list)
            {
                num = base.List.IndexOf(value);
            }
            return num;
        }

        public void Insert(int index, Row value)
        {
            ICollection list = base.List;
            lock (list)
            {
                base.List.Insert(index, value);
            }
        }

        /// <summary>
        /// index advances per row so rows keep array order: inserting [a, b] at 2 puts a at 2 and b
        /// at 3.
        /// </summary>
        public void InsertRange(int index, Row[] rows)
        {
            ICollection list = base.List;
            lock (list)
            {
                if (this.Table != null)
                {
                    this.Table.SuspendLayout();
                }
                foreach (Row row in rows)
                {
                    base.List.Insert(index, row);
                    index++;
                }
                if (this.Table != null)
                {
                    this.Table.ResumeLayout();
                }
            }
        }

        public void InsertRange(int index, RowCollection rows)
        {
            ICollection list = base.List;
            lock (list)
            {
                if (this.Table != null)
                {
                    this.Table.SuspendLayout();
                }
                foreach (Row row in rows)
                {
                    base.List.Insert(index, row);
                    index++;
                }
                if (this.Table != null)
                {
                    this.Table.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// The IndexOf check turns removing an absent row into a no-op, since CollectionBase's
        /// List.Remove throws ArgumentException for a value it lacks.
        /// </summary>
        public void Remove(Row value)
        {
            int index = -1;
            ICollection list = base.List;
            lock (list)
            {
                index = base.List.IndexOf(value);
                if (-1 != index)
                {
                    base.List.Remove(value);
                }
            }
        }

        /// <summary>
        /// Joins each row's text with no separator; an empty collection gives "".
        /// </summary>
        public override string ToString()
        {
            string str = "";
            foreach (Row row in base.List)
            {
                str = str + row.ToString();
            }
            return str;
        }

        /// <summary>
        /// Read-only; rows are replaced only through Insert and Remove.
        /// </summary>
        public Row this[int index] =>
            ((Row) base.List[index]);

        /// <summary>
        /// Setting Table does not update rows already in the collection; it applies to later
        /// inserts and loads.
        /// </summary>
        internal BaseTable Table
        {
            get =>
                this.table;
            set =>
                this.table = value;
        }

        internal int InsertIndex
        {
            get =>
                this.insertIndex;
            set =>
                this.insertIndex = value;
        }

        protected bool disposed;
        /// <summary>
        /// Read by the clear hooks to tell a dispose-driven clear from an ordinary one.
        /// </summary>
        protected volatile bool disposing;
        /// <summary>
        /// Single delegate raised for collection changes and forwarded row changes.
        /// </summary>
        internal PropertyChangedEventHandler PropertyChangedHandler;
        private BaseTable table;
        private int insertIndex;
        private Assembly rowAssembly;
    }
}
