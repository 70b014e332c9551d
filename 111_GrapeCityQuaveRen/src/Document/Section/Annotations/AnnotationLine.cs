using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Drawing.Drawing2D;
using System.ComponentModel;
using Font = GrapeCity.QuaveRen.Document.Drawing.Font;
using StringFormat = GrapeCity.QuaveRen.Document.Drawing.StringFormat;
using StringAlignment = GrapeCity.QuaveRen.Document.Drawing.StringAlignment;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// Defines a line annotation.
	/// </summary>
	[ToolboxItem(false)]
	[LocalizedDescription("Desc_AnnotationLine")]
	public sealed class AnnotationLine : Annotation
	{
		/// <summary>
		/// Specifies the positions where you place a line.
		/// </summary>
		public enum LinePlacement
		{
			/// <summary>
			/// Specifies the top position.
			/// </summary>
			Top,
			/// <summary>
			/// Specifies the middle position.
			/// </summary>
			Middle,
			/// <summary>
			/// Specifies the bottom position.
			/// </summary>
			Bottom
		}

		/// <summary>
		/// Specifies the possible style of arrow caps on annotation lines
		/// </summary>
		public enum ShowArrowCap
		{
			/// <summary>
			/// Specifies that there should be an arrow on the left end of the line. 
			/// </summary>
			LeftOnly,
			/// <summary>
			/// Specifies that there should be an arrow on the right end of the line. 
			/// </summary>
			RightOnly,
			/// <summary>
			/// Specifies that there should be an arrow on the left and right ends of the line. 
			/// </summary>
			LeftRight,
			/// <summary>
			/// Specifies no arrows should be on the line.
			/// </summary>
			None
		}

		/// <summary>
		/// Initializes <see cref="AnnotationLine"/> instance.
		/// </summary>
		public AnnotationLine()
			: base(new BorderRectangle())
		{
			// The rectangle border is made transparent, so only the line drawn with LineColor is
			// visible.
			Border.Color = Color.Transparent;
			textValue = string.Empty;
		}

		string textValue;
		Color colorText = Color.Black;
		float textWidthValue = 0.6f;
		Font fontValue = new Font("Arial", 12);
		StringFormat format = new StringFormat();
		Color colorLine = Color.Red;
		float _widthLine = 1.0f;
		LinePlacement verticalLinePlacement;
		DashStyle lineDashStyle;
		DashCap lineDashCap;
		float arrowHeight = 4f;
		float arrowWidth = 4f;
		ShowArrowCap arrowCapsShow = ShowArrowCap.None;
		bool fillArrows = true;

		/// <summary>
		/// Gets the border of the <see cref="AnnotationLine"/>.
		/// </summary>
		[Browsable(false)]
		public override Border Border => base.Border;

		/// <summary>
		/// Gets the annotation color. 
		/// Use the <see cref="LineColor"/> property to get the shape line color.
		/// </summary>
		[Browsable(false)]
		public override Color Color => base.Color;

		/// <summary>
		/// Gets or sets whether to fill end caps with colors.
		/// </summary>
		[Category("Appearance")]
		[Label("Fill Arrow Caps")]
		public bool FillArrowCaps
		{
			get
			{
				return fillArrows;
			}
			set
			{
				if (fillArrows != value)
				{
					fillArrows = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of the <see cref="AnnotationLine"/>. 
		/// The text width is reduced when it exceeds the new value.
		/// </summary>
		public override float Width
		{
			get => base.Width;
			set
			{
				// Shrinking the annotation below the text width clamps the text width first. For
				// example, TextWidth 0.6 with Width set to 0.5 makes TextWidth 0.5, so TextWidth
				// never exceeds Width after this setter.
				if (TextWidth > value)
				{
					textWidthValue = value;
					OnPropertyChanged("TextWidth");
				}

				base.Width = value;
			}
		}

		/// <summary>
		/// Gets or sets the line placement.
		/// </summary>
		[Category("Appearance")]
		[Label("Line location")]
		public LinePlacement LineLocation
		{
			get
			{
				return verticalLinePlacement;
			}
			set
			{
				if (verticalLinePlacement != value)
				{
					verticalLinePlacement = value;
					OnPropertyChanged("LineLocation");
				}
			}
		}


		/// <summary>
		/// Gets or sets the display style for a line.
		/// </summary>
		[Category("Appearance")]
		[Label("Dash style")]
		public DashStyle DashStyle
		{
			get
			{
				return lineDashStyle;
			}
			set
			{
				if (lineDashStyle != value)
				{
					lineDashStyle = value;
					OnPropertyChanged("DashStyle");
				}
			}
		}

		/// <summary>
		/// Gets or sets the shape to use at the end of a dashed line.
		/// </summary>
		[Category("Appearance")]
		[Label("Dash cap")]
		public DashCap DashCap
		{
			get
			{
				return lineDashCap;
			}
			set
			{
				if (lineDashCap != value)
				{
					lineDashCap = value;
					OnPropertyChanged("DashCap");
				}
			}
		}

		/// <summary>
		/// Gets or sets the style of arrows to include on an annotation line.
		/// </summary>
		[Category("Appearance")]
		[Label("Show arrow caps")]
		public ShowArrowCap ShowArrowCaps
		{
			get
			{
				return arrowCapsShow;
			}
			set
			{
				if (arrowCapsShow != value)
				{
					arrowCapsShow = value;
					OnPropertyChanged("ShowArrowCaps");
				}
			}
		}

		/// <summary>
		/// Gets or sets the height of an arrow cap.
		/// </summary>
		[Category("Appearance")]
		[Label("Arrow cap height")]
		public float ArrowCapHeight
		{
			get
			{
				return arrowHeight;
			}
			set
			{
				if (arrowHeight != value)
				{
					arrowHeight = value;
					OnPropertyChanged("ArrowCapHeight");
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of an arrow cap.
		/// </summary>
		[Category("Appearance")]
		[Label("Arrow cap width")]
		public float ArrowCapWidth
		{
			get
			{
				return arrowWidth;
			}
			set
			{
				if (arrowWidth != value)
				{
					arrowWidth = value;
					OnPropertyChanged("ArrowCapWidth");
				}
			}
		}

		/// <summary>
		/// Gets or sets the annotation text.
		/// </summary>
		[Category("Data")]
		public string Text
		{
			get
			{
				return textValue;
			}
			set
			{
				// string.Compare accepts null on either side, so setting null after a non-null
				// value counts as a change.
				if (string.Compare(textValue, value) != 0)
				{
					textValue = value;

					OnPropertyChanged("Text");
				}
			}
		}

		/// <summary>
		/// Gets or sets the text width.
		/// </summary>
		[Category("Appearance")]
		[Label("Text width")]
		public float TextWidth
		{
			get
			{
				return textWidthValue;
			}
			set
			{
				// A value no larger than Width is taken as is. A value that equals the current one
				// raises no change.
				if (textWidthValue != value && value <= Width)
				{
					textWidthValue = value;
					OnPropertyChanged("TextWidth");
				}
				else
				{
					// A value above Width grows the annotation to fit, for example Width 1 with
					// TextWidth set to 2 gives both 2. Values of maxTextWidth (10000) or more are
					// dropped with no change. In the Width setter called here, TextWidth is not
					// greater than the new value, so the clamp there does not fire again.
					if (value > Width && value < maxTextWidth)
					{
						textWidthValue = value;
						OnPropertyChanged("TextWidth");
						Width = value;
						OnPropertyChanged("Width");
					}
				}
			}
		}

		private const int maxTextWidth = 10000;

		/// <summary>
		/// Gets or sets the annotation text font.
		/// </summary>
		[Category("Appearance")]
		public Font Font
		{
			get
			{
				return fontValue;
			}
			set
			{
				// Only the reference is compared, so assigning a different Font instance with the
				// same face and size still raises a change.
				if (!ReferenceEquals(fontValue, value))
				{
					fontValue = value;
					OnPropertyChanged("Font");
				}
			}
		}

		/// <summary>
		/// Gets or sets the annotation text color.
		/// </summary>
		[Category("Appearance")]
		[Label("Text color")]
		public Color TextColor
		{
			get
			{
				return colorText;
			}
			set
			{
				if (colorText != value)
				{
					colorText = value;
					OnPropertyChanged("TextColor");
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the annotation line.
		/// </summary>
		[Category("Appearance")]
		[Label("Line color")]
		public Color LineColor
		{
			get
			{
				return colorLine;
			}
			set
			{
				if (colorLine != value)
				{
					colorLine = value;
					OnPropertyChanged("LineColor");
				}
			}
		}

		/// <summary>
		/// Gets the string format object of the annotation text.
		/// </summary>
		[Browsable(false)]
		public StringFormat Format => format;

		/// <summary>
		/// Gets or sets the alpha component value - shape transparency.
		/// </summary>
		public override int Alpha
		{
			get
			{
				return colorLine.A;
			}
			set
			{
				// Only the line color's alpha changes; the RGB channels are kept. No
				// PropertyChanged is raised here.
				colorLine = System.Drawing.Color.FromArgb(value, colorLine.R, colorLine.G, colorLine.B);
			}
		}

		/// <summary>
		/// Gets or sets the line width in points. The value must be greater than 0 and less than 1000.
		/// </summary>
		[Category("Appearance")]
		[Label("Line width")]
		public float LineWidth
		{
			get
			{
				return _widthLine;
			}
			set
			{
				// Out-of-range values such as 0 or 1000 are ignored without an error, and the
				// previous width stays.
				if (value > 0f &&
					value < 1000f)

				{
					if (_widthLine != value)
					{
						_widthLine = value;
						OnPropertyChanged("LineWidth");
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the annotation text alignment.
		/// </summary>
		[Category("Appearance")]
		[Label("Text alignment")]
		public StringAlignment TextAlignment
		{
			get
			{
				return format.Alignment;
			}
			set
			{
				if (format.Alignment != value)
				{
					format.Alignment = value;
					OnPropertyChanged("TextAlignment");
				}
			}
		}

		/// <summary>
		/// Saves an annotation.
		/// </summary>
		/// <param name="writer">Writer</param>
		/// <param name="version">Assembly version</param>
		internal override void Save(BinaryWriter writer, short version)
		{
			// The field order written here must match the read order in Load exactly. Adding,
			// removing or reordering a write shifts every later field in the stream.
			base.Save(writer, version);

			writer.Write(textValue ?? string.Empty);

			var sf = new SerializedFont(fontValue);
			sf.Save(writer, version);
			writer.Write(colorText.ToArgb());

			writer.Write((int)format.Alignment);
			writer.Write((int)format.LineAlignment);

			writer.Write(LineColor.ToArgb());
			writer.Write((int)LineLocation);
			writer.Write(LineWidth);
			writer.Write(TextWidth);
			writer.Write((int)DashStyle);
			writer.Write((int)DashCap);
			writer.Write(ArrowCapHeight);
			writer.Write(ArrowCapWidth);
			writer.Write((int)ShowArrowCaps);
			writer.Write(FillArrowCaps);
		}

		/// <summary>
		/// Loads an annotation.
		/// </summary>
		/// <param name="reader">Reader</param>
		/// <param name="version">Assembly version</param>
		internal override void Load(BinaryReader reader, short version)
		{
			// Base data is read first, matching Save, before any field of this class.
			base.Load(reader, version);

			textValue = reader.ReadString();

			// The font is read through SerializedFont and rebuilt, so the loaded Font is a new
			// instance.
			var sf = SerializedFont.Load(reader, version);
			fontValue = sf.ToFont();
			colorText = Annotation.ReadColor(reader);

			// Alignment values are written directly to the format, so no TextAlignment change
			// event is raised during load.
			format.Alignment = (StringAlignment)reader.ReadInt32();
			format.LineAlignment = (StringAlignment)reader.ReadInt32();

			// From here on, values go through the property setters, so change events fire and the
			// setters' checks apply. A stored LineWidth outside the range above 0 and below 1000
			// leaves the current width.
			LineColor = Annotation.ReadColor(reader);
			LineLocation = (LinePlacement)reader.ReadInt32();
			LineWidth = reader.ReadSingle();
			// TextWidth is checked against the Width current at this point. A stored value above
			// Width can also enlarge Width.
			TextWidth = reader.ReadSingle();
			DashStyle = (DashStyle)reader.ReadInt32();
			DashCap = (DashCap)reader.ReadInt32();
			ArrowCapHeight = reader.ReadSingle();
			ArrowCapWidth = reader.ReadSingle();
			ShowArrowCaps = (ShowArrowCap)reader.ReadInt32();
			FillArrowCaps = reader.ReadBoolean();
		}
	}
}
