/*
 * Exposes each standard System.Drawing named colour, plus Transparent, as a GDI brush for the cell
 * drawing code. Each getter builds a fresh ColorBrush around the matching Color and returns it
 * typed as the Brush base class. No instance is cached or shared between reads. The returned
 * ColorBrush creates no native GDI brush here. It makes one from its colour only inside each fill
 * call and sets its Handle back to Zero afterwards, so a brush obtained from this class can be
 * held, recoloured through its Color setter or cloned, and holds no handle between fills.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
	using System.Drawing;

	/// <summary>
	/// Provides brushes for all the standard colors.
	/// </summary>
	internal static class Brushes
	{
		/// <summary>
		/// Transparent comes ahead of the alphabetical run. ColorBrush checks for this colour (and
		/// for Color.Empty) and creates a BS_NULL brush for it, so filling with this brush paints
		/// nothing instead of a solid colour.
		/// </summary>
		public static Brush Transparent
		{
			get
			{
				// A new ColorBrush is made on every read. Two reads return two separate objects,
				// so setting Color on one leaves the other, and all later reads, unchanged.
				return new ColorBrush(Color.Transparent);
			}
		}
		/// <summary>
		/// From here on, the properties follow the System.Drawing.Color known colours in
		/// alphabetical order, each wrapping the Color property of the same name.
		/// </summary>
		public static Brush AliceBlue
		{
			get
			{
				return new ColorBrush(Color.AliceBlue);
			}
		}
		public static Brush AntiqueWhite
		{
			get
			{
				return new ColorBrush(Color.AntiqueWhite);
			}
		}

		/// <summary>
		/// Color.Aqua and Color.Cyan share the ARGB value FF00FFFF, so this brush and Cyan fill
		/// with the same pixels.
		/// </summary>
		public static Brush Aqua
		{
			get
			{
				return new ColorBrush(Color.Aqua);
			}
		}

		public static Brush Aquamarine
		{
			get
			{
				return new ColorBrush(Color.Aquamarine);
			}
		}

		public static Brush Azure
		{
			get
			{
				return new ColorBrush(Color.Azure);
			}
		}

		public static Brush Beige
		{
			get
			{
				return new ColorBrush(Color.Beige);
			}
		}

		public static Brush Bisque
		{
			get
			{
				return new ColorBrush(Color.Bisque);
			}
		}

		/// <summary>
		/// ColorTranslator.ToWin32 turns Black into COLORREF 0x00000000 when ColorBrush builds its
		/// solid GDI brush.
		/// </summary>
		public static Brush Black
		{
			get
			{
				return new ColorBrush(Color.Black);
			}
		}

		public static Brush BlanchedAlmond
		{
			get
			{
				return new ColorBrush(Color.BlanchedAlmond);
			}
		}

		/// <summary>
		/// COLORREF keeps blue in its high colour byte, so Blue (ARGB FF0000FF) reaches
		/// CreateSolidBrush as 0x00FF0000, with the alpha byte dropped.
		/// </summary>
		public static Brush Blue
		{
			get
			{
				return new ColorBrush(Color.Blue);
			}
		}

		public static Brush BlueViolet
		{
			get
			{
				return new ColorBrush(Color.BlueViolet);
			}
		}

		public static Brush Brown
		{
			get
			{
				return new ColorBrush(Color.Brown);
			}
		}

		public static Brush BurlyWood
		{
			get
			{
				return new ColorBrush(Color.BurlyWood);
			}
		}

		public static Brush CadetBlue
		{
			get
			{
				return new ColorBrush(Color.CadetBlue);
			}
		}

		public static Brush Chartreuse
		{
			get
			{
				return new ColorBrush(Color.Chartreuse);
			}
		}

		public static Brush Chocolate
		{
			get
			{
				return new ColorBrush(Color.Chocolate);
			}
		}

		public static Brush Coral
		{
			get
			{
				return new ColorBrush(Color.Coral);
			}
		}

		public static Brush CornflowerBlue
		{
			get
			{
				return new ColorBrush(Color.CornflowerBlue);
			}
		}

		public static Brush Cornsilk
		{
			get
			{
				return new ColorBrush(Color.Cornsilk);
			}
		}

		public static Brush Crimson
		{
			get
			{
				return new ColorBrush(Color.Crimson);
			}
		}

		/// <summary>
		/// Same ARGB as Aqua; only the Color name differs.
		/// </summary>
		public static Brush Cyan
		{
			get
			{
				return new ColorBrush(Color.Cyan);
			}
		}

		public static Brush DarkBlue
		{
			get
			{
				return new ColorBrush(Color.DarkBlue);
			}
		}

		public static Brush DarkCyan
		{
			get
			{
				return new ColorBrush(Color.DarkCyan);
			}
		}

		public static Brush DarkGoldenrod
		{
			get
			{
				return new ColorBrush(Color.DarkGoldenrod);
			}
		}

		/// <summary>
		/// In the named-colour table, DarkGray (A9A9A9) is lighter than Gray (808080).
		/// </summary>
		public static Brush DarkGray
		{
			get
			{
				return new ColorBrush(Color.DarkGray);
			}
		}

		public static Brush DarkGreen
		{
			get
			{
				return new ColorBrush(Color.DarkGreen);
			}
		}

		public static Brush DarkKhaki
		{
			get
			{
				return new ColorBrush(Color.DarkKhaki);
			}
		}

		public static Brush DarkMagenta
		{
			get
			{
				return new ColorBrush(Color.DarkMagenta);
			}
		}

		public static Brush DarkOliveGreen
		{
			get
			{
				return new ColorBrush(Color.DarkOliveGreen);
			}
		}

		public static Brush DarkOrange
		{
			get
			{
				return new ColorBrush(Color.DarkOrange);
			}
		}

		public static Brush DarkOrchid
		{
			get
			{
				return new ColorBrush(Color.DarkOrchid);
			}
		}

		public static Brush DarkRed
		{
			get
			{
				return new ColorBrush(Color.DarkRed);
			}
		}

		public static Brush DarkSalmon
		{
			get
			{
				return new ColorBrush(Color.DarkSalmon);
			}
		}

		public static Brush DarkSeaGreen
		{
			get
			{
				return new ColorBrush(Color.DarkSeaGreen);
			}
		}

		public static Brush DarkSlateBlue
		{
			get
			{
				return new ColorBrush(Color.DarkSlateBlue);
			}
		}

		public static Brush DarkSlateGray
		{
			get
			{
				return new ColorBrush(Color.DarkSlateGray);
			}
		}

		public static Brush DarkTurquoise
		{
			get
			{
				return new ColorBrush(Color.DarkTurquoise);
			}
		}

		public static Brush DarkViolet
		{
			get
			{
				return new ColorBrush(Color.DarkViolet);
			}
		}

		public static Brush DeepPink
		{
			get
			{
				return new ColorBrush(Color.DeepPink);
			}
		}

		public static Brush DeepSkyBlue
		{
			get
			{
				return new ColorBrush(Color.DeepSkyBlue);
			}
		}

		public static Brush DimGray
		{
			get
			{
				return new ColorBrush(Color.DimGray);
			}
		}

		public static Brush DodgerBlue
		{
			get
			{
				return new ColorBrush(Color.DodgerBlue);
			}
		}

		public static Brush Firebrick
		{
			get
			{
				return new ColorBrush(Color.Firebrick);
			}
		}

		public static Brush FloralWhite
		{
			get
			{
				return new ColorBrush(Color.FloralWhite);
			}
		}

		public static Brush ForestGreen
		{
			get
			{
				return new ColorBrush(Color.ForestGreen);
			}
		}

		/// <summary>
		/// Fuchsia and Magenta share the ARGB value FFFF00FF.
		/// </summary>
		public static Brush Fuchsia
		{
			get
			{
				return new ColorBrush(Color.Fuchsia);
			}
		}

		public static Brush Gainsboro
		{
			get
			{
				return new ColorBrush(Color.Gainsboro);
			}
		}

		public static Brush GhostWhite
		{
			get
			{
				return new ColorBrush(Color.GhostWhite);
			}
		}

		public static Brush Gold
		{
			get
			{
				return new ColorBrush(Color.Gold);
			}
		}

		public static Brush Goldenrod
		{
			get
			{
				return new ColorBrush(Color.Goldenrod);
			}
		}

		/// <summary>
		/// Gray is 808080, darker than DarkGray, so choose by value rather than by name.
		/// </summary>
		public static Brush Gray
		{
			get
			{
				return new ColorBrush(Color.Gray);
			}
		}

		/// <summary>
		/// Color.Green is 008000, at half intensity; the full-intensity green is Lime (00FF00).
		/// </summary>
		public static Brush Green
		{
			get
			{
				return new ColorBrush(Color.Green);
			}
		}

		public static Brush GreenYellow
		{
			get
			{
				return new ColorBrush(Color.GreenYellow);
			}
		}

		public static Brush Honeydew
		{
			get
			{
				return new ColorBrush(Color.Honeydew);
			}
		}

		public static Brush HotPink
		{
			get
			{
				return new ColorBrush(Color.HotPink);
			}
		}

		public static Brush IndianRed
		{
			get
			{
				return new ColorBrush(Color.IndianRed);
			}
		}

		public static Brush Indigo
		{
			get
			{
				return new ColorBrush(Color.Indigo);
			}
		}

		public static Brush Ivory
		{
			get
			{
				return new ColorBrush(Color.Ivory);
			}
		}

		public static Brush Khaki
		{
			get
			{
				return new ColorBrush(Color.Khaki);
			}
		}

		public static Brush Lavender
		{
			get
			{
				return new ColorBrush(Color.Lavender);
			}
		}

		public static Brush LavenderBlush
		{
			get
			{
				return new ColorBrush(Color.LavenderBlush);
			}
		}

		public static Brush LawnGreen
		{
			get
			{
				return new ColorBrush(Color.LawnGreen);
			}
		}

		public static Brush LemonChiffon
		{
			get
			{
				return new ColorBrush(Color.LemonChiffon);
			}
		}

		public static Brush LightBlue
		{
			get
			{
				return new ColorBrush(Color.LightBlue);
			}
		}

		public static Brush LightCoral
		{
			get
			{
				return new ColorBrush(Color.LightCoral);
			}
		}

		public static Brush LightCyan
		{
			get
			{
				return new ColorBrush(Color.LightCyan);
			}
		}

		public static Brush LightGoldenrodYellow
		{
			get
			{
				return new ColorBrush(Color.LightGoldenrodYellow);
			}
		}

		public static Brush LightGreen
		{
			get
			{
				return new ColorBrush(Color.LightGreen);
			}
		}

		public static Brush LightGray
		{
			get
			{
				return new ColorBrush(Color.LightGray);
			}
		}

		public static Brush LightPink
		{
			get
			{
				return new ColorBrush(Color.LightPink);
			}
		}

		public static Brush LightSalmon
		{
			get
			{
				return new ColorBrush(Color.LightSalmon);
			}
		}

		public static Brush LightSeaGreen
		{
			get
			{
				return new ColorBrush(Color.LightSeaGreen);
			}
		}

		public static Brush LightSkyBlue
		{
			get
			{
				return new ColorBrush(Color.LightSkyBlue);
			}
		}

		public static Brush LightSlateGray
		{
			get
			{
				return new ColorBrush(Color.LightSlateGray);
			}
		}

		public static Brush LightSteelBlue
		{
			get
			{
				return new ColorBrush(Color.LightSteelBlue);
			}
		}

		public static Brush LightYellow
		{
			get
			{
				return new ColorBrush(Color.LightYellow);
			}
		}

		/// <summary>
		/// Lime is the pure 00FF00 green, not Green.
		/// </summary>
		public static Brush Lime
		{
			get
			{
				return new ColorBrush(Color.Lime);
			}
		}

		public static Brush LimeGreen
		{
			get
			{
				return new ColorBrush(Color.LimeGreen);
			}
		}

		public static Brush Linen
		{
			get
			{
				return new ColorBrush(Color.Linen);
			}
		}

		/// <summary>
		/// Same ARGB as Fuchsia.
		/// </summary>
		public static Brush Magenta
		{
			get
			{
				return new ColorBrush(Color.Magenta);
			}
		}

		/// <summary>
		/// Maroon is 800000, the half-intensity form of Red, just as Navy, Green, Olive, Teal and
		/// Purple are half-intensity forms of Blue, Lime, Yellow, Cyan and Magenta.
		/// </summary>
		public static Brush Maroon
		{
			get
			{
				return new ColorBrush(Color.Maroon);
			}
		}

		public static Brush MediumAquamarine
		{
			get
			{
				return new ColorBrush(Color.MediumAquamarine);
			}
		}

		public static Brush MediumBlue
		{
			get
			{
				return new ColorBrush(Color.MediumBlue);
			}
		}

		public static Brush MediumOrchid
		{
			get
			{
				return new ColorBrush(Color.MediumOrchid);
			}
		}

		public static Brush MediumPurple
		{
			get
			{
				return new ColorBrush(Color.MediumPurple);
			}
		}

		public static Brush MediumSeaGreen
		{
			get
			{
				return new ColorBrush(Color.MediumSeaGreen);
			}
		}

		public static Brush MediumSlateBlue
		{
			get
			{
				return new ColorBrush(Color.MediumSlateBlue);
			}
		}

		public static Brush MediumSpringGreen
		{
			get
			{
				return new ColorBrush(Color.MediumSpringGreen);
			}
		}

		public static Brush MediumTurquoise
		{
			get
			{
				return new ColorBrush(Color.MediumTurquoise);
			}
		}

		public static Brush MediumVioletRed
		{
			get
			{
				return new ColorBrush(Color.MediumVioletRed);
			}
		}

		public static Brush MidnightBlue
		{
			get
			{
				return new ColorBrush(Color.MidnightBlue);
			}
		}

		public static Brush MintCream
		{
			get
			{
				return new ColorBrush(Color.MintCream);
			}
		}

		public static Brush MistyRose
		{
			get
			{
				return new ColorBrush(Color.MistyRose);
			}
		}

		public static Brush Moccasin
		{
			get
			{
				return new ColorBrush(Color.Moccasin);
			}
		}

		public static Brush NavajoWhite
		{
			get
			{
				return new ColorBrush(Color.NavajoWhite);
			}
		}

		public static Brush Navy
		{
			get
			{
				return new ColorBrush(Color.Navy);
			}
		}

		public static Brush OldLace
		{
			get
			{
				return new ColorBrush(Color.OldLace);
			}
		}

		public static Brush Olive
		{
			get
			{
				return new ColorBrush(Color.Olive);
			}
		}

		public static Brush OliveDrab
		{
			get
			{
				return new ColorBrush(Color.OliveDrab);
			}
		}

		public static Brush Orange
		{
			get
			{
				return new ColorBrush(Color.Orange);
			}
		}

		public static Brush OrangeRed
		{
			get
			{
				return new ColorBrush(Color.OrangeRed);
			}
		}

		public static Brush Orchid
		{
			get
			{
				return new ColorBrush(Color.Orchid);
			}
		}

		public static Brush PaleGoldenrod
		{
			get
			{
				return new ColorBrush(Color.PaleGoldenrod);
			}
		}

		public static Brush PaleGreen
		{
			get
			{
				return new ColorBrush(Color.PaleGreen);
			}
		}

		public static Brush PaleTurquoise
		{
			get
			{
				return new ColorBrush(Color.PaleTurquoise);
			}
		}

		public static Brush PaleVioletRed
		{
			get
			{
				return new ColorBrush(Color.PaleVioletRed);
			}
		}

		public static Brush PapayaWhip
		{
			get
			{
				return new ColorBrush(Color.PapayaWhip);
			}
		}

		public static Brush PeachPuff
		{
			get
			{
				return new ColorBrush(Color.PeachPuff);
			}
		}

		public static Brush Peru
		{
			get
			{
				return new ColorBrush(Color.Peru);
			}
		}

		public static Brush Pink
		{
			get
			{
				return new ColorBrush(Color.Pink);
			}
		}

		public static Brush Plum
		{
			get
			{
				return new ColorBrush(Color.Plum);
			}
		}

		public static Brush PowderBlue
		{
			get
			{
				return new ColorBrush(Color.PowderBlue);
			}
		}

		public static Brush Purple
		{
			get
			{
				return new ColorBrush(Color.Purple);
			}
		}

		/// <summary>
		/// Red (ARGB FFFF0000) becomes COLORREF 0x000000FF, with red in the low byte, when it is
		/// passed to CreateSolidBrush.
		/// </summary>
		public static Brush Red
		{
			get
			{
				return new ColorBrush(Color.Red);
			}
		}

		public static Brush RosyBrown
		{
			get
			{
				return new ColorBrush(Color.RosyBrown);
			}
		}

		public static Brush RoyalBlue
		{
			get
			{
				return new ColorBrush(Color.RoyalBlue);
			}
		}

		public static Brush SaddleBrown
		{
			get
			{
				return new ColorBrush(Color.SaddleBrown);
			}
		}

		public static Brush Salmon
		{
			get
			{
				return new ColorBrush(Color.Salmon);
			}
		}

		public static Brush SandyBrown
		{
			get
			{
				return new ColorBrush(Color.SandyBrown);
			}
		}

		public static Brush SeaGreen
		{
			get
			{
				return new ColorBrush(Color.SeaGreen);
			}
		}

		public static Brush SeaShell
		{
			get
			{
				return new ColorBrush(Color.SeaShell);
			}
		}

		public static Brush Sienna
		{
			get
			{
				return new ColorBrush(Color.Sienna);
			}
		}

		/// <summary>
		/// Silver (C0C0C0) sits between DarkGray (A9A9A9) and LightGray (D3D3D3) in lightness.
		/// </summary>
		public static Brush Silver
		{
			get
			{
				return new ColorBrush(Color.Silver);
			}
		}

		public static Brush SkyBlue
		{
			get
			{
				return new ColorBrush(Color.SkyBlue);
			}
		}

		public static Brush SlateBlue
		{
			get
			{
				return new ColorBrush(Color.SlateBlue);
			}
		}

		public static Brush SlateGray
		{
			get
			{
				return new ColorBrush(Color.SlateGray);
			}
		}

		public static Brush Snow
		{
			get
			{
				return new ColorBrush(Color.Snow);
			}
		}

		public static Brush SpringGreen
		{
			get
			{
				return new ColorBrush(Color.SpringGreen);
			}
		}

		public static Brush SteelBlue
		{
			get
			{
				return new ColorBrush(Color.SteelBlue);
			}
		}

		public static Brush Tan
		{
			get
			{
				return new ColorBrush(Color.Tan);
			}
		}

		public static Brush Teal
		{
			get
			{
				return new ColorBrush(Color.Teal);
			}
		}

		public static Brush Thistle
		{
			get
			{
				return new ColorBrush(Color.Thistle);
			}
		}

		public static Brush Tomato
		{
			get
			{
				return new ColorBrush(Color.Tomato);
			}
		}

		public static Brush Turquoise
		{
			get
			{
				return new ColorBrush(Color.Turquoise);
			}
		}

		public static Brush Violet
		{
			get
			{
				return new ColorBrush(Color.Violet);
			}
		}

		public static Brush Wheat
		{
			get
			{
				return new ColorBrush(Color.Wheat);
			}
		}

		/// <summary>
		/// White maps to COLORREF 0x00FFFFFF. It is opaque, so it gets a solid brush and not the
		/// null brush used for Transparent.
		/// </summary>
		public static Brush White
		{
			get
			{
				return new ColorBrush(Color.White);
			}
		}

		public static Brush WhiteSmoke
		{
			get
			{
				return new ColorBrush(Color.WhiteSmoke);
			}
		}

		public static Brush Yellow
		{
			get
			{
				return new ColorBrush(Color.Yellow);
			}
		}

		/// <summary>
		/// YellowGreen ends the list. A new entry would be another property of this same shape, and
		/// any colour other than Transparent or Empty gets a solid brush.
		/// </summary>
		public static Brush YellowGreen
		{
			get
			{
				return new ColorBrush(Color.YellowGreen);
			}
		}
	}
}
