using System;
using System.Drawing;
using System.Globalization;
using GrapeCity.Documents.DX;
using GrapeCity.Documents.Imaging.Windows.Localization;

namespace GrapeCity.Documents.Imaging.Windows
{
  /// <summary>
  /// Represents an ARGB (alpha, red, green, blue) color.
  /// </summary>
  public struct PaletteColor : IEquatable<PaletteColor>, IFormattable
  {
    /// <summary>
    /// Gets an empty <see cref="PaletteColor"/> structure.
    /// </summary>
    public static readonly PaletteColor Empty = new PaletteColor();
    /// <summary>
    /// Colors whose ARGB value is "0x00FFFFFF".
    /// </summary>
    public static readonly PaletteColor Transparent = new PaletteColor(0x00FFFFFF);
    /// <summary>
    /// Colors whose ARGB value is "0xFFF0F8FF".
    /// </summary>
    public static readonly PaletteColor AliceBlue = new PaletteColor(0xFFF0F8FF);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFAEBD7".
    /// </summary>
    public static readonly PaletteColor AntiqueWhite = new PaletteColor(0xFFFAEBD7);
    /// <summary>
    /// Colors whose ARGB value is "0xFF00FFFF".
    /// </summary>
    public static readonly PaletteColor Aqua = new PaletteColor(0xFF00FFFF);
    /// <summary>
    /// Colors whose ARGB value is "0xFF7FFFD4".
    /// </summary>
    public static readonly PaletteColor Aquamarine = new PaletteColor(0xFF7FFFD4);
    /// <summary>
    /// Colors whose ARGB value is "0xFFF0FFFF".
    /// </summary>
    public static readonly PaletteColor Azure = new PaletteColor(0xFFF0FFFF);
    /// <summary>
    /// Colors whose ARGB value is "0xFFF5F5DC".
    /// </summary>
    public static readonly PaletteColor Beige = new PaletteColor(0xFFF5F5DC);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFE4C4".
    /// </summary>
    public static readonly PaletteColor Bisque = new PaletteColor(0xFFFFE4C4);
    /// <summary>
    /// Colors whose ARGB value is "0xFF000000".
    /// </summary>
    public static readonly PaletteColor Black = new PaletteColor(0xFF000000);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFEBCD".
    /// </summary>
    public static readonly PaletteColor BlanchedAlmond = new PaletteColor(0xFFFFEBCD);
    /// <summary>
    /// Colors whose ARGB value is "0xFF0000FF".
    /// </summary>
    public static readonly PaletteColor Blue = new PaletteColor(0xFF0000FF);
    /// <summary>
    /// Colors whose ARGB value is "0xFF8A2BE2".
    /// </summary>
    public static readonly PaletteColor BlueViolet = new PaletteColor(0xFF8A2BE2);
    /// <summary>
    /// Colors whose ARGB value is "0xFFA52A2A".
    /// </summary>
    public static readonly PaletteColor Brown = new PaletteColor(0xFFA52A2A);
    /// <summary>
    /// Colors whose ARGB value is "0xFFDEB887".
    /// </summary>
    public static readonly PaletteColor BurlyWood = new PaletteColor(0xFFDEB887);
    /// <summary>
    /// Colors whose ARGB value is "0xFF5F9EA0".
    /// </summary>
    public static readonly PaletteColor CadetBlue = new PaletteColor(0xFF5F9EA0);
    /// <summary>
    /// Colors whose ARGB value is "0xFF7FFF00".
    /// </summary>
    public static readonly PaletteColor Chartreuse = new PaletteColor(0xFF7FFF00);
    /// <summary>
    /// Colors whose ARGB value is "0xFFD2691E".
    /// </summary>
    public static readonly PaletteColor Chocolate = new PaletteColor(0xFFD2691E);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFF7F50".
    /// </summary>
    public static readonly PaletteColor Coral = new PaletteColor(0xFFFF7F50);
    /// <summary>
    /// Colors whose ARGB value is "0xFF6495ED".
    /// </summary>
    public static readonly PaletteColor CornflowerBlue = new PaletteColor(0xFF6495ED);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFF8DC".
    /// </summary>
    public static readonly PaletteColor Cornsilk = new PaletteColor(0xFFFFF8DC);
    /// <summary>
    /// Colors whose ARGB value is "0xFFDC143C".
    /// </summary>
    public static readonly PaletteColor Crimson = new PaletteColor(0xFFDC143C);
    /// <summary>
    /// Colors whose ARGB value is "0xFF00FFFF".
    /// </summary>
    public static readonly PaletteColor Cyan = new PaletteColor(0xFF00FFFF);
    /// <summary>
    /// Colors whose ARGB value is "0xFF00008B".
    /// </summary>
    public static readonly PaletteColor DarkBlue = new PaletteColor(0xFF00008B);
    /// <summary>
    /// Colors whose ARGB value is "0xFF008B8B".
    /// </summary>
    public static readonly PaletteColor DarkCyan = new PaletteColor(0xFF008B8B);
    /// <summary>
    /// Colors whose ARGB value is "0xFFB8860B".
    /// </summary>
    public static readonly PaletteColor DarkGoldenrod = new PaletteColor(0xFFB8860B);
    /// <summary>
    /// Colors whose ARGB value is "0xFFA9A9A9".
    /// </summary>
    public static readonly PaletteColor DarkGray = new PaletteColor(0xFFA9A9A9);
    /// <summary>
    /// Colors whose ARGB value is "0xFF006400".
    /// </summary>
    public static readonly PaletteColor DarkGreen = new PaletteColor(0xFF006400);
    /// <summary>
    /// Colors whose ARGB value is "0xFFBDB76B".
    /// </summary>
    public static readonly PaletteColor DarkKhaki = new PaletteColor(0xFFBDB76B);
    /// <summary>
    /// Colors whose ARGB value is "0xFF8B008B".
    /// </summary>
    public static readonly PaletteColor DarkMagenta = new PaletteColor(0xFF8B008B);
    /// <summary>
    /// Colors whose ARGB value is "0xFF556B2F".
    /// </summary>
    public static readonly PaletteColor DarkOliveGreen = new PaletteColor(0xFF556B2F);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFF8C00".
    /// </summary>
    public static readonly PaletteColor DarkOrange = new PaletteColor(0xFFFF8C00);
    /// <summary>
    /// Colors whose ARGB value is "0xFF9932CC".
    /// </summary>
    public static readonly PaletteColor DarkOrchid = new PaletteColor(0xFF9932CC);
    /// <summary>
    /// Colors whose ARGB value is "0xFF8B0000".
    /// </summary>
    public static readonly PaletteColor DarkRed = new PaletteColor(0xFF8B0000);
    /// <summary>
    /// Colors whose ARGB value is "0xFFE9967A".
    /// </summary>
    public static readonly PaletteColor DarkSalmon = new PaletteColor(0xFFE9967A);
    /// <summary>
    /// Colors whose ARGB value is "0xFF8FBC8B".
    /// </summary>
    public static readonly PaletteColor DarkSeaGreen = new PaletteColor(0xFF8FBC8B);
    /// <summary>
    /// Colors whose ARGB value is "0xFF483D8B".
    /// </summary>
    public static readonly PaletteColor DarkSlateBlue = new PaletteColor(0xFF483D8B);
    /// <summary>
    /// Colors whose ARGB value is "0xFF2F4F4F".
    /// </summary>
    public static readonly PaletteColor DarkSlateGray = new PaletteColor(0xFF2F4F4F);
    /// <summary>
    /// Colors whose ARGB value is "0xFF00CED1".
    /// </summary>
    public static readonly PaletteColor DarkTurquoise = new PaletteColor(0xFF00CED1);
    /// <summary>
    /// Colors whose ARGB value is "0xFF9400D3".
    /// </summary>
    public static readonly PaletteColor DarkViolet = new PaletteColor(0xFF9400D3);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFF1493".
    /// </summary>
    public static readonly PaletteColor DeepPink = new PaletteColor(0xFFFF1493);
    /// <summary>
    /// Colors whose ARGB value is "0xFF00BFFF".
    /// </summary>
    public static readonly PaletteColor DeepSkyBlue = new PaletteColor(0xFF00BFFF);
    /// <summary>
    /// Colors whose ARGB value is "0xFF696969".
    /// </summary>
    public static readonly PaletteColor DimGray = new PaletteColor(0xFF696969);
    /// <summary>
    /// Colors whose ARGB value is "0xFF1E90FF".
    /// </summary>
    public static readonly PaletteColor DodgerBlue = new PaletteColor(0xFF1E90FF);
    /// <summary>
    /// Colors whose ARGB value is "0xFFB22222".
    /// </summary>
    public static readonly PaletteColor Firebrick = new PaletteColor(0xFFB22222);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFFAF0".
    /// </summary>
    public static readonly PaletteColor FloralWhite = new PaletteColor(0xFFFFFAF0);
    /// <summary>
    /// Colors whose ARGB value is "0xFF228B22".
    /// </summary>
    public static readonly PaletteColor ForestGreen = new PaletteColor(0xFF228B22);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFF00FF".
    /// </summary>
    public static readonly PaletteColor Fuchsia = new PaletteColor(0xFFFF00FF);
    /// <summary>
    /// Colors whose ARGB value is "0xFFDCDCDC".
    /// </summary>
    public static readonly PaletteColor Gainsboro = new PaletteColor(0xFFDCDCDC);
    /// <summary>
    /// Colors whose ARGB value is "0xFFF8F8FF".
    /// </summary>
    public static readonly PaletteColor GhostWhite = new PaletteColor(0xFFF8F8FF);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFD700".
    /// </summary>
    public static readonly PaletteColor Gold = new PaletteColor(0xFFFFD700);
    /// <summary>
    /// Colors whose ARGB value is "0xFFDAA520".
    /// </summary>
    public static readonly PaletteColor Goldenrod = new PaletteColor(0xFFDAA520);
    /// <summary>
    /// Colors whose ARGB value is "0xFF808080".
    /// </summary>
    public static readonly PaletteColor Gray = new PaletteColor(0xFF808080);
    /// <summary>
    /// Colors whose ARGB value is "0xFF008000".
    /// </summary>
    public static readonly PaletteColor Green = new PaletteColor(0xFF008000);
    /// <summary>
    /// Colors whose ARGB value is "0xFFADFF2F".
    /// </summary>
    public static readonly PaletteColor GreenYellow = new PaletteColor(0xFFADFF2F);
    /// <summary>
    /// Colors whose ARGB value is "0xFFF0FFF0".
    /// </summary>
    public static readonly PaletteColor Honeydew = new PaletteColor(0xFFF0FFF0);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFF69B4".
    /// </summary>
    public static readonly PaletteColor HotPink = new PaletteColor(0xFFFF69B4);
    /// <summary>
    /// Colors whose ARGB value is "0xFFCD5C5C".
    /// </summary>
    public static readonly PaletteColor IndianRed = new PaletteColor(0xFFCD5C5C);
    /// <summary>
    /// Colors whose ARGB value is "0xFF4B0082".
    /// </summary>
    public static readonly PaletteColor Indigo = new PaletteColor(0xFF4B0082);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFFFF0".
    /// </summary>
    public static readonly PaletteColor Ivory = new PaletteColor(0xFFFFFFF0);
    /// <summary>
    /// Colors whose ARGB value is "0xFFF0E68C".
    /// </summary>
    public static readonly PaletteColor Khaki = new PaletteColor(0xFFF0E68C);
    /// <summary>
    /// Colors whose ARGB value is "0xFFE6E6FA".
    /// </summary>
    public static readonly PaletteColor Lavender = new PaletteColor(0xFFE6E6FA);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFF0F5".
    /// </summary>
    public static readonly PaletteColor LavenderBlush = new PaletteColor(0xFFFFF0F5);
    /// <summary>
    /// Colors whose ARGB value is "0xFF7CFC00".
    /// </summary>
    public static readonly PaletteColor LawnGreen = new PaletteColor(0xFF7CFC00);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFFACD".
    /// </summary>
    public static readonly PaletteColor LemonChiffon = new PaletteColor(0xFFFFFACD);
    /// <summary>
    /// Colors whose ARGB value is "0xFFADD8E6".
    /// </summary>
    public static readonly PaletteColor LightBlue = new PaletteColor(0xFFADD8E6);
    /// <summary>
    /// Colors whose ARGB value is "0xFFF08080".
    /// </summary>
    public static readonly PaletteColor LightCoral = new PaletteColor(0xFFF08080);
    /// <summary>
    /// Colors whose ARGB value is "0xFFE0FFFF".
    /// </summary>
    public static readonly PaletteColor LightCyan = new PaletteColor(0xFFE0FFFF);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFAFAD2".
    /// </summary>
    public static readonly PaletteColor LightGoldenrodYellow = new PaletteColor(0xFFFAFAD2);
    /// <summary>
    /// Colors whose ARGB value is "0xFFD3D3D3".
    /// </summary>
    public static readonly PaletteColor LightGray = new PaletteColor(0xFFD3D3D3);
    /// <summary>
    /// Colors whose ARGB value is "0xFF90EE90".
    /// </summary>
    public static readonly PaletteColor LightGreen = new PaletteColor(0xFF90EE90);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFB6C1".
    /// </summary>
    public static readonly PaletteColor LightPink = new PaletteColor(0xFFFFB6C1);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFA07A".
    /// </summary>
    public static readonly PaletteColor LightSalmon = new PaletteColor(0xFFFFA07A);
    /// <summary>
    /// Colors whose ARGB value is "0xFF20B2AA".
    /// </summary>
    public static readonly PaletteColor LightSeaGreen = new PaletteColor(0xFF20B2AA);
    /// <summary>
    /// Colors whose ARGB value is "0xFF87CEFA".
    /// </summary>
    public static readonly PaletteColor LightSkyBlue = new PaletteColor(0xFF87CEFA);
    /// <summary>
    /// Colors whose ARGB value is "0xFF778899".
    /// </summary>
    public static readonly PaletteColor LightSlateGray = new PaletteColor(0xFF778899);
    /// <summary>
    /// Colors whose ARGB value is "0xFFB0C4DE".
    /// </summary>
    public static readonly PaletteColor LightSteelBlue = new PaletteColor(0xFFB0C4DE);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFFFE0".
    /// </summary>
    public static readonly PaletteColor LightYellow = new PaletteColor(0xFFFFFFE0);
    /// <summary>
    /// Colors whose ARGB value is "0xFF00FF00".
    /// </summary>
    public static readonly PaletteColor Lime = new PaletteColor(0xFF00FF00);
    /// <summary>
    /// Colors whose ARGB value is "0xFF32CD32".
    /// </summary>
    public static readonly PaletteColor LimeGreen = new PaletteColor(0xFF32CD32);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFAF0E6".
    /// </summary>
    public static readonly PaletteColor Linen = new PaletteColor(0xFFFAF0E6);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFF00FF".
    /// </summary>
    public static readonly PaletteColor Magenta = new PaletteColor(0xFFFF00FF);
    /// <summary>
    /// Colors whose ARGB value is "0xFF800000".
    /// </summary>
    public static readonly PaletteColor Maroon = new PaletteColor(0xFF800000);
    /// <summary>
    /// Colors whose ARGB value is "0xFF66CDAA".
    /// </summary>
    public static readonly PaletteColor MediumAquamarine = new PaletteColor(0xFF66CDAA);
    /// <summary>
    /// Colors whose ARGB value is "0xFF0000CD".
    /// </summary>
    public static readonly PaletteColor MediumBlue = new PaletteColor(0xFF0000CD);
    /// <summary>
    /// Colors whose ARGB value is "0xFFBA55D3".
    /// </summary>
    public static readonly PaletteColor MediumOrchid = new PaletteColor(0xFFBA55D3);
    /// <summary>
    /// Colors whose ARGB value is "0xFF9370DB".
    /// </summary>
    public static readonly PaletteColor MediumPurple = new PaletteColor(0xFF9370DB);
    /// <summary>
    /// Colors whose ARGB value is "0xFF3CB371".
    /// </summary>
    public static readonly PaletteColor MediumSeaGreen = new PaletteColor(0xFF3CB371);
    /// <summary>
    /// Colors whose ARGB value is "0xFF7B68EE".
    /// </summary>
    public static readonly PaletteColor MediumSlateBlue = new PaletteColor(0xFF7B68EE);
    /// <summary>
    /// Colors whose ARGB value is "0xFF00FA9A".
    /// </summary>
    public static readonly PaletteColor MediumSpringGreen = new PaletteColor(0xFF00FA9A);
    /// <summary>
    /// Colors whose ARGB value is "0xFF48D1CC".
    /// </summary>
    public static readonly PaletteColor MediumTurquoise = new PaletteColor(0xFF48D1CC);
    /// <summary>
    /// Colors whose ARGB value is "0xFFC71585".
    /// </summary>
    public static readonly PaletteColor MediumVioletRed = new PaletteColor(0xFFC71585);
    /// <summary>
    /// Colors whose ARGB value is "0xFF191970".
    /// </summary>
    public static readonly PaletteColor MidnightBlue = new PaletteColor(0xFF191970);
    /// <summary>
    /// Colors whose ARGB value is "0xFFF5FFFA".
    /// </summary>
    public static readonly PaletteColor MintCream = new PaletteColor(0xFFF5FFFA);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFE4E1".
    /// </summary>
    public static readonly PaletteColor MistyRose = new PaletteColor(0xFFFFE4E1);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFE4B5".
    /// </summary>
    public static readonly PaletteColor Moccasin = new PaletteColor(0xFFFFE4B5);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFDEAD".
    /// </summary>
    public static readonly PaletteColor NavajoWhite = new PaletteColor(0xFFFFDEAD);
    /// <summary>
    /// Colors whose ARGB value is "0xFF000080".
    /// </summary>
    public static readonly PaletteColor Navy = new PaletteColor(0xFF000080);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFDF5E6".
    /// </summary>
    public static readonly PaletteColor OldLace = new PaletteColor(0xFFFDF5E6);
    /// <summary>
    /// Colors whose ARGB value is "0xFF808000".
    /// </summary>
    public static readonly PaletteColor Olive = new PaletteColor(0xFF808000);
    /// <summary>
    /// Colors whose ARGB value is "0xFF6B8E23".
    /// </summary>
    public static readonly PaletteColor OliveDrab = new PaletteColor(0xFF6B8E23);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFA500".
    /// </summary>
    public static readonly PaletteColor Orange = new PaletteColor(0xFFFFA500);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFF4500".
    /// </summary>
    public static readonly PaletteColor OrangeRed = new PaletteColor(0xFFFF4500);
    /// <summary>
    /// Colors whose ARGB value is "0xFFDA70D6".
    /// </summary>
    public static readonly PaletteColor Orchid = new PaletteColor(0xFFDA70D6);
    /// <summary>
    /// Colors whose ARGB value is "0xFFEEE8AA".
    /// </summary>
    public static readonly PaletteColor PaleGoldenrod = new PaletteColor(0xFFEEE8AA);
    /// <summary>
    /// Colors whose ARGB value is "0xFF98FB98".
    /// </summary>
    public static readonly PaletteColor PaleGreen = new PaletteColor(0xFF98FB98);
    /// <summary>
    /// Colors whose ARGB value is "0xFFAFEEEE".
    /// </summary>
    public static readonly PaletteColor PaleTurquoise = new PaletteColor(0xFFAFEEEE);
    /// <summary>
    /// Colors whose ARGB value is "0xFFDB7093".
    /// </summary>
    public static readonly PaletteColor PaleVioletRed = new PaletteColor(0xFFDB7093);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFEFD5".
    /// </summary>
    public static readonly PaletteColor PapayaWhip = new PaletteColor(0xFFFFEFD5);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFDAB9".
    /// </summary>
    public static readonly PaletteColor PeachPuff = new PaletteColor(0xFFFFDAB9);
    /// <summary>
    /// Colors whose ARGB value is "0xFFCD853F".
    /// </summary>
    public static readonly PaletteColor Peru = new PaletteColor(0xFFCD853F);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFC0CB".
    /// </summary>
    public static readonly PaletteColor Pink = new PaletteColor(0xFFFFC0CB);
    /// <summary>
    /// Colors whose ARGB value is "0xFFDDA0DD".
    /// </summary>
    public static readonly PaletteColor Plum = new PaletteColor(0xFFDDA0DD);
    /// <summary>
    /// Colors whose ARGB value is "0xFFB0E0E6".
    /// </summary>
    public static readonly PaletteColor PowderBlue = new PaletteColor(0xFFB0E0E6);
    /// <summary>
    /// Colors whose ARGB value is "0xFF800080".
    /// </summary>
    public static readonly PaletteColor Purple = new PaletteColor(0xFF800080);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFF0000".
    /// </summary>
    public static readonly PaletteColor Red = new PaletteColor(0xFFFF0000);
    /// <summary>
    /// Colors whose ARGB value is "0xFFBC8F8F".
    /// </summary>
    public static readonly PaletteColor RosyBrown = new PaletteColor(0xFFBC8F8F);
    /// <summary>
    /// Colors whose ARGB value is "0xFF4169E1".
    /// </summary>
    public static readonly PaletteColor RoyalBlue = new PaletteColor(0xFF4169E1);
    /// <summary>
    /// Colors whose ARGB value is "0xFF8B4513".
    /// </summary>
    public static readonly PaletteColor SaddleBrown = new PaletteColor(0xFF8B4513);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFA8072".
    /// </summary>
    public static readonly PaletteColor Salmon = new PaletteColor(0xFFFA8072);
    /// <summary>
    /// Colors whose ARGB value is "0xFFF4A460".
    /// </summary>
    public static readonly PaletteColor SandyBrown = new PaletteColor(0xFFF4A460);
    /// <summary>
    /// Colors whose ARGB value is "0xFF2E8B57".
    /// </summary>
    public static readonly PaletteColor SeaGreen = new PaletteColor(0xFF2E8B57);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFF5EE".
    /// </summary>
    public static readonly PaletteColor SeaShell = new PaletteColor(0xFFFFF5EE);
    /// <summary>
    /// Colors whose ARGB value is "0xFFA0522D".
    /// </summary>
    public static readonly PaletteColor Sienna = new PaletteColor(0xFFA0522D);
    /// <summary>
    /// Colors whose ARGB value is "0xFFC0C0C0".
    /// </summary>
    public static readonly PaletteColor Silver = new PaletteColor(0xFFC0C0C0);
    /// <summary>
    /// Colors whose ARGB value is "0xFF87CEEB".
    /// </summary>
    public static readonly PaletteColor SkyBlue = new PaletteColor(0xFF87CEEB);
    /// <summary>
    /// Colors whose ARGB value is "0xFF6A5ACD".
    /// </summary>
    public static readonly PaletteColor SlateBlue = new PaletteColor(0xFF6A5ACD);
    /// <summary>
    /// Colors whose ARGB value is "0xFF708090".
    /// </summary>
    public static readonly PaletteColor SlateGray = new PaletteColor(0xFF708090);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFFAFA".
    /// </summary>
    public static readonly PaletteColor Snow = new PaletteColor(0xFFFFFAFA);
    /// <summary>
    /// Colors whose ARGB value is "0xFF00FF7F".
    /// </summary>
    public static readonly PaletteColor SpringGreen = new PaletteColor(0xFF00FF7F);
    /// <summary>
    /// Colors whose ARGB value is "0xFF4682B4".
    /// </summary>
    public static readonly PaletteColor SteelBlue = new PaletteColor(0xFF4682B4);
    /// <summary>
    /// Colors whose ARGB value is "0xFFD2B48C".
    /// </summary>
    public static readonly PaletteColor Tan = new PaletteColor(0xFFD2B48C);
    /// <summary>
    /// Colors whose ARGB value is "0xFF008080".
    /// </summary>
    public static readonly PaletteColor Teal = new PaletteColor(0xFF008080);
    /// <summary>
    /// Colors whose ARGB value is "0xFFD8BFD8".
    /// </summary>
    public static readonly PaletteColor Thistle = new PaletteColor(0xFFD8BFD8);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFF6347".
    /// </summary>
    public static readonly PaletteColor Tomato = new PaletteColor(0xFFFF6347);
    /// <summary>
    /// Colors whose ARGB value is "0xFF40E0D0".
    /// </summary>
    public static readonly PaletteColor Turquoise = new PaletteColor(0xFF40E0D0);
    /// <summary>
    /// Colors whose ARGB value is "0xFFEE82EE".
    /// </summary>
    public static readonly PaletteColor Violet = new PaletteColor(0xFFEE82EE);
    /// <summary>
    /// Colors whose ARGB value is "0xFFF5DEB3".
    /// </summary>
    public static readonly PaletteColor Wheat = new PaletteColor(0xFFF5DEB3);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFFFFF".
    /// </summary>
    public static readonly PaletteColor White = new PaletteColor(0xFFFFFFFF);
    /// <summary>
    /// Colors whose ARGB value is "0xFFF5F5F5".
    /// </summary>
    public static readonly PaletteColor WhiteSmoke = new PaletteColor(0xFFF5F5F5);
    /// <summary>
    /// Colors whose ARGB value is "0xFFFFFF00".
    /// </summary>
    public static readonly PaletteColor Yellow = new PaletteColor(0xFFFFFF00);
    /// <summary>
    /// Colors whose ARGB value is "0xFF9ACD32".
    /// </summary>
    public static readonly PaletteColor YellowGreen = new PaletteColor(0xFF9ACD32);

