using System;
using System.Drawing;
using DataDynamics.Utility;
using System.ComponentModel;
using System.Xml;
using XmlUtility = DataDynamics.Utility.XmlUtility;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Provides the information about the look and feel of a table <see cref="Row"/> object. 
	/// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]	
	public class RowAttributes: IDisposable	
	{
		#region Public Fields

		internal PropertyChangedEventHandler PropertyChanged;

		#endregion Public Fields

		#region Fields

		private NumericUnit height;
		private Border border;
		private Color backColor = Color.Transparent;
		private Color foreColor = Color.Black;
		private Font font = new Font("Arial", 10f);

		private bool disposed;
		private bool shallowClone=false;
		internal Row row = null;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RowAttributes"/> class.
		/// </summary>
        public RowAttributes()
		{
			// The getter creates the unit on first use, so the handler is attached to the instance
			// this object owns.
			Height.PropertyChanged += new PropertyChangedEventHandler( OnPropertyChanged );
        }

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="RowAttributes"/>
		/// and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// A value indicating whether to release both the managed and 
		/// unmanaged resources.
		/// <list type="">
		/// <item><b>true</b>: releases both the managed and unmanaged resources.</item>
		/// <item><b>false</b>: releases only the unmanaged resources.</item>
		/// </list>
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			// Shared parts of a shallow clone belong to the original, so only the reference is
			// dropped and the original keeps its handlers.
			if (disposing && !disposed)
			{
				if (height != null)
				{
					if (!shallowClone)
					{
						// Only the owner unhooks and disposes the height, so a shallow clone
						// cannot tear down the original's unit.
						height.PropertyChanged -= new PropertyChangedEventHandler( OnPropertyChanged );
						height.Dispose();
                    }
					height = null;
				}
				if (border != null)
				{
					if (!shallowClone)
					{
						border.PropertyChanged -= new PropertyChangedEventHandler( OnPropertyChanged );
					}
					border = null;
				}				
				disposed = true;
			}
		}

        /// <summary>
        /// Releases all resources used by the current instance of the <see cref="RowAttributes"/> class.
        /// </summary>
		public void Dispose()
		{
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SupressFinalize to
			// take this object off the finalization queue
			// and prevent finalization code for this object
			// from executing a second time.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets a <see cref="NumericUnit"/> object, representing the height of the row. 
		/// </summary>
        /// <value>
        /// The height of the row.
        /// </value>
		[Category("Layout")]
		public NumericUnit Height
        {
			get
            {
				// Created lazily so callers never see null. A unit made here gets no change
				// handler, unlike the border.
				if ( height == null )
				{
					height = new NumericUnit();
				}
				return height;
			}
			set
            {
				// Replacing the unit raises a change, and the handler moves from the old unit to
				// the new one, so the new unit's own edits are forwarded.
				if ( height != value )
				{
					if ( height != null )
						height.PropertyChanged -= new PropertyChangedEventHandler( OnPropertyChanged );
					height = value;
					if ( height != null )
						height.PropertyChanged += new PropertyChangedEventHandler( OnPropertyChanged );
					if ( PropertyChanged != null )
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Height") );		
					}
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the <see cref="Border"></see> of the row. 
		/// </summary>
        /// <value>
        /// The border.
        /// </value>
		[Category("Appearance")]
		public Border Border
		{
			get 
			{
				if ( border == null )
				{
					border = new Border();
					// Border edits are forwarded through OnPropertyChanged, so listeners on the
					// row hear about them.
					border.PropertyChanged += new PropertyChangedEventHandler( OnPropertyChanged );
				}
				return border;
			}
			set 
			{
				// The old border is unhooked first so that it stops raising events for this row.
				if ( border != null )
				{
					border.PropertyChanged -= new PropertyChangedEventHandler( OnPropertyChanged );
				}
				border = value;
				if ( border != null )
				{
					border.PropertyChanged += new PropertyChangedEventHandler( OnPropertyChanged );
				}
				// This raises even when the same border is assigned again, unlike the other
				// setters.
				if ( PropertyChanged != null )
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Border") );		
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="Font"></see> of the row.
		/// </summary>
        /// <value>
        /// The font.
        /// </value>
		[Category("Appearance")]
		[DefaultValue( typeof( Font ), "Arial" )]
		public Font Font
		{
			get { return font; }
			set 
			{
				if ( font != value )
				{
					font = value;
					// The new font is pushed to every cell of the owning row. This overwrites any
					// font set on a single cell.
					if ( row != null )
					{
						for ( int i = 0, count = row.Cells.Count; i < count; i++ )
						{
							row.Cells[ i ].Attributes.Font = font;
						}
					}
					if ( PropertyChanged != null )
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Font") );		
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the background of the row.
		/// </summary>
        /// <value>
        /// The color of the background of the row.
        /// </value>
		[Category("Appearance")]
		[DefaultValue( typeof( Color ), "Transparent" )]
		public Color BackColor
		{
			get { return backColor; }
			set 
			{
				if ( backColor != value )
				{
					backColor = value;
					// The back colour is copied to each cell, replacing cell-level colours.
					if ( row != null )
					{
						for ( int i = 0, count = row.Cells.Count; i < count; i++ )
						{
							row.Cells[ i ].Attributes.BackColor = backColor;
						}
					}
					if ( PropertyChanged != null )
					{
						PropertyChanged(this, new PropertyChangedEventArgs("BackColor") );
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the foreground color of the row.
		/// </summary>
        /// <value>
        /// The color of the fore.
        /// </value>
		[Category("Appearance")]
		[DefaultValue( typeof( Color ), "Black" )]
		public Color ForeColor
		{
			get { return foreColor; }
			set 
			{
				if ( foreColor != value )
				{
					foreColor = value;
					// The fore colour is copied to each cell, replacing cell-level colours.
					if ( row != null )
					{
						for ( int i = 0, count = row.Cells.Count; i < count; i++ )
						{
							row.Cells[ i ].Attributes.ForeColor = foreColor;
						}
					}
					if ( PropertyChanged != null )
					{
						PropertyChanged(this, new PropertyChangedEventArgs("ForeColor") );
					}
				}
			}
		}
		#endregion Properties

		#region Methods

		/// <summary>
        /// Создает упрощенную копию свойств строки таблицы.
		/// </summary>
        /// <returns>Упрощенная копия ShallowClone свойств строки таблицы.</returns>
		/// <remarks>ShallowClone клонирование полей, не клонируют вложенные свойства, 
		/// а просто привязывают ссылками. Что бы случайно не изменить оригинальные настройки,
		/// по мимо того, что сами свойства упрощенно клонируются, у созданного клона установлен флаг, 
		/// что бы привязки не дали зациклить удаление одних и тех же свойств при попытке освобождения строк.</remarks>
		public RowAttributes ShallowClone()
		{
			RowAttributes a = new RowAttributes();
			// Border and height are shared by reference, so editing them through the clone changes
			// the original.
			a.border = border;
			a.height = height;
			a.foreColor = foreColor;
			a.backColor = backColor;
			a.font = font;
			// This marks the clone so that Dispose leaves the shared border and height to the
			// original.
			a.shallowClone = true;

			return a;
        }

		/// <summary>
        /// Создает полную копию свойств строки таблицы.
		/// </summary>
        /// <returns>Полная копия свойств строки таблицы.</returns>
		public RowAttributes Clone()
		{
			RowAttributes a = new RowAttributes();
			if ( border != null )
			{
				// Border and height are copied so that the two objects can be edited apart. The
				// font is still shared.
				a.Border = border.Clone();
			}
			if ( height != null )
			{
				a.Height = height.Clone();
			}
			a.foreColor = foreColor;
			a.backColor = backColor;
			a.font = font;

			return a;
		}

		internal void Save( System.IO.BinaryWriter writer, short fileVersion )
		{
			// Field order is the binary format: height, a border-present flag, back ARGB, fore
			// ARGB, font. Load must read in the same order.
			Height.Save( writer, fileVersion );
			if ( border == null )
			{
				writer.Write( false );
			}
			else
			{
				writer.Write( true );
				border.Write( writer, fileVersion );
			}
			writer.Write( backColor.ToArgb() );
			writer.Write( foreColor.ToArgb() );
			PersistFont.SaveFont( font, writer );
		}

		internal void Load( System.IO.BinaryReader reader, short fileVersion )
		{
			Height.Load( reader, fileVersion );
			// Despite its name, true means a border follows in the stream.
			bool borderNull = reader.ReadBoolean();
			if ( borderNull )
			{
				if ( border == null )
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler( OnPropertyChanged );
				}
				border.Read( reader, fileVersion );
			}
			else
			{
				border = null;
			}
			backColor = Color.FromArgb( reader.ReadInt32() );
			foreColor = Color.FromArgb( reader.ReadInt32() );
			font = PersistFont.ReadFont( reader );
		}

		internal bool WriteXml( System.Xml.XmlElement rowNode )
		{
			Height.WriteXml( "height", rowNode );
			if ( border == null )
			{
				XmlUtility.WriteBoolAttr( rowNode, "BorderNull", true );
			}
			else
			{
				XmlUtility.WriteBoolAttr( rowNode, "BorderNull", false );
				border.WriteXml( rowNode );
			}
			// Transparent and empty colours are not written. ReadXml restores a missing attribute
			// as Transparent for back and Black for fore.
			if ( backColor != Color.Transparent && backColor != Color.Empty )
			{
				XmlUtility.WriteColorAttr2( rowNode, "BackColor", backColor );
			}
			if ( foreColor != Color.Transparent && foreColor != Color.Empty )
			{
				XmlUtility.WriteColorAttr2( rowNode, "ForeColor", foreColor );
			}
			if ( font != null )
			{
				XmlUtility.WriteFontAttr( rowNode, font );
			}
			return true;
		}

		internal bool ReadXml( System.Xml.XmlNode rowNode )
		{
			Height.ReadXml( "height", rowNode );
			bool borderNull = false;
			// A missing attribute leaves false, so a border is created and read.
			XmlUtility.ReadBool( rowNode, "BorderNull", ref borderNull );
			if ( !borderNull )
			{
				if ( border == null )
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler( OnPropertyChanged );
				}
				border.ReadXml( rowNode );
			}
			else
			{
				border = null;
			}
			// The same variable is reused for the fore colour. Each read result is checked, so a
			// leftover value is never applied.
			int color = 0;
			if ( XmlUtility.ReadInt32( rowNode, "BackColor", ref color ) )
			{
				backColor = Color.FromArgb( color );
			}
            else
            {
                backColor = Color.Transparent;
            }
			if ( XmlUtility.ReadInt32( rowNode, "ForeColor", ref color ) )
			{
				foreColor = Color.FromArgb( color );
			}
            else
            {
                foreColor = Color.Black; 
            }
            // A missing font falls back to Arial 10 pt, matching the field default.
            if (!XmlUtility.ReadFont(rowNode, ref font))
            {
                font = new Font("Arial", 10f);
            }
            return true;
		}

		#endregion Methods	

		#region Event Handlers

		private void OnPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if ( PropertyChanged != null )
			{
				// The original sender is passed on, so listeners can tell a border edit from a
				// height edit.
				PropertyChanged( sender, e );
			}
		}

		#endregion Event Handlers	
	}
}
