using System;
using System.Globalization;
using System.Xml;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Core
{
    /// <summary>
    /// The kind of value a <see cref="SchemeColor"/> holds (the DrawingML colour choice), which
    /// tells how its components are read.
    /// </summary>
    public enum ColorDefaults : byte
    {
        /// <summary>No colour given (a style reference's undefined colour).</summary>
        Undefined = 0,
        /// <summary>srgbClr: Component1..3 are red, green, blue 0..255.</summary>
        Rgb,
        /// <summary>scrgbClr: Component1..3 are linear red, green, blue in 1/100000.</summary>
        ScRgb,
        /// <summary>hslClr: hue in 1/60000 degree, saturation and luminance in 1/100000.</summary>
        Hsl,
        /// <summary>prstClr: Component1 is the KnownColor value (35 = black).</summary>
        Preset,
        /// <summary>sysClr: Component1 is the KnownColor value (26 = windowText, 24 = window).</summary>
        System,
        /// <summary>schemeClr: Component1 is the <see cref="SchemeThemeColors"/> value.</summary>
        Theme,
        /// <summary>styleClr of a chart style: Component1 is the index, -1 = auto.</summary>
        Style,
        /// <summary>A spreadsheet colour index (palette index or system code 64, 65, 80).</summary>
        Indexed,
        /// <summary>The automatic colour, which the owner resolves.</summary>
        Auto,
        // Kinds BrushConverter/SchemeColorConverter resolve to RGB before writing; no number shown: the next free ones.
        Background,
        Tint,
        // Other names callers give the kinds above: Converter reads a Previous colour's KnownColor name beside Preset's
        // (system colours have no case of their own there), writes an Extended one as "window [65]" / "windowText [64]" /
        // "infoBackground [80]" (Indexed's system codes); DrawingBrush looks a ChartLine colour up with ColorStyle.GetStyleColor,
        // which resolves Style colours only.
        Previous = System,
        Extended = Indexed,
        ChartLine = Style,
    }

    /// <summary>
    /// A DrawingML colour: a value of one <see cref="ColorDefaults"/> kind, an alpha and the colour
    /// transforms (tint, shade, lumMod ...) applied to it. A single transform is kept in
    /// <see cref="Transform"/>; more than one in <see cref="Transforms"/>, in document order.
    /// </summary>
    public struct SchemeColor
    {
        internal static readonly string[] TransformNames =
        {
            "alpha", "alphaMod", "alphaOff", "blue", "blueMod", "blueOff", "comp", "gamma", "gray", "green",
            "greenMod", "greenOff", "hue", "hueMod", "hueOff", "inv", "invGamma", "lum", "lumMod", "lumOff",
            "red", "redMod", "redOff", "sat", "satMod", "satOff", "shade", "tint",
        };

        internal ColorDefaults Space;
        internal int Component1;
        internal int Component2;
        internal int Component3;
        internal byte InternalAlpha;
        internal ColorTransform Transform;
        internal ColorTransform[] Transforms;

        /// <summary>The undefined colour (default value).</summary>
        public static readonly SchemeColor Empty = default(SchemeColor);
        /// <summary>The automatic colour.</summary>
        public static readonly SchemeColor Default = new SchemeColor(ColorDefaults.Auto, 0, 0, 0, byte.MaxValue);
        public static readonly SchemeColor Transparent = new SchemeColor(ColorDefaults.Rgb, 0, 0, 0, 0);
        public static readonly SchemeColor Black = new SchemeColor(ColorDefaults.Rgb, 0, 0, 0, byte.MaxValue);
        public static readonly SchemeColor White = new SchemeColor(ColorDefaults.Rgb, 255, 255, 255, byte.MaxValue);

        private SchemeColor(ColorDefaults space, int c1, int c2, int c3, byte alpha)
        {
            Space = space;
            Component1 = c1;
            Component2 = c2;
            Component3 = c3;
            InternalAlpha = alpha;
            Transform = default(ColorTransform);
            Transforms = null;
        }

        public static SchemeColor CreateArgbColor(int argb) =>
            new SchemeColor(ColorDefaults.Rgb, (argb >> 16) & 0xFF, (argb >> 8) & 0xFF, argb & 0xFF, (byte)((argb >> 24) & 0xFF));

        public static SchemeColor CreateArgbColor(int r, int g, int b, int a = byte.MaxValue) =>
            new SchemeColor(ColorDefaults.Rgb, r, g, b, (byte)a);

        /// <summary>An opaque colour from 0xRRGGBB.</summary>
        public static SchemeColor CreateRgbColor(int rgb) => CreateArgbColor(rgb | unchecked((int)0xFF000000));

        public static SchemeColor CreateThemeColor(SchemeThemeColors themeColor, params ColorTransform[] transforms)
        {
            var color = new SchemeColor(ColorDefaults.Theme, (int)themeColor, 0, 0, byte.MaxValue);
            if (transforms != null)
            {
                foreach (var transform in transforms)
                    color.Apply(transform);
            }
            return color;
        }

        /// <summary>A chart style's styleClr; -1 stands for "auto".</summary>
        public static SchemeColor CreateStyleColor(int index) => new SchemeColor(ColorDefaults.Style, index, 0, 0, byte.MaxValue);

        public static SchemeColor CreatePresetColor(int knownColor) => new SchemeColor(ColorDefaults.Preset, knownColor, 0, 0, byte.MaxValue);

        public static SchemeColor CreateSystemColor(int knownColor) => new SchemeColor(ColorDefaults.System, knownColor, 0, 0, byte.MaxValue);

        public static SchemeColor CreateIndexedColor(int index) => new SchemeColor(ColorDefaults.Indexed, index, 0, 0, byte.MaxValue);

        /// <summary>
        /// A number format's colour: the eight named ones as RGB, [ColorN] (value 8 + N) the
        /// workbook palette's index N + 7 (Color1 = index 8); None the undefined colour.
        /// </summary>
        internal static SchemeColor ToColor(FormatColorEnum color)
        {
            switch (color)
            {
                case FormatColorEnum.None: return default(SchemeColor);
                case FormatColorEnum.Black: return CreateRgbColor(0x000000);
                case FormatColorEnum.Blue: return CreateRgbColor(0x0000FF);
                case FormatColorEnum.Cyan: return CreateRgbColor(0x00FFFF);
                case FormatColorEnum.Green: return CreateRgbColor(0x00FF00);
                case FormatColorEnum.Magenta: return CreateRgbColor(0xFF00FF);
                case FormatColorEnum.Red: return CreateRgbColor(0xFF0000);
                case FormatColorEnum.White: return CreateRgbColor(0xFFFFFF);
                case FormatColorEnum.Yellow: return CreateRgbColor(0xFFFF00);
            }
            return CreateIndexedColor((int)color - 1);
        }

        public static SchemeColor CreateHslColor(int hue, int saturation, int luminance) =>
            new SchemeColor(ColorDefaults.Hsl, hue, saturation, luminance, byte.MaxValue);

        /// <summary>
        /// The same colour: kind, components, alpha and the transforms in order. Every caller passes
        /// false for the flag; what true would change is shown nowhere, so it is not read.
        /// </summary>
        internal bool Equals(ref SchemeColor other, bool flag)
        {
            if (Space != other.Space || Component1 != other.Component1 || Component2 != other.Component2 ||
                Component3 != other.Component3 || InternalAlpha != other.InternalAlpha ||
                Transform.ColorTransformType != other.Transform.ColorTransformType || Transform.Amount != other.Transform.Amount)
                return false;
            int count = Transforms?.Length ?? 0;
            if (count != (other.Transforms?.Length ?? 0))
                return false;
            for (int i = 0; i < count; i++)
            {
                if (Transforms[i].ColorTransformType != other.Transforms[i].ColorTransformType || Transforms[i].Amount != other.Transforms[i].Amount)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The same base colour: kind, components and alpha; the transforms are compared too unless
        /// ignoreTransforms (GradientBrush compares stops' base colours ignoring them).
        /// </summary>
        internal bool IsSameType(ref SchemeColor other, bool ignoreTransforms)
        {
            if (!ignoreTransforms)
                return Equals(ref other, false);
            return Space == other.Space && Component1 == other.Component1 && Component2 == other.Component2 &&
                Component3 == other.Component3 && InternalAlpha == other.InternalAlpha;
        }

        /// <summary>
        /// A theme colour (kind Theme, Component1 its SchemeThemeColors) as the theme's colour
        /// scheme gives it: Background1..FollowedHyperlink by their index, Dark1/Light1/Dark2/Light2
        /// as Text1/Background1/Text2/Background2 (the same slots); the placeholder colour and other
        /// values as ResolveColor's fallback, opaque black.
        /// </summary>
        internal GrapeCity.Spreadsheet.Color ToThemeColor(Theme theme)
        {
            int index = Component1;
            switch ((SchemeThemeColors)index)
            {
                case SchemeThemeColors.Dark1: index = (int)ThemeColors.Text1; break;
                case SchemeThemeColors.Light1: index = (int)ThemeColors.Background1; break;
                case SchemeThemeColors.Dark2: index = (int)ThemeColors.Text2; break;
                case SchemeThemeColors.Light2: index = (int)ThemeColors.Background2; break;
            }
            if (index < 0 || index >= ThemeColorScheme.ColorCount)
                return GrapeCity.Spreadsheet.Color.FromArgb(-16777216);
            return theme.ResolveColor((ThemeColors)index);
        }

        /// <summary>
        /// A chart style colour (styleClr, kind Style): ColorStyle gives its colour by index
        /// (Brush.ResolveColor, ColorStyle.GetStyleColor). The brushes' IsSchemeBased tests it under
        /// each of these names.
        /// </summary>
        internal bool m_aa() => Space == ColorDefaults.Style;
        internal bool IsColorStyle1() => m_aa();
        internal bool IsBackgroundRole() => m_aa();

        /// <summary>A preset (named) colour: the brushes' IsPresetBased tests it under each of these names.</summary>
        internal bool m_ab() => Space == ColorDefaults.Preset;
        internal bool IsColorRef() => m_ab();
        internal bool IsTextRole() => m_ab();

        /// <summary>A system colour: the brushes' IsSystemBased tests it under both names.</summary>
        internal bool m_ac() => Space == ColorDefaults.System;
        internal bool IsColorRange() => m_ac();

        /// <summary>One tint or shade transform (Transform) is set.</summary>
        internal bool IsTintShade() =>
            Transform.ColorTransformType == ColorTransformType.Tint || Transform.ColorTransformType == ColorTransformType.Shade;

        internal bool IsAutomatic => IsAutoColor();

        /// <summary>The colour with its transforms applied, as 0xRRGGBB (no alpha).</summary>
        internal int ToRGB() => GetUintColor() & 0xFFFFFF;

        /// <summary>Export under the name its writers (ThemeWriter, OuterShadowEffect) call it.</summary>
        internal void m_l(XmlWriter writer, string name, string prefix) => Export(writer, name, prefix);

        /// <summary>The colour's kind (<see cref="Space"/>), as the callers also name it.</summary>
        internal ColorDefaults Kind { get => Space; set => Space = value; }

        internal ColorDefaults SchemeColorType => Space;

        /// <summary>The first component (<see cref="Component1"/>): a preset's or system colour's KnownColor value, a theme colour.</summary>
        internal int Level { get => Component1; set => Component1 = value; }

        internal SchemeThemeColors SchemeColors => (SchemeThemeColors)Component1;

        /// <summary>The kind as the DrawingML colour element it is written as.</summary>
        internal SchemeColorType Type
        {
            get
            {
                switch (Space)
                {
                    case ColorDefaults.Rgb: return Core.SchemeColorType.RgbColorModelHex;
                    case ColorDefaults.ScRgb: return Core.SchemeColorType.RgbColorModelPercentage;
                    case ColorDefaults.Hsl: return Core.SchemeColorType.HslColor;
                    case ColorDefaults.System: return Core.SchemeColorType.SystemColor;
                    case ColorDefaults.Theme: return Core.SchemeColorType.ThemeColor;
                    case ColorDefaults.Preset: return Core.SchemeColorType.PresetColor;
                    case ColorDefaults.Indexed: return Core.SchemeColorType.Indexed;
                }
                return Core.SchemeColorType.None;
            }
            set
            {
                switch (value)
                {
                    case Core.SchemeColorType.RgbColorModelHex: Space = ColorDefaults.Rgb; break;
                    case Core.SchemeColorType.RgbColorModelPercentage: Space = ColorDefaults.ScRgb; break;
                    case Core.SchemeColorType.HslColor: Space = ColorDefaults.Hsl; break;
                    case Core.SchemeColorType.SystemColor: Space = ColorDefaults.System; break;
                    case Core.SchemeColorType.ThemeColor: Space = ColorDefaults.Theme; break;
                    case Core.SchemeColorType.PresetColor: Space = ColorDefaults.Preset; break;
                    case Core.SchemeColorType.Indexed: Space = ColorDefaults.Indexed; break;
                    default: Space = ColorDefaults.Undefined; break;
                }
            }
        }

        /// <summary>A colour of the given kind with no value set yet (Null: the undefined colour).</summary>
        internal static SchemeColor CreateSchemeColor(SchemeColorType type)
        {
            var color = new SchemeColor { Type = type };
            if (!color.IsDefault())
                color.InternalAlpha = byte.MaxValue;
            return color;
        }

        public bool IsDefault() => Space == ColorDefaults.Undefined;

        public bool IsEmpty => Space == ColorDefaults.Undefined;

        public bool IsAutoColor() => Space == ColorDefaults.Auto || (Space == ColorDefaults.Style && Component1 == -1);

        /// <summary>Opacity 0..255 (51 is 20%), the alpha written as the a:alpha transform.</summary>
        public byte Alpha { get => InternalAlpha; set => InternalAlpha = value; }

        /// <summary>Transparency 0..1, the complement of <see cref="Alpha"/>.</summary>
        public double Transparency
        {
            get => 1 - InternalAlpha / 255.0;
            set => InternalAlpha = (byte)Math.Round((1 - value) * 255);
        }

        /// <summary>Equals(ref, flag) under the name SolidColorBrush.Intersect calls it.</summary>
        internal bool m_x(ref SchemeColor other, bool flag) => Equals(ref other, flag);

        /// <summary>A colour is given (not the undefined one, which Export writes as nothing): SolidColorBrush writes a solidFill then.</summary>
        internal bool m_m() => Space != ColorDefaults.Undefined;

        /// <summary>
        /// Equal once chart style colours are resolved through colorStyle (an automatic one takes dominantColor), as the brushes
        /// compare their colours; with no style, Equals(ref, false).
        /// </summary>
        internal bool Equals(SchemeColor other, GrapeCity.Spreadsheet.Charts.ColorStyle colorStyle, SchemeColor dominantColor)
        {
            SchemeColor a = colorStyle != null ? colorStyle.GetStyleColor(this, dominantColor) : this;
            SchemeColor b = colorStyle != null ? colorStyle.GetStyleColor(other, dominantColor) : other;
            return a.Equals(ref b, false);
        }

        internal bool m_z(SchemeColor other, GrapeCity.Spreadsheet.Charts.ColorStyle colorStyle, SchemeColor dominantColor) => Equals(other, colorStyle, dominantColor);

        /// <summary><see cref="Transparency"/> under the name SolidColorBrush.Transparency reads and sets it.</summary>
        internal double p_f { get => Transparency; set => Transparency = value; }

        /// <summary>Luminance 0..1 of an HSL colour.</summary>
        internal double Luminance => Component3 / 100000.0;

        internal int TransformCount => Transforms != null ? Transforms.Length : (Transform.IsEmpty() ? 0 : 1);

        /// <summary>Adds a transform after the ones the colour has.</summary>
        public void Apply(ColorTransform transform)
        {
            if (transform.IsEmpty())
                return;
            if (Transforms == null)
            {
                if (Transform.IsEmpty())
                {
                    Transform = transform;
                    return;
                }
                Transforms = new[] { Transform };
            }
            var list = new ColorTransform[Transforms.Length + 1];
            Transforms.CopyTo(list, 0);
            list[Transforms.Length] = transform;
            Transforms = list;
        }

        /// <summary>Adds the transforms in their order (none for null).</summary>
        public void Apply(ColorTransform[] transforms)
        {
            if (transforms == null)
                return;
            foreach (var transform in transforms)
                Apply(transform);
        }

        /// <summary>
        /// This placeholder (phClr, a style colour) resolved to <paramref name="color"/>: that colour
        /// with this one's transforms after its own (Brush.MixColor, ResolveColor, the effects'
        /// restyling). An undefined colour resolves nothing: this colour is kept.
        /// </summary>
        internal SchemeColor m_ae(SchemeColor color)
        {
            if (color.IsDefault())
                return this;
            var result = color;
            result.Apply(GetColorTransforms());
            return result;
        }

        public ColorTransform[] GetColorTransforms() =>
            Transforms ?? (Transform.IsEmpty() ? new ColorTransform[0] : new[] { Transform });

        public int GetColorTransformCount() => TransformCount;

        /// <summary>The transform at the index, in the order they were applied.</summary>
        public ColorTransform GetColorTransform(int index) => GetColorTransforms()[index];

        public ColorTransform GetColorTransform(ColorTransformType type)
        {
            foreach (var transform in GetColorTransforms())
            {
                if (transform.ColorTransformType == type)
                    return transform;
            }
            return ColorTransform.Identity;
        }

        /// <summary>The amount of the first transform of the type, else <paramref name="defaultValue"/>.</summary>
        public double GetColorTransformValue(ColorTransformType type, double defaultValue)
        {
            var transform = GetColorTransform(type);
            return transform.IsEmpty() ? defaultValue : transform.Amount;
        }

        public void RemoveColorTransform(ColorTransformType type)
        {
            var left = Array.FindAll(GetColorTransforms(), t => t.ColorTransformType != type);
            Transform = default(ColorTransform);
            Transforms = null;
            foreach (var transform in left)
                Apply(transform);
        }

        /// <summary>Moves an HSL colour into RGB; other kinds are left as they are.</summary>
        internal void ConvertHslToRgb()
        {
            if (Space != ColorDefaults.Hsl)
                return;
            GrapeCity.Spreadsheet.Imaging.HslColor.HlsToRgb(Component1 / 60000f, Component3 / 100000f, Component2 / 100000f, out int r, out int g, out int b);
            Space = ColorDefaults.Rgb;
            Component1 = r;
            Component2 = g;
            Component3 = b;
        }

        /// <summary>Turns the colour into RGB 0..255 (theme and indexed colours through the workbook);
        /// transforms are kept, not applied.</summary>
        internal void ToRgb(IWorkbook workbook) => ResolveRgb(workbook);

        internal void ResolveRgb(IWorkbook workbook)
        {
            switch (Space)
            {
                case ColorDefaults.Hsl:
                    ConvertHslToRgb();
                    break;
                case ColorDefaults.ScRgb:
                    SetRgb((int)Math.Round(Component1 * 0.00255, MidpointRounding.AwayFromZero),
                        (int)Math.Round(Component2 * 0.00255, MidpointRounding.AwayFromZero),
                        (int)Math.Round(Component3 * 0.00255, MidpointRounding.AwayFromZero));
                    break;
                case ColorDefaults.Preset:
                case ColorDefaults.System:
                    var known = System.Drawing.Color.FromKnownColor((System.Drawing.KnownColor)Component1);
                    SetRgb(known.R, known.G, known.B);
                    break;
                case ColorDefaults.Theme:
                    int slot = ThemeSlot((SchemeThemeColors)Component1);
                    var theme = workbook?.Theme;
                    if (slot < 0 || theme == null)
                    {
                        SetRgb(0, 0, 0);
                        break;
                    }
                    var schemeColor = theme.ColorScheme._c[slot];
                    schemeColor.ResolveRgb(workbook);
                    SetRgb(schemeColor.Component1, schemeColor.Component2, schemeColor.Component3);
                    break;
                case ColorDefaults.Indexed:
                    ResolveIndexedColor(workbook);
                    break;
                case ColorDefaults.Rgb:
                    break;
                default:
                    SetRgb(0, 0, 0);
                    break;
            }
        }

        /// <summary>A palette index becomes the workbook palette's colour; the system codes 64
        /// (window text), 65 (window) and 80 (tooltip) become those system colours.</summary>
        internal void ResolveIndexedColor(IWorkbook workbook)
        {
            if (Space != ColorDefaults.Indexed)
                return;
            System.Drawing.Color system;
            switch (Component1)
            {
                case 64: system = System.Drawing.SystemColors.WindowText; break;
                case 65: system = System.Drawing.SystemColors.Window; break;
                case 80: system = System.Drawing.SystemColors.Info; break;
                default:
                    var palette = workbook?.Colors;
                    int rgb = palette != null && Component1 >= 0 && Component1 < palette.Count ? palette[Component1] : 0;
                    SetRgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
                    return;
            }
            SetRgb(system.R, system.G, system.B);
        }

        /// <summary>Turns the colour into HSL (hue 0..21600000, saturation and luminance 0..100000).</summary>
        internal void ToHsl(IWorkbook workbook)
        {
            if (Space == ColorDefaults.Hsl)
                return;
            ResolveRgb(workbook);
            double r = Component1 / 255.0, g = Component2 / 255.0, b = Component3 / 255.0;
            double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
            double l = (max + min) / 2, h = 0, s = 0;
            if (max != min)
            {
                double d = max - min;
                s = l > 0.5 ? d / (2 - max - min) : d / (max + min);
                if (max == r)
                    h = (g - b) / d + (g < b ? 6 : 0);
                else if (max == g)
                    h = (b - r) / d + 2;
                else
                    h = (r - g) / d + 4;
                h /= 6;
            }
            Space = ColorDefaults.Hsl;
            Component1 = (int)Math.Round(h * 21600000.0, MidpointRounding.AwayFromZero);
            Component2 = (int)Math.Round(s * 100000.0, MidpointRounding.AwayFromZero);
            Component3 = (int)Math.Round(l * 100000.0, MidpointRounding.AwayFromZero);
        }

        /// <summary>The colour with its transforms applied, as ARGB.</summary>
        internal int GetUintColor(IWorkbook workbook = null)
        {
            var color = this;
            foreach (var transform in GetColorTransforms())
                transform.ApplyTo(ref color, workbook);
            color.ResolveRgb(workbook);
            return (color.InternalAlpha << 24) | ((color.Component1 & 0xFF) << 16) | ((color.Component2 & 0xFF) << 8) | (color.Component3 & 0xFF);
        }

        private void SetRgb(int r, int g, int b)
        {
            Space = ColorDefaults.Rgb;
            Component1 = r;
            Component2 = g;
            Component3 = b;
        }

        /// <summary>The slot of a theme colour in the scheme's colour list (dk1, lt1, dk2, lt2,
        /// accent1..6, hlink, folHlink); -1 for the placeholder colour.</summary>
        private static int ThemeSlot(SchemeThemeColors themeColor)
        {
            switch (themeColor)
            {
                case SchemeThemeColors.Text1: case SchemeThemeColors.Dark1: return 0;
                case SchemeThemeColors.Background1: case SchemeThemeColors.Light1: return 1;
                case SchemeThemeColors.Text2: case SchemeThemeColors.Dark2: return 2;
                case SchemeThemeColors.Background2: case SchemeThemeColors.Light2: return 3;
                case SchemeThemeColors.PhColor: case SchemeThemeColors.NotThemeColor: return -1;
                default: return (int)themeColor;
            }
        }

        private static readonly string[] ThemeNames =
        {
            "bg1", "tx1", "bg2", "tx2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6",
            "hlink", "folHlink", "phClr", "dk1", "dk2", "lt1", "lt2",
        };

        /// <summary>Reads the colour element the reader is on (srgbClr, scrgbClr, hslClr, prstClr,
        /// sysClr, schemeClr, styleClr) with its transforms; leaves the reader on its end.</summary>
        internal void Import(XmlReader reader)
        {
            this = Empty;
            InternalAlpha = byte.MaxValue;
            string val = reader.GetAttribute("val");
            switch (reader.LocalName)
            {
                case "srgbClr":
                    int rgb = int.Parse(val, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    SetRgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
                    break;
                case "scrgbClr":
                    Space = ColorDefaults.ScRgb;
                    Component1 = ReadInt(reader, "r");
                    Component2 = ReadInt(reader, "g");
                    Component3 = ReadInt(reader, "b");
                    break;
                case "hslClr":
                    Space = ColorDefaults.Hsl;
                    Component1 = ReadInt(reader, "hue");
                    Component2 = ReadInt(reader, "sat");
                    Component3 = ReadInt(reader, "lum");
                    break;
                case "prstClr":
                case "sysClr":
                    Space = reader.LocalName == "prstClr" ? ColorDefaults.Preset : ColorDefaults.System;
                    System.Drawing.KnownColor known;
                    if (val != null && Enum.TryParse(val, true, out known))
                        Component1 = (int)known;
                    else
                    {
                        // A system colour the platform doesn't name keeps its last computed value.
                        var last = reader.GetAttribute("lastClr");
                        if (last != null)
                        {
                            rgb = int.Parse(last, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                            SetRgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
                        }
                    }
                    break;
                case "schemeClr":
                    Space = ColorDefaults.Theme;
                    Component1 = Array.IndexOf(ThemeNames, val);
                    break;
                case "styleClr":
                    Space = ColorDefaults.Style;
                    Component1 = val == null || val == "auto" ? -1 : int.Parse(val, CultureInfo.InvariantCulture);
                    break;
            }
            if (reader.IsEmptyElement)
                return;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                    return;
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                int index = Array.IndexOf(TransformNames, reader.LocalName);
                if (index >= 0)
                {
                    var type = (ColorTransformType)(index + 1);
                    int value = ReadInt(reader, "val");
                    // Angles are 60000ths of a degree; Hue/HueOffset keep a fraction of a full turn.
                    Apply(type == ColorTransformType.Hue || type == ColorTransformType.HueOffset
                        ? new ColorTransform(type, value / 21600000.0)
                        : new ColorTransform(type, value));
                }
                reader.IgnoreReadingElement();
            }
        }

        private static int ReadInt(XmlReader reader, string name)
        {
            var text = reader.GetAttribute(name);
            return text == null ? 0 : int.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Writes the colour element (inside a &lt;prefix:name&gt; element when a name is
        /// given). The undefined colour writes nothing.</summary>
        internal void Export(XmlWriter writer, string name, string prefix)
        {
            if (Space == ColorDefaults.Undefined)
                return;
            if (name != null)
                writer.WriteStartElement(prefix, name, null);
            var inv = CultureInfo.InvariantCulture;
            switch (Space)
            {
                case ColorDefaults.ScRgb:
                    writer.WriteStartElement(prefix, "scrgbClr", null);
                    writer.WriteAttributeString("r", Component1.ToString(inv));
                    writer.WriteAttributeString("g", Component2.ToString(inv));
                    writer.WriteAttributeString("b", Component3.ToString(inv));
                    break;
                case ColorDefaults.Hsl:
                    writer.WriteStartElement(prefix, "hslClr", null);
                    writer.WriteAttributeString("hue", Component1.ToString(inv));
                    writer.WriteAttributeString("sat", Component2.ToString(inv));
                    writer.WriteAttributeString("lum", Component3.ToString(inv));
                    break;
                case ColorDefaults.Preset:
                case ColorDefaults.System:
                    var known = ((System.Drawing.KnownColor)Component1).ToString();
                    writer.WriteStartElement(prefix, Space == ColorDefaults.Preset ? "prstClr" : "sysClr", null);
                    writer.WriteAttributeString("val", char.ToLowerInvariant(known[0]) + known.Substring(1));
                    break;
                case ColorDefaults.Theme:
                    writer.WriteStartElement(prefix, "schemeClr", null);
                    writer.WriteAttributeString("val", Component1 >= 0 && Component1 < ThemeNames.Length ? ThemeNames[Component1] : "phClr");
                    break;
                case ColorDefaults.Style:
                    writer.WriteStartElement("cs", "styleClr", null);
                    writer.WriteAttributeString("val", Component1 < 0 ? "auto" : Component1.ToString(inv));
                    break;
                default:
                    var rgb = this;
                    rgb.ResolveRgb(null);
                    writer.WriteStartElement(prefix, "srgbClr", null);
                    writer.WriteAttributeString("val", ((rgb.Component1 & 0xFF) << 16 | (rgb.Component2 & 0xFF) << 8 | (rgb.Component3 & 0xFF)).ToString("X6", inv));
                    break;
            }
            if (InternalAlpha != byte.MaxValue && Space != ColorDefaults.Style)
                WriteTransform(writer, prefix, new ColorTransform(ColorTransformType.Alpha, InternalAlpha / 255.0));
            foreach (var transform in GetColorTransforms())
                WriteTransform(writer, prefix, transform);
            writer.WriteEndElement();
            if (name != null)
                writer.WriteEndElement();
        }

        /// <summary>Writes the colour element; the workbook isn't needed for DrawingML's own kinds.</summary>
        internal void WriteTo(XmlWriter writer, IWorkbook workbook, string prefix) => Export(writer, null, prefix);

        private static void WriteTransform(XmlWriter writer, string prefix, ColorTransform transform)
        {
            var type = transform.ColorTransformType;
            writer.WriteStartElement(prefix, TransformNames[(int)type - 1], null);
            bool valued = type != ColorTransformType.Complement && type != ColorTransformType.Inverse && type != ColorTransformType.Gray
                && type != ColorTransformType.Gamma && type != ColorTransformType.InverseGamma;
            if (valued)
            {
                int value = type == ColorTransformType.Hue || type == ColorTransformType.HueOffset
                    ? (int)Math.Round(transform.Amount * 21600000.0, MidpointRounding.AwayFromZero)
                    : transform.ValueAsInt;
                writer.WriteAttributeString("val", value.ToString(CultureInfo.InvariantCulture));
            }
            writer.WriteEndElement();
        }
    }
}