    /// <summary>
    /// The ARGB value of this <see cref="PaletteColor"/>.
    /// </summary>
    public int Value;

    /// <summary>
    /// Reinterprets the specified <see cref="uint"/> as a <see cref="PaletteColor"/>.
    /// </summary>
    /// <param name="argb">An <see cref="uint"/> that specifies the ARGB value of the <see cref="PaletteColor"/>.</param>
    public PaletteColor(uint argb) { this.Value = unchecked((int)argb); }

    /// <summary>
    /// Initializes a new instance of the <see cref="PaletteColor"/> struct.
    /// </summary>
    /// <param name="red">The red component. Valid range is 0..255.</param>
    /// <param name="green">The green component. Valid range is 0..255.</param>
    /// <param name="blue">The blue component. Valid range is 0..255.</param>
    /// <param name="alpha">The alpha component. Valid range is 0..255. Default is 255.</param>
    public PaletteColor(int red, int green, int blue, int alpha = 0xFF)
    {
      // Red, green and blue are masked to their low 8 bits, so out-of-range values wrap instead of
      // spilling into a neighboring channel; 300 becomes 44. Alpha needs no mask because shifting
      // an int left by 24 drops every bit above its low byte, so an alpha of 256 gives 0. Example:
      // (12, 34, 56) with the default alpha packs to 0xFF0C2238.
      this.Value = (alpha << 24) | ((red & 0xFF) << 16) | ((green & 0xFF) << 8) | (blue & 0xFF);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PaletteColor"/> struct from the specified <see cref="ColorF"/>.
    /// </summary>    
    /// <param name="value">A <see cref="ColorF"/> struct from which to initialize the new instance.</param>
    public PaletteColor(ColorF value) { this.Value = value.ToArgb(); }

    /// <summary>
    /// Initializes a new instance of the <see cref="PaletteColor"/> struct from the specified <see cref="Color"/>.
    /// </summary>    
    /// <param name="color">A <see cref="Color"/>.</param>
    public PaletteColor(Color color) { this.Value = color.ToArgb(); }

    #region Properties
    /// <summary>
    /// Gets or sets the red component.
    /// </summary>
    /// <value>The red component. Valid range is 0..255.</value>
    public int R
    {
      // Value is cast to uint before shifting so the shift is logical, and the mask keeps bits 16
      // to 23. For 0xFF0C2238 this gives 0x0C, which is 12.
      get { return (int)(((uint)Value >> 0x10) & 0xFF); }
      // Bits 16 to 23 are cleared and only the low 8 bits of the new value are written, so the
      // other channels stay untouched; 0x1FF stores 0xFF.
      set { this.Value = (int)(((uint)this.Value & 0xFF00FFFF) | (((uint)value & 0xFF) << 0x10)); }
    }

    /// <summary>
    /// Gets or sets the green component.
    /// </summary>
    /// <value>The green component. Valid range is 0..255.</value>
    public int G
    {
      // Same scheme as R, using bits 8 to 15.
      get { return (int)(((uint)Value >> 8) & 0xFF); }
      // Only bits 8 to 15 change; values outside 0 to 255 wrap to their low byte.
      set { this.Value = (int)(((uint)this.Value & 0xFFFF00FF) | (((uint)value & 0xFF) << 8)); }
    }

    /// <summary>
    /// Gets or sets the blue component.
    /// </summary>
    /// <value>The blue component. Valid range is 0..255.</value>
    public int B
    {
      // Blue is the lowest byte, so no shift is needed.
      get { return (int)((uint)Value & 0xFF); }
      // Only the lowest byte changes; values outside 0 to 255 wrap to their low byte.
      set { this.Value = (int)(((uint)this.Value & 0xFFFFFF00) | ((uint)value & 0xFF)); }
    }

    /// <summary>
    /// Gets or sets the alpha component.
    /// </summary>
    /// <value>The alpha component. Valid range is 0..255.</value>
    public int A
    {
      // The uint cast keeps this from going negative. With an int, an alpha of 128 or more makes
      // Value negative, and the arithmetic shift would give -1 instead of 255 for 0xFF000000. No
      // mask is needed because only 8 bits remain after the shift.
      get { return (int)((uint)Value >> 24); }
      // Shifting by 24 discards all but the low 8 bits of the new value, so no mask is needed; -1
      // stores 255 and 256 stores 0.
      set { this.Value = (int)(((uint)this.Value & 0x00FFFFFF) | ((uint)value << 24)); }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is empty.
    /// </summary>
    /// <value>
    /// true if this instance is empty; otherwise, false.
    /// </value>
    public bool IsEmpty
    {
      // Only an all-zero value counts as empty, which is what default(PaletteColor) and Empty
      // hold. Transparent (0x00FFFFFF) is not empty, although both are transparent.
      get { return this.Value == 0; }
    }

    /// <summary>
    /// True whenever the alpha byte is zero, whatever the red, green and blue bytes are, so Empty
    /// and Transparent both count.
    /// </summary>
    public bool IsTransparent
    {
      // The literal is a uint, so the int operand and the mask are both widened to long. A
      // negative Value is sign-extended, but the mask has no bits above 31, so only the alpha byte
      // is tested.
      get { return (this.Value & 0xFF000000) == 0; }
    }
    #endregion

    #region Convert
    /// <summary>
    /// Creates a <see cref="ColorF"/> from this <see cref="PaletteColor"/>.
    /// </summary>
    /// <returns>A new instance of the <see cref="ColorF"/> struct.</returns>
    public ColorF ToColorF() { return new ColorF(unchecked((uint)Value)); }

    /// <summary>
    /// Creates a <see cref="Color"/> from this <see cref="PaletteColor"/>.
    /// </summary>
    /// <returns>A new instance of the <see cref="Color"/> struct.</returns>
    public Color ToColor() { return Color.FromArgb(Value); }

    /// <summary>
    /// Determines if two <see cref="PaletteColor"/> structs have the same value.
    /// </summary>
    public static bool operator ==(PaletteColor left, PaletteColor right)
    {
      // The packed value is compared, so two colors are equal only when all four channels match.
      // This agrees with Equals and with GetHashCode, which returns Value.
      return left.Value == right.Value;
    }

    /// <summary>
    ///  Determines if two <see cref="PaletteColor"/> structs are the different.
    /// </summary>        
    public static bool operator !=(PaletteColor left, PaletteColor right)
    {
      // Always the exact negation of ==.
      return left.Value != right.Value;
    }

    /// <summary>
    /// Creates a <see cref="ColorF"/> from a <see cref="PaletteColor"/>.
    /// </summary> 
    public static explicit operator ColorF(PaletteColor value) { return new ColorF(unchecked((uint)value.Value)); }

    /// <summary>
    /// Creates a <see cref="Color"/> from a <see cref="PaletteColor"/>.
    /// </summary>
    public static explicit operator Color(PaletteColor value) { return Color.FromArgb(value.Value); }

    /// <summary>
    /// Creates a <see cref="PaletteColor"/> from a <see cref="ColorF"/>.
    /// </summary> 
    public static explicit operator PaletteColor(ColorF color) { return new PaletteColor() { Value = color.ToArgb() }; }

    /// <summary>
    /// Creates a <see cref="PaletteColor"/> from a <see cref="Color"/>.
    /// </summary>
    public static explicit operator PaletteColor(Color color) { return new PaletteColor() { Value = color.ToArgb() }; }
    #endregion

    #region ToString() and GetHashCode()

    /// <summary>
    /// Converts this <see cref="PaletteColor"/> to a human-readable string.
    /// </summary>
    /// <returns>A string that represents this <see cref="PaletteColor"/>.</returns>
    public override string ToString() { return string.Format(CultureInfo.CurrentCulture, Strings.PaletteColorToString, this.R, this.G, this.B, this.A); }

    /// <summary>
    /// The format string is applied to each channel on its own, so "X2" writes each channel as two
    /// hex digits. Channels are passed in the order R, G, B, A and fill placeholders {0} to {3} of
    /// the resource string. A null format falls back to the parameterless ToString.
    /// </summary>
    public string ToString(string format)
    {
      if (format == null) return ToString();
      // Each channel is formatted with the current thread culture, so the text can differ from one
      // thread to another.
      var culture = CultureInfo.CurrentCulture;
      return string.Format(culture, Strings.PaletteColorToString, R.ToString(format, culture), G.ToString(format, culture),
           B.ToString(format, culture), A.ToString(format, culture));
    }

    /// <summary>
    /// The channels are passed as ints, so formatProvider alone decides how they are written. A
    /// null provider makes string.Format use the current culture.
    /// </summary>
    public string ToString(IFormatProvider formatProvider)
    {
      return string.Format(formatProvider, Strings.PaletteColorToString, R, G, B, A);
    }

    /// <summary>
    /// This is the IFormattable member, so composite formatting such as "{0:X2}" and interpolated
    /// strings with a format specifier reach this overload.
    /// </summary>
    public string ToString(string format, IFormatProvider formatProvider)
    {
      // A null format delegates to the provider-only overload.
      if (format == null) return ToString(formatProvider);
      return string.Format(formatProvider, Strings.PaletteColorToString, R.ToString(format, formatProvider),
           G.ToString(format, formatProvider), B.ToString(format, formatProvider), A.ToString(format, formatProvider));
    }

    /// <summary>
    /// Returns a hash code for this <see cref="PaletteColor"/> structure.
    /// </summary>
    /// <returns>An integer value that specifies the hash code for this <see cref="PaletteColor"/>.</returns>
    public override int GetHashCode() { return Value; }
    #endregion

    #region IEquatable
    /// <summary>
    /// Indicates whether this instance and a specified object are equal.
    /// </summary>
    public bool Equals(PaletteColor other) { return this.Value == other.Value; }

    /// <summary>
    /// Determines whether a specified object is a PaletteColor structure and is equivalent to this PaletteColor structure.
    /// </summary>
    public override bool Equals(object value)
    {
      // Null, or a boxed value of any other type, gives false. A boxed PaletteColor is unboxed and
      // compared by its packed value, the same as ==.
      return (value is PaletteColor && this.Value == ((PaletteColor)value).Value);
    }
    #endregion
  }
}
