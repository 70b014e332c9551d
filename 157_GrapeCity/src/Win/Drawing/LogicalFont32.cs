using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.Win.Drawing
{
    using p = GrapeCity.Win.Drawing.WindowMessageHelper; // (moved inside: a global class p of 036 is visible here; the LOGFONT is Font32's)
    /// <summary>
	/// Represents the logical font object (32bit).
	/// </summary>
    [Serializable]
    internal sealed class LogicalFont32 : MarshalByRefObject
    {
        /// <summary>
		/// Gets the default LogicalFont32.
		/// </summary>
        public static readonly LogicalFont32 Default = FromFont(Control.DefaultFont);

        /// <summary>
        /// Only FromFont overwrites this unit. Instances built by the constructor or the other
        /// factories keep Pixel, and ToFont uses this unit both to convert the size and to build
        /// the result.
        /// </summary>
        private GraphicsUnit _unit = GraphicsUnit.Pixel;
        private int _height = 0;
        private int _width = 0;
        private int _escapement = 0;
        private int _orientation = 0;
        private int _weight = 0;
        private bool _italic = false;
        private bool _underline = false;
        private bool _strikeOut = false;
        private byte _charSet = 0;
        private Font32OutPrecision _outPrecision = Font32OutPrecision.Default;
        private Font32ClipPrecision _clipPrecision = Font32ClipPrecision.Default;
        private Font32Quality _quality = Font32Quality.Default;
        private Font32Pitch _pitch = Font32Pitch.Default;
        private Font32Family _family = Font32Family.Default;
        private string _faceName = string.Empty;

        /// <summary>
		/// Initializes a new instance of the <see cref="LogicalFont32"/> class.
		/// </summary>
        public LogicalFont32(
            int height,
            int width,
            int escapement,
            int orientation,
            int weight,
            bool italic,
            bool underline,
            bool strikeOut,
            byte charSet,
            Font32OutPrecision outPrecision,
            Font32ClipPrecision clipPrecision,
            Font32Quality quality,
            Font32Pitch pitch,
            Font32Family family,
            string faceName)
        {
            // Values are stored exactly as given, with no range check. Weight, escapement and the
            // enums reach the native structure unchanged through ToNativeLogicalFont.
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
		/// Gets the height of the font.
		/// </summary>
        public int Height => this._height;

        /// <summary>
		/// Gets the average character width of the font.
		/// </summary>
        public int Width => this._width;

        /// <summary>
		/// Gets the angle, in tenths of degrees, between the escapement vector and the x-axis of the device.
		/// </summary>
        public int Escapement => this._escapement;

        /// <summary>
		/// Gets the angle, in tenths of degrees, between each character's base line and the 
		/// x-axis of the device.
		/// </summary>
        public int Orientation => this._orientation;

        /// <summary>
		/// Gets the weight of the font in the range 0 through 1000.
		/// </summary>
        public int Weight => this._weight;

        /// <summary>
		/// Gets a <see cref="Boolean">value</see> indicating whether the font uses italic formating.
		/// </summary>
        public bool Italic => this._italic;

        /// <summary>
		/// Gets a <see cref="Boolean">value</see> indicating whether the font uses underline formatting.
		/// </summary>
        public bool Underline => this._underline;

        /// <summary>
		/// Gets a <see cref="Boolean">value</see> indicating whether the font uses strikeout formatting.
		/// </summary>
        public bool StrikeOut => this._strikeOut;

        /// <summary>
		/// Gets the character set of the font.
		/// </summary>
        public byte CharSet => this._charSet;

        /// <summary>
		/// Gets the output <see cref="Font32OutPrecision">precision</see>, which defines how closely the output
		/// must match the requested font's height, width, character orientation, escapement,
		/// pitch, and font type.
		/// </summary>
        public Font32OutPrecision OutPrecision => this._outPrecision;

        /// <summary>
		/// Gets the clipping <see cref="Font32ClipPrecision">precision</see>, which defines how to clip
		/// characters that are partially outside the clipping region.
		/// </summary>
        public Font32ClipPrecision ClipPrecision => this._clipPrecision;

        /// <summary>
		/// Gets the output <see cref="Font32Quality">quality</see>.
		/// </summary>
        public Font32Quality Quality => this._quality;

        /// <summary>
		/// Gets the <see cref="Font32Pitch">pitch</see> of the <see cref="LogicalFont32"/>.
		/// </summary>
        public Font32Pitch Pitch => this._pitch;

        /// <summary>
		/// Gets the <see cref="Font32Family">family</see> of the <see cref="LogicalFont32"/>.
		/// </summary>
        public Font32Family Family => this._family;

        /// <summary>
		/// Gets the name of the typeface of the font.
		/// </summary>
        public string FaceName => this._faceName;

        /// <summary>
		/// Creates a <see cref="LogicalFont32"/> from the specified <see cref="Font"/>.
		/// </summary>
        public static LogicalFont32 FromFont(Font font)
        {
            // A null font yields null rather than a default font.
            if (font == null) return null;
            IntPtr hFont = font != null ? font.ToHfont() : Control.DefaultFont.ToHfont();
            p.LOGFONT lf = new p.LOGFONT();
            // Fills lf from the native handle. This must run before DeleteObject, because
            // afterwards the handle no longer refers to a font.
            p.NativeMethods.GetObject(hFont, Marshal.SizeOf(typeof(p.LOGFONT)), ref lf);
            // ToHfont creates a new GDI font handle that the caller owns. It is released here once
            // the LOGFONT has been copied out, so each call creates no lasting GDI object.
            p.NativeMethods.DeleteObject(hFont);
            var logicalFont = FromNativeLogicalFont(lf);
            // Keeping the managed font's unit lets ToFont rebuild the Font in the same unit it
            // came from.
            logicalFont._unit = font.Unit;
            return logicalFont;
        }

        /// <summary>
		/// Creates a <see cref="LogicalFont32"/> from the specified <see cref="Font32"/>.
		/// </summary>
        public static LogicalFont32 FromFont32(Font32 font)
        {
            if (font == null) return null;
            p.LOGFONT lf = new p.LOGFONT();
            // A Font32 carries no GraphicsUnit, so the result keeps the default Pixel unit.
            font.ToLogFont(out lf);
            return FromNativeLogicalFont(lf);
        }

        /// <summary>
		/// Creates a <see cref="LogicalFont32"/> from the specified native logical font.
		/// </summary>
        public static LogicalFont32 FromNativeLogicalFont(p.LOGFONT logFont)
        {
            // The native boolean bytes map to true for any nonzero value, so a byte of 1 and a
            // byte of 255 both read as true.
            return new LogicalFont32(
                logFont.lfHeight,
                logFont.lfWidth,
                logFont.lfEscapement,
                logFont.lfOrientation,
                logFont.lfWeight,
                logFont.lfItalic != 0,
                logFont.lfUnderline != 0,
                logFont.lfStrikeOut != 0,
                logFont.lfCharSet,
                (Font32OutPrecision)logFont.lfOutPrecision,
                (Font32ClipPrecision)logFont.lfClipPrecision,
                (Font32Quality)logFont.lfQuality,
                (Font32Pitch)(byte)(logFont.lfPitchAndFamily & 0x0f),
                (Font32Family)(byte)(logFont.lfPitchAndFamily & 0xf0),
                logFont.lfFaceName);
        }

        /// <summary>
		/// Creates a native logical font from the specified <see cref="LogicalFont32"/>.
		/// </summary>
        public static p.LOGFONT ToNativeLogicalFont(LogicalFont32 logFont)
        {
            // logFont must not be null, since its fields are read directly.
            return new p.LOGFONT()
            {
                lfHeight = logFont._height,
                lfWidth = logFont._width,
                lfEscapement = logFont._escapement,
                lfOrientation = logFont._orientation,
                lfWeight = logFont._weight,
                lfItalic = (byte)(logFont._italic ? 1 : 0),
                lfUnderline = (byte)(logFont._underline ? 1 : 0),
                lfStrikeOut = (byte)(logFont._strikeOut ? 1 : 0),
                lfCharSet = logFont._charSet,
                lfOutPrecision = (byte)logFont._outPrecision,
                lfClipPrecision = (byte)logFont._clipPrecision,
                lfQuality = (byte)logFont._quality,
                lfPitchAndFamily = (byte)((byte)logFont._pitch | (byte)logFont._family),
                lfFaceName = logFont._faceName
            };
        }

        /// <summary>
		/// Creates a <see cref="Font32"/> from the specified <see cref="LogicalFont32"/>.
		/// </summary>
        public static Font32 ToFont32(LogicalFont32 logFont)
        {
            if (logFont == null) return null;
            return Font32.FromLogFont(ToNativeLogicalFont(logFont));
        }

        /// <summary>
		/// Creates a <see cref="Font"/> from the specified <see cref="LogicalFont32"/>.
		/// </summary>
        public static Font ToFont(LogicalFont32 logFont)
        {
            if(logFont==null) return null;
            // The native height is in pixels whatever its sign. The magnitude is converted to
            // _unit; for example, a height of -12 is treated as 12 pixels. A height of 0 gives a
            // size of 0.
            float size = GraphicsUnitHelper.FontUnitConvert(
                Math.Abs((float)logFont._height),
                GraphicsUnit.Pixel,
                logFont._unit);
            FontStyle style = FontStyle.Regular;
            if (logFont._italic) style |= FontStyle.Italic;
            if (logFont._strikeOut) style |= FontStyle.Strikeout;
            if (logFont._underline) style |= FontStyle.Underline;
            // A weight of 700 or more counts as bold. A weight of 600 stays regular, because
            // FontStyle has no intermediate weights.
            if (logFont._weight >= 700) style |= FontStyle.Bold;
            // The character set is passed as the GDI character set of the new Font.
            return new Font(logFont._faceName, size, style, logFont._unit, logFont._charSet);
        }
    }
}
