using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.Styling;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
    /// <summary>
    /// Specifies the style of filling.
    /// </summary>
    /// <seealso cref="Backdrop"/>
    [Serializable]
    [TypeConverter(typeof(Backdrop.Converter))]
    [Editor("GrapeCity.QuaveRen.Chart.Win.Editors.StyleEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
    public partial class Backdrop : DrawCustomizableItem, IDisposable
    {
        #region Fields

        private BackdropStyle style;
        private Color color1 = Color.White;
        private Color color2 = Color.Black;
        private GradientType gradientType;
        private HatchStyle hatchStyle;
        private Image picture;
        private PicturePutStyle pictureAlignment;
        private byte alpha;
        private bool isInvertedY;

        private bool needsToRecalcGraphicsValues = true;
        private BackdropStyle graphicsBackdropStyle;
        private Color graphicsColor1;
        private Color graphicsColor2;

        [NonSerialized]
        private ColorBlend graphicsColorBlend;
        private Image graphicsPicture;
        private RectangleF bounds = RectangleF.Empty;

        [NonSerialized]
        private BackdropElement _cachedSensitivePropertiesGroup;
        [NonSerialized]
        private int coordinationID;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets the background style.
        /// </summary>
        /// <value>The style.</value>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(BackdropStyle), "Solid")]
        public BackdropStyle Style
        {
            get { return style; }
            set
            {
                if (!Enum.IsDefined(typeof(BackdropStyle), value))
                {
                    throw new InvalidEnumArgumentException(StringTable.GetString(38091), (int)value, typeof(BackdropStyle));
                }
                if (style != value)
                {
                    style = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        /// <value>The color.</value>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Color), "White")]
        public Color Color
        {
            get { return color1; }
            set
            {
                // Empty colors are ignored rather than stored, so the previous color stays.
                if (value.IsEmpty || value.ToString().Length == 0)
                {
                    return;
                }
                // Color compares by ARGB value, so a named color and the same ARGB value given
                // numerically count as unchanged. Color2 uses Color equality, which also compares
                // names, so the same switch does raise a change notification for Color2.
                if (color1.ToArgb() != value.ToArgb())
                {
                    color1 = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the secondary background color.
        /// </summary>
        /// <value>The secondary color.</value>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Color), "Black")]
        public Color Color2
        {
            get { return color2; }
            set
            {
                if (value.IsEmpty || value.ToString().Length == 0)
                {
                    return;
                }
                if (color2 != value)
                {
                    color2 = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the gradient direction.
        /// </summary>
        /// <value>The gradient direction.</value>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(GradientType), "Vertical")]
        [Editor("GrapeCity.QuaveRen.Chart.Win.Editors.GradientEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
        public GradientType Gradient
        {
            get { return gradientType; }
            set
            {
                if (!Enum.IsDefined(typeof(GradientType), value))
                {
                    throw new InvalidEnumArgumentException(
                        StringTable.GetString(38093), (int)value, typeof(GradientType));
                }
                if (gradientType != value)
                {
                    gradientType = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the background pattern.
        /// </summary>
        /// <value>The pattern.</value>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(HatchStyle), "DottedGrid")]
        [Editor("GrapeCity.QuaveRen.Chart.Win.Editors.PatternEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
        public HatchStyle Pattern
        {
            get { return hatchStyle; }
            set
            {
                if (!Enum.IsDefined(typeof(HatchStyle), value))
                {
                    throw new InvalidEnumArgumentException(
                        StringTable.GetString(38100), (int)value, typeof(HatchStyle));
                }
                if (hatchStyle != value)
                {
                    hatchStyle = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>The image.</value>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(null)]
        [XmlIgnore]
        public Image Picture
        {
            get { return picture; }
            // There is no equality check, so assigning the same image still notifies and forces a
            // recalculation. The previous image is not disposed.
            set
            {
                picture = value;
                NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Gets or sets the picture alignment.
        /// </summary>
        /// <value>The picture alignment.</value>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(PicturePutStyle), "Stretched")]
        public PicturePutStyle PictureAlignment
        {
            get { return pictureAlignment; }
            set
            {
                if (!Enum.IsDefined(typeof(PicturePutStyle), value))
                {
                    throw new InvalidEnumArgumentException(StringTable.GetString(38108), (int)value, typeof(PicturePutStyle));
                }
                if (pictureAlignment != value)
                {
                    pictureAlignment = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the alpha.
        /// </summary>
        /// <value>The alpha.</value>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue((byte)255)]
        public byte Alpha
        {
            get { return alpha; }
            set
            {
                // Any byte value is accepted. 255 means fully opaque and skips all alpha
                // adjustment in the recalculation.
                if (alpha == value)
                {
                    return;
                }
                alpha = value;
                NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Returns the area the picture is drawn into. It starts from the rectangle passed to
        /// FitToRectangle, or from the unit rectangle (0,0,1,1) if none was set. For Stretched
        /// alignment, or when there is no picture, that rectangle is returned as it is. For every
        /// other alignment the result takes the picture's own pixel size and is offset inside the
        /// bounds.
        /// </summary>
        internal RectangleF PictureBounds
        {
            get
            {
                // A RectangleF.Empty value is replaced with the unit rectangle and stored back
                // into bounds, so later calls also see the unit rectangle.
                if (bounds == RectangleF.Empty)
                {
                    bounds = new RectangleF(0, 0, 1, 1);
                }
                if (style == BackdropStyle.Picture && Picture != null)
                {
                    PointF zeroPoint = bounds.Location;
                    float width = Picture.Width;
                    float height = Picture.Height;
                    switch (PictureAlignment)
                    {
                        case PicturePutStyle.Stretched:
                            return bounds;
                        case PicturePutStyle.Tiled:
                            // Tiled anchors the image at the far Y edge. For example, bounds
                            // height 100 and image height 30 give Y + 70.
                            zeroPoint.Y += bounds.Height - height;
                            break;
                        case PicturePutStyle.Centered:
                            // Centered splits the slack evenly on both axes. For example, bounds
                            // 200x100 with a 50x40 image gives an offset of (75, 30). A picture
                            // larger than the bounds gives negative offsets.
                            zeroPoint.X += (bounds.Width - width) / 2f;
                            zeroPoint.Y += (bounds.Height - height) / 2f;
                            break;
                        case PicturePutStyle.Top:
                            zeroPoint.X += (bounds.Width - width) / 2f;
                            // Top and Bottom depend on the Y direction. Without inversion, Top
                            // stays at the origin Y and Bottom moves by height - imageHeight. With
                            // inversion, the two swap.
                            if (isInvertedY)
                            {
                                zeroPoint.Y += bounds.Height - height;
                            }
                            break;
                        case PicturePutStyle.Bottom:
                            zeroPoint.X += (bounds.Width - width) / 2f;
                            if (!isInvertedY)
                            {
                                zeroPoint.Y += bounds.Height - height;
                            }
                            break;
                        case PicturePutStyle.Left:
                            // Left keeps the origin X and centers vertically. Right moves X by the
                            // full width slack and centers vertically.
                            zeroPoint.Y += (bounds.Height - height) / 2f;
                            break;
                        case PicturePutStyle.Right:
                            zeroPoint.X += bounds.Width - width;
                            zeroPoint.Y += (bounds.Height - height) / 2f;
                            break;
                    }
                    return new RectangleF(zeroPoint.X, zeroPoint.Y, width, height);
                }
                return bounds;
            }
        }

        internal ColorBlend GradientBlend
        {
            get
            {
                // The blend is built lazily from the derived colors, with 0 mapped to
                // GraphicsColor1 and 1 mapped to GraphicsColor2. Any property change drops it, so
                // it is rebuilt from the new colors.
                if (graphicsColorBlend == null)
                {
                    graphicsColorBlend = new ColorBlend(2);
                    graphicsColorBlend.Colors = new Color[] { GraphicsColor1, GraphicsColor2 };
                    graphicsColorBlend.Positions = new float[] { 0, 1 };
                }
                return graphicsColorBlend;
            }
            set
            {
                graphicsColorBlend = value;
            }
        }

        internal bool InvertedY
        {
            get
            {
                return isInvertedY;
            }
            set
            {
                isInvertedY = value;
            }
        }

        internal BackdropStyle GraphicsBackdropStyle
        {
            get
            {
                RecalcGraphicsValues();
                return graphicsBackdropStyle;
            }
        }

        internal Color GraphicsColor1
        {
            get
            {
                RecalcGraphicsValues();
                return graphicsColor1;
            }
            set
            {
                graphicsColor1 = value;
            }
        }

        internal Color GraphicsColor2
        {
            get
            {
                RecalcGraphicsValues();
                return graphicsColor2;
            }
            set
            {
                graphicsColor2 = value;
            }
        }

        internal Image GraphicsPicture
        {
            get
            {
                RecalcGraphicsValues();
                return graphicsPicture;
            }
        }

        /// <summary>
        /// This test is stricter than HasTransparency. It is true only when nothing visible would
        /// be drawn: the Transparent style, Alpha 0, or every color in use being empty or having
        /// alpha 0. A Picture fill is never reported as transparent unless its Alpha is 0.
        /// </summary>
        internal bool IsTransparentFill
        {
            get
            {
                if (Style == BackdropStyle.Transparent || Alpha == 0)
                {
                    return true;
                }
                if (Style == BackdropStyle.Solid && (Color == Color.Empty || Color.A == 0))
                {
                    return true;
                }
                // For Gradient and Pattern, both colors must be invisible for the fill to count as
                // transparent.
                if ((Style == BackdropStyle.Gradient || Style == BackdropStyle.Pattern) && (Color == Color.Empty || Color.A == 0))
                {
                    return Color2 == Color.Empty || Color2.A == 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Обязательно вызывается перед каждой отрисовкой - считает графические происзводные
        /// Отключается ответственность от пользователя вычислять производные кода они не нужны
        /// </summary>
        private void RecalcGraphicsValues()
        {
            // The derived graphics values are recomputed only after NotifyOnAnyPropertyChange has
            // set the flag. Writes to private fields that skip the setters, such as those in
            // Serialize when loading, leave old derived values in place.
            if (!needsToRecalcGraphicsValues)
            {
                return;
            }
            RecalcGraphicsValuesCommon();
        }

        /// <summary>
        /// Полный подсчёт значений производных
        /// </summary>
        private void RecalcGraphicsValuesCommon()
        {
            // The flag is cleared before any branch returns, so every early exit below still
            // counts as a finished recalculation. Fields that an early exit does not assign keep
            // whatever a previous pass left in them.
            needsToRecalcGraphicsValues = false;
            if (style == BackdropStyle.Transparent)
            {
                graphicsColor1 = Color.Transparent;
                graphicsBackdropStyle = BackdropStyle.Transparent;
                return;
            }
            // A Solid fill whose color equals Color.Transparent is drawn as Transparent.
            // graphicsColor1 is not touched here. The comparison uses Color equality, so it
            // matches only a value that compares equal to Color.Transparent, not just any color
            // whose alpha is zero.
            if (style == BackdropStyle.Solid && Color == Color.Transparent)
            {
                graphicsBackdropStyle = BackdropStyle.Transparent;
                return;
            }
            graphicsBackdropStyle = style;
            // Both colors are adjusted once, up front. Solid reads only the first, while Pattern
            // and Gradient read both.
            Color actualColor = AlphaOnTopOfColor(alpha, Color);
            Color actualColor2 = AlphaOnTopOfColor(alpha, Color2);

            if (style == BackdropStyle.Solid)
            {
                graphicsColor1 = actualColor;
                return;
            }
            if (Style == BackdropStyle.Pattern)
            {
                graphicsColor1 = actualColor;
                graphicsColor2 = actualColor2;
                return;
            }
            if (style == BackdropStyle.Gradient)
            {
                // For FromCenter and FromCorner the two colors are swapped against each other:
                // FromCenter keeps Color first and Color2 second, and FromCorner puts Color2
                // first. Every other gradient direction uses the colors in the order they were
                // set.
                if (Gradient == GradientType.FromCenter || Gradient == GradientType.FromCorner)
                {
                    graphicsColor1 = Gradient == GradientType.FromCenter ? actualColor : actualColor2;
                    graphicsColor2 = Gradient == GradientType.FromCenter ? actualColor2 : actualColor;
                }
                else
                {
                    graphicsColor1 = actualColor;
                    graphicsColor2 = actualColor2;
                }
                return;
            }
            if (style == BackdropStyle.Picture)
            {
                if (Picture != null)
                {
                    // When Alpha is below 255, the picture is redrawn into a new 32bpp ARGB bitmap
                    // with a color matrix that scales only the alpha channel by Alpha/255. The
                    // source Picture itself is never modified. The three destination points give
                    // the top-left, top-right and bottom-left corners of an unscaled copy.
                    if (Alpha != 255)
                    {
                        ColorMatrix cm = new ColorMatrix();
                        cm[3, 3] = Alpha / 255.0f;
                        ImageAttributes ia = new ImageAttributes();
                        ia.SetColorMatrices(cm, cm, ColorMatrixFlag.Default);
                        // Each recalculation with Alpha below 255 creates a new bitmap and
                        // replaces graphicsPicture with it. The previous bitmap is not disposed
                        // here.
                        Bitmap newBitmap = new Bitmap(Picture.Width, Picture.Height, PixelFormat.Format32bppArgb);
                        System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newBitmap);
                        Point[] points = new Point[] {
                            new Point(0,0),
                            new Point(newBitmap.Width,0),
                            new Point(0,newBitmap.Height)
                        };
                        g.DrawImage(Picture, points, new Rectangle(0, 0, newBitmap.Width, newBitmap.Height), GraphicsUnit.Pixel, ia);
                        g.Dispose();
                        graphicsPicture = newBitmap;
                    }
                    else
                    {
                        // The derived picture is the same object as Picture here, so Dispose below
                        // can dispose one image through both fields.
                        graphicsPicture = Picture;
                    }

                }
                else
                {
                    // A Picture style with no image is drawn as Transparent.
                    graphicsPicture = null;
                    graphicsBackdropStyle = BackdropStyle.Transparent;
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Determines whether backdrop contains any transparency.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if transparency is present; otherwise, <see langword="false"/>.
        /// </value>
        public bool HasTransparency
        {
            get
            {
                // Any partial transparency counts here, including any Alpha below 255 and any
                // color alpha below 255.
                if (Style == BackdropStyle.Transparent || Alpha < 255)
                {
                    return true;
                }
                switch (Style)
                {
                    case BackdropStyle.Solid:
                        return Color == Color.Empty || Color.A < 255;
                    case BackdropStyle.Gradient:
                    case BackdropStyle.Pattern:
                        return Color == Color.Empty || Color.A < 255 || Color2 == Color.Empty || Color2.A < 255;
                    case BackdropStyle.Picture:
                        // For a picture, only pixel formats that carry an alpha channel are
                        // reported. The pixel values themselves are not examined.
                        return Picture != null && (Picture.PixelFormat == PixelFormat.Format16bppArgb1555 || Picture.PixelFormat == PixelFormat.Format32bppArgb || Picture.PixelFormat == PixelFormat.Format64bppArgb);
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Copies the properties from the specified backdrop to this object.
        /// </summary>
        /// <param name="backdrop">Backdrop specifying properties to copy.</param>
        public void CopyFrom(Backdrop backdrop)
        {
            // Copies the user-facing settings only. bounds, InvertedY and the render cache are
            // left as they are; the cached blend is dropped by the notification below. The
            // picture reference is shared with the source, not cloned, so disposing either
            // backdrop affects the other.
            color1 = backdrop.color1;
            color2 = backdrop.color2;
            gradientType = backdrop.gradientType;
            hatchStyle = backdrop.hatchStyle;
            style = backdrop.style;
            picture = backdrop.picture;
            pictureAlignment = backdrop.pictureAlignment;
            alpha = backdrop.alpha;
            // A single notification after all fields are assigned marks the derived values stale
            // once.
            NotifyOnAnyPropertyChange(false);
        }


        /// <summary>
        /// Serializes the specified info.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="isLoading">if set to <see langword="true"/> loads data.</param>
        public void Serialize(SerializationInfo info, bool isLoading)
        {
            // Loading writes the fields directly, without the setters' checks or notifications.
            // Enum values are not validated, and empty colors are accepted.
            if (isLoading)
            {
                color1 = (Color)info.GetValue(StringTable.GetString(38131), typeof(Color));
                color2 = (Color)info.GetValue(StringTable.GetString(38133), typeof(Color));
                gradientType = (GradientType)info.GetValue(StringTable.GetString(38142), typeof(GradientType));
                hatchStyle = (HatchStyle)info.GetValue(StringTable.GetString(37897), typeof(HatchStyle));
                style = (BackdropStyle)info.GetValue(StringTable.GetString(37910), typeof(BackdropStyle));
                picture = (Image)info.GetValue(StringTable.GetString(37920), typeof(Image));
                pictureAlignment = (PicturePutStyle)info.GetValue(StringTable.GetString(37928), typeof(PicturePutStyle));
                alpha = (byte)info.GetValue(StringTable.GetString(37951), typeof(byte));
            }
            else
            {
                // The save keys and their order match the load branch. Renaming one side without
                // the other breaks round-tripping.
                info.AddValue(StringTable.GetString(38131), color1);
                info.AddValue(StringTable.GetString(38133), color2);
                info.AddValue(StringTable.GetString(38142), gradientType);
                info.AddValue(StringTable.GetString(37897), hatchStyle);
                info.AddValue(StringTable.GetString(37910), style);
                info.AddValue(StringTable.GetString(37920), picture);
                info.AddValue(StringTable.GetString(37928), pictureAlignment);
                info.AddValue(StringTable.GetString(37951), alpha);
            }
        }

        #endregion Methods

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class.
        /// </summary>
        public Backdrop()
            : this(BackdropStyle.Solid, Color.White, Color.Black, GradientType.Vertical, HatchStyle.DottedGrid, null, PicturePutStyle.Stretched)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class.
        /// </summary>
        /// <param name="antiAliasMode">The anti alias mode.</param>
        public Backdrop(AntiAliasMode antiAliasMode)
            : this(BackdropStyle.Solid, Color.White, Color.Black, GradientType.Vertical, HatchStyle.DottedGrid, null, PicturePutStyle.Stretched, antiAliasMode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class,
        /// using a color to fill the background.
        /// </summary>
        /// <param name="color">The color.</param>
        public Backdrop(Color color)
            : this()
        {
            // Style is assigned although this() already sets Solid, so the constructor stays
            // correct if the default changes. An empty color is ignored and leaves White.
            Style = BackdropStyle.Solid;
            Color = color;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class,
        /// using a color, and an anti alias mode.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="antiAliasMode">The anti alias mode.</param>
        public Backdrop(Color color, AntiAliasMode antiAliasMode)
            : this(antiAliasMode)
        {
            Style = BackdropStyle.Solid;
            Color = color;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class,
        /// using a color and alpha for filling the background.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="alpha">The alpha.</param>
        public Backdrop(Color color, byte alpha)
            : this()
        {
            Style = BackdropStyle.Solid;
            Color = color;
            Alpha = alpha;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class,
        /// using a color, alpha, and an anti alias mode to fill the background.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="alpha">The alpha.</param>
        /// <param name="antiAliasMode">The anti alias mode.</param>
        public Backdrop(Color color, byte alpha, AntiAliasMode antiAliasMode)
            : this(antiAliasMode)
        {
            Style = BackdropStyle.Solid;
            Color = color;
            Alpha = alpha;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class
        /// using a color for the gradient fill.
        /// </summary>
        /// <param name="gradient">The gradient.</param>
        /// <param name="color">The color.</param>
        /// <param name="color2">The color2.</param>
        public Backdrop(GradientType gradient, Color color, Color color2)
            : this()
        {
            Style = BackdropStyle.Gradient;
            Color = color;
            Color2 = color2;
            Gradient = gradient;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class,
        /// using a color for the gradient fill.
        /// </summary>
        /// <param name="gradient">The gradient.</param>
        /// <param name="color">The color.</param>
        /// <param name="color2">The color2.</param>
        /// <param name="antiAliasMode">The anti alias mode.</param>
	    public Backdrop(GradientType gradient, Color color, Color color2, AntiAliasMode antiAliasMode)
            : this(antiAliasMode)
        {
            Style = BackdropStyle.Gradient;
            Color = color;
            Color2 = color2;
            Gradient = gradient;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class,
        /// using a pattern style aspect fill with the colors.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        /// <param name="color">The color.</param>
        /// <param name="color2">The color2.</param>
        public Backdrop(HatchStyle pattern, Color color, Color color2)
            : this()
        {
            Style = BackdropStyle.Pattern;
            Color = color;
            Color2 = color2;
            Pattern = pattern;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class,
        /// using a pattern additionaly with an anti alias mode.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        /// <param name="color">The color.</param>
        /// <param name="color2">The color2.</param>
        /// <param name="antiAliasMode">The anti alias mode.</param>
        public Backdrop(HatchStyle pattern, Color color, Color color2, AntiAliasMode antiAliasMode)
            : this(antiAliasMode)
        {
            Style = BackdropStyle.Pattern;
            Color = color;
            Color2 = color2;
            Pattern = pattern;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class,
        /// using an image to fill the background.
        /// </summary>
        /// <param name="picture">The picture.</param>
        /// <param name="pictureAlignment">The picture alignment.</param>
        public Backdrop(Image picture, PicturePutStyle pictureAlignment)
            : this()
        {
            Style = BackdropStyle.Picture;
            Picture = picture;
            PictureAlignment = pictureAlignment;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class,
        /// using an image additionally with an anti alias mode.
        /// </summary>
        /// <param name="picture">The picture.</param>
        /// <param name="pictureAlignment">The picture alignment.</param>
        /// <param name="antiAliasMode">The anti alias mode.</param>
        public Backdrop(Image picture, PicturePutStyle pictureAlignment, AntiAliasMode antiAliasMode)
            : this(antiAliasMode)
        {
            Style = BackdropStyle.Picture;
            Picture = picture;
            PictureAlignment = pictureAlignment;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class.
        /// </summary>
        /// <param name="style">The background style.</param>
        /// <param name="color">The color.</param>
        /// <param name="color2">The second color.</param>
        /// <param name="gradient">The gradient.</param>
        /// <param name="pattern">The pattern.</param>
        /// <param name="picture">The image.</param>
        /// <param name="pictureAlignment">The picture alignment.</param>
        public Backdrop(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment)
            : this(style, color, color2, gradient, pattern, picture, pictureAlignment, 255)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class.
        /// </summary>
        /// <param name="style">The background style.</param>
        /// <param name="color">The color.</param>
        /// <param name="color2">The second color.</param>
        /// <param name="gradient">The gradient.</param>
        /// <param name="pattern">The pattern.</param>
        /// <param name="picture">The image.</param>
        /// <param name="pictureAlignment">The picture alignment.</param>
        /// <param name="antiAliasMode">The anti alias mode.</param>
        public Backdrop(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment, AntiAliasMode antiAliasMode)
            : this(style, color, color2, gradient, pattern, picture, pictureAlignment, 255, antiAliasMode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class.
        /// </summary>
        /// <param name="style">The background style.</param>
        /// <param name="color">The color.</param>
        /// <param name="color2">The second color.</param>
        /// <param name="gradient">The gradient.</param>
        /// <param name="pattern">The pattern.</param>
        /// <param name="picture">The image.</param>
        /// <param name="pictureAlignment">The picture alignment.</param>
        /// <param name="alpha">The alpha.</param>
        public Backdrop(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment, byte alpha)
        {
            // The properties are set through the setters, so invalid enum values throw here, and
            // empty colors fall back to the field defaults White and Black.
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
        /// Initializes a new instance of the <see cref="Backdrop"/> class.
        /// </summary>
        /// <param name="style">The background style.</param>
        /// <param name="color">The color.</param>
        /// <param name="color2">The second color.</param>
        /// <param name="gradient">The gradient.</param>
        /// <param name="pattern">The pattern.</param>
        /// <param name="picture">The image.</param>
        /// <param name="pictureAlignment">The picture alignment.</param>
        /// <param name="alpha">The alpha.</param>
        /// <param name="antiAliasMode">The anti alias mode.</param>
        public Backdrop(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment, byte alpha, AntiAliasMode antiAliasMode)
            : base(antiAliasMode)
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
        /// Initializes a new instance of the <see cref="Backdrop"/> class.
        /// </summary>
        /// <param name="xml">The XML.</param>
        public Backdrop(string xml)
            : this(xml, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Backdrop"/> class.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <param name="context">The context.</param>
        public Backdrop(string xml, GraphXmlSerializationContext context)
            : this()
        {

            XmlDocument document = new XmlDocument();
            document.Load(new StringReader(xml));
            // Only the document's root element is read. If no context is given, a new one is
            // created for reading from XML.
            FromXml(document.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, document, true, false));

        }

        #endregion Constructors

        #region IGraphItem Members

        internal override ElementBase DrawCore(int optimizationID)
        {
            // The render element is rebuilt when the item is dirty, when no element is cached yet,
            // or when a non-zero optimizationID differs from the one used last time. An ID of 0
            // never forces a rebuild by itself.
            if (((IGraphItem)this).IsDirty || _cachedSensitivePropertiesGroup == null || (optimizationID != 0 && optimizationID != coordinationID))
            {
                _cachedSensitivePropertiesGroup = new BackdropElement(this);
                ((IGraphItem)this).IsDirty = false;
                coordinationID = optimizationID;
                ApplyAntiAliasMode(_cachedSensitivePropertiesGroup);
            }
            // Callers always receive a clone, so they cannot change the cached element.
            return (ElementBase)_cachedSensitivePropertiesGroup.Clone();
        }

        #endregion

        #region Base overrides

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns>
        /// <see langword="true"/> if the specified <see cref="object"/> is equal to this instance; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj is Backdrop backdrop)
            {
                Backdrop bd = backdrop;
                bool res = Style.Equals(bd.Style);
                // The Transparent style compares equal on style alone, and its colors, alpha and
                // anti-alias settings are ignored. Every other style compares only the fields that
                // style uses, then Alpha, then the anti-alias settings.
                if (res && style != BackdropStyle.Transparent)
                {
                    switch (style)
                    {
                        case BackdropStyle.Solid:
                            res = Color.Equals(bd.Color);
                            break;
                        case BackdropStyle.Gradient:
                            res = Color.Equals(bd.Color) && Color2.Equals(bd.Color2) && Gradient.Equals(bd.Gradient);
                            break;
                        case BackdropStyle.Pattern:
                            res = Color.Equals(bd.Color) && Color2.Equals(bd.Color2) && Pattern.Equals(bd.Pattern);
                            break;
                        case BackdropStyle.Picture:
                            res = PictureAlignment.Equals(bd.PictureAlignment);
                            if (Picture != null)
                            {
                                // Pictures are compared with Image.Equals, which is reference
                                // equality. Two separately loaded copies of the same image are not
                                // equal.
                                res = res && Picture.Equals(bd.Picture);
                            }
                            else
                            {
                                res = res && bd.Picture == null;
                            }
                            break;
                    }
                    res = res && Alpha.Equals(bd.Alpha);
                    return res ? AASettingsEqual(bd) : false;
                }
                return res;
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type, suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="Backdrop"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses the same fields per style as Equals, and includes Alpha for every
            // style.
            int hashCode = Style.GetHashCode() ^ Alpha.GetHashCode();
            switch (style)
            {
                case BackdropStyle.Solid:
                    hashCode ^= Color.GetHashCode();
                    break;
                case BackdropStyle.Gradient:
                    hashCode = hashCode ^ Color.GetHashCode() ^ Color2.GetHashCode() ^ Gradient.GetHashCode();
                    break;
                case BackdropStyle.Pattern:
                    hashCode = hashCode ^ Color.GetHashCode() ^ Color2.GetHashCode() ^ Pattern.GetHashCode();
                    break;
                case BackdropStyle.Picture:
                    hashCode ^= PictureAlignment.GetHashCode();
                    if (Picture != null)
                    {
                        hashCode ^= Picture.GetHashCode();
                    }
                    break;
            }
            return hashCode;
        }

        /// <summary>
        /// Notifies this instance about the changes in its inner properties.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        protected override void NotifyOnAnyPropertyChange(object newValue)
        {
            base.NotifyOnAnyPropertyChange(newValue);
            // The base notification runs first, and then the derived graphics values are marked
            // stale. Every public setter and CopyFrom go through here.
            needsToRecalcGraphicsValues = true;
            graphicsColorBlend = null;
        }

        #endregion Base overrides

        #region Auxiliary

        /// <summary>
        /// Сalculate rectangle that must be filed by background Picture.
        /// </summary>
        /// <param name="rectangle">Original rectangle.</param>
        public void FitToRectangle(RectangleF rectangle)
        {
            bounds = rectangle;
        }

        /// <summary>
        /// Сalculate rectangle that must be filed by background Picture.
        /// </summary>
        /// <param name="points">Rectangle defining points.</param>
        public void FitToRectangle(PointF[] points)
        {
            // points[0] is treated as the top-left corner and points[2] as the opposite corner.
            // The array needs at least three elements. For example, (10,20) and (110,70) give a
            // rectangle of 100x50 at (10,20).
            RectangleF rectangle = new RectangleF(points[0], new SizeF(points[2]) - new SizeF(points[0]));
            FitToRectangle(rectangle);
        }

        /// <summary>
        /// Scales a color's own alpha by the fill alpha. At 255 the color is returned unchanged.
        /// Otherwise the result is alpha * color.A / 256 in integer math. For example, alpha 128 on
        /// an opaque color gives 128 * 255 / 256 = 127, and alpha 254 on an opaque color gives 253.
        /// The divisor is 256, not 255, so any alpha below 255 lowers the result by at least one
        /// step.
        /// </summary>
        private static Color AlphaOnTopOfColor(byte alpha, Color color)
        {
            return
                alpha != 255
                ? Color.FromArgb(alpha * color.A / 256, color)
                : color;
        }

        #endregion Auxiliary

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // The picture is deep-copied so the clone can be disposed on its own. The render cache
            // and coordination ID are reset so the clone builds its own render element.
            Backdrop cloned = (Backdrop)base.Clone();
            if (picture != null)
            {
                cloned.picture = (Image)picture.Clone();
            }
            if (graphicsColorBlend != null)
            {
                // The blend's arrays are copied so that edits on one backdrop do not change the
                // other.
                cloned.graphicsColorBlend = new ColorBlend(graphicsColorBlend.Colors.Length);
                cloned.graphicsColorBlend.Colors = (Color[])graphicsColorBlend.Colors.Clone();
                cloned.graphicsColorBlend.Positions = (float[])graphicsColorBlend.Positions.Clone();
            }
            cloned._cachedSensitivePropertiesGroup = null;
            cloned.coordinationID = 0;
            cloned.graphicsPicture = null;
            cloned.needsToRecalcGraphicsValues = true;
            return cloned;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // Disposes the user picture and the derived picture. These can be the same object when
            // Alpha is 255, or shared with a CopyFrom source.
            if (picture != null)
            {
                picture.Dispose();
            }
            if (graphicsPicture != null)
            {
                graphicsPicture.Dispose();
            }
        }

        #endregion

        #region Converter class

        /// <summary>
        /// Encapsulates the format conversion between the Chart's string and Backdrop structures.
        /// </summary>
        [Browsable(false)]
        public class Converter : TxExpandableObjectConverter
        {
            /// <summary>
            /// Gets a collection of properties for the specified <see cref="object"/>.
            /// </summary>
            /// <param name="context">The formatting context.</param>
            /// <param name="value">The object to return the properties of.</param>
            /// <param name="attributes">An array of attributes that describe the properties.</param>
            /// <returns>
            /// A PropertyDescriptorCollection with the properties that are applicable for the
            /// specified object.
            /// </returns>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
                object value, Attribute[] attributes)
            {
                // The property grid shows only the properties that matter for the current style.
                // One property is always hidden. The remaining list is then sorted in a fixed
                // order.
                PropertyDescriptorCollection collection = ConverterHelper.Exclude(base.GetProperties(context, value, attributes), new string[] { StringTable.GetString(37953) });
                PropertyDescriptorCollection resCollection = null;
                switch (((Backdrop)value).Style)
                {
                    case BackdropStyle.Gradient:
                        resCollection = ConverterHelper.Exclude(collection, new string[] { StringTable.GetString(37971), StringTable.GetString(37979), StringTable.GetString(37987) });
                        break;
                    case BackdropStyle.Pattern:
                        resCollection = ConverterHelper.Exclude(collection, new string[] { StringTable.GetString(38002), StringTable.GetString(37979), StringTable.GetString(37987) });
                        break;
                    case BackdropStyle.Picture:
                        resCollection = ConverterHelper.Exclude(collection, new string[] { StringTable.GetString(38009), StringTable.GetString(38002), StringTable.GetString(37971), StringTable.GetString(38275) });
                        break;
                    case BackdropStyle.Solid:
                        resCollection = ConverterHelper.Exclude(collection, new string[] { StringTable.GetString(38002), StringTable.GetString(37971), StringTable.GetString(38275), StringTable.GetString(37979), StringTable.GetString(37987) });
                        break;
                    case BackdropStyle.Transparent:
                        resCollection = ConverterHelper.Exclude(collection, new string[] { StringTable.GetString(38009), StringTable.GetString(38002), StringTable.GetString(37971), StringTable.GetString(38275), StringTable.GetString(37979), StringTable.GetString(37987), StringTable.GetString(38276) });
                        break;
                }
                // If a style has no case above, all properties except the always-hidden one are
                // shown.
                if (resCollection == null)
                {
                    resCollection = collection;
                }
                return resCollection.Sort(new string[] { StringTable.GetString(38286), StringTable.GetString(38009), StringTable.GetString(38002), StringTable.GetString(37971), StringTable.GetString(38275), StringTable.GetString(37979), StringTable.GetString(37987) });
            }

            /// <summary>
            /// Determines if converting from different to an arbitrary type is possible.
            /// </summary>
            /// <param name="context">The formatting context.</param>
            /// <param name="sourceType">The type to convert from.</param>
            /// <returns>
            /// True if the conversion is possible, otherwise false.
            /// </returns>
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            /// <summary>
            /// Converts from the specified value to a Backdrop.
            /// </summary>
            /// <param name="context">The formatting context.</param>
            /// <param name="culture">Culture information.</param>
            /// <param name="value">The value to convert from.</param>
            /// <returns>
            /// A Backdrop object created from the specified value.
            /// </returns>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // Strings are resolved as style names through StyleManager instead of being
                    // parsed as values.
                    return StyleManager.GetValue(typeof(Backdrop), (string)value);
                }
                return base.ConvertFrom(context, culture, value);
            }

            /// <summary>
            /// Determines if converting to an arbitrary type is possible.
            /// </summary>
            /// <param name="context">The formatting context.</param>
            /// <param name="destinationType">A Type that represents the type you wish to convert to.</param>
            /// <returns>
            /// True if conversion is possible, otherwise false.
            /// </returns>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor) || destinationType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }

            /// <summary>
            /// Converts from a Backdrop to a specific type.
            /// </summary>
            /// <param name="context">The formatting context.</param>
            /// <param name="culture">Culture information.</param>
            /// <param name="value">The value to convert.</param>
            /// <param name="destinationType">A Type that represents the type to convert to.</param>
            /// <returns>
            /// An Object that contains the converted value.
            /// </returns>
            /// <exception cref="ArgumentNullException">If the specified value is null.</exception>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == null)
                {
                    throw new ArgumentNullException(StringTable.GetString(38288));
                }
                if (destinationType == typeof(string) && value != null)
                {
                    return StyleManager.GetName(value, null);
                }
                if (destinationType == typeof(InstanceDescriptor))
                {
                    if (value != null)
                    {
                        // For designer code generation a clone descriptor is tried first. If that
                        // yields nothing, the base converter handles the value.
                        InstanceDescriptor descriptor = ConverterHelper.CreateCloneDescriptor(value, typeof(Backdrop));
                        if (descriptor != null)
                        {
                            return descriptor;
                        }
                    }
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        #endregion Converter class
    }
}
