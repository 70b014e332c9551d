/*
 * Wraps a GDI font handle and keeps a few of its LOGFONT fields (face name, style flags, charset,
 * height) in fields, so the properties can answer without asking GDI again. Every constructor ends
 * the same way. It fills a LOGFONT, either read back from an existing handle with GetObject or
 * taken from a temporary HFONT made by a System.Drawing font. It then creates a new handle with
 * CreateFontIndirect, assigns it to the base Handle, and calls SyncLocalVariable to refresh the
 * cached fields. Point sizes and logical heights convert through one screen value read once and
 * cached for the process. FromGdiplusFont and ToGdiplusFont convert to and from System.Drawing
 * fonts, and the second uses the unit recorded by the first.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    internal sealed class Font : GdiObject
    {
        /// <summary>
        /// -1 marks the screen value as not yet read; DPIs fills it on first use and never reads it
        /// again.
        /// </summary>
        private static int _Dpis = -1;
        /// <summary>
        /// Built on first use by ControlDefault.
        /// </summary>
        private static Font _defaultFont = null;
        /// <summary>
        /// Built once from Control.DefaultFont and then handed to every caller. Disposing it leaves
        /// the cached object with a zero handle for later callers, because the null check no longer
        /// triggers.
        /// </summary>
        public static Font ControlDefault
        {
            get
            {
                if (_defaultFont == null)
                {
                    _defaultFont = FromGdiplusFont(Control.DefaultFont);
                }
                return _defaultFont;
            }
        }
        private static int DPIs
        {
            get
            {
                if (_Dpis == -1)
                {
                    // A DC for the whole screen (window handle zero) is borrowed for this one
                    // query and released right after. Size, the size constructor and ToGdiplusFont
                    // treat the returned value as dots per inch.
                    IntPtr hWnd = Platform.UnsafeNativeMethods.GetDC(IntPtr.Zero);
                    _Dpis = Platform.UnsafeNativeMethods.GetDeviceCaps(hWnd, 88);
                    Platform.UnsafeNativeMethods.ReleaseDC(IntPtr.Zero, hWnd);
                }
                return _Dpis;
            }
        }

        /// <summary>
        /// Copies the source font's LOGFONT and overrides only the style flags. Bold sets weight
        /// 700; without FontStyle.Bold the weight is set to normal (400).
        /// </summary>
        public Font(Font font, FontStyle style)
        {
            Platform.NativeMethods.LOGFONT logFont = new Platform.NativeMethods.LOGFONT();
            // Reads the source handle's LOGFONT so face, height, charset and the remaining fields
            // carry over unchanged; the source keeps its own handle.
            Platform.UnsafeNativeMethods.GetObject(font.Handle, Marshal.SizeOf(typeof(Platform.NativeMethods.LOGFONT)), ref logFont);

            if ((style & FontStyle.Bold) != 0)
            {
                logFont.lfWeight = 700;
            }
            else
            {
                logFont.lfWeight = 400;
            }
            if ((style & FontStyle.Italic) != 0)
            {
                logFont.lfItalic = 1;
            }
            else
            {
                logFont.lfItalic = 0;
            }
            if ((style & FontStyle.Strikeout) != 0)
            {
                logFont.lfStrikeOut = 1;
            }
            else
            {
                logFont.lfStrikeOut = 0;
            }
            if ((style & FontStyle.Underline) != 0)
            {
                logFont.lfUnderline = 1;
            }
            else
            {
                logFont.lfUnderline = 0;
            }

            // A new handle is made even when the style already matches the source, so the two
            // objects never share a handle or delete each other's.
            IntPtr hFont = Platform.UnsafeNativeMethods.CreateFontIndirect(ref logFont);
            if (hFont == IntPtr.Zero)
                throw new SystemErrorException();

            Handle = hFont;
            // Refreshes the cached style, name, charset and height from the LOGFONT that created
            // the handle.
            SyncLocalVariable(logFont);
        }
        /// <summary>
        /// Copies every LOGFONT field of the source and replaces only lfHeight, so width, weight
        /// and style flags stay as they were.
        /// </summary>
        public Font(Font font, float size)
        {
            Platform.NativeMethods.LOGFONT logFont = new Platform.NativeMethods.LOGFONT();
            Platform.UnsafeNativeMethods.GetObject(font.Handle, Marshal.SizeOf(typeof(Platform.NativeMethods.LOGFONT)), ref logFont);

            // Points to logical units: at 96 DPI a size of 9 gives -((int)(864)/72) = -12. The result
            // is negative, so GDI matches on character height rather than cell height, and the
            // float product is truncated before dividing.
            logFont.lfHeight = -(((int)(size * DPIs)) / 72);

            IntPtr hFont = Platform.UnsafeNativeMethods.CreateFontIndirect(ref logFont);
            if (hFont == IntPtr.Zero)
                throw new SystemErrorException();

            Handle = hFont;
            SyncLocalVariable(logFont);
        }
        /// <summary>
        /// Passes Regular style and charset 0 on to the full constructor.
        /// </summary>
        public Font(string fontName, float size) : this(fontName, size, FontStyle.Regular, 0)
        {
        }
        /// <summary>
        /// Lets System.Drawing turn the face name and point size into a LOGFONT, then builds an
        /// independent handle from that LOGFONT.
        /// </summary>
        public Font(string fontName, float size, FontStyle style, byte charSet)
        {
            System.Drawing.Font gdiplusFont = new System.Drawing.Font(fontName,
                size, style, System.Drawing.GraphicsUnit.Point, charSet);

            // ToHfont makes a separate GDI handle that serves only as a source for GetObject and
            // is deleted at the end.
            IntPtr hFont = gdiplusFont?.ToHfont() ?? Control.DefaultFont.ToHfont();

            Platform.NativeMethods.LOGFONT logFont = new Platform.NativeMethods.LOGFONT();
            Platform.UnsafeNativeMethods.GetObject(hFont, Marshal.SizeOf(typeof(Platform.NativeMethods.LOGFONT)), ref logFont);

            // A second handle made from the copied LOGFONT makes this object the sole owner of
            // what it stores in Handle.
            IntPtr hFont2 = Platform.UnsafeNativeMethods.CreateFontIndirect(ref logFont);
            if (hFont2 == IntPtr.Zero)
                throw new SystemErrorException();

            Handle = hFont2;
            SyncLocalVariable(logFont);

            // The temporary HFONT and the System.Drawing font are released only after the new
            // handle is in place.
            Platform.UnsafeNativeMethods.DeleteObject(hFont);
            gdiplusFont.Dispose();
        }
        /// <summary>
        /// Used by Clone, FromGdiplusFont and FontBuilder.Create, which each supply a complete
        /// LOGFONT. A zero handle from CreateFontIndirect throws SystemErrorException.
        /// </summary>
        internal Font(Platform.NativeMethods.LOGFONT logFont)
        {
            IntPtr hFont = Platform.UnsafeNativeMethods.CreateFontIndirect(ref logFont);
            if (hFont == IntPtr.Zero)
                throw new SystemErrorException();

            Handle = hFont;
            SyncLocalVariable(logFont);
        }

        public string Name
        {
            get
            {
                return _faceName;
            }
        }
        public FontStyle Style
        {
            get
            {
                return _fontStyle;
            }
        }
        public bool Bold
        {
            get
            {
                return (Style & FontStyle.Bold) != 0;
            }
        }
        public bool Italic
        {
            get
            {
                return (Style & FontStyle.Italic) != 0;
            }
        }
        public bool Underline
        {
            get
            {
                return (Style & FontStyle.Underline) != 0;
            }
        }
        public bool Strikeout
        {
            get
            {
                return (Style & FontStyle.Strikeout) != 0;
            }
        }
        public byte CharSet
        {
            get
            {
                return _charSet;
            }
        }
        /// <summary>
        /// The raw lfHeight, sign kept; the size constructor stores negative values.
        /// </summary>
        public int Height
        {
            get
            {
                return _height;
            }
        }
        /// <summary>
        /// Converts back to points with the cached value. For example, an lfHeight of -12 at 96 DPI
        /// gives 12 * 72 / 96 = 9. The sign is dropped, so a positive lfHeight converts the same
        /// way.
        /// </summary>
        public float Size
        {
            get
            {
                return ((float)Math.Abs(_height) * 72 / (float)DPIs);
            }
        }
        /// <summary>
        /// Computed once per instance and then cached. Only constructors set the handle, so the
        /// cached metrics match it.
        /// </summary>
        public FontMetric Metric
        {
            get
            {
                if (!_metric.HasValue)
                {
                    Platform.NativeMethods.TEXTMETRIC tm = new Platform.NativeMethods.TEXTMETRIC();
                    // GetTextMetrics reports on the font selected into the DC. The shared default
                    // DC is borrowed, and its previous font is selected back right after, leaving
                    // the DC as it was.
                    IntPtr hOldFont = Gdi.Graphics.Default.DeviceContext.SelectObject(Handle);

                    Platform.UnsafeNativeMethods.GetTextMetrics(Gdi.Graphics.Default.DeviceContext.Handle, out tm);
                    Gdi.Graphics.Default.DeviceContext.SelectObject(hOldFont);

                    // Copies the native TEXTMETRIC field by field into a FontMetric value.
                    FontMetric fm = new FontMetric();
                    fm.Height = tm.Height;
                    fm.Ascent = tm.Ascent;
                    fm.Descent = tm.Descent;
                    fm.InternalLeading = tm.InternalLeading;
                    fm.ExternalLeading = tm.ExternalLeading;
                    fm.AveCharWidth = tm.AveCharWidth;
                    fm.MaxCharWidth = tm.MaxCharWidth;
                    fm.Weight = tm.Weight;
                    fm.Overhang = tm.Overhang;
                    fm.DigitizedAspectX = tm.DigitizedAspectX;
                    fm.DigitizedAspectY = tm.DigitizedAspectY;
                    fm.FirstChar = tm.FirstChar;
                    fm.LastChar = tm.LastChar;
                    fm.DefaultChar = tm.DefaultChar;
                    fm.BreakChar = tm.BreakChar;
                    fm.Italic = tm.Italic;
                    fm.Underlined = tm.Underlined;
                    fm.StruckOut = tm.StruckOut;
                    fm.PitchAndFamily = tm.PitchAndFamily;
                    fm.CharSet = tm.CharSet;

                    _metric = fm;
                }

                return (FontMetric)_metric;
            }
        }

        /// <summary>
        /// Reads the current LOGFONT and builds a new Font with its own handle, so disposing either
        /// object leaves the other usable.
        /// </summary>
        public override object Clone()
        {
            Platform.NativeMethods.LOGFONT logFont = new Platform.NativeMethods.LOGFONT();
            Platform.UnsafeNativeMethods.GetObject(Handle, Marshal.SizeOf(typeof(Platform.NativeMethods.LOGFONT)), ref logFont);
            return new Font(logFont);
        }

        private void Initialize(IntPtr hFont)
        {
            if (hFont == IntPtr.Zero)
                throw new SystemErrorException();

            Handle = hFont;
            Platform.NativeMethods.LOGFONT logFont = new Platform.NativeMethods.LOGFONT();
            Platform.UnsafeNativeMethods.GetObject(Handle, Marshal.SizeOf(typeof(Platform.NativeMethods.LOGFONT)), ref logFont);

            _fontStyle = FontStyle.Regular;
            if (logFont.lfItalic != 0)
            {
                _fontStyle |= FontStyle.Italic;
            }
            if (logFont.lfUnderline != 0)
            {
                _fontStyle |= FontStyle.Underline;
            }
            if (logFont.lfStrikeOut != 0)
            {
                _fontStyle |= FontStyle.Strikeout;
            }
            if (logFont.lfWeight == 700)
            {
                _fontStyle |= FontStyle.Bold;
            }
            _faceName = logFont.lfFaceName;
            _charSet = logFont.lfCharSet;
            _height = logFont.lfHeight;
        }
        /// <summary>
        /// Any nonzero italic, underline or strikeout byte sets that flag. Bold is set only when
        /// lfWeight is exactly 700, so weights of 600 or 800 read as not bold.
        /// </summary>
        private void SyncLocalVariable(Platform.NativeMethods.LOGFONT logFont)
        {
            _fontStyle = FontStyle.Regular;
            if (logFont.lfItalic != 0)
            {
                _fontStyle |= FontStyle.Italic;
            }
            if (logFont.lfUnderline != 0)
            {
                _fontStyle |= FontStyle.Underline;
            }
            if (logFont.lfStrikeOut != 0)
            {
                _fontStyle |= FontStyle.Strikeout;
            }
            if (logFont.lfWeight == 700)
            {
                _fontStyle |= FontStyle.Bold;
            }
            _faceName = logFont.lfFaceName;
            _charSet = logFont.lfCharSet;
            _height = logFont.lfHeight;
        }
        private IntPtr CreateFont(IntPtr hFont, ref Platform.NativeMethods.LOGFONT logFont)
        {
            Platform.UnsafeNativeMethods.GetObject(hFont, Marshal.SizeOf(typeof(Platform.NativeMethods.LOGFONT)), ref logFont);
            return Platform.UnsafeNativeMethods.CreateFontIndirect(ref logFont);
        }

        /// <summary>
        /// A null argument falls back to Control.DefaultFont for both the handle and the unit. The
        /// finally block deletes the temporary HFONT whether or not the constructor throws, because
        /// the new Font creates its own handle from the copied LOGFONT.
        /// </summary>
        public static Font FromGdiplusFont(System.Drawing.Font gdiplusFont)
        {
            IntPtr hFont = gdiplusFont?.ToHfont() ?? Control.DefaultFont.ToHfont();
            Platform.NativeMethods.LOGFONT logFont = new Platform.NativeMethods.LOGFONT();
            Platform.UnsafeNativeMethods.GetObject(hFont, Marshal.SizeOf(typeof(Platform.NativeMethods.LOGFONT)), ref logFont);

            try
            {
                Font font = new Font(logFont);
                // Records the source unit so ToGdiplusFont can give the size in that same unit.
                font._graphicsUnit = (GraphicsUnit)(gdiplusFont?.Unit ?? Control.DefaultFont.Unit);
                return font;
            }
            finally
            {
                Platform.UnsafeNativeMethods.DeleteObject(hFont);
            }
        }
        /// <summary>
        /// Turns the height into inches, then scales it to the unit recorded by FromGdiplusFont,
        /// which is Point for fonts made any other way. For example, lfHeight -12 at 96 DPI is 12 /
        /// 96 = 0.125 inch, which becomes 0.125 * 72 = 9 with Point. A unit with no case below
        /// keeps the inch value.
        /// </summary>
        public static System.Drawing.Font ToGdiplusFont(Font font)
        {
            float size = (float)Math.Abs(font.Height) / (float)DPIs;
            switch (font._graphicsUnit)
            {
                case GraphicsUnit.Display:
                    {
                        size *= 75.0f;
                        break;
                    }
                case GraphicsUnit.Document:
                    {
                        size *= 264.0f;
                        break;
                    }
                case GraphicsUnit.Point:
                    {
                        size *= 72.0f;
                        break;
                    }
                case GraphicsUnit.Millimeter:
                    {
                        size *= 25.548388f;
                        break;
                    }
                case GraphicsUnit.Pixel:
                    {
                        // Multiplying back by the same value returns the absolute lfHeight itself,
                        // which is 12 in the example above.
                        size *= (float)DPIs;
                        break;
                    }
                case GraphicsUnit.World:
                    {
                        size *= 99.0f;
                        break;
                    }
            }
            // Returns a new System.Drawing font owned by the caller; this Font and its handle are
            // left as they are.
            return new System.Drawing.Font(font.Name, size, font.Style, (System.Drawing.GraphicsUnit)font._graphicsUnit, font.CharSet);
        }



        /// <summary>
        /// Point unless FromGdiplusFont recorded another unit.
        /// </summary>
        private GraphicsUnit _graphicsUnit = GraphicsUnit.Point;
        private FontStyle _fontStyle;
        private string _faceName;
        private byte _charSet;
        private int _height;
        /// <summary>
        /// Null until Metric is first read.
        /// </summary>
        private FontMetric? _metric;
    }
}
