/*
 * Exposes the System.Drawing named colors as ColorValue properties. Every getter builds a new
 * SolidColorBrush from the matching Color field each time it is read. Nothing is cached or shared
 * between callers, so code that reads the same color inside a loop gets a fresh object on each
 * pass and can keep one in a local instead.
 */
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.Drawing;

internal static class NamedColors
{
	/// <summary>
	/// Color.Transparent is ARGB (0, 255, 255, 255). Its RGB is white and only the zero alpha makes
	/// it invisible, so any path that drops the alpha channel would show white.
	/// </summary>
	public static ColorValue Transparent
	{
		get
		{
			return new SolidColorBrush(Color.Transparent);
		}
	}

	public static ColorValue AliceBlue
	{
		get
		{
			return new SolidColorBrush(Color.AliceBlue);
		}
	}

	public static ColorValue AntiqueWhite
	{
		get
		{
			return new SolidColorBrush(Color.AntiqueWhite);
		}
	}

	/// <summary>
	/// Aqua carries the same RGB as Cyan, (0, 255, 255): full green and blue with no red.
	/// </summary>
	public static ColorValue Aqua
	{
		get
		{
			return new SolidColorBrush(Color.Aqua);
		}
	}

	public static ColorValue Aquamarine
	{
		get
		{
			return new SolidColorBrush(Color.Aquamarine);
		}
	}

	public static ColorValue Azure
	{
		get
		{
			return new SolidColorBrush(Color.Azure);
		}
	}

	public static ColorValue Beige
	{
		get
		{
			return new SolidColorBrush(Color.Beige);
		}
	}

	public static ColorValue Bisque
	{
		get
		{
			return new SolidColorBrush(Color.Bisque);
		}
	}

	/// <summary>
	/// Black is (0, 0, 0) at full alpha, so unlike Transparent it covers whatever is beneath it.
	/// </summary>
	public static ColorValue Black
	{
		get
		{
			return new SolidColorBrush(Color.Black);
		}
	}

	public static ColorValue BlanchedAlmond
	{
		get
		{
			return new SolidColorBrush(Color.BlanchedAlmond);
		}
	}

	/// <summary>
	/// Blue is the full blue channel (0, 0, 255). MediumBlue (0, 0, 205), DarkBlue (0, 0, 139) and
	/// Navy (0, 0, 128) are darker steps of the same hue.
	/// </summary>
	public static ColorValue Blue
	{
		get
		{
			return new SolidColorBrush(Color.Blue);
		}
	}

	public static ColorValue BlueViolet
	{
		get
		{
			return new SolidColorBrush(Color.BlueViolet);
		}
	}

	public static ColorValue Brown
	{
		get
		{
			return new SolidColorBrush(Color.Brown);
		}
	}

	public static ColorValue BurlyWood
	{
		get
		{
			return new SolidColorBrush(Color.BurlyWood);
		}
	}

	public static ColorValue CadetBlue
	{
		get
		{
			return new SolidColorBrush(Color.CadetBlue);
		}
	}

	public static ColorValue Chartreuse
	{
		get
		{
			return new SolidColorBrush(Color.Chartreuse);
		}
	}

	public static ColorValue Chocolate
	{
		get
		{
			return new SolidColorBrush(Color.Chocolate);
		}
	}

	public static ColorValue Coral
	{
		get
		{
			return new SolidColorBrush(Color.Coral);
		}
	}

	public static ColorValue CornflowerBlue
	{
		get
		{
			return new SolidColorBrush(Color.CornflowerBlue);
		}
	}

	public static ColorValue Cornsilk
	{
		get
		{
			return new SolidColorBrush(Color.Cornsilk);
		}
	}

	public static ColorValue Crimson
	{
		get
		{
			return new SolidColorBrush(Color.Crimson);
		}
	}

	public static ColorValue Cyan
	{
		get
		{
			return new SolidColorBrush(Color.Cyan);
		}
	}

	public static ColorValue DarkBlue
	{
		get
		{
			return new SolidColorBrush(Color.DarkBlue);
		}
	}

	public static ColorValue DarkCyan
	{
		get
		{
			return new SolidColorBrush(Color.DarkCyan);
		}
	}

	public static ColorValue DarkGoldenrod
	{
		get
		{
			return new SolidColorBrush(Color.DarkGoldenrod);
		}
	}

