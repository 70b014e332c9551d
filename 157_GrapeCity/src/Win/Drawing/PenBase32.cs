using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace GrapeCity.Win.Drawing
{
    using p = GrapeCity.Win.Drawing.WindowMessageHelper; // (moved inside: a global class p of 036 is visible here; the LOGFONT is Font32's)
    /// <summary>
    /// Represents the base class of pen (32bit).
    /// </summary>
    internal class PenBase32 : GdiBase
    {
        /// <summary>
        /// These are native pen style flags. Every pen is created geometric with flat end caps, and
        /// user style means a custom dash array is in use.
        /// </summary>
        protected const int PS_USERSTYLE = 7;
        protected const int PS_ENDCAP_FLAT = 0x200;
        protected const int PS_GEOMETRIC = 0x10000;

        /// <summary>
        /// The LOGPEN is read lazily from the handle and cached. It stays valid only until
        /// SetNative installs a new handle.
        /// </summary>
        private p.LOGPEN _elp = null;
        /// <summary>
        /// This holds the dash entries read from the current handle. It is refilled as a side
        /// effect of reading LogPen.
        /// </summary>
        internal int[] _pattern = null;

        /// <summary>
		/// Gets or sets color of the pen.
		/// </summary>
        public Color Color
        {
            get
            {
                return ColorTranslator.FromWin32(LogPen.elpColor);
            }
            set
            {
                if (Color != value)
                {
                    // The pen is recreated from the current style bits and pattern with only the
                    // color changed. A GDI pen cannot be modified in place.
                    SetNative(CreatePen(LogPen.elpPenStyle, ColorTranslator.ToWin32(value), Width, _pattern));
                }
            }
        }

        /// <summary>
		/// Gets or sets width of the pen.
		/// </summary>
        public int Width
        {
            get
            {
                return LogPen.elpWidth;
            }
            set
            {
                if (!(Width == value))
                {
                    // Width changes also recreate the pen, keeping the existing style, color and
                    // pattern.
                    SetNative(CreatePen(LogPen.elpPenStyle, LogPen.elpColor, value, _pattern));
                }
            }
        }

        // LOGPEN! not PenStyle.
        protected p.LOGPEN LogPen
        {
            get
            {
                if (_elp == null)
                    _elp = GetPenObject(Handle);
                return _elp;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override object Clone()
        {
            throw new NotSupportedException();
        }

        /// <summary>
		/// Resets HANDLE and LOGPEN structure member of the pen.
		/// </summary>
        protected override void SetNative(IntPtr handle)
        {
            // Both caches are cleared before the new handle is stored. Otherwise LogPen and
            // Pattern would report the previous pen's values.
            _pattern = null;
            _elp = null;
            base.SetNative(handle);
        }

        /// <summary>
		/// Requests that the operating system create a pen based on the parameters.
		/// </summary>
        protected virtual IntPtr CreatePen(int style, int COLORREF, int width, int[] pattern)
        {
            // Passing any pattern forces user style. Without a pattern, the count passed to the
            // native call is 0 and the pattern is null.
            if (pattern != null) style |= PS_USERSTYLE;
            p.LOGBRUSH lb = new p.LOGBRUSH();
            lb.Color = COLORREF;
            // Widths of zero or less become 1. For example, a width of -3 creates a 1-pixel pen.
            width = Math.Max(1, width);
            return p.NativeMethods.ExtCreatePen(
                PS_GEOMETRIC | PS_ENDCAP_FLAT | style,
                width, ref lb, (pattern != null ? pattern.Length : 0), pattern);
        }

        private p.LOGPEN GetPenObject(IntPtr handle)
        {
            p.LOGPEN elp;
            // Calling with a size of 0 returns the number of bytes needed. For a user-style pen,
            // this includes the dash entries that follow the fixed structure.
            int n = p.NativeMethods.GetObject(handle, 0, IntPtr.Zero);
            IntPtr gpMem = System.Runtime.InteropServices.Marshal.AllocHGlobal(n);
            p.NativeMethods.GetObject(handle, n, gpMem);
            elp = (p.LOGPEN)System.Runtime.InteropServices.Marshal.PtrToStructure(gpMem, typeof(p.LOGPEN));
            bool isExt = elp.elpNumEntries > 0;
            if (isExt)
            {
                _pattern = new int[elp.elpNumEntries];
                // The dash entries start directly after the fixed LOGPEN bytes in the buffer, and
                // elpNumEntries of them are copied.
                Marshal.Copy(gpMem + Marshal.SizeOf(typeof(p.LOGPEN)), _pattern, 0, elp.elpNumEntries);
            }
            // PtrToStructure and Marshal.Copy have already copied the data out, so the buffer can
            // be freed before returning.
            Marshal.FreeHGlobal(gpMem);
            return elp;
        }
    }

    /// *********************************************************
    /// .NET PEN
    /// *********************************************************
    /// <summary>
	/// Represents the pen object of System (32bit).
	/// </summary>
    internal sealed class SystemPen32 : PenBase32
    {
        /// <summary>
		/// Initializes a new instance of the <see cref="SystemPen32"/> class.
		/// </summary>
        public SystemPen32()
            : this(SystemLineStyle.Solid, Color.Black, 1)
        {
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="SystemPen32"/> class.
		/// </summary>
        public SystemPen32(Color color)
            : this(SystemLineStyle.Solid, color, 1)
        {
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="SystemPen32"/> class.
		/// </summary>
        public SystemPen32(Color color, int width)
            : this(SystemLineStyle.Solid, color, width)
        {
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="SystemPen32"/> class.
		/// </summary>
        public SystemPen32(SystemLineStyle style, Color color, int width)
        {
            SetNative(CreatePen(style, color, width));
        }
        
        /// <summary>
		/// Gets or sets style of the pen.
		/// </summary>
        public SystemLineStyle Style
        {
            get
            {
                // Only the low byte holds the line style. The geometric and end cap flags are
                // masked off, so 0x10202 reads as style 2.
                return (SystemLineStyle)(LogPen.elpPenStyle & 0xFF);
            }
            set
            {
                if (!(Style == value))
                {
                    SetNative(CreatePen(value, Color, Width));
                }
            }
        }
        
        /// <summary>
		/// Defines an implicit conversion of a native <see cref="Pen">System.Drawing.Pen</see> object to an <see cref="SystemPen32"/>.
		/// </summary>
        public static implicit operator SystemPen32(Pen pen)
        {
            // A custom dash pattern cannot be expressed as a SystemLineStyle, so this conversion
            // rejects it.
            if (pen.DashStyle == DashStyle.Custom) throw new ArgumentOutOfRangeException();
            // The width is truncated toward zero, so a 1.9 width becomes 1.
            return new SystemPen32((SystemLineStyle)pen.DashStyle, pen.Color, (int)pen.Width);
        }

        private IntPtr CreatePen(SystemLineStyle style, Color color, int width)
        {
            // A null pattern means the style value alone decides the dash.
            return CreatePen((int)style, ColorTranslator.ToWin32(color), width, null);
        }
    }

    /// *********************************************************
    /// Custom PEN
    /// *********************************************************
    /// <summary>
	/// Represents the custom pen object (32bit).
	/// </summary>
    internal sealed class CustomPen32 : PenBase32
    {
        private static CustomPen32 _dashD9S3 = null;
        private static CustomPen32 _dashD3S1 = null;
        private static CustomPen32 _dashD9S3D3S3 = null;
        private static CustomPen32 _dashD3S3D3S3D9S3 = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPen32"/> class (-_-_).
        /// </summary>
        public static CustomPen32 DashD9S3(Color color, int width)
        {
            // One instance per pattern is cached and shared by every caller. A later change to its
            // color, width or pattern through one caller is seen by all others.
            if (_dashD9S3 == null) _dashD9S3 = new CustomPen32(new int[] { 9, 3 }, color, width);
            return _dashD9S3;
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="CustomPen32"/> class (- -- -).
		/// </summary>
        public static CustomPen32 DashD3S1(Color color, int width)
        {
            if (_dashD3S1 == null) _dashD3S1 = new CustomPen32(new int[] { 3, 1 }, color, width);
            return _dashD3S1;
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="CustomPen32"/> class (-_- -_-).
		/// </summary>
        public static CustomPen32 DashD9S3D3S3(Color color, int width)
        {
            if (_dashD9S3D3S3 == null) _dashD9S3D3S3 = new CustomPen32(new int[] { 9, 3, 3, 3 }, color, width);
            return _dashD9S3D3S3;
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="CustomPen32"/> class (- -_- -_-_).
		/// </summary>
        public static CustomPen32 DashD3S3D3S3D9S3(Color color, int width)
        {
            if (_dashD3S3D3S3D9S3 == null) _dashD3S3D3S3D9S3 = new CustomPen32(new int[] { 3,3,3,3,9,3 }, color, width);
            return _dashD3S3D3S3D9S3;
        }

        public CustomPen32()
            : this(Color.Black, 1)
        {
        }

        public CustomPen32(Color color)
            : this(color, 1)
        {
        }

        public CustomPen32(Color color, int width)
        {
            // Style 0 with no pattern creates a solid geometric pen.
            SetNative(CreatePen(0, ColorTranslator.ToWin32(color), width, null));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPen32"/> class.
        /// </summary>
        public CustomPen32(int[] pattern, Color color, int width)
        {
            SetNative(CreatePen( pattern, color, width));
        }

        /// <summary>
        /// Gets or sets array that represents a dash pattern.
        /// </summary>
        public int[] Pattern
        {
            get
            {
                    var tmp = LogPen; // panel内で変更する時に作ったパターン配列が捨てられるので毎回LogPenを取得する（_patternは破棄されtmpの保護対象になっていない）
                    return _pattern;
                
            }
            set
            {
                // Null or empty patterns are rejected, because user style needs at least one dash
                // entry.
                if (value == null || value.Length == 0) throw new NullReferenceException();
                SetNative(CreatePen( value, Color, Width));
            }
        }

        /// <summary>
        /// Defines an implicit conversion of a native <see cref="Pen">System.Drawing.Pen</see> object to an <see cref="CustomPen32"/>.
        /// </summary>
        public static implicit operator CustomPen32(Pen pen)
        {
            if (pen.DashPattern == null) throw new NullReferenceException();
            int[] pattern = new int[pen.DashPattern.Length];
            // Dash lengths are truncated to whole numbers, so 2.5 becomes 2.
            for (int i = 0; i < pattern.Length; i++) pattern[i] = (int)pen.DashPattern[i];
            return new CustomPen32(pattern, pen.Color, (int)pen.Width);
        }

        private IntPtr CreatePen(int[] pattern, Color color, int width)
        {
            return CreatePen(
                PS_USERSTYLE,
                ColorTranslator.ToWin32(color), width, pattern);
        }
    }
}
