/*
 * Holds an SVG paint color as one of four kinds: a named CSS-style color, the currentColor
 * keyword, a custom packed ARGB value, or an HSL value. It converts between SVG text,
 * System.Drawing colors and HslColor. Parse tries the lowercase name table first, then the #rgb,
 * #rrggbb, rgb(), rgba(), hsl() and hsla() forms; ToString writes a value back as a keyword,
 * uppercase hex, rgba() or hsl()/hsla() text. Each instance stores a kind index, the packed ARGB
 * value and an HslColor side by side, so Rgb, Hsl, equality and hashing read fields without
 * reconverting. The lookup tables are indexed by the private enum and filled in the static
 * constructor, which must run before any named instance is built.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// Internal value.
    /// </summary>
    /// <exclude/>
    public struct SvgColor : IEquatable<SvgColor>
    {
        /// <summary>
        /// Shared instance of the currentColor keyword, returned by Parse for "currentcolor". The
        /// static constructor assigns it only after the color table exists.
        /// </summary>
        public static readonly SvgColor CurrentColor;
        /// <summary>
        /// Shared instance for the "transparent" keyword, kind Empty. Parse returns it instead of
        /// building a new value, and Rgb reports it as Color.Empty.
        /// </summary>
        public static readonly SvgColor Transparent;
        /// <summary>
        /// Shared black instance, returned by Parse for the name black.
        /// </summary>
        public static readonly SvgColor Black;

        /// <summary>
        /// Largest 8-bit channel value. It scales an rgba() alpha in 0..1 to a byte, and it is the
        /// clamp result for channel integers of 256 or more in NumberToInt.
        /// </summary>
        private const int MaxComponent = 255;
        /// <summary>
        /// Kind marker stored in _argb for HSL colors. It sits just past the byte range, so 256
        /// &amp; 0xff is 0 and the Rgb getter treats an HSL color like Custom, building the Color
        /// from the packed value. NumberToInt also uses it as the first out-of-range channel
        /// integer.
        /// </summary>
        private const int HslValue = 256;

        /// <summary>
        /// Kind index kept in _argb and used to index the _rgb and _param tables. Custom is 0, so
        /// default(SvgColor) counts as a custom color with packed value 0. Current and Empty come
        /// before the named colors, and Rgb relies on every index above Empty being a real named
        /// color. All members have indexes below 256, which the &amp; 0xff mask in Rgb needs.
        /// </summary>
        private enum ColorInt
        {
            Custom,
            Current,
            Empty,
            AliceBlue,
            AntiqueWhite,
            Aqua,
            Aquamarine,
            Azure,
            Beige,
            Bisque,
            Black,
            BlanchedAlmond,
            Blue,
            BlueViolet,
            Brown,
            BurlyWood,
            CadetBlue,
            Chartreuse,
            Chocolate,
            Coral,
            CornflowerBlue,
            Cornsilk,
            Crimson,
            Cyan,
            DarkBlue,
            DarkCyan,
            DarkGoldenrod,
            DarkGray,
            DarkGreen,
            DarkKhaki,
            DarkMagenta,
            DarkOliveGreen,
            DarkOrange,
            DarkOrchid,
            DarkRed,
            DarkSalmon,
            DarkSeaGreen,
            DarkSlateBlue,
            DarkSlateGray,
            DarkTurquoise,
            DarkViolet,
            DeepPink,
            DeepSkyBlue,
            DimGray,
            DodgerBlue,
            Firebrick,
            FloralWhite,
            ForestGreen,
            Fuchsia,
            Gainsboro,
            GhostWhite,
            Gold,
            Goldenrod,
            Gray,
            Green,
            GreenYellow,
            Honeydew,
            HotPink,
            IndianRed,
            Indigo,
            Ivory,
            Khaki,
            Lavender,
            LavenderBlush,
            LawnGreen,
            LemonChiffon,
            LightBlue,
            LightCoral,
            LightCyan,
            LightGoldenrodYellow,
            LightGray,
            LightGreen,
            LightPink,
            LightSalmon,
            LightSeaGreen,
            LightSkyBlue,
            LightSlateGray,
            LightSteelBlue,
            LightYellow,
            Lime,
            LimeGreen,
            Linen,
            Magenta,
            Maroon,
            MediumAquamarine,
            MediumBlue,
            MediumOrchid,
            MediumPurple,
            MediumSeaGreen,
            MediumSlateBlue,
            MediumSpringGreen,
            MediumTurquoise,
            MediumVioletRed,
            MidnightBlue,
            MintCream,
            MistyRose,
            Moccasin,
            NavajoWhite,
            Navy,
            OldLace,
            Olive,
            OliveDrab,
            Orange,
            OrangeRed,
            Orchid,
            PaleGoldenrod,
            PaleGreen,
            PaleTurquoise,
            PaleVioletRed,
            PapayaWhip,
            PeachPuff,
            Peru,
            Pink,
            Plum,
            PowderBlue,
            Purple,
            Red,
            RosyBrown,
            RoyalBlue,
            SaddleBrown,
            Salmon,
            SandyBrown,
            SeaGreen,
            SeaShell,
            Sienna,
            Silver,
            SkyBlue,
            SlateBlue,
            SlateGray,
            Snow,
            SpringGreen,
            SteelBlue,
            Tan,
            Teal,
            Thistle,
            Tomato,
            Turquoise,
            Violet,
            Wheat,
            White,
            WhiteSmoke,
            Yellow,
            YellowGreen,
        }

        /// <summary>
        /// Kind of this value: a ColorInt index, or HslValue for HSL colors. Equality, hashing,
        /// ToString and the Is* properties all branch on it.
        /// </summary>
        private readonly int _argb;
        /// <summary>
        /// Packed color with alpha in bits 24–31 and red, green, blue below it, as ToString unpacks
        /// it. It is filled for every kind, with 0 for Current and Empty, so GetHashCode and Equals
        /// can always read it.
        /// </summary>
        private readonly int _rgba;
        /// <summary>
        /// HSL form kept alongside the packed value. For HSL colors it is the source _rgba was
        /// computed from; for all other kinds it is built from _rgba.
        /// </summary>
        private readonly HslColor _hsl;

        /// <summary>
        /// Maps a System.Drawing Color.Name to its ColorInt index, so the Color constructor can
        /// keep a named color's identity. Keys use the System.Drawing names with the dictionary's
        /// default case-sensitive comparison, and there is no Current entry.
        /// </summary>
        static readonly Dictionary<string, int> _intMap;

        /// <summary>
        /// Maps lowercase SVG keywords to a kind; only Parse reads it, after lowercasing its input.
        /// The grey spellings map to the same index as gray, so "darkgrey" parses to DarkGray and
        /// prints back as "darkgray".
        /// </summary>
        static readonly Dictionary<string, ColorInt> _colorMap = new Dictionary<string, ColorInt> {
            { "currentcolor", ColorInt.Current },
            { "transparent",  ColorInt.Empty  },
            { "aliceblue",  ColorInt.AliceBlue },
            { "antiquewhite",  ColorInt.AntiqueWhite },
            { "aqua",  ColorInt.Aqua },
            { "aquamarine",  ColorInt.Aquamarine },
            { "azure",  ColorInt.Azure },
            { "beige",  ColorInt.Beige },
            { "bisque",  ColorInt.Bisque },
            { "black",  ColorInt.Black },
            { "blanchedalmond",  ColorInt.BlanchedAlmond },
            { "blue",  ColorInt.Blue },
            { "blueviolet",  ColorInt.BlueViolet },
            { "brown",  ColorInt.Brown },
            { "burlywood",  ColorInt.BurlyWood },
            { "cadetblue",  ColorInt.CadetBlue },
            { "chartreuse",  ColorInt.Chartreuse },
            { "chocolate",  ColorInt.Chocolate },
            { "coral",  ColorInt.Coral },
            { "cornflowerblue",  ColorInt.CornflowerBlue },
            { "cornsilk",  ColorInt.Cornsilk },
            { "crimson",  ColorInt.Crimson },
            { "cyan",  ColorInt.Cyan },
            { "darkblue",  ColorInt.DarkBlue },
            { "darkcyan",  ColorInt.DarkCyan },
            { "darkgoldenrod",  ColorInt.DarkGoldenrod },
            { "darkgray",  ColorInt.DarkGray },
            { "darkgreen",  ColorInt.DarkGreen },
            { "darkgrey",  ColorInt.DarkGray },
            { "darkkhaki",  ColorInt.DarkKhaki },
            { "darkmagenta",  ColorInt.DarkMagenta },
            { "darkolivegreen",  ColorInt.DarkOliveGreen },
            { "darkorange",  ColorInt.DarkOrange },
            { "darkorchid",  ColorInt.DarkOrchid },
            { "darkred",  ColorInt.DarkRed },
            { "darksalmon",  ColorInt.DarkSalmon },
            { "darkseagreen",  ColorInt.DarkSeaGreen },
            { "darkslateblue",  ColorInt.DarkSlateBlue },
            { "darkslategray",  ColorInt.DarkSlateGray },
            { "darkslategrey",  ColorInt.DarkSlateGray },
            { "darkturquoise",  ColorInt.DarkTurquoise },
            { "darkviolet",  ColorInt.DarkViolet },
            { "deeppink",  ColorInt.DeepPink },
            { "deepskyblue",  ColorInt.DeepSkyBlue },
            { "dimgray",  ColorInt.DimGray },
            { "dimgrey",  ColorInt.DimGray },
            { "dodgerblue",  ColorInt.DodgerBlue },
            { "firebrick",  ColorInt.Firebrick },
            { "floralwhite",  ColorInt.FloralWhite },
            { "forestgreen",  ColorInt.ForestGreen },
            { "fuchsia",  ColorInt.Fuchsia },
            { "gainsboro",  ColorInt.Gainsboro },
            { "ghostwhite",  ColorInt.GhostWhite },
            { "gold",  ColorInt.Gold },
            { "goldenrod",  ColorInt.Goldenrod },
            { "gray",  ColorInt.Gray },
            { "green",  ColorInt.Green },
            { "greenyellow",  ColorInt.GreenYellow },
            { "grey",  ColorInt.Gray },
            { "honeydew",  ColorInt.Honeydew },
            { "hotpink",  ColorInt.HotPink },
            { "indianred",  ColorInt.IndianRed },
            { "indigo",  ColorInt.Indigo },
            { "ivory",  ColorInt.Ivory },
            { "khaki",  ColorInt.Khaki },
            { "lavender",  ColorInt.Lavender },
            { "lavenderblush",  ColorInt.LavenderBlush },
            { "lawngreen",  ColorInt.LawnGreen },
            { "lemonchiffon",  ColorInt.LemonChiffon },
            { "lightblue",  ColorInt.LightBlue },
            { "lightcoral",  ColorInt.LightCoral },
            { "lightcyan",  ColorInt.LightCyan },
            { "lightgoldenrodyellow",  ColorInt.LightGoldenrodYellow},
            { "lightgray",  ColorInt.LightGray },
            { "lightgreen",  ColorInt.LightGreen },
            { "lightgrey",  ColorInt.LightGray },
            { "lightpink",  ColorInt.LightPink },
            { "lightsalmon",  ColorInt.LightSalmon },
            { "lightseagreen",  ColorInt.LightSeaGreen },
            { "lightskyblue",  ColorInt.LightSkyBlue },
            { "lightslategray",  ColorInt.LightSlateGray },
            { "lightslategrey",  ColorInt.LightSlateGray },
            { "lightsteelblue",  ColorInt.LightSteelBlue },
            { "lightyellow",  ColorInt.LightYellow },
            { "lime",  ColorInt.Lime },
            { "limegreen",  ColorInt.LimeGreen },
            { "linen",  ColorInt.Linen },
            { "magenta",  ColorInt.Magenta },
            { "maroon",  ColorInt.Maroon },
            { "mediumaquamarine",  ColorInt.MediumAquamarine },
            { "mediumblue",  ColorInt.MediumBlue },
            { "mediumorchid",  ColorInt.MediumOrchid },
            { "mediumpurple",  ColorInt.MediumPurple },
            { "mediumseagreen",  ColorInt.MediumSeaGreen },
            { "mediumslateblue",  ColorInt.MediumSlateBlue },
            { "mediumspringgreen",  ColorInt.MediumSpringGreen },
            { "mediumturquoise",  ColorInt.MediumTurquoise },
            { "mediumvioletred",  ColorInt.MediumVioletRed },
            { "midnightblue",  ColorInt.MidnightBlue },
            { "mintcream",  ColorInt.MintCream },
            { "mistyrose",  ColorInt.MistyRose },
            { "moccasin",  ColorInt.Moccasin },
            { "navajowhite",  ColorInt.NavajoWhite },
            { "navy",  ColorInt.Navy },
            { "oldlace",  ColorInt.OldLace },
            { "olive",  ColorInt.Olive },
            { "olivedrab",  ColorInt.OliveDrab },
            { "orange",  ColorInt.Orange },
            { "orangered",  ColorInt.OrangeRed },
            { "orchid",  ColorInt.Orchid },
            { "palegoldenrod",  ColorInt.PaleGoldenrod },
            { "palegreen",  ColorInt.PaleGreen },
            { "paleturquoise",  ColorInt.PaleTurquoise },
            { "palevioletred",  ColorInt.PaleVioletRed },
            { "papayawhip",  ColorInt.PapayaWhip },
            { "peachpuff",  ColorInt.PeachPuff },
            { "peru",  ColorInt.Peru },
            { "pink",  ColorInt.Pink },
            { "plum",  ColorInt.Plum },
            { "powderblue",  ColorInt.PowderBlue },
            { "purple",  ColorInt.Purple },
            { "red",  ColorInt.Red },
            { "rosybrown",  ColorInt.RosyBrown },
            { "royalblue",  ColorInt.RoyalBlue },
            { "saddlebrown",  ColorInt.SaddleBrown },
            { "salmon",  ColorInt.Salmon },
            { "sandybrown",  ColorInt.SandyBrown },
            { "seagreen",  ColorInt.SeaGreen },
            { "seashell",  ColorInt.SeaShell },
            { "sienna",  ColorInt.Sienna },
            { "silver",  ColorInt.Silver },
            { "skyblue",  ColorInt.SkyBlue },
            { "slateblue",  ColorInt.SlateBlue },
            { "slategray",  ColorInt.SlateGray },
            { "slategrey",  ColorInt.SlateGray },
            { "snow",  ColorInt.Snow },
            { "springgreen",  ColorInt.SpringGreen },
            { "steelblue",  ColorInt.SteelBlue },
            { "tan",  ColorInt.Tan },
            { "teal",  ColorInt.Teal },
            { "thistle",  ColorInt.Thistle },
            { "tomato",  ColorInt.Tomato },
            { "turquoise",  ColorInt.Turquoise },
            { "violet",  ColorInt.Violet },
            { "wheat",  ColorInt.Wheat },
            { "white",  ColorInt.White },
            { "whitesmoke",  ColorInt.WhiteSmoke },
            { "yellow",  ColorInt.Yellow },
            { "yellowgreen",  ColorInt.YellowGreen },
        };

        /// <summary>
        /// System.Drawing color for each ColorInt index. The Custom slot stays default, and Current
        /// and Empty hold Color.Empty. The named constructor and Rgb read it.
        /// </summary>
        static readonly Color[] _rgb;
        /// <summary>
        /// SVG text that ToString writes for each kind that is neither custom nor HSL. The Custom
        /// slot stays null because ToString formats those values itself.
        /// </summary>
        static readonly string[] _param;


        /// <summary>
        /// Fills the tables and the shared instances. The _colorMap field initializer has already
        /// run when this body starts, so Parse can rely on all tables once the type is initialized.
        /// </summary>
        static SvgColor()
        {
            // Both arrays are sized from the enum's name count, which keeps them in step with
            // ColorInt. A new member also needs entries in _rgb, _param, _colorMap and _intMap, or
            // it reads as default or null.
            var valueCount = Enum.GetNames(typeof(ColorInt)).Length;
            var arr = new Color[valueCount];

            // Current and Empty get Color.Empty, whose ARGB is 0, so a keyword instance of either
            // kind packs to 0.
            arr[(int)ColorInt.Current] = Color.Empty;
            arr[(int)ColorInt.Empty] = Color.Empty;
            arr[(int)ColorInt.AliceBlue] = Color.AliceBlue;
            arr[(int)ColorInt.AntiqueWhite] = Color.AntiqueWhite;
            arr[(int)ColorInt.Aqua] = Color.Aqua;
            arr[(int)ColorInt.Aquamarine] = Color.Aquamarine;
            arr[(int)ColorInt.Azure] = Color.Azure;
            arr[(int)ColorInt.Beige] = Color.Beige;
            arr[(int)ColorInt.Bisque] = Color.Bisque;
            arr[(int)ColorInt.Black] = Color.Black;
            arr[(int)ColorInt.BlanchedAlmond] = Color.BlanchedAlmond;
            arr[(int)ColorInt.Blue] = Color.Blue;
            arr[(int)ColorInt.BlueViolet] = Color.BlueViolet;
            arr[(int)ColorInt.Brown] = Color.Brown;
            arr[(int)ColorInt.BurlyWood] = Color.BurlyWood;
            arr[(int)ColorInt.CadetBlue] = Color.CadetBlue;
            arr[(int)ColorInt.Chartreuse] = Color.Chartreuse;
            arr[(int)ColorInt.Chocolate] = Color.Chocolate;
            arr[(int)ColorInt.Coral] = Color.Coral;
            arr[(int)ColorInt.CornflowerBlue] = Color.CornflowerBlue;
            arr[(int)ColorInt.Cornsilk] = Color.Cornsilk;
            arr[(int)ColorInt.Crimson] = Color.Crimson;
            arr[(int)ColorInt.Cyan] = Color.Cyan;
            arr[(int)ColorInt.DarkBlue] = Color.DarkBlue;
            arr[(int)ColorInt.DarkCyan] = Color.DarkCyan;
            arr[(int)ColorInt.DarkGoldenrod] = Color.DarkGoldenrod;
            arr[(int)ColorInt.DarkGray] = Color.DarkGray;
            arr[(int)ColorInt.DarkGreen] = Color.DarkGreen;
            arr[(int)ColorInt.DarkKhaki] = Color.DarkKhaki;
            arr[(int)ColorInt.DarkMagenta] = Color.DarkMagenta;
            arr[(int)ColorInt.DarkOliveGreen] = Color.DarkOliveGreen;
            arr[(int)ColorInt.DarkOrange] = Color.DarkOrange;
            arr[(int)ColorInt.DarkOrchid] = Color.DarkOrchid;
            arr[(int)ColorInt.DarkRed] = Color.DarkRed;
            arr[(int)ColorInt.DarkSalmon] = Color.DarkSalmon;
            arr[(int)ColorInt.DarkSeaGreen] = Color.DarkSeaGreen;
            arr[(int)ColorInt.DarkSlateBlue] = Color.DarkSlateBlue;
            arr[(int)ColorInt.DarkSlateGray] = Color.DarkSlateGray;
            arr[(int)ColorInt.DarkTurquoise] = Color.DarkTurquoise;
            arr[(int)ColorInt.DarkViolet] = Color.DarkViolet;
            arr[(int)ColorInt.DeepPink] = Color.DeepPink;
            arr[(int)ColorInt.DeepSkyBlue] = Color.DeepSkyBlue;
            arr[(int)ColorInt.DimGray] = Color.DimGray;
            arr[(int)ColorInt.DodgerBlue] = Color.DodgerBlue;
            arr[(int)ColorInt.Firebrick] = Color.Firebrick;
            arr[(int)ColorInt.FloralWhite] = Color.FloralWhite;
            arr[(int)ColorInt.ForestGreen] = Color.ForestGreen;
            arr[(int)ColorInt.Fuchsia] = Color.Fuchsia;
            arr[(int)ColorInt.Gainsboro] = Color.Gainsboro;
            arr[(int)ColorInt.GhostWhite] = Color.GhostWhite;
            arr[(int)ColorInt.Gold] = Color.Gold;
            arr[(int)ColorInt.Goldenrod] = Color.Goldenrod;
            arr[(int)ColorInt.Gray] = Color.Gray;
            arr[(int)ColorInt.Green] = Color.Green;
            arr[(int)ColorInt.GreenYellow] = Color.GreenYellow;
            arr[(int)ColorInt.Honeydew] = Color.Honeydew;
            arr[(int)ColorInt.HotPink] = Color.HotPink;
            arr[(int)ColorInt.IndianRed] = Color.IndianRed;
            arr[(int)ColorInt.Indigo] = Color.Indigo;
            arr[(int)ColorInt.Ivory] = Color.Ivory;
            arr[(int)ColorInt.Khaki] = Color.Khaki;
            arr[(int)ColorInt.Lavender] = Color.Lavender;
            arr[(int)ColorInt.LavenderBlush] = Color.LavenderBlush;
            arr[(int)ColorInt.LawnGreen] = Color.LawnGreen;
            arr[(int)ColorInt.LemonChiffon] = Color.LemonChiffon;
            arr[(int)ColorInt.LightBlue] = Color.LightBlue;
            arr[(int)ColorInt.LightCoral] = Color.LightCoral;
            arr[(int)ColorInt.LightCyan] = Color.LightCyan;
            arr[(int)ColorInt.LightGoldenrodYellow] = Color.LightGoldenrodYellow;
            arr[(int)ColorInt.LightGray] = Color.LightGray;
            arr[(int)ColorInt.LightGreen] = Color.LightGreen;
            arr[(int)ColorInt.LightPink] = Color.LightPink;
            arr[(int)ColorInt.LightSalmon] = Color.LightSalmon;
            arr[(int)ColorInt.LightSeaGreen] = Color.LightSeaGreen;
            arr[(int)ColorInt.LightSkyBlue] = Color.LightSkyBlue;
            arr[(int)ColorInt.LightSlateGray] = Color.LightSlateGray;
            arr[(int)ColorInt.LightSteelBlue] = Color.LightSteelBlue;
            arr[(int)ColorInt.LightYellow] = Color.LightYellow;
            arr[(int)ColorInt.Lime] = Color.Lime;
            arr[(int)ColorInt.LimeGreen] = Color.LimeGreen;
            arr[(int)ColorInt.Linen] = Color.Linen;
            arr[(int)ColorInt.Magenta] = Color.Magenta;
            arr[(int)ColorInt.Maroon] = Color.Maroon;
            arr[(int)ColorInt.MediumAquamarine] = Color.MediumAquamarine;
            arr[(int)ColorInt.MediumBlue] = Color.MediumBlue;
            arr[(int)ColorInt.MediumOrchid] = Color.MediumOrchid;
            arr[(int)ColorInt.MediumPurple] = Color.MediumPurple;
            arr[(int)ColorInt.MediumSeaGreen] = Color.MediumSeaGreen;
            arr[(int)ColorInt.MediumSlateBlue] = Color.MediumSlateBlue;
            arr[(int)ColorInt.MediumSpringGreen] = Color.MediumSpringGreen;
            arr[(int)ColorInt.MediumTurquoise] = Color.MediumTurquoise;
            arr[(int)ColorInt.MediumVioletRed] = Color.MediumVioletRed;
            arr[(int)ColorInt.MidnightBlue] = Color.MidnightBlue;
            arr[(int)ColorInt.MintCream] = Color.MintCream;
            arr[(int)ColorInt.MistyRose] = Color.MistyRose;
            arr[(int)ColorInt.Moccasin] = Color.Moccasin;
            arr[(int)ColorInt.NavajoWhite] = Color.NavajoWhite;
            arr[(int)ColorInt.Navy] = Color.Navy;
            arr[(int)ColorInt.OldLace] = Color.OldLace;
            arr[(int)ColorInt.Olive] = Color.Olive;
            arr[(int)ColorInt.OliveDrab] = Color.OliveDrab;
            arr[(int)ColorInt.Orange] = Color.Orange;
            arr[(int)ColorInt.OrangeRed] = Color.OrangeRed;
            arr[(int)ColorInt.Orchid] = Color.Orchid;
            arr[(int)ColorInt.PaleGoldenrod] = Color.PaleGoldenrod;
            arr[(int)ColorInt.PaleGreen] = Color.PaleGreen;
            arr[(int)ColorInt.PaleTurquoise] = Color.PaleTurquoise;
            arr[(int)ColorInt.PaleVioletRed] = Color.PaleVioletRed;
            arr[(int)ColorInt.PapayaWhip] = Color.PapayaWhip;
            arr[(int)ColorInt.PeachPuff] = Color.PeachPuff;
            arr[(int)ColorInt.Peru] = Color.Peru;
            arr[(int)ColorInt.Pink] = Color.Pink;
            arr[(int)ColorInt.Plum] = Color.Plum;
            arr[(int)ColorInt.PowderBlue] = Color.PowderBlue;
            arr[(int)ColorInt.Purple] = Color.Purple;
            arr[(int)ColorInt.Red] = Color.Red;
            arr[(int)ColorInt.RosyBrown] = Color.RosyBrown;
            arr[(int)ColorInt.RoyalBlue] = Color.RoyalBlue;
            arr[(int)ColorInt.SaddleBrown] = Color.SaddleBrown;
            arr[(int)ColorInt.Salmon] = Color.Salmon;
            arr[(int)ColorInt.SandyBrown] = Color.SandyBrown;
            arr[(int)ColorInt.SeaGreen] = Color.SeaGreen;
            arr[(int)ColorInt.SeaShell] = Color.SeaShell;
            arr[(int)ColorInt.Sienna] = Color.Sienna;
            arr[(int)ColorInt.Silver] = Color.Silver;
            arr[(int)ColorInt.SkyBlue] = Color.SkyBlue;
            arr[(int)ColorInt.SlateBlue] = Color.SlateBlue;
            arr[(int)ColorInt.SlateGray] = Color.SlateGray;
            arr[(int)ColorInt.Snow] = Color.Snow;
            arr[(int)ColorInt.SpringGreen] = Color.SpringGreen;
            arr[(int)ColorInt.SteelBlue] = Color.SteelBlue;
            arr[(int)ColorInt.Tan] = Color.Tan;
            arr[(int)ColorInt.Teal] = Color.Teal;
            arr[(int)ColorInt.Thistle] = Color.Thistle;
            arr[(int)ColorInt.Tomato] = Color.Tomato;
            arr[(int)ColorInt.Turquoise] = Color.Turquoise;
            arr[(int)ColorInt.Violet] = Color.Violet;
            arr[(int)ColorInt.Wheat] = Color.Wheat;
            arr[(int)ColorInt.White] = Color.White;
            arr[(int)ColorInt.WhiteSmoke] = Color.WhiteSmoke;
            arr[(int)ColorInt.Yellow] = Color.Yellow;
            arr[(int)ColorInt.YellowGreen] = Color.YellowGreen;

            // _rgb must be assigned before the shared instances below, because the private
            // constructor indexes it. Creating them earlier would hit a null array.
            _rgb = arr;

            CurrentColor = new SvgColor(ColorInt.Current);
            Transparent = new SvgColor(ColorInt.Empty);
            Black = new SvgColor(ColorInt.Black);

            // Built from the Name of each System.Drawing named color, so a Color passed to the
            // public constructor maps back to the same index. A name with no entry, such as that
            // of Color.Transparent, leaves the constructor's result Custom.
            _intMap = new Dictionary<string, int>
            {
                { Color.Empty.Name, (int)ColorInt.Empty},
                { Color.AliceBlue.Name, (int)ColorInt.AliceBlue },
                { Color.AntiqueWhite.Name, (int)ColorInt.AntiqueWhite },
                { Color.Aqua.Name, (int)ColorInt.Aqua },
                { Color.Aquamarine.Name, (int)ColorInt.Aquamarine },
                { Color.Azure.Name, (int)ColorInt.Azure },
                { Color.Beige.Name, (int)ColorInt.Beige },
                { Color.Bisque.Name, (int)ColorInt.Bisque },
                { Color.Black.Name, (int)ColorInt.Black },
                { Color.BlanchedAlmond.Name, (int)ColorInt.BlanchedAlmond },
                { Color.Blue.Name, (int)ColorInt.Blue },
                { Color.BlueViolet.Name, (int)ColorInt.BlueViolet },
                { Color.Brown.Name, (int)ColorInt.Brown },
                { Color.BurlyWood.Name, (int)ColorInt.BurlyWood },
                { Color.CadetBlue.Name, (int)ColorInt.CadetBlue },
                { Color.Chartreuse.Name, (int)ColorInt.Chartreuse },
                { Color.Chocolate.Name, (int)ColorInt.Chocolate },
                { Color.Coral.Name, (int)ColorInt.Coral },
                { Color.CornflowerBlue.Name, (int)ColorInt.CornflowerBlue },
                { Color.Cornsilk.Name, (int)ColorInt.Cornsilk },
                { Color.Crimson.Name, (int)ColorInt.Crimson },
                { Color.Cyan.Name, (int)ColorInt.Cyan },
                { Color.DarkBlue.Name, (int)ColorInt.DarkBlue },
                { Color.DarkCyan.Name, (int)ColorInt.DarkCyan },
                { Color.DarkGoldenrod.Name, (int)ColorInt.DarkGoldenrod },
                { Color.DarkGray.Name, (int)ColorInt.DarkGray },
                { Color.DarkGreen.Name, (int)ColorInt.DarkGreen },
                { Color.DarkKhaki.Name, (int)ColorInt.DarkKhaki },
                { Color.DarkMagenta.Name, (int)ColorInt.DarkMagenta },
                { Color.DarkOliveGreen.Name, (int)ColorInt.DarkOliveGreen },
                { Color.DarkOrange.Name, (int)ColorInt.DarkOrange },
                { Color.DarkOrchid.Name, (int)ColorInt.DarkOrchid },
                { Color.DarkRed.Name, (int)ColorInt.DarkRed },
                { Color.DarkSalmon.Name, (int)ColorInt.DarkSalmon },
                { Color.DarkSeaGreen.Name, (int)ColorInt.DarkSeaGreen },
                { Color.DarkSlateBlue.Name, (int)ColorInt.DarkSlateBlue },
                { Color.DarkSlateGray.Name, (int)ColorInt.DarkSlateGray },
                { Color.DarkTurquoise.Name, (int)ColorInt.DarkTurquoise },
                { Color.DarkViolet.Name, (int)ColorInt.DarkViolet },
                { Color.DeepPink.Name, (int)ColorInt.DeepPink },
                { Color.DeepSkyBlue.Name, (int)ColorInt.DeepSkyBlue },
                { Color.DimGray.Name, (int)ColorInt.DimGray },
                { Color.DodgerBlue.Name, (int)ColorInt.DodgerBlue },
                { Color.Firebrick.Name, (int)ColorInt.Firebrick },
                { Color.FloralWhite.Name, (int)ColorInt.FloralWhite },
                { Color.ForestGreen.Name, (int)ColorInt.ForestGreen },
                { Color.Fuchsia.Name, (int)ColorInt.Fuchsia },
                { Color.Gainsboro.Name, (int)ColorInt.Gainsboro },
                { Color.GhostWhite.Name, (int)ColorInt.GhostWhite },
                { Color.Gold.Name, (int)ColorInt.Gold },
                { Color.Goldenrod.Name, (int)ColorInt.Goldenrod },
                { Color.Gray.Name, (int)ColorInt.Gray },
                { Color.Green.Name, (int)ColorInt.Green },
                { Color.GreenYellow.Name, (int)ColorInt.GreenYellow },
                { Color.Honeydew.Name, (int)ColorInt.Honeydew },
                { Color.HotPink.Name, (int)ColorInt.HotPink },
                { Color.IndianRed.Name, (int)ColorInt.IndianRed },
                { Color.Indigo.Name, (int)ColorInt.Indigo },
                { Color.Ivory.Name, (int)ColorInt.Ivory },
                { Color.Khaki.Name, (int)ColorInt.Khaki },
                { Color.Lavender.Name, (int)ColorInt.Lavender },
                { Color.LavenderBlush.Name, (int)ColorInt.LavenderBlush },
                { Color.LawnGreen.Name, (int)ColorInt.LawnGreen },
                { Color.LemonChiffon.Name, (int)ColorInt.LemonChiffon },
                { Color.LightBlue.Name, (int)ColorInt.LightBlue },
                { Color.LightCoral.Name, (int)ColorInt.LightCoral },
                { Color.LightCyan.Name, (int)ColorInt.LightCyan },
                { Color.LightGoldenrodYellow.Name, (int)ColorInt.LightGoldenrodYellow },
                { Color.LightGray.Name, (int)ColorInt.LightGray },
                { Color.LightGreen.Name, (int)ColorInt.LightGreen },
                { Color.LightPink.Name, (int)ColorInt.LightPink },
                { Color.LightSalmon.Name, (int)ColorInt.LightSalmon },
                { Color.LightSeaGreen.Name, (int)ColorInt.LightSeaGreen },
                { Color.LightSkyBlue.Name, (int)ColorInt.LightSkyBlue },
                { Color.LightSlateGray.Name, (int)ColorInt.LightSlateGray },
                { Color.LightSteelBlue.Name, (int)ColorInt.LightSteelBlue },
                { Color.LightYellow.Name, (int)ColorInt.LightYellow },
                { Color.Lime.Name, (int)ColorInt.Lime },
                { Color.LimeGreen.Name, (int)ColorInt.LimeGreen },
                { Color.Linen.Name, (int)ColorInt.Linen },
                { Color.Magenta.Name, (int)ColorInt.Magenta },
                { Color.Maroon.Name, (int)ColorInt.Maroon },
                { Color.MediumAquamarine.Name, (int)ColorInt.MediumAquamarine },
                { Color.MediumBlue.Name, (int)ColorInt.MediumBlue },
                { Color.MediumOrchid.Name, (int)ColorInt.MediumOrchid },
                { Color.MediumPurple.Name, (int)ColorInt.MediumPurple },
                { Color.MediumSeaGreen.Name, (int)ColorInt.MediumSeaGreen },
                { Color.MediumSlateBlue.Name, (int)ColorInt.MediumSlateBlue },
                { Color.MediumSpringGreen.Name, (int)ColorInt.MediumSpringGreen },
                { Color.MediumTurquoise.Name, (int)ColorInt.MediumTurquoise },
                { Color.MediumVioletRed.Name, (int)ColorInt.MediumVioletRed },
                { Color.MidnightBlue.Name, (int)ColorInt.MidnightBlue },
                { Color.MintCream.Name, (int)ColorInt.MintCream },
                { Color.MistyRose.Name, (int)ColorInt.MistyRose },
                { Color.Moccasin.Name, (int)ColorInt.Moccasin },
                { Color.NavajoWhite.Name, (int)ColorInt.NavajoWhite },
                { Color.Navy.Name, (int)ColorInt.Navy },
                { Color.OldLace.Name, (int)ColorInt.OldLace },
                { Color.Olive.Name, (int)ColorInt.Olive },
                { Color.OliveDrab.Name, (int)ColorInt.OliveDrab },
                { Color.Orange.Name, (int)ColorInt.Orange },
                { Color.OrangeRed.Name, (int)ColorInt.OrangeRed },
                { Color.Orchid.Name, (int)ColorInt.Orchid },
                { Color.PaleGoldenrod.Name, (int)ColorInt.PaleGoldenrod },
                { Color.PaleGreen.Name, (int)ColorInt.PaleGreen },
                { Color.PaleTurquoise.Name, (int)ColorInt.PaleTurquoise },
                { Color.PaleVioletRed.Name, (int)ColorInt.PaleVioletRed },
                { Color.PapayaWhip.Name, (int)ColorInt.PapayaWhip },
                { Color.PeachPuff.Name, (int)ColorInt.PeachPuff },
                { Color.Peru.Name, (int)ColorInt.Peru },
                { Color.Pink.Name, (int)ColorInt.Pink },
                { Color.Plum.Name, (int)ColorInt.Plum },
                { Color.PowderBlue.Name, (int)ColorInt.PowderBlue },
                { Color.Purple.Name, (int)ColorInt.Purple },
                { Color.Red.Name, (int)ColorInt.Red },
                { Color.RosyBrown.Name, (int)ColorInt.RosyBrown },
                { Color.RoyalBlue.Name, (int)ColorInt.RoyalBlue },
                { Color.SaddleBrown.Name, (int)ColorInt.SaddleBrown },
                { Color.Salmon.Name, (int)ColorInt.Salmon },
                { Color.SandyBrown.Name, (int)ColorInt.SandyBrown },
                { Color.SeaGreen.Name, (int)ColorInt.SeaGreen },
                { Color.SeaShell.Name, (int)ColorInt.SeaShell },
                { Color.Sienna.Name, (int)ColorInt.Sienna },
                { Color.Silver.Name, (int)ColorInt.Silver },
                { Color.SkyBlue.Name, (int)ColorInt.SkyBlue },
                { Color.SlateBlue.Name, (int)ColorInt.SlateBlue },
                { Color.SlateGray.Name, (int)ColorInt.SlateGray },
                { Color.Snow.Name, (int)ColorInt.Snow },
                { Color.SpringGreen.Name, (int)ColorInt.SpringGreen },
                { Color.SteelBlue.Name, (int)ColorInt.SteelBlue },
                { Color.Tan.Name, (int)ColorInt.Tan },
                { Color.Teal.Name, (int)ColorInt.Teal },
                { Color.Thistle.Name, (int)ColorInt.Thistle },
                { Color.Tomato.Name, (int)ColorInt.Tomato },
                { Color.Turquoise.Name, (int)ColorInt.Turquoise },
                { Color.Violet.Name, (int)ColorInt.Violet },
                { Color.Wheat.Name, (int)ColorInt.Wheat },
                { Color.White.Name, (int)ColorInt.White },
                { Color.WhiteSmoke.Name, (int)ColorInt.WhiteSmoke },
                { Color.Yellow.Name, (int)ColorInt.Yellow },
                { Color.YellowGreen.Name, (int)ColorInt.YellowGreen },
            };


            _param = new string[valueCount];

            // currentColor keeps its mixed case for output, while the parse table stores the
            // keyword lowercased.
            _param[(int)ColorInt.Current] = "currentColor";
            _param[(int)ColorInt.Empty] = "transparent";
            _param[(int)ColorInt.AliceBlue] = "aliceblue";
            _param[(int)ColorInt.AntiqueWhite] = "antiquewhite";
            _param[(int)ColorInt.Aqua] = "aqua";
            _param[(int)ColorInt.Aquamarine] = "aquamarine";
            _param[(int)ColorInt.Azure] = "azure";
            _param[(int)ColorInt.Beige] = "beige";
            _param[(int)ColorInt.Bisque] = "bisque";
            _param[(int)ColorInt.Black] = "black";
            _param[(int)ColorInt.BlanchedAlmond] = "blanchedalmond";
            _param[(int)ColorInt.Blue] = "blue";
            _param[(int)ColorInt.BlueViolet] = "blueviolet";
            _param[(int)ColorInt.Brown] = "brown";
            _param[(int)ColorInt.BurlyWood] = "burlywood";
            _param[(int)ColorInt.CadetBlue] = "cadetblue";
            _param[(int)ColorInt.Chartreuse] = "chartreuse";
            _param[(int)ColorInt.Chocolate] = "chocolate";
            _param[(int)ColorInt.Coral] = "coral";
            _param[(int)ColorInt.CornflowerBlue] = "cornflowerblue";
            _param[(int)ColorInt.Cornsilk] = "cornsilk";
            _param[(int)ColorInt.Crimson] = "crimson";
            _param[(int)ColorInt.Cyan] = "cyan";
            _param[(int)ColorInt.DarkBlue] = "darkblue";
            _param[(int)ColorInt.DarkCyan] = "darkcyan";
            _param[(int)ColorInt.DarkGoldenrod] = "darkgoldenrod";
            _param[(int)ColorInt.DarkGray] = "darkgray";
            _param[(int)ColorInt.DarkGreen] = "darkgreen";
            _param[(int)ColorInt.DarkKhaki] = "darkkhaki";
            _param[(int)ColorInt.DarkMagenta] = "darkmagenta";
            _param[(int)ColorInt.DarkOliveGreen] = "darkolivegreen";
            _param[(int)ColorInt.DarkOrange] = "darkorange";
            _param[(int)ColorInt.DarkOrchid] = "darkorchid";
            _param[(int)ColorInt.DarkRed] = "darkred";
            _param[(int)ColorInt.DarkSalmon] = "darksalmon";
            _param[(int)ColorInt.DarkSeaGreen] = "darkseagreen";
            _param[(int)ColorInt.DarkSlateBlue] = "darkslateblue";
            _param[(int)ColorInt.DarkSlateGray] = "darkslategray";
            _param[(int)ColorInt.DarkTurquoise] = "darkturquoise";
            _param[(int)ColorInt.DarkViolet] = "darkviolet";
            _param[(int)ColorInt.DeepPink] = "deeppink";
            _param[(int)ColorInt.DeepSkyBlue] = "deepskyblue";
            _param[(int)ColorInt.DimGray] = "dimgray";
            _param[(int)ColorInt.DodgerBlue] = "dodgerblue";
            _param[(int)ColorInt.Firebrick] = "firebrick";
            _param[(int)ColorInt.FloralWhite] = "floralwhite";
            _param[(int)ColorInt.ForestGreen] = "forestgreen";
            _param[(int)ColorInt.Fuchsia] = "fuchsia";
            _param[(int)ColorInt.Gainsboro] = "gainsboro";
            _param[(int)ColorInt.GhostWhite] = "ghostwhite";
            _param[(int)ColorInt.Gold] = "gold";
            _param[(int)ColorInt.Goldenrod] = "goldenrod";
            _param[(int)ColorInt.Gray] = "gray";
            _param[(int)ColorInt.Green] = "green";
            _param[(int)ColorInt.GreenYellow] = "greenyellow";
            _param[(int)ColorInt.Honeydew] = "honeydew";
            _param[(int)ColorInt.HotPink] = "hotpink";
            _param[(int)ColorInt.IndianRed] = "indianred";
            _param[(int)ColorInt.Indigo] = "indigo";
            _param[(int)ColorInt.Ivory] = "ivory";
            _param[(int)ColorInt.Khaki] = "khaki";
            _param[(int)ColorInt.Lavender] = "lavender";
            _param[(int)ColorInt.LavenderBlush] = "lavenderblush";
            _param[(int)ColorInt.LawnGreen] = "lawngreen";
            _param[(int)ColorInt.LemonChiffon] = "lemonchiffon";
            _param[(int)ColorInt.LightBlue] = "lightblue";
            _param[(int)ColorInt.LightCoral] = "lightcoral";
            _param[(int)ColorInt.LightCyan] = "lightcyan";
            _param[(int)ColorInt.LightGoldenrodYellow] = "lightgoldenrodyellow";
            _param[(int)ColorInt.LightGray] = "lightgray";
            _param[(int)ColorInt.LightGreen] = "lightgreen";
            _param[(int)ColorInt.LightPink] = "lightpink";
            _param[(int)ColorInt.LightSalmon] = "lightsalmon";
            _param[(int)ColorInt.LightSeaGreen] = "lightseagreen";
            _param[(int)ColorInt.LightSkyBlue] = "lightskyblue";
            _param[(int)ColorInt.LightSlateGray] = "lightslategray";
            _param[(int)ColorInt.LightSteelBlue] = "lightsteelblue";
            _param[(int)ColorInt.LightYellow] = "lightyellow";
            _param[(int)ColorInt.Lime] = "lime";
            _param[(int)ColorInt.LimeGreen] = "limegreen";
            _param[(int)ColorInt.Linen] = "linen";
            _param[(int)ColorInt.Magenta] = "magenta";
            _param[(int)ColorInt.Maroon] = "maroon";
            _param[(int)ColorInt.MediumAquamarine] = "mediumaquamarine";
            _param[(int)ColorInt.MediumBlue] = "mediumblue";
            _param[(int)ColorInt.MediumOrchid] = "mediumorchid";
            _param[(int)ColorInt.MediumPurple] = "mediumpurple";
            _param[(int)ColorInt.MediumSeaGreen] = "mediumseagreen";
            _param[(int)ColorInt.MediumSlateBlue] = "mediumslateblue";
            _param[(int)ColorInt.MediumSpringGreen] = "mediumspringgreen";
            _param[(int)ColorInt.MediumTurquoise] = "mediumturquoise";
            _param[(int)ColorInt.MediumVioletRed] = "mediumvioletred";
            _param[(int)ColorInt.MidnightBlue] = "midnightblue";
            _param[(int)ColorInt.MintCream] = "mintcream";
            _param[(int)ColorInt.MistyRose] = "mistyrose";
            _param[(int)ColorInt.Moccasin] = "moccasin";
            _param[(int)ColorInt.NavajoWhite] = "navajowhite";
            _param[(int)ColorInt.Navy] = "navy";
            _param[(int)ColorInt.OldLace] = "oldlace";
            _param[(int)ColorInt.Olive] = "olive";
            _param[(int)ColorInt.OliveDrab] = "olivedrab";
            _param[(int)ColorInt.Orange] = "orange";
            _param[(int)ColorInt.OrangeRed] = "orangered";
            _param[(int)ColorInt.Orchid] = "orchid";
            _param[(int)ColorInt.PaleGoldenrod] = "palegoldenrod";
            _param[(int)ColorInt.PaleGreen] = "palegreen";
            _param[(int)ColorInt.PaleTurquoise] = "paleturquoise";
            _param[(int)ColorInt.PaleVioletRed] = "palevioletred";
            _param[(int)ColorInt.PapayaWhip] = "papayawhip";
            _param[(int)ColorInt.PeachPuff] = "peachpuff";
            _param[(int)ColorInt.Peru] = "peru";
            _param[(int)ColorInt.Pink] = "pink";
            _param[(int)ColorInt.Plum] = "plum";
            _param[(int)ColorInt.PowderBlue] = "powderblue";
            _param[(int)ColorInt.Purple] = "purple";
            _param[(int)ColorInt.Red] = "red";
            _param[(int)ColorInt.RosyBrown] = "rosybrown";
            _param[(int)ColorInt.RoyalBlue] = "royalblue";
            _param[(int)ColorInt.SaddleBrown] = "saddlebrown";
            _param[(int)ColorInt.Salmon] = "salmon";
            _param[(int)ColorInt.SandyBrown] = "sandybrown";
            _param[(int)ColorInt.SeaGreen] = "seagreen";
            _param[(int)ColorInt.SeaShell] = "seashell";
            _param[(int)ColorInt.Sienna] = "sienna";
            _param[(int)ColorInt.Silver] = "silver";
            _param[(int)ColorInt.SkyBlue] = "skyblue";
            _param[(int)ColorInt.SlateBlue] = "slateblue";
            _param[(int)ColorInt.SlateGray] = "slategray";
            _param[(int)ColorInt.Snow] = "snow";
            _param[(int)ColorInt.SpringGreen] = "springgreen";
            _param[(int)ColorInt.SteelBlue] = "steelblue";
            _param[(int)ColorInt.Tan] = "tan";
            _param[(int)ColorInt.Teal] = "teal";
            _param[(int)ColorInt.Thistle] = "thistle";
            _param[(int)ColorInt.Tomato] = "tomato";
            _param[(int)ColorInt.Turquoise] = "turquoise";
            _param[(int)ColorInt.Violet] = "violet";
            _param[(int)ColorInt.Wheat] = "wheat";
            _param[(int)ColorInt.White] = "white";
            _param[(int)ColorInt.WhiteSmoke] = "whitesmoke";
            _param[(int)ColorInt.Yellow] = "yellow";
            _param[(int)ColorInt.YellowGreen] = "yellowgreen";
        }

        /// <summary>
        /// Builds a named or keyword instance. The packed value and HSL form come from the _rgb
        /// table, so this may run only after the static constructor has assigned it.
        /// </summary>
        private SvgColor(ColorInt a) // named
        {
            _argb = (int)a;
            // ToArgb of the table color gives the packed value, e.g. 0xFFFF0000 for Red and 0 for
            // Current and Empty.
            _rgba = _rgb[_argb].ToArgb();
            _hsl = new HslColor(_rgba);
        }

        /// <summary>
        /// Wraps a System.Drawing color. The kind is a named index only when the color is named and
        /// its Name is in _intMap. For example, Color.Red keeps kind Red and prints as "red", while
        /// Color.FromArgb(255, 0, 0) becomes Custom and prints as "#F00".
        /// </summary>
        public SvgColor(Color color)
        {
            // The packed value and HSL form are set from the color on every path, before the kind
            // is decided.
            _rgba = color.ToArgb();
            _hsl = new HslColor(_rgba);
            if (color.IsNamedColor)
            {
                if (_intMap.TryGetValue(color.Name, out int id))
                {
                    _argb = id;
                    return;
                }
            }

            // Unnamed colors, and named ones with no _intMap entry, fall back to Custom, which
            // ToString writes as hex or rgba().
            _argb = (int)ColorInt.Custom;
        }

        /// <summary>
        /// rgba.
        /// </summary>
        public SvgColor(int argb)
        {
            // Stores the packed value unchanged as a Custom color, alpha in the top byte as
            // FromRgb and Rgba build it, and builds the HSL form from it.
            _argb = (int)ColorInt.Custom;
            _rgba = argb;
            _hsl = new HslColor(argb);
        }

        /// <summary>
        /// hsl.
        /// </summary>
        public SvgColor(HslColor hsl)
        {
            // Keeps the given HSL value and its packed conversion. Marking the kind HslValue makes
            // ToString write hsl() or hsla() text and makes Equals also compare the HSL fields.
            _hsl = hsl;
            _rgba = hsl.ToArgb();
            _argb = HslValue;
        }

        /// <summary>
        /// True only for the currentColor kind. Its packed value is 0, and Rgb returns Color.Empty
        /// for it.
        /// </summary>
        public bool IsCurrentColor
        {
            get => _argb == (int)ColorInt.Current;
        }

        /// <summary>
        /// True for values built from an HslColor, including those parsed from hsl() or hsla().
        /// </summary>
        public bool IsHsl
        {
            get => _argb == HslValue;
        }

        /// <summary>
        /// True for Custom, transparent and every named color. It is false for currentColor and HSL
        /// values, even though both still carry a packed value.
        /// </summary>
        public bool IsRgb
        {
            get => _argb != (int)ColorInt.Current && _argb != HslValue;
        }


        public Color Rgb
        {
            get
            {
                // Masking maps HslValue (256) to 0, so HSL values take the Custom branch; named
                // indexes are already below 256 and pass through unchanged.
                var batch = _argb & 0xff;
                // Custom and HSL build an unnamed Color from the packed value, named kinds return
                // the cached System.Drawing color with its name, and Current and Empty fall to
                // Color.Empty. For example, kind Red returns Color.Red, while an hsl() red returns
                // Color.FromArgb of its packed value.
                if (batch == (int)ColorInt.Custom)
                    return Color.FromArgb(_rgba);
                else if (batch > (int)ColorInt.Empty)
                    return _rgb[batch];
                else
                    return Color.Empty;
            }
        }

        /// <summary>
        /// For kinds other than HSL, this was built from the packed value at construction.
        /// </summary>
        public HslColor Hsl
        {
            get => _hsl;
        }

        /// <summary>
        /// Turns SVG color text into a value. It returns null when the trimmed text is empty and a
        /// value for any recognized form. For other nonempty text it throws the exception from
        /// SvgException.ParseValue, including hex with a bad digit or length and function lists
        /// with the wrong item count.
        /// </summary>
        internal static SvgColor? Parse(string s)
        {
            // Lowercasing makes names and hex digits case-insensitive, so "#FF9900" and "Red"
            // parse, and the hex helpers only need to accept lowercase digits. The exception
            // message gets this trimmed lowercase text.
            s = s.Trim().ToLowerInvariant();
            // Only the whole text is matched; a partial name falls through to the other forms and
            // then throws.
            if (_colorMap.TryGetValue(s, out var id))
            {
                // The three keyword kinds return shared instances.
                switch (id)
                {
                    case ColorInt.Current:
                        return CurrentColor;
                    case ColorInt.Empty:
                        return Transparent;
                    case ColorInt.Black:
                        return Black;
                    default:
                        // Other named colors get a fresh value, which Equals treats as equal to
                        // any other value of the same kind.
                        return new SvgColor(id);
                }
            }

            // Text that is empty after trimming skips every form and returns null instead of
            // throwing.
            var n = s.Length;
            if (n > 0)
            {
                if (s[0] == '#')
                {
                    // Only lengths 4 and 7 are hex forms; any other length after '#' throws.
                    if (n == 4)
                    {
                        // "#f90"
                        // -> "#ff9900"
                        var r0 = HexToInt(s[1]);
                        var g0 = HexToInt(s[2]);
                        var b0 = HexToInt(s[3]);
                        // Each digit is doubled by repeating its nibble: '9' becomes 9 << 4 | 9 =
                        // 0x99, so "#f90" packs to 0xFFFF9900 with full alpha. A -1 from any digit
                        // skips this and reaches the throw.
                        if (r0 >= 0 && g0 >= 0 && b0 >= 0)
                        {
                            return new SvgColor(FromRgb(r0 << 4 | r0, g0 << 4 | g0, b0 << 4 | b0));
                        }
                    }
                    else if (n == 7)
                    {
                        // "#ff9900"
                        var r1 = HexToInt(s[1], s[2]);
                        var g1 = HexToInt(s[3], s[4]);
                        var b1 = HexToInt(s[5], s[6]);
                        // Pairs of digits are read, so "#9c0000" gives red 0x9c = 156. A non-hex
                        // pair yields -1, and the text then throws.
                        if (r1 >= 0 && g1 >= 0 && b1 >= 0)
                        {
                            return new SvgColor(FromRgb(r1, g1, b1));
                        }
                    }
                }
                else if (s[n - 1] == ')')
                {
                    // Function forms are recognized by their prefix plus a closing ')'. Text
                    // ending in ')' that matches no prefix throws.
                    if (s.StartsWith("rgb("))
                    {
                        // rgb(255,255,255)
                        var numbers = NumberFormatter.CsvToArray(s.Substring(4, n - 5));
                        // Substring(4, n - 5) keeps what lies between "rgb(" and ")": for
                        // "rgb(1,2,3)", n is 10 and the inner text is "1,2,3". Exactly three items
                        // are required.
                        if (numbers.Length == 3)
                        {
                            // Each item may be an integer clamped to 0..255 or a percentage scaled
                            // to 0..255. NumberToInt returns -1 only when an item fails to parse.
                            var r0 = NumberToInt(numbers[0]);
                            var g0 = NumberToInt(numbers[1]);
                            var b0 = NumberToInt(numbers[2]);
                            if (r0 >= 0 && g0 >= 0 && b0 >= 0)
                            {
                                // rgb() has no alpha item, so FromRgb fixes alpha at 0xff and the
                                // result is a Custom value.
                                return new SvgColor(FromRgb(r0, g0, b0));
                            }
                        }
                    }
                    else if (s.StartsWith("rgba("))
                    {
                        // rgba(255,255,255,1.0)
                        var arr = NumberFormatter.CsvToArray(s.Substring(5, n - 6));
                        // Same slicing with a five-character prefix. Four items are required, the
                        // last being alpha.
                        if (arr.Length == 4)
                        {
                            var r0 = NumberToInt(arr[0]);
                            var g0 = NumberToInt(arr[1]);
                            var b0 = NumberToInt(arr[2]);
                            // Alpha is read as a float clamped to 0..1; -1 marks failure.
                            var a0 = AlphaToFloat(arr[3]);
                            if (r0 >= 0 && g0 >= 0 && b0 >= 0 && a0 >= 0)
                            {
                                // Alpha in 0..1 becomes a byte by rounding: 0.5 gives (int)(127.5
                                // + 0.5) = 128, and 1 gives 255. The result is a Custom value, so
                                // ToString writes it back as rgba() unless alpha is 255.
                                return new SvgColor(Rgba((int)(a0 * MaxComponent + 0.5f), r0, g0, b0));
                            }
                        }
                    }
                    else if (s.StartsWith("hsl("))
                    {
                        // hsl(360,1.000,1.000)
                        // hsl(360,100%,100%)
                        var numbers = NumberFormatter.CsvToArray(s.Substring(4, n - 5));
                        // Hue is parsed as a float and passed on without clamping or wrapping.
                        if (numbers.Length == 3 && NumberFormatter.TryParseFloat(numbers[0], out var hue))
                        {
                            // Saturation and lightness become fractions whether or not they carry
                            // '%': "50%" and "50" both give 0.5, clamped to 0..1.
                            var saturation = SaturationLightnessToFloat(numbers[1]);
                            var lightness = SaturationLightnessToFloat(numbers[2]);
                            // A -1 from either helper means a parse failure; valid fractions are
                            // never negative after clamping.
                            if (saturation >= 0f && lightness >= 0f)
                            {
                                // An hsl() value is fully opaque and keeps kind HslValue, so it
                                // round-trips as hsl text rather than hex.
                                return new SvgColor(new HslColor(hue, saturation, lightness, 1f));
                            }
                        }
                    }
                    else if (s.StartsWith("hsla("))
                    {
                        // hsla(360,1.000,1.000,1.0)
                        // hsla(360,100%,100%,1.0)
                        var numbers = NumberFormatter.CsvToArray(s.Substring(5, n - 6));
                        // Four items are required, the last being alpha, clamped to 0..1 like
                        // rgba().
                        if (numbers.Length == 4 && NumberFormatter.TryParseFloat(numbers[0], out var hue))
                        {
                            var saturation = SaturationLightnessToFloat(numbers[1]);
                            var lightness = SaturationLightnessToFloat(numbers[2]);
                            var alpha = AlphaToFloat(numbers[3]);
                            if (saturation >= 0f && lightness >= 0f && alpha >= 0f)
                            {
                                // Alpha becomes the HslColor opacity, so ToString writes hsla()
                                // for any opacity other than exactly 1.
                                return new SvgColor(new HslColor(hue, saturation, lightness, alpha));
                            }
                        }
                    }
                }

                // Reached for any nonempty text that matched no form or had an item that failed to
                // parse.
                throw SvgException.ParseValue(s, nameof(SvgColor));
            }

            // Only empty or all-whitespace input reaches here.
            return null;
        }

        /// <summary>
        /// Packs an opaque ARGB value with the alpha byte fixed at 0xff. 0xff000000 needs unchecked
        /// because it exceeds int.MaxValue; (255, 153, 0) gives 0xFFFF9900, a negative int.
        /// </summary>
        private static int FromRgb(int r, int g, int b)
        {
            return unchecked((int)0xff000000) | (r << 16) | (g << 8) | b;
        }

        /// <summary>
        /// Packs a caller-chosen alpha into the top byte. An alpha of 128 or more sets the sign
        /// bit, which the int constructor stores as is. Callers pass bytes in 0..255.
        /// </summary>
        private static int Rgba(int a, int r, int g, int b)
        {
            return (a << 24) | (r << 16) | (g << 8) | b;
        }

        /// <summary>
        /// Requires the same kind and the same packed value, so a named "red" and a custom
        /// "#ff0000" differ even though both pack to 0xFFFF0000.
        /// </summary>
        public bool Equals(SvgColor other)
        {
            if (_argb == other._argb
                && _rgba == other._rgba)
            {
                // HSL values must also have equal HSL fields, so two that pack to the same ARGB
                // but differ in any HSL field are unequal.
                if (_argb == HslValue
                    && !_hsl.Equals(other._hsl))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            // Anything other than a boxed SvgColor, including null, is unequal; a boxed one goes
            // to the typed Equals.
            if (obj != null && obj is SvgColor)
            {
                var that = (SvgColor)obj;
                return Equals(that);
            }
            return false;
        }

        /// <summary>
        /// Stays consistent with Equals: equal values share kind and packed value, and equal HSL
        /// values share HSL fields too.
        /// </summary>
        public override int GetHashCode()
        {
            // currentColor gets a fixed constant, which keeps it apart from transparent, whose
            // hash is its packed value 0.
            if (_argb == (int)ColorInt.Current)
                return 1933788712;
            // HSL values hash by their HSL form, matching the extra HSL comparison in Equals.
            if (_argb == HslValue)
                return _hsl.GetHashCode();
            // Named and Custom kinds hash by packed value, so named red and custom #ff0000 share a
            // hash while staying unequal.
            return _rgba;
        }

        /// <summary>
        /// Writes SVG text: Custom as hex or rgba(), HSL as hsl() or hsla(), and every other kind
        /// as its keyword from _param, e.g. "currentColor", "transparent" or "red".
        /// </summary>
        public override string ToString()
        {
            // Custom is checked first, so the null Custom slot of _param is never read.
            if (_argb == (int)ColorInt.Custom)
            {
                // The unsigned view makes right shifts bring in zeros rather than sign bits, so
                // the alpha shift yields 0..255.
                var rgba = (uint)_rgba;
                var r = (rgba >> 16) & 0xffu;
                var g = (rgba >> 8) & 0xffu;
                var b = (rgba) & 0xffu;
                var a = (int)(rgba >> 24);
                // Only fully opaque colors use hex; any other alpha goes to rgba().
                if (a == 0xff)
                {
                    // The short form is used when each channel's two nibbles match: 0xFFFF9900
                    // writes "#F90", while 0xFF9C0000 writes "#9C0000". Digits are uppercase, and
                    // Parse lowercases before reading them.
                    if ((r & 0xf) == (r >> 4) &&
                        (g & 0xf) == (g >> 4) &&
                        (b & 0xf) == (b >> 4))
                    {
                        return $"#{FourBits(r & 0xf)}{FourBits(g & 0xf)}{FourBits(b & 0xf)}";
                    }
                    else
                    {
                        // Otherwise all six digits are written, the high nibble first for each
                        // channel.
                        return $"#{FourBits(r >> 4)}{FourBits(r & 0xf)}{FourBits(g >> 4)}{FourBits(g & 0xf)}{FourBits(b >> 4)}{FourBits(b & 0xf)}";
                    }
                }

                // Alpha is written as a fraction of 255, so a = 128 gives 128/255 ≈ 0.502 as
                // formatted by NumberFormatter. The channels stay integers.
                return $"rgba({r},{g},{b},{NumberFormatter.FloatToString(a / 255.0f)})";
            }
            else if (_argb == HslValue)
            {
                // An opacity of exactly 1 selects hsl(). Saturation and lightness are written as
                // percentages, so 0.5 prints as 50%.
                if (_hsl.Opacity == 1f)
                {
                    return $"hsl({NumberFormatter.FloatToString(_hsl.Hue)}, {NumberFormatter.FloatToString(_hsl.Saturation * 100f)}%, {NumberFormatter.FloatToString(_hsl.Lightness * 100f)}%)";
                }
                else
                {
                    // Any other opacity adds a fourth item, written as a 0..1 fraction rather than
                    // a percentage.
                    return $"hsla({NumberFormatter.FloatToString(_hsl.Hue)}, {NumberFormatter.FloatToString(_hsl.Saturation * 100f)}%, {NumberFormatter.FloatToString(_hsl.Lightness * 100f)}%, {NumberFormatter.FloatToString(_hsl.Opacity)})";
                }
            }
            else
                return _param[_argb];
        }

        /// <summary>
        /// Turns a nibble in 0..15 into one uppercase hex digit: 12 gives 'A' + 2 = 'C'.
        /// </summary>
        private static char FourBits(uint c)
        {
            return (char)((c < 10) ? '0' + c : 'A' + c - 10);
        }

        /// <summary>
        /// Converts a lowercase hex digit to 0..15, or returns -1. Characters between '9' and 'a',
        /// uppercase letters and anything below '0' all give -1; Parse lowercases first, so
        /// uppercase input still works.
        /// </summary>
        private static int HexToInt(int a)
        {
            if (a >= '0')
            {
                if (a <= '9') return a - '0';
                if (a >= 'a' && a <= 'f') return a - 'a' + 10;
            }

            return -1;
        }

        /// <summary>
        /// Converts two lowercase hex digits to 0..255, or returns -1 if either is not a hex digit.
        /// </summary>
        private static int HexToInt(int a, int b)
        {
            if (a >= '0')
            {
                // Subtracting 'a' - 10 turns 'c' into 99 - 87 = 12.
                if (a <= '9') a -= '0';
                else if (a >= 'a' && a <= 'f') a -= 'a' - 10;
                else return -1;
            }
            else return -1;

            // Same conversion for the low digit.
            if (b >= '0')
            {
                if (b <= '9') b -= '0';
                else if (b >= 'a' && b <= 'f') b -= 'a' - 10;
                else return -1;
            }
            else return -1;

            // High digit first: 'f', '0' gives 15 << 4 | 0 = 240.
            return a << 4 | b;
        }

        /// <summary>
        /// Reads one rgb() or rgba() channel as 0..255, or returns -1 when it cannot be parsed. The
        /// item must be nonempty, because its last character is read first.
        /// </summary>
        private static int NumberToInt(string s)
        {
            var n = s.Length - 1;
            // Percentages are parsed as floats, clamped to 0..100 and scaled to 0..255.
            if (s[n] == '%')
            {
                if (NumberFormatter.TryParseFloat(s.Substring(0, n), out var v))
                {
                    if (v < 0f)
                        v = 0f;
                    else if (v > 100f)
                        v = 100f;

                    // Multiplying by 2.55 maps 100 to 255, and the added 0.5 rounds the truncating
                    // cast to nearest: "50%" gives (int)(127.5 + 0.5) = 128.
                    return (int)(v * 2.55f + 0.5f);
                }
            }
            else
            {
                // Plain items go through TryParseInt, and out-of-range integers clamp, "-5" to 0
                // and "300" to 255.
                if (NumberFormatter.TryParseInt(s, out var v))
                {
                    if (v < 0)
                        v = 0;
                    else if (v >= HslValue)
                        v = MaxComponent;

                    return v;
                }
            }

            // -1 flags an unparsable item; callers reject any channel below 0.
            return -1;
        }

        /// <summary>
        /// Parses an alpha as a float clamped to 0..1, so "1.5" gives 1. -1 marks a parse failure,
        /// which callers test with &gt;= 0 because a valid result is never negative.
        /// </summary>
        private static float AlphaToFloat(string s)
        {
            if (NumberFormatter.TryParseFloat(s, out var v))
            {
                if (v < 0f)
                    v = 0f;
                else if (v > 1f)
                    v = 1f;

                return v;
            }

            return -1f;
        }

        /// <summary>
        /// Reads a saturation or lightness item as a 0..1 fraction, or returns -1 when it cannot be
        /// parsed. A trailing '%' is simply dropped, so the number is always treated as a
        /// percentage.
        /// </summary>
        private static float SaturationLightnessToFloat(string s)
        {
            var n = s.Length - 1;
            if (s[n] == '%')
            {
                s = s.Substring(0, n);
            }

            // After the '%' is removed, the text must parse as a float.
            if (NumberFormatter.TryParseFloat(s, out var v))
            {
                if (v < 0f)
                    v = 0f;
                else if (v > 100f)
                    v = 100f;

                // The value is clamped to 0..100 and scaled, so "75%" gives 0.75 and "150%" gives
                // 1.
                return v * 0.01f;
            }

            // -1 signals failure to the hsl() and hsla() branches, which require both values to be
            // 0 or more.
            return -1f;
        }
    }
}
