using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace C1.Framework.Drawing.Gdi
{
    /// <summary>
    /// Defines an object that performs Gdi font.
    /// </summary>
    internal sealed class Font : GdiObject
    {
        #region pulic static property

        /// <summary>
        /// Cached on first use and never freed; the one instance is shared by every caller, so
        /// disposing it would break later users of ControlDefault.
        /// </summary>
        private static Font s_controlDefault = null;

        /// <summary>
        /// Gets a default Gdi font based on Control.DefaultFont.
        /// </summary>
        public static Font ControlDefault
        {
            get
            {
                // The check and the assignment are not locked, so two threads reading at once can
                // each build a font and one of them is dropped.
                if (s_controlDefault == null)
                {
                    s_controlDefault = FromGdiplusFont(System.Windows.Forms.Control.DefaultFont);
                }
                return s_controlDefault;
            }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Initialization Gdi.Font by gdi font and a new font style.
        /// </summary>
        /// <param name="font">Gdi.Font</param>
        /// <param name="style">font style</param>
        public Font(Font font, FontStyle style)
        {
            // Starts from a copy of the source font's LOGFONT, so face, height and charset carry
            // over and only the style flags change.
            NativeTypes.LOGFONT LogFont = new NativeTypes.LOGFONT();

            NativeMethods.GetObject(font.Handle, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref LogFont);

            // Bold sets weight 700; without the Bold bit the weight is set to normal (400).
            if ((style & FontStyle.Bold) != 0)
            {
                LogFont.lfWeight = 700;
            }
            else
            {
                LogFont.lfWeight = 400;
            }
            if ((style & FontStyle.Italic) != 0)
            {
                LogFont.lfItalic = 1;
            }
            else
            {
                LogFont.lfItalic = 0;
            }
            if ((style & FontStyle.Strikeout) != 0)
            {
                LogFont.lfStrikeOut = 1;
            }
            else
            {
                LogFont.lfStrikeOut = 0;
            }
            if ((style & FontStyle.Underline) != 0)
            {
                LogFont.lfUnderline = 1;
            }
            else
            {
                LogFont.lfUnderline = 0;
            }

            // The new handle is owned by this object; the source font's handle is only read and
            // stays with the source.
            IntPtr hFont = NativeMethods.CreateFontIndirect(ref LogFont);
            if (hFont == IntPtr.Zero)
            {
                throw new SystemErrorException();
            }

            Handle = hFont;
            Initialize(LogFont);
        }

        /// <summary>
        /// Initialization Gdi.Font by gdi font and a new font size.
        /// </summary>
        /// <param name="font">Gdi.Font</param>
        /// <param name="size">font size</param>
        public Font(Font font, float size)
        {
            NativeTypes.LOGFONT LogFont = new NativeTypes.LOGFONT();

            NativeMethods.GetObject(font.Handle, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref LogFont);

            // Converts points to logical pixels with the screen's vertical DPI, e.g. size 12 at 96
            // DPI gives -(12 * 96 / 72) = -16. The product is truncated before the division, and the
            // result is negative, which GDI takes as character height rather than cell height.
            LogFont.lfHeight = -((int)(size * LogPixelsY) / 72);

            IntPtr hFont = NativeMethods.CreateFontIndirect(ref LogFont);
            if (hFont == IntPtr.Zero)
            {
                throw new SystemErrorException();
            }

            Handle = hFont;
            Initialize(LogFont);
        }

        /// <summary>
        /// Initialization Gdi.Font by font name, font size
        /// </summary>
        /// <param name="fontName">font name</param>
        /// <param name="size">font size</param>
        public Font(string fontName, float size) : this(fontName, size, 0, 0)
        {
        }

        /// <summary>
        /// Initialization Gdi.Font by font name, font size, style, and specified character set
        /// </summary>
        /// <param name="fontName">font name</param>
        /// <param name="size">font size</param>
        /// <param name="style">font style</param>
        /// <param name="charSet">character set</param>
        public Font(string fontName, float size, FontStyle style, byte charSet)
        {
            // charSet 0 from the two-argument overload is passed through as is.
            System.Drawing.Font gdiplusDefaultFont = new System.Drawing.Font(fontName, size, style, System.Drawing.GraphicsUnit.Point, charSet);
            // Here gdiplusDefaultFont is never null after the constructor call, so ToHfont is
            // always taken from it.
            IntPtr handle = gdiplusDefaultFont != null ? gdiplusDefaultFont.ToHfont() : System.Windows.Forms.Control.DefaultFont.ToHfont();
            NativeTypes.LOGFONT LogFont = new NativeTypes.LOGFONT();
            NativeMethods.GetObject(handle, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref LogFont);

            // A second handle is made from the same LOGFONT so this object owns its own handle,
            // and the one from ToHfont can be deleted below.
            IntPtr FontHandle = NativeMethods.CreateFontIndirect(ref LogFont);
            if (FontHandle == IntPtr.Zero)
            {
                throw new SystemErrorException();
            }

            Handle = FontHandle;
            Initialize(LogFont);

            // Both temporaries are released only after success; if CreateFontIndirect fails they
            // are left for the finalizers.
            NativeMethods.DeleteObject(handle);
            gdiplusDefaultFont.Dispose();
        }

        /// <summary>
        /// Takes the LOGFONT by value, so the caller's structure is never changed.
        /// </summary>
        internal Font(NativeTypes.LOGFONT lf)
        {
            IntPtr hFont = NativeMethods.CreateFontIndirect(ref lf);
            if (hFont == IntPtr.Zero)
            {
                throw new SystemErrorException();
            }

            Handle = hFont;
            Initialize(lf);
        }

        #endregion

        #region public property

        /// <summary>
        /// Returns the font name.
        /// </summary>
        public string Name
        {
            get
            {
                return faceName;
            }
        }

        /// <summary>
        /// Returns the font style
        /// </summary>
        public FontStyle Style
        {
            get
            {
                return style;
            }
        }

        /// <summary>
        /// Returns a value indicating whether Gdi.Font is bold.
        /// </summary>
        public bool Bold
        {
            get
            {
                return ((Style & FontStyle.Bold) != 0);
            }
        }

        /// <summary>
        /// Returns a value indicating whether Gdi.Font is italic.
        /// </summary>
        public bool Italic
        {
            get
            {
                return ((Style & FontStyle.Italic) != 0);
            }
        }

        /// <summary>
        /// Returns a value indicating whether Gdi.Font is underlined.
        /// </summary>
        public bool Underline
        {
            get
            {
                return ((Style & FontStyle.Underline) != 0);
            }
        }

        /// <summary>
        /// Returns a value indicating whether Gdi.Font gets a line through the center.
        /// </summary>
        public bool Strikeout
        {
            get
            {
                return ((Style & FontStyle.Strikeout) != 0);
            }
        }

        /// <summary>
        /// Gets the character set
        /// </summary>
        public byte CharSet
        {
            get
            {
                return this.charSet;
            }
        }


        /// <summary>
        /// -1 marks "not read yet"; the value is read once from the screen and then kept for the
        /// life of the process.
        /// </summary>
        static int s_logPixelsY = -1;

        static int LogPixelsY
        {
            get
            {
                if (s_logPixelsY == -1)
                {
                    IntPtr hScreenDC = NativeMethods.GetDC(IntPtr.Zero);
                    // 88 is the GetDeviceCaps index passed for the vertical pixels per logical
                    // inch used by Size and the point conversions.
                    s_logPixelsY = NativeMethods.GetDeviceCaps(hScreenDC, 88);
                    NativeMethods.ReleaseDC(IntPtr.Zero, hScreenDC);
                }
                return s_logPixelsY;
            }
        }

        /// <summary>
        /// Gets the height of the font
        /// </summary>
        public int Height
        {
            get
            {
                return height;
            }
        }

        /// <summary>
        /// Gets the size of the font
        /// </summary>
        public float Size
        {
            get
            {
                // Inverse of the point conversion, e.g. height -16 at 96 DPI gives 16 * 72 / 96 =
                // 12. The sign of height is dropped, so cell and character heights give the same
                // size.
                return (float)(Math.Abs(height) * 72) / (float)(LogPixelsY);
            }
        }

        /// <summary>
        /// Gets information about metric. More information, please see FontMetric structure
        /// </summary>
        public FontMetric Metric
        {
            get
            {
                // The metrics are read once and cached; the font's handle does not change after
                // construction, so the cache holds for the object's life.
                if (!this.m_fontMetric.HasValue)
                {
                    NativeTypes.TEXTMETRIC lpTextMetric = new NativeTypes.TEXTMETRIC();

                    // The font must be selected into the shared device context for GetTextMetrics
                    // to describe it, and the previous object is put back afterwards so the shared
                    // context is left as it was.
                    IntPtr gis = Graphics.Default.DeviceContext.SelectObject(this.Handle);
                    NativeMethods.GetTextMetrics(Graphics.Default.DeviceContext.Handle, ref lpTextMetric);
                    Graphics.Default.DeviceContext.SelectObject(gis);

                    FontMetric metric = new FontMetric();
                    metric.Height = lpTextMetric.tmHeight;
                    metric.Ascent = lpTextMetric.tmAccent;
                    metric.Descent = lpTextMetric.tmDecent;
                    metric.InternalLeading = lpTextMetric.tmInternalLeading;
                    metric.ExternalLeading = lpTextMetric.tmExternalLeading;
                    metric.AveCharWidth = lpTextMetric.tmAveCharWidth;
                    metric.MaxCharWidth = lpTextMetric.tmMaxCharWidth;
                    metric.Weight = lpTextMetric.tmWeight;
                    metric.Overhang = lpTextMetric.tmOverhang;
                    metric.DigitizedAspectX = lpTextMetric.tmDigitizedAspectX;
                    metric.DigitizedAspectY = lpTextMetric.tmDigitizedAspectY;
                    metric.FirstChar = lpTextMetric.tmFirstChar;
                    metric.LastChar = lpTextMetric.tmLastChar;
                    metric.DefaultChar = lpTextMetric.tmDefaultChar;
                    metric.BreakChar = lpTextMetric.tmBreakChar;
                    metric.Italic = lpTextMetric.tmItalic;
                    metric.Underlined = lpTextMetric.tmUnderlined;
                    metric.StruckOut = lpTextMetric.tmStruckOut;
                    metric.PitchAndFamily = lpTextMetric.tmPitchAndFamily;
                    metric.CharSet = lpTextMetric.tmCharSet;

                    this.m_fontMetric = metric;
                }
                return this.m_fontMetric.Value;
            }
        }

        #endregion

        #region Clone

        /// <summary>
        /// Creates a new font object so that it has identical properties that the current font has.
        /// Note: In order to deal with the problem of dpi, GDI.Font.Clone absolutely returns a new 
        /// object with the same face name, style, size and metric except by different aging 
        /// size (dpi).
        /// </summary>
        public override object Clone()
        {
            NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();
            NativeMethods.GetObject(Handle, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);

            // The LOGFONT is used as is, so the clone keeps the same logical height.
            return new Font(lf);
        }

        #endregion

        #region private method

        private FontStyle style;
        private string faceName;
        private byte charSet;
        private int height;
        private FontMetric? m_fontMetric;

        private void Initialize(IntPtr hFont)
        {
            if (hFont == IntPtr.Zero)
            {
                throw new SystemErrorException();
            }

            Handle = hFont;

            NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();
            NativeMethods.GetObject(Handle, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);

            this.style = FontStyle.Regular;

            if (lf.lfItalic != 0)
            {
                this.style |= FontStyle.Italic;
            }
            if (lf.lfUnderline != 0)
            {
                this.style |= FontStyle.Underline;
            }
            if (lf.lfStrikeOut != 0)
            {
                this.style |= FontStyle.Strikeout;
            }
            // Only weight exactly 700 counts as Bold; other heavy weights such as 600 or 800 give
            // no Bold bit.
            if (lf.lfWeight == 700)
            {
                this.style |= FontStyle.Bold;
            }
            this.faceName = lf.lfFaceName;
            this.charSet = lf.lfCharSet;
            height = lf.lfHeight;
        }

        private void Initialize(NativeTypes.LOGFONT lf)
        {
            this.style = FontStyle.Regular;
            if (lf.lfItalic != 0)
            {
                this.style |= FontStyle.Italic;
            }
            if (lf.lfUnderline != 0)
            {
                this.style |= FontStyle.Underline;
            }
            if (lf.lfStrikeOut != 0)
            {
                this.style |= FontStyle.Strikeout;
            }
            if (lf.lfWeight == 700)
            {
                this.style |= FontStyle.Bold;
            }
            this.faceName = lf.lfFaceName;
            this.charSet = lf.lfCharSet;
            height = lf.lfHeight;
        }


        /// <summary>
        /// The LOGFONT is filled in through ref, so the caller gets the copied attributes as well
        /// as the new handle.
        /// </summary>
        private IntPtr CreateFontHandle(IntPtr hFont, ref NativeTypes.LOGFONT lf)
        {
            NativeMethods.GetObject(hFont, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);
            return NativeMethods.CreateFontIndirect(ref lf);
        }

        /// <summary>
        /// Create a Gdi font from a System.Drawing.Font object.
        /// Note: This method returns a new GDI.Font object each time. The destruction of the Font object 
        /// does not affect the gdiplusFont.
        /// </summary>
        /// <param name="gdiplusFont">A System.Drawing.Font object.</param>
        /// <returns>C1.Framework.Drawing.Gdi.Font object</returns>
        public static Font FromGdiplusFont(System.Drawing.Font gdiplusFont)
        {
            // A null font falls back to Control.DefaultFont, both for the handle here and for the
            // unit below.
            IntPtr handle = gdiplusFont != null ? gdiplusFont.ToHfont() : System.Windows.Forms.Control.DefaultFont.ToHfont();
            NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();
            NativeMethods.GetObject(handle, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);

            try
            {
                // The unit is kept so ToGdiplusFont can build a font in the same unit it came
                // from.
                return new Font(lf) { m_unit = gdiplusFont != null ? gdiplusFont.Unit : System.Windows.Forms.Control.DefaultFont.Unit };
            }
            finally
            {
                // The temporary handle from ToHfont is deleted even when the constructor throws;
                // the new Font keeps its own handle.
                NativeMethods.DeleteObject(handle);
            }
        }

        /// <summary>
        /// Create a System.Drawing.Font object from a  C1.Framework.Drawing.Gdi.Font
        /// </summary>
        /// <param name="font">A C1.Framework.Drawing.Gdi.Font object</param>
        public static System.Drawing.Font ToGdiplusFont(Font font)
        {
            // Height per inch; each case below scales that to the target unit, e.g. height 16 at
            // 96 DPI and Point gives 16 / 96 * 72 = 12.
            float fontSize = (float)(Math.Abs(font.Height)) / (float)(LogPixelsY);
            // A unit not listed, such as Inch, keeps the per-inch value unscaled.
            switch (font.m_unit)
            {
                case System.Drawing.GraphicsUnit.Display:
                    fontSize *= 75f;
                    break;
                case System.Drawing.GraphicsUnit.Document:
                    fontSize *= 264f;
                    break;
                case System.Drawing.GraphicsUnit.Point:
                    fontSize *= 72f;
                    break;
                case System.Drawing.GraphicsUnit.Millimeter:
                    fontSize *= 25.548388f;
                    break;
                case System.Drawing.GraphicsUnit.Pixel:
                    fontSize *= LogPixelsY;
                    break;
                case System.Drawing.GraphicsUnit.World:
                    fontSize *= 99f;
                    break;
            }
            System.Drawing.Font gdiplusFont = new System.Drawing.Font(font.Name, fontSize, font.Style, font.m_unit, font.CharSet);
            return gdiplusFont;
        }

        /// <summary>
        /// Defaults to Point; only FromGdiplusFont sets another unit.
        /// </summary>
        internal System.Drawing.GraphicsUnit m_unit = System.Drawing.GraphicsUnit.Point;

        #endregion
    }
}
