namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
    using System;
    using System.Xml;
    using System.Text;
    using System.Drawing;
    using System.Drawing.Design;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using GrapeCity.QuaveRen.Core.Document.Support;
    

/// <summary>
/// A table row whose look lives in a RowAttributes object; changes to that look are pushed to its
/// cells and passed on through propertyChanged. The row acts as its own ISite, handing container,
/// design mode and services on to OwnerSite.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never), ToolboxItem(false)]
public class Row: IQuickSerializable, IComponent, IDisposable, ISite, IServiceProvider
	{
 public Row()
   {
   // Set vertical size in inches
   
   Attributes.Height.Type = UnitType.Inches;
   
   // Handle property changed events on the attributes
   
   Attributes.attributesChanged += new PropertyChangedEventHandler(Attribute_PropertyChanged);

   // Make the row visible by default

   Visible = true;


   	 }

 /// <summary>
 /// Unlike the parameterless constructor, this one leaves Visible false and sets the name, tag name
 /// and type.
 /// </summary>
 public Row( int type )
   {
   // Automatic unique tag name
   m_name = GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(39482);
   m_tagName = GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(39486);
   m_type = type;

    // Set vertical size in inches
   
   Attributes.Height.Type = UnitType.Inches;
   
   // Handle property changed events on the attributes
   
   Attributes.attributesChanged += new PropertyChangedEventHandler(Attribute_PropertyChanged);
   }
   #region IDisposable Members

 bool m_isDisposed;

 public void Dispose()
   {
   Dispose( true );
   GC.SuppressFinalize ( this );
   }


 /// <summary>
 /// A shallow copy shares its attributes and cells with the source row, so it only drops its
 /// references and never unhooks or disposes them. Disposed is raised once, before the flag is set;
 /// a second call does nothing.
 /// </summary>
 protected virtual void Dispose( bool disposing )
   {
   if ( disposing && ! m_isDisposed )
      { 
      if ( m_attributes != null )
         {
         if ( !  IsShallowCopy )
            {
            m_attributes.attributesChanged -= new PropertyChangedEventHandler( Attribute_PropertyChanged );
            m_attributes.Dispose();
            }
         m_attributes = null;
         }

      if ( m_cells != null )
         {
         if ( ! IsShallowCopy )
         m_cells.Dispose();

         m_cells = null;
         }

      if ( null != Disposed )
         Disposed ( this, EventArgs.Empty );

      m_isDisposed = true;

      }
   }
   #endregion

 public event EventHandler Disposed;

 bool m_isLastRow;
			
   /// <summary>
   /// Gets or sets whether this row is the last row to render with
   /// detail, header, and footer properties in the current pagination pass.
   /// </summary>
    public bool LastRowToRender
{
 get 
 {return m_isLastRow;}
 internal set 
 {m_isLastRow = value;}
 }

string m_name = GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(34245);
string m_tagName = GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(39481);
bool m_isClone;
 /// <summary>
   /// Gets and sets whether this row is a clone of another row.
   /// </summary>
   public bool Cloned
    {

    get 
    {
    return m_isClone;
    }

    set 
    {
    m_isClone = value;
    }
    }

    internal bool IsShallowCopy { get; set;}
   
  /// <summary>
   /// Gets the name of a specific tag that the rows export to, as defined by the parent table.
   /// </summary>
    [Category("Data"), Browsable(false)]
    public string TagName
   {get{return m_tagName;}}
    int m_type;

    /// <summary>
   /// Gets whether the row is a Detail, Header, or Footer row.
   /// </summary>
   /// 
   [ Browsable( false ), DesignOnly( true ) ]
   public int Type
      {
      get { return m_type; }
      }
   bool m_visible;
   /// <summary>
   /// Gets or sets whether the row is displayed on the document.
   /// </summary>
   /// <remarks>
   /// Marking this property as designeronly allows the designer to ignore the value
   /// if serialized and display it as normal.
   /// </remarks>
   [ Browsable( false ), DesignOnly( true ) ]
   public bool Visible
      {
      get{ return m_visible;}
      set{ m_visible = value; }
      }

   /// <summary>
   /// Gets or sets the height of the row.
   /// </summary>

    [Category("Layout")]
    public float Height
   {
   get
   {
   return Attributes.Height.Value;
   }
   set
   {
   // -1 means automatic height: the unit switches to Auto and keeps -1 as its value. Any other
   // value, including 0 or other negatives, is stored as inches.
   if ( value == -1 )
      {
      Attributes.Height.Type = UnitType.Auto;
      Attributes.Height.Value = -1;
      return;
      }
   else
      {
      Attributes.Height.Type = UnitType.Inches;
      }
   Attributes.Height.Value = value;
   }
   }
   /// <summary>
   /// Gets or sets the font used to display the row's text.
   /// </summary>

   [ DefaultValue( typeof( Font ), "Arial" ), Category( "Appearance" ) ]
   public Font Font
      {
      get{ return Attributes.Font; }
      set{ Attributes.Font = value; }
      }
  /// <summary>
   /// Gets or sets the background color used to display text and graphics on a row.
   /// </summary>
   [ DefaultValue( typeof( Color ), "Transparent" ), Category( "Appearance" ) ]
   public Color BackColor
      {
      get{ return Attributes.BackColor; }
      set{ Attributes.BackColor = value; }
      }

   /// <summary>
   /// Gets or sets the foreground color of the row.
   /// </summary>
   [ DefaultValue( typeof( Color ), "Black" ), Category( "Appearance" ) ]
   public Color ForeColor
      {
      get{ return Attributes.ForeColor; }
      set{ Attributes.ForeColor = value; }
      }

   /// <summary>
   /// Gets a Border object that represents the row's border.
   /// </summary>
   [ Category( "Appearance" ) ]
   public Border Border
      {
      get{ return Attributes.Border; }
      set{ Attributes.Border = value; }
      }

   #region Cell collections

   CellCollection m_cells;
   /// <summary>
   /// Gets a CellCollection that represents all the cells in the row.
   /// </summary>

   [ Browsable( false ) ]
   public CellCollection Cells
      {
	// Created on first use and hooked to Attribute_PropertyChanged, so cell changes reach this
	// row's listeners.
	get 
	{ 
		if(m_cells == null)
		{
			m_cells = new CellCollection();
            m_cells.OwnerRow = this;
			m_cells.PropertyChangedHandler += new PropertyChangedEventHandler( Attribute_PropertyChanged );
		}
		return m_cells; 
    }
      // The handler moves from the old collection to the new one, so a replaced collection no
      // longer raises events on this row. Null is accepted, and the next get then builds a fresh
      // empty collection.
      set
	  {
		if(m_cells != null)
		{
			m_cells.PropertyChangedHandler -= new PropertyChangedEventHandler( Attribute_PropertyChanged );
		}

		m_cells = value;
		if(m_cells != null)
		{
			m_cells.PropertyChangedHandler += new PropertyChangedEventHandler( Attribute_PropertyChanged );
		}
	  }
      }
   #endregion

   #region IComponent Implementation

   ISite m_site;

   internal virtual ISite OwnerSite
      {
      get { return m_site; }
      set { m_site = value; }
      }
      
   /// <summary>
   /// The setter ignores the value and the getter returns this row; the real site is OwnerSite, and
   /// the ISite members below forward to it when it is set.
   /// </summary>
   ISite IComponent.Site
      {
      get { return this; }
      set { }
      }

   IComponent ISite.Component
      {
      get { return this; }
      }

   IContainer ISite.Container
      {
      get { return m_site == null ? null : m_site.Container; }
      }

   bool ISite.DesignMode
      {
      get { return m_site == null ? false : m_site.DesignMode; }
      }

   string ISite.Name
      {
      get { return m_name; }
      set { m_name = value; }
      }
   object IServiceProvider.GetService( Type serviceType )
      {
      return m_site == null ? null : m_site.GetService( serviceType );
      }
   #endregion

   #region Attribute Property

   RowAttributes m_attributes;

   /// <summary>
   /// Gets a RowAttributes object that represents the appearance attributes of a row.
   /// </summary>

   public RowAttributes Attributes
      {
      // A lazily created RowAttributes is given this row as owner but gets no handler here; only
      // the constructors subscribe. The setter moves the handler and sets the owner.
      get
	  {
	  if ( m_attributes == null )
		{
		  m_attributes = new RowAttributes();
		  m_attributes.ownerRow = this;
	   }
	  return m_attributes;
	  }
      set
	  {
	  if ( m_attributes != null ) m_attributes.attributesChanged -= new PropertyChangedEventHandler( Attribute_PropertyChanged );
	  m_attributes = value;
	  if ( m_attributes != null )
		{
		  m_attributes.ownerRow = this;
		  m_attributes.attributesChanged += new PropertyChangedEventHandler( Attribute_PropertyChanged );
	   }
	  }
}

   #endregion

   #region RowIndex and Table
   int m_rowIndex = 0;
   
   /// <summary>
   /// The index of a row in this table's 0-based records.
   /// </summary>
   internal int TableIndex
{
 get 
 {return m_rowIndex;}
 set 
 {m_rowIndex = value;}
 }

   public int RowIndex {get;set;}

internal BaseTable owningTable;
   /// <summary>
   /// Gets or sets the table that owns the row.
   /// </summary>

    public BaseTable Table
      {
	  get {return owningTable;}

	  set 
	{ 
	// Touching Cells here creates the collection if it has none, so setting the table always
	// leaves the row with a cell collection.
	owningTable = value;
    Cells.Table = owningTable;
	}

      }

   #endregion
   /// <summary>
   /// Paste the row Type revived from the serialized storage. The Type
   /// cannot be set by the user.
   /// </summary>
    internal int InitialType
{
 set 
 {m_type = value;}
 }
    

   #region Quick Load and Quick Save

  /// <summary>
  /// Writes the tag name, the attributes, then the cells; ReadBinary must read in the same order.
  /// m_attributes is used directly, so it must already exist, as it does after either constructor.
  /// </summary>
  internal virtual void WriteBinary( System.IO.BinaryWriter writer, short version )
      {
      writer.Write( m_tagName );
      m_attributes.WriteBinary( writer, version );
      Cells.Save( writer, version );

}

internal virtual void ReadBinary(System.IO.BinaryReader reader,short version,IImagePersistenceService persistanceService)
{
m_tagName = reader.ReadString();

m_attributes.ReadBinary(reader, version);
Cells.Load(reader,version,persistanceService);


}
//*****************************************************************************
   // Quick Save
   //*****************************************************************************
   
   void IQuickSerializable.QuickSave( System.IO.BinaryWriter writer)
      {
      QuickSave( writer );
      }

   /// <summary>
   /// The field order here must match QuickLoad exactly. The attributes always use format version
   /// 8, whatever version the caller works with.
   /// </summary>
   protected internal virtual void QuickSave( System.IO.BinaryWriter writer )
      {
      writer.Write( m_tagName );
      writer.Write( m_isClone );
      writer.Write( LastRowToRender );
      const short VERSION = 8;
      m_attributes.WriteBinary( writer, VERSION );
      ( ( IQuickSerializable ) Cells ).QuickSave( writer );
      }

   void IQuickSerializable.QuickLoad( DeviceInfo deviceInfo, System.IO.BinaryReader reader )
      {
      QuickLoad( deviceInfo, reader );
      }

   /// <summary>
   /// <b>FOR INTERNAL USE ONLY.</b>
   /// </summary>
   /// <remarks>
   /// Restores this object instance from a stream.
   /// </remarks>
   /// <param name="deviceInfo">Device resolution settings</param>
   /// <param name="reader">Input stream</param>
   protected internal virtual void QuickLoad( DeviceInfo deviceInfo, System.IO.BinaryReader reader )
      {
      m_tagName = reader.ReadString();
      m_isClone  = reader.ReadBoolean();
      LastRowToRender = reader.ReadBoolean();
      const short VERSION = 8;
      m_attributes.ReadBinary( reader, VERSION );
      ( ( IQuickSerializable ) Cells ).QuickLoad( deviceInfo, reader );
      }

   #endregion

   #region XML Support

   /// <summary>
   /// The row's own attributes are written onto elem, and the cells go into a new child element.
   /// The result of the attribute write is not used; the method always returns true.
   /// </summary>
   internal virtual bool WriteXml(System.Xml.XmlElement elem)
{
bool succeeded=Attributes.WriteXml(elem);

System.Xml.XmlElement rowElem=elem.OwnerDocument.CreateElement(GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(39475));
elem.AppendChild(rowElem);

Cells.WriteXml(rowElem);

return true;
}

internal virtual bool ReadXml( XmlNode node )
      {
      bool succeeded = Attributes.ReadXml( node );

      // Expects the cells to be in the first child node, as WriteXml puts them; other child nodes
      // are ignored.
      XmlNode rowNode = node.FirstChild;
      Cells.ReadXml(rowNode);

      return true;
      }

   #endregion

   public override string ToString()
      {
      StringBuilder sb = new StringBuilder();
      sb.AppendFormat( GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(39465), Cells.Count );
      foreach( ITableCell cell in Cells )
         {
         sb.AppendFormat( GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(39447), cell.ToString() );
         }
      return sb.ToString();
      }
      internal PropertyChangedEventHandler propertyChanged;
   /// <summary>
   /// A change to the row's own border is copied, property by property, onto every cell border that
   /// is not null. IsInsideBorder is set around each copy and cleared in finally, even if SetValue
   /// throws. Table layout is suspended for the whole loop.
   /// </summary>
   void Attribute_PropertyChanged( object a, PropertyChangedEventArgs b) 
		{
      if ( a is Border )
         {
         Border border = this.Border;
		 if ( ( object )border == ( object )a )
			{
		    if( owningTable != null)
		    owningTable.SuspendLayout();

			PropertyDescriptor p = TypeDescriptor.GetProperties( a.GetType() )[b.PropertyName];
			object v = p.GetValue( a );
			int count = Cells.Count;
			for ( int j = 0; j < count; j++ )
				{
				ITableCell c;
				c = m_cells[j];
				if ( c.Attributes.Border != null )
					{
					c.Attributes.IsInsideBorder = true;
					try
					{
						p.SetValue( c.Attributes.Border, v );
					}
					finally
					{
						c.Attributes.IsInsideBorder = false;
					}
					}
				}

            if ( owningTable != null )
               owningTable.ResumeLayout();
			}

		}
      // Listeners hear about a change only when the row has an owning table that is not under a
      // layout lock; without a table, nothing is passed on.
      if ( propertyChanged == null ) return;
      if ( owningTable != null && ! owningTable.HasLayoutLock )
              propertyChanged( a, b );
		}

/// <summary>
/// The copy shares this row's attributes object and gets its own collection from
/// m_cells.ShallowCopy. IsShallowCopy keeps Dispose from tearing down the shared attributes or
/// collection. It has no handler on the shared attributes, and m_cells must not be null.
/// </summary>
public virtual Row ShallowClone()
{
Row clonedRow = new Row();
clonedRow.Cloned = true;
clonedRow.owningTable = owningTable;
clonedRow.m_cells= m_cells.ShallowCopy ( );
clonedRow.m_attributes = m_attributes;
clonedRow.IsShallowCopy=true;
return clonedRow;
}

/// <summary>
/// The copy gets cloned cells and attributes but no attributes handler and no owner on them, and it
/// keeps the source's table. Visible stays true as set by the constructor.
/// </summary>
public virtual Row Clone()
      {
      Row newRow = new Row();
	  newRow.Cloned = true;
      newRow.owningTable = owningTable;
      newRow.m_cells = m_cells.Clone();
	  if(m_attributes != null)
		newRow.Attributes = m_attributes.Clone();
      return newRow;
      }
}}
