using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Xml;
using V1I = GrapeCity.QuaveRen.VisualStudio.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// This class provides attributes for a report section row.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class RowAttributes : IDisposable
	{
		#region internals
		/// <summary>
		/// Property changed event.
		/// </summary>
		internal System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		NumericUnit height;

		internal Row row;
		Border border;
		Color backColor = Color.Transparent;
		Color foreColor = Color.Black;
		Font font = new Font("Arial", 10);

		#endregion

		#region construction and destruction

		/// <summary>
		/// Constructor.
		/// </summary>
		public RowAttributes()
		{
			// Reading Height creates the unit lazily, so the subscription always attaches to the
			// unit this instance starts with.
			this.Height.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
		}

		/// <summary>
		/// Implementation of IDispose pattern.
		/// </summary>
		/// <param name="disposing">True if managed objects should be disposed.</param>
		protected virtual void Dispose(bool disposing)
        {
			if (disposing)
            {
				if (!disposed)
                {
					if (height != null)
                    {
						// A shallow clone shares height and border with its source, so it only
						// drops its references. Unsubscribing or disposing them here would affect
						// the source row's attributes.
						if (!shallowClone)
						{
							this.height.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
							this.height.Dispose();
						}
						this.height = null;
                    }
					if (border != null)
                    {
						if (!shallowClone)
						{
							this.border.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
						}
						this.border = null;
                    }
					disposed = true;
                }
            }
        }

		/// <summary>
		/// Disposes the object.
		/// </summary>
		public void Dispose()
        {
			this.Dispose(true);
			GC.SuppressFinalize(this);
        }
		bool disposed = false;
        bool shallowClone = false;

        #endregion

        #region public interface

        /// <summary>
        /// Gets or sets the height of the cell. <see cref="NumericUnit"/> for details.
        /// </summary>
        [Category("Layout")]
		public NumericUnit Height
		{
			get
			{
				if(height == null)
					height = new NumericUnit();
				return height;
			}
			set
			{
				if(height != value)
				{
					height = value;
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Height"));
				}
			}
		}

		/// <summary>
		/// Gets or sets the border properties of the cell.
		/// </summary>
		[Category("Appearance")]
		public Border Border
		{
			get
			{
				if(border == null)
				{
					border = new Border();
					border.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
					
				}
				return border;
			}
			set
			{
				if(border != null)
				{
					this.border.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
				}
				this.border = value;
				if(border != null)
				{
					this.border.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
				}
				if(PropertyChanged != null)
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Border"));
			}
		}

		/// <summary>
		/// Gets or sets the font of the row.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Font), "Arial")]
		public Font Font
		{
			get
			{
				return this.font;
			}

			set
			{
				if(font != value)
				{
					this.font = value;
					if(row != null)
					{
						for(int i = 0; i < row.Cells.Count; i++)
						{
							// Setting a row-level value overwrites the same value on every cell.
							// row is the back-reference set by Row.Attributes; with no row, only
							// this object changes.
							row.Cells[i].Attributes.Font = font;
						}
					}
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Font"));
				}
			}
		}

		/// <summary>
		/// Gets or sets the background color of the row.
		/// </summary>
		[DefaultValue(typeof(Color), "Transparent")]
		[Category("Appearance")]
		public Color BackColor
		{
			get
			{
				return this.backColor;
			}
			set
			{
				if(this.backColor != value)
				{
					this.backColor = value;
					if(row != null)
					{
						for(int i = 0; i < row.Cells.Count; i++)
						{
							row.Cells[i].Attributes.BackColor = backColor;
						}
					}
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BackColor"));
				}
			}
		}

		/// <summary>
		/// Gets or sets the foreground color of the row.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Black")]
		public Color ForeColor
		{
			get
			{
				return this.foreColor;
			}
			set
			{
				if(this.foreColor != value)
				{
					this.foreColor = value;
					if(row != null)
					{
						for(int i = 0; i < row.Cells.Count; i++)
						{
							row.Cells[i].Attributes.ForeColor = foreColor;
						}
					}
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ForeColor"));
				}
			}
		}



        #endregion

        #region IShallowClone
        /// <summary>
        /// Performs a shallow copy of a reportobject so it can be inserted in the report engine's event hierarchy
        /// The backing structure containing report object values is always shared between copies
        /// </summary>
        /// <returns></returns>
        public RowAttributes ShallowClone()
        {
            // The new instance's own height and border are replaced by the source's objects, so
            // both instances read and write the same height and border. Colours and font are
            // copied by value or reference at this moment only.
            RowAttributes retval = new RowAttributes();
            retval.border = border;
            retval.height = height;
            retval.foreColor = foreColor;
            retval.backColor = backColor;
            retval.font = font;
            // This flag makes Dispose release the shared objects without disposing them.
            retval.shallowClone = true;

            return retval;
        }
        #endregion
        #region IClone
        public RowAttributes Clone()
		{
			RowAttributes result = new RowAttributes();
			if(border != null)
				result.Border = border.Clone();
			if(height != null)
			{
				result.height.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(result.OnPropertyChanged);
				result.height = height.Clone();
				result.height.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(result.OnPropertyChanged);
			}
			result.foreColor = foreColor;
			result.backColor = backColor;
			result.font = font;

			return result;
		}

		#endregion
		#region save/load
		internal void Save(System.IO.BinaryWriter writer, Int16 fileVersion)
		{
			// The binary layout is height, a border-present flag, the border if present, BackColor
			// ARGB, ForeColor ARGB, then the font. Load must read in exactly this order.
			Height.Save(writer, fileVersion);
			if(border == null)
				writer.Write(false);
			else
			{
				writer.Write(true);
				border.Write(writer, fileVersion);
			}
			writer.Write(backColor.ToArgb());
			writer.Write(foreColor.ToArgb());
			V1I.FontSerializer.SaveFont(font, writer);
		}

		internal void Load(System.IO.BinaryReader reader, Int16 fileVersion)
		{
			Height.Load(reader, fileVersion);
			if(!reader.ReadBoolean())
				border = null;
			else
			{
				// A border created during load is subscribed, so later edits to it still reach the
				// row.
				if(border == null)
				{
					border = new Border();
					border.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
				}
				border.Read(reader, fileVersion);
			}
			// Colours are restored from ARGB, for example 0xFF000000 gives opaque black.
			backColor = Color.FromArgb(reader.ReadInt32());
			foreColor = Color.FromArgb(reader.ReadInt32());
			font = V1I.FontSerializer.ReadFont(reader);
		}
		#endregion
		#region xml
		internal bool WriteXml(XmlElement rowNode)
		{
			this.Height.WriteXml("height", rowNode);
			if (border == null)
				V1I.XmlAttributeHelper.WriteBoolAttr(rowNode, "BorderNull", true);
			else
			{
				V1I.XmlAttributeHelper.WriteBoolAttr(rowNode, "BorderNull", false);
				border.WriteXml(rowNode);
			}
			// Transparent and Empty colours are not written. ReadXml treats a missing BackColor as
			// Transparent and a missing ForeColor as Black, and these are the field defaults.
			if(backColor != Color.Transparent && backColor != Color.Empty)
				V1I.XmlAttributeHelper.WriteColorAttr2(rowNode, "BackColor", backColor);
			if(foreColor != Color.Transparent && foreColor != Color.Empty)
				V1I.XmlAttributeHelper.WriteColorAttr2(rowNode, "ForeColor", foreColor);
			if(font != null)
				V1I.XmlAttributeHelper.WriteFontAttr(rowNode, font);
			return true;
		}
		internal bool ReadXml(XmlNode rowNode)
		{
			this.Height.ReadXml("height", rowNode);
			bool tmpNull = false;
			// tmpNull stays false when the attribute is absent, so a node without BorderNull reads
			// a border.
			V1I.XmlAttributeHelper.ReadBool(rowNode, "BorderNull", ref tmpNull);
			if (!tmpNull)
			{
                if (border == null)
                {
					border = new Border();
					border.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
				}
				border.ReadXml(rowNode);
			}
			else
				border = null;

			int clr = 0;
			if(V1I.XmlAttributeHelper.ReadInt32(rowNode, "BackColor", ref clr))
				backColor = Color.FromArgb(clr);
			else
				backColor = Color.Transparent;
			if(V1I.XmlAttributeHelper.ReadInt32(rowNode, "ForeColor", ref clr))
				foreColor = Color.FromArgb(clr);
			else
				foreColor = Color.Black;
			// A missing or unreadable font falls back to the same Arial 10 the field starts with.
			if(!V1I.XmlAttributeHelper.ReadFont(rowNode, ref font))
				this.font = new Font("Arial", 10);
			return true;
		}
		#endregion

		#region private

		private void OnPropertyChanged(object sender , System.ComponentModel.PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
				PropertyChanged(sender, e);
		}
		#endregion
	}
	#region Row class

	/// <summary>
	/// This class provides the content of a section table row.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[System.ComponentModel.ToolboxItem(false)]
	public class Row : V1I.IQuickSerializable, System.ComponentModel.IComponent, System.ComponentModel.ISite
	{
        /// <summary>
        /// Gets whether this row is the last row to render.
        /// </summary>
        public bool LastRowToRender { get; internal set; }
        /// <summary>
        /// True if this object is a clone of another
        /// </summary>
        public bool Cloned { get; set; }
        /// <summary>
        /// Returns the cell collection of a report section row.
        /// </summary>
        CellCollection cells;
		int sectionRowIndex;
		int rowIndex;
		internal BaseTable table;
		RowAttributes attributes;

		/// <summary>
		/// Property changed event.
		/// </summary>
		internal System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		int type;
		bool disposed;


		#region DESIGN

		/// <summary>
		/// Disposed event.
		/// </summary>
		public event EventHandler Disposed;
		#endregion

		string name = "Row";
		string tagName = "TR";

		/// <summary>
		/// Initializes an instance of the Row class.
		/// </summary>
		public Row()
        {
            // Attributes are created here through the getter, which also sets the back-reference
            // to this row. Save, Load, QuickSave and QuickLoad rely on the attributes field being
            // non-null.
            Attributes.Height.Type = UnitType.Inches;
			Attributes.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
			Visible = true;
        }

		/// <summary>
		/// Initializes an instance of the Row class with the specified type.
		/// </summary>
		/// <param name="type">The type of row.</param>
		public Row(int type)
        {
            this.type = type;
			Attributes.Height.Type = UnitType.Inches;
			Attributes.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
        }

		#region dispose

		// Implement IDisposable.
		// Do not make this method virtual.
		// A derived class should not be able to override this method.

		/// <summary>
		/// Disposes the instance.
		/// </summary>
		public void Dispose()
        {
			Dispose(true);
			GC.SuppressFinalize(this);
        }

		/// <summary>
		/// Implementation of IDisposable pattern.
		/// </summary>
		/// <param name="disposing">True to call Dispose on all managed objects owned by the instance.</param>
		protected virtual void Dispose(bool disposing)
        {
			if (disposing)
            {
				if (!disposed)
                {
					if(this.attributes != null)
                    {
						// A shallow clone shares attributes and cells with its source, so only the
						// references are dropped.
						if (!InternalShallowClone)
						{
							attributes.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
							this.attributes.Dispose();
						}
						this.attributes = null;
                    }
					if(this.cells != null)
                    {
						if(!InternalShallowClone)
							this.cells.Dispose();
						this.cells = null;
                    }
					// Disposed is raised after the owned objects are released and before the flag
					// is set.
					if (this.Disposed != null)
						this.Disposed(this, EventArgs.Empty);
					this.disposed = true;
                }
            }
        }


		#endregion

		#region properties
		internal bool InternalShallowClone { get; set; }


		/// <summary>
		/// Gets a value which represents the name of the class for this object.
		/// </summary>
		[Category("Data")]
		[Browsable(false)]
		public string TagName
        {
			get { return this.tagName; }
        }

		#endregion

		#region design
        /// <summary>
        /// Gets the numeric type ID for row type.
        /// </summary>
        [Browsable(false)]
		[System.ComponentModel.DesignOnly(true)]
		public int Type
		{
			get
            {
				return type;
            }
		}

        [DesignOnly(true)]
        [Browsable(false)]
        public bool Visible { get; set; }

        #endregion

		#region attributes
		/// <summary>
		/// Gets or sets the height of the row attributes.
		/// </summary>
		[Category("Layout")]
		public float Height
		{
			get { return this.Attributes.Height.Value; }
			set
            {
				// -1 is the marker for automatic height. Any other value is stored as inches, for
				// example 0.25 gives a quarter-inch row.
				if (value == -1)
                {
					Attributes.Height.Type = UnitType.Auto;
					this.Attributes.Height.Value = -1;
                }
				else
                {
					this.Attributes.Height.Type = UnitType.Inches;
					this.Attributes.Height.Value = value;
                }
            }
		}
		/// <summary>
		/// Gets or sets the font of the row attributes.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Font), "Arial")]
		public Font Font
		{
			get { return this.Attributes.Font; }
			set { this.Attributes.Font = value; }
		}
		/// <summary>
		/// Gets or sets the background color of the row attributes.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Transparent")]
		public Color BackColor
		{
			get { return this.Attributes.BackColor; }
			set { this.Attributes.BackColor = value; }
		}
		/// <summary>
		/// Gets or sets the foreground color of the row attributes.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Black")]
		public Color ForeColor
		{
			get { return this.Attributes.ForeColor; }
			set { this.Attributes.ForeColor = value; }
		}
		/// <summary>
		/// Gets or sets the border of the row attributes.
		/// </summary>
		[Category("Appearance")]
		public Border Border
		{
			get { return this.Attributes.Border; }
			set{ this.Attributes.Border = value; }
		}
		#endregion

		#region ISite Members

		/// <summary>
		/// Gets the cell collection of the row object.
		/// </summary>
		[Browsable(false)]
		public CellCollection Cells
		{
			get
			{
				if (this.cells == null)
				{
					// The collection is given its owning row before it is returned, and its
					// changes are forwarded through this row.
					this.cells = new CellCollection(); this.cells.Row = this;
					this.cells.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
				}
				return this.cells;
			}
			set
			{
				if(this.cells != null)
                {
					this.cells.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
                }
				this.cells = value;
				if(this.cells != null)
                {
					this.cells.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
                }
			}
		}

		System.ComponentModel.ISite parentSite;
		/// <summary>
		/// Gets or sets the parent site for this row.
		/// </summary>
		internal virtual System.ComponentModel.ISite ParentSite
		{
			get { return parentSite; } set { parentSite = value; }
		}

		/// <summary>
		/// The row acts as its own site. The container, design mode and services all come from
		/// parentSite and fall back to null or false when there is none.
		/// </summary>
		System.ComponentModel.IComponent System.ComponentModel.ISite.Component
		{
			get { return this; }
		}

		System.ComponentModel.IContainer System.ComponentModel.ISite.Container
		{
			get { return parentSite == null ? null : parentSite.Container; }
		}

		bool System.ComponentModel.ISite.DesignMode
		{
			get { return parentSite == null ? false : parentSite.DesignMode; }
		}
		string System.ComponentModel.ISite.Name
		{
			get { return name; }
			set { name = value; }
		}

		object IServiceProvider.GetService(System.Type serviceType)
		{
			if(parentSite == null)
				return null;
			return parentSite.GetService(serviceType);
		}

		System.ComponentModel.ISite System.ComponentModel.IComponent.Site
		{
			get { return this; }
			// Assignments are ignored, so Site always returns this row.
			set {}
		}
		#endregion

		/// <summary>
		/// Gets or sets attributes of the row object.
		/// </summary>
		public RowAttributes Attributes
		{
			get
			{
				if (this.attributes == null)
				{
					this.attributes = new RowAttributes();
					// The back-reference lets row-level Font and colour setters push values to
					// this row's cells.
					this.attributes.row = this;
				}
				return attributes;
			}
			set
			{
				if(this.attributes != null)
					this.attributes.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
				this.attributes = value;
				if(this.attributes != null)
				{
					this.attributes.row = this;
					this.attributes.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnPropertyChanged);
				}
			}
		}

		/// <summary>
		/// Property internal.
		/// </summary>
		internal int SectionRowIndex
        {
			get { return sectionRowIndex; }
			set { sectionRowIndex = value; }
        }

		/// <summary>
		/// Gets or sets the row index.
		/// </summary>
		public int RowIndex
        {
			get
            {
				return this.rowIndex;
            }
			set
			{
				this.rowIndex = value;
			}
        }

		/// <summary>
		/// Gets or sets the parent section table of the Row object.
		/// </summary>
		public BaseTable Table
        {
			get
            {
				return this.table;
            }
			set
            {
				this.table = value;
				// Cells are kept pointing at the same table as the row. Reading Cells creates the
				// collection if needed.
				Cells.Table = table;
			}
        }

		/// <summary>
		/// Property protected.
		/// </summary>
		internal int InternalType
        {
			set
            {
				type = value;
            }
        }

		#region save/load

		internal virtual void Save(System.IO.BinaryWriter writer, Int16 fileVersion)
		{
			// The binary layout is tag name, attributes, then cells. Load reads in the same order.
			writer.Write(tagName);
			attributes.Save(writer, fileVersion);
			Cells.Save(writer, fileVersion);
		}
		internal virtual void Load(System.IO.BinaryReader reader, Int16 fileVersion)
		{
			tagName = reader.ReadString();
			attributes.Load(reader, fileVersion);
			Cells.Load(reader, fileVersion);
		}

		void V1I.IQuickSerializable.QuickSave(BinaryWriter writer)
		{
			this.QuickSave(writer);
		}

		protected internal virtual void QuickSave(BinaryWriter writer)
		{
			writer.Write(tagName);
			writer.Write(this.Cloned);
			// The fixed version 8 is used on both QuickSave and QuickLoad, so the attribute block
			// is always read with the same layout it was written with, whatever the document's
			// file version is. The field order here must match QuickLoad exactly: tag name,
			// Cloned, LastRowToRender, attributes, then cells.
			const short fileVersion = 8;
			writer.Write(this.LastRowToRender);
			attributes.Save(writer, fileVersion);
			((V1I.IQuickSerializable)Cells).QuickSave(writer);
		}

		void V1I.IQuickSerializable.QuickLoad(BinaryReader reader)
		{
			this.QuickLoad(reader);
		}

		protected internal virtual void QuickLoad(BinaryReader reader)
		{
			// Reads in the same order QuickSave writes. This uses the attributes field, which the
			// constructors create through the Attributes getter, so it is non-null until the row
			// is disposed.
			tagName = reader.ReadString();
			this.Cloned = reader.ReadBoolean();
			const short fileVersion = 8;
			this.LastRowToRender = reader.ReadBoolean();
			attributes.Load(reader, fileVersion);
			((V1I.IQuickSerializable)Cells).QuickLoad(reader);
		}
		#endregion

		#region xml save/load
		internal virtual bool WriteXml(System.Xml.XmlElement rowNode)
		{
			this.Attributes.WriteXml(rowNode);

			// The cells are written as a child element named Cells.
			System.Xml.XmlElement cellsNode = rowNode.OwnerDocument.CreateElement("Cells");
			rowNode.AppendChild(cellsNode);
			this.Cells.WriteXml(cellsNode);
			return true;
		}

		internal virtual bool ReadXml(System.Xml.XmlNode rowNode)
		{
			this.Attributes.ReadXml(rowNode);

			// ReadXml takes the first child of the row node as the cells node, so the Cells
			// element is expected to come first among the row's children.
			System.Xml.XmlNode cellNode = rowNode.FirstChild;
			this.Cells.ReadXml(cellNode);
			return true;
		}
		#endregion

		#region rendering
		/// <summary>
		/// Renders the Row.
		/// </summary>
		/// <param name="context">Rendering context.</param>
		public void Render(IRenderContext context)
        {
			if (this.table != null)
            {
				// A table renderer can take over the whole row. When RowRender returns true, the
				// default per-cell drawing is skipped.
				ITableRender render = table.TableRender as ITableRender;
				if(render != null)
					if(this.table.TableRender.RowRender(this, context))
						return;
			}
			CellCollection cells = this.Cells;
			for(int i = 0; i < cells.Count; i++)
			{
				var cell = this.cells[i] as IInternalTableCell;
				// Cells that are not visible are skipped but still counted in the loop.
				if(!(cell as ITableCell).Visible)
					continue;
				cell.Render(context);
			}
        }
		#endregion

		#region ToString() method
		/// <summary>
		/// Provides the string representation of the Row.
		/// </summary>
		/// <returns>Returns a string representing the Row.</returns>
		public override string ToString()
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder(); 
			b.AppendFormat("\tRow - Number of Cells: {0}\r\n", Cells.Count);
			foreach(ITableCell lCell in this.Cells)
			{
				b.AppendFormat("\t\t{0}", lCell.ToString());
			}
			return b.ToString();
		}
		#endregion
		#region private

		private void OnPropertyChanged(object sender , System.ComponentModel.PropertyChangedEventArgs e)
		{
			// A change raised by this row's own Border is copied onto every cell's border. The
			// property is looked up by name through TypeDescriptor, so any Border property a cell
			// border also has is copied without listing it here.
			if(sender is Border && (sender as Border) == this.Border)
			{
				// Layout stays suspended while the cells are updated, so the table does not re-lay
				// out once per cell.
				if(table != null)
					table.SuspendLayout();
				System.ComponentModel.PropertyDescriptor pi = TypeDescriptor.GetProperties(sender.GetType())[e.PropertyName];
				object val = pi.GetValue(sender);
				for(int i = 0; i < Cells.Count; i++)
				{
					ITableCell tableCell = (ITableCell)cells[i];
					// Cells with no border object are skipped rather than given one.
					if(tableCell.Attributes.Border != null)
					{
						// freezeEvents is held for the copy and released in finally, so a cell
						// does not raise its own change event for a value pushed down from the
						// row. A throwing setter cannot leave the cell frozen.
						tableCell.Attributes.freezeEvents = true;
	                    try{
						    pi.SetValue(tableCell.Attributes.Border,val);
						}
						finally
						{
						    tableCell.Attributes.freezeEvents = false;
						}	
					}
				}
				if(table != null)
					table.ResumeLayout();
			}
			if(PropertyChanged != null)
			{
				// Events are forwarded only when the row belongs to a table whose layout is not
				// suspended. A row with no table never raises PropertyChanged.
				if(table != null && !table.IsLayoutSuspended)
				   PropertyChanged(sender,e);
			}
		}
		#endregion
		#region IShallowClone
		/// <summary>
		/// Performs a shallow copy of a reportobject so it can be inserted in the report engine's event hierarchy
		/// The backing structure containing report object values is always shared between copies
		/// </summary>
		/// <returns></returns>
		public virtual Row ShallowClone()
        {
            var retVal = new Row();
			retVal.Cloned = true;
			retVal.table = this.table;
            // This reads the cells field directly, so the source's cells must already exist.
            // Attributes are shared as a reference.
            retVal.cells = this.cells.ShallowClone();
            retVal.attributes = this.attributes;
			// This marks the clone so Dispose does not dispose the shared attributes or cells.
			retVal.InternalShallowClone = true;
			return retVal;
        }
		#endregion

		#region IClone
		/// <summary>
		/// Clone the row object.
		/// </summary>
		/// <returns>Returns a new instance of the cloned object.</returns>
		public virtual Row Clone()
		{
			Row result = new Row();
			result.Cloned = true;
			result.table = this.table;
			// The cells field is read directly here as well. Attributes are copied deeply only
			// when the source has them.
			result.cells = this.cells.Clone();
			if(attributes != null)
				result.Attributes = this.attributes.Clone();
			return result;
		}

		#endregion
	}

	#endregion

}
