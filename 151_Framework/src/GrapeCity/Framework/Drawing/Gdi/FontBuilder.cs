/*
 * Holds every LOGFONT field as mutable state and makes a GdiFont from it only when Create is
 * called. The state comes from an existing GdiFont's handle, from a GDI+ font's temporary handle,
 * from a LOGFONT, or from explicit values; the style-based overloads map FontStyle flags onto
 * weight and the three flag fields. Create, CreateGdiplusFont and ToNative pack the fields back
 * the same way, joining pitch in the low four bits and family in the high four bits of
 * lfPitchAndFamily. Zoom and Bold derive new GdiFonts from existing ones.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using IntPtr = System.IntPtr;
using Microsoft.Win32;
using FontFamily = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.FontFamily;
namespace GrapeCity.Framework.Drawing.Gdi
{   
	/// <summary>
	/// <c>FontBuilder</c> is used to create <see cref="GdiFont">GdiFont</see>.
	/// <c>FontBuilder.Create()</c> won't create a gdi font until it is called.
	/// </summary>
	internal sealed class FontBuilder
	{
		/// <summary>
		/// Fields no constructor sets stay zero, except the character set, which starts as
		/// FontCharSet.Default; Create passes all of them to GDI unchanged.
		/// </summary>
		string _faceName = string.Empty;
		int _height, _width, _escapement, _orientation, _weight;
		bool _italic, _underline, _strikeOut;
		byte _charSet = (byte)FontCharSet.Default;
		FontOutPrecision _outPrecision;
		FontClipPrecision _clipPrecision;
		FontQuality _quality;
		FontPitch _pitch;
		FontFamily _family;
		
		/// <summary>
		/// Reads the LOGFONT from font's handle; the builder copies the values and neither keeps
		/// nor releases that handle.
		/// </summary>
		public FontBuilder(GdiFont font)
		{
			NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();
			NativeMethods.GetObject(font.Handle, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);
            _height = lf.lfHeight;
            _width = lf.lfWidth;
            _escapement = lf.lfEscapement;
            _orientation = lf.lfOrientation;
            _weight = lf.lfWeight;
            // Only a byte of exactly 1 reads as true, whereas GdiFont treats any nonzero byte as
            // set.
            _italic = (lf.lfItalic == 1);
            _underline = (lf.lfUnderline == 1);
            _strikeOut = (lf.lfStrikeOut == 1);
            _charSet = lf.lfCharSet;
            _outPrecision = (FontOutPrecision)lf.lfOutPrecision;
            _clipPrecision = (FontClipPrecision)lf.lfClipPrecision;
            _quality = (FontQuality)lf.lfQuality;
			// The low four bits of lfPitchAndFamily are the pitch and the high four bits the
			// family; for example, 0x22 splits into pitch 0x02 and family 0x20.
			_pitch = (FontPitch)(lf.lfPitchAndFamily & 0xf);
			_family = (FontFamily)(lf.lfPitchAndFamily & 0xf0);
			_faceName = lf.lfFaceName;
		}

		public FontBuilder(System.Drawing.Font font)
		{
			if(font == null)
				throw new ArgumentNullException();
			// The temporary handle is deleted right after its LOGFONT is copied, so the builder
			// keeps only values.
			IntPtr hFont = font!=null?font.ToHfont():System.Windows.Forms.Control.DefaultFont.ToHfont();
            NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();
			NativeMethods.GetObject(hFont, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);
			NativeMethods.DeleteObject(hFont);
			
			_height = lf.lfHeight;
            _width = lf.lfWidth;
            _escapement = lf.lfEscapement;
            _orientation = lf.lfOrientation;
            _weight = lf.lfWeight;
            _italic = (lf.lfItalic == 1);
            _underline = (lf.lfUnderline == 1);
            _strikeOut = (lf.lfStrikeOut == 1);
            _charSet = lf.lfCharSet;
            _outPrecision = (FontOutPrecision)lf.lfOutPrecision;
            _clipPrecision = (FontClipPrecision)lf.lfClipPrecision;
            _quality = (FontQuality)lf.lfQuality;
			_pitch = (FontPitch)(lf.lfPitchAndFamily & 0x0f);
			_family = (FontFamily)(lf.lfPitchAndFamily & 0xf0);
			_faceName = lf.lfFaceName;
		}

        /// <summary>
        /// The parameter order differs from the field order: escapement comes before width, and
        /// orientation comes after strikeOut. Clone and FromNative pass arguments in exactly this
        /// order, so any reorder here must be matched there.
        /// </summary>
        public FontBuilder(string face, FontFamily family, int height, int escapement, int width, int weight, bool italic, bool underline, bool strikeOut, int orientation, byte charSet, FontOutPrecision outPrecision, FontClipPrecision clipPrecision, FontQuality quality, FontPitch pitch)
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
			_faceName = face;
        }

        public FontBuilder(string face, int height)
            : this(face, FontFamily.Default, height)
        {
        }

        /// <summary>
        /// Only face, family and height are set; weight stays 0 and the flags stay false.
        /// </summary>
        public FontBuilder(string face, FontFamily family, int height)
        {
            _faceName = face;
            _family = family;
            _height = height;
        }

        /// <summary>
        /// This and the next three overloads forward to the seven-argument constructor, using 0 for
        /// an omitted escapement or orientation and FontPitch.Default for pitch.
        /// </summary>
        public FontBuilder(string face, FontFamily family, int height, System.Drawing.FontStyle fontStyle)
            : this(face, family, height, 0, fontStyle, 0, FontPitch.Default)
        {
        }

        public FontBuilder(string face, FontFamily family, int height, int enclosement, System.Drawing.FontStyle fontStyle)
            : this(face, family, height, enclosement, fontStyle, 0, FontPitch.Default)
        { 
        }

        public FontBuilder(string face, FontFamily family, int height, System.Drawing.FontStyle fontStyle, int orientation)
            : this(face, family, height, 0, fontStyle, orientation, FontPitch.Default)
        {
        }

        public FontBuilder(string face, FontFamily family, int height, int enclosement, System.Drawing.FontStyle fontStyle, int orientation)
            : this(face, family, height, enclosement, fontStyle, orientation, FontPitch.Default)
        {
        }

        /// <summary>
        /// Bold sets weight 700; without it, weight stays 0 rather than the 400 that GdiFont's
        /// style constructor uses. Italic, strikeout and underline are only ever switched on, and
        /// enclosement becomes the escapement. Character set stays FontCharSet.Default, and
        /// precisions and quality stay zero.
        /// </summary>
        public FontBuilder(string face, FontFamily family, int height, int enclosement, System.Drawing.FontStyle fontStyle, int orientation, FontPitch pitch)
        {
            _height = height;
            _faceName = face;
            _family = family;

            if((fontStyle & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
                _weight = 700;
            if((fontStyle & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
                _italic = true;
            if((fontStyle & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout)
                _strikeOut = true;
            if((fontStyle & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline)
                _underline = true;

            _escapement = enclosement;
            _orientation = orientation;
            _pitch = pitch;
        }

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
		/// Clone a new <c>FontBuilder</c> from current instance.
		/// </summary>
		/// <returns></returns>
		public FontBuilder Clone()
		{
			// Arguments follow the full constructor's order, not the field order.
			return new FontBuilder(this._faceName, _family, _height, _escapement,_width, _weight,
                _italic, _underline, _strikeOut, _orientation, _charSet, _outPrecision, 
                _clipPrecision, _quality, _pitch);
		}

		/// <summary>
		/// Copies each field into a new LOGFONT; the GdiFont constructor then creates the handle
		/// and throws BrushCreationException when GDI returns zero.
		/// </summary>
		public GdiFont Create()
		{
            NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();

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
            // For example, pitch 0x02 with family 0x20 packs to 0x22, the reverse of the split in
            // the constructors.
            lf.lfPitchAndFamily = (byte)((byte)_pitch | (byte)_family);
            lf.lfFaceName = _faceName;

            return new GdiFont(lf);
		}

        /// <summary>
        /// Creates a GDI+ font from the current settings.
        /// </summary>
        /// <returns>The GDI+ Font</returns>
        [Obsolete("This is method is not suggested to used\nInstead, you can create a Gdi.Font first, then call Font.ToGdiplusFont()")]
        public System.Drawing.Font CreateGdiplusFont()
        {
            // Builds the same LOGFONT as Create, but passes the temporary handle to Font.FromHfont
            // and deletes it once the GDI+ font exists.
            NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();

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

            IntPtr hFont = NativeMethods.CreateFontIndirect(ref lf);
            System.Drawing.Font font = System.Drawing.Font.FromHfont(hFont);
            NativeMethods.DeleteObject(hFont);
            return font;
        }

        public static GdiFont Zoom(GdiFont font, float ratio)
        {
            // The point size is truncated to an int before the size constructor runs: Size 9 with
            // ratio 1.5 gives 13.5, so 13 pt, which at 96 DPI becomes height -(1248/72) = -17.
            return new GdiFont(font, (int)(font.Size * ratio));
        } 

        public static GdiFont Bold(GdiFont font)
        {
            // An already bold font is cloned into a separate handle. Otherwise the style
            // constructor receives only Bold, so any italic, underline or strikeout on font is
            // cleared.
            return (font.Bold) ? (GdiFont)font.Clone() : new GdiFont(font, System.Drawing.FontStyle.Bold);
        }

        internal static FontBuilder FromNative(NativeTypes.LOGFONT lf)
        {
            // Splits lfPitchAndFamily and reads the flags as the first constructor does, passing
            // everything in the full constructor's order.
            return new FontBuilder(lf.lfFaceName, (FontFamily)(lf.lfPitchAndFamily & 0xf0),
                lf.lfHeight, lf.lfEscapement, lf.lfWidth, lf.lfWeight, lf.lfItalic == 1, lf.lfUnderline == 1, lf.lfStrikeOut == 1,
                lf.lfOrientation, lf.lfCharSet, (FontOutPrecision)lf.lfOutPrecision, (FontClipPrecision)lf.lfClipPrecision,
                (FontQuality)lf.lfQuality, (FontPitch)(lf.lfPitchAndFamily & 0x0f));
        }

        internal static NativeTypes.LOGFONT ToNative(FontBuilder fb)
        {
            // Fills a LOGFONT the same way Create does but creates no handle, so there is nothing
            // to release.
            NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();
            lf.lfFaceName = fb._faceName;
            lf.lfHeight = fb._height;
            lf.lfWidth = fb._width;
            lf.lfEscapement = fb._escapement;
            lf.lfOrientation = fb._orientation;
            lf.lfWeight = fb._weight;
            lf.lfItalic = (byte)(fb._italic ? 1 : 0);
            lf.lfUnderline = (byte)(fb._underline ? 1 : 0);
            lf.lfStrikeOut = (byte)(fb._strikeOut ? 1 : 0);
            lf.lfCharSet = fb._charSet;
            lf.lfOutPrecision = (byte)fb._outPrecision;
            lf.lfClipPrecision = (byte)fb._clipPrecision;
            lf.lfQuality = (byte)fb._quality;
            lf.lfPitchAndFamily = (byte)((byte)fb._pitch | (byte)fb._family);
            lf.lfFaceName = fb._faceName;

            return lf;
        }
	}
}
