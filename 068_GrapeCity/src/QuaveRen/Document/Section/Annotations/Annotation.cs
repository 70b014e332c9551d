using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// Represents the base class for all annotation types.
	/// </summary>
	[ToolboxItem(false)]
	public class Annotation : Component
	{
		private PropertyChangedEventHandler PropertyChangedDelegate;
		internal AnnotationCollection collection = null;
		private readonly Border _border;
		protected float _x;
		private float _y;
		private object _renderer = null;
		private float width = 1;
		private float height = 1;
		private Color color = Color.FromArgb( 150, 224, 224, 224 );

		/// <summary>
		/// Occurs when the property value of a component changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler changed = PropertyChangedDelegate;
				PropertyChangedEventHandler orig;
				do
				{
					orig = changed;
					PropertyChangedEventHandler copy = (PropertyChangedEventHandler)System.Delegate.Combine( orig, value );
					changed = System.Threading.Interlocked.CompareExchange( ref PropertyChangedDelegate, copy, orig );
				}
				while( changed != orig );
			}
			remove
			{
				PropertyChangedEventHandler changed = PropertyChangedDelegate;
				PropertyChangedEventHandler orig;
				do
				{
					orig = changed;
					PropertyChangedEventHandler copy = (PropertyChangedEventHandler)System.Delegate.Remove( orig, value );
					changed = System.Threading.Interlocked.CompareExchange( ref PropertyChangedDelegate, copy, orig );
				}
				while( changed != orig );
			}
		}

		/// <summary>
		/// Gets the rectangle of the page containing the annotation.
		/// </summary>
		[Browsable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public RectangleF PageRectangle
		{
			get
			{
				// This needs the annotation to belong to a collection. The collection field stays
				// null until it is set.
				return collection.PageRect;
			}
		}

		/// <summary>
		/// Gets or sets the Renderer control associated with the annotation.
		/// </summary>
		[Browsable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public object Renderer
		{
			get
			{
				return _renderer;
			}
			set
			{
				_renderer = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Annotation"/> class.
		/// </summary>
		/// <param name="border">The Border for the annotation.</param>
		public Annotation(Border border)
		{
			_border = border;
			// Any border property change is passed on from this annotation as a "Border" change.
			// The annotation owns the border for its whole lifetime, because the field is
			// readonly.
			_border.PropertyChanged += new PropertyChangedEventHandler( Border_PropertyChanged );
		}

		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		/// <param name="name">The name of the changed property.</param>
		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler eventHandler = PropertyChangedDelegate;
			if (eventHandler != null)
			{
				eventHandler(this, new PropertyChangedEventArgs(name));
			}
		}

		/// <summary>
		/// Gets the border of the annotation.
		/// </summary>
		[Category("Appearance")]
		public virtual Border Border
		{
			get
			{
				return _border;
			}
		}

		/// <summary>
		/// Gets or sets the width of the annotation.
		/// </summary>
		[Category("Layout")]
		public virtual float Width
		{
			get
			{
				return width;
			}
			set
			{
				// The width must be positive. Zero or negative values throw before any state
				// changes.
				if( value <= 0 )
				{
					throw new ArgumentException();
				}
				if( width != value )
				{
					width = value;
					// The border bounds follow the annotation bounds after every layout change.
					Border.Bounds = this.Bounds;
					OnPropertyChanged("Width");
				}
			}
		}

		/// <summary>
		/// Gets or sets the height of the annotation.
		/// </summary>
		[Category("Layout")]
		public float Height
		{
			get
			{
				return height;
			}
			set
			{
				if( value <= 0 )
				{
					throw new ArgumentException();
				}
				if ( height != value)
				{
					height = value;
					Border.Bounds = this.Bounds;
					OnPropertyChanged("Height");
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the annotation.
		/// </summary>
		[Category("Appearance")]
		public virtual Color Color
		{
			get
			{
				return color;
			}
			set
			{
				if (color != value)
				{
					color = value;
					OnPropertyChanged("Color");
				}
			}
		}

		[Category( "Appearance" )]
		[LocalizedDescription("Desc_Annotation_Alpha")]
		public virtual int Alpha
		{
			get
			{
				return this.color.A;
			}
			set
			{
				// The alpha is clamped to 0-255, so for example 300 becomes 255 and -5 becomes 0.
				// The Color setter raises "Color" only when the value changes, while "Alpha" is
				// always raised.
				this.Color = System.Drawing.Color.FromArgb(
				                                           Math.Max(Math.Min(value, 255), 0),
				                                           this.color.R,
				                                           this.color.G,
				                                           this.color.B);
				OnPropertyChanged( "Alpha" );
			}
		}

		/// <summary>
		/// Gets or sets the x-coordinate measured in twips.
		/// </summary>
		public float X
		{
			get
			{
				return _x;
			}
			set
			{
				// X must be positive. Zero throws, so an annotation cannot sit on the left edge.
				if( value <= 0 )
				{
					throw new ArgumentException();
				}
				if (_x != value)
				{
					_x = value;
					Border.Bounds = this.Bounds;
					OnPropertyChanged("X");
				}
			}
		}

		/// <summary>
		/// Gets or sets the y-coordinate measured in twips.
		/// </summary>
		public float Y
		{
			get
			{
				return _y;
			}
			set
			{
				// Y must be positive, the same rule as X.
				if( value <= 0 )
				{
					throw new ArgumentException();
				}
				if (_y != value)
				{
					_y = value;
					Border.Bounds = this.Bounds;
					OnPropertyChanged("Y");
				}
			}
		}

		/// <summary>
		/// Gets the AnnotationCollection associated with the annotation's section.
		/// </summary>
		protected AnnotationCollection Annotations
		{
			get
			{
				return collection;
			}
		}

		/// <summary>
		/// Gets or sets the boundary rectangle of the annotation.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF Bounds
		{
			get
			{
				// The rectangle is built fresh from the fields on each read, so changing the
				// returned value does not move the annotation.
				return new RectangleF( _x, _y, width, height );
			}
			set
			{
				// Unlike the individual setters, this assigns the fields with no positivity checks
				// and raises only "Bounds".
				_x = value.X;
				_y = value.Y;
				width = value.Width;
				height = value.Height;
				Border.Bounds = this.Bounds;
				OnPropertyChanged("Bounds");
			}
		}

		/// <summary>
		/// Attaches an annotation to a section at the specified location.
		/// </summary>
		/// <param name="x">X coordinate.</param>
		/// <param name="y">Y coordinate.</param>
		public void Attach(float x, float y)
		{
			// The location goes through the validating setters, so a zero or negative coordinate
			// throws. If Y throws, X has already been changed.
			this.X = x;
			this.Y = y;
		}

		/// <summary>
		/// Refreshes an annotation.
		/// </summary>
		public virtual void Refresh()
		{
			// Refresh does nothing until the annotation belongs to a collection.
			if (collection != null)
			{
				collection.Refresh( this );
			}
		}

		#region Serialization

		/// <summary>
		/// Saves the annotation's properties to the stream.
		/// </summary>
		/// <param name="bw">A BinaryWriter connected to the stream.</param>
		/// <param name="version">The version of the serialized data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal virtual void Serialize( BinaryWriter bw, short version )
		{
			this._border.WriteBorder( bw, version );
			bw.Write( this._x );
			bw.Write( _y );
			bw.Write( width );
			bw.Write( height );
			// The color is written as a packed ARGB integer, and ReadColor reverses it.
			bw.Write( this.Color.ToArgb() );
			// Four floats from an empty rectangle are always written, so the record size matches
			// what readers of version 6 and later expect.
			RectangleF bounds = RectangleF.Empty;
			bw.Write( bounds.X );
			bw.Write( bounds.Y );
			bw.Write( bounds.Width );
			bw.Write( bounds.Height );
		}

		/// <summary>
		/// Restores the annotation's properties from the stream.
		/// </summary>
		/// <param name="br">A BinaryReader connected to the stream.</param>
		/// <param name="version"> The version of the serialized data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal virtual void Deserialize( BinaryReader br, short version )
		{
			this._border.ReadBorder( br, version );
			this._x = br.ReadSingle();
			this._y = br.ReadSingle();
			this.width = br.ReadSingle();
			this.height = br.ReadSingle();
			this.Color = Annotation.ReadColor( br );
			// Data older than version 6 ends here without the trailing rectangle. Reading on would
			// consume the next record's bytes.
			if (version < 6) return;
			// The trailing rectangle is read only to advance the stream, and its values are
			// discarded.
			RectangleF bounds = new RectangleF();
			bounds.X = br.ReadSingle();
			bounds.Y = br.ReadSingle();
			bounds.Width = br.ReadSingle();
			bounds.Height = br.ReadSingle();
		}
		#endregion

		internal static Color ReadColor( BinaryReader br )
		{
			Color result = Color.FromArgb( br.ReadInt32() );
			// Any color with zero alpha becomes Color.Transparent, whatever its RGB values, so
			// zero-alpha colors come back equal to Transparent.
			if( result.A == 0 )
			{
				result = Color.Transparent;
			}
			return result;
		}

		private void Border_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The sender and details are dropped, and listeners only learn that something on the
			// border changed.
			OnPropertyChanged("Border");
		}
	}
}
