/*
 * Supplies a ColorPen for each named color of System.Drawing.Color. Every getter builds a new pen
 * on each access, so callers can change a pen's Color without touching the pens others get. The
 * pens carry only a color: each draw makes a solid one-pixel GDI pen from it and clears Handle
 * afterwards.
 */
using System.Drawing;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	/// Inside this namespace, Pen resolves to C1.Framework.Drawing.Gdi.Pen rather than
	/// System.Drawing.Pen, because types of the enclosing namespace take precedence over those
	/// brought in by a using directive.
	/// </summary>
	internal static class Pens
	{
		/// <summary>
		/// Color.Transparent is ARGB (0, 255, 255, 255). ColorTranslator.ToWin32 drops the alpha,
		/// so this pen draws in opaque white, COLORREF 0x00FFFFFF.
		/// </summary>
		public static Pen Transparent
		{
			get { return new ColorPen(Color.Transparent); }
		}

		public static Pen AliceBlue
		{
			get { return new ColorPen(Color.AliceBlue); }
		}

		public static Pen AntiqueWhite
		{
			get { return new ColorPen(Color.AntiqueWhite); }
		}

		/// <summary>
		/// Aqua and Cyan share the RGB (0, 255, 255), so the two pens draw identically.
		/// </summary>
		public static Pen Aqua
		{
			get { return new ColorPen(Color.Aqua); }
		}

		public static Pen Aquamarine
		{
			get { return new ColorPen(Color.Aquamarine); }
		}

		public static Pen Azure
		{
			get { return new ColorPen(Color.Azure); }
		}

		public static Pen Beige
		{
			get { return new ColorPen(Color.Beige); }
		}

		public static Pen Bisque
		{
			get { return new ColorPen(Color.Bisque); }
		}

		/// <summary>
		/// Black is RGB (0, 0, 0) and converts to COLORREF 0x00000000.
		/// </summary>
		public static Pen Black
		{
			get { return new ColorPen(Color.Black); }
		}

		public static Pen BlanchedAlmond
		{
			get { return new ColorPen(Color.BlanchedAlmond); }
		}

		/// <summary>
		/// COLORREF stores red in the low byte and blue in the third byte, so Blue (0, 0, 255)
		/// converts to 0x00FF0000 and not 0x000000FF.
		/// </summary>
		public static Pen Blue
		{
			get { return new ColorPen(Color.Blue); }
		}

		public static Pen BlueViolet
		{
			get { return new ColorPen(Color.BlueViolet); }
		}

		public static Pen Brown
		{
			get { return new ColorPen(Color.Brown); }
		}

		public static Pen BurlyWood
		{
			get { return new ColorPen(Color.BurlyWood); }
		}

		public static Pen CadetBlue
		{
			get { return new ColorPen(Color.CadetBlue); }
		}

		public static Pen Chartreuse
		{
			get { return new ColorPen(Color.Chartreuse); }
		}

		public static Pen Chocolate
		{
			get { return new ColorPen(Color.Chocolate); }
		}

		public static Pen Coral
		{
			get { return new ColorPen(Color.Coral); }
		}

		public static Pen CornflowerBlue
		{
			get { return new ColorPen(Color.CornflowerBlue); }
		}

		public static Pen Cornsilk
		{
			get { return new ColorPen(Color.Cornsilk); }
		}

		public static Pen Crimson
		{
			get { return new ColorPen(Color.Crimson); }
		}

		public static Pen Cyan
		{
			get { return new ColorPen(Color.Cyan); }
		}

		public static Pen DarkBlue
		{
			get { return new ColorPen(Color.DarkBlue); }
		}

		public static Pen DarkCyan
		{
			get { return new ColorPen(Color.DarkCyan); }
		}

		public static Pen DarkGoldenrod
		{
			get { return new ColorPen(Color.DarkGoldenrod); }
		}

		/// <summary>
		/// DarkGray is RGB (169, 169, 169), lighter than Gray at (128, 128, 128), so these names do
		/// not order by brightness.
		/// </summary>
		public static Pen DarkGray
		{
			get { return new ColorPen(Color.DarkGray); }
		}

		public static Pen DarkGreen
		{
			get { return new ColorPen(Color.DarkGreen); }
		}

		public static Pen DarkKhaki
		{
			get { return new ColorPen(Color.DarkKhaki); }
		}

		public static Pen DarkMagenta
		{
			get { return new ColorPen(Color.DarkMagenta); }
		}

		public static Pen DarkOliveGreen
		{
			get { return new ColorPen(Color.DarkOliveGreen); }
		}

		public static Pen DarkOrange
		{
			get { return new ColorPen(Color.DarkOrange); }
		}

		public static Pen DarkOrchid
		{
			get { return new ColorPen(Color.DarkOrchid); }
		}

		public static Pen DarkRed
		{
			get { return new ColorPen(Color.DarkRed); }
		}

		public static Pen DarkSalmon
		{
			get { return new ColorPen(Color.DarkSalmon); }
		}

		public static Pen DarkSeaGreen
		{
			get { return new ColorPen(Color.DarkSeaGreen); }
		}

		public static Pen DarkSlateBlue
		{
			get { return new ColorPen(Color.DarkSlateBlue); }
		}

		public static Pen DarkSlateGray
		{
			get { return new ColorPen(Color.DarkSlateGray); }
		}

		public static Pen DarkTurquoise
		{
			get { return new ColorPen(Color.DarkTurquoise); }
		}

		public static Pen DarkViolet
		{
			get { return new ColorPen(Color.DarkViolet); }
		}

		public static Pen DeepPink
		{
			get { return new ColorPen(Color.DeepPink); }
		}

		public static Pen DeepSkyBlue
		{
			get { return new ColorPen(Color.DeepSkyBlue); }
		}

		public static Pen DimGray
		{
			get { return new ColorPen(Color.DimGray); }
		}

		public static Pen DodgerBlue
		{
			get { return new ColorPen(Color.DodgerBlue); }
		}

		public static Pen Firebrick
		{
			get { return new ColorPen(Color.Firebrick); }
		}

		public static Pen FloralWhite
		{
			get { return new ColorPen(Color.FloralWhite); }
		}

		public static Pen ForestGreen
		{
			get { return new ColorPen(Color.ForestGreen); }
		}

		/// <summary>
		/// Fuchsia and Magenta are both RGB (255, 0, 255) and produce the same pen.
		/// </summary>
		public static Pen Fuchsia
		{
			get { return new ColorPen(Color.Fuchsia); }
		}

		public static Pen Gainsboro
		{
			get { return new ColorPen(Color.Gainsboro); }
		}

		public static Pen GhostWhite
		{
			get { return new ColorPen(Color.GhostWhite); }
		}

		public static Pen Gold
		{
			get { return new ColorPen(Color.Gold); }
		}

		public static Pen Goldenrod
		{
			get { return new ColorPen(Color.Goldenrod); }
		}

		/// <summary>
		/// Gray converts to 0x00808080; with all channels equal, the byte order makes no
		/// difference.
		/// </summary>
		public static Pen Gray
		{
			get { return new ColorPen(Color.Gray); }
		}

		/// <summary>
		/// Green is RGB (0, 128, 0). Full-intensity green is Lime.
		/// </summary>
		public static Pen Green
		{
			get { return new ColorPen(Color.Green); }
		}

		public static Pen GreenYellow
		{
			get { return new ColorPen(Color.GreenYellow); }
		}

		public static Pen Honeydew
		{
			get { return new ColorPen(Color.Honeydew); }
		}

		public static Pen HotPink
		{
			get { return new ColorPen(Color.HotPink); }
		}

		public static Pen IndianRed
		{
			get { return new ColorPen(Color.IndianRed); }
		}

		public static Pen Indigo
		{
			get { return new ColorPen(Color.Indigo); }
		}

		public static Pen Ivory
		{
			get { return new ColorPen(Color.Ivory); }
		}

		public static Pen Khaki
		{
			get { return new ColorPen(Color.Khaki); }
		}

		public static Pen Lavender
		{
			get { return new ColorPen(Color.Lavender); }
		}

		public static Pen LavenderBlush
		{
			get { return new ColorPen(Color.LavenderBlush); }
		}

		public static Pen LawnGreen
		{
			get { return new ColorPen(Color.LawnGreen); }
		}

		public static Pen LemonChiffon
		{
			get { return new ColorPen(Color.LemonChiffon); }
		}

		public static Pen LightBlue
		{
			get { return new ColorPen(Color.LightBlue); }
		}

		public static Pen LightCoral
		{
			get { return new ColorPen(Color.LightCoral); }
		}

		public static Pen LightCyan
		{
			get { return new ColorPen(Color.LightCyan); }
		}

		public static Pen LightGoldenrodYellow
		{
			get { return new ColorPen(Color.LightGoldenrodYellow); }
		}

		public static Pen LightGreen
		{
			get { return new ColorPen(Color.LightGreen); }
		}

		/// <summary>
		/// LightGray is RGB (211, 211, 211), converting to 0x00D3D3D3.
		/// </summary>
		public static Pen LightGray
		{
			get { return new ColorPen(Color.LightGray); }
		}

		public static Pen LightPink
		{
			get { return new ColorPen(Color.LightPink); }
		}

		public static Pen LightSalmon
		{
			get { return new ColorPen(Color.LightSalmon); }
		}

		public static Pen LightSeaGreen
		{
			get { return new ColorPen(Color.LightSeaGreen); }
		}

		public static Pen LightSkyBlue
		{
			get { return new ColorPen(Color.LightSkyBlue); }
		}

		public static Pen LightSlateGray
		{
			get { return new ColorPen(Color.LightSlateGray); }
		}

		public static Pen LightSteelBlue
		{
			get { return new ColorPen(Color.LightSteelBlue); }
		}

		public static Pen LightYellow
		{
			get { return new ColorPen(Color.LightYellow); }
		}

		/// <summary>
		/// Lime (0, 255, 0) converts to COLORREF 0x0000FF00, since green sits in the middle byte in
		/// either order.
		/// </summary>
		public static Pen Lime
		{
			get { return new ColorPen(Color.Lime); }
		}

		public static Pen LimeGreen
		{
			get { return new ColorPen(Color.LimeGreen); }
		}

		public static Pen Linen
		{
			get { return new ColorPen(Color.Linen); }
		}

		public static Pen Magenta
		{
			get { return new ColorPen(Color.Magenta); }
		}

		/// <summary>
		/// Maroon (128, 0, 0) converts to 0x00000080, with red in the low byte.
		/// </summary>
		public static Pen Maroon
		{
			get { return new ColorPen(Color.Maroon); }
		}

		public static Pen MediumAquamarine
		{
			get { return new ColorPen(Color.MediumAquamarine); }
		}

		public static Pen MediumBlue
		{
			get { return new ColorPen(Color.MediumBlue); }
		}

		public static Pen MediumOrchid
		{
			get { return new ColorPen(Color.MediumOrchid); }
		}

		public static Pen MediumPurple
		{
			get { return new ColorPen(Color.MediumPurple); }
		}

		public static Pen MediumSeaGreen
		{
			get { return new ColorPen(Color.MediumSeaGreen); }
		}

		public static Pen MediumSlateBlue
		{
			get { return new ColorPen(Color.MediumSlateBlue); }
		}

		public static Pen MediumSpringGreen
		{
			get { return new ColorPen(Color.MediumSpringGreen); }
		}

		public static Pen MediumTurquoise
		{
			get { return new ColorPen(Color.MediumTurquoise); }
		}

		public static Pen MediumVioletRed
		{
			get { return new ColorPen(Color.MediumVioletRed); }
		}

		public static Pen MidnightBlue
		{
			get { return new ColorPen(Color.MidnightBlue); }
		}

		public static Pen MintCream
		{
			get { return new ColorPen(Color.MintCream); }
		}

		public static Pen MistyRose
		{
			get { return new ColorPen(Color.MistyRose); }
		}

		public static Pen Moccasin
		{
			get { return new ColorPen(Color.Moccasin); }
		}

		public static Pen NavajoWhite
		{
			get { return new ColorPen(Color.NavajoWhite); }
		}

		/// <summary>
		/// Navy is RGB (0, 0, 128), which converts to 0x00800000.
		/// </summary>
		public static Pen Navy
		{
			get { return new ColorPen(Color.Navy); }
		}

		public static Pen OldLace
		{
			get { return new ColorPen(Color.OldLace); }
		}

		/// <summary>
		/// Olive (128, 128, 0) converts to 0x00008080.
		/// </summary>
		public static Pen Olive
		{
			get { return new ColorPen(Color.Olive); }
		}

		public static Pen OliveDrab
		{
			get { return new ColorPen(Color.OliveDrab); }
		}

		/// <summary>
		/// Orange (255, 165, 0) converts to 0x0000A5FF: red in the low byte, then green, then blue.
		/// </summary>
		public static Pen Orange
		{
			get { return new ColorPen(Color.Orange); }
		}

		public static Pen OrangeRed
		{
			get { return new ColorPen(Color.OrangeRed); }
		}

		public static Pen Orchid
		{
			get { return new ColorPen(Color.Orchid); }
		}

		public static Pen PaleGoldenrod
		{
			get { return new ColorPen(Color.PaleGoldenrod); }
		}

		public static Pen PaleGreen
		{
			get { return new ColorPen(Color.PaleGreen); }
		}

		public static Pen PaleTurquoise
		{
			get { return new ColorPen(Color.PaleTurquoise); }
		}

		public static Pen PaleVioletRed
		{
			get { return new ColorPen(Color.PaleVioletRed); }
		}

		public static Pen PapayaWhip
		{
			get { return new ColorPen(Color.PapayaWhip); }
		}

		public static Pen PeachPuff
		{
			get { return new ColorPen(Color.PeachPuff); }
		}

		public static Pen Peru
		{
			get { return new ColorPen(Color.Peru); }
		}

		public static Pen Pink
		{
			get { return new ColorPen(Color.Pink); }
		}

		public static Pen Plum
		{
			get { return new ColorPen(Color.Plum); }
		}

		public static Pen PowderBlue
		{
			get { return new ColorPen(Color.PowderBlue); }
		}

		/// <summary>
		/// Purple (128, 0, 128) converts to 0x00800080, which reads the same in either byte order.
		/// </summary>
		public static Pen Purple
		{
			get { return new ColorPen(Color.Purple); }
		}

		/// <summary>
		/// Red (255, 0, 0) converts to 0x000000FF, the mirror of Blue.
		/// </summary>
		public static Pen Red
		{
			get { return new ColorPen(Color.Red); }
		}

		public static Pen RosyBrown
		{
			get { return new ColorPen(Color.RosyBrown); }
		}

		public static Pen RoyalBlue
		{
			get { return new ColorPen(Color.RoyalBlue); }
		}

		public static Pen SaddleBrown
		{
			get { return new ColorPen(Color.SaddleBrown); }
		}

		public static Pen Salmon
		{
			get { return new ColorPen(Color.Salmon); }
		}

		public static Pen SandyBrown
		{
			get { return new ColorPen(Color.SandyBrown); }
		}

		public static Pen SeaGreen
		{
			get { return new ColorPen(Color.SeaGreen); }
		}

		public static Pen SeaShell
		{
			get { return new ColorPen(Color.SeaShell); }
		}

		public static Pen Sienna
		{
			get { return new ColorPen(Color.Sienna); }
		}

		/// <summary>
		/// Silver is RGB (192, 192, 192), converting to 0x00C0C0C0.
		/// </summary>
		public static Pen Silver
		{
			get { return new ColorPen(Color.Silver); }
		}

		public static Pen SkyBlue
		{
			get { return new ColorPen(Color.SkyBlue); }
		}

		public static Pen SlateBlue
		{
			get { return new ColorPen(Color.SlateBlue); }
		}

		public static Pen SlateGray
		{
			get { return new ColorPen(Color.SlateGray); }
		}

		public static Pen Snow
		{
			get { return new ColorPen(Color.Snow); }
		}

		public static Pen SpringGreen
		{
			get { return new ColorPen(Color.SpringGreen); }
		}

		public static Pen SteelBlue
		{
			get { return new ColorPen(Color.SteelBlue); }
		}

		public static Pen Tan
		{
			get { return new ColorPen(Color.Tan); }
		}

		/// <summary>
		/// Teal (0, 128, 128) converts to 0x00808000.
		/// </summary>
		public static Pen Teal
		{
			get { return new ColorPen(Color.Teal); }
		}

		public static Pen Thistle
		{
			get { return new ColorPen(Color.Thistle); }
		}

		public static Pen Tomato
		{
			get { return new ColorPen(Color.Tomato); }
		}

		public static Pen Turquoise
		{
			get { return new ColorPen(Color.Turquoise); }
		}

		public static Pen Violet
		{
			get { return new ColorPen(Color.Violet); }
		}

		public static Pen Wheat
		{
			get { return new ColorPen(Color.Wheat); }
		}

		/// <summary>
		/// White (255, 255, 255) converts to 0x00FFFFFF, the same COLORREF that Transparent yields.
		/// </summary>
		public static Pen White
		{
			get { return new ColorPen(Color.White); }
		}

		public static Pen WhiteSmoke
		{
			get { return new ColorPen(Color.WhiteSmoke); }
		}

		/// <summary>
		/// Yellow (255, 255, 0) converts to 0x0000FFFF, with red in the low byte and green in the
		/// next.
		/// </summary>
		public static Pen Yellow
		{
			get { return new ColorPen(Color.Yellow); }
		}

		public static Pen YellowGreen
		{
			get { return new ColorPen(Color.YellowGreen); }
		}
	}
}
