/*
 * Holds a handle in fj that NativeMethods.dc returns for a LOGFONT, along with managed copies of
 * that LOGFONT's style, face name, character set and height. Each constructor gets its LOGFONT in
 * its own way: read back from another GdiFont's handle, taken from a System.Drawing.Font through
 * ToHfont, or passed in directly. Each then passes it to dc, throws FontCreationException on a
 * zero result, stores the result in fj and calls ApplyLogFont so the cached fields match that same
 * LOGFONT. LogPixelsY, DefaultFont and Metrics are each filled on first read and reused after
 * that. ToSystemFont turns the stored height back into a System.Drawing.Font in the unit recorded
 * in unit.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.CodeDom.Compiler;
using System.Windows.Forms;

internal sealed class GdiFont : FontBase
{
	private FontStyle style;

	private string faceName;

	private byte charSet;

	/// <summary>
	/// Raw lfHeight. A negative value, which is what the size constructor writes, is a character
	/// height in pixels under the LOGFONT rules, so PointSize and ToSystemFont use its absolute
	/// value.
	/// </summary>
	private int height;

	/// <summary>
	/// Null until Metrics is first read. It is never reset, because no member here changes the font
	/// after construction.
	/// </summary>
	private FontMetrics? metrics;

	/// <summary>
	/// Read only by ToSystemFont. It stays Point unless FromFont or Clone copies another font's
	/// unit into it.
	/// </summary>
	private GraphicsUnit unit = GraphicsUnit.Point;

	public static GdiFont DefaultFont
	{
		get
		{
			if (GdiFont.cachedDefaultFont == null)
			{
				// Built once from Control.DefaultFont and then handed out as the same instance on
				// every later read.
				GdiFont.cachedDefaultFont = GdiFont.FromFont(Control.DefaultFont);
			}
			return GdiFont.cachedDefaultFont;
		}
	}

	private static int LogPixelsY
	{
		get
		{
			// The value -1 marks "not read yet". Once set, the value is never read again, so later
			// changes to the device are not picked up.
			if (GdiFont.cachedLogPixelsY == -1)
			{
				IntPtr hdc = NativeMethods.fr(IntPtr.Zero);
				GdiFont.cachedLogPixelsY = NativeMethods.ao(hdc, 88);
				NativeMethods.gh(IntPtr.Zero, hdc);
			}
			return GdiFont.cachedLogPixelsY;
		}
	}

	public GdiFont(GdiFont source, FontStyle fontStyle)
	{
		NativeStructs.LOGFONT logFont;
		logFont = default(NativeStructs.LOGFONT);
		IntPtr sourceHandle = source.fj;
		int logFontSize = Marshal.SizeOf(typeof(NativeStructs.LOGFONT));
		NativeMethods.ag(sourceHandle, logFontSize, ref logFont);
		// Bold sets weight 700; without Bold the weight is set to normal (400). Italic, strikeout
		// and underline are set or cleared to match fontStyle.
		if ((fontStyle & FontStyle.Bold) != 0)
		{
			logFont.lfWeight = 700;
		}
		else
		{
			logFont.lfWeight = 400;
		}
		if ((fontStyle & FontStyle.Italic) != 0)
		{
			logFont.lfItalic = 1;
		}
		else
		{
			logFont.lfItalic = 0;
		}
		if ((fontStyle & FontStyle.Strikeout) != 0)
		{
			logFont.lfStrikeOut = 1;
		}
		else
		{
			logFont.lfStrikeOut = 0;
		}
		if ((fontStyle & FontStyle.Underline) != 0)
		{
			logFont.lfUnderline = 1;
		}
		else
		{
			logFont.lfUnderline = 0;
		}
		// Only the weight and the three style flags differ from source. The face, height and
		// character set come unchanged from source's LOGFONT.
		IntPtr handle = NativeMethods.dc(ref logFont);
		if (handle == IntPtr.Zero)
		{
			throw new FontCreationException();
		}
		this.fj = handle;
		this.ApplyLogFont(logFont);
	}

	public GdiFont(GdiFont source, float size)
	{
		NativeStructs.LOGFONT logFont;
		logFont = default(NativeStructs.LOGFONT);
		IntPtr sourceHandle = source.fj;
		int logFontSize = Marshal.SizeOf(typeof(NativeStructs.LOGFONT));
		NativeMethods.ag(sourceHandle, logFontSize, ref logFont);
		// Points become negative pixels, with integer division: size 9 at LogPixelsY 96 gives 864
		// / 72 = 12, so -12. Size 9.1 gives (int)873.6 = 873, and 873 / 72 truncates to 12.
		logFont.lfHeight = -((int)(size * GdiFont.LogPixelsY) / 72);
		IntPtr handle = NativeMethods.dc(ref logFont);
		if (handle == IntPtr.Zero)
		{
			throw new FontCreationException();
		}
		this.fj = handle;
		this.ApplyLogFont(logFont);
	}

	/// <summary>
	/// Uses Regular style and character set 0.
	/// </summary>
	public GdiFont(string faceName, float size) : this(faceName, size, FontStyle.Regular, 0)
	{
	}

	public GdiFont(string faceName, float size, FontStyle fontStyle, byte charSet)
	{
		// The size is taken in points, and the new instance keeps unit at its default of Point.
		Font font = new Font(faceName, size, fontStyle, GraphicsUnit.Point, charSet);
		IntPtr hFont = font.ToHfont();
		NativeStructs.LOGFONT logFont;
		logFont = default(NativeStructs.LOGFONT);
		int logFontSize = Marshal.SizeOf(typeof(NativeStructs.LOGFONT));
		NativeMethods.ag(hFont, logFontSize, ref logFont);
		IntPtr handle = NativeMethods.dc(ref logFont);
		if (handle == IntPtr.Zero)
		{
			throw new FontCreationException();
		}
		this.fj = handle;
		this.ApplyLogFont(logFont);
		// The temporary handle from ToHfont and the Font are released only after their LOGFONT has
		// been copied into the new handle.
		NativeMethods.b(hFont);
		font.Dispose();
	}

	internal GdiFont(NativeStructs.LOGFONT logFont)
	{
		IntPtr handle = NativeMethods.dc(ref logFont);
		if (handle == IntPtr.Zero)
		{
			throw new FontCreationException();
		}
		this.fj = handle;
		this.ApplyLogFont(logFont);
	}

	public string FaceName
	{
		get
		{
			return this.faceName;
		}
	}

	public FontStyle Style
	{
		get
		{
			return this.style;
		}
	}

	public bool Bold
	{
		get
		{
			return (this.Style & FontStyle.Bold) != 0;
		}
	}

	public bool Italic
	{
		get
		{
			return (this.Style & FontStyle.Italic) != 0;
		}
	}

	public bool Underline
	{
		get
		{
			return (this.Style & FontStyle.Underline) != 0;
		}
	}

	public bool Strikeout
	{
		get
		{
			return (this.Style & FontStyle.Strikeout) != 0;
		}
	}

	public byte CharSet
	{
		get
		{
			return this.charSet;
		}
	}

	public int Height
	{
		get
		{
			return this.height;
		}
	}

	public float PointSize
	{
		get
		{
			// This is the reverse of the size constructor, in floating point: |-12| * 72 = 864,
			// and 864 / 96 gives 9 points.
			return (float)(Math.Abs(this.height) * 72) / (float)GdiFont.LogPixelsY;
		}
	}

	public FontMetrics Metrics
	{
		get
		{
			// The first read fills metrics and later reads return the stored copy.
			if (this.metrics == null)
			{
				NativeStructs.TEXTMETRIC textMetric;
				textMetric = default(NativeStructs.TEXTMETRIC);
				// Passes fj to a on the shared EmptyContext surface and keeps what a returns. That
				// value is passed back right after the read, so the surface is left as it was
				// found.
				IntPtr previousFont = GdiGraphics.EmptyContext.Surface.a(this.fj);
				NativeMethods.l(GdiGraphics.EmptyContext.Surface.fk, ref textMetric);
				GdiGraphics.EmptyContext.Surface.a(previousFont);
				FontMetrics value;
				value = default(FontMetrics);
				value.a = textMetric.a;
				value.b = textMetric.b;
				value.c = textMetric.c;
				value.d = textMetric.d;
				value.e = textMetric.e;
				value.f = textMetric.f;
				value.g = textMetric.g;
				value.h = textMetric.h;
				value.i = textMetric.i;
				value.j = textMetric.j;
				value.k = textMetric.k;
				value.l = textMetric.l;
				value.m = textMetric.m;
				value.n = textMetric.n;
				value.o = textMetric.o;
				value.p = textMetric.p;
				value.q = textMetric.q;
				value.r = textMetric.r;
				value.s = textMetric.s;
				value.t = textMetric.t;
				this.metrics = new FontMetrics?(value);
			}
			return this.metrics.Value;
		}
	}

	public override object Clone()
	{
		NativeStructs.LOGFONT logFont;
		logFont = default(NativeStructs.LOGFONT);
		IntPtr sourceHandle = this.fj;
		int logFontSize = Marshal.SizeOf(typeof(NativeStructs.LOGFONT));
		NativeMethods.ag(sourceHandle, logFontSize, ref logFont);
		GdiFont clone = new GdiFont(logFont);
		// The LOGFONT constructor leaves unit at Point, so the source's unit is copied over to
		// keep ToSystemFont's output the same for the clone.
		clone.unit = this.unit;
		return clone;
	}

	private void ApplyLogFont(NativeStructs.LOGFONT logFont)
	{
		// Style is rebuilt from Regular each time. Bold is set only when the weight is exactly
		// 700, so a weight such as 600 reads as not bold.
		this.style = FontStyle.Regular;
		if (logFont.lfItalic != 0)
		{
			this.style |= FontStyle.Italic;
		}
		if (logFont.lfUnderline != 0)
		{
			this.style |= FontStyle.Underline;
		}
		if (logFont.lfStrikeOut != 0)
		{
			this.style |= FontStyle.Strikeout;
		}
		if (logFont.lfWeight == 700)
		{
			this.style |= FontStyle.Bold;
		}
		this.faceName = logFont.lfFaceName;
		this.charSet = logFont.lfCharSet;
		this.height = logFont.lfHeight;
	}

	public static GdiFont FromFont(Font font)
	{
		IntPtr hFont;
		// A null font falls back to Control.DefaultFont both for the LOGFONT and for the unit.
		if (font != null)
		{
			hFont = font.ToHfont();
		}
		else
		{
			Font defaultFont = Control.DefaultFont;
			hFont = defaultFont.ToHfont();
		}
		NativeStructs.LOGFONT logFont;
		logFont = default(NativeStructs.LOGFONT);
		int logFontSize = Marshal.SizeOf(typeof(NativeStructs.LOGFONT));
		NativeMethods.ag(hFont, logFontSize, ref logFont);
		GdiFont result;
		try
		{
			GdiFont gdiFont = new GdiFont(logFont);
			if (font != null)
			{
				gdiFont.unit = font.Unit;
			}
			else
			{
				Font defaultFont = Control.DefaultFont;
				gdiFont.unit = defaultFont.Unit;
			}
			result = gdiFont;
		}
		finally
		{
			// The handle from ToHfont is released even if the constructor throws
			// FontCreationException.
			NativeMethods.b(hFont);
		}
		return result;
	}

	public static Font ToSystemFont(GdiFont font)
	{
		// |Height| / LogPixelsY gives inches, which are then scaled per unit. For height -12 at
		// 96, that is 0.125; Point gives 0.125 * 72 = 9 and Pixel gives 0.125 * 96 = 12.
		float size = (float)Math.Abs(font.Height) / (float)GdiFont.LogPixelsY;
		switch (font.unit)
		{
		case GraphicsUnit.Display:
			size *= 75f;
			break;
		case GraphicsUnit.Document:
			size *= 264f;
			break;
		case GraphicsUnit.Point:
			size *= 72f;
			break;
		case GraphicsUnit.Millimeter:
			size *= 25.548388f;
			break;
		case GraphicsUnit.Pixel:
			size *= GdiFont.LogPixelsY;
			break;
		// Inch and any other unit not listed keep the bare quotient from above.
		case GraphicsUnit.World:
			size *= 99f;
			break;
		}
		return new Font(font.FaceName, size, font.Style, font.unit, font.CharSet);
	}

	private static GdiFont cachedDefaultFont = null;

	private static int cachedLogPixelsY = -1;
}
