using System;
using System.Drawing;
using BrushCreationException = GrapeCity.Framework.Spread.InputMan.CellType.SystemErrorException;

#region SolidColorBrush

/// <summary>
/// Single color brush.
/// </summary>
internal sealed class SolidColorBrush : BrushBase
{
	private Color c_Color;

	/// <summary>
	/// Constructs a new instance of a <see cref="SolidColorBrush"/> class.
	/// </summary>
	public SolidColorBrush(Color color) 
	{
		c_Color = color;
	}

	/// <summary>
	/// Makes a new native brush from the current Color. Transparent and Empty produce a hollow
	/// brush, which paints nothing. A zero handle from either call is turned into a
	/// BrushCreationException.
	/// </summary>
	private IntPtr GetBrush()
	{
		IntPtr p;
		if (Color == Color.Transparent || Color == Color.Empty)
		{
			NativeTypes.LogBrush lb = new NativeTypes.LogBrush();
			// Style 1 selects the hollow brush style. The other fields of the brush struct stay at
			// their defaults.
			lb.Style = 1; // hollow style
			p = NativeMethods.CreateBrushIndirect(ref lb);
		}
		else
		{
			// ToWin32 drops the alpha channel, so any color that is not Transparent or Empty is
			// painted fully opaque.
			p = NativeMethods.CreateSolidBrush(System.Drawing.ColorTranslator.ToWin32(Color));
		}

		if (p == IntPtr.Zero)
		{
			throw new BrushCreationException();
		}

		return p;
	}

	/// <summary>
	/// Gets or sets the paint <see cref="Color"/> attribute.
	/// </summary>
	public Color Color
	{
		get { return c_Color; }
		set { c_Color = value; }
	}

	/// <summary>
	/// Returns a clone of this <see cref="SolidColorBrush"/> instance.
	/// </summary>
	public override object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Handle is set only for the length of the base call and reset to zero afterward. A change of
	/// Color therefore takes effect on the next fill, and outside a fill the instance holds no
	/// handle. The other fill methods follow the same pattern.
	/// </summary>
	internal override void FillRectangle(DrawTarget g, Rectangle r)
	{
		Handle = GetBrush();
		base.FillRectangle (g, r);
		Handle = IntPtr.Zero;
	}

	internal override void FillEllipse(DrawTarget g, Rectangle r)
	{
		Handle = GetBrush();
		base.FillEllipse(g, r);
		Handle = IntPtr.Zero;
	}

	internal override void FillPie(DrawTarget g, Rectangle r, float Start, float sweep)
	{
		Handle = GetBrush();
		base.FillPie(g, r, Start, sweep);
		Handle = IntPtr.Zero;
	}

	internal override void FillPolygon(DrawTarget g, Point[] p)
	{
		Handle = GetBrush();
		base.FillPolygon(g, p);
		Handle = IntPtr.Zero;
	}

	internal override void FillRegion(DrawTarget g, ClipRegion r)
	{
		Handle = GetBrush();
		base.FillRegion(g, r);
		Handle = IntPtr.Zero;
	}
}

#endregion

#region Common Brushes

