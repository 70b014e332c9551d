using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using DataDynamics.Utility;
using System.Security.Permissions;
using System.Xml;
using System.Reflection;
using System.IO;
using XmlUtility = DataDynamics.Utility.XmlUtility;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Provides basic properties, methods, and events of a table row
	/// (<see cref="T:GrapeCity.QuaveRen.Document.Section.Row"></see>).
	/// </summary>
	/// <example>This metod prints header row and cell content.
	/// 
	/// <code>
	/// public void PrintHeader(IRenderContext context)
	/// {
	/// 	CellCollection cells;
	/// 	if( tblRegion.TableHeader.Header.Rows.Count == 0 )
	///			return;
	/// 	PrintRowBoundary(tblRegion.TableHeader.Header);
	/// 	cells = tblRegion.TableHeader.Header.Rows[0].Cells;
	/// 	for (int j = 0; j < cells.Count; j++)
	///		{
	///			if( cells[j] == null )
	///				continue;
	/// 		cells[j].Value.Render( context );
	///		}
	/// }
	/// </code>
	/// </example>
	/// <example>This method returns the value of cell.
	/// 
	/// <code>
	/// public FieldValueType GetValue(TableDataRegion tblRegion, int rowIndex, int columnIndex)
	/// {
	/// 	Row[] tblRows = tblRegion.TableData.Rows.ShallowClone();
	/// 	CellCollection tblCells = tblRows[rowIndex].Cells;
	/// 	if( tblRegion.TableHeader.Header.Rows.Count > 0 )
	/// 	{
	/// 		if ( tblCells[columnIndex] is GrapeCity.QuaveRen.Document.Section.Cell )
	///				return ((GrapeCity.QuaveRen.Document.Section.Cell)tblCells[columnIndex]).Value.Value;
	/// 	}
	///		else
	///			return 0;
	/// }
	/// </code>
	/// </example>
    [EditorBrowsable(EditorBrowsableState.Never), ToolboxItem(false)]    
	public class Row : IQuickSaveAndLoad, IComponent, IServiceProvider, ISite
	{
		#region Public Fields

		internal BaseTable table;
		internal PropertyChangedEventHandler PropertyChanged;

		#endregion Public Fields

		#region Fields

		private string name = "Row";
		private string tagName = "TR";
        private CellCollection cells;
		private RowAttributes attributes;
		private int sectionRowIndex;
		private int rowIndex;
		private int type;
		private bool disposed;
        ISite parentSite;

		#endregion Fields

		#region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Row"/> class.
        /// </summary>
		public Row()
		{
            // Heights default to inches. Only the value -1 set through Height switches to Auto.
            Attributes.Height.Type = UnitType.Inches;
			Attributes.PropertyChanged += new PropertyChangedEventHandler( OnPropertyChanged );
            // Only the parameterless constructor sets Visible; Row(int) leaves it false.
            this.Visible = true;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Row"/> class of the specified type.
        /// </summary>
        /// <param name="type">The type.</param>
		public Row( int type )
		{
			this.type = type;
            Attributes.Height.Type = UnitType.Inches;
			Attributes.PropertyChanged += new PropertyChangedEventHandler( OnPropertyChanged );
		}

		/// <summary>
        /// Releases all resources used by the current instance of the <see cref="Row"/> class.
        /// </summary>
		public void Dispose()
		{
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SupressFinalize to
			// take this object off the finalization queue
			// and prevent finalization code for this object
			// from executing a second time.
			Dispose( true );
			GC.SuppressFinalize( this );
		}
		
		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="Row"/>
		/// and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// A value indicating whether to release both managed and 
		/// unmanaged resources.
		/// <list type="">
		/// <item><b>true</b>: derived class can release both managed and unmanaged resources.</item>
		/// <item><b>false</b>: derived class can release only the unmanaged resources.</item>
		/// </list>
		/// </param>
		protected virtual void Dispose( bool disposing )
		{
			if ( disposing && !disposed )
			{
				if ( attributes != null )
				{
					// A shallow clone shares attributes and cell objects with its source, so it
					// only drops its references to them.
					if ( !InternalShallowClone )
					{
						attributes.PropertyChanged -= new PropertyChangedEventHandler( OnPropertyChanged );
						attributes.Dispose();
					}
					attributes = null;
				}
				if ( cells != null )
				{
					if ( !InternalShallowClone )
					{
						cells.Dispose();
					}
					cells = null;
				}
				// Fire the disposed event
				if ( Disposed != null )
				{
					Disposed( this, EventArgs.Empty );
				}
				disposed = true;
			}
		}
		
		#endregion Constructors

		#region Public Events

		/// <summary>
        /// Occurs when the row is disposed.
		/// </summary>
		public event EventHandler Disposed;		

		#endregion Public Events

		#region Properties

        /// <summary>
        /// Gets a value indicating whether [last row to render].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [last row to render]; otherwise, <c>false</c>.
        /// </value>
        public bool LastRowToRender { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is cloned.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is cloned; otherwise, <c>false</c>.
        /// </value>
        public bool Cloned { get; set; }
	
        /// <summary>
        /// Gets or sets a value indicating whether [internal shallow clone].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [internal shallow clone]; otherwise, <c>false</c>.
        /// </value>
        internal bool InternalShallowClone { get; set; }

		/// <summary>
		/// Gets the tag name of the element.
		/// </summary>
        /// <value>
        /// The name of the tag.
        /// </value>
		[Browsable( false )]
		[Category( "Data" )]
		public string TagName
		{
			get { return tagName; }
		}

		/// <summary>
		/// Gets the type of the row.
		/// </summary>
        /// <value>
        /// The type.
        /// </value>
		[DesignOnly(true), Browsable(false) ]
		public int Type
		{
			get { return type; }
		}

		/// <summary>
		/// Gets or sets the visibility of the row.
		/// </summary>
        /// <value>
        /// 	<c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
		[DesignOnly(true), Browsable(false) ]
        public bool Visible { get; set; }

        /// <summary>
        /// Gets or sets the heigth of the row.
        /// </summary>
        /// <value>
        /// The heigth.
        /// </value>
		[Category( "Layout" )]
		public float Height
		{
			get
			{
				return Attributes.Height.Value;
			}
            set
            {
                // The value -1 is the marker for automatic height. Any other value is taken as
                // inches.
                if (value == -1f)
                {
                    Attributes.Height.Type = UnitType.Auto;
                    Attributes.Height.Value = -1f;
                }
                else
                {
                    Attributes.Height.Type = UnitType.Inches;
                    Attributes.Height.Value = value;
                }
            }
        }

		/// <summary>
        /// Gets or sets the font.
		/// </summary>
        /// <value>
        /// The font.
        /// </value>
		[Category( "Appearance" )]
		[DefaultValue( typeof( Font ), "Arial" )]
		public Font Font
		{
			get { return Attributes.Font; }
			set { Attributes.Font = value; }
		}

		/// <summary>
        /// Gets or sets the color of the back.
		/// </summary>
        /// <value>
        /// The color of the back.
        /// </value>
		[Category( "Appearance" )]
        [DefaultValue(typeof(Color), "Transparent")]
		public Color BackColor
		{
			get { return Attributes.BackColor; }
			set { Attributes.BackColor = value; }
		}
		
		/// <summary>
        /// Gets or sets the color of the fore.
		/// </summary>
        /// <value>
        /// The color of the fore.
        /// </value>
		[Category( "Appearance" )]
		[DefaultValue( typeof( Color ), "Black" )]
		public Color ForeColor
		{
			get { return Attributes.ForeColor; }
			set { Attributes.ForeColor = value; }
		}

		/// <summary>
        /// Gets or sets the border.
		/// </summary>
        /// <value>
        /// The border.
        /// </value>
		[Category( "Appearance" )]
		public Border Border
		{
			get { return Attributes.Border; }
			set { Attributes.Border = value; }
		}
        
		/// <summary>
        /// Gets or sets the cells.
		/// </summary>
        /// <value>
        /// The cells.
        /// </value>
        [Browsable(false)]
		public CellCollection Cells
		{
			get
			{
                if (cells == null)
                {
					cells = new CellCollection();
					cells.Row = this;
					cells.PropertyChanged += new PropertyChangedEventHandler( OnPropertyChanged );
				}
				return cells;
			}
			set
			{
				if ( cells != null )
				{
					cells.PropertyChanged -= new PropertyChangedEventHandler( OnPropertyChanged );
                }
				cells = value;
				if ( cells != null )
				{
					cells.PropertyChanged += new PropertyChangedEventHandler( OnPropertyChanged );
				}
			}
		}


        /// <summary>
        /// Gets or sets the parent site.
        /// </summary>
        /// <value>
        /// The parent site.
        /// </value>
		internal virtual ISite ParentSite
		{
			get { return parentSite; }
			set { parentSite = value; }
		}

        /// <summary>
        /// Gets the System.ComponentModel.IComponent instance of the System.ComponentModel.ISite
        ///     interface's System.ComponentModel.ISite.Container.
        /// </summary>
        IComponent ISite.Component
		{
			get { return this; }
        }
		
        /// <summary>
        /// Gets the System.ComponentModel.IContainer that contains the System.ComponentModel.IComponent.
        /// </summary>
        IContainer ISite.Container
		{
			get
			{
				if ( parentSite == null ) return null;
				return parentSite.Container;
			}
        }
        /// <summary>
        /// Gets a value indicating whether the System.ComponentModel.IComponent is in design mode.
        /// </summary>
        bool ISite.DesignMode
		{
			get
			{
				if ( parentSite == null ) return false;
				return parentSite.DesignMode;
			}
        }
        /// <summary>
        /// Gets or sets the name of the System.ComponentModel.IComponent instance associated
        ///     with System.ComponentModel.ISite.Component.
        /// </summary>
        string ISite.Name
		{         
			get { return name; }            
			set { name = value; }
		}
        
		/// <summary>
        /// Gets the implementer of the System.IServiceProvider.
		/// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns></returns>
		object IServiceProvider.GetService( Type serviceType )
		{
			if ( parentSite == null ) return null;
			return parentSite.GetService( serviceType );
		}

		/// <summary>
        /// Gets or sets the System.ComponentModel.ISite of the System.ComponentModel.IComponent.
		/// </summary>
        ISite IComponent.Site
		{
			get { return this; }
			set {}
		}

		/// <summary>
        /// Gets or sets the attributes of the row.
        /// </summary>
        /// <value>
        /// The attributes.
        /// </value>
		public RowAttributes Attributes
		{
			get
			{
				if ( attributes == null )
				{
                    // The back-reference lets colour and font setters reach this row's cells. The
                    // setter below sets it too, and moves the change handler to the new attributes.
                    attributes = new RowAttributes(); 
					attributes.row = this;
				}
				return attributes;
			}
			set
			{
				if ( attributes != null )
					attributes.PropertyChanged -= new PropertyChangedEventHandler( OnPropertyChanged );
				attributes = value;
				if ( attributes != null )
				{
					attributes.row = this;
					attributes.PropertyChanged += new PropertyChangedEventHandler( OnPropertyChanged );
				}
			}
		}

        /// <summary>
        /// Gets or sets the index of the section row.
        /// </summary>
        /// <value>
        /// The index of the section row.
        /// </value>
		internal int SectionRowIndex
		{
			get { return sectionRowIndex; }
			set { sectionRowIndex = value; }
		}

        /// <summary>
        /// Gets or sets the index of the row.
        /// </summary>
        /// <value>
        /// The index of the row.
        /// </value>
		public int RowIndex
		{
			get { return rowIndex; }
			set { rowIndex = value; }
		}

        /// <summary>
        /// Gets or sets the table.
        /// </summary>
        /// <value>
        /// The table.
        /// </value>
		public BaseTable Table
		{
			get { return table; }
			set
			{
				table = value;
				// This also creates the cell collection if it does not exist yet, so the cells
				// share the row's table.
				Cells.Table = table;
			}
		}
	
		/// <summary>
        /// Sets the row type of the row.
		/// </summary>
        /// <value>
        /// The internal type.
        /// </value>
		internal int InternalType
		{
			set { type = value; }            
		}

		#endregion Properties

		#region Methods

		internal virtual void Save( System.IO.BinaryWriter writer, short fileVersion )
		{
			writer.Write( tagName );
			// This uses the field, not the property, so attributes must already exist. The
			// constructors create them.
			attributes.Save( writer, fileVersion );
			Cells.Save( writer, fileVersion );
		}

		internal virtual void Load( System.IO.BinaryReader reader, short fileVersion )
		{
			tagName = reader.ReadString();
			attributes.Load( reader, fileVersion );
			Cells.Load( reader, fileVersion );
		}

        void IQuickSaveAndLoad.QuickSave(BinaryWriter writer)
        {
            QuickSave(writer);
        }

        /// <summary>
        /// Used to persist properties of rendering components using fast mechanism.
        /// </summary>
        /// <param name="writer">Binary writer.</param>
        protected internal virtual void QuickSave(BinaryWriter writer)
        {
            writer.Write(tagName);
            writer.Write(Cloned);
            writer.Write(LastRowToRender);

            // QuickSave and QuickLoad always use attribute format 8, whatever the file's version.
            // Both sides must match.
            short fileVersion = 8;
            attributes.Save(writer, fileVersion);
            (Cells as IQuickSaveAndLoad).QuickSave(writer);
        }

        void IQuickSaveAndLoad.QuickLoad(BinaryReader reader)
        {
            QuickLoad(reader);
        }

        /// <summary>
        /// Used to load collection's persisted properties.
        /// </summary>
        /// <param name="reader">BinaryReader.</param>
        protected internal virtual void QuickLoad(BinaryReader reader)
        {
            // The read order must mirror QuickSave: tag, Cloned, LastRowToRender, attributes, then
            // cells.
            tagName = reader.ReadString();
            Cloned = reader.ReadBoolean();
            LastRowToRender = reader.ReadBoolean();

            short fileVersion = 8;
            attributes.Load(reader, fileVersion);
            (Cells as IQuickSaveAndLoad).QuickLoad(reader);
        }

		internal virtual bool WriteXml( System.Xml.XmlElement rowNode )
		{
			Attributes.WriteXml( rowNode );
			System.Xml.XmlElement cellsNode = rowNode.OwnerDocument.CreateElement( "Cells" );
			rowNode.AppendChild( cellsNode );
			Cells.WriteXml( cellsNode );
			return true;
		}

		internal virtual bool ReadXml( System.Xml.XmlNode rowNode )
		{
			Attributes.ReadXml( rowNode );

			// The Cells element is expected to be the first child node. WriteXml appends it as the
			// only child.
			XmlNode cellsNode = rowNode.FirstChild;
			Cells.ReadXml( cellsNode );
			return true;
		}

		/// <summary>
        /// Renders the row.
		/// </summary>
        /// <param name="context">Represents an object that rendering the table row.</param>
		public void Render( IRenderContext context )
		{
			// A table renderer may take over the row. If it returns true, the cells are not drawn
			// here.
			if ( table != null && table.TableRender != null && table.TableRender.RowRender( this, context ) ) 
				return;
			
				CellCollection cells = Cells;
				int count = cells.Count;
			for ( int i = 0 ; i < count ; i++ )
				{
					IInternalTableCell cell = cells[ i ] as IInternalTableCell;
				// Cells that are not IInternalTableCell give null here, and hidden cells are
				// skipped.
				if ( cell != null && ( cell as ITableCell ).Visible )
						cell.Render( context );
				}
			}

		/// <summary>
        /// Returns a <see cref="T:System.String">String</see> containing the string
        /// representation of the internal collection of table cells.
		/// </summary>
        /// <returns>A <see cref="T:System.String">String</see> containing the
        /// string representation of the internal collection of table cells.</returns>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendFormat( "\tRow - Number of Cells: {0}\r\n", Cells.Count );
			foreach( ITableCell cell in Cells )
			{
				sb.AppendFormat( "\t\t{0}", cell.ToString() );
		}
		return sb.ToString();
	}
		#endregion Methods

		#region Event Handlers

		private void OnPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if ( sender is Border )
			{
				// Only edits to this row's own border are copied to the cell borders. Other
				// borders just pass through.
				if ( this.Border == sender )
				{
					// Layout is suspended so that the per-cell border updates do not each trigger
					// a refresh.
					if (table!=null)
						table.SuspendLayout();

					// set the inner border of the table
					PropertyDescriptor property = TypeDescriptor.GetProperties( sender.GetType() )[ e.PropertyName ];
					object val = property.GetValue( sender );
                    for (int i = 0, count = Cells.Count; i < count; i++)
					{
                        ITableCell cell = cells[i];
						if ( cell.Attributes.Border != null )
						{
							// Cell events are frozen so that copying the value does not raise a
							// change for every cell.
							cell.Attributes.freezeEvents = true;
							try
							{
								property.SetValue( cell.Attributes.Border, val );
							}
							finally
							{
								cell.Attributes.freezeEvents = false;
							}
						}
					}
					if (table!=null)
						table.ResumeLayout();				
				}
			}			

			// Changes are not forwarded when the row has no table or while layout is suspended.
			if ( PropertyChanged != null && table != null && !table.IsLayoutSuspended )
			{
				PropertyChanged( sender, e );
			}
		}

		#endregion Event Handlers

        /// <summary>
        /// Создает упрощенную копию строки таблицы.
        /// </summary>
        /// <returns>Упрощенная копия строки таблицы.</returns>
        /// <remarks>ShallowClone клонирование полей, не клонируют вложенные свойства, 
        /// а просто привязывают ссылками. Что бы случайно не изменить оригинальные настройки,
        /// по мимо того, что сама строка упрощенно клонируется, у созданного клона установлен флаг, 
        /// что бы привязки не дали зациклить удаление одних и тех же свойств при попытке освобождения строк.</remarks>
        public virtual Row ShallowClone()
        {
            Row r = new Row();
            r.Cloned = true;
            r.table = table;
            // The cells field is read directly, so it is null if Cells was never used on the
            // source.
            r.cells = cells == null ? null : cells.ShallowClone();
            // Attributes are shared. InternalShallowClone stops this clone from disposing them.
            r.attributes = attributes;
            r.InternalShallowClone = true;
            return r;
        }

        /// <summary>
        /// Создает полную копию строки таблицы.
        /// </summary>
        /// <returns>Полная копия строки таблицы.</returns>
        public virtual Row Clone()
		{
			Row r = new Row();
			r.Cloned = true;
			r.table = table;
			// Cells and attributes are deep-copied when present.
			r.cells = cells == null ? null : cells.Clone();			
			if ( attributes != null )
			{
				r.Attributes = attributes.Clone();
			}
            return r;
		}
	}
}
