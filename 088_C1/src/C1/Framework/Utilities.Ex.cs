/*
 * Holds background settings and turns them into a GDI+ brush on demand, and converts blend
 * settings to and from strings. BackgroundBrushProvider builds the brush lazily in GetBrush and
 * caches it. Each setter that changes a value calls ReleaseBrush, so the next GetBrush call
 * rebuilds the brush from the current settings. A brush assigned through the Brush property is
 * used as given and is never disposed here. BlendConverter and ColorBlendConverter write Blend and
 * ColorBlend values as invariant-culture strings, and validate those strings when parsing them
 * back.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Resources;

namespace C1.Framework
{
    internal class BackgroundBrushProvider : IBrushProvider
    {
        private GradientMode _gradMode;
        private bool _gammaCorrection = true;
        /// <summary>
        /// Transparent doubles as "no color": the color setters map Color.Empty to it, and GetBrush
        /// returns null when nothing but Transparent is left to paint.
        /// </summary>
        private Color _backCol = Color.Transparent;
        private Color _gradCol = Color.Transparent;
        private Blend _blend;
        private ColorBlend _icolors;
        /// <summary>
        /// Center is in percent of the brush rectangle, so (50, 50) is its middle; only radial
        /// brushes use it.
        /// </summary>
        private Point _center = new Point(50, 50);
        private Brush _brush;
        /// <summary>
        /// True only for brushes GetBrush created itself; ReleaseBrush disposes a brush only when
        /// this is set.
        /// </summary>
        private bool _brushOwned;

        #region Background props

        public GradientMode GradientMode
        {
            get
            {
                return _gradMode;
            }
            set
            {
                if (_gradMode != value)
                {
                    _gradMode = value;
                    // Dropping the cached brush makes the next GetBrush call build one for the new
                    // mode.
                    ReleaseBrush();
                }
            }
        }

        public bool GammaCorrection
        {
            get
            {
                return _gammaCorrection;
            }
            set
            {
                if (_gammaCorrection != value)
                {
                    _gammaCorrection = value;
                    ReleaseBrush();
                }
            }
        }

        public Color BackColor
        {
            get
            {
                return _backCol;
            }
            set
            {
                // Mapping Empty to Transparent lets the comparison below and the Transparent
                // checks in GetBrush treat both the same way.
                if (value.IsEmpty) value = Color.Transparent;
                if (_backCol != value)
                {
                    _backCol = value;
                    ReleaseBrush();
                }
            }
        }

        public Color GradientColor
        {
            get
            {
                return _gradCol;
            }
            set
            {
                if (value.IsEmpty) value = Color.Transparent;
                if (_gradCol != value)
                {
                    _gradCol = value;
                    ReleaseBrush();
                }
            }
        }

        public Blend Blend
        {
            get
            {
                return _blend;
            }
            set
            {
                // Blend is a class, so this compares references; changing the factors of the
                // instance already assigned leaves the cached brush as it is.
                if (_blend != value)
                {
                    _blend = value;
                    ReleaseBrush();
                }
            }
        }

        public ColorBlend InterpolationColors
        {
            get
            {
                return _icolors;
            }
            set
            {
                if (_icolors != value)
                {
                    _icolors = value;
                    ReleaseBrush();
                }
            }
        }

        public Point Center
        {
            get
            {
                return _center;
            }
            set
            {
                if (_center != value)
                {
                    _center = value;
                    // Only the radial brush depends on Center, so brushes of the other modes stay
                    // cached.
                    if (this.GradientMode == GradientMode.Radial)
                        ReleaseBrush();
                }
            }
        }
        #endregion

        #region IBrushSource
        public Brush Brush
        {
            get
            {
                return _brush;
            }
            set
            {
                // A previously owned brush is disposed first; a null value only clears the cache.
                // A non-null brush stays owned by the caller. The mode becomes None and BackColor
                // takes the brush's color, or Transparent for any brush that is not a SolidBrush.
                // A later setter change drops this brush without disposing it and goes back to
                // building brushes from the properties.
                ReleaseBrush();
                if (value != null)
                {
                    _brush = value;
                    _brushOwned = false;
                    this._gradMode = GradientMode.None;
                    SolidBrush sb = value as SolidBrush;
                    _backCol = sb != null ? sb.Color : Color.Transparent;
                    _gradCol = Color.Transparent;
                }
            }
        }

        /// <summary>
        /// GetBrush hands out the cached brush, and owned brushes are disposed by ReleaseBrush, so
        /// callers are told not to dispose it.
        /// </summary>
        public virtual bool DisposeBrushAfterUse
        {
            get { return false; }
        }

        public Brush GetBrush(Rectangle rc)
        {
            // A rectangle with zero or negative width or height gets no brush at all.
            if (rc.Width < 1 || rc.Height < 1)
                return null;
            // rc is a copy, so the caller's rectangle is unchanged. The brush covers one extra
            // pixel on each side: (0,0,100,20) becomes (-1,-1,102,22). The cache checks below
            // compare against this inflated rectangle.
            rc.Inflate(1, 1);
            // External and solid brushes are reused whatever the size. A cached gradient brush is
            // reused only when its Rectangle equals rc; otherwise it is disposed and rebuilt.
            if (_brush != null)
            {
                if (!_brushOwned)
                    return _brush;
                if (_brush is SolidBrush)
                    return _brush;
                else if (_brush is LinearGradientBrush && ((LinearGradientBrush)_brush).Rectangle == (RectangleF)rc)
                    return _brush;
                else if (_brush is PathGradientBrush && ((PathGradientBrush)_brush).Rectangle == (RectangleF)rc)
                    return _brush;
                else
                    ReleaseBrush();
            }

            // Without a gradient, only BackColor matters; Transparent means there is nothing to
            // paint.
            if (_gradMode == GradientMode.None)
            {
                if (_backCol == Color.Transparent) return null;
                _brush = new SolidBrush(_backCol);
                _brushOwned = true;
                return _brush;
            }

            // With a gradient, null is returned only when both colors are Transparent and no
            // interpolation colors are set.
            if (_backCol == Color.Transparent && _gradCol == Color.Transparent && _icolors == null)
                return null;

            if (_gradMode == GradientMode.Radial)
            {
                GraphicsPath gp = new GraphicsPath();
                Rectangle rce = rc;
                // The ellipse is built on the rectangle grown by a quarter of its size on each
                // side, so its corners are covered. For example, 102x22 grows by 25 and 5 on each
                // side, to 152x32.
                rce.Inflate(rc.Width / 4, rc.Height / 4);
                gp.AddEllipse(rce);
                PathGradientBrush gb = new PathGradientBrush(gp);
                gp.Dispose();
                // GradientColor sits at the center and BackColor around the edge.
                gb.CenterColor = _gradCol;
                gb.SurroundColors = new Color[] { _backCol };
                // Center is converted from percent to pixels. For rc (-1,-1,102,22) and Center
                // (50,50): X = -1 + 51 = 50 and Y = -1 + 11 = 10.
                gb.CenterPoint = new Point(rc.Left + (int)(_center.X * rc.Width / 100f), rc.Top + (int)(_center.Y * rc.Height / 100f));
                if (_blend != null) gb.Blend = _blend;
                // When both are set, InterpolationColors is assigned after Blend.
                if (_icolors != null) gb.InterpolationColors = _icolors;
                _brush = gb;
            }
            else
            {
                // Horizontal and any mode not listed below keep angle 0. Vertical uses 90,
                // DiagonalDown 45 and DiagonalUp 135.
                float angle = 0; // GradientMode.Horizontal:
                switch (_gradMode)
                {
                    case GradientMode.Vertical: angle = 90; break;
                    case GradientMode.DiagonalUp: angle = 135; break;
                    case GradientMode.DiagonalDown: angle = 45; break;
                }

                // The gradient runs from BackColor to GradientColor along the angle.
                LinearGradientBrush gb = new LinearGradientBrush(rc, _backCol, _gradCol, angle);
                gb.GammaCorrection = _gammaCorrection;
                if (_blend != null) gb.Blend = _blend;
                if (_icolors != null) gb.InterpolationColors = _icolors;
                _brush = gb;
            }
            // Marking the new brush owned lets ReleaseBrush dispose it later.
            _brushOwned = true;
            return _brush;
        }

        /// <summary>
        /// Returns BackColor even when a gradient is active.
        /// </summary>
        public virtual Color GetBrushColor()
        {
            return _backCol;
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// MemberwiseClone shares every reference, including Blend and InterpolationColors. An
        /// owned brush is not shared: the clone builds its own, so disposing one copy's brush
        /// leaves the other intact. An assigned external brush stays shared.
        /// </summary>
        public BackgroundBrushProvider Clone()
        {
            BackgroundBrushProvider clone = (BackgroundBrushProvider)MemberwiseClone();
            if (_brushOwned)
            {
                clone._brushOwned = false;
                clone._brush = null;
            }
            return clone;
        }
        #endregion

        /// <summary>
        /// Brushes that are not owned are only dropped, never disposed.
        /// </summary>
        private void ReleaseBrush()
        {
            if (_brush != null && _brushOwned) _brush.Dispose();
            _brush = null;
            _brushOwned = false;
        }

    }

    /// <summary>
    /// Writes a Blend as "position,factor" pairs joined by ';'. Positions {0, 0.5, 1} with factors
    /// {0, 1, 0} become "0,0;0.5,1;1,0".
    /// </summary>
    internal class BlendConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            Blend b = value as Blend;
            if (b != null && destinationType == typeof(string))
            {
                StringBuilder sb = new StringBuilder();
                // Loops over Factors and indexes Positions with the same counter, so both arrays
                // must be the same length.
                for (int i = 0; i < b.Factors.Length; i++)
                {
                    // The "0.##" format keeps two decimals, so 0.333 is written as "0.33" and
                    // comes back as 0.33.
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0}{1:0.##},{2:0.##}", i == 0 ? string.Empty : ";", b.Positions[i], b.Factors[i]);
                }
                return sb.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// A null or blank string yields a null Blend rather than an exception.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            Blend b = null;
            string s = value as string;
            if (s != null) s = s.Trim();
            if (!string.IsNullOrEmpty(s))
            {
                string[] parts = s.Split(';');
                int len = parts.Length;
                if (len > 0)
                {
                    NumberStyles styles = NumberStyles.Any;
                    CultureInfo culture2 = CultureInfo.InvariantCulture;
                    float[] fPos = new float[len];
                    float[] fFactors = new float[len];
                    for (int i = 0; i < len; i++)
                    {
                        // Position and factor are split on ',', so the values must use '.' as the
                        // decimal point, as the invariant culture does.
                        string[] pair = parts[i].Split(',');
                        if (pair.Length != 2)
                            throw new ArgumentException("Invalid Blend string: format is 'p1,f1;p2,f2;...' where p are positions and f are factors between 0 and 1.");
                        if (!(
                              float.TryParse(pair[0], styles, culture2, out fPos[i]) &&
                              float.TryParse(pair[1], styles, culture2, out fFactors[i])
                             ))
                            throw new ArgumentException("Invalid Blend string: can't parse float values.");
                    }
                    // A single pair can never pass this check, because its one position would have
                    // to be both 0 and 1.
                    if (fPos[0] != 0f || fPos[len - 1] != 1f)
                        throw new ArgumentException("Invalid Blend string: first position must be 0, last must be 1.");
                    for (int i = 0; i < len; i++)
                    {
                        if (fFactors[i] < 0 || fFactors[i] > 1 || fPos[i] < 0 || fPos[i] > 1)
                            throw new ArgumentException("Invalid Blend string: positions and factors must be between 0 and 1.");
                        // Only a decrease is rejected; equal neighboring positions pass.
                        if (i > 0 && fPos[i] < fPos[i - 1])
                            throw new ArgumentException("Invalid Blend string: positions are not strictly ascending.");
                    }
                    b = new Blend(len);
                    // The arrays parsed above replace the ones created by the constructor.
                    b.Positions = fPos; b.Factors = fFactors;
                }
            }
            return b;
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
    /// <summary>
    /// Writes a ColorBlend as "position|color" pairs joined by ';'. The color strings may contain
    /// commas themselves, which is why '|' separates each position from its color.
    /// </summary>
    internal class ColorBlendConverter : TypeConverter
    {
        private static TypeConverter _colorConv;

        /// <summary>
        /// Looks up the Color converter once for the whole type. Every conversion through it uses
        /// the invariant culture.
        /// </summary>
        static ColorBlendConverter()
        {
            _colorConv = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Color));
        }

        private static string ColorToStr(Color c)
        {
            return _colorConv.ConvertToString(null, CultureInfo.InvariantCulture, c);
        }

        private static Color StrToColor(string s)
        {
            return (Color)_colorConv.ConvertFromString(null, CultureInfo.InvariantCulture, s);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ColorBlend b = value as ColorBlend;
            if (b != null && destinationType == typeof(string))
            {
                StringBuilder sb = new StringBuilder();
                // Loops over Positions and indexes Colors with the same counter.
                for (int i = 0; i < b.Positions.Length; i++)
                {
                    sb.AppendFormat(
                        CultureInfo.InvariantCulture, "{0}{1:0.##}|{2}", i == 0 ? string.Empty : ";",
                        b.Positions[i], ColorToStr(b.Colors[i]));
                }
                return sb.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            ColorBlend cb = null;
            string s = value as string;
            if (s != null) s = s.Trim();
            if (!string.IsNullOrEmpty(s))
            {
                string[] parts = s.Split(';');
                int len = parts.Length;
                if (len > 0)
                {
                    NumberStyles styles = NumberStyles.Any;
                    CultureInfo culture2 = CultureInfo.InvariantCulture;
                    float[] fPos = new float[len];
                    Color[] cols = new Color[len];
                    for (int i = 0; i < len; i++)
                    {
                        string[] pair = parts[i].Split('|');
                        if (pair.Length != 2)
                            throw new ArgumentException("Invalid ColorBlend string: format is 'p1|c1;p2|c2;...' where p are positions between 0 and 1 and c are colors.");
                        if (!
                              float.TryParse(pair[0], styles, culture2, out fPos[i])
                             )
                            throw new ArgumentException("Invalid ColorBlend string: can't parse float position value.");
                        // Parse errors raised by the color converter are passed on unchanged.
                        cols[i] = StrToColor(pair[1]);
                    }
                    if (fPos[0] != 0f || fPos[len - 1] != 1f)
                        throw new ArgumentException("Invalid ColorBlend string: first position must be 0, last must be 1.");
                    for (int i = 0; i < len; i++)
                    {
                        if (fPos[i] < 0 || fPos[i] > 1)
                            throw new ArgumentException("Invalid ColorBlend string: positions must be between 0 and 1.");
                        if (i > 0 && fPos[i] < fPos[i - 1])
                            throw new ArgumentException("Invalid ColorBlend string: positions are not strictly ascending.");
                        // Color.Empty is rejected, so every stop carries a real color.
                        if (cols[i].IsEmpty)
                            throw new ArgumentException("Invalid ColorBlend string: empty colors are not allowed.");
                    }
                    cb = new ColorBlend(len);
                    cb.Positions = fPos; cb.Colors = cols;
                }
            }
            return cb;
        }

        /// <summary>
        /// The property grid cannot rebuild the value from parts; it is edited only as a whole
        /// string.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
