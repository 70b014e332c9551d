using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using HatchStyle = System.Drawing.Drawing2D.HatchStyle;
	using TextMeasure = GrapeCity.QuaveRen.Core.Rendering.Charts.TextMeasurement2;
	/// <summary>
	/// Chart background fill description. The painted colours are lazily recalculated with alpha
	/// applied whenever any setting changes, and EffectiveStyle reports the style that is actually
	/// painted.
	/// </summary>
	internal sealed class Backdrop2 : ICloneable
	{
		#region ===============  CONSTRUCTORS  ===============

		/// <summary>
		/// default constructor
		/// </summary>
		public Backdrop2() : this( 
			BackdropStyle.Solid, 
			Color.White, 
			Color.Black,
			GradientType.None,
			HatchStyle.DottedGrid,
			null,
			PicturePutStyle.Stretched,
			255 )
		{
		}

		/// <summary>
		/// Starts from the defaults and then overrides the style and colour, so any fields not
		/// given keep their default values.
		/// </summary>
		public Backdrop2( Color color ) : this()
		{
			this.Style = BackdropStyle.Solid;
			this.Color = color;
		}

		public Backdrop2( Color color, byte alpha ) : this()
		{
			this.Style = BackdropStyle.Solid;
			this.Color = color;
			this.Alpha = alpha;
		}

		public Backdrop2( GradientType gradient, Color color, Color color2 ) : this()
		{
			this.Style = BackdropStyle.Gradient;
			this.Color = color;
			this.Color2 = color2;
			this.Gradient = gradient;
		}

		public Backdrop2( HatchStyle pattern, Color color, Color color2 ) : this()
		{
			this.Style = BackdropStyle.Pattern;
			this.Color = color;
			this.Color2 = color2;
			this.Pattern = pattern;
		}

		public Backdrop2( ImageInfo picture, PicturePutStyle pictureAlignment ) : this()
		{
			this.Style = BackdropStyle.Picture;
			this.Picture = picture;
			this.PictureAlignment = pictureAlignment;
		}
		#endregion

		#region ===============  MEMBERS  ===============
		private GradientType	gradient;
		private HatchStyle		pattern;
		private BackdropStyle	style;
		private ImageInfo		picture;
		private PicturePutStyle	pictureAlignment;
		private byte			alpha;
		private bool			isLocked;
		private BackdropStyle	paintingStyle;
		private Color		color			= Color.White;
		private Color		color2			= Color.White;
		private Color		paintColor		= Color.White;
		private Color		paintColor2		= Color.White;
		private bool		isColorChanged	= true;

		RectangleF	adornRect = RectangleF.Empty;
		#endregion

		#region ===============  CONSTRUCTORS  ===============
		/// <summary>
		/// Initializes object and the end of its construction
		/// </summary>
		public Backdrop2( BackdropStyle style, Color color, Color color2, GradientType gradient, 
						HatchStyle pattern, ImageInfo picture, PicturePutStyle pictureAlignment, 
						byte alpha )
		{
			Style			= style;
			Color			= color;
			Color2			= color2;
			Gradient		= gradient;
			Pattern			= pattern;
			Picture			= picture;
			PictureAlignment= pictureAlignment;
			// The values are assigned through the properties, so an undefined enum value throws
			// ArgumentException during construction.
			Alpha			= alpha;
		}
		#endregion

		#region ===============  PROPERTIES  ===============
		/// <summary>
		/// Gets a value indicating whether the Backdrop is transparent (meaning invisible).
		/// </summary>
		/// <value><b>true</b> if 
		/// <see cref="Style"/> property is set to
		/// <c>Transparent</c>, or 
		/// <c>Solid</c> and single color is transparent or
		/// <c>Gradient</c> and both colors are transparent;
		/// <b>false</b> otherwise.</value>
		public bool IsTransparent
		{
			// The getters return alpha-adjusted colours, so a colour only becomes
			// Color.Transparent here when it was set that way. Pattern and Picture styles always
			// report false.
			get
			{
				switch( Style )
				{
					case BackdropStyle.Transparent:
					{
						return true;
					}

					case BackdropStyle.Solid:
					{
						return this.Color == Color.Transparent;
					}
				
					case BackdropStyle.Gradient:
					{
						return this.Color == Color.Transparent && this.Color2 == Color.Transparent;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Gets or sets a value that determines the backdrop style.
		/// </summary>
		/// <value>One of the
		/// <see cref="BackdropStyle"/>
		/// class values. The default value is <c>Solid</c>.</value>
		public BackdropStyle Style
		{
			get { return style; }
			set 
			{
				// Undefined enum values are rejected. Setting the value that is already stored
				// does not trigger a recalculation.
				if( !Enum.IsDefined(typeof(BackdropStyle), value) )
					throw new ArgumentException("Invalid Style enum value");

				if( style != value ) 
				{
					style = value; 
					isColorChanged = true; 
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that determines the backdrop color.
		/// </summary>
		/// <value>A value from the
		/// <see cref="System.Drawing.Color"/> structure. The default value is 
		/// <c>White</c>.</value>
		public Color Color
		{
			// Reading the colour first brings it up to date, so callers get the alpha-adjusted
			// value rather than the raw one that was set.
			get { calculateColors(); return this.paintColor; }
			set 
			{
				// Empty colours are ignored, and the previous colour is kept.
				if( value.IsEmpty )
					return;
				
				if( value.ToString().Length == 0 )
					return;

				// ARGB values are compared, so a named colour and an unnamed colour with the same
				// ARGB do not count as a change.
				if( this.color.ToArgb() != value.ToArgb() ) 
				{ 
					this.color = value; 
					isColorChanged = true; 
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that determines the backdrop secondary color. 
		/// This property is used
		/// when the
		/// <see cref="Gradient"/> property is set to a value other than 
		/// <c>None</c> and when any of the
		/// <see cref="Style"/> property is set to a value other than 
		/// <c>Picture</c>.
		/// </summary>
		/// <value>A value from the
		/// <see cref="System.Drawing.Color"/> structure. The default value is 
		/// <c>White</c>.</value>
		public Color Color2
		{
			get { calculateColors(); return this.paintColor2; }
			set 
			{
				if( value.IsEmpty )
					return;
				
				if( value.ToString().Length == 0 )
					return;

				// The whole Color struct is compared here, so a named and an unnamed colour with
				// equal ARGB do count as a change and mark the colours for recalculation.
				if( this.color2 != value ) 
				{ 
					this.color2 = value; 
					isColorChanged = true; 
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that determines gradient to use when the
		/// <see cref="Style"/> property is set to a value other than 
		/// <c>Picture</c>.
		/// </summary>
		/// <value>One of the
		/// <see cref="GradientType"/> class values.
		/// The default value is <c>None</c>.</value>
		public GradientType Gradient
		{
			get { return this.gradient; }
			set 
			{
				if( !Enum.IsDefined(typeof(GradientType), value) )
					throw new ArgumentException("Invalid Gradient enum value");

				if( this.gradient != value ) 
				{ 
					this.gradient = value; 
					isColorChanged = true; 
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that determines hatch patter to use when the
		/// <see cref="Style"/> property is set to a value other than 
		/// <c>Picture</c>.
		/// </summary>
		/// <value>One of the
		/// <see cref="HatchStyle"/> class values.
		/// The default value is <c>DottedGrid</c>.</value>
		public HatchStyle Pattern
		{
			get { return this.pattern; }
			set 
			{
				if( !Enum.IsDefined(typeof(HatchStyle), value) )
					throw new ArgumentException("Invalid Pattern enum exception");

				if( this.pattern != value ) 
				{ 
					this.pattern = value; 
					isColorChanged = true; 
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that determines the background picture to use when the
		/// <see cref="Style"/> property is set to 
		/// <c>Picture</c>.
		/// </summary>
		/// <value>Any <see cref="ImageInfo"/> object or <b>null</b>. The 
		/// default value is <b>null</b>.</value>
		/// <remarks>If this property is <b>null</b> and the <c>Style</c> property is
		/// set to <c>Picture</c> background will not be drawn.</remarks>
		public ImageInfo Picture
		{
			get { return this.picture; }
			set 
			{ 
				this.picture = value; 
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how picture should be put within rectangle when the
		/// <see cref="Style"/> property is set to 
		/// <c>Picture</c> and picture is defined.
		/// </summary>
		/// <value>One of the
		/// <see cref="PicturePutStyle"/> class values.
		/// The default value is <c>Stretched</c>.</value>
		public PicturePutStyle PictureAlignment
		{
			get { return this.pictureAlignment; }
			set 
			{
				if( !Enum.IsDefined(typeof(PicturePutStyle), value) )
					throw new ArgumentException("Invalid PictureAlignment enum value");

				if( this.pictureAlignment != value ) 
				{ 
					this.pictureAlignment = value; 
					isColorChanged = true; 
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the alpha of all colors in the backdrop.
		/// </summary>
		/// <value>0to 255 integer, The default value is 255.</value>
		public byte Alpha
		{
			get { return this.alpha; }
			set 
			{
				if( this.alpha != value ) 
				{ 
					this.alpha = value; 
					isColorChanged = true; 
				}
			}
		}

		/// <summary>
		/// Gets the rectangle the backdrop is fitted to; the unit rectangle if none was set.
		/// </summary>
		internal RectangleF NormalizedBounds
		{
			get
			{ 
				// RectangleF.Empty is the all-zero rectangle, so a zero rectangle fitted
				// explicitly is also replaced. The unit rectangle is then stored and kept.
				if(adornRect == RectangleF.Empty)
					adornRect = new RectangleF(0,0,1,1);
				return adornRect; 
			}
		}

		internal bool IsLocked
		{
			get { return this.isLocked; }
			set { this.isLocked = value; }
		}

		/// <summary>
		/// Gets Backdrop Style that is actually rendered.
		/// </summary>
		internal BackdropStyle EffectiveStyle
		{
			get 
			{ 
				calculateColors();
				return this.paintingStyle; 
			}
		}

		/// <summary>
		/// Gets a value indicating whether the backdrop results in nothing being filled.
		/// </summary>
		internal bool HasNoFill
		{
			// The order matters. A zero alpha means no fill for any style. Picture falls through
			// to false at the style check, and Gradient and Pattern are empty only when both
			// colours are empty or fully clear.
			get
			{
				if( Style == BackdropStyle.Transparent )
					return true;

				if( Alpha == 0 )
					return true;

				if( Style == BackdropStyle.Solid && ( Color == Color.Empty || Color.A == 0 ) )
					return true;

				if( Style != BackdropStyle.Gradient && Style != BackdropStyle.Pattern )
					return false;

				if( Color == Color.Empty || Color.A == 0 )
					return Color2 == Color.Empty || Color2.A == 0;

				return false;
			}
		}

		#endregion

		#region ===============	INTERNAL/PUBLIC METHODS 	===============

		/// <summary>
		/// isLocked and the fitted rectangle are not copied. The raw fields are copied and a
		/// recalculation is forced, so colours derive from this object's own update.
		/// </summary>
		public void CopyFrom( Backdrop2 backdrop )
		{
			this.color = backdrop.color;
			this.color2 = backdrop.color2;
			this.gradient = backdrop.gradient;
			this.pattern = backdrop.pattern;
			this.style = backdrop.style;
			this.picture = backdrop.picture;
			this.pictureAlignment = backdrop.pictureAlignment;
			this.alpha = backdrop.alpha;
			this.isColorChanged = true;
		}

		public override bool Equals(object obj)
		{
			Backdrop2	b = obj as Backdrop2;

			// A non-Backdrop2 argument, including null, falls back to object equality, which is
			// false here.
			if( b == null )
				return base.Equals(obj);

			bool equal = this.Style.Equals( b.Style );

			// Two Transparent backdrops are equal whatever their colours or alpha. For every other
			// style, alpha is compared at the end.
			if( !equal || this.style == BackdropStyle.Transparent )
				return equal;

			switch( this.style )
			{
				// Only the fields that the style actually paints take part, so differing Color2
				// values on two Solid backdrops still compare equal.
				case BackdropStyle.Solid:
					equal = this.Color.Equals( b.Color );
					break;

				case BackdropStyle.Gradient :
					equal = this.Color.Equals( b.Color ) && this.Color2.Equals( b.Color2 ) && this.Gradient.Equals( b.Gradient );
					break;

				case BackdropStyle.Pattern :
					equal = this.Color.Equals( b.Color ) && this.Color2.Equals( b.Color2 ) && this.Pattern.Equals( b.Pattern );
					break;

				case BackdropStyle.Picture:
					equal = this.PictureAlignment.Equals( b.PictureAlignment ) &&
						( this.Picture == null ? b.Picture == null : this.Picture.Equals( b.Picture ) );
					break;
			}

			return equal && this.Alpha.Equals( b.Alpha );
		}

		public override int GetHashCode()
		{
			int	ret;

			// Each branch hashes the same fields that Equals compares for that style, so equal
			// backdrops hash alike.
			switch( this.Style )
			{
				case BackdropStyle.Solid:
					ret = this.Style.GetHashCode() ^ this.Alpha.GetHashCode() ^ this.Color.GetHashCode();
					break;
				case BackdropStyle.Gradient:
					ret = this.Style.GetHashCode() ^ this.Alpha.GetHashCode() ^ this.Color.GetHashCode() ^ this.Color2.GetHashCode()
						^ this.Gradient.GetHashCode();
					break;
				case BackdropStyle.Pattern:
					ret = this.Style.GetHashCode() ^ this.Alpha.GetHashCode() ^ this.Color.GetHashCode() ^ this.Color2.GetHashCode()
						^ this.Pattern.GetHashCode();
					break;
				case BackdropStyle.Picture:
					ret = this.Style.GetHashCode() ^ this.Alpha.GetHashCode() ^ this.PictureAlignment.GetHashCode();
					// A null picture adds nothing to the hash, matching Equals, where two null
					// pictures are equal.
					if( this.Picture != null )
						ret ^= this.Picture.GetHashCode();
					break;
				default:
					ret = this.Style.GetHashCode() ^ this.Alpha.GetHashCode();
					break;
			}

			return ret;
		}
		#endregion

		#region ===============	HELPING METHODS 	===============

		private void calculateColors()
		{
			if( !isColorChanged )
				return;

			updateColors();
		}

		/// <summary>
		/// Recalculates the painted colours with the alpha applied, and decides
		/// paintingStyle. A Transparent style, or a Solid style whose colour is Color.Transparent,
		/// paints as Transparent and skips the alpha step.
		/// </summary>
		private void updateColors()
		{
			// The flag is cleared first so that the Color and Color2 getters, which call
			// calculateColors, do not re-enter this method.
			isColorChanged = false;
			paintColor = color;
			paintColor2 = color2;

			switch( this.style )
			{
				case BackdropStyle.Transparent:
					paintColor = Color.Transparent;
					paintingStyle = BackdropStyle.Transparent;
					return;

				case BackdropStyle.Solid:
					if( this.style == BackdropStyle.Solid && color == Color.Transparent )
					{
						paintColor = Color.Transparent;
						paintingStyle = BackdropStyle.Transparent;
						return;
					}
					break;
			}

			paintingStyle = this.style;
			Color cl1 = BackdropAlpha( alpha, color );
			Color cl2 = BackdropAlpha( alpha, color2 );

			switch( this.paintingStyle )
			{
				case BackdropStyle.Solid:
					this.paintColor = cl1;
					break;

				case BackdropStyle.Pattern:
					this.paintColor = cl1;
					this.paintColor2 = cl2;
					break;

				default:
					if( this.paintingStyle == BackdropStyle.Gradient )
					{
						// Both arms pick cl1 for the first colour and cl2 for the second, which is
						// the same result as the else branch.
						if( Gradient == GradientType.Center )
						{
							this.paintColor  = Gradient == GradientType.Center ? cl1 : cl2;
							this.paintColor2 = Gradient == GradientType.Center ? cl2 : cl1;
						}
						else
						{
							this.paintColor = cl1;
							this.paintColor2 = cl2;
						}
					}
					break;
			}

		}

		public void FitToRectangle( RectangleF rectangle )
		{
			this.adornRect = rectangle;
		}

		/// <summary>
		/// Fits the backdrop to the rectangle spanned by the first and the third point.
		/// </summary>
		/// <param name="points">Array of points defining adorn area.</param>
		public void FitToRectangle( PointF[] points )
		{
			// At least three points are needed. Only the first and third are used, as opposite
			// corners. For example, (10,20) and (50,80) give a rectangle at 10,20 with size 40x60.
			RectangleF	rect = new RectangleF( points[0], new SizeF( points[2] ) - new SizeF( points[0] ) );

			FitToRectangle(rect);
		}

		private static Color BackdropAlpha( byte alpha, Color color )
		{
			// Alpha 255 returns the colour untouched. Any other value scales the colour's own
			// alpha and divides by 256. For example, alpha 128 on A=255 gives 128*255/256 = 127.5,
			// truncated to 127, and alpha 0 gives 0.
			return alpha == 0xff ? color : Color.FromArgb( (byte)( alpha * color.A / 256f ), color );
		}

		#endregion

		#region ===============	ICloneable Members 	===============

		/// <summary>
		/// Creates a new <see cref="Backdrop2"/> that is a deep copy of this backdrop.
		/// </summary>
		/// <returns>A new object that is a deep copy of this instance.</returns>
		public object Clone()
		{
			// MemberwiseClone shares the picture reference with the source rather than copying the
			// image.
			Backdrop2	c = (Backdrop2)this.MemberwiseClone();

			if( this.picture != null )
				c.picture = this.picture;

			// Forcing a recalculation makes the copy's effective style and colours current
			// straight away.
			c.isColorChanged = true;
			c.calculateColors();

			return c;
		}

		#endregion
	}


	/// <summary>
	/// Represents the absrtact base class for all canvas implementations.
	/// </summary>
	internal abstract class PrimitiveRenderer
	{
		private RectangleF? clipBounds = null;

		#region abstract section

		protected abstract void PopAllClipBounds();
		protected abstract void OnFitBoundsChanged( RectangleF rect );

		internal abstract void DrawPolyLine( StrokeStyle pen, PointF[] polyline, bool isClosed, bool isCentered );

		public abstract void FillPolygon( FillStyle2 fillStyle, PointF[] polygon );
		public abstract void FillAndDrawPath( FillStyle2 fillStyle, StrokeStyle pen, GrapeCity.QuaveRen.Drawing.PathEx path );

		public abstract void DrawRectangle( StrokeStyle pen, RectangleF bounds, bool isCentered );
		public abstract void FillRectangle( FillStyle2 fillStyle, RectangleF bounds );

		/// <summary>
		/// AA mode updated.
		/// </summary>
		public abstract void PushAAMode( AntiAliasMode mode );
		/// <summary>
		/// AA mode updated.
		/// </summary>
		public abstract void PopAAMode();

		public abstract TextLayout2 MeasureTextEx( string text, PointF anchorPoint, TextStyle2 textStyle );
		public abstract void DrawText( string text, TextStyle2 style, PointF anchorPoint );

		internal abstract void Flush();

		internal abstract void GetClipRegion( out GrapeCity.QuaveRen.Drawing.RegionEx region, out RectangleF bounds );

		#endregion

		internal RectangleF? FitBounds
		{
			get
			{
				return clipBounds;
			}
			set
			{
				// Assigning the current value again does nothing. Otherwise any active clip is
				// popped before the new bounds are applied, and assigning null only pops the clip.
				var oldClip = clipBounds;
				if( oldClip==value )
					return;

				if( clipBounds!=null )
				{
					// Pop old clip bounds
					PopAllClipBounds();
				}

				if( value!=null )
				{
					OnFitBoundsChanged( value.Value );
				}

				clipBounds = value;
			}
		}

		public TextMeasure MeasureText( string text, PointF anchorPoint, TextStyle2 textStyle )
		{
			TextLayout2 layout = MeasureTextEx( text, anchorPoint, textStyle );
			// The layout's text polygon is reduced to its bounding rectangle, and the layout's own
			// text rectangle is passed along unchanged.
			return new TextMeasure( GeometryUtils.GetPolygonBounds( layout.TextBounds ), layout.TextRectangle );
		}
	}

	/// <summary>
	/// Represents encapsulated FormulaOne's FillStyle.
	/// </summary>
	sealed class FillStyle2
	{
		/// <summary>
		/// Fill style type.
		/// </summary>
		public readonly FillStyleType FillType;

		/// <summary>
		/// Fill style data if fill type is <see cref="FillStyleType.FromFillStyle"/>.
		/// </summary>
		public readonly Backdrop2 Backdrop;

		/// <summary>
		/// Transform data if fill type is <see cref="FillStyleType.FromFillStyle"/>.
		/// </summary>
		public readonly System.Numerics.Matrix3x2? Transform;

		/// <summary>
		/// Color 1 if fill type is <see cref="FillStyleType.LinearBrush"/>.
		/// </summary>
		public readonly Color Color1;

		/// <summary>
		/// Color 2 if fill type is <see cref="FillStyleType.LinearBrush"/>.
		/// </summary>
		public readonly Color Color2;

		/// <summary>
		/// Point 1 if fill type is <see cref="FillStyleType.LinearBrush"/>.
		/// </summary>
		public readonly PointF Point1;

		/// <summary>
		/// Point 2 if fill type is <see cref="FillStyleType.LinearBrush"/>.
		/// </summary>
		public readonly PointF Point2;

		/// <summary>
		/// Blend data if fill type is <see cref="FillStyleType.LinearBrush"/> or <see cref="FillStyleType.PathGradientBrush"/>.
		/// </summary>
		public readonly GrapeCity.QuaveRen.Drawing.BlendEx Blend;

		/// <summary>
		/// Path data if fill type is <see cref="FillStyleType.PathGradientBrush"/>.
		/// </summary>
		public readonly GrapeCity.QuaveRen.Drawing.PathEx Path;

		/// <summary>
		/// Center point data if fill type is <see cref="FillStyleType.PathGradientBrush"/>.
		/// </summary>
		public readonly PointF CenterPoint;

		/// <summary>
		/// Center color data if fill type is <see cref="FillStyleType.PathGradientBrush"/>.
		/// </summary>
		public readonly Color CenterColor;

		/// <summary>
		/// Surrounding color data if fill type is <see cref="FillStyleType.PathGradientBrush"/>.
		/// </summary>
		public readonly Color SurroundingColor;

		/// <summary>
		/// Constructor for <see cref="FillStyleType.FromFillStyle"/> type.
		/// </summary>
		public FillStyle2( Backdrop2 backdrop, System.Numerics.Matrix3x2? transform )
		{
			// Only the Backdrop and Transform fields are meaningful for this fill type. The other
			// fields keep their defaults.
			this.FillType = FillStyleType.FromFillStyle;
			this.Backdrop = backdrop;
			this.Transform = transform;
		}

		/// <summary>
		/// Constructor for <see cref="FillStyleType.PathGradientBrush"/> type.
		/// </summary>
		public FillStyle2( GrapeCity.QuaveRen.Drawing.PathEx path, PointF centerPoint, Color centerColor, Color surroundingColor, GrapeCity.QuaveRen.Drawing.BlendEx blend )
		{
			// The Transform field stays null for path gradients, because this constructor does not
			// take one.
			this.FillType = FillStyleType.PathGradientBrush;
			this.Path = path;
			this.CenterPoint = centerPoint;
			this.CenterColor = centerColor;
			this.SurroundingColor = surroundingColor;
			this.Blend = blend;
		}

		/// <summary>
		/// Constructor for <see cref="FillStyleType.LinearBrush"/> type.
		/// </summary>
		public FillStyle2( Color color1, Color color2, PointF point1, PointF point2, GrapeCity.QuaveRen.Drawing.BlendEx blend, System.Numerics.Matrix3x2? transform )
		{
			this.FillType = FillStyleType.LinearBrush;
			this.Color1 = color1;
			this.Color2 = color2;
			this.Point1 = point1;
			this.Point2 = point2;
			this.Blend = blend;
			this.Transform = transform;
		}
	}
}
