using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// Represents an annotation border.
	/// </summary>
	[ToolboxItem(false), TypeConverter( typeof( BorderConverter ) )]
	public abstract class Border
	{
		/// <summary>
		/// The border defaults to black. AnnotationLine overrides this to transparent.
		/// </summary>
		private Color borderColor = Color.Black;
		private PropertyChangedEventHandler PropertyChangedDelegate;
		private RectangleF bounds;

		/// <summary>
		/// Occurs when the property value of a component changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			// Handlers are added with a compare-exchange loop, so concurrent subscribers never
			// overwrite each other. The loop retries whenever another thread swapped the delegate
			// in between.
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
			// Removal uses the same retry loop as add, so concurrent unsubscribes are not lost.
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
		/// Gets or sets the color of the border.
		/// </summary>
		[Category("Appearance")]
		public Color Color
		{
			get
			{
				return this.borderColor;
			}
			set
			{
				if (this.borderColor != value)
				{
					this.borderColor = value;
					OnPropertyChanged("Color");
				}
			}
		}

		/// <summary>
		/// Gets or sets the border's boundary rectangle.
		/// </summary>
		[Browsable(false)]
		public RectangleF Bounds
		{
			get { return this.bounds; }
			// Bounds changes raise no notification. The owning annotation keeps them in sync from
			// its own X, Y, Width and Height.
			set { this.bounds = value; }
		}

		/// <summary>
		/// Draws the border at the annotation's location; bounds are in inches. Printing uses the
		/// printing scale of the annotation utilities.
		/// </summary>
		internal virtual void Render(Graphics graphics, PointF location, bool printing)
		{
		}

		internal void Save(BinaryWriter writer, short version) => WriteBorder(writer, version);

		internal void Load(BinaryReader reader, short version) => ReadBorder(reader, version);

		/// <summary>
		/// Device bounds of the border at the location, with a pen 1/144 inch wide; false when the
		/// border has no colour.
		/// </summary>
		protected bool GetDeviceBounds(Graphics graphics, PointF location, bool printing, out Rectangle bounds, out float penWidth)
		{
			RectangleF inches = this.bounds;
			inches.Offset(location);
			RectangleF device = Utilities.InchesToDevice(graphics, inches, printing);
			bounds = new Rectangle(Point.Ceiling(device.Location), Size.Truncate(device.Size));
			penWidth = Utilities.InchesToDeviceX(graphics, 1f / 144f, printing);
			return this.borderColor != Color.Empty;
		}

		#region Serializaton
		/// <summary>
		/// The write order is color, X, Y, Width, Height, and ReadBorder must read them in that
		/// same order.
		/// </summary>
		internal void WriteBorder( BinaryWriter bw, short version )
		{
			bw.Write( this.borderColor.ToArgb() );
			bw.Write( this.bounds.X );
			bw.Write( this.bounds.Y );
			bw.Write( this.bounds.Width );
			bw.Write( this.bounds.Height );
		}

		internal void ReadBorder( BinaryReader br, short version )
		{
			// ReadColor turns any color with zero alpha into Color.Transparent.
			this.borderColor = Annotation.ReadColor( br );
			this.bounds.X = br.ReadSingle();
			this.bounds.Y = br.ReadSingle();
			this.bounds.Width = br.ReadSingle();
			this.bounds.Height = br.ReadSingle();
		}
		#endregion

		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		/// <param name="propertyName">The name of the changed property.</param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// The handler is copied to a local first, so a handler removed on another thread
			// between the check and the call does not cause a null invocation.
			PropertyChangedEventHandler eventHandler = PropertyChangedDelegate;
			if (eventHandler != null)
			{
				eventHandler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	/// <summary>
	/// Represents a circle border.
	/// </summary>
	[ToolboxItem(false)]
	public class BorderCircle : Border
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BorderCircle" /> class.
		/// </summary>
		public BorderCircle()
		{
		}

		internal override void Render(Graphics graphics, PointF location, bool printing)
		{
			if (!GetDeviceBounds(graphics, location, printing, out var bounds, out var penWidth))
				return;
			using (var pen = new Pen(Color, penWidth))
				graphics.DrawEllipse(pen, bounds);
		}
	}

	/// <summary>
	/// Represents a rectangle border.
	/// </summary>
	[ToolboxItem(false)]
	public class BorderRectangle : Border
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BorderRectangle" /> class.
		/// </summary>
		public BorderRectangle()
		{
		}

		internal override void Render(Graphics graphics, PointF location, bool printing)
		{
			if (!GetDeviceBounds(graphics, location, printing, out var bounds, out var penWidth))
				return;
			using (var pen = new Pen(Color, penWidth) { Alignment = System.Drawing.Drawing2D.PenAlignment.Inset })
				graphics.DrawRectangle(pen, bounds);
		}
	}
}
