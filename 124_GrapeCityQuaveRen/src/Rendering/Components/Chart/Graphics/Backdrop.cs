/*
 * Describes how a chart area is filled: a solid color, a two-color gradient, a hatch pattern, a
 * picture or nothing, with an overall alpha. Setters validate enum values, store the assigned
 * colors and raise a dirty flag. The Color, Color2 and GraphicsBackdropStyle getters first rebuild
 * the alpha-adjusted colors from the assigned ones, so drawing code reads colors with alpha
 * already applied. Equals and GetHashCode look only at the members the current style uses. Clone
 * rebuilds the copy at once, while CopyFrom leaves the rebuild to the next read.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using HatchStyle = System.Drawing.Drawing2D.HatchStyle;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	internal sealed class Backdrop : ICloneable
	{
		/// <summary>
		/// Copies the raw fields, both effective and assigned colors, without going through the
		/// setters, then marks the cache dirty so the next read recomputes from the copied assigned
		/// colors. Bounds, IsInvertedY and the cached graphics style are not copied, and the
		/// picture reference is shared.
		/// </summary>
		public void CopyFrom(Backdrop backdrop)
		{
            m_color = backdrop.m_color;
            m_color2 = backdrop.m_color2;
            m_sourceColor = backdrop.m_sourceColor;
            m_sourceColor2 = backdrop.m_sourceColor2;
            this.gradientType = backdrop.gradientType;
            this.hatchStyle = backdrop.hatchStyle;
            this.style = backdrop.style;
            this.picture = backdrop.picture;
            this.pictureAlignment = backdrop.pictureAlignment;
            this.alpha = backdrop.alpha;
            m_needsToRecalcGraphicsValues = true;
		}

		private GradientType gradientType;
		private HatchStyle hatchStyle;
		private BackdropStyle style;
		private ImageInfo picture;
		private PicturePutStyle pictureAlignment;
		/// <summary>
		/// Opacity from 0 to 255 that is multiplied into both colors when they are rebuilt; 255
		/// leaves the colors exactly as assigned.
		/// </summary>
		private byte alpha;

		/// <summary>
		/// Every other constructor starts from this one: solid white, second color black, no
		/// gradient, alpha 255. It then overwrites only the members its style needs.
		/// </summary>
		public Backdrop()
			: this(BackdropStyle.Solid, Color.White, Color.Black, GradientType.None, HatchStyle.DottedGrid, null,			
				PicturePutStyle.Stretched, 255)
		{
		}

		public Backdrop(Color color) : this()
		{
			Style = BackdropStyle.Solid;
			Color = color;
		}

		public Backdrop(Color color, byte alpha) : this()
		{
			Style = BackdropStyle.Solid;
			Color = color;
			Alpha = alpha;
		}

		public Backdrop(GradientType gradient, Color color, Color color2) : this()
		{
			Style = BackdropStyle.Gradient;
			Color = color;
			Color2 = color2;
			Gradient = gradient;
		}

		public Backdrop(HatchStyle pattern, Color color, Color color2) : this()
		{
			Style = BackdropStyle.Pattern;
			Color = color;
			Color2 = color2;
			Pattern = pattern;
		}

		public Backdrop(ImageInfo picture, PicturePutStyle pictureAlignment) : this()
		{
			Style = BackdropStyle.Picture;
			Picture = picture;
			PictureAlignment = pictureAlignment;
		}

		/// <summary>
		/// m_color and m_color2 hold the colors after alpha is applied, which the getters return.
		/// m_sourceColor and m_sourceColor2 hold the colors as assigned, which every rebuild starts
		/// from.
		/// </summary>
		private Color m_color = Color.White;
		private Color m_color2 = Color.White;
		private Color m_sourceColor = Color.White;
		private Color m_sourceColor2 = Color.White;
		/// <summary>
		/// Starts true so the first read of a color or of GraphicsBackdropStyle computes the cached
		/// values.
		/// </summary>
		private bool m_needsToRecalcGraphicsValues = true;
		private RectangleF m_bounds = RectangleF.Empty;

		/// <summary>
		/// Assigns through the setters, so an undefined enum value throws ArgumentException, and a
		/// Color.Empty argument is ignored and leaves the white field default.
		/// </summary>
		public Backdrop(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern,
			ImageInfo picture, PicturePutStyle pictureAlignment, byte alpha)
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
		/// Uses the alpha-adjusted colors from the getters. Pattern and Picture backdrops count as
		/// transparent only when Style itself is Transparent, and a gradient needs both colors
		/// transparent.
		/// </summary>
		public bool IsTransparent
		{
			get
			{
				return (Style == BackdropStyle.Transparent) ||
					(Style == BackdropStyle.Solid && Color == Color.Transparent) ||
					(Style == BackdropStyle.Gradient && Color == Color.Transparent && Color2 == Color.Transparent);
			}
		}

		public BackdropStyle Style
		{
			get { return this.style; }
			set
			{
				// The check runs before anything is stored, so a rejected value leaves the
				// backdrop unchanged.
				if (!Enum.IsDefined(typeof(BackdropStyle), value))
				{
					throw new ArgumentException("Invalid Style enum value");
				}
				// Assigning the current value keeps the cached colors valid and avoids a rebuild.
				if (this.style != value)
				{
					this.style = value;
					m_needsToRecalcGraphicsValues = true;
				}
			}
		}

		public Color Color
		{
			get
			{
				recalcGraphicsValues();
				return m_color;
			}
			set
			{
				// Empty colors are silently ignored, keeping the previous color.
				if (value.IsEmpty || value.ToString().Length == 0)
				{
					return;
				}
				// Compares against the assigned color, not m_color, because m_color has alpha
				// applied and would differ whenever alpha is below 255. Comparing ARGB also treats
				// a named color and its plain ARGB twin as no change.
				if (m_sourceColor.ToArgb() != value.ToArgb())
				{
					m_color = value;
					m_sourceColor = value;
					m_needsToRecalcGraphicsValues = true;
				}
			}
		}

		public Color Color2
		{
			get
			{
				recalcGraphicsValues();
				return m_color2;
			}
			set
			{
				if (value.IsEmpty || value.ToString().Length == 0)
				{
					return;
				}
				// This uses Color equality rather than ARGB, so a named color and an unnamed color
				// with the same ARGB count as a change and mark the cache dirty.
				if (m_sourceColor2 != value)
				{
					m_color2 = value;
					m_sourceColor2 = value;
					m_needsToRecalcGraphicsValues = true;
				}
			}
		}

		public GradientType Gradient
		{
			get { return this.gradientType; }
			set
			{
				if (!Enum.IsDefined(typeof(GradientType), value))
				{
					throw new ArgumentException("Invalid Gradient enum value");
				}
				if (this.gradientType != value)
				{
					this.gradientType = value;
					m_needsToRecalcGraphicsValues = true;
				}
			}
		}

		public HatchStyle Pattern
		{
			get { return this.hatchStyle; }
			set
			{
				if (!Enum.IsDefined(typeof(HatchStyle), value))
				{
					throw new ArgumentException("Invalid Pattern enum exception");
				}
				if (this.hatchStyle != value)
				{
					this.hatchStyle = value;
					m_needsToRecalcGraphicsValues = true;
				}
			}
		}

		/// <summary>
		/// Not validated, and the dirty flag is left alone because the effective colors do not
		/// depend on the picture.
		/// </summary>
		public ImageInfo Picture
		{
			get
			{
				return this.picture;
			}
			set
			{
				this.picture = value;
			}
		}

		public PicturePutStyle PictureAlignment
		{
			get { return this.pictureAlignment; }
			set
			{
				if (!Enum.IsDefined(typeof(PicturePutStyle), value))
				{
					throw new ArgumentException("Invalid PictureAlignment enum value");
				}
				if (this.pictureAlignment != value)
				{
					this.pictureAlignment = value;
					m_needsToRecalcGraphicsValues = true;
				}
			}
		}

		public byte Alpha
		{
			get { return this.alpha; }
			set
			{
				if (this.alpha != value)
				{
					this.alpha = value;
					m_needsToRecalcGraphicsValues = true;
				}
			}
		}

		/// <summary>
		/// Falls back to the unit rectangle (0, 0, 1, 1) and stores it when FitToRectangle was
		/// never called or was given RectangleF.Empty.
		/// </summary>
		internal RectangleF Bounds
		{
			get
			{
				if (m_bounds == RectangleF.Empty)
				{
					m_bounds = new RectangleF(0, 0, 1, 1);
				}
				return m_bounds;
			}
		}

		private bool isInvertedY;

		internal bool IsInvertedY
		{
            get { return isInvertedY; }
			set { isInvertedY = value; }
		}

		private BackdropStyle graphicsBackdropStyle;

		/// <summary>
		/// The style drawing code should act on: a Solid backdrop whose assigned color is
		/// Color.Transparent is reported as Transparent here while Style stays Solid.
		/// </summary>
		internal BackdropStyle GraphicsBackdropStyle
		{
			get
			{
				recalcGraphicsValues();
				return graphicsBackdropStyle;
			}
		}

		/// <summary>
		/// Stricter than IsTransparent because it checks alpha channels of the adjusted colors. For
		/// example, Alpha 1 on an opaque solid color gives A = 1*255/256 = 0, so the backdrop is
		/// invisible.
		/// </summary>
		internal bool IsInvisible
		{
			get
			{
				return (Style == BackdropStyle.Transparent ||
						Alpha == 0 ||
						(Style == BackdropStyle.Solid && (Color == Color.Empty || Color.A == 0)) ||
						(Style == BackdropStyle.Gradient && (Color == Color.Empty || Color.A == 0) && 
						(Color2 == Color.Empty || Color2.A == 0)) ||
						(Style == BackdropStyle.Pattern && (Color == Color.Empty || Color.A == 0) &&
						(Color2 == Color.Empty || Color2.A == 0)));
			}
		}

		/// <summary>
		/// Anything that is not a Backdrop falls back to object equality, which compares
		/// references.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is Backdrop)
			{
				Backdrop otherBackdrop = (Backdrop)obj;
				bool result = Style.Equals(otherBackdrop.Style);
				// When both styles are Transparent nothing else is compared, so any two
				// transparent backdrops are equal.
				if (result &&
					style != BackdropStyle.Transparent)
				{
					switch (style)
					{
						case BackdropStyle.Solid:
							result = Color.Equals(otherBackdrop.Color);
							break;
						case BackdropStyle.Gradient:
							result = (Color.Equals(otherBackdrop.Color) &&
								Color2.Equals(otherBackdrop.Color2)) && 
								Gradient.Equals(otherBackdrop.Gradient);
							break;
						case BackdropStyle.Pattern:
							result = (Color.Equals(otherBackdrop.Color) &&
								Color2.Equals(otherBackdrop.Color2)) &&
								Pattern.Equals(otherBackdrop.Pattern);
							break;
						case BackdropStyle.Picture:
							result = PictureAlignment.Equals(otherBackdrop.PictureAlignment);
							// A null picture matches only another null picture; otherwise the
							// picture's own Equals decides.
							if(Picture == null)
								result = result && otherBackdrop.Picture == null;
							else
								result = result && Picture.Equals(otherBackdrop.Picture);
							break;
					}

					// Alpha is compared for every non-transparent style, after the style-specific
					// members.
					result = result && Alpha.Equals(otherBackdrop.Alpha);
				}

				return result;
			}
			return base.Equals(obj);
		}

		/// <summary>
		/// XORs the hash codes of the same style-specific members that Equals compares, with Style
		/// and Alpha always included.
		/// </summary>
		public override int GetHashCode()
		{
			int code = Style.GetHashCode() ^ Alpha.GetHashCode();
			switch (Style)
			{
				case BackdropStyle.Solid:
					code = code ^ Color.GetHashCode();
					break;
				case BackdropStyle.Gradient:
					code = code ^ Color.GetHashCode() ^ Color2.GetHashCode() ^ Gradient.GetHashCode();
					break;
				case BackdropStyle.Pattern:
					code = code ^ Color.GetHashCode() ^ Color2.GetHashCode() ^ Pattern.GetHashCode();
					break;
				case BackdropStyle.Picture:
					code = code ^ PictureAlignment.GetHashCode();
					if (Picture != null)
						code = code ^ Picture.GetHashCode();
					break;
			}
			return code;
		}

		private void recalcGraphicsValues()
		{
			if (!m_needsToRecalcGraphicsValues)
			{
				return;
			}

			PrepareEffectiveColors();
		}

		/// <summary>
		/// Clears the flag first, then derives m_color, m_color2 and graphicsBackdropStyle from the
		/// assigned colors, style and alpha. The Transparent branches leave m_color2 as it was, and
		/// the Picture style rewrites neither color.
		/// </summary>
		private void PrepareEffectiveColors()
		{
			m_needsToRecalcGraphicsValues = false;
			if (style == BackdropStyle.Transparent)
			{
				m_color = Color.Transparent;
				graphicsBackdropStyle = BackdropStyle.Transparent;
			}
			else if (style == BackdropStyle.Solid && m_sourceColor == Color.Transparent)
			{
				m_color = Color.Transparent;
				graphicsBackdropStyle = BackdropStyle.Transparent;
			}
			else
			{
				graphicsBackdropStyle = style;
				// Alpha is folded into the assigned colors kept in m_sourceColor and
				// m_sourceColor2, so every rebuild gives the same result. For example, alpha 128
				// on A 255 gives 127 each time.
				Color effectiveColor = GetEffectiveColor(alpha, m_sourceColor);
				Color effectiveColor2 = GetEffectiveColor(alpha, m_sourceColor2);

				if (style == BackdropStyle.Solid)
				{
					m_color = effectiveColor;
				}
				else if (Style == BackdropStyle.Pattern)
				{
					m_color = effectiveColor;
					m_color2 = effectiveColor2;
				}
				else if (style == BackdropStyle.Gradient)
				{
					// In every gradient case m_color and m_color2 end up as the adjusted first and
					// second colors, in that order.
					if (Gradient == GradientType.Center || Gradient == GradientType.Center)
					{
						m_color = (Gradient == GradientType.Center ? effectiveColor : effectiveColor2);
						m_color2 = (Gradient == GradientType.Center ? effectiveColor2 : effectiveColor);
					}
					else
					{
						m_color = effectiveColor;
						m_color2 = effectiveColor2;
					}
				}
			}
		}

		/// <summary>
		/// Only stores the rectangle; the cached colors are not invalidated because they do not
		/// depend on bounds.
		/// </summary>
		public void FitToRectangle(RectangleF rectangle)
		{
			m_bounds = rectangle;
		}

		/// <summary>
		/// Needs at least three points and uses points[0] as the corner and points[2] as the
		/// opposite corner. For example, (10,20) and (50,80) give the rectangle (10, 20, 40, 60).
		/// </summary>
		public void FitToRectangle(PointF[] points)
		{
			RectangleF rect = new RectangleF(points[0],
				new SizeF(points[2]) - new SizeF(points[0]));
			FitToRectangle(rect);
		}

		/// <summary>
		/// Alpha 255 returns the color untouched. Any other value scales the color's own A by
		/// alpha/256 and keeps RGB; for example, alpha 200 on A 255 gives 199.
		/// </summary>
		private static Color GetEffectiveColor(byte alpha, Color color)
		{
			if (alpha == 0xff)
			{
				return color;
			}
			return Color.FromArgb((int)((byte)(alpha * color.A / 256.0f)), color);
		}

		#region ICloneable Members

		/// <summary>
		/// MemberwiseClone makes a shallow copy, so the picture object is shared. The copy is
		/// recomputed at once so its colors and graphics style can be read straight away.
		/// </summary>
		public object Clone()
		{
			Backdrop backdrop = (Backdrop)this.MemberwiseClone();
            if (picture != null)
                backdrop.picture = picture;
			backdrop.m_needsToRecalcGraphicsValues = true;
			backdrop.recalcGraphicsValues();
			return backdrop;
		}

		#endregion
	}
}