	/// <summary>
	/// DarkGray is (169, 169, 169), which is lighter than Gray at (128, 128, 128). Ordered from
	/// dark to light, the grays here are DimGray 105, Gray 128, DarkGray 169, Silver 192, LightGray
	/// 211, Gainsboro 220 and WhiteSmoke 245, each value used for all three channels.
	/// </summary>
	public static ColorValue DarkGray
	{
		get
		{
			return new SolidColorBrush(Color.DarkGray);
		}
	}

	/// <summary>
	/// DarkGreen is (0, 100, 0), darker than Green at (0, 128, 0).
	/// </summary>
	public static ColorValue DarkGreen
	{
		get
		{
			return new SolidColorBrush(Color.DarkGreen);
		}
	}

	public static ColorValue DarkKhaki
	{
		get
		{
			return new SolidColorBrush(Color.DarkKhaki);
		}
	}

	public static ColorValue DarkMagenta
	{
		get
		{
			return new SolidColorBrush(Color.DarkMagenta);
		}
	}

	public static ColorValue DarkOliveGreen
	{
		get
		{
			return new SolidColorBrush(Color.DarkOliveGreen);
		}
	}

	public static ColorValue DarkOrange
	{
		get
		{
			return new SolidColorBrush(Color.DarkOrange);
		}
	}

	public static ColorValue DarkOrchid
	{
		get
		{
			return new SolidColorBrush(Color.DarkOrchid);
		}
	}

	/// <summary>
	/// DarkRed is (139, 0, 0), slightly brighter than Maroon at (128, 0, 0). Both are darker forms
	/// of Red's (255, 0, 0).
	/// </summary>
	public static ColorValue DarkRed
	{
		get
		{
			return new SolidColorBrush(Color.DarkRed);
		}
	}

	public static ColorValue DarkSalmon
	{
		get
		{
			return new SolidColorBrush(Color.DarkSalmon);
		}
	}

	public static ColorValue DarkSeaGreen
	{
		get
		{
			return new SolidColorBrush(Color.DarkSeaGreen);
		}
	}

	public static ColorValue DarkSlateBlue
	{
		get
		{
			return new SolidColorBrush(Color.DarkSlateBlue);
		}
	}

	/// <summary>
	/// DarkSlateGray is (47, 79, 79), far darker than SlateGray (112, 128, 144) and LightSlateGray
	/// (119, 136, 153). Unlike the plain grays, these three are not equal across channels.
	/// </summary>
	public static ColorValue DarkSlateGray
	{
		get
		{
			return new SolidColorBrush(Color.DarkSlateGray);
		}
	}

	public static ColorValue DarkTurquoise
	{
		get
		{
			return new SolidColorBrush(Color.DarkTurquoise);
		}
	}

	public static ColorValue DarkViolet
	{
		get
		{
			return new SolidColorBrush(Color.DarkViolet);
		}
	}

	public static ColorValue DeepPink
	{
		get
		{
			return new SolidColorBrush(Color.DeepPink);
		}
	}

	public static ColorValue DeepSkyBlue
	{
		get
		{
			return new SolidColorBrush(Color.DeepSkyBlue);
		}
	}

	public static ColorValue DimGray
	{
		get
		{
			return new SolidColorBrush(Color.DimGray);
		}
	}

	public static ColorValue DodgerBlue
	{
		get
		{
			return new SolidColorBrush(Color.DodgerBlue);
		}
	}

	public static ColorValue Firebrick
	{
		get
		{
			return new SolidColorBrush(Color.Firebrick);
		}
	}

	public static ColorValue FloralWhite
	{
		get
		{
			return new SolidColorBrush(Color.FloralWhite);
		}
	}

	public static ColorValue ForestGreen
	{
		get
		{
			return new SolidColorBrush(Color.ForestGreen);
		}
	}

	/// <summary>
	/// Fuchsia carries the same RGB as Magenta, (255, 0, 255): full red and blue with no green.
	/// </summary>
	public static ColorValue Fuchsia
	{
		get
		{
			return new SolidColorBrush(Color.Fuchsia);
		}
	}

	public static ColorValue Gainsboro
	{
		get
		{
			return new SolidColorBrush(Color.Gainsboro);
		}
	}

	public static ColorValue GhostWhite
	{
		get
		{
			return new SolidColorBrush(Color.GhostWhite);
		}
	}

	/// <summary>
	/// Gold is (255, 215, 0). Goldenrod (218, 165, 32) and DarkGoldenrod (184, 134, 11) are
	/// progressively darker and browner.
	/// </summary>
	public static ColorValue Gold
	{
		get
		{
			return new SolidColorBrush(Color.Gold);
		}
	}

