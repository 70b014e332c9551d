/*
 * Wraps a GDI font handle and caches its face name, style, character set and height. Each
 * constructor builds or receives a LOGFONT and creates its own handle with CreateFontIndirect. A
 * zero handle throws BrushCreationException; otherwise the cached fields are read from that same
 * LOGFONT. Point sizes and pixel heights are converted with a screen DPI that is queried once.
 * FromGdiplusFont and ToGdiplusFont convert to and from System.Drawing.Font and carry the GDI+
 * unit in _unit.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Text;
using System.Resources;
using IntPtr = System.IntPtr;
using GrapeCity.Framework;
using BrushCreationException = GrapeCity.Framework.Spread.InputMan.CellType.SystemErrorException;

/// <summary>
/// Represents a gdi font.
/// For creating a GDI+ font from this instance, call <see cref="ToGdiplusFont"/>.
/// </summary>
internal sealed class GdiFont : GdiObject
{
	private FontStyle _style;
	private string _faceName;
	private byte _charSet;
	private int _height;

	private static GdiFont _controlDefault = null;

    /// <summary>
    /// -1 means not read yet; the first ScreenDpi access queries the screen device context once,
    /// and every later conversion reuses the cached value.
    /// </summary>
    private static int _screenDpi = -1;
    private static int ScreenDpi
    {
        get
        {
            if (_screenDpi == -1)
            {
                IntPtr h = NativeMethods.GetDC(System.IntPtr.Zero);
                _screenDpi = NativeMethods.GetDeviceCaps(h, 88); 
                NativeMethods.ReleaseDC(System.IntPtr.Zero, h);
            }
            return _screenDpi;
        }
    }

	public static GdiFont ControlDefault
	{
		get
		{
			// Created from Control.DefaultFont on first access and then shared by all callers.
			if(_controlDefault == null)
				_controlDefault = FromGdiplusFont(System.Windows.Forms.Control.DefaultFont);
			return _controlDefault;
		}
	}

	/// <summary>
	/// Reads the LOGFONT behind font, overwrites its weight and three style flags, and creates a
	/// separate handle, so face, height and character set stay those of font; _unit is not copied
	/// and stays Point.
	/// </summary>
	public GdiFont(GdiFont font, FontStyle fontStyle)
	{
		NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();

		NativeMethods.GetObject(font.Handle, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);
		// Bold sets weight 700 and no Bold sets normal weight 400; italic, strikeout and
		// underline are always overwritten too.
		if((fontStyle & FontStyle.Bold) != 0)
			lf.lfWeight = 700;
		else
			lf.lfWeight = 400;
		if((fontStyle & FontStyle.Italic) != 0)
			lf.lfItalic = 1;
		else
			lf.lfItalic = 0;
		if((fontStyle & FontStyle.Strikeout) != 0)
			lf.lfStrikeOut = 1;
		else
			lf.lfStrikeOut = 0;
		if((fontStyle & FontStyle.Underline) != 0)
			lf.lfUnderline = 1;
		else
			lf.lfUnderline = 0;

		IntPtr h = NativeMethods.CreateFontIndirect(ref lf);
		if(h == IntPtr.Zero)
			throw new BrushCreationException();
		Handle = h;
		InitFromLOGFONT(lf);
	}

    /// <summary>
    /// Only FromGdiplusFont sets this; fonts from any constructor or Clone keep Point.
    /// ToGdiplusFont uses it to scale the size and as the new font's unit.
    /// </summary>
    private GraphicsUnit _unit = GraphicsUnit.Point;
	/// <summary>
	/// Copies the LOGFONT behind font and replaces only the height, so face, style and character
	/// set carry over.
	/// </summary>
	public GdiFont(GdiFont font, float sizeInPoint)
	{
		NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();

		NativeMethods.GetObject(font.Handle, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);

		// Point size becomes a negative (character) pixel height at the screen DPI. For example,
		// 9 pt at 96 DPI gives -(9*96/72) = -12. The division is on integers, so any remainder is dropped.
		lf.lfHeight = -((int)(sizeInPoint * ScreenDpi) / 72);

		IntPtr h = NativeMethods.CreateFontIndirect(ref lf);
		if(h == IntPtr.Zero)
			throw new BrushCreationException();
		Handle = h;
		InitFromLOGFONT(lf);
	}

	public GdiFont(string familyName, float sizeInPoint)
        : this(familyName, sizeInPoint, FontStyle.Regular, 0)
    { }
    /// <summary>
    /// Lets GDI+ resolve the family and point size, reads the LOGFONT from the temporary handle
    /// ToHfont returns, and creates a separate handle for this instance.
    /// </summary>
    public GdiFont(string familyName, float sizeInPoint, FontStyle style, byte charSet)
    {
        System.Drawing.Font gdiplusFont = new System.Drawing.Font(familyName, sizeInPoint, style, GraphicsUnit.Point, charSet);
        IntPtr hFont = gdiplusFont?.ToHfont() ?? System.Windows.Forms.Control.DefaultFont.ToHfont();

        NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();
        NativeMethods.GetObject(hFont, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);

        IntPtr h = NativeMethods.CreateFontIndirect(ref lf);
        if (h == IntPtr.Zero)
            throw new BrushCreationException();
        Handle = h;
        InitFromLOGFONT(lf);

        NativeMethods.DeleteObject(hFont);
        gdiplusFont.Dispose();
    }

	/// <summary>
	/// Creates a handle from lf exactly as given; Clone, FromGdiplusFont and FontBuilder reach
	/// GdiFont through this constructor.
	/// </summary>
	internal GdiFont(NativeTypes.LOGFONT lf)
	{
        IntPtr h = NativeMethods.CreateFontIndirect(ref lf);
        if (h == IntPtr.Zero)
            throw new BrushCreationException();
        Handle = h;
        InitFromLOGFONT(lf);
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
			return _style;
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

	public int Height
	{
		get
		{
			return _height;
		}
	}

	/// <summary>
	/// Turns the pixel height back into points at the screen DPI. Because the size constructor
	/// truncates, a round trip can differ: 10 pt at 96 DPI becomes -(960/72) = -13, and Size then
	/// gives 13*72/96 = 9.75.
	/// </summary>
	public float Size
	{
		get
		{
			return Math.Abs(_height) * 72.0f / ScreenDpi;
        }
	}

    private FontMetric? _metric = null;
    public FontMetric Metric
    {
        get
        {
            if (!_metric.HasValue)
            {
                NativeTypes.NativeTextMetric tm = new NativeTypes.NativeTextMetric();
                // GetTextMetrics reports on the font selected into the DC, so this font is
                // selected into the shared default DC first, and the previous object is restored
                // afterwards to leave that DC unchanged.
                var oldObject = DeviceGraphics.DefaultGraphics.DeviceContext.SelectObject(this.Handle);
                NativeMethods.GetTextMetrics(DeviceGraphics.DefaultGraphics.DeviceContext.Handle, ref tm);
                DeviceGraphics.DefaultGraphics.DeviceContext.SelectObject(oldObject);
                _metric = new FontMetric()
                {
                    Height = tm.Height,
                    Ascent=tm.Ascent,
                    Descent=tm.Descent,
                    InternalLeading=tm.InternalLeading,
                    ExternalLeading=tm.ExternalLeading,
                    AveCharWidth=tm.AveCharWidth,
                    MaxCharWidth=tm.MaxCharWidth,
                    Weight=tm.Weight,
                    Overhang=tm.Overhang,
                    DigitizedAspectX=tm.DigitizedAspectX,
                    DigitizedAspectY=tm.DigitizedAspectY,
                    FirstChar=tm.FirstChar,
                    LastChar=tm.LastChar,
                    DefaultChar=tm.DefaultChar,
                    BreakChar=tm.BreakChar,
                    Italic=tm.Italic,
                    Underlined=tm.Underlined,
                    StruckOut=tm.StruckOut,
                    PitchAndFamily=tm.PitchAndFamily,
                    CharSet=tm.CharSet,
                };
            }

            return _metric.Value;
        }
    }

	/// <summary>
	/// Reads the LOGFONT back from the handle and creates a new handle, so the clone owns a
	/// separate handle; _unit is not copied.
	/// </summary>
	public override object Clone()
	{
		NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();

		NativeMethods.GetObject(Handle, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);
		return new GdiFont(lf);
	}

	/// <summary>
	/// Takes h as this instance's handle and derives the cached fields from its LOGFONT the way
	/// InitFromLOGFONT does; a zero handle throws before anything is assigned.
	/// </summary>
	private void FromHandle(IntPtr h)
	{
		if(h == IntPtr.Zero)
			throw new BrushCreationException();
		Handle = h;
        NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();
        NativeMethods.GetObject(Handle, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);

		_style = 0;
        if (lf.lfItalic != 0)
			_style |= FontStyle.Italic;
        if (lf.lfUnderline != 0)
            _style |= FontStyle.Underline;
        if (lf.lfStrikeOut != 0)
            _style |= FontStyle.Strikeout;
        if (lf.lfWeight == 700)
            _style |= FontStyle.Bold;

		this._faceName = lf.lfFaceName;
		this._charSet = lf.lfCharSet;
		this._height = lf.lfHeight;
	}

    /// <summary>
    /// Any nonzero italic, underline or strikeout byte counts as set, but Bold needs a weight of
    /// exactly 700: a weight of 600 or 800 is reported as not bold.
    /// </summary>
    private void InitFromLOGFONT(NativeTypes.LOGFONT lf)
    {
        _style = 0;
        if (lf.lfItalic != 0)
            _style |= FontStyle.Italic;
        if (lf.lfUnderline != 0)
            _style |= FontStyle.Underline;
        if (lf.lfStrikeOut != 0)
            _style |= FontStyle.Strikeout;
        if (lf.lfWeight == 700)
            _style |= FontStyle.Bold;

        _faceName = lf.lfFaceName;
        _charSet = lf.lfCharSet;
        _height = lf.lfHeight;
    }

	/// <summary>
	/// Reads src's LOGFONT into lf, where the caller sees it, and returns a new handle built from
	/// it; the caller owns that handle, which is zero when creation fails.
	/// </summary>
	private IntPtr ReplaceFont(IntPtr src, ref NativeTypes.LOGFONT lf)
	{
		NativeMethods.GetObject(src, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);
		return NativeMethods.CreateFontIndirect(ref lf);
	}		

	/// <summary>
	/// Create a GDI font object from a GDI+ font.
	/// </summary>
    public static GdiFont FromGdiplusFont(System.Drawing.Font gdiPlusFont)
	{
        // step 1: trying to create a handle
        IntPtr hFont = gdiPlusFont?.ToHfont() ?? System.Windows.Forms.Control.DefaultFont.ToHfont();

        // step 2: trying to get LOGFONT from handle
        NativeTypes.LOGFONT lf = new NativeTypes.LOGFONT();
		NativeMethods.GetObject(hFont, Marshal.SizeOf(typeof(NativeTypes.LOGFONT)), ref lf);

		// The finally deletes the temporary handle whether or not the constructor throws; the new
		// GdiFont keeps its own handle, not hFont.
		try
		{
			// A null font falls back to Control.DefaultFont for both the handle above and the unit
			// recorded here.
			return new GdiFont(lf) {_unit = gdiPlusFont?.Unit ?? System.Windows.Forms.Control.DefaultFont.Unit};
		}
		finally
		{
			NativeMethods.DeleteObject(hFont);
        }			
	}

	/// <summary>
	/// Create a new GDI+ font matching the GDI font.
	/// </summary>
	public static System.Drawing.Font ToGdiplusFont(GdiFont font)
    {
        // size first becomes the pixel height divided by the DPI, that is inches, and is then
        // scaled by a factor for _unit. For Point, height -12 at 96 DPI gives 12/96 = 0.125, and
        // 0.125*72 = 9; Pixel gives 12. A unit without a case, such as Inch, keeps 0.125.
        int height = Math.Abs(font.Height);
        float size = (1.0f * height) / ScreenDpi;
        switch (font._unit)
        {
            case GraphicsUnit.Display:
                size *= 75;
                break;
            case GraphicsUnit.Document:
                size *= 264;
                break;
            case GraphicsUnit.Point:
                size *= 72;
                break;
            case GraphicsUnit.Millimeter:
                size *= 25.548388f;
                break;
            case GraphicsUnit.Pixel:
                size *= ScreenDpi;
                break;
            case GraphicsUnit.World:
                size *= 99;
                break;
        }

		// this can also create from handle, but the way below is
		// a little more direct.
        return new System.Drawing.Font(
            font.Name,
            size,
            font.Style,
            font._unit,
            font.CharSet);
	}
}
