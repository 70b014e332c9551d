/*
 * Holds every LOGFONT field as a separate settable property, so a font description can be edited
 * piece by piece and then turned into a Gdi Font. Some constructors read the fields from an
 * existing Gdi or System.Drawing font through GetObject. One takes every field directly, and the
 * rest take a face, family, height and style and leave the other fields at their defaults. Create
 * passes the fields to the Font constructor that takes a LOGFONT, and FromNative and ToNative
 * convert between the builder and the native structure. Pitch and family share one byte: pitch
 * sits in the low four bits (mask 15) and family in the high four (mask 240), and the two are
 * joined again with OR.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    internal sealed class FontBuilder
    {
        /// <summary>
        /// Takes a snapshot of the font's current LOGFONT. Later changes to the builder never
        /// affect that font or its handle.
        /// </summary>
        public FontBuilder(Font font)
        {
            Platform.NativeMethods.LOGFONT logFont = new Platform.NativeMethods.LOGFONT();
            Platform.UnsafeNativeMethods.GetObject(font.Handle, Marshal.SizeOf(typeof(Platform.NativeMethods.LOGFONT)), ref logFont);

            _height = logFont.lfHeight;
            _width = logFont.lfWidth;
            _escapement = logFont.lfEscapement;
            _orientation = logFont.lfOrientation;
            _weight = logFont.lfWeight;
            // Only a flag byte of exactly 1 counts as set; any other nonzero value becomes false.
            _italic = (logFont.lfItalic == 1);
            _underline = (logFont.lfUnderline == 1);
            _strikeOut = (logFont.lfStrikeOut == 1);
            _charSet = logFont.lfCharSet;
            _outPrecision = (FontOutPrecision)logFont.lfOutPrecision;
            _clipPrecision = (FontClipPrecision)logFont.lfClipPrecision;
            _quality = (FontQuality)logFont.lfQuality;
            // Splits lfPitchAndFamily; for example, a byte of 34 gives pitch 34 & 15 = 2 and
            // family 34 & 240 = 32.
            _pitch = (FontPitch)(logFont.lfPitchAndFamily & 15);
            _family = (FontFamily)(logFont.lfPitchAndFamily & 240);
            _faceName = logFont.lfFaceName;
        }
        /// <summary>
        /// A null argument throws ArgumentNullException before any handle is made.
        /// </summary>
        public FontBuilder(System.Drawing.Font gdiplusFont)
        {
            if (gdiplusFont == null)
                throw new ArgumentNullException();

            IntPtr hFont = gdiplusFont?.ToHfont() ?? Control.DefaultFont.ToHfont();
            Platform.NativeMethods.LOGFONT logFont = new Platform.NativeMethods.LOGFONT();
            Platform.UnsafeNativeMethods.GetObject(hFont, Marshal.SizeOf(typeof(Platform.NativeMethods.LOGFONT)), ref logFont);
            // The temporary HFONT is deleted as soon as its LOGFONT has been copied, so the
            // builder keeps no handle.
            Platform.UnsafeNativeMethods.DeleteObject(hFont);

            _height = logFont.lfHeight;
            _width = logFont.lfWidth;
            _escapement = logFont.lfEscapement;
            _orientation = logFont.lfOrientation;
            _weight = logFont.lfWeight;
            _italic = (logFont.lfItalic == 1);
            _underline = (logFont.lfUnderline == 1);
            _strikeOut = (logFont.lfStrikeOut == 1);
            _charSet = logFont.lfCharSet;
            _outPrecision = (FontOutPrecision)logFont.lfOutPrecision;
            _clipPrecision = (FontClipPrecision)logFont.lfClipPrecision;
            _quality = (FontQuality)logFont.lfQuality;
            _pitch = (FontPitch)(logFont.lfPitchAndFamily & 15);
            _family = (FontFamily)(logFont.lfPitchAndFamily & 240);
            _faceName = logFont.lfFaceName;
        }
        /// <summary>
        /// Stores every field as given, with no range checks. Escapement comes before width here,
        /// which is the reverse of the LOGFONT order. Clone and FromNative both call this
        /// constructor.
        /// </summary>
        public FontBuilder(string faceName, FontFamily family, int height, int escapement, int width, int weight, bool italic, bool underline, bool strikeOut, int orientation, byte charSet, FontOutPrecision outPrecision, FontClipPrecision clipPrecision, FontQuality quality, FontPitch pitch)
        {
            _height = height;
            _width = width;
            _escapement = escapement;
            _orientation = orientation;
            _weight = weight;
            _italic = italic;
            _underline = underline;
            _strikeOut = strikeOut;
            _charSet = charSet;
            _outPrecision = outPrecision;
            _clipPrecision = clipPrecision;
            _quality = quality;
            _pitch = pitch;
            _family = family;
            _faceName = faceName;
        }
        public FontBuilder(string faceName, int height) : this(faceName, FontFamily.DontCare, height)
        {
        }
        /// <summary>
        /// Sets only face, family and height. Weight stays 0, every flag is false, and charset is 1
        /// from its field initializer.
        /// </summary>
        public FontBuilder(string faceName, FontFamily family, int height)
        {
            _faceName = faceName;
            _family = family;
            _height = height;
        }
        /// <summary>
        /// The style overloads all forward to the last constructor, with escapement, orientation
        /// and pitch defaulting to 0, 0 and FontPitch.Default.
        /// </summary>
        public FontBuilder(string faceName, FontFamily family, int height, FontStyle fontStyle)
            : this(faceName, family, height, 0, fontStyle, 0, FontPitch.Default)
        {
        }
        public FontBuilder(string faceName, FontFamily family, int height, int escapement, FontStyle fontStyle)
            : this(faceName, family, height, escapement, fontStyle, 0, FontPitch.Default)
        {
        }
        public FontBuilder(string faceName, FontFamily family, int height, FontStyle fontStyle, int orientation)
            : this(faceName, family, height, 0, fontStyle, orientation, FontPitch.Default)
        {
        }
        public FontBuilder(string faceName, FontFamily family, int height, int escapement, FontStyle fontStyle, int orientation)
            : this(faceName, family, height, escapement, fontStyle, orientation, FontPitch.Default)
        {
        }
        /// <summary>
        /// Bold gives weight 700; without it the weight stays 0. Width, charset (1) and the
        /// precision and quality values keep their defaults.
        /// </summary>
        public FontBuilder(string faceName, FontFamily family, int height, int escapement, FontStyle fontStyle, int orientation, FontPitch pitch)
        {
            _height = height;
            _faceName = faceName;
            _family = family;
            if ((fontStyle & FontStyle.Bold) == FontStyle.Bold)
            {
                _weight = 700;
            }
            if ((fontStyle & FontStyle.Italic) == FontStyle.Italic)
            {
                _italic = true;
            }
            if ((fontStyle & FontStyle.Strikeout) == FontStyle.Strikeout)
            {
                _strikeOut = true;
            }
            if ((fontStyle & FontStyle.Underline) == FontStyle.Underline)
            {
                _underline = true;
            }
            _escapement = escapement;
            _orientation = orientation;
            _pitch = pitch;
        }

        /// <summary>
        /// Goes into lfHeight unchanged, because Create does not convert points; a Font's Height
        /// can be copied here directly.
        /// </summary>
        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }
        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }
        public int Escapement
        {
            get
            {
                return _escapement;
            }
            set
            {
                _escapement = value;
            }
        }
        public int Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                _orientation = value;
            }
        }
        /// <summary>
        /// Goes into lfWeight unchanged. Font reports Bold only when this is exactly 700.
        /// </summary>
        public int Weight
        {
            get
            {
                return _weight;
            }
            set
            {
                _weight = value;
            }
        }
        public bool Italic
        {
            get
            {
                return _italic;
            }
            set
            {
                _italic = value;
            }
        }
        public bool Underline
        {
            get
            {
                return _underline;
            }
            set
            {
                _underline = value;
            }
        }
        public bool StrikeOut
        {
            get
            {
                return _strikeOut;
            }
            set
            {
                _strikeOut = value;
            }
        }
        /// <summary>
        /// Defaults to 1 for builders made by the face-and-height constructors.
        /// </summary>
        public byte CharSet
        {
            get
            {
                return _charSet;
            }
            set
            {
                _charSet = value;
            }
        }
        public FontOutPrecision OutPrecision
        {
            get
            {
                return _outPrecision;
            }
            set
            {
                _outPrecision = value;
            }
        }
        public FontClipPrecision ClipPrecision
        {
            get
            {
                return _clipPrecision;
            }
            set
            {
                _clipPrecision = value;
            }
        }
        public FontQuality Quality
        {
            get
            {
                return _quality;
            }
            set
            {
                _quality = value;
            }
        }
        /// <summary>
        /// Create ORs this with Family into one byte, and FromNative reads it back through mask 15.
        /// </summary>
        public FontPitch Pitch
        {
            get
            {
                return _pitch;
            }
            set
            {
                _pitch = value;
            }
        }
        public FontFamily Family
        {
            get
            {
                return _family;
            }
            set
            {
                _family = value;
            }
        }
        public string FaceName
        {
            get
            {
                return _faceName;
            }
            set
            {
                _faceName = value;
            }
        }

        /// <summary>
        /// Makes an independent copy through the full constructor. The face string is shared, since
        /// strings cannot change.
        /// </summary>
        public FontBuilder Clone()
        {
            return new FontBuilder(_faceName, _family, _height, _escapement, _width, _weight, _italic, _underline, _strikeOut, _orientation, _charSet, _outPrecision, _clipPrecision, _quality, _pitch);
        }
        /// <summary>
        /// Each call makes a new Font with its own handle, owned by the caller. The builder keeps
        /// no reference to it, so it can be called again after properties change.
        /// </summary>
        public Font Create()
        {
            return new Font(new Platform.NativeMethods.LOGFONT()
            {
                lfHeight = _height,
                lfWidth = _width,
                lfEscapement = _escapement,
                lfOrientation = _orientation,
                lfWeight = _weight,
                lfItalic = (byte)(_italic ? 1 : 0),
                lfUnderline = (byte)(_underline ? 1 : 0),
                lfStrikeOut = (byte)(_strikeOut ? 1 : 0),
                lfCharSet = _charSet,
                lfOutPrecision = (byte)_outPrecision,
                lfClipPrecision = (byte)_clipPrecision,
                lfQuality = (byte)_quality,
                lfPitchAndFamily = (byte)((byte)_pitch | (byte)_family),
                lfFaceName = _faceName
            });
        }
        /// <summary>
        /// Creates a temporary HFONT, lets System.Drawing.Font.FromHfont build a font from it, then
        /// deletes the handle. The returned font is the caller's to dispose.
        /// </summary>
        [Obsolete("This is method is not suggested to used\nInstead, you can create a Gdi.Font first, then call Font.ToGdiplusFont()")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public System.Drawing.Font CreateGdiplusFont()
        {
            Platform.NativeMethods.LOGFONT logFont = new Platform.NativeMethods.LOGFONT();
            logFont.lfHeight = _height;
            logFont.lfWidth = _width;
            logFont.lfEscapement = _escapement;
            logFont.lfOrientation = _orientation;
            logFont.lfWeight = _weight;
            logFont.lfItalic = (byte)(_italic ? 1 : 0);
            logFont.lfUnderline = (byte)(_underline ? 1 : 0);
            logFont.lfStrikeOut = (byte)(_strikeOut ? 1 : 0);
            logFont.lfCharSet = _charSet;
            logFont.lfOutPrecision = (byte)_outPrecision;
            logFont.lfClipPrecision = (byte)_clipPrecision;
            logFont.lfQuality = (byte)_quality;
            logFont.lfPitchAndFamily = (byte)((byte)_pitch | (byte)_family);
            logFont.lfFaceName = _faceName;
            IntPtr handle = Platform.UnsafeNativeMethods.CreateFontIndirect(ref logFont);
            System.Drawing.Font font = System.Drawing.Font.FromHfont(handle);
            Platform.UnsafeNativeMethods.DeleteObject(handle);

            return font;
        }

        /// <summary>
        /// Goes through Size in points, so the value is truncated twice. For example, size 9 with
        /// factor 1.5 gives 13.5, cast to 13, and at 96 DPI the size constructor then sets lfHeight
        /// to -(1248 / 72) = -17.
        /// </summary>
        public static Font Zoom(Font font, float zoomFactor)
        {
            return new Font(font, (int)(font.Size * zoomFactor));
        }
        /// <summary>
        /// An already bold font is cloned, so the caller always gets a new object with its own
        /// handle; otherwise a new font is built with FontStyle.Bold.
        /// </summary>
        public static Font Bold(Font font)
        {
            if (font.Bold)
            {
                return (Font)font.Clone();
            }
            return new Font(font, FontStyle.Bold);
        }
        /// <summary>
        /// The inverse of ToNative: it splits lfPitchAndFamily with the same masks as the
        /// constructors and treats only flag bytes equal to 1 as true.
        /// </summary>
        internal static FontBuilder FromNative(Platform.NativeMethods.LOGFONT logFont)
        {
            return new FontBuilder(logFont.lfFaceName, (FontFamily)(logFont.lfPitchAndFamily & 240), logFont.lfHeight, logFont.lfEscapement, logFont.lfWidth, logFont.lfWeight, logFont.lfItalic == 1, logFont.lfUnderline == 1, logFont.lfStrikeOut == 1, logFont.lfOrientation, logFont.lfCharSet, (FontOutPrecision)logFont.lfOutPrecision, (FontClipPrecision)logFont.lfClipPrecision, (FontQuality)logFont.lfQuality, (FontPitch)(logFont.lfPitchAndFamily & 15));
        }
        /// <summary>
        /// Builds the same LOGFONT that Create uses, without creating a handle.
        /// </summary>
        internal static Platform.NativeMethods.LOGFONT ToNative(FontBuilder fontBuilder)
        {
            Platform.NativeMethods.LOGFONT logFont = new Platform.NativeMethods.LOGFONT();
            logFont.lfFaceName = fontBuilder._faceName;
            logFont.lfHeight = fontBuilder._height;
            logFont.lfWidth = fontBuilder._width;
            logFont.lfEscapement = fontBuilder._escapement;
            logFont.lfOrientation = fontBuilder._orientation;
            logFont.lfWeight = fontBuilder._weight;
            logFont.lfItalic = (byte)(fontBuilder._italic ? 1 : 0);
            logFont.lfUnderline = (byte)(fontBuilder._underline ? 1 : 0);
            logFont.lfStrikeOut = (byte)(fontBuilder._strikeOut ? 1 : 0);
            logFont.lfCharSet = fontBuilder._charSet;
            logFont.lfOutPrecision = (byte)fontBuilder._outPrecision;
            logFont.lfClipPrecision = (byte)fontBuilder._clipPrecision;
            logFont.lfQuality = (byte)fontBuilder._quality;
            logFont.lfPitchAndFamily = (byte)((byte)fontBuilder._pitch | (byte)fontBuilder._family);
            logFont.lfFaceName = fontBuilder._faceName;
            return logFont;
        }

        private int _height;
        private int _width;
        private int _escapement;
        private int _orientation;
        private int _weight;
        private bool _italic;
        private bool _underline;
        private bool _strikeOut;
        /// <summary>
        /// Starts at 1, not 0, so builders that never set CharSet pass 1 to GDI.
        /// </summary>
        private byte _charSet = 1;
        private FontOutPrecision _outPrecision;
        private FontClipPrecision _clipPrecision;
        private FontQuality _quality;
        private FontPitch _pitch;
        private FontFamily _family;
        private string _faceName = string.Empty;
    }
}
