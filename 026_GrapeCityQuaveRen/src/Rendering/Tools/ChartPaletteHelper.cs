using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using GrapeCity.QuaveRen.Expressions;
// The theme types (ITheme, Theme) are built in GrapeCity.QuaveRen.Expressions; ChartPaletteInfo/ChartPaletteType in ReportsCore.Tools.
using GrapeCity.QuaveRen.ReportsCore.Tools;
using Theme = GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Theme;
using GrapeCity.QuaveRen.Rendering.Properties;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
    /// <summary>
    /// <see cref="ChartPaletteHelper"/> manages the chart color palettes.
    /// </summary>
    public static class ChartPaletteHelper
    {
        /// <summary>
        /// Filled lazily on first access and then kept for the life of the process.
        /// </summary>
        private static Palette[] _palettes;

        /// <summary>
        /// Read palettes from xml stream and create a new array.
        /// </summary>
        private static Palette[] ReadPalettes(Stream xml)
        {
            using (var reader = new StreamReader(xml))
                return ReadPalettes(reader.ReadToEnd());
        }

        /// <summary>
        /// Read palettes and colors from xml and create a new array.
        /// </summary>
        /// <param name="xml">an xml string, must have a root with name "palettes" and at least 1 child with name palette.
        /// each palette must have key, name and type attributes, its children should be called as a color, each color must have a value attribute.
        /// </param>
        /// <returns>returns new array of colors, ignores other attributes. returns array that has length 0 if xml string value isn't suitable</returns>
        [SuppressMessage("Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static Palette[] ReadPalettes(string xml)
        {
            var ret = new List<Palette>();
            
            // Malformed XML throws from Parse; only a missing root or an empty root yields an
            // empty array.
            var rootOfXml = XDocument.Parse(xml).Element("palettes");
            
            if (rootOfXml == null || !rootOfXml.HasElements) 
                  return ret.ToArray();
            
            foreach (var palette in rootOfXml.Elements("palette"))
            {
                var key = palette.Attribute("key");
                var name = palette.Attribute("name");
                var type = palette.Attribute("type");

                // A palette missing any required attribute stops reading, so it and every palette
                // after it are dropped.
                if (key == null ||name == null || type == null) break;
                // An unknown type name throws and aborts loading all palettes.
                var chartPaletteType = (ChartPaletteType)Enum.Parse(typeof(ChartPaletteType), type.Value);

                var colors = new List<Color>();
                if (palette.HasElements)
                {
                    foreach (var color in palette.Elements("color"))
                    {
                        var value = color.Attribute("value");
                        // A color with no value attribute ends that palette's color list; colors
                        // read so far are kept.
                        if (value == null) break;
                        var colorValue = value.Value;
                        // Values starting with "#" are hex; anything else is a known color name,
                        // and unknown names give a color that is not Empty, so it is kept.
                        var c = colorValue.StartsWith("#") ? ColorFromArgbHex(colorValue) : Color.FromName(colorValue);
                        
                        // Unparsable hex values come back as Color.Empty and are skipped.
                        if (!c.IsEmpty)
                            colors.Add(c);

                    }
                }
                // A Standard palette with no colors is dropped, while Custom and Theme palettes
                // take their colors elsewhere and are kept even when empty.
                if (colors.Count > 0 || chartPaletteType != ChartPaletteType.Standard)
                    ret.Add(new Palette(key.Value, name.Value,
                        chartPaletteType, colors.ToArray()));
            }
            return ret.ToArray();
        }

        [SuppressMessage("Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static Color ColorFromArgbHex(string hexValue)
        {
            // "#RRGGBB" gains a fully opaque alpha, becoming "#FFRRGGBB"; for example "#336699"
            // turns into "#FF336699".
            if (hexValue.Length == 7)
            {
                hexValue = hexValue.Replace("#", "#FF");
            }
            if (hexValue.Length == 9)
            {
                hexValue = hexValue.Substring(1);
                // Eight hex digits parse into a 32-bit ARGB value; "FF336699" becomes alpha 255,
                // red 0x33, green 0x66, blue 0x99.
                if (int.TryParse(hexValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var rgba))
                    return Color.FromArgb(rgba);
            }
            return Color.Empty;
        }

        /// <summary>
        /// Builds a new array on each read, so callers can change the result without affecting
        /// other callers. It is the fallback whenever no other palette applies.
        /// </summary>
        internal static Color[] SubduedPalette =>
            new[]
            {
                Color.FromArgb(190, 167, 111),
                Color.FromArgb(190, 182, 63),
                Color.FromArgb(161, 190, 65),
                Color.FromArgb(190, 135, 62),
                Color.FromArgb(105, 190, 184),
                Color.FromArgb(109, 136, 190),
                Color.FromArgb(148, 113, 190),
                Color.FromArgb(72, 72, 72),
                Color.FromArgb(160, 160, 160)
            };

        /// <summary>
        /// The source of the palettes - list from xml resource
        /// </summary>
        private static IEnumerable<Palette> Palettes => 
            _palettes ??
            (_palettes = ReadPalettes(typeof(Resources).Assembly.GetManifestResourceStream(
                "GrapeCity.QuaveRen.Rendering.Properties.ChartPalettes.xml")));

        /// <summary>
        /// Gets the palettes information.
        /// </summary>
        /// <returns>Array of palettes information <see cref="ChartPaletteInfo"/></returns>
        public static ChartPaletteInfo[] GetAvailablePalettes()
        {
            return Palettes.Select(p => new ChartPaletteInfo(p.Key, p.Name, p.Type)).ToArray();
        }

        /// <summary>
        /// Creates a color palette depending on its type.
        /// </summary>
        /// <param name="name">The name or key of the palette. See <see cref="GetAvailablePalettes">
        /// GetAvailablePalettes</see>.</param>
        /// <param name="customPalette">The custom palette - the list of expressions with colors.</param>
        /// <param name="iTheme">The theme with color accents.</param>
        /// <param name="expressionEvaluator">the <see cref="IExpressionEvaluatorService"/> prepared with chart report item scope</param>
        /// <returns>Array of colors</returns>
        public static Color[] CreateColorPalette(string name, CustomPaletteColorsCollection customPalette, ITheme iTheme, IExpressionEvaluatorService expressionEvaluator)
        {
            if (expressionEvaluator == null)
                throw new ArgumentNullException(nameof(expressionEvaluator));
            // Unknown keys fall through to the subdued palette, so GetPaletteType below always
            // finds a match.
            if (GetAvailablePalettes().Any(p => p.Key == name))
            {
                var type = GetPaletteType(name);
                switch (type)
                {
                    case ChartPaletteType.Standard:
                        return GetStandardPaletteColors(name);
                    case ChartPaletteType.Custom:
                        // An empty custom list yields null and falls back to the subdued palette.
                        return GetPaletteColors(customPalette.Cast<ExpressionInfo>().ToList(), expressionEvaluator) 
                            ?? ChartPaletteHelper.SubduedPalette;
                    case ChartPaletteType.Theme:
                        // With no theme supplied, a new Theme is used; if it reports itself empty,
                        // the subdued palette is returned.
                        Theme theme = iTheme != null ? iTheme.Theme : new Theme();
                        if (theme == null || theme.IsEmpty)
                            return ChartPaletteHelper.SubduedPalette;
                        return GetPaletteColors(new ExpressionInfo[]
                        {
                            theme.Colors.Accent1,
                            theme.Colors.Accent2,
                            theme.Colors.Accent3,
                            theme.Colors.Accent4,
                            theme.Colors.Accent5,
                            theme.Colors.Accent6
                        }, expressionEvaluator) ?? ChartPaletteHelper.SubduedPalette;
                    default:
                        Trace.TraceError("unknown chart palette type");
                        break;
                }
            }

            return ChartPaletteHelper.SubduedPalette;
        }

        private static Color[] GetPaletteColors(IEnumerable<ExpressionInfo> colorExpressions, IExpressionEvaluatorService expressionEvaluator)
        {
            // Indexes into palette rely on a fixed count, which the array provides.
            var colorsArray = colorExpressions.ToArray(); //need to avoid multiple enumeration

            if (colorsArray.Length == 0)
                return null;
            var palette = new Color[colorsArray.Length];
            var i = 0;
            foreach (var expressionInfo in colorsArray)
            {
                try
                {
                    // A null evaluation result throws NullReferenceException on ToString, and a
                    // bad color string is assumed to raise ArgumentException; both become black so
                    // one bad entry keeps the palette length.
                    palette[i] = ColorExtension.ToColor(expressionEvaluator.Evaluate(expressionInfo).ToString());
                }
                catch (NullReferenceException)
                {
                    palette[i] = Color.Black;
                }
                catch (ArgumentException)
                {
                    palette[i] = Color.Black;
                }
                i++;
            }

            return palette;
        }

        internal static ChartPaletteType GetPaletteType(string paletteKey)
        {
            // First throws when the key is absent; callers must check the key first.
            var palette = Palettes.First(p => p.Key == paletteKey);
            return palette.Type;
        }

        /// <summary>
        /// Gets the standard palette colors.
        /// </summary>
        /// <param name="paletteKey">The palette key.</param>
        /// <returns>Array of colors.</returns>
        internal static Color[] GetStandardPaletteColors(string paletteKey)
        {
            var palette = Palettes.FirstOrDefault(p => p.Key == paletteKey);
            if (palette == null)
                return new Color[] {};
            // Returns the cached array itself, so changing it alters the palette for every later
            // caller.
            return palette.Colors;
        }

        private sealed class Palette
        {
            public string Key { get; private set; }
            public string Name { get; private set; }
            public ChartPaletteType Type { get; private set; }
            public Color[] Colors { get; private set; }

            public Palette(string key, string name, ChartPaletteType type, Color[] colors)
            {
                Key = key;
                Name = name;
                Type = type;
                Colors = colors;
            }
        }
    }

}
