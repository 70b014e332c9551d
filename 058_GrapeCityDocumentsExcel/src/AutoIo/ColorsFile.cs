/*
 * Parses a color model from JSON into the Colors property and writes that property back out as
 * JSON, using Newtonsoft's streaming reader and writer. It also describes the model's schema to a
 * ModelBuilder. Each color entity gets JSON property names and required or optional flags, plus
 * hex-digit patterns, fixed lists of allowed color names, and token maps that accept either a
 * number or a string. Colors is the state shared between the two stream methods: Write fills it
 * and Read serializes whatever it holds, so Read needs Colors to be assigned first, either by
 * Write or by a caller.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    // Inside the namespace, so this part's models win over the Excel types of the same names.
    using GrapeCity.Documents.Excel.AutoIo.Colors;

    using StyleSheet = GrapeCity.Documents.Excel.AutoIo.Colors.StyleSheet; // the outer namespace holds this name too: the one this file means
    using StyleRecord = GrapeCity.Documents.Excel.AutoIo.Colors.StyleRecord; // the outer namespace holds this name too: the one this file means
    using ColorScheme = GrapeCity.Documents.Excel.AutoIo.Colors.ColorScheme; // the outer namespace holds this name too: the one this file means
    /// <summary>
    /// Generator for the "Colors" folder. It overrides the base class's stream, step and model
    /// hooks, and these are the only places the color schema is defined.
    /// </summary>
    internal class ColorsFile : SourceGenerator
    {
        /// <summary>
        /// Anchored at both ends, so a string passes only if every character is a hex digit. For
        /// example, "1A2b" passes, while "0x1A" and "#FF00FF" fail because of 'x' and '#'.
        /// </summary>
        private const string HexPattern = "^[0-9a-fA-F]*$";

        /// <summary>
        /// Allowed values for the "val" property of NamePair and StyleRecord, passed to EnumType.
        /// These are object[] because that is the type EnumType receives here.
        /// </summary>
        private static readonly object[] SystemColorNames =
        {
            "scrollBar", "background", "activeCaption", "inactiveCaption", "menu", "window", "windowFrame", "menuText",
            "windowText", "captionText", "activeBorder", "inactiveBorder", "appWorkspace", "highlight", "highlightText",
            "btnFace", "btnShadow", "grayText", "btnText", "inactiveCaptionText", "btnHighlight", "3dDkShadow", "3dLight",
            "infoText", "infoBk", "hotLight", "gradientActiveCaption", "gradientInactiveCaption", "menuHighlight", "menuBar"
        };

        /// <summary>
        /// Allowed values for the "val" property of ValueHolder and ColorFormatSet. Adding a name
        /// here widens both entities at once.
        /// </summary>
        private static readonly object[] SchemeColorNames =
        {
            "bg1", "tx1", "bg2", "tx2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6",
            "hlink", "folHlink", "phClr", "dk1", "lt1", "dk2", "lt2"
        };

        /// <summary>
        /// Allowed values for the "val" property of ColorLabel and LabelColorFormatSet. Both
        /// spellings of gray/grey and the short dk/lt/med forms are listed, so each spelling is
        /// accepted as written.
        /// </summary>
        private static readonly object[] PresetColorNames =
        {
            "aliceBlue", "antiqueWhite", "aqua", "aquamarine", "azure", "beige", "bisque", "black", "blanchedAlmond",
            "blue", "blueViolet", "brown", "burlyWood", "cadetBlue", "chartreuse", "chocolate", "coral", "cornflowerBlue",
            "cornsilk", "crimson", "cyan", "darkBlue", "darkCyan", "darkGoldenrod", "darkGray", "darkGrey", "darkGreen",
            "darkKhaki", "darkMagenta", "darkOliveGreen", "darkOrange", "darkOrchid", "darkRed", "darkSalmon",
            "darkSeaGreen", "darkSlateBlue", "darkSlateGray", "darkSlateGrey", "darkTurquoise", "darkViolet", "dkBlue",
            "dkCyan", "dkGoldenrod", "dkGray", "dkGrey", "dkGreen", "dkKhaki", "dkMagenta", "dkOliveGreen", "dkOrange",
            "dkOrchid", "dkRed", "dkSalmon", "dkSeaGreen", "dkSlateBlue", "dkSlateGray", "dkSlateGrey", "dkTurquoise",
            "dkViolet", "deepPink", "deepSkyBlue", "dimGray", "dimGrey", "dodgerBlue", "firebrick", "floralWhite",
            "forestGreen", "fuchsia", "gainsboro", "ghostWhite", "gold", "goldenrod", "gray", "grey", "green",
            "greenYellow", "honeydew", "hotPink", "indianRed", "indigo", "ivory", "khaki", "lavender", "lavenderBlush",
            "lawnGreen", "lemonChiffon", "lightBlue", "lightCoral", "lightCyan", "lightGoldenrodYellow", "lightGray",
            "lightGrey", "lightGreen", "lightPink", "lightSalmon", "lightSeaGreen", "lightSkyBlue", "lightSlateGray",
            "lightSlateGrey", "lightSteelBlue", "lightYellow", "ltBlue", "ltCoral", "ltCyan", "ltGoldenrodYellow",
            "ltGray", "ltGrey", "ltGreen", "ltPink", "ltSalmon", "ltSeaGreen", "ltSkyBlue", "ltSlateGray", "ltSlateGrey",
            "ltSteelBlue", "ltYellow", "lime", "limeGreen", "linen", "magenta", "maroon", "medAquamarine", "medBlue",
            "medOrchid", "medPurple", "medSeaGreen", "medSlateBlue", "medSpringGreen", "medTurquoise", "medVioletRed",
            "mediumAquamarine", "mediumBlue", "mediumOrchid", "mediumPurple", "mediumSeaGreen", "mediumSlateBlue",
            "mediumSpringGreen", "mediumTurquoise", "mediumVioletRed", "midnightBlue", "mintCream", "mistyRose",
            "moccasin", "navajoWhite", "navy", "oldLace", "olive", "oliveDrab", "orange", "orangeRed", "orchid",
            "paleGoldenrod", "paleGreen", "paleTurquoise", "paleVioletRed", "papayaWhip", "peachPuff", "peru", "pink",
            "plum", "powderBlue", "purple", "red", "rosyBrown", "royalBlue", "saddleBrown", "salmon", "sandyBrown",
            "seaGreen", "seaShell", "sienna", "silver", "skyBlue", "slateBlue", "slateGray", "slateGrey", "snow",
            "springGreen", "steelBlue", "tan", "teal", "thistle", "tomato", "turquoise", "violet", "wheat", "white",
            "whiteSmoke", "yellow", "yellowGreen"
        };

        /// <summary>
        /// Set by Write and read by Read. It stays null until Write runs or a caller assigns it.
        /// </summary>
        public ColorScheme Colors { get; set; }

        public override string FolderName => "Colors";

        /// <summary>
        /// Despite its name, this consumes the stream: it parses JSON from it and replaces Colors
        /// with the result.
        /// </summary>
        public override void Write(System.IO.Stream stream)
        {
            // Disposing the JsonTextReader also closes the StreamReader and the caller's stream,
            // because Newtonsoft's CloseInput defaults to true. The stream cannot be reused after
            // this call.
            using (var reader = new JsonTextReader(new System.IO.StreamReader(stream)))
            {
                // Without this setting, Newtonsoft turns date-like strings into DateTime values.
                // Turning it off keeps every string token exactly as it appears in the JSON.
                reader.DateParseHandling = DateParseHandling.None;
                // A new UnknownValueHandler instance is created on each call and handed to the
                // reader together with the JSON reader.
                Colors = JsonColorReader.ReadColorStyle(reader, new UnknownValueHandler());
            }
        }

        /// <summary>
        /// Despite its name, this produces output: it serializes the current Colors into the stream
        /// as JSON.
        /// </summary>
        public override void Read(System.IO.Stream stream)
        {
            // Disposing the JsonTextWriter flushes it and closes the StreamWriter and the caller's
            // stream (CloseOutput defaults to true). Without the using block, buffered text could
            // stay unwritten.
            using (var writer = new JsonTextWriter(new System.IO.StreamWriter(stream)))
            {
                // Colors is passed as it stands. If Write was never called and nothing assigned
                // it, the value passed is null.
                ColorJsonSerializer.WriteCustomColor(writer, Colors);
            }
        }

        protected override void ConfigureSteps(MetadataBuilder builder)
        {
            // Added before base.ConfigureSteps runs, so the StringPropertyRewriter is already in
            // Definitions ahead of anything the base class adds.
            builder.Definitions.Add(new StringPropertyRewriter());
            base.ConfigureSteps(builder);
        }

        /// <summary>
        /// Registers every color entity with the builder. Each lambda maps model properties to JSON
        /// names, and the three name arrays and four Map methods below supply the value
        /// constraints.
        /// </summary>
        protected override void ApplyConfiguration(ModelBuilder builder)
        {
            // Root entity. Tint, Name and Id are required; Name and Id must also be hex-digit
            // strings; Colors is a list of ColorChoice entries stored under "c_".
            builder.AddEntity<ColorScheme>(m =>
            {
                m.Required(e => e.Tint).Name("id");
                m.Required(e => e.Name).Name("meth").Pattern(HexPattern);
                m.Required(e => e.Id).Name("n_").Pattern(HexPattern);
                m.Many<ColorChoice>(e => e.Colors).Name("c_");
            });

            // Holds one optional property per color variant. Only Auto ("sysClr") and Gradient
            // ("schemeClr") are given non-empty JSON names.
            builder.AddEntity<ColorChoice>(m =>
            {
                m.Named("EG_ColorChoice");
                m.Optional(e => e.Rgb).Name("");
                m.Optional(e => e.Indexed).Name("");
                m.Optional(e => e.Theme).Name("");
                m.Optional(e => e.Auto).Name("sysClr");
                m.Optional(e => e.Gradient).Name("schemeClr");
                m.Optional(e => e.Pattern).Name("");
            });

            // Each channel accepts a float or a hex string through MapPercentage, so "r": 0.5 and
            // "r": "7F" both match the token map.
            builder.AddEntity<ColorTriplet>(m =>
            {
                m.Optional(e => e.Primary).Name("r").Configure(MapPercentage);
                m.Optional(e => e.Secondary).Name("g").Configure(MapPercentage);
                m.Optional(e => e.Accent).Name("b").Configure(MapPercentage);
            });

            // The sixteen transform names from "tint" to "lumMod" map onto the same properties
            // here as in StyleLinks, StyleSheet and StyleRecord. A name changed in one block has
            // to be changed in the others to keep them alike.
            builder.AddEntity<StyleBundle>(m =>
            {
                m.Named("EG_ColorTransform");
                m.Optional(e => e.LeftBorder).Name("tint");
                m.Optional(e => e.RightBorder).Name("shade");
                m.Optional(e => e.TopBorder).Name("inv");
                m.Optional(e => e.BottomBorder).Name("gray");
                m.Optional(e => e.DiagonalBorder).Name("alpha");
                m.Optional(e => e.PatternFill).Name("alphaOff");
                m.Optional(e => e.GradientFill).Name("alphaMod");
                m.Optional(e => e.EffectFill).Name("hue");
                m.Optional(e => e.ShadeFill).Name("hueOff");
                m.Optional(e => e.AlignFill).Name("hueMod");
                m.Optional(e => e.Bold).Name("sat");
                m.Optional(e => e.Italic).Name("satOff");
                m.Optional(e => e.Underline).Name("satMod");
                m.Optional(e => e.Strike).Name("lum");
                m.Optional(e => e.Wrap).Name("lumOff");
                m.Optional(e => e.Shrink).Name("lumMod");
            });

            // Combines the r/g/b channels, each mapped with MapPercentage, with the same sixteen
            // transform properties that StyleBundle uses.
            builder.AddEntity<StyleLinks>(m =>
            {
                m.Named("CT_ScRgbColor");
                m.Optional(e => e.ForegroundColor).Name("r").Configure(MapPercentage);
                m.Optional(e => e.BackgroundColor).Name("g").Configure(MapPercentage);
                m.Optional(e => e.PatternColor).Name("b").Configure(MapPercentage);
                m.Optional(e => e.LeftBorder).Name("tint");
                m.Optional(e => e.RightBorder).Name("shade");
                m.Optional(e => e.TopBorder).Name("inv");
                m.Optional(e => e.BottomBorder).Name("gray");
                m.Optional(e => e.DiagonalBorder).Name("alpha");
                m.Optional(e => e.PatternFill).Name("alphaOff");
                m.Optional(e => e.GradientFill).Name("alphaMod");
                m.Optional(e => e.EffectFill).Name("hue");
                m.Optional(e => e.ShadeFill).Name("hueOff");
                m.Optional(e => e.AlignFill).Name("hueMod");
                m.Optional(e => e.Bold).Name("sat");
                m.Optional(e => e.Italic).Name("satOff");
                m.Optional(e => e.Underline).Name("satMod");
                m.Optional(e => e.Strike).Name("lum");
                m.Optional(e => e.Wrap).Name("lumOff");
                m.Optional(e => e.Shrink).Name("lumMod");
            });

            // Single required "val" property with no pattern or allowed-name list attached.
            builder.AddEntity<TextWrapper>(m =>
            {
                m.Required(e => e.Value).Name("val");
            });

            // "val" is required and has no hex pattern here, unlike the Name and Id properties of
            // ColorScheme. The transform properties follow the StyleBundle layout.
            builder.AddEntity<StyleSheet>(m =>
            {
                m.Named("CT_SRgbColor");
                m.Required(e => e.Label).Name("val");
                m.Optional(e => e.LeftBorder).Name("tint");
                m.Optional(e => e.RightBorder).Name("shade");
                m.Optional(e => e.TopBorder).Name("inv");
                m.Optional(e => e.BottomBorder).Name("gray");
                m.Optional(e => e.DiagonalBorder).Name("alpha");
                m.Optional(e => e.PatternFill).Name("alphaOff");
                m.Optional(e => e.GradientFill).Name("alphaMod");
                m.Optional(e => e.EffectFill).Name("hue");
                m.Optional(e => e.ShadeFill).Name("hueOff");
                m.Optional(e => e.AlignFill).Name("hueMod");
                m.Optional(e => e.Bold).Name("sat");
                m.Optional(e => e.Italic).Name("satOff");
                m.Optional(e => e.Underline).Name("satMod");
                m.Optional(e => e.Strike).Name("lum");
                m.Optional(e => e.Wrap).Name("lumOff");
                m.Optional(e => e.Shrink).Name("lumMod");
            });

            // Hue goes through MapInteger (an integer or a hex string), while sat and lum go
            // through MapPercentage (a float or a hex string).
            builder.AddEntity<ColorPair>(m =>
            {
                m.Optional(e => e.Theme).Name("hue").Configure(MapInteger);
                m.Optional(e => e.Start).Name("sat").Configure(MapPercentage);
                m.Optional(e => e.End).Name("lum").Configure(MapPercentage);
            });

            // Differs from the other transform blocks. EffectFill, Wrap and Shrink are not mapped,
            // and "hue", "lum" and "sat" are bound to Geometry, OutlineA and OutlineB. Bold
            // through Strike move over to satOff, satMod, lumOff and lumMod.
            builder.AddEntity<StyleSet>(m =>
            {
                m.Named("CT_HslColor");
                m.Optional(e => e.LeftBorder).Name("tint");
                m.Optional(e => e.RightBorder).Name("shade");
                m.Optional(e => e.TopBorder).Name("inv");
                m.Optional(e => e.BottomBorder).Name("gray");
                m.Optional(e => e.DiagonalBorder).Name("alpha");
                m.Optional(e => e.PatternFill).Name("alphaOff");
                m.Optional(e => e.GradientFill).Name("alphaMod");
                m.Optional(e => e.ShadeFill).Name("hueOff");
                m.Optional(e => e.AlignFill).Name("hueMod");
                m.Optional(e => e.Bold).Name("satOff");
                m.Optional(e => e.Italic).Name("satMod");
                m.Optional(e => e.Underline).Name("lumOff");
                m.Optional(e => e.Strike).Name("lumMod");
                // The three HSL channels use the Optional* token maps, which also accept an object
                // and do not check string values against the hex pattern.
                m.Optional(e => e.Geometry).Name("hue").Configure(MapOptionalInt);
                m.Optional(e => e.OutlineA).Name("lum").Configure(MapOptionalDouble);
                m.Optional(e => e.OutlineB).Name("sat").Configure(MapOptionalDouble);
            });

            // Both properties are required. "val" must be one of SystemColorNames, while "lastClr"
            // has no constraint attached.
            builder.AddEntity<NamePair>(m =>
            {
                m.Required(e => e.First).Name("val").EnumType(SystemColorNames);
                m.Required(e => e.Second).Name("lastClr");
            });

            // Same val/lastClr rules as NamePair, with the sixteen transform properties added.
            builder.AddEntity<StyleRecord>(m =>
            {
                m.Named("CT_SystemColor");
                m.Required(e => e.FirstName).Name("val").EnumType(SystemColorNames);
                m.Required(e => e.SecondName).Name("lastClr");
                m.Optional(e => e.LeftBorder).Name("tint");
                m.Optional(e => e.RightBorder).Name("shade");
                m.Optional(e => e.TopBorder).Name("inv");
                m.Optional(e => e.BottomBorder).Name("gray");
                m.Optional(e => e.DiagonalBorder).Name("alpha");
                m.Optional(e => e.PatternFill).Name("alphaOff");
                m.Optional(e => e.GradientFill).Name("alphaMod");
                m.Optional(e => e.EffectFill).Name("hue");
                m.Optional(e => e.ShadeFill).Name("hueOff");
                m.Optional(e => e.AlignFill).Name("hueMod");
                m.Optional(e => e.Bold).Name("sat");
                m.Optional(e => e.Italic).Name("satOff");
                m.Optional(e => e.Underline).Name("satMod");
                m.Optional(e => e.Strike).Name("lum");
                m.Optional(e => e.Wrap).Name("lumOff");
                m.Optional(e => e.Shrink).Name("lumMod");
            });

            // Requires "val" to be one of SchemeColorNames; for example, "accent1" is accepted and
            // "accent7" is not.
            builder.AddEntity<ValueHolder>(m =>
            {
                m.Required(e => e.Value).Name("val").EnumType(SchemeColorNames);
            });

            // The transform names map onto differently named properties (PrimaryFormat through
            // BorderColor), but in the same order as the StyleBundle block.
            builder.AddEntity<ColorFormatSet>(m =>
            {
                m.Named("CT_SchemeColor");
                m.Required(e => e.Name).Name("val").EnumType(SchemeColorNames);
                m.Optional(e => e.PrimaryFormat).Name("tint");
                m.Optional(e => e.SecondaryFormat).Name("shade");
                m.Optional(e => e.Outline).Name("inv");
                m.Optional(e => e.Effects).Name("gray");
                m.Optional(e => e.Highlight).Name("alpha");
                m.Optional(e => e.Gradient).Name("alphaOff");
                m.Optional(e => e.Pattern).Name("alphaMod");
                m.Optional(e => e.Texture).Name("hue");
                m.Optional(e => e.Shadow).Name("hueOff");
                m.Optional(e => e.Glow).Name("hueMod");
                m.Optional(e => e.StartColor).Name("sat");
                m.Optional(e => e.MiddleColor).Name("satOff");
                m.Optional(e => e.EndColor).Name("satMod");
                m.Optional(e => e.MarkerColor).Name("lum");
                m.Optional(e => e.LabelColor).Name("lumOff");
                m.Optional(e => e.BorderColor).Name("lumMod");
            });

            // Requires "val" to be one of PresetColorNames, matched as written; "darkGrey" and
            // "dkGrey" are separate entries that are both listed.
            builder.AddEntity<ColorLabel>(m =>
            {
                m.Required(e => e.Text).Name("val").EnumType(PresetColorNames);
            });

            // Mirrors ColorFormatSet line for line, except that "val" is checked against
            // PresetColorNames instead of SchemeColorNames.
            builder.AddEntity<LabelColorFormatSet>(m =>
            {
                m.Named("CT_PresetColor");
                m.Required(e => e.Name).Name("val").EnumType(PresetColorNames);
                m.Optional(e => e.PrimaryFormat).Name("tint");
                m.Optional(e => e.SecondaryFormat).Name("shade");
                m.Optional(e => e.Outline).Name("inv");
                m.Optional(e => e.Effects).Name("gray");
                m.Optional(e => e.Highlight).Name("alpha");
                m.Optional(e => e.Gradient).Name("alphaOff");
                m.Optional(e => e.Pattern).Name("alphaMod");
                m.Optional(e => e.Texture).Name("hue");
                m.Optional(e => e.Shadow).Name("hueOff");
                m.Optional(e => e.Glow).Name("hueMod");
                m.Optional(e => e.StartColor).Name("sat");
                m.Optional(e => e.MiddleColor).Name("satOff");
                m.Optional(e => e.EndColor).Name("satMod");
                m.Optional(e => e.MarkerColor).Name("lum");
                m.Optional(e => e.LabelColor).Name("lumOff");
                m.Optional(e => e.BorderColor).Name("lumMod");
            });

            // From here to the end, each entity carries either a single optional "val" property
            // mapped by MapPercentage or MapInteger, or only a type name and no properties.
            builder.AddEntity<SolidColor>(m =>
            {
                m.Named("CT_PositiveFixedPercentage");
                m.Optional(e => e.Color).Name("val").Configure(MapPercentage);
            });

            // These entities register a type name only; no properties are mapped for them.
            builder.AddEntity<NoneStyle>(m =>
            {
                m.Named("CT_ComplementTransform");
            });

            builder.AddEntity<OutlineStyle>(m =>
            {
                m.Named("CT_InverseTransform");
            });

            builder.AddEntity<EffectsStyle>(m =>
            {
                m.Named("CT_GrayscaleTransform");
            });

            // Uses the same percentage mapping as SolidColor under a different type name, so the
            // two accept the same token shapes.
            builder.AddEntity<GradientColor>(m =>
            {
                m.Named("CT_FixedPercentage");
                m.Optional(e => e.Color).Name("val").Configure(MapPercentage);
            });

            builder.AddEntity<PatternColor2>(m =>
            {
                m.Named("CT_PositivePercentage");
                m.Optional(e => e.Color).Name("val").Configure(MapPercentage);
            });

            // The "val" property uses MapInteger here, as it does in ShadowFill, while the other
            // single-value entities use MapPercentage.
            builder.AddEntity<TextureFill>(m =>
            {
                m.Named("CT_PositiveFixedAngle");
                m.Optional(e => e.Reference).Name("val").Configure(MapInteger);
            });

            builder.AddEntity<ShadowFill>(m =>
            {
                m.Named("CT_Angle");
                m.Optional(e => e.Reference).Name("val").Configure(MapInteger);
            });

            // Same shape as SolidColor, GradientColor and PatternColor2: an optional "val" that
            // takes a float or a hex string.
            builder.AddEntity<LineColor>(m =>
            {
                m.Named("CT_Percentage");
                m.Optional(e => e.Color).Name("val").Configure(MapPercentage);
            });

            // These entities register a type name only, with no properties.
            builder.AddEntity<ReflectionStyle>(m =>
            {
                m.Named("CT_GammaTransform");
            });

            builder.AddEntity<SoftEdgeStyle>(m =>
            {
                m.Named("CT_InverseGammaTransform");
            });
        }

        /// <summary>
        /// Lets a percentage-typed value arrive as either a JSON float, stored in DoubleValue, or a
        /// hex-digit string, stored in TextValue.
        /// </summary>
        private static void MapPercentage(TokenMapBuilder<PercentValue> tokens)
        {
            // An integer token such as 50 is not listed here; only Float is mapped to DoubleValue.
            tokens.AddToken(JTokenType.Float).Required(e => e.DoubleValue);
            // The string form must pass HexPattern, so "3F" matches this token and "50%" does not.
            tokens.AddToken(JTokenType.String).Required(e => e.TextValue).Pattern(HexPattern);
        }

        /// <summary>
        /// Integer counterpart of MapPercentage: whole numbers go to LongValue and hex-digit
        /// strings go to TextValue.
        /// </summary>
        private static void MapInteger(TokenMapBuilder<IntegerValue> tokens)
        {
            tokens.AddToken(JTokenType.Integer).Required(e => e.LongValue);
            tokens.AddToken(JTokenType.String).Required(e => e.TextValue).Pattern(HexPattern);
        }

        /// <summary>
        /// Unlike MapInteger, the string token carries no pattern, and a JSON object is also
        /// accepted, filling the optional Fill property.
        /// </summary>
        private static void MapOptionalInt(TokenMapBuilder<OptionalIntSetting> tokens)
        {
            tokens.AddToken(JTokenType.Integer).Required(e => e.Number);
            tokens.AddToken(JTokenType.String).Required(e => e.Text);
            // An object token maps to Fill and is optional, while the integer and string forms are
            // required.
            tokens.AddToken(JTokenType.Object).Optional(e => e.Fill);
        }

        /// <summary>
        /// Float counterpart of MapOptionalInt. A JSON object here fills Line instead of Fill, and
        /// strings are stored in Text without a pattern check.
        /// </summary>
        private static void MapOptionalDouble(TokenMapBuilder<OptionalDoubleSetting> tokens)
        {
            tokens.AddToken(JTokenType.Float).Required(e => e.Number);
            tokens.AddToken(JTokenType.String).Required(e => e.Text);
            tokens.AddToken(JTokenType.Object).Optional(e => e.Line);
        }
    }
}
