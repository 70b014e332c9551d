/*
 * Describes how a chart shape is filled (solid color, two-color gradient, hatch pattern, picture
 * or transparent) and works out the values a renderer draws with. A public setter that changes a
 * value sets a dirty flag. The Graphics* getters call recalcGraphicsValues, which rebuilds the
 * effective style, colors and picture from the current settings, but only when that flag is set.
 * The overall Alpha is folded into both colors, or into a new copy of the picture, during that
 * rebuild. Bounds places the fill inside the rectangle given to FitToRectangle. Equals,
 * GetHashCode, Clone and CopyFrom compare or copy the settings.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// Describes colors or images filling region of shape.
	/// </summary>
	internal sealed class Backdrop : ICloneable
	{
		#region Fields

		private GradientType gradientType;

		private HatchStyle hatchStyle;

		private BackdropStyle style;

		private System.Drawing.Image picture;

		private PicturePutStyle pictureAlignment;

		/// <summary>
		/// Overall opacity, from 0 (fully transparent) to 255 (opaque). Any other value is folded
		/// into the effective colors or picture during recalculation.
		/// </summary>
		private byte alpha;

		/// <summary>
		/// The constructors replace these White initial values. The default constructor sets color2
		/// to Black. An empty color argument is skipped by the setter, so that field stays White.
		/// </summary>
		private Color color = Color.White;
		private Color color2 = Color.White;
		#endregion //Fields

		#region Construction

		/// <summary>
		/// Copies every setting but shares the same Image reference instead of cloning it, unlike
		/// Clone. Cached graphics values are not copied; they are marked stale, so the next
		/// Graphics* read rebuilds them from the copied settings.
		/// </summary>
		public void CopyFrom(Backdrop backdrop)
		{
			this.color = backdrop.color;
			this.color2 = backdrop.color2;
			this.gradientType = backdrop.gradientType;
			this.hatchStyle = backdrop.hatchStyle;
			this.style = backdrop.style;
			this.picture = backdrop.picture;
			this.pictureAlignment = backdrop.pictureAlignment;
			this.alpha = backdrop.alpha;
			this.needsToRecalcGraphicsValues = true;
		}
		/// <summary>
		/// Defaults are an opaque white solid fill, a black second color, no gradient, a
		/// dotted-grid pattern, no picture and stretched placement.
		/// </summary>
		public Backdrop() : this(
			BackdropStyle.Solid,
			Color.White,
			Color.Black,
			GradientType.None,
			HatchStyle.DottedGrid,
			null,
			PicturePutStyle.Stretched,
			255
			)
		{
		}

		/// <summary>
		/// Creates fill description for opaque solid filling.
		/// </summary>
		/// <param name="color">Filling color.</param>
		public Backdrop(Color color) : this()
		{
			// The Color setter skips empty colors, so new Backdrop(Color.Empty) keeps the default
			// White.
			Style = BackdropStyle.Solid;
			Color = color;
		}

		/// <summary>
		/// Creates fill description for solid filling with specified alpha value.
		/// </summary>
		/// <param name="color">Filling color.</param>
		/// <param name="alpha">Filling opacity.</param>
		public Backdrop(Color color, byte alpha) : this()
		{
			Style = BackdropStyle.Solid;
			Color = color;
			Alpha = alpha;
		}

		/// <summary>
		/// Creates fill description for gradient opaque filling.
		/// </summary>
		/// <param name="gradient">Gradient type.</param>
		/// <param name="color">Start gradient color.</param>
		/// <param name="color2">End gradient color.</param>
		public Backdrop(GradientType gradient, Color color, Color color2) : this()
		{
			Style = BackdropStyle.Gradient;
			Color = color;
			Color2 = color2;
			Gradient = gradient;
		}

		/// <summary>
		/// Creates fill description for pattern opaque filling.
		/// </summary>
		/// <param name="pattern">Pattern style.</param>
		/// <param name="color">Background color.</param>
		/// <param name="color2">Foreground color.</param>
		public Backdrop(HatchStyle pattern, Color color, Color color2) : this()
		{
			Style = BackdropStyle.Pattern;
			Color = color;
			Color2 = color2;
			Pattern = pattern;
		}

		/// <summary>
		/// Creates fill description for picture opaque filling.
		/// </summary>
		/// <param name="picture">Image for filling.</param>
		/// <param name="pictureAlignment">PicturePutStyle for filling.</param>
		public Backdrop(Image picture, PicturePutStyle pictureAlignment) : this()
		{
			Style = BackdropStyle.Picture;
			Picture = picture;
			PictureAlignment = pictureAlignment;
		}

		/// <summary>
		/// Creates fill description with specified parameters.
		/// </summary>
		/// <param name="style">Filling style.</param>
		/// <param name="color">Start color or background color (depends of style).</param>
		/// <param name="color2">End color or foreground color (depends of style).</param>
		/// <param name="gradient">Gradient type in case gradient style.</param>
		/// <param name="pattern">Pattern style in case pattern style.</param>
		/// <param name="picture">Image for filling in case picture style.</param>
		/// <param name="pictureAlignment">Image placement in case picture style.</param>
		/// <param name="alpha">Opacity.</param>
		public Backdrop(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, System.Drawing.Image picture, PicturePutStyle pictureAlignment, byte alpha)
		{
			// Assigns through the property setters, so undefined enum values throw
			// ArgumentException and empty colors leave the White initial value in place.
			this.Style = style;
			this.Color = color;
			this.Color2 = color2;
			this.Gradient = gradient;
			this.Pattern = pattern;
			this.Picture = picture;
			this.PictureAlignment = pictureAlignment;
			this.Alpha = alpha;
		}

		#endregion //Construction

		#region Contracts

		/// <summary>
		/// Indicates that filling is transparent.
		/// </summary>
		public bool IsTransparent
		{
			get
			{
				// Only an exact Color.Transparent counts here, and Alpha plays no part.
				// IsInvisible is the broader test that also looks at alpha channels and Alpha.
				return
					Style == BackdropStyle.Transparent ||
					Style == BackdropStyle.Solid && Color == Color.Transparent ||
					Style == BackdropStyle.Gradient && Color == Color.Transparent && Color2 == Color.Transparent;
				// Pattern transparency is not checked because it complex procedure
			}
		}

		/// <summary>
		/// Gets filling style.
		/// </summary>
		public BackdropStyle Style { get { return this.style; } set { if (!Enum.IsDefined(typeof(BackdropStyle), value)) throw new ArgumentException("Invalid Style enum value"); if (this.style != value) { this.style = value; needsToRecalcGraphicsValues = true; } } }

		/// <summary>
		/// Gets filling color.
		/// </summary>
		public Color Color { get { return color; } set { if (value.IsEmpty || 0 == value.ToString().Length) return; if (color.ToArgb() != value.ToArgb()) { color = value; needsToRecalcGraphicsValues = true; } } }


		/// <summary>
		/// Gets filling color.
		/// </summary>
		public Color Color2 { get { return color2; } set { if (value.IsEmpty || 0 == value.ToString().Length) return; if (color2 != value) { color2 = value; needsToRecalcGraphicsValues = true; } } }

		/// <summary>
		/// Gets gradient type.
		/// </summary>
		public GradientType Gradient { get { return gradientType; } set { if (!Enum.IsDefined(typeof(GradientType), value)) throw new ArgumentException("Invalid Gradient enum value"); if (gradientType != value) { gradientType = value; needsToRecalcGraphicsValues = true; } } }

		/// <summary>
		/// Gets pattern type.
		/// </summary>
		public HatchStyle Pattern { get { return hatchStyle; } set { if (!Enum.IsDefined(typeof(HatchStyle), value)) throw new ArgumentException("Invalid Pattern enum exception"); if (hatchStyle != value) { hatchStyle = value; needsToRecalcGraphicsValues = true; } } }

		/// <summary>
		/// Gets filling image.
		/// </summary>
		public Image Picture { get { return picture; } set { if (picture != value) { picture = value; needsToRecalcGraphicsValues = true; } } }

		/// <summary>
		/// Gets image placement style.
		/// </summary>
		public PicturePutStyle PictureAlignment { get { return pictureAlignment; } set { if (!Enum.IsDefined(typeof(PicturePutStyle), value)) throw new ArgumentException("Invalid PictureAlignment enum value"); if (pictureAlignment != value) { pictureAlignment = value; needsToRecalcGraphicsValues = true; } } }

		/// <summary>
		/// Gets filling opacity.
		/// </summary>
		public byte Alpha { get { return this.alpha; } set { if (alpha != value) { alpha = value; needsToRecalcGraphicsValues = true; } } }

		#endregion //Contracts

		#region Implementation

		/// <summary>
		/// Dirty flag. It starts set, and CopyFrom, Clone and any setter that changes a value set
		/// it again. Only PrepareEffectiveColors clears it.
		/// </summary>
		private bool needsToRecalcGraphicsValues = true;
		/// <summary>
		/// Target rectangle stored by FitToRectangle; Empty means none has been given yet.
		/// </summary>
		private RectangleF bounds = RectangleF.Empty;
		internal RectangleF Bounds
		{
			get
			{
				// With no fitted rectangle, falls back to a 1x1 rectangle at the origin and keeps
				// it in the field.
				if (bounds == RectangleF.Empty)
					bounds = new RectangleF(0, 0, 1, 1);
				// In picture mode the result takes the picture's own pixel size, placed inside
				// bounds according to PictureAlignment. Example: bounds (0,0,100,50) with a 40x20
				// picture give Centered (30,15,40,20), Top (30,30,40,20), Bottom (30,0,40,20),
				// Left (0,15,40,20) and Right (60,15,40,20).
				if (style == BackdropStyle.Picture && Picture != null)
				{
					var loc = bounds.Location;
					var width = Picture.Width;
					var height = Picture.Height;
					switch (PictureAlignment)
					{
						// Stretched returns the whole bounds unchanged, ignoring the picture's
						// size.
						case PicturePutStyle.Stretched:
							return bounds;
						// Tiled keeps X and shifts Y by the height difference, which gives Y 30 in
						// the example above.
						case PicturePutStyle.Tiled:
							loc.Y += bounds.Height - height;
							break;
						case PicturePutStyle.Centered:
							loc.X += (bounds.Width - width) / 2;
							loc.Y += (bounds.Height - height) / 2;
							break;
						case PicturePutStyle.Top:
							loc.X += (bounds.Width - width) / 2;
							loc.Y += bounds.Height - height;
							break;
						case PicturePutStyle.Bottom:
							loc.X += (bounds.Width - width) / 2;
							break;
						case PicturePutStyle.Left:
							loc.Y += (bounds.Height - height) / 2;
							break;
						case PicturePutStyle.Right:
							loc.X += bounds.Width - width;
							loc.Y += (bounds.Height - height) / 2;
							break;
					}
					// Alignments not matched by the switch keep the location of bounds.
					return new RectangleF(loc.X, loc.Y, width, height);
				}
				return bounds;
			}
		}

		/// <summary>
		/// Cached two-stop blend. Values set through the setter last until the next rebuild.
		/// </summary>
		private ColorBlend graphicsColorBlend;
		internal ColorBlend GraphicsColorBlend
		{
			get
			{
				// The dirty flag is tested before GraphicsColor1 is read, because that read
				// recalculates and clears it. The blend then stays cached until a setting changes.
				if (graphicsColorBlend == null || needsToRecalcGraphicsValues)
				{
					// Two stops: the effective first color at position 0 and the effective second
					// color at position 1.
					graphicsColorBlend = new ColorBlend(2);
					graphicsColorBlend.Colors = new Color[] { GraphicsColor1, GraphicsColor2 };
					graphicsColorBlend.Positions = new float[] { 0, 1 };
				}
				return graphicsColorBlend;
			}
			set { graphicsColorBlend = value; }
		}
		private bool isInvertedY;

		internal bool IsInvertedY
		{
			get { return isInvertedY; }
			set { isInvertedY = value; }
		}


		/// <summary>
		/// The style actually drawn. It can be Transparent while Style is not, for a solid fill of
		/// Color.Transparent or a picture style with no picture.
		/// </summary>
		private BackdropStyle graphicsBackdropStyle;

		internal BackdropStyle GraphicsBackdropStyle
		{
			get
			{
				recalcGraphicsValues();
				return graphicsBackdropStyle;
			}
		}

		private Color graphicsColor1;

		internal Color GraphicsColor1
		{
			get
			{
				recalcGraphicsValues();
				return graphicsColor1;
			}
			set
			{
				// Writes the cache directly. The value lasts only until a setting changes and the
				// next read recalculates.
				graphicsColor1 = value;
			}
		}

		private Color graphicsColor2;

		internal Color GraphicsColor2
		{
			get
			{
				recalcGraphicsValues();
				return graphicsColor2;
			}
			set
			{
				graphicsColor2 = value;
			}
		}

		private Image graphicsPicture;

		/// <summary>
		/// When Alpha is below 255 this is a new bitmap created by this object; otherwise it is the
		/// same Image as Picture.
		/// </summary>
		internal Image GraphicsPicture
		{
			get
			{
				recalcGraphicsValues();
				return graphicsPicture;
			}
		}

		internal bool IsInvisible
		{
			get
			{
				// True when nothing would show: transparent style, Alpha 0, or every color the
				// style uses either empty or with a zero alpha channel. Picture style can only
				// pass the first two tests.
				return Style == BackdropStyle.Transparent
						|| Alpha == 0
						|| Style == BackdropStyle.Solid && (Color == Color.Empty || Color.A == 0)
						|| (Style == BackdropStyle.Gradient || Style == BackdropStyle.Pattern) &&
							(Color == Color.Empty || Color.A == 0) && (Color2 == Color.Empty || Color2.A == 0);
			}
		}

		internal bool HasTransparency
		{
			get
			{
				// True when anything could be partly see-through: transparent style, Alpha below
				// 255, a used color with alpha below 255 (either color for gradient or pattern),
				// or a picture in one of the three ARGB pixel formats tested.
				return this.Style == BackdropStyle.Transparent
						|| this.Alpha < 255
						|| this.Style == BackdropStyle.Solid && (this.Color == Color.Empty || this.Color.A < 255)
						|| (this.Style == BackdropStyle.Gradient || this.Style == BackdropStyle.Pattern) &&
							((this.Color == Color.Empty || this.Color.A < 255) || (this.Color2 == Color.Empty || this.Color2.A < 255)) ||
						this.Style == BackdropStyle.Picture && this.Picture != null && (
							this.Picture.PixelFormat == PixelFormat.Format16bppArgb1555 ||
							this.Picture.PixelFormat == PixelFormat.Format32bppArgb ||
							this.Picture.PixelFormat == PixelFormat.Format64bppArgb);
			}
		}
		/// <summary>
		/// Indicates that specified object is equals.
		/// </summary>
		/// <param name="obj">object for comparison.</param>
		/// <returns>True - objects is equals, False - objects is not equals.</returns>
		public override bool Equals(object obj)
		{
			if (obj is Backdrop b)
			{
				// Style is compared first, and two Transparent backdrops are equal whatever their
				// other settings, Alpha included. For the other styles only the fields that style
				// uses are compared, plus Alpha.
				bool equals = Style.Equals(b.Style);
				if (equals && style != BackdropStyle.Transparent)
				{
					switch (style)
					{
						case BackdropStyle.Solid:
							equals = Color.Equals(b.Color);
							break;
						case BackdropStyle.Gradient:
							equals =
								Color.Equals(b.Color) && Color2.Equals(b.Color2) &&
								Gradient.Equals(b.Gradient);
							break;
						case BackdropStyle.Pattern:
							equals =
								Color.Equals(b.Color) && Color2.Equals(b.Color2) &&
								Pattern.Equals(b.Pattern);
							break;
						case BackdropStyle.Picture:
							equals =
								PictureAlignment.Equals(b.PictureAlignment);
							// A null picture equals only a null picture; otherwise Image.Equals
							// decides.
							if (Picture == null)
								equals = equals && (b.Picture == null);
							else
								equals = equals && Picture.Equals(b.Picture);
							break;
					}
					equals = equals && Alpha.Equals(b.Alpha);
				}
				return equals;
			}
			else
				return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			// Combines Style and Alpha with the same per-style fields Equals compares, so settings
			// that a style ignores leave the hash unchanged.
			int hash = Style.GetHashCode() ^ Alpha.GetHashCode();

			switch (style)
			{
				case BackdropStyle.Transparent:
					break;
				case BackdropStyle.Solid:
					hash ^= Color.GetHashCode();
					break;
				case BackdropStyle.Gradient:
					hash = hash ^ Color.GetHashCode() ^ Color2.GetHashCode() ^ Gradient.GetHashCode();
					break;
				case BackdropStyle.Pattern:
                    hash = hash ^ Color.GetHashCode() ^ Color2.GetHashCode() ^ Pattern.GetHashCode();
					break;
				case BackdropStyle.Picture:
					hash ^= PictureAlignment.GetHashCode();
					if (Picture != null)
						hash ^= Picture.GetHashCode();
					break;
			}

			return hash;
		}

		private void recalcGraphicsValues()
		{
			// Repeated Graphics* reads return cached values until a setting changes.
			if (!needsToRecalcGraphicsValues)
				return;
            PrepareEffectiveColors();
        }
        private void PrepareEffectiveColors()
        {
            // Cleared first, so the early returns below still leave the cache marked fresh.
            needsToRecalcGraphicsValues = false;
            if (style == BackdropStyle.Transparent)
            {
                // Only graphicsColor1 is reset here; graphicsColor2 and graphicsPicture keep their
                // earlier values.
                graphicsColor1 = Color.Transparent;
                graphicsBackdropStyle = BackdropStyle.Transparent;
                return;
            }
            // A solid fill of exactly Color.Transparent is drawn as Transparent, and the effective
            // colors are left as they were.
            if (style == BackdropStyle.Solid && Color == Color.Transparent)
            {
                graphicsBackdropStyle = BackdropStyle.Transparent;
                return;
            }
            graphicsBackdropStyle = style;
            // Both colors get the overall alpha applied; see GetEffectiveColor.
            var src1 = GetEffectiveColor(alpha, Color);
            var src2 = GetEffectiveColor(alpha, Color2);
            if (style == BackdropStyle.Solid)
            {
                graphicsColor1 = src1;
            }
            else if (Style == BackdropStyle.Pattern)
            {
                graphicsColor1 = src1;
                graphicsColor2 = src2;
            }
            else if (style == BackdropStyle.Gradient)
            {
                // Whichever branch runs, graphicsColor1 receives the effective Color and
                // graphicsColor2 the effective Color2.
                if (Gradient == GradientType.Center || Gradient == GradientType.Center)
                {
                    graphicsColor1 = Gradient == GradientType.Center ? src1 : src2;
                    graphicsColor2 = Gradient == GradientType.Center ? src2 : src1;
                }
                else
                {				// from src1 to src2
                    graphicsColor1 = src1;
                    graphicsColor2 = src2;
                }
            }
            else if (style == BackdropStyle.Picture)
            {
                if (Picture != null)
                {
                    // For Alpha below 255, the picture is redrawn into a new 32bpp ARGB bitmap
                    // through a color matrix. The matrix's [3,3] entry scales each pixel's alpha
                    // by Alpha/255; for example, Alpha 128 multiplies it by about 0.502.
                    if (Alpha != 255)
                    {
                        ColorMatrix transformColorMatrix = new ColorMatrix();
                        transformColorMatrix[3, 3] = Alpha / 255.0f;
                        ImageAttributes transformImageAttributes = new ImageAttributes();
                        transformImageAttributes.SetColorMatrices(transformColorMatrix, transformColorMatrix, ColorMatrixFlag.Default);
                        Bitmap newPicture = new Bitmap(Picture.Width, Picture.Height, PixelFormat.Format32bppArgb);
                        System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(newPicture);
                        // The three destination points are the upper-left, upper-right and
                        // lower-left corners, so the image is copied at full size without
                        // flipping.
                        gr.DrawImage(Picture, new Point[] {
                                                                                              new Point(0, 0),
                                                                                              new Point(newPicture.Width, 0),
                                                                                              new Point(0, newPicture.Height) },
                            new Rectangle(0, 0, newPicture.Width, newPicture.Height),
                            GraphicsUnit.Pixel, transformImageAttributes);
                        gr.Dispose();
                        graphicsPicture = newPicture;
                    }
                    else
                    {
                        // With Alpha 255 the original Image is used directly, with no copy.
                        graphicsPicture = Picture;
                    }
                }
                else
                {
                    // A picture style with no picture is drawn as Transparent.
                    graphicsPicture = null;
                    graphicsBackdropStyle = BackdropStyle.Transparent;
                }
            }
        }

        /// <summary>
        /// Only stores the rectangle that Bounds uses; it does not mark the cached colors stale.
        /// </summary>
        public void FitToRectangle(RectangleF rectangle)
        {
            bounds = rectangle;
        }
        public void FitToRectangle(PointF[] points)
        {
            // Uses points[0] as the corner and points[2] minus points[0] as the size, so at least
            // three points are needed. For example, (10,20), any point, (60,50) gives
            // (10,20,50,30).
            var rect = new RectangleF(points[0], new SizeF(points[2]) - new SizeF(points[0]));
            FitToRectangle(rect);
        }

        private static Color GetEffectiveColor(byte alpha, Color color)
        {
            // Scales the color's alpha channel by alpha/256 with integer division: alpha 128 and A
            // 255 give 32640/256 = 127, and alpha 0 gives A 0. Alpha 255 returns the color
            // untouched.
            if (alpha != 255)
                return Color.FromArgb(alpha * color.A / 256, color);
            else
                return color;
        }

        #endregion //Implementation

        #region ICloneable Members

        public object Clone()
		{
			// MemberwiseClone shares references, so the picture and the blend arrays are copied
			// below to give the clone its own.
			Backdrop clone = (Backdrop)this.MemberwiseClone();
			if (picture != null)
				clone.picture = (Image)picture.Clone();
			if (graphicsColorBlend != null)
			{
				clone.graphicsColorBlend = new ColorBlend(graphicsColorBlend.Colors.Length);
				clone.graphicsColorBlend.Colors = (Color[])graphicsColorBlend.Colors.Clone();
				clone.graphicsColorBlend.Positions = (Single[])graphicsColorBlend.Positions.Clone();
			}
			// Recalculating at once makes the clone's graphicsPicture come from its own picture
			// copy instead of the original's cached bitmap.
			clone.needsToRecalcGraphicsValues = true;
			clone.recalcGraphicsValues();
			return clone;
		}

		#endregion

		/// <summary>
		/// Also disposes the assigned picture. That includes an Image passed to a constructor or
		/// shared with another Backdrop through CopyFrom.
		/// </summary>
		public void Dispose()
		{
			if (picture != null)
				picture.Dispose();
			if (graphicsPicture != null)
				graphicsPicture.Dispose();
		}
	}
}
