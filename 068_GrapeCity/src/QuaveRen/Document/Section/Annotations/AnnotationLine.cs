using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;

using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// Represents a straight line annotation.
	/// </summary>
	[ToolboxItem(false), ToolboxBitmap(typeof(Resources), "Resources.AnnotationLine.bmp")]
	[LocalizedDescription("Desc_AnnotationLine")]
	public sealed class AnnotationLine : Annotation
	{
		/// <summary>
		/// Specifies the line placement in an annotation.
		/// </summary>
		public enum LinePlacement
		{
			/// <summary>
			/// Text and line are at the top.
			/// </summary>
			Top,
			/// <summary>
			/// Text and line are in the middle.
			/// </summary>
			Middle,
			/// <summary>
			/// Line is at the bottom.
			/// </summary>
			Bottom,
		}

		/// <summary>
		/// Specifies which line caps need to be drawn in an annotation.
		/// </summary>
		public enum ShowArrowCap
		{
			/// <summary>
			/// Left line cap is shown.
			/// </summary>
			LeftOnly,
			/// <summary>
			/// Right line cap is shown.
			/// </summary>
			RightOnly,
			/// <summary>
			/// Both line caps are shown.
			/// </summary>
			LeftRight,
			/// <summary>
			/// No line caps are shown.
			/// </summary>
			None,
		}

		private string text = string.Empty;
		private LinePlacement linePlacement;
		private DashStyle dashStyle;
		private DashCap dashCap;
		private Color textColor = Color.Black;
		private float textWidth = 0.6F;
		private const int MAX_WIDTH = 10000;
		private Font font = new Font(ResourceStrings.GetString(43180), 12);
		private StringFormat format = new StringFormat();
		private Color lineColor = Color.Red;
		private float lineWidth = 1;
		private float arrowCapHeight = 4;
		private float arrowCapWidth = 4;
		private ShowArrowCap arrowCap = ShowArrowCap.None;
		private bool fillArrowCaps = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnotationLine" />
		/// class.
		/// </summary>
		public AnnotationLine()
			: base(new BorderRectangle())
		{
			// Line annotations draw no border by default, so the border color starts fully
			// transparent.
			Border.Color = Color.Transparent;
		}

		#region Unsupported stuff
		/// <summary>
		/// Gets the border for an annotation.
		/// </summary>
		[Browsable(false)]
		public override Border Border
		{
			get
			{
				return base.Border;
			}
		}

		/// <summary>
		/// Gets or sets the color of the annotation.
		/// </summary>
		[Browsable(false)]
		public override Color Color
		{
			get
			{
				return base.Color;
			}
		}
		#endregion

		/// <summary>
		/// Indicates whether arrow-end should be filled.
		/// </summary>
		[Category("Appearance")]
		[Label("Fill Arrow Caps")]
		public bool FillArrowCaps
		{
			get { return fillArrowCaps; }
			set
			{
				if (fillArrowCaps != value)
				{
					fillArrowCaps = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of the annotation.
		/// </summary>
		public override float Width
		{
			get
			{
				return base.Width;
			}
			set
			{
				// Text width must never exceed the annotation width, so shrinking the width below
				// the current text width pulls the text width down to match before the base setter
				// runs.
				float textWidth = this.TextWidth;
				float newWidth = value;
				if( textWidth > newWidth )
				{
					this.textWidth = value;
					OnPropertyChanged( "TextWidth" );
				}
				// The base setter rejects zero or negative widths and also updates the border
				// bounds and raises "Width".
				base.Width = value;
			}
		}

		/// <summary>
		/// Gets or sets the relative position of text/line in
		/// the annotation.
		/// </summary>
		[Category("Appearance")]
		[Label("Line location")]
		public LinePlacement LineLocation
		{
			get
			{
				return this.linePlacement;
			}
			set
			{
				if (this.linePlacement != value)
				{
					this.linePlacement = value;
					OnPropertyChanged("LineLocation");
				}
			}
		}

		/// <summary>
		/// Gets or sets the dash style of the line used to
		/// draw annotation.
		/// </summary>
		[Category("Appearance")]
		[Label("Dash style")]
		public DashStyle DashStyle
		{
			get
			{
				return this.dashStyle;
			}
			set
			{
				if (this.dashStyle != value)
				{
					this.dashStyle = value;
					OnPropertyChanged("DashStyle");
				}
			}
		}

		/// <summary>
		/// Gets or sets the dash cap style for the <see cref="DashStyle" />
		/// property.
		/// </summary>
		[Category("Appearance")]
		[Label("Dash cap")]
		public DashCap DashCap
		{
			get
			{
				return this.dashCap;
			}
			set
			{
				if (this.dashCap != value)
				{
					this.dashCap = value;
					OnPropertyChanged("DashCap");
				}
			}
		}

		/// <summary>
		/// Gets or sets which arrow caps should be shown for an
		/// annotation.
		/// </summary>
		[Category("Appearance")]
		[Label("Show arrow caps")]
		public ShowArrowCap ShowArrowCaps
		{
			get
			{
				return this.arrowCap;
			}
			set
			{
				if (this.arrowCap != value)
				{
					this.arrowCap = value;
					OnPropertyChanged("ShowArrowCaps");
				}
			}
		}

		/// <summary>
		/// Gets or sets height of line arrow caps.
		/// </summary>
		[Category("Appearance")]
		[Label("Arrow cap height")]
		public float ArrowCapHeight
		{
			get
			{
				return this.arrowCapHeight;
			}
			set
			{
				if (this.arrowCapHeight != value)
				{
					this.arrowCapHeight = value;
					OnPropertyChanged("ArrowCapHeight");
				}
			}
		}

		/// <summary>
		/// Gets or sets width of line arrow caps.
		/// </summary>
		[Category("Appearance")]
		[Label("Arrow cap width")]
		public float ArrowCapWidth
		{
			get
			{
				return this.arrowCapWidth;
			}
			set
			{
				if (this.arrowCapWidth != value)
				{
					this.arrowCapWidth = value;
					OnPropertyChanged("ArrowCapWidth");
				}
			}
		}

		/// <summary>
		/// Gets or sets the text of annotation.
		/// </summary>
		[Category("Data")]
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				// The text is compared with String.CompareTo, so the notification fires only when
				// the new text sorts differently from the current one.
				if (this.text.CompareTo(value) != 0)
				{
					this.text = value;
					OnPropertyChanged("Text");
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of text in an annotation.
		/// </summary>
		[Category("Appearance")]
		[Label("Text width")]
		public float TextWidth
		{
			get
			{
				return this.textWidth;
			}
			set
			{
				// A value within the current width is applied directly. For example, with Width 5,
				// setting 3 changes only TextWidth.
				if( value != textWidth && value <= Width )
				{
					textWidth = value;
					OnPropertyChanged( "TextWidth" );
					return;
				}
				// A value wider than the annotation grows the width to match, up to MAX_WIDTH. For
				// example, with Width 2, setting 3 makes both TextWidth and Width 3. Values of
				// MAX_WIDTH or more are ignored without notice.
				if( value > Width && value < MAX_WIDTH )
				{
					textWidth = value;
					OnPropertyChanged( "TextWidth" );
					Width = value;
					OnPropertyChanged( "Width" );
				}
			}
		}

		/// <summary>
		/// Gets or sets the font of the text associated with
		/// an annotation.
		/// </summary>
		[Category("Appearance")]
		public Font Font
		{
			get
			{
				return this.font;
			}
			set
			{
				if (this.font != value)
				{
					this.font = value;
					OnPropertyChanged("Font");
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of text in an annotation.
		/// </summary>
		[Category("Appearance")]
		[Label("Text color")]
		public Color TextColor
		{
			get
			{
				return this.textColor;
			}
			set
			{
				if (this.textColor != value)
				{
					this.textColor = value;
					OnPropertyChanged("TextColor");
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of line in an annotation.
		/// </summary>
		[Category("Appearance")]
		[Label("Line color")]
		public Color LineColor
		{
			get
			{
				return this.lineColor;
			}
			set
			{
				if (this.lineColor != value)
				{
					this.lineColor = value;
					OnPropertyChanged("LineColor");
				}
			}
		}

		/// <summary>
		/// Gets the format used for drawing text.
		/// </summary>
		[Browsable(false)]
		public StringFormat Format
		{
			get
			{
				return this.format;
			}
		}

		/// <summary>
		/// Gets or sets the alpha value of the line color.
		/// The valid range is 0-255.
		/// </summary>
		public override int Alpha
		{
			// Alpha here reads and writes the line color, not the annotation Color that the base
			// class uses.
			get
			{
				return this.lineColor.A;
			}
			set
			{
				// Color.FromArgb throws for alpha values outside 0-255, and this setter raises no
				// change notification.
				this.lineColor = System.Drawing.Color.FromArgb( value, lineColor.R, lineColor.G, lineColor.B );
			}
		}

		/// <summary>
		/// Gets or sets the width of line to be drawn
		/// in an annotation.
		/// </summary>
		[Category("Appearance")]
		[Label("Line width")]
		public float LineWidth
		{
			get
			{
				return this.lineWidth;
			}
			set
			{
				// Widths outside the open range 0 to 1000 are ignored without notice, and the
				// previous width is kept.
				if( value > 0 && value < 1000 )
				{
					if( this.lineWidth != value )
					{
						this.lineWidth = value;
						OnPropertyChanged("LineWidth");
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the text in an annotation.
		/// </summary>
		[Category("Appearance")]
		[Label("Text alignment")]
		public StringAlignment TextAlignment
		{
			get
			{
				return this.format.Alignment;
			}
			set
			{
				if (this.format.Alignment != value)
				{
					this.format.Alignment = value;
					OnPropertyChanged("TextAlignment");
				}
			}
		}

		/// <summary>
		/// Draws the line, its text and its border.
		/// </summary>
		internal override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
		{
			new GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations.LineAnnotationRenderer(this).Paint(graphics, location, printing, evaluation);
		}

		#region Serialization

		/// <summary>
		/// The field order written here is the binary format. Load must read the same fields
		/// in the same order, after the base fields.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void Save( BinaryWriter bw, short version )
		{
			base.Save(bw, version);
			bw.Write( text ?? string.Empty );
			// The font is stored as a FontRecord, not as a Font object, and is rebuilt with
			// CreateFont on read.
			new FontRecord( this.font ).Write( bw, version );
			bw.Write(this.textColor.ToArgb() );
			// Both string alignments are stored, even though only horizontal alignment is exposed
			// as a property.
			bw.Write( (int) this.format.Alignment );
			bw.Write( (int) this.format.LineAlignment );
			bw.Write( this.lineColor.ToArgb() );
			bw.Write( (int) this.linePlacement );
			bw.Write( this.lineWidth );
			bw.Write( this.textWidth );
			bw.Write( (int) this.dashStyle );
			bw.Write( (int) this.dashCap );
			bw.Write( this.arrowCapHeight );
			bw.Write( this.arrowCapWidth );
			bw.Write( (int) this.arrowCap );
			bw.Write( this.fillArrowCaps );
		}

		/// <summary>
		/// Restores the annotation's properties from the stream.
		/// </summary>
		/// <param name="br">A BinaryReader connected to the stream.</param>
		/// <param name="version"> The version of the serialized data.</param>
		[EditorBrowsable( EditorBrowsableState.Never )]
		internal override void Load( BinaryReader br, short version )
		{
			// The base fields, including Width, are read first. TextWidth is applied later through
			// its setter and is checked against that restored width.
			base.Load( br, version );
			this.text = br.ReadString();
			// Text, font, text color and alignments are assigned to fields directly and raise no
			// notifications.
			this.font = FontRecord.Read( br, version ).CreateFont();
			this.textColor = Annotation.ReadColor( br );
			this.format.Alignment = (StringAlignment) br.ReadInt32();
			this.format.LineAlignment = (StringAlignment) br.ReadInt32();
			// From here on, values pass through the property setters. Each changed value raises a
			// notification, and the setter rules apply. For example, an out-of-range LineWidth
			// leaves the current width, and a TextWidth wider than Width also grows Width.
			this.LineColor = Annotation.ReadColor( br );
			this.LineLocation = (LinePlacement) br.ReadInt32();
			this.LineWidth = br.ReadSingle();
			this.TextWidth = br.ReadSingle();
			this.DashStyle = (DashStyle) br.ReadInt32();
			this.DashCap = (DashCap) br.ReadInt32();
			this.ArrowCapHeight = br.ReadSingle();
			this.ArrowCapWidth = br.ReadSingle();
			this.ShowArrowCaps = (ShowArrowCap) br.ReadInt32();
			this.FillArrowCaps = br.ReadBoolean();
		}
		#endregion
	}
}