/// <summary>
/// Contains properties that create brushes of the predefined colors.
/// </summary>
internal static class ColorBrushes
{
	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Transparent
	{
		// Transparent gives a hollow native brush when filling, so drawing with it leaves the
		// target unchanged.
		get {return new SolidColorBrush(System.Drawing.Color.Transparent);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase AliceBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.AliceBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase AntiqueWhite
	{
		get {return new SolidColorBrush(System.Drawing.Color.AntiqueWhite);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Aqua
	{
		get {return new SolidColorBrush(System.Drawing.Color.Aqua);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Aquamarine
	{
		get {return new SolidColorBrush(System.Drawing.Color.Aquamarine);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Azure
	{
		get {return new SolidColorBrush(System.Drawing.Color.Azure);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Beige
	{
		get {return new SolidColorBrush(System.Drawing.Color.Beige);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Bisque
	{
		get {return new SolidColorBrush(System.Drawing.Color.Bisque);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Black
	{
		get {return new SolidColorBrush(System.Drawing.Color.Black);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase BlanchedAlmond
	{
		get {return new SolidColorBrush(System.Drawing.Color.BlanchedAlmond);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Blue
	{
		get {return new SolidColorBrush(System.Drawing.Color.Blue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase BlueViolet
	{
		get {return new SolidColorBrush(System.Drawing.Color.BlueViolet);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Brown
	{
		get {return new SolidColorBrush(System.Drawing.Color.Brown);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase BurlyWood
	{
		get {return new SolidColorBrush(System.Drawing.Color.BurlyWood);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase CadetBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.CadetBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Chartreuse
	{
		get {return new SolidColorBrush(System.Drawing.Color.Chartreuse);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Chocolate
	{
		get {return new SolidColorBrush(System.Drawing.Color.Chocolate);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Coral
	{
		get {return new SolidColorBrush(System.Drawing.Color.Coral);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase CornflowerBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.CornflowerBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Cornsilk
	{
		get {return new SolidColorBrush(System.Drawing.Color.Cornsilk);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Crimson
	{
		get {return new SolidColorBrush(System.Drawing.Color.Crimson);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Cyan
	{
		get {return new SolidColorBrush(System.Drawing.Color.Cyan);}
	}
	
	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkCyan
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkCyan);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkGoldenrod
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkGoldenrod);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkGray
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkGray);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkGreen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkKhaki
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkKhaki);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkMagenta
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkMagenta);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkOliveGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkOliveGreen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkOrange
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkOrange);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkOrchid
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkOrchid);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkRed
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkRed);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkSalmon
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkSalmon);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkSeaGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkSeaGreen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkSlateBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkSlateBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkSlateGray
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkSlateGray);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkTurquoise
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkTurquoise);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DarkViolet
	{
		get {return new SolidColorBrush(System.Drawing.Color.DarkViolet);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DeepPink
	{
		get {return new SolidColorBrush(System.Drawing.Color.DeepPink);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DeepSkyBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.DeepSkyBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DimGray
	{
		get {return new SolidColorBrush(System.Drawing.Color.DimGray);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase DodgerBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.DodgerBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Firebrick
	{
		get {return new SolidColorBrush(System.Drawing.Color.Firebrick);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase FloralWhite
	{
		get {return new SolidColorBrush(System.Drawing.Color.FloralWhite);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase ForestGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.ForestGreen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Fuchsia
	{
		get {return new SolidColorBrush(System.Drawing.Color.Fuchsia);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Gainsboro
	{
		get {return new SolidColorBrush(System.Drawing.Color.Gainsboro);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase GhostWhite
	{
		get {return new SolidColorBrush(System.Drawing.Color.GhostWhite);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Gold
	{
		get {return new SolidColorBrush(System.Drawing.Color.Gold);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Goldenrod
	{
		get {return new SolidColorBrush(System.Drawing.Color.Goldenrod);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Gray
	{
		get {return new SolidColorBrush(System.Drawing.Color.Gray);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Green
	{
		get {return new SolidColorBrush(System.Drawing.Color.Green);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase GreenYellow
	{
		get {return new SolidColorBrush(System.Drawing.Color.GreenYellow);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Honeydew
	{
		get {return new SolidColorBrush(System.Drawing.Color.Honeydew);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase HotPink
	{
		get {return new SolidColorBrush(System.Drawing.Color.HotPink);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase IndianRed
	{
		get {return new SolidColorBrush(System.Drawing.Color.IndianRed);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Indigo
	{
		get {return new SolidColorBrush(System.Drawing.Color.Indigo);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Ivory
	{
		get {return new SolidColorBrush(System.Drawing.Color.Ivory);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Khaki
	{
		get {return new SolidColorBrush(System.Drawing.Color.Khaki);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Lavender
	{
		get {return new SolidColorBrush(System.Drawing.Color.Lavender);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LavenderBlush
	{
		get {return new SolidColorBrush(System.Drawing.Color.LavenderBlush);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LawnGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.LawnGreen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LemonChiffon
	{
		get {return new SolidColorBrush(System.Drawing.Color.LemonChiffon);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LightBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.LightBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LightCoral
	{
		get {return new SolidColorBrush(System.Drawing.Color.LightCoral);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LightCyan
	{
		get {return new SolidColorBrush(System.Drawing.Color.LightCyan);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LightGoldenrodYellow
	{
		get {return new SolidColorBrush(System.Drawing.Color.LightGoldenrodYellow);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LightGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.LightGreen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LightGray
	{
		get {return new SolidColorBrush(System.Drawing.Color.LightGray);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LightPink
	{
		get {return new SolidColorBrush(System.Drawing.Color.LightPink);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LightSalmon
	{
		get {return new SolidColorBrush(System.Drawing.Color.LightSalmon);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LightSeaGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.LightSeaGreen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LightSkyBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.LightSkyBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LightSlateGray
	{
		get {return new SolidColorBrush(System.Drawing.Color.LightSlateGray);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LightSteelBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.LightSteelBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LightYellow
	{
		get {return new SolidColorBrush(System.Drawing.Color.LightYellow);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Lime
	{
		get {return new SolidColorBrush(System.Drawing.Color.Lime);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase LimeGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.LimeGreen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Linen
	{
		get {return new SolidColorBrush(System.Drawing.Color.Linen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Magenta
	{
		get {return new SolidColorBrush(System.Drawing.Color.Magenta);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Maroon
	{
		get {return new SolidColorBrush(System.Drawing.Color.Maroon);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase MediumAquamarine
	{
		get {return new SolidColorBrush(System.Drawing.Color.MediumAquamarine);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase MediumBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.MediumBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase MediumOrchid
	{
		get {return new SolidColorBrush(System.Drawing.Color.MediumOrchid);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase MediumPurple
	{
		get {return new SolidColorBrush(System.Drawing.Color.MediumPurple);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase MediumSeaGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.MediumSeaGreen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase MediumSlateBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.MediumSlateBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase MediumSpringGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.MediumSpringGreen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase MediumTurquoise
	{
		get {return new SolidColorBrush(System.Drawing.Color.MediumTurquoise);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase MediumVioletRed
	{
		get {return new SolidColorBrush(System.Drawing.Color.MediumVioletRed);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase MidnightBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.MidnightBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase MintCream
	{
		get {return new SolidColorBrush(System.Drawing.Color.MintCream);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase MistyRose
	{
		get {return new SolidColorBrush(System.Drawing.Color.MistyRose);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Moccasin
	{
		get {return new SolidColorBrush(System.Drawing.Color.Moccasin);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase NavajoWhite
	{
		get {return new SolidColorBrush(System.Drawing.Color.NavajoWhite);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Navy
	{
		get {return new SolidColorBrush(System.Drawing.Color.Navy);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase OldLace
	{
		get {return new SolidColorBrush(System.Drawing.Color.OldLace);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Olive
	{
		get {return new SolidColorBrush(System.Drawing.Color.Olive);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase OliveDrab
	{
		get {return new SolidColorBrush(System.Drawing.Color.OliveDrab);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Orange
	{
		get {return new SolidColorBrush(System.Drawing.Color.Orange);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase OrangeRed
	{
		get {return new SolidColorBrush(System.Drawing.Color.OrangeRed);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Orchid
	{
		get {return new SolidColorBrush(System.Drawing.Color.Orchid);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase PaleGoldenrod
	{
		get {return new SolidColorBrush(System.Drawing.Color.PaleGoldenrod);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase PaleGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.PaleGreen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase PaleTurquoise
	{
		get {return new SolidColorBrush(System.Drawing.Color.PaleTurquoise);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase PaleVioletRed
	{
		get {return new SolidColorBrush(System.Drawing.Color.PaleVioletRed);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase PapayaWhip
	{
		get {return new SolidColorBrush(System.Drawing.Color.PapayaWhip);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase PeachPuff
	{
		get {return new SolidColorBrush(System.Drawing.Color.PeachPuff);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Peru
	{
		get {return new SolidColorBrush(System.Drawing.Color.Peru);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Pink
	{
		get {return new SolidColorBrush(System.Drawing.Color.Pink);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Plum
	{
		get {return new SolidColorBrush(System.Drawing.Color.Plum);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase PowderBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.PowderBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Purple
	{
		get {return new SolidColorBrush(System.Drawing.Color.Purple);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Red
	{
		get {return new SolidColorBrush(System.Drawing.Color.Red);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase RosyBrown
	{
		get {return new SolidColorBrush(System.Drawing.Color.RosyBrown);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase RoyalBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.RoyalBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase SaddleBrown
	{
		get {return new SolidColorBrush(System.Drawing.Color.SaddleBrown);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Salmon
	{
		get {return new SolidColorBrush(System.Drawing.Color.Salmon);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase SandyBrown
	{
		get {return new SolidColorBrush(System.Drawing.Color.SandyBrown);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase SeaGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.SeaGreen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase SeaShell
	{
		get {return new SolidColorBrush(System.Drawing.Color.SeaShell);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Sienna
	{
		get {return new SolidColorBrush(System.Drawing.Color.Sienna);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Silver
	{
		get {return new SolidColorBrush(System.Drawing.Color.Silver);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase SkyBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.SkyBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase SlateBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.SlateBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase SlateGray
	{
		get {return new SolidColorBrush(System.Drawing.Color.SlateGray);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Snow
	{
		get {return new SolidColorBrush(System.Drawing.Color.Snow);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase SpringGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.SpringGreen);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase SteelBlue
	{
		get {return new SolidColorBrush(System.Drawing.Color.SteelBlue);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Tan
	{
		get {return new SolidColorBrush(System.Drawing.Color.Tan);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Teal
	{
		get {return new SolidColorBrush(System.Drawing.Color.Teal);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Thistle
	{
		get {return new SolidColorBrush(System.Drawing.Color.Thistle);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Tomato
	{
		get {return new SolidColorBrush(System.Drawing.Color.Tomato);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Turquoise
	{
		get {return new SolidColorBrush(System.Drawing.Color.Turquoise);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Violet
	{
		get {return new SolidColorBrush(System.Drawing.Color.Violet);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Wheat
	{
		get {return new SolidColorBrush(System.Drawing.Color.Wheat);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase White
	{
		get {return new SolidColorBrush(System.Drawing.Color.White);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase WhiteSmoke
	{
		get {return new SolidColorBrush(System.Drawing.Color.WhiteSmoke);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase Yellow
	{
		get {return new SolidColorBrush(System.Drawing.Color.Yellow);}
	}

	/// <summary>
	/// Gets a brush that is this color.
	/// </summary>
	public static BrushBase YellowGreen
	{
		get {return new SolidColorBrush(System.Drawing.Color.YellowGreen);}
	}
}

#endregion

#region System Brushes

/// <summary>
/// Returns brushes of the system colors defined by Windows.
/// </summary>
internal static class SystemColorBrushes
{
	/// <summary>
	/// Gets a brush of the system color that is the window border color.
	/// </summary>
	public static BrushBase ActiveBorder
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.ActiveBorder);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the active window title bar color.
	/// </summary>
	public static BrushBase ActiveCaption
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.ActiveCaption);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the color of the text in the
	/// active window's title bar.
	/// </summary>
	public static BrushBase ActiveCaptionText
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.ActiveCaptionText);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the application workspace color.
	/// </summary>
	public static BrushBase AppWorkspace
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.AppWorkspace);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the face shading on command buttons.
	/// </summary>
	public static BrushBase ButtonFace
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.ButtonFace);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the highlight color of buttons.
	/// </summary>
	public static BrushBase ButtonHighlight
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.ButtonHighlight);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the edge shading color of buttons.
	/// </summary>
	public static BrushBase ButtonShadow
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.ButtonShadow);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the face color of a 3-D element.
	/// </summary>
	public static BrushBase Control
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.Control);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the shadow color of a 3-D element.
	/// </summary>
	/// <remarks>
	/// The shadow color is applied to parts of a 3-D element that face away from the light source.
	/// </remarks>
	public static BrushBase ControlDark
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.ControlDark);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the color of the darkest shadow area of a 3-D element.
	/// </summary>
	public static BrushBase ControlDarkDark
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.ControlDarkDark);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the highlight color of a 3-D element.
	/// </summary>
	/// <remarks>
	/// The highlight color is applied to parts of a 3-D element that face the light source.
	/// </remarks>
	public static BrushBase ControlLight
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.ControlLight);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the lightest color in the color gradient of a 3-D element.
	/// </summary>
	/// <remarks>
	/// The color gradient goes from ControlLight to ControlLightLight.
	/// </remarks>
	public static BrushBase ControlLightLight
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.ControlLightLight);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the color of text in a 3-D element.
	/// </summary>
	public static BrushBase ControlText
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.ControlText);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the desktop color.
	/// </summary>
	public static BrushBase Desktop
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.Desktop);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the right side color in the gradient of
	/// an active window's title bar. ActiveCaption specifies the left side color.
	/// </summary>
	public static BrushBase GradientActiveCaption
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.GradientActiveCaption);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the right side color in the gradient of
	/// an inactive window's title bar. InactiveCaption specifies the left side color.
	/// </summary>
	public static BrushBase GradientInactiveCaption
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.GradientInactiveCaption);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the color of grayed (disabled) text. 
	/// </summary>
	public static BrushBase GrayText
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.GrayText);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the background color of selected items,
	/// such as menus, or selected text.
	/// </summary>
	public static BrushBase Highlight
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.Highlight);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the foreground color of selected items,
	/// such as menus or selected text.
	/// </summary>
	public static BrushBase HighlightText
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.HighlightText);}
	}
	
	/// <summary>
	/// Gets a brush of the system color that is the color used to designate hot-tracked
	/// items.
	/// </summary>
	public static BrushBase HotTrack
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.HotTrack);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the border color of an inactive window.
	/// </summary>
	public static BrushBase InactiveBorder
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.InactiveBorder);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the background color of an inactive window's title bar.
	/// </summary>
	public static BrushBase InactiveCaption
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.InactiveCaption);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the color of the text in an inactive window's title bar.
	/// </summary>
	public static BrushBase InactiveCaptionText
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.InactiveCaptionText);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the background of a Tooltip.
	/// </summary>
	public static BrushBase Info
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.Info);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the text color of a Tooltip.
	/// </summary>
	public static BrushBase InfoText
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.InfoText);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the background color for the 
	/// main menu of a window.
	/// </summary>
	public static BrushBase Menu
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.Menu);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the background color for the 
	/// menu bar of the window.
	/// </summary>
	public static BrushBase MenuBar
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.MenuBar);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the background color for the 
	/// items selected within the main menu of a window.
	/// </summary>
	public static BrushBase MenuHighlight
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.MenuHighlight);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the text color for the items 
	/// within the main menu of a window.
	/// </summary>
	public static BrushBase MenuText
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.MenuText);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the scroll bar gray area color.
	/// </summary>
	public static BrushBase ScrollBar
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.ScrollBar);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the window background color.
	/// </summary>
	public static BrushBase Window
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.Window);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the Window frame color.
	/// </summary>
	public static BrushBase WindowFrame
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.WindowFrame);}
	}

	/// <summary>
	/// Gets a brush of the system color that is the text color of a window.
	/// </summary>
	public static BrushBase WindowText
	{
		get {return new SolidColorBrush(System.Drawing.SystemColors.WindowText);}
	}
}

#endregion