	public static ColorValue Goldenrod
	{
		get
		{
			return new SolidColorBrush(Color.Goldenrod);
		}
	}

	public static ColorValue Gray
	{
		get
		{
			return new SolidColorBrush(Color.Gray);
		}
	}

	/// <summary>
	/// Green is only half intensity, (0, 128, 0). The full green channel (0, 255, 0) is Lime.
	/// </summary>
	public static ColorValue Green
	{
		get
		{
			return new SolidColorBrush(Color.Green);
		}
	}

	public static ColorValue GreenYellow
	{
		get
		{
			return new SolidColorBrush(Color.GreenYellow);
		}
	}

	public static ColorValue Honeydew
	{
		get
		{
			return new SolidColorBrush(Color.Honeydew);
		}
	}

	public static ColorValue HotPink
	{
		get
		{
			return new SolidColorBrush(Color.HotPink);
		}
	}

	public static ColorValue IndianRed
	{
		get
		{
			return new SolidColorBrush(Color.IndianRed);
		}
	}

	/// <summary>
	/// Indigo is (75, 0, 130), much darker than BlueViolet (138, 43, 226), DarkViolet (148, 0, 211)
	/// or Violet (238, 130, 238).
	/// </summary>
	public static ColorValue Indigo
	{
		get
		{
			return new SolidColorBrush(Color.Indigo);
		}
	}

	public static ColorValue Ivory
	{
		get
		{
			return new SolidColorBrush(Color.Ivory);
		}
	}

	/// <summary>
	/// Khaki is (240, 230, 140) and DarkKhaki is (189, 183, 107).
	/// </summary>
	public static ColorValue Khaki
	{
		get
		{
			return new SolidColorBrush(Color.Khaki);
		}
	}

	public static ColorValue Lavender
	{
		get
		{
			return new SolidColorBrush(Color.Lavender);
		}
	}

	public static ColorValue LavenderBlush
	{
		get
		{
			return new SolidColorBrush(Color.LavenderBlush);
		}
	}

	public static ColorValue LawnGreen
	{
		get
		{
			return new SolidColorBrush(Color.LawnGreen);
		}
	}

	public static ColorValue LemonChiffon
	{
		get
		{
			return new SolidColorBrush(Color.LemonChiffon);
		}
	}

	public static ColorValue LightBlue
	{
		get
		{
			return new SolidColorBrush(Color.LightBlue);
		}
	}

	public static ColorValue LightCoral
	{
		get
		{
			return new SolidColorBrush(Color.LightCoral);
		}
	}

	public static ColorValue LightCyan
	{
		get
		{
			return new SolidColorBrush(Color.LightCyan);
		}
	}

	public static ColorValue LightGoldenrodYellow
	{
		get
		{
			return new SolidColorBrush(Color.LightGoldenrodYellow);
		}
	}

	public static ColorValue LightGreen
	{
		get
		{
			return new SolidColorBrush(Color.LightGreen);
		}
	}

	public static ColorValue LightGray
	{
		get
		{
			return new SolidColorBrush(Color.LightGray);
		}
	}

	/// <summary>
	/// LightPink is (255, 182, 193), which is slightly darker than Pink at (255, 192, 203).
	/// </summary>
	public static ColorValue LightPink
	{
		get
		{
			return new SolidColorBrush(Color.LightPink);
		}
	}

	public static ColorValue LightSalmon
	{
		get
		{
			return new SolidColorBrush(Color.LightSalmon);
		}
	}

	public static ColorValue LightSeaGreen
	{
		get
		{
			return new SolidColorBrush(Color.LightSeaGreen);
		}
	}

	public static ColorValue LightSkyBlue
	{
		get
		{
			return new SolidColorBrush(Color.LightSkyBlue);
		}
	}

	public static ColorValue LightSlateGray
	{
		get
		{
			return new SolidColorBrush(Color.LightSlateGray);
		}
	}

	public static ColorValue LightSteelBlue
	{
		get
		{
			return new SolidColorBrush(Color.LightSteelBlue);
		}
	}

	public static ColorValue LightYellow
	{
		get
		{
			return new SolidColorBrush(Color.LightYellow);
		}
	}

	public static ColorValue Lime
	{
		get
		{
			return new SolidColorBrush(Color.Lime);
		}
	}

	public static ColorValue LimeGreen
	{
		get
		{
			return new SolidColorBrush(Color.LimeGreen);
		}
	}

