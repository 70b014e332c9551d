using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.Runtime.Serialization;

using System.Xml;
using System.Xml.Serialization;

using System.IO;

using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Editors;
using GrapeCity.QuaveRen.Chart.Styling;
using GrapeCity.QuaveRen.Chart.Utilities;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
	/// <summary>
	/// Represents the Backdrop object.
	/// </summary>
	#region Backdrop ComponentModel Attributes
	[Serializable,
	TypeConverter(typeof(Backdrop.Converter)),
	Editor(typeof(StyleEditor), typeof(UITypeEditor))]
	#endregion Backdrop ComponentModel Attributes
	public class Backdrop : DrawCustomizableItem, IDisposable
	{
		#region Fields (10)

		private Color color1 = Color.White;
		private Color color2 = Color.Black;
		private BackdropStyle style;
		private GradientType gradientType;
		private HatchStyle hatchStyle;
		private Image picture;
		private PicturePutStyle pictureAlignment;
		private byte alpha;
		private bool needsToRecalcGraphicsValues = true;
		private RectangleF bounds = RectangleF.Empty;
		private bool isInvertedY;
		private BackdropStyle graphicsBackdropStyle;
		private Color graphicsColor1;
		private Color graphicsColor2;
		[NonSerialized]
		private ColorBlend graphicsColorBlend;
		private Image graphicsPicture;

// ReSharper disable InconsistentNaming
		[NonSerialized]
		private Core.Objects.Backdrop coreObj;
		[NonSerialized]
		private int curGeneration;
// ReSharper restore InconsistentNaming

		#endregion Fields

		#region Constructors (14)

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class.
		/// </summary>
		public Backdrop() : this(BackdropStyle.Solid, Color.White, Color.Black, GradientType.Vertical, HatchStyle.DottedGrid, null, PicturePutStyle.Stretched)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class
		/// with specified parameters.
		/// </summary>
		/// <param name="antiAliasMode"></param>
		public Backdrop(AntiAliasMode antiAliasMode) : this(BackdropStyle.Solid, Color.White, Color.Black, GradientType.Vertical, HatchStyle.DottedGrid, null, PicturePutStyle.Stretched, antiAliasMode)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class that
		/// fills with the specified <b>Color</b>.
		/// </summary>
		/// <param name="color">The <b>Color</b> to fill with.</param>
		public Backdrop(Color color) : this()
		{
			Style = BackdropStyle.Solid;
			Color = color;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class that
		/// fills with the specified <b>Color</b> and <b>AntiAliasMode</b>.
		/// </summary>
		/// <param name="color">The <b>Color</b> to fill with.</param>
		/// <param name="antiAliasMode">The specified <b>AntiAliasMode</b>.</param>
		public Backdrop(Color color, AntiAliasMode antiAliasMode) : this(antiAliasMode)
		{
			Style = BackdropStyle.Solid;
			Color = color;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class that
		/// fills with the specified <b>Color</b> and <b>Alpha</b> value.
		/// </summary>
		/// <param name="color">The <b>Color</b> to fill with.</param>
		/// <param name="alpha">The <b>Alpha</b> value for <paramref name="color"/>.</param>
		public Backdrop(Color color, byte alpha) : this()
		{
			Style = BackdropStyle.Solid;
			Color = color;
			Alpha = alpha;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class that
		/// fills with the specified <b>Color</b>, <b>Alpha</b> value and <b>AntiAliasMode</b>.
		/// </summary>
		/// <param name="color">The <b>Color</b> to fill with.</param>
		/// <param name="alpha">The <b>Alpha</b> value for <paramref name="color"/>.</param>
		/// <param name="antiAliasMode">The specified <b>AntiAliasMode</b>.</param>
		public Backdrop(Color color, byte alpha, AntiAliasMode antiAliasMode) : this(antiAliasMode)
		{
			Style = BackdropStyle.Solid;
			Color = color;
			Alpha = alpha;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class that
		/// fills with the specified <b>Gradient</b> and two Colors <b>color</b> and <b>color2</b>.
		/// </summary>
		/// <param name="gradient">The <b>Gradient</b> to fill with.</param>
		/// <param name="color">The first <b>Color</b> to fill with.</param>
		/// <param name="color2">The second <b>Color</b> to fill with.</param>
		public Backdrop(GradientType gradient, Color color, Color color2) : this()
		{
			Style = BackdropStyle.Gradient;
			Color = color;
			Color2 = color2;
			Gradient = gradient;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class that
		/// fills with the specified <b>Gradient</b>, two Colors <b>color</b>, <b>color2</b> and <b>AntiAliasMode</b>.
		/// </summary>
		/// <param name="gradient">The <b>Gradient</b> to fill with.</param>
		/// <param name="color">The first <b>Color</b> to fill with.</param>
		/// <param name="color2">The second <b>Color</b> to fill with.</param>
		/// <param name="antiAliasMode">The specified <b>AntiAliasMode</b>.</param>
		public Backdrop(GradientType gradient, Color color, Color color2, AntiAliasMode antiAliasMode) : this(antiAliasMode)
		{
			Style = BackdropStyle.Gradient;
			Color = color;
			Color2 = color2;
			Gradient = gradient;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class that
		/// fills with the specified <b>Pattern</b>.
		/// </summary>
		/// <param name="pattern">The <b>Pattern</b> to fill with.</param>
		/// <param name="color">The first <b>Color</b> to fill with.</param>
		/// <param name="color2">The second <b>Color</b> to fill with.</param>
		public Backdrop(HatchStyle pattern, Color color, Color color2) : this()
		{
			Style = BackdropStyle.Pattern;
			Color = color;
			Color2 = color2;
			Pattern = pattern;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class that
		/// fills with the specified <b>Pattern</b> and <b>AntiAliasMode</b>.
		/// </summary>
		/// <param name="pattern">The <b>Pattern</b> to fill with.</param>
		/// <param name="color">The first <b>Color</b> to fill with.</param>
		/// <param name="color2">The second <b>Color</b> to fill with.</param>
		/// <param name="antiAliasMode">The specified <b>AntiAliasMode</b>.</param>
		public Backdrop(HatchStyle pattern, Color color, Color color2, AntiAliasMode antiAliasMode) : this(antiAliasMode)
		{
			Style = BackdropStyle.Pattern;
			Color = color;
			Color2 = color2;
			Pattern = pattern;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class that
		/// fills with the specified <b>Picture</b> and <b>PicturePutStyle</b>.
		/// </summary>
		/// <param name="picture">The <b>Picture</b> to fill with.</param>
		/// <param name="pictureAlignment">The <b>PicturePutStyle</b> to fill with.</param>
		public Backdrop(Image picture, PicturePutStyle pictureAlignment) : this()
		{
			Style = BackdropStyle.Picture;
			Picture = picture;
			PictureAlignment = pictureAlignment;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class that
		/// fills with the specified <b>Picture</b>, <b>PicturePutStyle</b> and <b>AntiAliasMode</b>.
		/// </summary>
		/// <param name="picture">The <b>Picture</b> to fill with.</param>
		/// <param name="pictureAlignment">The <b>PicturePutStyle</b> to fill with.</param>
		/// <param name="antiAliasMode">The specified <b>AntiAliasMode</b>.</param>
		public Backdrop(Image picture, PicturePutStyle pictureAlignment, AntiAliasMode antiAliasMode) : this(antiAliasMode)
		{
			Style = BackdropStyle.Picture;
			Picture = picture;
			PictureAlignment = pictureAlignment;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class
		/// with the specified parameters.
		/// </summary>
		/// <param name="style">The <b>BackdropStyle</b> to fill with.</param>
		/// <param name="color">The first <b>Color</b> to fill with.</param>
		/// <param name="color2">The second <b>Color</b> to fill with.</param>
		/// <param name="gradient">The <b>GradientType</b> to fill with.</param>
		/// <param name="pattern">The <b>Pattern</b> to fill with.</param>
		/// <param name="picture">The <b>Picture</b> to fill with.</param>
		/// <param name="pictureAlignment">The <b>PicturePutStyle</b> to fill with.</param>
		public Backdrop(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment) : this(style, color, color2, gradient, pattern, picture, pictureAlignment, 255)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class
		/// with the specified parameters.
		/// </summary>
		/// <param name="style">The <b>BackdropStyle</b> to fill with.</param>
		/// <param name="color">The first <b>Color</b> to fill with.</param>
		/// <param name="color2">The second <b>Color</b> to fill with.</param>
		/// <param name="gradient">The <b>GradientType</b> to fill with.</param>
		/// <param name="pattern">The <b>Pattern</b> to fill with.</param>
		/// <param name="picture">The <b>Picture</b> to fill with.</param>
		/// <param name="pictureAlignment">The <b>PicturePutStyle</b> to fill with.</param>
		/// <param name="antiAliasMode">The specified <b>AntiAliasMode</b>.</param>
		public Backdrop(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment, AntiAliasMode antiAliasMode) : this(style, color, color2, gradient, pattern, picture, pictureAlignment, 255, antiAliasMode)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class
		/// with the specified parameters.
		/// </summary>
		/// <param name="style">The <b>BackdropStyle</b> to fill with.</param>
		/// <param name="color">The first <b>Color</b> to fill with.</param>
		/// <param name="color2">The second <b>Color</b> to fill with.</param>
		/// <param name="gradient">The <b>GradientType</b> to fill with.</param>
		/// <param name="pattern">The <b>Pattern</b> to fill with.</param>
		/// <param name="picture">The <b>Picture</b> to fill with.</param>
		/// <param name="pictureAlignment">The <b>PicturePutStyle</b> to fill with.</param>
		/// <param name="alpha">The <b>Alpha</b> value to fill with.</param>
		public Backdrop(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment, byte alpha)
		{
			Style = style;
			Color = color;
			Color2 = color2;
			Gradient = gradient;
			Pattern = pattern;
			Picture = picture;
			PictureAlignment = pictureAlignment;
			Alpha = alpha;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Backdrop"/> class
		/// with the specified parameters.
		/// </summary>
		/// <param name="style">The <b>BackdropStyle</b> to fill with.</param>
		/// <param name="color">The first <b>Color</b> to fill with.</param>
		/// <param name="color2">The second <b>Color</b> to fill with.</param>
		/// <param name="gradient">The <b>GradientType</b> to fill with.</param>
		/// <param name="pattern">The <b>Pattern</b> to fill with.</param>
		/// <param name="picture">The <b>Picture</b> to fill with.</param>
		/// <param name="pictureAlignment">The <b>PicturePutStyle</b> to fill with.</param>
		/// <param name="alpha">The <b>Alpha</b> value to fill with.</param>
		/// <param name="antiAliasMode">The specified <b>AntiAliasMode</b>.</param>
		public Backdrop(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment, byte alpha, AntiAliasMode antiAliasMode) : base(antiAliasMode)
		{
			Style = style;
			Color = color;
			Color2 = color2;
			Gradient = gradient;
			Pattern = pattern;
			Picture = picture;
			PictureAlignment = pictureAlignment;
			Alpha = alpha;
		}

		/// <summary>
		/// Deserializes <see cref="Backdrop"/> object from XML.
		/// </summary>
		/// <param name="xml"><see cref="Backdrop"/> object represented by XML-string.</param>
		public Backdrop(string xml) : this(xml, null)
		{
		}

		/// <summary>
		/// Deserializes <see cref="Backdrop"/> object from XML.
		/// </summary>
		/// <param name="xml"><see cref="Backdrop"/> object represented by XML-string.</param>
		/// <param name="context">The <see cref="GraphXmlSerializationContext"/> context may include relations.</param>
		public Backdrop(string xml, GraphXmlSerializationContext context) : this()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(new StringReader(xml));
			this.FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		#endregion Constructors

		#region Properties (10)

		/// <summary>
		/// Gets or sets a value that defines how <b>Backdrop</b> is initialized.
		/// </summary>
		#region Style ComponentModel Attributes
		[
		DefaultValue(BackdropStyle.Solid),
		RefreshProperties(RefreshProperties.All)
		]
		#endregion Style ComponentModel Attributes
		public BackdropStyle Style
		{
			get
			{
				return this.style;
			}
			set
			{
				// Rejecting undefined enum values here keeps the Equals, GetHashCode and
				// property-grid switches within known cases.
				if (!Enum.IsDefined(typeof(BackdropStyle), value))
				{
					throw new InvalidEnumArgumentException("Style", (int)value, typeof(BackdropStyle));
				}
				else if (this.style != value)
				{
					this.style = value;
					this.NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="Color"/> which is used for fill as background color.
		/// </summary>
		#region Color ComponentModel Attributes
		[
		DefaultValue(typeof(Color), "White"),
		RefreshProperties(RefreshProperties.All)
		]
		#endregion Color ComponentModel Attributes
		public Color Color
		{
			get
			{
				return this.color1;
			}
			set
			{
				// Empty colours are silently ignored, so the previous colour stays in place.
				if (!value.IsEmpty && value.ToString().Length != 0)
				{
					// The comparison is by ARGB value, so a named colour and an unnamed colour
					// with the same value count as unchanged and raise no notification.
					if (this.color1.ToArgb() != value.ToArgb())
					{
						this.color1 = value;
						this.NotifyOnAnyPropertyChange(value);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="Color"/> which is used for fill as Gradient foreground color, as Pattern foreground color or
		/// as Gradient color.
		/// </summary>
		#region Color2 ComponentModel Attributes
		[
		DefaultValue(typeof(Color), "Black"),
		RefreshProperties(RefreshProperties.All)
		]
		#endregion Color2 ComponentModel Attributes
		public Color Color2
		{
			get
			{
				return this.color2;
			}
			set
			{
				if (!value.IsEmpty && value.ToString().Length != 0)
				{
					// Unlike Color, this uses Color's == operator, so a named colour and the same
					// ARGB given without a name count as a change.
					if (this.color2 != value)
					{
						this.color2 = value;
						this.NotifyOnAnyPropertyChange(value);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="GradientType"/> which is used for fill.
		/// </summary>
		#region Gradient ComponentModel Attributes
		[
		DefaultValue(typeof(GradientType), "Vertical"),
		RefreshProperties(RefreshProperties.All),
		Editor(typeof(GradientEditor), typeof(UITypeEditor))
		]
		#endregion Gradient ComponentModel Attributes
		public GradientType Gradient
		{
			get
			{
				return this.gradientType;
			}
			set
			{
				if (!Enum.IsDefined(typeof(GradientType), value))
				{
					throw new InvalidEnumArgumentException("Gradient", (int)value, typeof(GradientType));
				}
				else if (this.gradientType != value)
				{
					this.gradientType = value;
					this.NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="HatchStyle"/> which is used for fill.
		/// </summary>
		#region Pattern ComponentModel Attributes
		[
		DefaultValue(typeof(HatchStyle), "DottedGrid"),
		RefreshProperties(RefreshProperties.All),
		Editor(typeof(PatternEditor), typeof(UITypeEditor))
		]
		#endregion Pattern ComponentModel Attributes
		public HatchStyle Pattern
		{
			get
			{
				return this.hatchStyle;
			}
			set
			{
				if (!Enum.IsDefined(typeof(HatchStyle), value))
				{
					throw new InvalidEnumArgumentException("Pattern", (int)value, typeof(HatchStyle));
				}
				else if (this.hatchStyle != value)
				{
					this.hatchStyle = value;
					this.NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets an <see cref="Image"/> which is used as background.
		/// </summary>
		#region Picture ComponentModel Attributes
		[
		DefaultValue(null),
		XmlIgnore,
		RefreshProperties(RefreshProperties.All)
		]
		#endregion Picture ComponentModel Attributes
		public Image Picture
		{
			get
			{
				return this.picture;
			}
			set
			{
				// The change is raised even when the same image is assigned again. Ownership
				// passes to this object, and Dispose releases the image.
				this.picture = value;
				this.NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets or sets a value of a <see cref="PicturePutStyle"/> which is used when fill as background.
		/// </summary>
		#region PictureAlignment ComponentModel Attributes
		[
		DefaultValue(typeof(PicturePutStyle), "Stretched"),
		RefreshProperties(RefreshProperties.All)
		]
		#endregion PictureAlignment ComponentModel Attributes
		public PicturePutStyle PictureAlignment
		{
			get
			{
				return this.pictureAlignment;
			}
			set
			{
				if (!Enum.IsDefined(typeof(PicturePutStyle), value))
				{
					throw new InvalidEnumArgumentException("PictureAlignment", (int)value, typeof(PicturePutStyle));
				}

				if (this.pictureAlignment != value)
				{
					this.pictureAlignment = value;
					this.NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets an <c>Alpha</c> value for <see cref="Backdrop"/>.
		/// </summary>
		#region AlphaColor ComponentModel Attributes
		[
		DefaultValue((byte)255),
		RefreshProperties(RefreshProperties.All)
		]
		#endregion AlphaColor ComponentModel Attributes
		public Byte Alpha
		{
			get
			{
				return this.alpha;
			}
			set
			{
				if (this.alpha != value)
				{
					this.alpha = value;
					this.NotifyOnAnyPropertyChange(value);
				}
			}
		}

		internal RectangleF Bounds
		{
			get
			{
				// Bounds that were never fitted fall back to a 1 x 1 unit rectangle, so every
				// placement below has a non-empty area to work from.
				if (this.bounds == RectangleF.Empty)
				{
					this.bounds = new RectangleF(0, 0, 1, 1);
				}

				// For a picture, the returned rectangle has the picture's pixel size and is placed
				// inside the fitted bounds. Only Stretched returns the fitted bounds unchanged.
				if (this.style == BackdropStyle.Picture && this.Picture != null)
				{
					PointF location = this.bounds.Location;
					float w = this.Picture.Width;
					float h = this.Picture.Height;

					switch (this.PictureAlignment)
					{
						case PicturePutStyle.Stretched:
							return this.bounds;
						case PicturePutStyle.Tiled:
							// Tiled keeps the X origin and moves the picture down so that its
							// bottom edge meets the bottom of the bounds. Example: bounds height
							// 100 and picture height 40 put Y at origin + 60.
							location.Y += this.bounds.Height - h;
							break;
						case PicturePutStyle.Centered:
							// Centering halves the spare space on each axis. Example: a 200-wide
							// bounds with an 80-wide picture puts X at origin + 60. The offset is
							// negative when the picture is larger than the bounds.
							location.X += (this.bounds.Width - w) / 2F;
							location.Y += (this.bounds.Height - h) / 2F;
							break;
						case PicturePutStyle.Top:
							location.X += (this.bounds.Width - w) / 2F;
							// Top and Bottom swap when the Y axis is inverted, because the visual
							// top is then at the larger Y value.
							if (IsInvertedY)
							{
								location.Y += this.bounds.Height - h;
							}
							break;
						case PicturePutStyle.Bottom:
							location.X += (this.bounds.Width - w) / 2F;
							if (!IsInvertedY)
							{
								location.Y += this.bounds.Height - h;
							}
							break;
						case PicturePutStyle.Left:
							location.Y += (this.bounds.Height - h) / 2F;
							break;
						case PicturePutStyle.Right:
							location.X += this.bounds.Width - w;
							location.Y += (this.bounds.Height - h) / 2F;
							break;
					}

					// Any alignment value without a case here leaves the picture at the bounds'
					// origin, at its own size.
					return new RectangleF(location.X, location.Y, w, h);
				}

				return this.bounds;
			}
		}

		internal ColorBlend GraphicsColorBlend
		{
			get
			{
				// The blend is built once from the effective colours at the time of the first
				// read. A later property change resets it.
				if (this.graphicsColorBlend == null)
				{
					this.graphicsColorBlend = new ColorBlend(2);
					this.graphicsColorBlend.Colors = new Color[] { this.GraphicsColor1, this.GraphicsColor2 };
					this.graphicsColorBlend.Positions = new float[] { 0f, 1f };
				}
				return this.graphicsColorBlend;
			}
			set
			{
				this.graphicsColorBlend = value;
			}
		}

		internal bool IsInvertedY
		{
			get
			{
				return this.isInvertedY;
			}
			set
			{
				this.isInvertedY = value;
			}
		}

		internal BackdropStyle GraphicsBackdropStyle
		{
			get
			{
				// Graphics* getters calculate lazily. Any property change sets
				// needsToRecalcGraphicsValues, and the next read rebuilds the values.
				this.recalcGraphicsValues();
				return this.graphicsBackdropStyle;
			}
		}

		internal Color GraphicsColor1
		{
			get
			{
				this.recalcGraphicsValues();
				return this.graphicsColor1;
			}
			set
			{
				this.graphicsColor1 = value;
			}
		}

		internal Color GraphicsColor2
		{
			get
			{
				this.recalcGraphicsValues();
				return this.graphicsColor2;
			}
			set
			{
				this.graphicsColor2 = value;
			}
		}

		internal Image GraphicsPicture
		{
			get
			{
				this.recalcGraphicsValues();
				return this.graphicsPicture;
			}
		}

		internal bool IsInvisible
		{
			get
			{
				// Nothing is drawn for the Transparent style, for zero alpha, or when every colour
				// the style uses is empty or fully transparent. A picture style counts as
				// invisible only when Alpha is 0.
				if (this.Style == BackdropStyle.Transparent ||
					this.Alpha == 0 ||
					(this.Style == BackdropStyle.Solid && (this.Color == Color.Empty || this.Color.A == 0)) ||
					(
					(this.Style == BackdropStyle.Gradient || this.Style == BackdropStyle.Pattern) &&
					(this.Color == Color.Empty || this.Color.A == 0) && (this.Color2 == Color.Empty || this.Color2.A == 0) ))
				{
					return true;
				}

				return false;
			}
		}

		internal bool HasTransparency
		{
			get
			{
				// Reports true as soon as any partial alpha can reach the output. This covers the
				// backdrop alpha, the colour alphas, or a picture whose pixel format carries an
				// alpha channel.
				if (this.Style == BackdropStyle.Transparent ||
					this.Alpha < 255 ||
					(this.Style == BackdropStyle.Solid && (this.Color == Color.Empty || this.Color.A < 255)) ||
					(
					(this.Style == BackdropStyle.Gradient || this.Style == BackdropStyle.Pattern) &&
					(this.Color == Color.Empty || this.Color.A < 255 || this.Color2 == Color.Empty || this.Color2.A < 255)) ||
					(this.Style == BackdropStyle.Picture && this.Picture != null &&
					    (this.Picture.PixelFormat == PixelFormat.Format16bppArgb1555 ||
					     this.Picture.PixelFormat == PixelFormat.Format32bppArgb ||
					     this.Picture.PixelFormat == PixelFormat.Format64bppArgb)))
				{
					return true;
				}

				return false;
			}
		}

		#endregion Properties

		#region Methods (11)

		/// <summary>
		/// Copies the <see cref="Backdrop"/> object.
		/// </summary>
		/// <param name="backdrop">The <see cref="Backdrop"/> to be copied.</param>
		public void CopyFrom(Backdrop backdrop)
		{
			// Copies only the user-settable fields and does not take on the source's anti-alias
			// settings. The picture reference is shared, not cloned. A single notification
			// afterwards also marks the graphics values for recalculation.
			this.color1 = backdrop.color1;
			this.color2 = backdrop.color2;
			this.gradientType = backdrop.gradientType;
			this.hatchStyle = backdrop.hatchStyle;
			this.style = backdrop.style;
			this.picture = backdrop.picture;
			this.pictureAlignment = backdrop.pictureAlignment;
			this.alpha = backdrop.alpha;
			this.NotifyOnAnyPropertyChange(false);
		}

		/// <summary>
		/// Serializes or deserialize the <see cref="Backdrop"/> object for the specified <see cref="SerializationInfo"/>.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> associates with the current state.</param>
		/// <param name="isLoading">Boolean. If true then serialize else deserialize.</param>
		public void Serialize(SerializationInfo info, bool isLoading)
		{
			// Reads and writes use the same key names. These must stay in step with each other and
			// with existing serialized data.
			if (isLoading)
			{
				this.color1 = (Color)info.GetValue("Color", typeof(Color));
				this.color2 = (Color)info.GetValue("Color2", typeof(Color));
				this.gradientType = (GradientType)info.GetValue("GradientType", typeof(GradientType));
				this.hatchStyle = (HatchStyle)info.GetValue("HatchStyle", typeof(HatchStyle));
				this.style = (BackdropStyle)info.GetValue("BackdropStyle", typeof(BackdropStyle));
				this.picture = (Image)info.GetValue("Picture", typeof(Image));
				this.pictureAlignment = (PicturePutStyle)info.GetValue("PictureAlignment",
					typeof(PicturePutStyle));
				this.alpha = (byte)info.GetValue("Alpha", typeof(byte));
			}
			else
			{
				info.AddValue("Color", this.color1);
				info.AddValue("Color2", this.color2);
				info.AddValue("GradientType", this.gradientType);
				info.AddValue("HatchStyle", this.hatchStyle);
				info.AddValue("BackdropStyle", this.style);
				info.AddValue("Picture", this.picture);
				info.AddValue("PictureAlignment", this.pictureAlignment);
				info.AddValue("Alpha", this.alpha);
			}
		}

		internal override CoreObject ToCoreObject(int generation)
		{
			// A cached core object is rebuilt when this object is dirty, when none exists yet, or
			// when a non-zero generation differs from the cached one. Callers always receive a
			// clone, so the cache cannot be changed from outside.
			if (((IGraphItem)this).IsDirty || this.coreObj == null || (generation != 0 && generation != this.curGeneration))
			{
				this.coreObj = new Core.Objects.Backdrop(this);
				((IGraphItem)this).IsDirty = false;
				this.curGeneration = generation;
				this.ApplyAASettingsToCoreObject(this.coreObj);
			}
			return (CoreObject)this.coreObj.Clone();
		}

		/// <summary>
		/// Determines whether the specified Backdrop instances are considered equal.
		/// </summary>
		/// <param name="obj">The <b>Backdrop</b> to test for.</param>
		/// <returns><c>true</c> if the specified <b>Backdrop</b> is considered equal; <c>false</c> otherwise.</returns>
		public override bool Equals(object obj)
		{
			if (obj is Backdrop)
			{
				Backdrop source = (Backdrop)obj;
				bool l_Equals = this.Style.Equals(source.Style);
				// Two Transparent backdrops are equal regardless of every other field. For other
				// styles, only the fields used by that style are compared, together with alpha and
				// anti-alias settings.
				if (l_Equals && this.style != BackdropStyle.Transparent)
				{
					switch (this.style)
					{
						case BackdropStyle.Solid:
							l_Equals = this.Color.Equals(source.Color);
							break;
						case BackdropStyle.Gradient:
							l_Equals = this.Color.Equals(source.Color)
							           && this.Color2.Equals(source.Color2)
							           && this.Gradient.Equals(source.Gradient);
							break;
						case BackdropStyle.Pattern:
							l_Equals = this.Color.Equals(source.Color)
							           && this.Color2.Equals(source.Color2)
							           && this.Pattern.Equals(source.Pattern);
							break;
						case BackdropStyle.Picture:
							l_Equals = this.PictureAlignment.Equals(source.PictureAlignment);
							if (this.Picture == null)
							{
								l_Equals = l_Equals && (source.Picture == null);
							}
							else
							{
								// Pictures are compared with Image.Equals, so a cloned picture
								// does not count as equal to its source.
								l_Equals = l_Equals && this.Picture.Equals(source.Picture);
							}
							break;
					}
					l_Equals = l_Equals && this.Alpha.Equals(source.Alpha);
					l_Equals = l_Equals && this.AASettingsEqual(source);
				}
				return l_Equals;
			}
			else
			{
				return base.Equals(obj);
			}
		}

		/// <summary>
		/// Returns the hash code of <see cref="Backdrop"/>.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Hashes only the fields that Equals compares for each style, so equal objects produce
			// equal hashes. The hash includes Alpha even for Transparent, where Equals ignores it,
			// so two equal Transparent backdrops with different Alpha values can hash differently.
			int hash = this.Style.GetHashCode() ^ this.Alpha.GetHashCode();
			switch (this.style)
			{
				case BackdropStyle.Solid:
					hash ^= this.Color.GetHashCode();
					break;
				case BackdropStyle.Gradient:
					hash = hash ^ this.Color.GetHashCode()
					             ^ this.Color2.GetHashCode()
					             ^ this.Gradient.GetHashCode();
					break;
				case BackdropStyle.Pattern:
					hash = hash ^ this.Color.GetHashCode()
					             ^ this.Color2.GetHashCode()
					             ^ this.Pattern.GetHashCode();
					break;
				case BackdropStyle.Picture:
					hash ^= this.PictureAlignment.GetHashCode();
					if (this.Picture != null)
					{
						hash ^= this.Picture.GetHashCode();
					}
					break;
			}

			return hash;
		}

		/// <summary>
		/// Invokes when the owner property value was changed.
		/// </summary>
		/// <param name="newValue">The new value of the property.</param>
		protected override void NotifyOnAnyPropertyChange(object newValue)
		{
			base.NotifyOnAnyPropertyChange(newValue);
			this.needsToRecalcGraphicsValues = true;
			this.graphicsColorBlend = null;
		}

		private void recalcGraphicsValues()
		{
			if (!this.needsToRecalcGraphicsValues)
				return;

			this.PrepareEffectiveColors();
		}

		private void PrepareEffectiveColors()
		{
			// The flag is cleared first, so every early return below still counts as an up-to-date
			// calculation until the next property change.
			this.needsToRecalcGraphicsValues = false;

			if (this.style == BackdropStyle.Transparent)
			{
				this.graphicsColor1 = Color.Transparent;
				this.graphicsBackdropStyle = BackdropStyle.Transparent;
				return;
			}

			// A solid fill of exactly Color.Transparent is drawn as Transparent. graphicsColor1
			// keeps whatever value it held before.
			if (this.style == BackdropStyle.Solid && this.Color == Color.Transparent)
			{
				this.graphicsBackdropStyle = BackdropStyle.Transparent;
				return;
			}
			this.graphicsBackdropStyle = this.style;

			Color effectiveColor1 = GetEffectiveColor(this.alpha, this.Color);
			Color effectiveColor2 = GetEffectiveColor(this.alpha, this.Color2);

			if (this.style == BackdropStyle.Solid)
			{
				this.graphicsColor1 = effectiveColor1;
				return;
			}

			if (this.Style == BackdropStyle.Pattern)
			{
				this.graphicsColor1 = effectiveColor1;
				this.graphicsColor2 = effectiveColor2;
				return;
			}

			if (this.style == BackdropStyle.Gradient)
			{
				// FromCorner reverses the two colours, so the second colour sits at the centre of
				// the path. This matches the preview in GradientEditor.
				if (this.Gradient == GradientType.FromCenter || this.Gradient == GradientType.FromCorner)
				{
					this.graphicsColor1 = this.Gradient == GradientType.FromCenter
						? effectiveColor1
						: effectiveColor2;
					this.graphicsColor2 = this.Gradient == GradientType.FromCenter
						? effectiveColor2
						: effectiveColor1;
				}
				else
				{
					this.graphicsColor1 = effectiveColor1;
					this.graphicsColor2 = effectiveColor2;
				}
				return;
			}

			if (this.style == BackdropStyle.Picture)
			{
				if (this.Picture != null)
				{
					// Alpha is applied by drawing the picture into a new 32bpp ARGB bitmap through
					// a colour matrix that scales only the alpha channel. The bitmap is rebuilt on
					// every recalculation.
					if (this.Alpha != 255)
					{
						var cm = new ColorMatrix();
						cm[3, 3] = this.Alpha / 255f;
						ImageAttributes ia = new ImageAttributes();
						ia.SetColorMatrices(cm, cm, ColorMatrixFlag.Default);
						Bitmap bitmap = new Bitmap(this.Picture.Width, this.Picture.Height, PixelFormat.Format32bppArgb);
						System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap);
						Point[] destPara = {
											   new Point(0, 0),
											   new Point(bitmap.Width, 0),
											   new Point(0, bitmap.Height)
											   };
						g.DrawImage(this.Picture,
							destPara,
							new Rectangle(0, 0, bitmap.Width, bitmap.Height),
							GraphicsUnit.Pixel,
							ia);
						g.Dispose();
						this.graphicsPicture = bitmap;
					}
					else
					{
						// At full alpha, graphicsPicture is the same object as Picture, so
						// disposing one also disposes the other.
						this.graphicsPicture = this.Picture;
					}
				}
				else
				{
					// A picture style with no picture is drawn as transparent.
					this.graphicsPicture = null;
					this.graphicsBackdropStyle = BackdropStyle.Transparent;
				}
			}
		}

		/// <summary>
		/// Fits the Backdrop object to the specified rectangle.
		/// </summary>
		/// <param name="rectangle">A rectangle to be fit.</param>
		public void FitToRectangle(RectangleF rectangle)
		{
			this.bounds = rectangle;
		}

		/// <summary>
		/// Fits the Backdrop object to the specified array of points.
		/// </summary>
		/// <param name="points">An array of points to be fit.</param>
		public void FitToRectangle(PointF[] points)
		{
			// Takes points[0] as the top-left and points[2] as the opposite corner. The array must
			// hold at least three points, and points[1] is ignored.
			RectangleF rect = new RectangleF(points[0], new SizeF(points[2]) - new SizeF(points[0]));
			this.FitToRectangle(rect);
		}

		private static Color GetEffectiveColor(Byte alpha, Color color)
		{
			// At full backdrop alpha the colour is returned unchanged, so an opaque colour keeps A
			// = 255 instead of dropping to 254.
			if (alpha != 255)
			{
				// Scales the colour's own alpha by the backdrop alpha, dividing by 256 so the
				// result always fits a byte. Example: alpha 128 on a colour with A = 255 gives 128
				// * 255 / 256 = 127.
				return Color.FromArgb((byte)(alpha * color.A / 256), color);
			}
			else
			{
				return color;
			}
		}

		///<summary>
		///Clones the <see cref="Backdrop"/> object.
		///</summary>
		public override object Clone()
		{
			// After the base copy, the picture is cloned so the copy can be disposed on its own.
			// The blend arrays are copied, and the cached core object is dropped so the clone
			// builds its own.
			Backdrop result = (Backdrop)base.Clone();
			if (this.picture != null)
			{
				result.picture = (Image)picture.Clone();
			}

			if (this.graphicsColorBlend != null)
			{
				result.graphicsColorBlend = new ColorBlend(this.graphicsColorBlend.Colors.Length);
				result.graphicsColorBlend.Colors = (Color[])this.graphicsColorBlend.Colors.Clone();
				result.graphicsColorBlend.Positions = (float[])this.graphicsColorBlend.Positions.Clone();
			}
			result.coreObj = null;
			result.curGeneration = 0;
			result.graphicsPicture = null;
			result.needsToRecalcGraphicsValues = true;
			return result;
		}

		#endregion Methods

		#region IDisposable Members

		///<summary>
		///Disposes the <see cref="Backdrop"/> object.
		///</summary>
		public void Dispose()
		{
			// Disposes the caller's picture as well, because Picture takes ownership. When
			// graphicsPicture is the same object, it gets disposed a second time.
			if (this.picture != null)
			{
				this.picture.Dispose();
			}
			if (this.graphicsPicture != null)
			{
				this.graphicsPicture.Dispose();
			}
		}

		#endregion IDisposable Members

		#region Converter (Nested Class)

		[Browsable(false)]
		public class Converter : TxExpandableObjectConverter
		{
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
				object value, Attribute[] attributes)
			{
				PropertyDescriptorCollection pdc =
					Util.excludeProperties(base.GetProperties(context, value, attributes),
						new string[] {"AntiAliasMode"}
					);

				PropertyDescriptorCollection pdc2 = null;

				// Hides the properties that the current style does not use. RefreshProperties.All
				// on the properties makes the grid rebuild this list when Style changes.
				switch (((Backdrop)value).Style)
				{
					case BackdropStyle.Gradient:
						pdc2 = Util.excludeProperties(pdc, new string[] { "Pattern", "Picture", "PictureAlignment" });
						break;
					case BackdropStyle.Pattern:
						pdc2 = Util.excludeProperties(pdc, new string[] { "Gradient", "Picture", "PictureAlignment" });
						break;
					case BackdropStyle.Picture:
						pdc2 = Util.excludeProperties(pdc, new string[] { "Color", "Gradient", "Pattern", "Color2" });
						break;
					case BackdropStyle.Solid:
						pdc2 = Util.excludeProperties(pdc, new string[] { "Gradient", "Pattern", "Color2", "Picture", "PictureAlignment" });
						break;
					case BackdropStyle.Transparent:
						pdc2 = Util.excludeProperties(pdc, new string[] { "Color", "Gradient", "Pattern", "Color2", "Picture", "PictureAlignment", "Alpha" });
						break;
				}
				if (pdc2 == null)
				{
					pdc2 = pdc;
				}
				return pdc2.Sort(new string[] { "Style", "Color", "Gradient", "Pattern", "Color2", "Picture", "PictureAlignment" });
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
				{
					return true;
				}
				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture,
				object value)
			{
				if (value is string)
				{
					// The string is the name of a registered style, resolved through StyleManager,
					// not a description of the fields.
					return StyleManager.GetValue(typeof(Backdrop), (string)value);
				}
				return base.ConvertFrom(context, culture, value);
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor) || destinationType == typeof(string))
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
				object value, Type destinationType)
			{
				if (destinationType == null)
				{
					throw new ArgumentNullException("destinationType");
				}
				if (destinationType == typeof(string) && value != null)
				{
					return StyleManager.GetName(value, null);
				}
				if (destinationType == typeof(InstanceDescriptor) && value != null)
				{
					// Designer code serialization uses the constructor that Util picks. When none
					// fits, the base converter decides.
					InstanceDescriptor id = Util.GetBestConstructor(value, typeof(Backdrop));
					if (id != null)
					{
						return id;
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

		}//End of class Converter


		#endregion Helper Class
	}
}
