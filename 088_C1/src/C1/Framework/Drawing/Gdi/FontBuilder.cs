using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace C1.Framework.Drawing.Gdi
{
    /// <summary>
    /// Mutable holder of LOGFONT fields; Create turns the current values into a new native Font,
    /// and the builder keeps no handle.
    /// </summary>
    internal sealed class FontBuilder
    {
        #region fields

        private int lfHeight;
        private int lfWidth;
        private int lfEscapement;
        private int lfOrientation;
        private int lfWeight;
        private bool lfItalic;
        private bool lfUnderline;
        private bool lfStrikeOut;
        private FontOutPrecision lfOutPrecision;
        private FontClipPrecision lfClipPrecision;
        private FontQuality lfQuality;
        private FontPitch lfPitch;
        private FontFamily lfFamily;
        /// <summary>
        /// Fields not set by a constructor keep their defaults, so the shorter constructors leave
        /// charset at 1 and face name empty unless given.
        /// </summary>
        private byte lfCharSet = 1;
        private string lfFaceName = string.Empty;

        #endregion

        /// <summary>
        /// Initializes a new instance of Gdi.FontBuilder
        /// </summary>
        /// <param name="font">font attributes to be used as the basis of new instance</param>
        public FontBuilder(Font font)
        {
            NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();
            // Only reads the attributes of font; the builder does not own or free its handle.
            NativeMethods.GetObject(font.Handle, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);

            lfHeight = lf.lfHeight;
            lfWidth = lf.lfWidth;
            lfEscapement = lf.lfEscapement;
            lfOrientation = lf.lfOrientation;
            lfWeight = lf.lfWeight;
            // Only the value 1 maps to true; any other nonzero byte reads as false here, while
            // Font treats every nonzero value as set.
            lfItalic = (lf.lfItalic == 1 ? true : false);
            lfUnderline = (lf.lfUnderline == 1 ? true : false);
            lfStrikeOut = (lf.lfStrikeOut == 1 ? true : false);
            lfCharSet = lf.lfCharSet;
            lfOutPrecision = (FontOutPrecision)lf.lfOutPrecision;
            lfClipPrecision = (FontClipPrecision)lf.lfClipPrecision;
            lfQuality = (FontQuality)lf.lfQuality;
            // The low four bits of lfPitchAndFamily hold pitch and the high four hold family;
            // Create joins them again with a bitwise or.
            lfPitch = (FontPitch)(lf.lfPitchAndFamily & 0xf);
            lfFamily = (FontFamily)(lf.lfPitchAndFamily & 0xf0);
            lfFaceName = lf.lfFaceName;
        }

        /// <summary>
        /// Initializes a new instance of Gdi.FontBuilder
        /// </summary>
        /// <param name="gdiplusFont">font attributes to be used as the basis of new instance</param>
        public FontBuilder(System.Drawing.Font gdiplusFont)
        {
            if (gdiplusFont == null)
            {
                throw new System.ArgumentNullException();
            }
            // gdiplusFont is known non-null here, so the fallback branch is never taken.
            IntPtr handle = gdiplusFont != null ? gdiplusFont.ToHfont() : System.Windows.Forms.Control.DefaultFont.ToHfont();
            NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();
            NativeMethods.GetObject(handle, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);
            // The temporary handle is deleted right after its LOGFONT is copied, since only the
            // values are kept.
            NativeMethods.DeleteObject(handle);

            lfHeight = lf.lfHeight;
            lfWidth = lf.lfWidth;
            lfEscapement = lf.lfEscapement;
            lfOrientation = lf.lfOrientation;
            lfWeight = lf.lfWeight;
            lfItalic = (lf.lfItalic == 1 ? true : false);
            lfUnderline = (lf.lfUnderline == 1 ? true : false);
            lfStrikeOut = (lf.lfStrikeOut == 1 ? true : false);
            lfCharSet = lf.lfCharSet;
            lfOutPrecision = (FontOutPrecision)lf.lfOutPrecision;
            lfClipPrecision = (FontClipPrecision)lf.lfClipPrecision;
            lfQuality = (FontQuality)lf.lfQuality;
            lfPitch = (FontPitch)(lf.lfPitchAndFamily & 0xf);
            lfFamily = (FontFamily)(lf.lfPitchAndFamily & 0xf0);
            lfFaceName = lf.lfFaceName;
        }

        /// <summary>
        /// Initializes a new instance of Gdi.fontBuilder with specified font, font style and orientation.
        /// </summary>
        public FontBuilder(
            string faceName,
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
            FontPitch pitch
        )
        {
            lfHeight = height;
            lfWidth = width;
            lfEscapement = escapement;
            lfOrientation = orientation;
            lfWeight = weight;
            lfItalic = italic;
            lfUnderline = underline;
            lfStrikeOut = strikeOut;
            lfCharSet = charSet;
            lfOutPrecision = outPrecision;
            lfClipPrecision = clipPrecision;
            lfQuality = quality;
            lfPitch = pitch;
            lfFamily = family;
            lfFaceName = faceName;
        }

        /// <summary>
        /// Initializes a new instance of Gdi.fontBuilder with specified faceName and height
        /// Width and style properties assumes default values.
        /// </summary>
        /// <param name="faceName">face name of the font to be used</param>
        /// <param name="height">height of font(-1 to -n) or character cell height(1 to n)</param>
        public FontBuilder(string faceName, int height) : this(faceName, FontFamily.FF_DONTCARE, height) { }

        /// <summary>
        /// Initializes a new instance of Gdi.fontBuilder with specified faceName, family and height
        /// Font Width and Style properties are assumed to default values.
        /// </summary>
        /// <param name="faceName">face name of the font to be used</param>
        /// <param name="family">family of the font</param>
        /// <param name="height">height of font(-1 to -n) or character cell height(1 to n)</param>
        public FontBuilder(string faceName, FontFamily family, int height)
        {
            // Weight, width, style, charset and precisions are left at field defaults.
            lfFaceName = faceName;
            lfFamily = family;
            lfHeight = height;
        }

        /// <summary>
        /// Initializes a new instance of Gdi.fontBuilder with specified font, height, family and font style.
        /// </summary>
        /// <param name="faceName">face name of the font to be used</param>
        /// <param name="family">family of the font</param>
        /// <param name="height">height of font(-1 to -n) or character cell height(1 to n)</param>
        /// <param name="fontStyle">font style of the new font</param>
        public FontBuilder(string faceName, FontFamily family, int height, System.Drawing.FontStyle fontStyle) : this(faceName, family, height, 0, fontStyle, 0, FontPitch.DEFAULT_PITCH) { }

        /// <summary>
        /// Initializes a new instance of Gdi.fontBuilder with specified font, height, family, font style and escapement.
        /// </summary>
        /// <param name="faceName">face name of the font to be used</param>
        /// <param name="family">family of the font</param>
        /// <param name="height">height of font(-1 to -n) or character cell height(1 to n)</param>
        /// <param name="escapement">escapement of font(in tenths of a degree)</param>
        /// <param name="fontStyle">font style of the new font</param>
        public FontBuilder(string faceName, FontFamily family, int height, int escapement, System.Drawing.FontStyle fontStyle) : this(faceName, family, height, escapement, fontStyle, 0, FontPitch.DEFAULT_PITCH) { }

        /// <summary>
        /// Initializes a new instance of Gdi.fontBuilder with specified font, height, family, font style and orientation.
        /// </summary>
        /// <param name="faceName">face name of the font to be used</param>
        /// <param name="family">family of the font</param>
        /// <param name="height">height of font(-1 to -n) or character cell height(1 to n)</param>
        /// <param name="fontStyle">font style of the new font</param>
        /// <param name="orientation">orientation of font(in tenths of a degree)</param>
        public FontBuilder(string faceName, FontFamily family, int height, System.Drawing.FontStyle fontStyle, int orientation) : this(faceName, family, height, 0, fontStyle, orientation, FontPitch.DEFAULT_PITCH) { }

        /// <summary>
        /// Initializes a new instance of Gdi.fontBuilder with specified font, height, family, font style and orientation.
        /// </summary>
        /// <param name="faceName">face name of the font to be used</param>
        /// <param name="family">family of the font</param>
        /// <param name="height">height of font(-1 to -n) or character cell height(1 to n)</param>
        /// <param name="fontStyle">font style of the new font</param>
        /// <param name="orientation">orientation of font(in tenths of a degree)</param>
        public FontBuilder(string faceName, FontFamily family, int height, int escapement, System.Drawing.FontStyle fontStyle, int orientation) : this(faceName, family, height, escapement, fontStyle, orientation, FontPitch.DEFAULT_PITCH) { }

        /// <summary>
        /// Initializes a new instance of Gdi.fontBuilder with specified font, height, family, font style and orientation.
        /// </summary>
        /// <param name="faceName">face name of the font to be used</param>
        /// <param name="family">family of the font</param>
        /// <param name="height">height of font(-1 to -n) or character cell height(1 to n)</param>
        /// <param name="fontStyle">font style of the new font</param>
        /// <param name="orientation">orientation of font(in tenths of a degree)</param>
        /// <param name="pitch">font pitch</param>
        public FontBuilder(string faceName, FontFamily family, int height, int escapement, System.Drawing.FontStyle fontStyle, int orientation, FontPitch pitch)
        {
            // Width, charset, precisions and quality keep field defaults, and family is not
            // stored, so the family argument has no effect in this constructor.
            lfHeight = height;
            lfFaceName = faceName;
            // Style flags only turn attributes on; a style without Bold leaves weight at 0.
            if ((fontStyle & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
            {
                lfWeight = 700;
            }
            if ((fontStyle & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
            {
                lfItalic = true;
            }
            if ((fontStyle & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout)
            {
                lfStrikeOut = true;
            }
            if ((fontStyle & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline)
            {
                lfUnderline = true;
            }
            lfEscapement = escapement;
            lfOrientation = orientation;
            lfPitch = pitch;
        }

        /// <summary>
        /// Gets or sets the possible height, in logical units, of the font's character cell or character.
        /// </summary>
        public int Height
        {
            get { return lfHeight; }
            set { lfHeight = value; }
        }

        /// <summary>
        /// Gets or sets the specified average width, in logical units, of characters in the font.
        /// </summary>
        public int Width
        {
            get { return lfWidth; }
            set { lfWidth = value; }
        }

        /// <summary>
        /// Gets or sets the angle, in tenths of degrees, between the escapement vector and the x-axis of the device.
        /// </summary>
        public int Escapement
        {
            get { return lfEscapement; }
            set { lfEscapement = value; }
        }

        /// <summary>
        /// Gets or sets the angle, in tenths of degrees, between each character's baseline and the x-axis of the device.
        /// </summary>
        public int Orientation
        {
            get { return lfOrientation; }
            set { lfOrientation = value; }
        }

        /// <summary>
        /// Gets or sets the specified weight of the font.
        /// </summary>
        public int Weight
        {
            get { return lfWeight; }
            set { lfWeight = value; }
        }

        /// <summary>
        /// Gets or sets whether an italic font is used.
        /// </summary>
        public bool Italic
        {
            get { return lfItalic; }
            set { lfItalic = value; }
        }

        /// <summary>
        /// Gets or sets whether underlined is used
        /// </summary>
        public bool Underline
        {
            get { return lfUnderline; }
            set { lfUnderline = value; }
        }

        /// <summary>
        /// Gets or sets whether a strikeout font is used.
        /// </summary>
        public bool StrikeOut
        {
            get { return lfStrikeOut; }
            set { lfStrikeOut = value; }
        }

        /// <summary>
        /// Gets or sets the character set
        /// </summary>
        public byte CharSet
        {
            get { return lfCharSet; }
            set { lfCharSet = value; }
        }

        /// <summary>
        /// Gets or sets the output precision. The output precision defines how closely
        /// the output must match the requested font's height, width, character orientation,
        /// escapement, pitch, and font type.
        /// </summary>
        public FontOutPrecision OutPrecision
        {
            get { return lfOutPrecision; }
            set { lfOutPrecision = value; }
        }

        /// <summary>
        /// Gets or sets the clipping precision. the clipping precision defines how to clip characters
        /// that are partially outside the clipping region!
        /// </summary>
        public FontClipPrecision ClipPrecision
        {
            get { return lfClipPrecision; }
            set { lfClipPrecision = value; }
        }

        /// <summary>
        /// Gets or sets the output quality. The output quality defines how carefully GDI must attempt
        /// to match the logical-font attributes to those of an actual physical font!
        /// </summary>
        public FontQuality Quality
        {
            get { return lfQuality; }
            set { lfQuality = value; }
        }

        /// <summary>
        /// Gets or sets the pitch of the font.
        /// </summary>
        public FontPitch Pitch
        {
            get { return lfPitch; }
            set { lfPitch = value; }
        }

        /// <summary>
        /// Gets or sets the family of the font.
        /// </summary>
        public FontFamily Family
        {
            get { return lfFamily; }
            set { lfFamily = value; }
        }

        /// <summary>
        /// Gets or sets the type face name of the font.
        /// </summary>
        public string FaceName
        {
            get { return lfFaceName; }
            set { lfFaceName = value; }
        }

        /// <summary>
        /// Creates a clone of this instance.
        /// </summary>
        public FontBuilder Clone()
        {
            // Arguments follow the full constructor's order, where escapement comes before width;
            // swapping them would exchange the two values.
            return new FontBuilder(lfFaceName, lfFamily, lfHeight, lfEscapement, lfWidth, lfWeight, lfItalic, lfUnderline, lfStrikeOut, lfOrientation, lfCharSet, lfOutPrecision, lfClipPrecision, lfQuality, lfPitch);
        }

        /// <summary>
        ///  Creates a new font with specified attributes.
        /// </summary>
        public Font Create()
        {
            // Each call builds a new Font with its own handle; the caller must dispose it.
            NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();

            lf.lfHeight = lfHeight;
            lf.lfWidth = lfWidth;
            lf.lfEscapement = lfEscapement;
            lf.lfOrientation = lfOrientation;
            lf.lfWeight = lfWeight;
            lf.lfItalic = (byte)(lfItalic ? 1 : 0);
            lf.lfUnderline = (byte)(lfUnderline ? 1 : 0);
            lf.lfStrikeOut = (byte)(lfStrikeOut ? 1 : 0);
            lf.lfCharSet = lfCharSet;
            lf.lfOutPrecision = (byte)lfOutPrecision;
            lf.lfClipPrecision = (byte)lfClipPrecision;
            lf.lfQuality = (byte)lfQuality;
            // Pitch and family share one byte, so each must stay in its own four bits or the or-ed
            // values collide.
            lf.lfPitchAndFamily = (byte)((byte)lfPitch | (byte)lfFamily);
            lf.lfFaceName = lfFaceName;

            return new Font(lf);
        }


        /// <summary>
        /// Create a Gdiplus.Font with specified attributes
        /// </summary>
        /// <returns>Gdiplus.Font object</returns>
        [System.Obsolete("This is method is not suggested to used\nInstead, you can create a Gdi.Font first, then call Font.ToGdiplusFont()")]
        public System.Drawing.Font CreateGdiplusFont()
        {
            NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();

            lf.lfHeight = lfHeight;
            lf.lfWidth = lfWidth;
            lf.lfEscapement = lfEscapement;
            lf.lfOrientation = lfOrientation;
            lf.lfWeight = lfWeight;
            lf.lfItalic = (byte)(lfItalic ? 1 : 0);
            lf.lfUnderline = (byte)(lfUnderline ? 1 : 0);
            lf.lfStrikeOut = (byte)(lfStrikeOut ? 1 : 0);
            lf.lfCharSet = lfCharSet;
            lf.lfOutPrecision = (byte)lfOutPrecision;
            lf.lfClipPrecision = (byte)lfClipPrecision;
            lf.lfQuality = (byte)lfQuality;
            lf.lfPitchAndFamily = (byte)((byte)lfPitch | (byte)lfFamily);
            lf.lfFaceName = lfFaceName;

            // FromHfont copies the attributes into a managed font, so the native handle can be
            // deleted straight away.
            IntPtr hFont = NativeMethods.CreateFontIndirect(ref lf);
            System.Drawing.Font gdiplusFont = System.Drawing.Font.FromHfont(hFont);
            NativeMethods.DeleteObject(hFont);
            return gdiplusFont;

        }

        #region Predefined factory functions

        /// <summary>
        /// Create a new zoom Gdi.Font based on existing Gdi.Font with specified zoom factor.
        /// </summary>
        /// <param name="font">Gdi.Font</param>
        /// <param name="zoomFactor">the size of zoom</param>
        public static Font Zoom(Font font, float zoomFactor)
        {
            // The zoomed point size is cast to int before the Font constructor, so fractions are
            // lost, e.g. size 11 with factor 1.5 gives 16, not 16.5.
            return new Font(font, (int)((float)font.Size * zoomFactor));
        }

        /// <summary>
        /// Based on the specified font to create a new bold Gdi.Font
        /// </summary>
        /// <param name="font">Gdi.Font</param>
        /// <returns>Bold Gdi.Font</returns>
        public static Font Bold(Font font)
        {
            // A font that is already bold is cloned rather than rebuilt, so the caller always gets
            // a new object to own and dispose.
            if (font.Bold)
            {
                return (Font)font.Clone();
            }
            else
            {
                return new Font(font, FontStyle.Bold);
            }
        }

        #endregion

        #region  Convert method between Gdi.FontBuilder and LOGFONT

        internal static FontBuilder FromLogFont(NativeTypes.LOGFONT structure)
        {
            return new FontBuilder(structure.lfFaceName, (FontFamily)(structure.lfPitchAndFamily & 0xf0), structure.lfHeight, structure.lfEscapement, structure.lfWidth, structure.lfWeight, (structure.lfItalic == 1 ? true : false), (structure.lfUnderline == 1 ? true : false), (structure.lfStrikeOut == 1 ? true : false), structure.lfOrientation, structure.lfCharSet, (FontOutPrecision)structure.lfOutPrecision, (FontClipPrecision)structure.lfClipPrecision, (FontQuality)structure.lfQuality, (FontPitch)(structure.lfPitchAndFamily & 0xf));
        }
        /// <summary>
        /// lfFaceName is assigned twice with the same value; the result is the same LOGFONT that
        /// Create builds.
        /// </summary>
        internal static NativeTypes.LOGFONT ToLogFont(FontBuilder fontBuilder)
        {
            NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();

            lf.lfFaceName = fontBuilder.lfFaceName;
            lf.lfHeight = fontBuilder.lfHeight;
            lf.lfWidth = fontBuilder.lfWidth;
            lf.lfEscapement = fontBuilder.lfEscapement;
            lf.lfOrientation = fontBuilder.lfOrientation;
            lf.lfWeight = fontBuilder.lfWeight;
            lf.lfItalic = (byte)(fontBuilder.lfItalic ? 1 : 0);
            lf.lfUnderline = (byte)(fontBuilder.lfUnderline ? 1 : 0);
            lf.lfStrikeOut = (byte)(fontBuilder.lfStrikeOut ? 1 : 0);
            lf.lfCharSet = fontBuilder.lfCharSet;
            lf.lfOutPrecision = (byte)fontBuilder.lfOutPrecision;
            lf.lfClipPrecision = (byte)fontBuilder.lfClipPrecision;
            lf.lfQuality = (byte)fontBuilder.lfQuality;
            lf.lfPitchAndFamily = (byte)((byte)fontBuilder.lfPitch | (byte)fontBuilder.lfFamily);
            lf.lfFaceName = fontBuilder.lfFaceName;

            return lf;
        }

        #endregion

    }
}
