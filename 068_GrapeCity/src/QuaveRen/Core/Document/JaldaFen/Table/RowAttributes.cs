/*
 * RowAttributes keeps a table row's height, border, colors and font, and reports every change
 * through the single attributesChanged delegate. Height and border are created on demand, and
 * their own change events are routed through Height_PropertyChanged into that same delegate. Font
 * and color setters also copy the new value into every cell of ownerRow. The binary and XML
 * methods come in write/read pairs that must keep the same field order. ShallowClone shares the
 * height and border objects and marks the copy, so its Dispose leaves those shared objects
 * untouched; Clone builds independent height and border copies instead.
 */
namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
   using System;
   using System.Xml;
   using System.Windows.Forms;
   using System.Drawing;
   using System.Drawing.Design;
   using System.Drawing.Printing;
   using System.ComponentModel;
   using GrapeCity.QuaveRen.Core.Document.Support;
   using ACTypes = GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings;
   using GrapeCity.QuaveRen.Document.Section;

   /// <summary>
   /// Holds the appearance attributes of a table row.
   /// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public class RowAttributes: IDisposable
	{
      // Constructor

      /// <summary>
      /// Constructs a new RowAttributes object.
      /// </summary>
      public RowAttributes()
      {
         // Event wireups

         Height.propertyChanged += new PropertyChangedEventHandler( Height_PropertyChanged );
      }

   #region IDisposable Members

   /// <summary>
   /// Runs its body at most once, and only when called with disposing true. For a shallow clone the
   /// height and border belong to the source, so the handler stays attached and the height is not
   /// disposed; both references are simply dropped.
   /// </summary>
   protected virtual void Dispose( bool disposing )
   {
   if ( disposing && ! m_isDisposed )
      {
      if ( m_height != null )
         {
         if ( ! m_isClone)
            {
            m_height.propertyChanged -= new PropertyChangedEventHandler( Height_PropertyChanged );
            m_height.Dispose();
            }
         m_height=null;
            }
      if ( m_border != null && ! m_isClone)
         m_border.PropertyChanged -= new PropertyChangedEventHandler( Height_PropertyChanged );
	  m_border = null;

	  m_isDisposed = true;
	  }
   }

    public void Dispose()
   {
   Dispose( true );
   GC.SuppressFinalize ( this );
   }
   #endregion
		

   /// <summary>
   /// Gets or sets the height of the row.
   /// </summary>
   [ Category( "Layout" ) ]
   public NumericUnit Height
      {
      get
      {
      if ( m_height == null )
         {
         // The constructor reaches this branch first and then subscribes to the new unit. A unit
         // created here after Height was set to null gets no handler, so its changes are not
         // reported.
         m_height = new NumericUnit();
         }
      return m_height;
      }
      // Setting the same instance again does nothing. The Height_PropertyChanged handler
      // moves from the old unit to the new one.
      set
		{
		NumericUnit oldvalue = m_height;
		NumericUnit newvalue = value;
		if ( ( object )oldvalue == ( object )newvalue ) return;

		if ( oldvalue != null ) oldvalue.propertyChanged -= new PropertyChangedEventHandler( Height_PropertyChanged );
		m_height = value;
		if ( m_height != null ) m_height.propertyChanged += new PropertyChangedEventHandler( Height_PropertyChanged );

		if ( attributesChanged != null )
			{
			// Fires with this object as sender, even when the new height is null.
			attributesChanged( this, new PropertyChangedEventArgs( ACTypes.GetString(39427) ) );
			}
		}
      }

   /// <summary>
   /// Gets the border for the row.
   /// </summary>
   [ Category( "Appearance" ) ]
   public Border Border
      {
      get
      {
      if ( m_border == null )
         {
         // Unlike the Height getter, a lazily created border is subscribed at once.
         m_border = new Border();
         m_border.PropertyChanged += new PropertyChangedEventHandler(    Height_PropertyChanged );
         }
      return m_border;
      }
      set
		{
		// There is no same-instance check, so assigning the current border unsubscribes it,
		// resubscribes it and still fires the change event.
		if ( m_border != null ) m_border.PropertyChanged -= new PropertyChangedEventHandler( Height_PropertyChanged );
		m_border = value;
		if ( m_border != null ) m_border.PropertyChanged += new PropertyChangedEventHandler( Height_PropertyChanged );
		if ( attributesChanged != null ) attributesChanged( this, new PropertyChangedEventArgs( ACTypes.GetString(39544) ) );
		}
      }

   /// <summary>
   /// Gets or sets the font used to display the row's text.
   /// </summary>

   [ DefaultValue( typeof( Font ), "Arial" ), Category( "Appearance" ) ]
   public Font Font
      {
      get{ return m_font; }
      set
		{
		Font oldValue = m_font;
		Font newValue = value;
		// Compares references, so an equal but separate Font instance still counts as a change and
		// is pushed to the cells.
		if ( ( object )oldValue == ( object )newValue ) return;

		m_font = value;
		// update cells
		if(ownerRow != null)
		{
		   // Each cell's own font is overwritten, so per-cell fonts are lost when the row font
		   // changes. With no ownerRow the cells are skipped.
		   int count = ownerRow.Cells.Count;
		   for ( int i = 0; i < count; i++ )
			{
			ownerRow.Cells[i].Attributes.Font = m_font;
			}
		}
		if ( attributesChanged != null )
			{
			attributesChanged( this, new PropertyChangedEventArgs( ACTypes.GetString(39537) ) );
			}
			}
      }

   /// <summary>
   /// Gets or sets the background color used to display text and graphics on a row.
   /// </summary>
   /// <value>
   /// The default value is <see cref="Color.Transparent">Transparent</see> (no color).
   /// </value>
   [ DefaultValue( typeof( Color ), "Transparent" ), Category( "Appearance" ) ]
   public Color BackColor
      {
      get{ return m_backColor; }
      set
		{
		// Color equality also compares named state, so a named color and FromArgb with the same
		// ARGB value are not equal, and the cells are updated.
		bool changed = ( m_backColor != value );
		if ( ! changed ) return;

		m_backColor = value;
        if(ownerRow != null)
        {
		   int count = ownerRow.Cells.Count;
		   for ( int i = 0; i < count; i++ )
			{
			ownerRow.Cells[i].Attributes.BackColor = m_backColor;
			}
		}
		if ( changed && attributesChanged != null )
			{
			attributesChanged( this, new PropertyChangedEventArgs( ACTypes.GetString(39540) ) );
			}
			}
      }

   /// <summary>
   /// Gets or sets the foreground color of the row.
   /// </summary>
   /// <value>
   /// The default value is <see cref="Color.Black">Black</see>.
   /// </value>
   [ DefaultValue( typeof( Color ), "Black" ), Category( "Appearance" ) ]
   public Color ForeColor
      {
      get{ return m_foreColor; }
      set
		{
		bool changed = ( m_foreColor != value );
		if ( ! changed ) return;

		m_foreColor = value;
        if(ownerRow != null)
        {
		   int count = ownerRow.Cells.Count;
		   for ( int i = 0; i < count; i++ )
			{
			ownerRow.Cells[i].Attributes.ForeColor = m_foreColor;
			}
		}
		if ( changed && attributesChanged != null )
			{
			attributesChanged( this, new PropertyChangedEventArgs( ACTypes.GetString(39534) ) );
			}
			}
      }

      /// <summary>
      /// The copy's constructor subscribes to a fresh height unit, which is then replaced by the
      /// shared one. The copy therefore receives no events from the shared border or height, and it
      /// has no ownerRow or listeners.
      /// </summary>
      public RowAttributes ShallowClone()
      {
      RowAttributes clonedAttr= new RowAttributes();
      clonedAttr.m_border=m_border;
      clonedAttr.m_height=m_height;
      clonedAttr.m_foreColor=m_foreColor;
      clonedAttr.m_backColor=m_backColor;
      clonedAttr.m_font=m_font;
      clonedAttr.m_isClone=true;
      return clonedAttr;
      }

   /// <summary>
   /// Makes a copy of a RowAttribute object.
   /// </summary>
   /// <value>
   /// Returns a RowAttribute object that represents the values
   /// of the RowAttribute instance.
   /// </value>
   public RowAttributes Clone()
      {
      // Border and height go through the property setters, so the new copies get
      // Height_PropertyChanged handlers. Colors and font are written to fields, so no cells are
      // touched, and the Font instance itself is shared.
      RowAttributes attr = new RowAttributes();
      if ( m_border != null ) attr.Border = m_border.Clone();
      if( m_height != null ) attr.Height = m_height.Clone();
      attr.m_foreColor = m_foreColor;
      attr.m_backColor = m_backColor;
      attr.m_font      = m_font;
      return attr;
      }


      #region Quick Load and Quick Save

      /// <summary>
      /// The order is height, a border-present flag with the border, back ARGB, fore ARGB, then
      /// font. ReadBinary consumes exactly this sequence, and a missing height is written as a new
      /// default unit.
      /// </summary>
      internal void WriteBinary( System.IO.BinaryWriter writer, short version )
      {
            Height.WriteBinary( writer );

            if ( m_border != null )
               {
               writer.Write( true );
               m_border.Write( writer, version );
               }
            else
               {
               writer.Write( false );
               }

            writer.Write( m_backColor.ToArgb() );
            writer.Write( m_foreColor.ToArgb() );
            FontSerializer.WriteFont( m_font, writer );
      }

      internal void ReadBinary( System.IO.BinaryReader reader, short version )
      {
      Height.ReadBinary( reader );

      // A false flag only drops the reference to any existing border. A border created here is
      // subscribed like one from the getter.
      bool has_border = reader.ReadBoolean();
      if ( has_border)
         {
         if ( m_border == null)
            {
            m_border = new Border();
            m_border.PropertyChanged += new PropertyChangedEventHandler( Height_PropertyChanged );
            }
         m_border.Read( reader, version);
         }
      else
         {
         m_border = null;
         }

      // Colors and font are assigned to fields, so no cell update or attributesChanged event
      // follows a load.
      m_backColor = Color.FromArgb( reader.ReadInt32() );
      m_foreColor = Color.FromArgb( reader.ReadInt32() );

      m_font = FontSerializer.ReadFont( reader );
      }

      #endregion

      #region XML Support

      internal bool WriteXml( System.Xml.XmlElement elem )
         {
            Height.WriteXml( ACTypes.GetString(39512), elem );

            if ( m_border != null )
            {
            // The attribute stores whether the border is empty, so false here means a border
            // follows.
            XmlAttributeHelper.SetBoolAttribute(elem, ACTypes.GetString(39505) , false);

            m_border.WriteXml( elem );
            }
            else
            {
            XmlAttributeHelper.SetBoolAttribute( elem, ACTypes.GetString(39505) , true);
            }

            // Transparent and Empty back colors are not written. ReadXml turns a missing value
            // into Transparent, so Empty comes back as Transparent.
            if ( ( m_backColor != Color.Transparent ) && ( m_backColor != Color.Empty ) )
            {
            XmlAttributeHelper.SetArgbColorAttribute(elem, ACTypes.GetString(39498) , m_backColor);
            }

            // A Transparent fore color is not written either, and ReadXml then restores it as
            // Black.
            if ( ( m_foreColor != Color.Transparent ) && ( m_foreColor != Color.Empty ) )
            {
            XmlAttributeHelper.SetArgbColorAttribute(elem, ACTypes.GetString(39492) , m_foreColor);
            }

            if ( m_font != null )
            {
            XmlAttributeHelper.SetFontAttribute(elem, m_font);
            }

         return true;
         }

      internal bool ReadXml( XmlNode node )
         {
            bool succeeded = Height.ReadXml( ACTypes.GetString(39614), node );

            // Defaults to false, so a node without the attribute is read as having a border.
            bool empty = false;
            // Is the border an emptyTag?
            XmlAttributeHelper.TryGetBoolAttribute(node, ACTypes.GetString(39607), ref empty);
               if ( empty == false)
                  {
                  if ( m_border == null)
                     {
                     m_border = new Border();
                     m_border.PropertyChanged += new PropertyChangedEventHandler( Height_PropertyChanged );
                     }
                  m_border.ReadXml( node );
                  }
               else
               {
               m_border = null;
               }

            // The same variable serves both lookups; each else branch assigns a default, so a
            // failed lookup never reuses an earlier value.
            int color = 0;
            if ( XmlAttributeHelper.TryGetIntAttribute(node, ACTypes.GetString(39584) , ref color) )
               {
               m_backColor = Color.FromArgb( color );
               }
            else
               {
               m_backColor = Color.Transparent;
               }
            if ( XmlAttributeHelper.TryGetIntAttribute(node, ACTypes.GetString(39578) , ref color) )
               {
               m_foreColor = Color.FromArgb( color );
               }
            else
               {
               m_foreColor = Color.Black;
               }


            // When no font attribute is found, a new 10-point font is built from the resource
            // name.
            if ( ! XmlAttributeHelper.TryGetFontAttribute(node, ref m_font) )
               m_font = new Font(ACTypes.GetString(39572), 10);

            return true;
         }

      #endregion

      #region Helpers

   /// <summary>
   /// Forwards both height and border events with their original sender. Row's handler relies on
   /// this, since a Border sender equal to the row's border is copied into each cell's border.
   /// </summary>
   void Height_PropertyChanged( object sender, PropertyChangedEventArgs e )
   {
   if ( attributesChanged != null ) attributesChanged( sender, e );
   }

      #endregion

      #region Fields
bool m_isDisposed;

      // underlying members
      internal PropertyChangedEventHandler attributesChanged;
      NumericUnit m_height;
      Border m_border;
      Color m_backColor = Color.Transparent;
      Color m_foreColor = Color.Black;
      /// <summary>
      /// Each instance creates its own 10-point default font.
      /// </summary>
      Font m_font = new Font(ACTypes.GetString(39437), 10);
      bool m_isClone;
      /// <summary>
      /// Set by Row's Attributes getter and setter; while null, the font and color setters skip the
      /// cell updates.
      /// </summary>
      internal Row ownerRow;
      #endregion
      }

}