	public static ColorValue Linen
	{
		get
		{
			return new SolidColorBrush(Color.Linen);
		}
	}

	public static ColorValue Magenta
	{
		get
		{
			return new SolidColorBrush(Color.Magenta);
		}
	}

	public static ColorValue Maroon
	{
		get
		{
			return new SolidColorBrush(Color.Maroon);
		}
	}

	public static ColorValue MediumAquamarine
	{
		get
		{
			return new SolidColorBrush(Color.MediumAquamarine);
		}
	}

	public static ColorValue MediumBlue
	{
		get
		{
			return new SolidColorBrush(Color.MediumBlue);
		}
	}

	public static ColorValue MediumOrchid
	{
		get
		{
			return new SolidColorBrush(Color.MediumOrchid);
		}
	}

	public static ColorValue MediumPurple
	{
		get
		{
			return new SolidColorBrush(Color.MediumPurple);
		}
	}

	public static ColorValue MediumSeaGreen
	{
		get
		{
			return new SolidColorBrush(Color.MediumSeaGreen);
		}
	}

	public static ColorValue MediumSlateBlue
	{
		get
		{
			return new SolidColorBrush(Color.MediumSlateBlue);
		}
	}

	public static ColorValue MediumSpringGreen
	{
		get
		{
			return new SolidColorBrush(Color.MediumSpringGreen);
		}
	}

	public static ColorValue MediumTurquoise
	{
		get
		{
			return new SolidColorBrush(Color.MediumTurquoise);
		}
	}

	public static ColorValue MediumVioletRed
	{
		get
		{
			return new SolidColorBrush(Color.MediumVioletRed);
		}
	}

	public static ColorValue MidnightBlue
	{
		get
		{
			return new SolidColorBrush(Color.MidnightBlue);
		}
	}

	public static ColorValue MintCream
	{
		get
		{
			return new SolidColorBrush(Color.MintCream);
		}
	}

	public static ColorValue MistyRose
	{
		get
		{
			return new SolidColorBrush(Color.MistyRose);
		}
	}

	public static ColorValue Moccasin
	{
		get
		{
			return new SolidColorBrush(Color.Moccasin);
		}
	}

	public static ColorValue NavajoWhite
	{
		get
		{
			return new SolidColorBrush(Color.NavajoWhite);
		}
	}

	public static ColorValue Navy
	{
		get
		{
			return new SolidColorBrush(Color.Navy);
		}
	}

	public static ColorValue OldLace
	{
		get
		{
			return new SolidColorBrush(Color.OldLace);
		}
	}

	public static ColorValue Olive
	{
		get
		{
			return new SolidColorBrush(Color.Olive);
		}
	}

	public static ColorValue OliveDrab
	{
		get
		{
			return new SolidColorBrush(Color.OliveDrab);
		}
	}

	/// <summary>
	/// Orange is (255, 165, 0). DarkOrange is (255, 140, 0), differing only in a lower green
	/// channel.
	/// </summary>
	public static ColorValue Orange
	{
		get
		{
			return new SolidColorBrush(Color.Orange);
		}
	}

	public static ColorValue OrangeRed
	{
		get
		{
			return new SolidColorBrush(Color.OrangeRed);
		}
	}

	public static ColorValue Orchid
	{
		get
		{
			return new SolidColorBrush(Color.Orchid);
		}
	}

	public static ColorValue PaleGoldenrod
	{
		get
		{
			return new SolidColorBrush(Color.PaleGoldenrod);
		}
	}

	public static ColorValue PaleGreen
	{
		get
		{
			return new SolidColorBrush(Color.PaleGreen);
		}
	}

	public static ColorValue PaleTurquoise
	{
		get
		{
			return new SolidColorBrush(Color.PaleTurquoise);
		}
	}

	public static ColorValue PaleVioletRed
	{
		get
		{
			return new SolidColorBrush(Color.PaleVioletRed);
		}
	}

	public static ColorValue PapayaWhip
	{
		get
		{
			return new SolidColorBrush(Color.PapayaWhip);
		}
	}

	public static ColorValue PeachPuff
	{
		get
		{
			return new SolidColorBrush(Color.PeachPuff);
		}
	}

	public static ColorValue Peru
	{
		get
		{
			return new SolidColorBrush(Color.Peru);
		}
	}

	public static ColorValue Pink
	{
		get
		{
			return new SolidColorBrush(Color.Pink);
		}
	}

	public static ColorValue Plum
	{
		get
		{
			return new SolidColorBrush(Color.Plum);
		}
	}

