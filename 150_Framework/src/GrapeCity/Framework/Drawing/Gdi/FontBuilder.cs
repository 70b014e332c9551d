/*
 * Holds the fields of a GDI LOGFONT in mutable form and converts between it and font objects.
 * Values come from an existing GdiFont's handle, from a GDI+ Font through a temporary HFONT, or
 * from explicit arguments, and fields left unset keep their field defaults. ToLogFont yields a
 * GdiFont, ToGdiFont a GDI+ Font and ToLogFontStruct the raw structure. Pitch and family share one
 * byte of the structure, with pitch in the low four bits and family in the high four.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GrapeCity.Framework.Drawing.Gdi
{
    internal sealed class FontBuilder
    {        
        #region 字段

        int _height = 0;
        int _width = 0;
        int _escapement = 0;
        int _orientation = 0;
        int _weight = 0;
        bool _italic = false;
        bool _underline = false;
        bool _strikeOut = false;
        /// <summary>
        /// Any constructor that takes no charset leaves this value in place.
        /// </summary>
        byte _charSet = 1;
        FontOutPrecision _outPrecision = FontOutPrecision.Default;
        FontClipPrecision _clipPrecision = FontClipPrecision.Default;
        FontQuality _quality = FontQuality.Default;
        FontPitch _pitch = FontPitch.Default;
        FontFamily _family = FontFamily.Default;
        string _faceName = string.Empty;

        #endregion


        #region 构造函数

        public FontBuilder(GdiFont hFont)
        {
            // Reads the font's LOGFONT with GetObject; the GdiFont keeps ownership of its handle.
            // Each flag counts as set only when it is stored as exactly 1.
            NativeStructs.LOGFONT logFont = new NativeStructs.LOGFONT();

            NativeMethods.GetObject(hFont.Handle, Marshal.SizeOf(typeof(NativeStructs.LOGFONT)), ref logFont);

            _height = logFont.lfHeight;
            _width = logFont.lfWidth;
            _escapement = logFont.lfEscapement;
            _orientation = logFont.lfOrientation;
            _weight = logFont.lfWeight;
            _italic = logFont.lfItalic == 1;
            _underline = logFont.lfUnderline == 1;
            _strikeOut = logFont.lfStrikeOut == 1;
            _charSet = logFont.lfCharSet;
            _outPrecision = (FontOutPrecision)logFont.lfOutPrecision;
            _clipPrecision = (FontClipPrecision)logFont.lfClipPrecision;
            _quality = (FontQuality)logFont.lfQuality;
            // Splits the pitch-and-family byte: a byte of 0x31 gives pitch 0x01 and family 0x30.
            _pitch = (FontPitch)(logFont.lfPitchAndFamily & 0x0F);
            _family = (FontFamily)(logFont.lfPitchAndFamily & 0xF0);
            _faceName = logFont.lfFaceName;
        }

        public FontBuilder(Font font)
        {
            // A null font throws at once. ToHfont makes a new HFONT that the caller owns, so it is
            // deleted right after its LOGFONT is read.
            if (font == null) throw new ArgumentNullException();

            IntPtr hfont = font != null ? font.ToHfont() : System.Windows.Forms.Control.DefaultFont.ToHfont();
            NativeStructs.LOGFONT logfont = new NativeStructs.LOGFONT();

            NativeMethods.GetObject(hfont, Marshal.SizeOf(typeof(NativeStructs.LOGFONT)), ref logfont);
            NativeMethods.DeleteObject(hfont);

            _height = logfont.lfHeight;
            _width = logfont.lfWidth;
            _escapement = logfont.lfEscapement;
            _orientation = logfont.lfOrientation;
            _weight = logfont.lfWeight;
            _italic = logfont.lfItalic == 1;
            _underline = logfont.lfUnderline == 1;
            _strikeOut = logfont.lfStrikeOut == 1;
            _charSet = logfont.lfCharSet;
            _outPrecision = (FontOutPrecision)logfont.lfOutPrecision;
            _clipPrecision = (FontClipPrecision)logfont.lfClipPrecision;
            _quality = (FontQuality)logfont.lfQuality;
            _pitch = (FontPitch)(logfont.lfPitchAndFamily & 0x0F);
            _family = (FontFamily)(logfont.lfPitchAndFamily & 0xF0);
            _faceName = logfont.lfFaceName;
        }

        /// <summary>
        /// Stores every LOGFONT value exactly as given; Copy and FromLogFont rely on this to carry
        /// all fields across.
        /// </summary>
        public FontBuilder(string faceName,
                                        FontFamily family,
                                        int height,
                                        int escapement,
                                        int width,
                                        int weight,
                                        bool italic,
                                        bool underline,
                                        bool strikeOut,
                                        int orientation,
                                        byte charSet,
                                        FontOutPrecision outPrecision,
                                        FontClipPrecision clipPrecision,
                                        FontQuality quality,
                                        FontPitch pitch)
        {
            this._height = height;
            this._width = width;
            this._escapement = escapement;
            this._orientation = orientation;
            this._weight = weight;
            this._italic = italic;
            this._underline = underline;
            this._strikeOut = strikeOut;
            this._charSet = charSet;
            this._outPrecision = outPrecision;
            this._clipPrecision = clipPrecision;
            this._quality = quality;
            this._pitch = pitch;
            this._family = family;
            this._faceName = faceName;
        }

        /// <summary>
        /// Takes only face, family and height; width, weight, charset and the other fields keep
        /// their field defaults.
        /// </summary>
        public FontBuilder(string faceName, int height)
            : this(faceName, FontFamily.Default, height)
        {
        }

        public FontBuilder(string faceName, FontFamily family, int height)
        {
            this._faceName = faceName;
            this._family = family;
            this._height = height;
        }

        /// <summary>
        /// These overloads all pass to the seven-argument style constructor, filling escapement and
        /// orientation with 0 and pitch with Default when not given.
        /// </summary>
        public FontBuilder(string faceName, FontFamily family, int height, FontStyle myStyle)
            : this(faceName, family, height,
                    0, myStyle,
                    0, FontPitch.Default)
        {
        }

        public FontBuilder(string faceName, FontFamily family, int height, int escapement, FontStyle myStyle)
            : this(faceName, family, height,
                    escapement, myStyle,
                    0, FontPitch.Default)
        {
        }

        public FontBuilder(string faceName, FontFamily family, int height, FontStyle myStyle, int orientation)
            : this(faceName, family, height,
                    0, myStyle,
                    orientation, FontPitch.Default)
        {
        }

        public FontBuilder(string faceName, FontFamily family, int height, int escapement, FontStyle myStyle, int orientation)
            : this(faceName, family, height,
                    escapement, myStyle,
                    orientation, FontPitch.Default)
        {
        }

        public FontBuilder(string faceName, FontFamily family, int height, int escapement, FontStyle style, int orientation, FontPitch pitch)
        {
            // Maps FontStyle bits to fields: Bold sets the weight to 700, and without Bold the
            // weight stays 0. Italic, Strikeout and Underline set their flags.
            this._height = height;
            this._faceName = faceName;
            if ((style & FontStyle.Bold) == FontStyle.Bold) this._weight = 700;
            if ((style & FontStyle.Italic) == FontStyle.Italic) this._italic = true;
            if ((style & FontStyle.Strikeout) == FontStyle.Strikeout) this._strikeOut = true;
            if ((style & FontStyle.Underline) == FontStyle.Underline) this._underline = true;
            this._escapement = escapement;
            this._orientation = orientation;
            this._pitch = pitch;
        }

        #endregion

        
        #region 成员

        /// <summary>
        /// Each property reads or writes its field with no range check. Values reach GDI only when
        /// ToLogFont, ToGdiFont or ToLogFontStruct builds a LOGFONT.
        /// </summary>
        public int Height
        {
            get { return this._height; }
            set { this._height = value; }
        }

        public int Width
        {
            get { return this._width; }
            set { this._width = value; }
        }

        public int Escapement
        {
            get { return this._escapement; }
            set { this._escapement = value; }
        }

        public int Orientation
        {
            get { return this._orientation; }
            set { this._orientation = value; }
        }

        public int Weight
        {
            get { return this._weight; }
            set { this._weight = value; }
        }

        public bool Italic
        {
            get { return this._italic; }
            set { this._italic = value; }
        }

        public bool Underline
        {
            get { return this._underline; }
            set { this._underline = value; }
        }

        public bool StrikeOut
        {
            get { return this._strikeOut; }
            set { this._strikeOut = value; }
        }

        public byte CharSet
        {
            get { return this._charSet; }
            set { this._charSet = value; }
        }

        public FontOutPrecision OutPrecision
        {
            get { return this._outPrecision; }
            set { this._outPrecision = value; }
        }

        public FontClipPrecision ClipPrecision
        {
            get { return this._clipPrecision; }
            set { this._clipPrecision = value; }
        }

        public FontQuality Quality
        {
            get { return this._quality; }
            set { this._quality = value; }
        }

        public FontPitch Pitch
        {
            get { return this._pitch; }
            set { this._pitch = value; }
        }

        public FontFamily Family
        {
            get { return this._family; }
            set { this._family = value; }
        }

        public string FaceName
        {
            get { return this._faceName; }
            set { this._faceName = value; }
        }

        #endregion


        #region 方法

        public FontBuilder Copy()
        {
            // Copies field by field through the full constructor, so later changes to either
            // builder do not affect the other.
            return new FontBuilder(this._faceName, this._family, this._height, this._escapement, this._width, this._weight, this._italic, this._underline, this._strikeOut, this._orientation, this._charSet, this._outPrecision, this._clipPrecision, this._quality, this._pitch);
        }

        public GdiFont ToLogFont()
        {
            // Booleans become 1 or 0, and pitch and family are ORed back into one byte, the
            // reverse of the split done when reading.
            return new GdiFont(new NativeStructs.LOGFONT()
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
                lfFaceName = _faceName,
            });
        }

        /// <summary>
        /// 转换为Gdi+字体
        /// </summary>
        /// <returns></returns>
        [Obsolete("This is method is not suggested to used\nInstead, you can create a Gdi.Font first, then call Font.ToGdiplusFont()")]
        public Font ToGdiFont()
        {
            // Builds the same LOGFONT, creates a temporary HFONT from it, creates a Font from that
            // handle, and deletes the HFONT before returning.
            NativeStructs.LOGFONT lf = new NativeStructs.LOGFONT();
            lf.lfHeight = _height;
            lf.lfWidth = _width;
            lf.lfEscapement = _escapement;
            lf.lfOrientation = _orientation;
            lf.lfWeight = _weight;
            lf.lfItalic = (byte)(_italic ? 1 : 0);
            lf.lfUnderline = (byte)(_underline ? 1 : 0);
            lf.lfStrikeOut = (byte)(_strikeOut ? 1 : 0);
            lf.lfCharSet = _charSet;
            lf.lfOutPrecision = (byte)_outPrecision;
            lf.lfClipPrecision = (byte)_clipPrecision;
            lf.lfQuality = (byte)_quality;
            lf.lfPitchAndFamily = (byte)((byte)_pitch | (byte)_family);
            lf.lfFaceName = _faceName;
            IntPtr hfont = NativeMethods.CreateFontIndirect(ref lf);
            Font f = Font.FromHfont(hfont);
            NativeMethods.DeleteObject(hfont);
            return f;
        }

        /// <summary>
        /// 缩放字体
        /// </summary>
        /// <param name="font">原字体</param>
        /// <param name="size">缩放比例</param>
        public static GdiFont Scale(GdiFont font, float size)
        {
            // The new size is truncated to int, so 9 points scaled by 1.5 gives 13.
            return new GdiFont(font, (int)(font.PointSize * size));
        }

        /// <summary>
        /// 返回加粗的字体
        /// </summary>
        /// <param name="font">原字体</param>
        public static GdiFont MakeBold(GdiFont font)
        {
            // An already bold font is cloned, so the caller gets a new object in both branches.
            if (font.Bold)
            {
                return (GdiFont)font.Clone();
            }
            else
            {
                return new GdiFont(font, FontStyle.Bold);
            }
        }

        internal static FontBuilder FromLogFont(NativeStructs.LOGFONT lf)
        {
            // Static counterpart of the LOGFONT-reading constructors: the byte flags become true
            // only for 1, and the pitch-and-family byte is split into its two halves.
            FontBuilder fb = new FontBuilder(
                    lf.lfFaceName,
                    (FontFamily)(lf.lfPitchAndFamily & 0xF0),
                    lf.lfHeight,
                    lf.lfEscapement,
                    lf.lfWidth,
                    lf.lfWeight,
                    lf.lfItalic == 1,
                    lf.lfUnderline == 1,
                    lf.lfStrikeOut == 1,
                    lf.lfOrientation,
                    lf.lfCharSet,
                    (FontOutPrecision)lf.lfOutPrecision,
                    (FontClipPrecision)lf.lfClipPrecision,
                    (FontQuality)lf.lfQuality,
                    (FontPitch)(lf.lfPitchAndFamily & 0x0F));
            return fb;
        }

        internal static NativeStructs.LOGFONT ToLogFontStruct(FontBuilder fb)
        {
            // The inverse of FromLogFont, reading the builder's private fields directly.
            NativeStructs.LOGFONT lf = new NativeStructs.LOGFONT();
            lf.lfFaceName = fb._faceName;
            lf.lfHeight = fb._height;
            lf.lfWidth = fb._width;
            lf.lfEscapement = fb._escapement;
            lf.lfOrientation = fb._orientation;
            lf.lfWeight = fb._weight;
            lf.lfItalic = (byte)(fb._italic ? 1 : 0);
            lf.lfUnderline = (byte)(fb._underline ? 1 : 0);
            lf.lfStrikeOut = (byte)(fb._strikeOut ? 1 : 0);
            lf.lfCharSet = (byte)(fb._charSet);
            lf.lfOutPrecision = (byte)(fb._outPrecision);
            lf.lfClipPrecision = (byte)(fb._clipPrecision);
            lf.lfQuality = (byte)(fb._quality);
            lf.lfPitchAndFamily = (byte)((byte)fb._pitch | (byte)fb._family);
            lf.lfFaceName = fb._faceName;
            return lf;
        }

        #endregion
    }
}