	public static ColorValue PowderBlue
	{
		get
		{
			return new SolidColorBrush(Color.PowderBlue);
		}
	}

	/// <summary>
	/// Purple is (128, 0, 128), half of Fuchsia's red and blue. In the same way Teal (0, 128, 128)
	/// halves Aqua and Olive (128, 128, 0) halves Yellow.
	/// </summary>
	public static ColorValue Purple
	{
		get
		{
			return new SolidColorBrush(Color.Purple);
		}
	}

	/// <summary>
	/// Red is the full red channel (255, 0, 0) with no green or blue.
	/// </summary>
	public static ColorValue Red
	{
		get
		{
			return new SolidColorBrush(Color.Red);
		}
	}

	public static ColorValue RosyBrown
	{
		get
		{
			return new SolidColorBrush(Color.RosyBrown);
		}
	}

	public static ColorValue RoyalBlue
	{
		get
		{
			return new SolidColorBrush(Color.RoyalBlue);
		}
	}

	public static ColorValue SaddleBrown
	{
		get
		{
			return new SolidColorBrush(Color.SaddleBrown);
		}
	}

	public static ColorValue Salmon
	{
		get
		{
			return new SolidColorBrush(Color.Salmon);
		}
	}

	public static ColorValue SandyBrown
	{
		get
		{
			return new SolidColorBrush(Color.SandyBrown);
		}
	}

	public static ColorValue SeaGreen
	{
		get
		{
			return new SolidColorBrush(Color.SeaGreen);
		}
	}

	public static ColorValue SeaShell
	{
		get
		{
			return new SolidColorBrush(Color.SeaShell);
		}
	}

	public static ColorValue Sienna
	{
		get
		{
			return new SolidColorBrush(Color.Sienna);
		}
	}

	/// <summary>
	/// Silver is (192, 192, 192), lying between DarkGray (169) and LightGray (211).
	/// </summary>
	public static ColorValue Silver
	{
		get
		{
			return new SolidColorBrush(Color.Silver);
		}
	}

	public static ColorValue SkyBlue
	{
		get
		{
			return new SolidColorBrush(Color.SkyBlue);
		}
	}

	public static ColorValue SlateBlue
	{
		get
		{
			return new SolidColorBrush(Color.SlateBlue);
		}
	}

	public static ColorValue SlateGray
	{
		get
		{
			return new SolidColorBrush(Color.SlateGray);
		}
	}

	public static ColorValue Snow
	{
		get
		{
			return new SolidColorBrush(Color.Snow);
		}
	}

	public static ColorValue SpringGreen
	{
		get
		{
			return new SolidColorBrush(Color.SpringGreen);
		}
	}

	public static ColorValue SteelBlue
	{
		get
		{
			return new SolidColorBrush(Color.SteelBlue);
		}
	}

	public static ColorValue Tan
	{
		get
		{
			return new SolidColorBrush(Color.Tan);
		}
	}

	public static ColorValue Teal
	{
		get
		{
			return new SolidColorBrush(Color.Teal);
		}
	}

	public static ColorValue Thistle
	{
		get
		{
			return new SolidColorBrush(Color.Thistle);
		}
	}

	public static ColorValue Tomato
	{
		get
		{
			return new SolidColorBrush(Color.Tomato);
		}
	}

	public static ColorValue Turquoise
	{
		get
		{
			return new SolidColorBrush(Color.Turquoise);
		}
	}

	public static ColorValue Violet
	{
		get
		{
			return new SolidColorBrush(Color.Violet);
		}
	}

	public static ColorValue Wheat
	{
		get
		{
			return new SolidColorBrush(Color.Wheat);
		}
	}

	/// <summary>
	/// White is (255, 255, 255) at full alpha. It differs from Transparent only in the alpha
	/// channel.
	/// </summary>
	public static ColorValue White
	{
		get
		{
			return new SolidColorBrush(Color.White);
		}
	}

	public static ColorValue WhiteSmoke
	{
		get
		{
			return new SolidColorBrush(Color.WhiteSmoke);
		}
	}

	/// <summary>
	/// Yellow is (255, 255, 0), full red plus full green with no blue.
	/// </summary>
	public static ColorValue Yellow
	{
		get
		{
			return new SolidColorBrush(Color.Yellow);
		}
	}

	public static ColorValue YellowGreen
	{
		get
		{
			return new SolidColorBrush(Color.YellowGreen);
		}
	}
}
