/*
 * Keeps a table of CSS property names, each with an inheritance flag, an initial value and a
 * validation pattern, and turns a property name and value into a list of declarations. The table
 * is filled once, under a lock, the first time Instance is read; CreateDeclarations reads Instance
 * itself, so callers need no setup call. CreateDeclarations checks the value against the
 * property's pattern, then either passes it to a shorthand expander or keeps it as one
 * declaration. The expanders share static compiled regexes whose named groups collect tokens,
 * which are then mapped to longhand names, and GetColorPattern builds and caches the color pattern
 * used for validation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Stylesheets;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    #region CssPropertyRegistry

    /// <summary>
    /// The private constructor means the only registry is the one Instance builds. The lookup
    /// methods all read the single propertyTable, while the expansion methods are static and use
    /// only the static regexes.
    /// </summary>
    internal class CssPropertyRegistry
    {
        #region Private Fields

        /// <summary>
        /// Maps a property name to its descriptor. The default string comparer is ordinal and
        /// case-sensitive, so a lookup only succeeds with the exact lowercase key; every key added
        /// in InitializeProperties is lowercase, and CreateDeclarations lowercases names before
        /// looking them up.
        /// </summary>
        private readonly Dictionary<string, CssPropertyDescriptor> propertyTable = new Dictionary<string, CssPropertyDescriptor>();
        /// <summary>
        /// Marked volatile so that a thread reading it outside the lock sees either null or a
        /// registry whose table was fully written before the reference was stored.
        /// </summary>
        private static volatile CssPropertyRegistry instance;
        /// <summary>
        /// Lock object used by the Instance getter.
        /// </summary>
        private static readonly object syncRoot = new object();

        #endregion Private Fields

        #region RegEx Strings

        /// <summary>
        /// Each token is one LengthPattern match followed by optional whitespace. The + repeats the
        /// group, and each repetition adds one capture to the paddingvalue group; that capture
        /// count is what ExpandPadding switches on.
        /// </summary>
        private static string paddingPattern =
            "((?<paddingvalue>(" + CssRegexPatterns.LengthPattern + "))\\s*)+";

        /// <summary>
        /// Static initializers run in source order, so this field must stay below the string it
        /// compiles. If it were placed above, it would read null, the Regex constructor would
        /// throw, and the whole type would fail to initialize.
        /// </summary>
        private static Regex paddingRegex =
            new Regex(paddingPattern, RegexOptions.Compiled);

        /// <summary>
        /// Same shape as the padding pattern, with captures named marginvalue for ExpandMargin.
        /// </summary>
        private static string marginPattern =
            "((?<marginvalue>(" + CssRegexPatterns.LengthPattern + "))\\s*)+";

        private static Regex marginRegex =
            new Regex(marginPattern, RegexOptions.Compiled);

        /// <summary>
        /// A width token is thin, medium, thick or a length. The keywords are tried before the
        /// length in the alternation.
        /// </summary>
        private static string borderWidthPattern =
            "((?<borderwidthvalue>((thin|medium|thick)|" + CssRegexPatterns.LengthPattern + "))\\s*)+";

        private static Regex borderWidthRegex =
            new Regex(borderWidthPattern, RegexOptions.Compiled);

        /// <summary>
        /// Unlike the other box patterns, the named group here also contains the trailing \s*, so a
        /// capture can end with whitespace. For example, "2px 4px" gives the captures "2px " and
        /// "4px", and ExpandBorderSpacing copies them unchanged.
        /// </summary>
        private static string borderSpacingPattern =
                        "(?<borderspacevalue>(" + CssRegexPatterns.LengthPattern + ")\\s*)+";

        private static Regex borderSpacingRegex =
            new Regex(borderSpacingPattern, RegexOptions.Compiled);

        /// <summary>
        /// Alternatives are tried left to right: rgb( with anything up to the first ')', then any
        /// run of letters, then six-digit hex, then three-digit hex. Because rgb(...) comes first,
        /// rgb(0,0,0) is captured whole rather than stopping at the letters rgb and leaving the
        /// rest unmatched. Any run of letters counts as a color here, not only known names.
        /// </summary>
        private static string borderColorPattern =
            "((?<bordercolorvalue>" +
            // Call the RGB color pattern.
            "(((rgb)\\(([^\\)]+)\\))" +
            "|" +
            // Call the color name pattern.
            "(?<colorIdent>([A-Za-z]+)" +
                          "|" +
            // Get the HexColor color.
            @"(\#[A-Fa-f0-9]{6})" +
                      "|" +
                      @"(\#[A-Fa-f0-9]{3})" +
                  ")))\\s*)+";

        /// <summary>
        /// Compiled without IgnoreCase, but the letter and hex classes list both cases, so upper-
        /// and lowercase input give the same capture count.
        /// </summary>
        private static Regex borderColorRegex = new Regex(borderColorPattern, RegexOptions.Compiled);

        /// <summary>
        /// Style keywords only. Match takes the leftmost place where a keyword starts, and the
        /// repetition stops at the first token that is not a keyword, so "solid foo dashed" yields
        /// one capture.
        /// </summary>
        private static string borderStylePattern =
            "((?<borderstylevalue>((none|hidden|dotted|dashed|solid|double|groove|ridge|inset|outset)))\\s*)+";

        private static Regex borderStyleRegex =
            new Regex(borderStylePattern, RegexOptions.Compiled);

        /// <summary>
        /// Each token of a border shorthand is tried first as a style keyword, then as a width
        /// (keyword or length), then as a color. The three named groups keep captures from every
        /// repetition, and the expanders read each group's Value, which is its last capture.
        /// Because the color branch accepts any run of letters, a word that is neither a style nor
        /// a width keyword is taken as a color.
        /// </summary>
        private static string borderPattern =
            "((?<bordervalue>((" +
                // Find border style.
                "(?<borderstylevalue>(none|hidden|dotted|dashed|solid|double|groove|ridge|inset|outset))" +
                          "|" +
                // Find border width.
                "(?<borderwidthvalue>((thin|medium|thick)" +
                                      "|" +
                                      "" + CssRegexPatterns.LengthPattern + "))" +
                          "|" +
                 // Find border color.
                 "(?<bordercolorvalue>" +
                 // Call the RGB color pattern.
                 "(((rgb)\\(([^\\)]+)\\))" +
                 "|" +
                 // Call the color name pattern.
                 "(?<colorIdent>([A-Za-z]+)" +
                               "|" +
                 // Get the HexColor color.
                 @"(\#[A-Fa-f0-9]{6})" +
                           "|" +
                           @"(\#[A-Fa-f0-9]{3})" +
                       "))))))\\s*)+";

        private static Regex borderRegex =
            new Regex(borderPattern, RegexOptions.Compiled);

        /// <summary>
        /// Font tokens are tried as style or variant, then as a size with an optional /line-height,
        /// then as a weight, then as a family. Within the keyword lists a longer word comes before
        /// any word that is its prefix (larger before large, x-small before small, bolder before
        /// bold), so the keyword is matched whole. "normal" appears only in the variant list, so it
        /// becomes font-variant. The family branch accepts any run of characters other than
        /// whitespace and comma, plus comma-separated continuations, so it takes every token the
        /// earlier branches reject.
        /// </summary>
        private static string fontPattern =
            "((?<fontvalue>((" +
                // Find font style.
                "(?<fontstylevalue>(italic|oblique))" +
                          "|" +
                          // Find font variant.
                          "(?<fontvariantvalue>(normal|small-caps)))" +
                          "|" +
                          // Find font size.
                          "((?<fontsizevalue>" +
                          // Ident
                          "(larger|smaller|xx-small|x-small|small|medium|xx-large|x-large|large)" +
                          "|" +
                          // Length
                          "" + CssRegexPatterns.LengthPattern + ")" +
                          // Find line height.
                          "(/(?<lineheightvalue>(" + CssRegexPatterns.LengthPattern + ")))?)" +
                          "|" +
                          // Find font weight.
                          "(?<fontweightvalue>(bolder|bold|lighter|100|200|300|400|500|600|700|800|900))" +
                          "|" +
                          // Find font family.
                          "(?<fontfamilyvalue>(([\"'].*[\"'])|([^\\s,]))+(\\s*,\\s*(([\"'].*[\"'])|([^\\s,]))+)*)))" +
                          "\\s*)+";

        private static Regex fontRegex =
                    new Regex(fontPattern, RegexOptions.Compiled);

        /// <summary>
        /// The first branch begins with ^. Without Multiline, ^ ties it to the start of the whole
        /// value, so a hex, rgb or hsl color is recognized only as the first token. This regex has
        /// no IgnoreCase, so hex digits and every keyword here must be lowercase. Named colors are
        /// captured by the separate colorIdent group, and ExpandBackground maps both groups to
        /// background-color.
        /// </summary>
        private static string backgroundPattern =
            "((?<backgroundvalue>((" +
                              // Find background color.
                              "(?<backgroundcolorvalue>" +
                              "(" +
                              "^(#[0-9a-f]{3}|#(?:[0-9a-f]{2}){2,4}|(rgb|hsl)a?\\((-?\\d+%?[,\\s]+){2,3}\\s*[\\d\\.]+%?\\))" +
                              "))" +
                              "|" +
                              // Find color value.
                              "(?<colorIdent>(black|silver|gray|white|maroon|red|purple|fuchsia|green|lime|olive|yellow|navy|blue|teal|aqua|orange|aliceblue|antiquewhite|aquamarine|azure|beige|bisque|blanchedalmond|blueviolet|brown|burlywood|cadetblue|chartreuse|chocolate|coral|cornflowerblue|cornsilk|crimson|darkblue|darkcyan|darkgoldenrod|darkgray|darkgreen|darkgrey|darkkhaki|darkmagenta|darkolivegreen|darkorange|darkorchid|darkred|darksalmon|darkseagreen|darkslateblue|darkslategray|darkslategrey|darkturquoise|darkviolet|deeppink|deepskyblue|dimgray|dimgrey|dodgerblue|firebrick|floralwhite|forestgreen|gainsboro|ghostwhite|gold|goldenrod|greenyellow|grey|honeydew|hotpink|indianred|indigo|ivory|khaki|lavender|lavenderblush|lawngreen|lemonchiffon|lightblue|lightcoral|lightcyan|lightgoldenrodyellow|lightgray|lightgreen|lightgrey|lightpink|lightsalmon|lightseagreen|lightskyblue|lightslategray|lightslategrey|lightsteelblue|lightyellow|limegreen|linen|mediumaquamarine|mediumblue|mediumorchid|mediumpurple|mediumseagreen|mediumslateblue|mediumspringgreen|mediumturquoise|mediumvioletred|midnightblue|mintcream|mistyrose|moccasin|navajowhite|oldlace|olivedrab|orangered|orchid|palegoldenrod|palegreen|paleturquoise|palevioletred|papayawhip|peachpuff|peru|pink|plum|powderblue|rosybrown|royalblue|saddlebrown|salmon|sandybrown|seagreen|seashell|sienna|skyblue|slateblue|slategray|slategrey|snow|springgreen|steelblue|tan|thistle|tomato|turquoise|violet|wheat|whitesmoke|yellowgreen|rebeccapurple))" +
                              "|" +
                              // Find background image.
                              "(?<backgroundimagevalue>((none)|" + CssRegexPatterns.URIPattern + "))" +
                              "|" +
                              // Find background repeat.
                              "(?<backgroundrepeatvalue>((repeat|repeat-x|repeat-y|no-repeat)))" +
                              "|" +
                              // Find background attachment.
                              "(?<backgroundattachmentvalue>((scroll|fixed))))" +
                          ")" +
                      ")\\s*)+";

        private static Regex backgroundRegex =
                    new Regex(backgroundPattern, RegexOptions.Compiled);

        /// <summary>
        /// "none" appears both in the type list and in the image branch. The type branch is tried
        /// first, so a lone none becomes list-style-type.
        /// </summary>
        private static string listStylePattern =
            "((?<liststylevalue>((" +
                              // Find list type.
                              "(?<listtypevalue>(disc|circle|square|decimal|decimal-leading-zero|lower-roman|upper-roman|lower-greek|lower-latin|upper-latin|lower-alpha|upper-alpha|armenian|georgian|none)))" +
                              "|" +
                              // Find list position.
                              "(?<listpositionvalue>(inside|outside))" +
                              "|" +
                              // Find list image.
                              "(?<listimagevalue>((none)|" + CssRegexPatterns.URIPattern + "))))\\s*)+";

        private static Regex listStyleRegex =
                    new Regex(listStylePattern, RegexOptions.Compiled);

        /// <summary>
        /// Holds the pattern built by GetColorPattern; an empty string means it has not been built
        /// yet. GetColorPattern is private and is called only from InitializeProperties, which runs
        /// inside the Instance lock.
        /// </summary>
        private static string colorPatternCache = string.Empty;

        #endregion RegEx Strings

        #region Constructor

        /// <summary>
        /// A new registry starts with an empty table until InitializeProperties fills it.
        /// </summary>
        private CssPropertyRegistry()
        {
        }

        #endregion Constructor

        #region Public Static Properties

        /// <summary>
        /// Builds the registry on first read using double-checked locking. If InitializeProperties
        /// throws, for example when AddProperty meets a name already in the table, instance stays
        /// null and the next read tries the build again.
        /// </summary>
        internal static CssPropertyRegistry Instance
        {
            get
            {
                // Fast path: once instance is set, reads return without taking the lock.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Checked again under the lock, because another thread may have built and
                        // published the registry while this one was waiting.
                        if (instance == null)
                        {
                            // Fill the table before assigning the field, so a thread past the
                            // unlocked test never reads a half-filled table.
                            var registry = new CssPropertyRegistry();

                            InitializeProperties(registry);
                            instance = registry;
                        }
                    }
                }

                // Non-null here, because it was set either during this call or during an earlier
                // one.
                return instance;
            }
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Add properties to the table of the given registry, which is not yet published.
        /// </summary>
        private static void InitializeProperties(CssPropertyRegistry instance)
        {
            // Shorthand properties.            
            instance.AddProperty("background", false, string.Empty, "");
            // Arguments are name, inherited flag, initial value and validation pattern.
            // IsValidValue searches the value for the pattern while ignoring case, so a pattern
            // that starts with ^ but has no $, like this one, only requires that the value begin
            // with a color.
            instance.AddProperty("background-color", false, "transparent", "^" + GetColorPattern());
            instance.AddProperty("background-image", false, "none", "^((none)|" + CssRegexPatterns.URIPattern + ")");
            instance.AddProperty("background-repeat", false, "repeat", "(repeat|repeat-x|repeat-y|no-repeat)");
            instance.AddProperty("background-attachment", false, "scroll", "(scroll|fixed)");
            // background-position has an empty pattern and is not one of the names ExpandShorthand
            // handles, so any value is kept as one declaration, unchanged.
            instance.AddProperty("background-position", false, "0% 0%", "");


            // color is registered as inherited, while background-color above is not.
            instance.AddProperty("color", true, "black", "^" + GetColorPattern());

            // The initial font family comes from the rendering resources rather than from a
            // literal.
            instance.AddProperty("font-family", true, GrapeCity.QuaveRen.Rendering.Properties.Resources.FormattedTextDefaultFontFamily,
                           "^(([\"'].*[\"'])|([^\\s,]))+(\\s*,\\s*(([\"'].*[\"'])|([^\\s,]))+)*");

            // With ^ and $, the keywords must make up the whole value; because matching ignores
            // case, "ITALIC" also passes.
            instance.AddProperty("font-style", true, "normal", "^(italic|oblique|normal)$");
            instance.AddProperty("font-variant", true, "normal", "^(small-caps|normal)$");
            instance.AddProperty("font-weight", true, "normal", "^(bolder|bold|lighter|100|200|300|400|500|600|700|800|900|normal)$");
            // font-size is validated with PositiveLengthPattern, whereas the size branch of the
            // font shorthand regex uses LengthPattern.
            instance.AddProperty("font-size",
                    true, "medium", "^((larger|smaller|xx-small|x-small|small|medium|xx-large|x-large|large)|" + CssRegexPatterns.PositiveLengthPattern + ")$");
            // An empty pattern makes IsValidValue accept any value. For shorthands like this one,
            // the expander regex then keeps only the tokens it recognizes.
            instance.AddProperty("font", true, string.Empty, "");

            // margin and the other box shorthands have an initial value but no pattern.
            // ExpandMargin and its siblings split their values, and the four side longhands
            // receive the pieces.
            instance.AddProperty("margin", false, "0", "");
            instance.AddProperty("margin-top", false, "0", "^((" + CssRegexPatterns.LengthPattern + "))");
            instance.AddProperty("margin-bottom", false, "0", "^((" + CssRegexPatterns.LengthPattern + "))");
            instance.AddProperty("margin-left", false, "0", "^((" + CssRegexPatterns.LengthPattern + "))");
            instance.AddProperty("margin-right", false, "0", "^((" + CssRegexPatterns.LengthPattern + "))");

            instance.AddProperty("padding", false, "0", "");
            instance.AddProperty("padding-top", false, "0", "^((" + CssRegexPatterns.LengthPattern + "))");
            instance.AddProperty("padding-bottom", false, "0", "^((" + CssRegexPatterns.LengthPattern + "))");
            instance.AddProperty("padding-left", false, "0", "^((" + CssRegexPatterns.LengthPattern + "))");
            instance.AddProperty("padding-right", false, "0", "^((" + CssRegexPatterns.LengthPattern + "))");

            instance.AddProperty("border-width", false, "medium", "");
            instance.AddProperty("border-top-width", false, "medium", "^(((thin|medium|thick)|" + CssRegexPatterns.LengthPattern + "))");
            instance.AddProperty("border-right-width", false, "medium", "^(((thin|medium|thick)|" + CssRegexPatterns.LengthPattern + "))");
            instance.AddProperty("border-bottom-width", false, "medium", "^(((thin|medium|thick)|" + CssRegexPatterns.LengthPattern + "))");
            instance.AddProperty("border-left-width", false, "medium", "^(((thin|medium|thick)|" + CssRegexPatterns.LengthPattern + "))");

            instance.AddProperty("border-color", false, "transparent", "");
            instance.AddProperty("border-top-color", false, "transparent", "^" + GetColorPattern());
            instance.AddProperty("border-right-color", false, "transparent", "^" + GetColorPattern());
            instance.AddProperty("border-bottom-color", false, "transparent", "^" + GetColorPattern());
            instance.AddProperty("border-left-color", false, "transparent", "^" + GetColorPattern());

            instance.AddProperty("border-style", false, "none", "");
            instance.AddProperty("border-top-style", false, "none", "^(none|hidden|dotted|dashed|solid|double|groove|ridge|inset|outset)$");
            instance.AddProperty("border-right-style", false, "none", "^(none|hidden|dotted|dashed|solid|double|groove|ridge|inset|outset)$");
            instance.AddProperty("border-bottom-style", false, "none", "^(none|hidden|dotted|dashed|solid|double|groove|ridge|inset|outset)$");
            instance.AddProperty("border-left-style", false, "none", "^(none|hidden|dotted|dashed|solid|double|groove|ridge|inset|outset)$");

            // border and the four per-side border shorthands start as none with no pattern. The
            // first is split by ExpandBorder, the others by ExpandBorderTop and its siblings.
            instance.AddProperty("border", false, "none", "");
            instance.AddProperty("border-top", false, "none", "");
            instance.AddProperty("border-right", false, "none", "");
            instance.AddProperty("border-bottom", false, "none", "");
            instance.AddProperty("border-left", false, "none", "");

            instance.AddProperty("display", false, "inline", "^(inline|block|list-item|run-in|inline-block|table|inline-table|table-row-group|table-header-group|table-footer-group|table-row|table-column-group|table-column|table-cell|table-caption|none)$");
            instance.AddProperty("position", false, "static", "^(static|relative|absolute|fixed)$");
            instance.AddProperty("top", false, "auto", "^(auto|(" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty("right", false, "auto", "^(auto|(" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty("bottom", false, "auto", "^(auto|(" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty("left", false, "auto", "^(auto|(" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty("float", false, "none", "^(left|right|none)$");
            instance.AddProperty("clear", false, "none", "^(left|right|both|none)$");
            // Accepts auto or a string of digits only, so a sign such as "-1" fails.
            instance.AddProperty("z-index", false, "auto", "^(auto|[0-9]+)$");
            instance.AddProperty("direction", true, "ltr", "^(ltr|rtl)$");
            instance.AddProperty("unicode-bidi", false, "normal", "^(normal|embed|bidi-override)$");
            instance.AddProperty("width", false, "auto", "^(auto|(" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty("min-width", false, "0", "^((" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty("max-width", false, "none", "^(none|(" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty("height", false, "auto", "^(auto|(" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty("min-height", false, "0", "^((" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty("max-height", false, "none", "^(none|(" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty("line-height", true, "normal", "^(none|(" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty(
                "vertical-align",
                false,
                "baseline",
                "^(baseline|sub|super|top|text-top|middle|bottom|text-bottom|(" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty("overflow", false, "visible", "^(visible|hidden|scroll|auto)$");
            // Accepts auto or a value matching RectPattern.
            instance.AddProperty("clip", false, "auto", "^((auto)|(" + CssRegexPatterns.RectPattern + "))$");
            instance.AddProperty("visibility", true, "visible", "^(visible|hidden|collapse)$");
            // Accepts one of the quote keywords or a single string in either kind of quote, with
            // (.|\n) letting the text span lines. The named groups only shape the match, since
            // IsValidValue reads nothing but Success.
            instance.AddProperty("content", false, "normal", "^(normal|open-quote|close-quote|no-open-quote|no-close-quote|(?<string>[\"'](?<stringvalue>(.|\\n)*?)[\"']))$");
            instance.AddProperty("quotes", true, "none", "^((?<string>[\"'](?<stringvalue>(.|\\n)*?)[\"']\\s*){2})+$");
            instance.AddProperty("list-style-type", true, "disc", "^(disc|circle|square|decimal|decimal-leading-zero|lower-roman|upper-roman|lower-greek|lower-latin|upper-latin|upper-alpha|lower-alpha|armenian|georgian|none)$");
            // Only none passes direct validation. A URI can still reach this property through the
            // list-style shorthand, because expanded values are not validated again.
            instance.AddProperty("list-style-image", true, "none", "^(none)$");
            instance.AddProperty("list-style-position", true, "outside", "^(inside|outside)$");
            // Shorthand properties.
            instance.AddProperty("list-style", true, string.Empty, "");
            instance.AddProperty("text-indent", true, "0", "^((" + CssRegexPatterns.LengthPattern + "))$");

            // The initial value here is an empty string, so GetInitialValue returns "" for
            // text-align; null is returned only for names that are not in the table.
            instance.AddProperty(
                "text-align",
                true,
                "",
                "^(left|right|center|justify)$");

            // Accepts none on its own or one or more decoration keywords separated by optional
            // whitespace. For example, "underline overline" passes and "none underline" fails.
            instance.AddProperty("text-decoration", true, "none", "^(none|((underline|overline|line-through|blink)\\s*)+)$");
            instance.AddProperty("letter-spacing", true, "normal", "^(normal|(" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty("word-spacing", true, "normal", "^(normal|(" + CssRegexPatterns.LengthPattern + "))$");
            instance.AddProperty("text-transform", true, "none", "^(capitalize|uppercase|lowercase|none)$");
            instance.AddProperty("white-space", true, "normal", "^(normal|pre-line|nowrap|pre-wrap|pre)$");
            instance.AddProperty("caption-side", true, "top", "^(top|bottom)$");
            instance.AddProperty("table-layout", false, "auto", "^(auto|fixed)$");
            instance.AddProperty("border-collapse", true, "separate", "^(collapse|separate)$");
            // Accepts exactly one length or two lengths. ExpandBorderSpacing splits the value, and
            // the two longhands below receive the pieces.
            instance.AddProperty("border-spacing", true, "0", "^(" + CssRegexPatterns.LengthPattern + "|(" + CssRegexPatterns.LengthPattern + "\\s*){2})$");
            instance.AddProperty("border-spacing-vertical", true, "0", "^(" + CssRegexPatterns.LengthPattern + ")$");
            instance.AddProperty("border-spacing-horizontal", true, "0", "^(" + CssRegexPatterns.LengthPattern + ")$");
            instance.AddProperty("empty-cells", true, "show", "^(show|hide)$");
            instance.AddProperty("page-break-before", true, "auto", "^(auto|always|avoid|left|right)$");
            instance.AddProperty("page-break-after", false, "auto", "^(auto|always|avoid|left|right)$");
            instance.AddProperty("page-break-inside", true, "avoid", "^(avoid|auto)$");
            // orphans and widows accept only NumberPattern and have 2 as their initial value.
            instance.AddProperty("orphans", true, "2", "^(" + CssRegexPatterns.NumberPattern + ")$");
            instance.AddProperty("widows", true, "2", "^(" + CssRegexPatterns.NumberPattern + ")$");
        }

        /// <summary>
        /// Returns the registered initial value, or null for a name not in the table. The lookup is
        /// case-sensitive, so a name in another case is treated as unknown.
        /// </summary>
        internal string GetInitialValue(string propertyName)
        {
            CssPropertyDescriptor info;
            if (this.propertyTable.TryGetValue(propertyName, out info))
            {
                return info.InitialValue;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Validation order: an unknown name fails; "inherit" passes for any known name; an empty
        /// pattern accepts anything; otherwise the stored pattern is searched for in the value,
        /// ignoring case.
        /// </summary>
        internal bool IsValidValue(string name, string value)
        {
            if (this.propertyTable.ContainsKey(name))
            {
                // == is an ordinal, case-sensitive comparison, so "Inherit" is not caught here and
                // goes on to the pattern test.
                if (value == "inherit")
                    return true;

                string validator = this.GetValidationPattern(name);
                // Both null and empty count as no pattern. The shorthands and background-position
                // are registered with empty patterns.
                if (string.IsNullOrEmpty(validator))
                    return true;

                // A Regex is built from the stored string on every call. IgnoreCase lets "BLOCK"
                // match the display pattern. A null value throws at Match.
                Regex oRegex = new Regex(validator, RegexOptions.IgnoreCase);
                return oRegex.Match(value).Success;
            }

            // Unregistered names are rejected, which makes CreateDeclarations return an empty list
            // for them.
            return false;
        }

        /// <summary>
        /// Returns the stored pattern string, which may be empty, or null for an unknown name.
        /// </summary>
        internal string GetValidationPattern(string propertyName)
        {
            CssPropertyDescriptor info;
            if (this.propertyTable.TryGetValue(propertyName, out info))
            {
                return info.ValidationString;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the stored flag; a name not in the table is reported as inherited.
        /// </summary>
        internal bool IsInherited(string propertyName)
        {
            CssPropertyDescriptor info;
            return !this.propertyTable.TryGetValue(propertyName, out info) ? true : info.IsInherited;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the name is already present, so each name
        /// can be registered only once. A throw during InitializeProperties leaves Instance unset.
        /// </summary>
        internal void AddProperty(string propertyName, bool isInherited, string initialValue, string validationString)
        {
            propertyTable.Add(propertyName, new CssPropertyDescriptor(isInherited, initialValue, validationString));
        }

        #endregion Private Static Methods

        #region Internal Static Methods

        /// <summary>
        /// Turns one name and value into declarations. The list is empty when the name is unknown
        /// or the value fails validation. Otherwise it holds the longhands produced by an expander,
        /// or the original pair. Every declaration gets the priority and origin passed in. For
        /// example, ("MARGIN", "5px 10px") is lowercased to margin, passes the empty pattern, and
        /// yields four margin side declarations.
        /// </summary>
        internal static ArrayList CreateDeclarations(string name,
                                      string value,
                                      PropertyPriority priority,
                                      CssStyleSheetType origin)
        {
            // Lowercased with the current culture before any lookup, because the table keys are
            // lowercase and the lookup is case-sensitive. A null name throws here.
            name = name.ToLower();
            ArrayList decls = new ArrayList();

            // Reading Instance builds the registry on first use.
            if (Instance.IsValidValue(name, value))
            {
                // Longhand values produced by an expander are not checked against their own
                // patterns. A shorthand the expander cannot split yields no declarations at all;
                // the shorthand itself is not added in that case.
                if (!ExpandShorthand(decls, name, value, origin, priority))
                {
                    decls.Add(new CssDeclaration(name,
                                                  value,
                                                  priority,
                                                  origin));
                }

            }
            // Returns an ArrayList of CssDeclaration objects. It is empty in the rejected cases
            // and never null.
            return decls;
        }

        /// <summary>
        /// Sends fourteen shorthand names to their expanders and returns true for each of them,
        /// even when the expander adds nothing. Any other name returns false, so the caller keeps
        /// the declaration whole. The name arrives already lowercased, and the comparisons also
        /// ignore case.
        /// </summary>
        private static bool ExpandShorthand(ArrayList collector,
                                              string name,
                                              string value,
                                              CssStyleSheetType origin,
                                              PropertyPriority priority)
        {
            if ("padding".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandPadding(collector, value, origin, priority);

                return true;
            }

            if ("margin".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandMargin(collector, value, origin, priority);

                return true;
            }

            if ("border-width".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandBorderWidth(collector, value, origin, priority);

                return true;
            }

            if ("border-style".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandBorderStyle(collector, value, origin, priority);

                return true;
            }

            if ("border-color".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandBorderColor(collector, value, origin, priority);

                return true;
            }

            if ("border-spacing".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandBorderSpacing(collector, value, origin, priority);

                return true;
            }

            if ("border-top".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandBorderTop(collector, value, origin, priority);

                return true;
            }

            if ("border-right".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandBorderRight(collector, value, origin, priority);

                return true;
            }

            if ("border-bottom".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandBorderBottom(collector, value, origin, priority);

                return true;
            }

            if ("border-left".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandBorderLeft(collector, value, origin, priority);

                return true;
            }

            if ("border".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandBorder(collector, value, origin, priority);

                return true;
            }

            if ("font".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandFont(collector, value, origin, priority);

                return true;
            }

            if ("background".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandBackground(collector, value, origin, priority);

                return true;
            }

            if ("list-style".Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ExpandListStyle(collector, value, origin, priority);

                return true;
            }

            // The name is not a shorthand, so the caller adds the name and value as a single
            // declaration.
            return false;
        }

        /// <summary>
        /// Splits padding into four sides by the one-to-four value rule: the switch picks, for each
        /// side, the index of the capture to copy. For "1px 2px 3px" there are three captures,
        /// giving top 1px, right 2px, bottom 3px and left 2px. With no match, or with more than
        /// four captures, nothing is added.
        /// </summary>
        private static void ExpandPadding(ArrayList list,
                                             string value,
                                             CssStyleSheetType origin,
                                             PropertyPriority priority)
        {
            // Match finds the leftmost run of lengths. A failed match gives a group with zero
            // captures, which falls into the default case.
            Match m = paddingRegex.Match(value);
            var paddingvalueCaptures = m.Groups["paddingvalue"];

            int top, right, bottom, left;

            // The capture count equals the number of tokens the repetition consumed within this
            // single match.
            switch (paddingvalueCaptures.Captures.Count)
            {
                // One value: all four sides use it.
                case 1:
                    {
                        top = 0;
                        left = 0;
                        right = 0;
                        bottom = 0;
                    }
                    break;
                // Two values: the first for top and bottom, the second for left and right.
                case 2:
                    {
                        top = 0;
                        left = 1;
                        right = 1;
                        bottom = 0;
                    }
                    break;
                // Three values: the first for top, the second for left and right, the third for
                // bottom.
                case 3:
                    {
                        top = 0;
                        left = 1;
                        right = 1;
                        bottom = 2;
                    }
                    break;
                // Four values, in top, right, bottom, left order.
                case 4:
                    {
                        top = 0;
                        left = 3;
                        right = 1;
                        bottom = 2;
                    }
                    break;
                // Zero, or five or more, tokens: returns without adding anything, so the padding
                // declaration is dropped entirely.
                default:
                    return;
            }

            // Declarations are always added in top, right, bottom, left order. The switch only
            // picks indices below the capture count.
            list.Add(new CssDeclaration("padding-top", paddingvalueCaptures.Captures[top].Value, priority, origin));
            list.Add(new CssDeclaration("padding-right", paddingvalueCaptures.Captures[right].Value, priority, origin));
            list.Add(new CssDeclaration("padding-bottom", paddingvalueCaptures.Captures[bottom].Value, priority, origin));
            list.Add(new CssDeclaration("padding-left", paddingvalueCaptures.Captures[left].Value, priority, origin));
        }

        /// <summary>
        /// Uses the same side mapping as ExpandPadding over the marginvalue captures. For "5px
        /// 10px", top and bottom get 5px, and right and left get 10px.
        /// </summary>
        private static void ExpandMargin(ArrayList list,
                                             string value,
                                             CssStyleSheetType origin,
                                             PropertyPriority priority)
        {
            Match m = marginRegex.Match(value);
            var marginvalueCaptures = m.Groups["marginvalue"];

            int top, right, bottom, left;

            switch (marginvalueCaptures.Captures.Count)
            {
                case 1:
                    {
                        top = 0;
                        left = 0;
                        right = 0;
                        bottom = 0;
                    }
                    break;
                case 2:
                    {
                        top = 0;
                        left = 1;
                        right = 1;
                        bottom = 0;
                    }
                    break;
                case 3:
                    {
                        top = 0;
                        left = 1;
                        right = 1;
                        bottom = 2;
                    }
                    break;
                case 4:
                    {
                        top = 0;
                        left = 3;
                        right = 1;
                        bottom = 2;
                    }
                    break;
                default:
                    return;
            }

            list.Add(new CssDeclaration("margin-top", marginvalueCaptures.Captures[top].Value, priority, origin));
            list.Add(new CssDeclaration("margin-right", marginvalueCaptures.Captures[right].Value, priority, origin));
            list.Add(new CssDeclaration("margin-bottom", marginvalueCaptures.Captures[bottom].Value, priority, origin));
            list.Add(new CssDeclaration("margin-left", marginvalueCaptures.Captures[left].Value, priority, origin));
        }

        /// <summary>
        /// Uses the same side mapping as ExpandPadding, where tokens may be thin, medium, thick or
        /// lengths. For "thin thick", top and bottom get thin, and right and left get thick.
        /// </summary>
        private static void ExpandBorderWidth(ArrayList list,
                                              string value,
                                              CssStyleSheetType origin,
                                              PropertyPriority priority)
        {
            Match m = borderWidthRegex.Match(value);
            var borderwidthvalueCaptures = m.Groups["borderwidthvalue"];

            int top, right, bottom, left;

            switch (borderwidthvalueCaptures.Captures.Count)
            {
                case 1:
                    {
                        top = 0;
                        left = 0;
                        right = 0;
                        bottom = 0;
                    }
                    break;
                case 2:
                    {
                        top = 0;
                        left = 1;
                        right = 1;
                        bottom = 0;
                    }
                    break;
                case 3:
                    {
                        top = 0;
                        left = 1;
                        right = 1;
                        bottom = 2;
                    }
                    break;
                case 4:
                    {
                        top = 0;
                        left = 3;
                        right = 1;
                        bottom = 2;
                    }
                    break;
                default:
                    return;
            }

            list.Add(new CssDeclaration("border-top-width", borderwidthvalueCaptures.Captures[top].Value, priority, origin));
            list.Add(new CssDeclaration("border-right-width", borderwidthvalueCaptures.Captures[right].Value, priority, origin));
            list.Add(new CssDeclaration("border-bottom-width", borderwidthvalueCaptures.Captures[bottom].Value, priority, origin));
            list.Add(new CssDeclaration("border-left-width", borderwidthvalueCaptures.Captures[left].Value, priority, origin));
        }

        /// <summary>
        /// One capture sets both directions; two captures set horizontal from the first and
        /// vertical from the second. For "2px 4px", horizontal gets "2px " with the trailing space
        /// the group captured, and vertical gets "4px".
        /// </summary>
        private static void ExpandBorderSpacing(ArrayList list,
                                              string value,
                                              CssStyleSheetType origin,
                                              PropertyPriority priority)
        {
            Match m = borderSpacingRegex.Match(value);
            var borderspacevalueCaptures = m.Groups["borderspacevalue"];

            int horizontal, vertical;

            switch (borderspacevalueCaptures.Captures.Count)
            {
                case 1:
                    {
                        vertical = 0;
                        horizontal = 0;
                    }
                    break;
                case 2:
                    {
                        vertical = 1;
                        horizontal = 0;
                    }
                    break;
                // Any other count adds nothing.
                default:
                    return;
            }

            // The horizontal declaration is added before the vertical one.
            list.Add(new CssDeclaration("border-spacing-horizontal", borderspacevalueCaptures.Captures[horizontal].Value, priority, origin));
            list.Add(new CssDeclaration("border-spacing-vertical", borderspacevalueCaptures.Captures[vertical].Value, priority, origin));
        }

        /// <summary>
        /// Uses the same side mapping over color tokens. The six-digit hex branch comes before the
        /// three-digit one. If they were swapped, "#aabbcc" would capture "#aab" and then "bcc" as
        /// a separate run of letters, turning one color into two and changing which color each side
        /// gets.
        /// </summary>
        private static void ExpandBorderColor(ArrayList list,
                                              string value,
                                              CssStyleSheetType origin,
                                              PropertyPriority priority)
        {
            Match m = borderColorRegex.Match(value);
            var bordercolorvalueCaptures = m.Groups["bordercolorvalue"];

            int top, right, bottom, left;

            switch (bordercolorvalueCaptures.Captures.Count)
            {
                case 1:
                    {
                        top = 0;
                        right = 0;
                        bottom = 0;
                        left = 0;
                    }
                    break;
                case 2:
                    {
                        top = 0;
                        left = 1;
                        right = 1;
                        bottom = 0;
                    }
                    break;
                case 3:
                    {
                        top = 0;
                        left = 1;
                        right = 1;
                        bottom = 2;
                    }
                    break;
                case 4:
                    {
                        top = 0;
                        left = 3;
                        right = 1;
                        bottom = 2;
                    }
                    break;
                default:
                    return;
            }

            list.Add(new CssDeclaration("border-top-color", bordercolorvalueCaptures.Captures[top].Value, priority, origin));
            list.Add(new CssDeclaration("border-right-color", bordercolorvalueCaptures.Captures[right].Value, priority, origin));
            list.Add(new CssDeclaration("border-bottom-color", bordercolorvalueCaptures.Captures[bottom].Value, priority, origin));
            list.Add(new CssDeclaration("border-left-color", bordercolorvalueCaptures.Captures[left].Value, priority, origin));
        }

        /// <summary>
        /// Uses the same side mapping over style keywords. For "solid dashed", top and bottom get
        /// solid, and right and left get dashed.
        /// </summary>
        private static void ExpandBorderStyle(ArrayList list,
                                              string value,
                                              CssStyleSheetType origin,
                                              PropertyPriority priority)
        {
            Match m = borderStyleRegex.Match(value);
            var borderstylevalueCaptures = m.Groups["borderstylevalue"];

            int top, right, bottom, left;

            switch (borderstylevalueCaptures.Captures.Count)
            {
                case 1:
                    {
                        top = 0;
                        right = 0;
                        bottom = 0;
                        left = 0;
                    }
                    break;
                case 2:
                    {
                        top = 0;
                        left = 1;
                        right = 1;
                        bottom = 0;
                    }
                    break;
                case 3:
                    {
                        top = 0;
                        left = 1;
                        right = 1;
                        bottom = 2;
                    }
                    break;
                case 4:
                    {
                        top = 0;
                        left = 3;
                        right = 1;
                        bottom = 2;
                    }
                    break;
                default:
                    return;
            }

            list.Add(new CssDeclaration("border-top-style", borderstylevalueCaptures.Captures[top].Value, priority, origin));
            list.Add(new CssDeclaration("border-right-style", borderstylevalueCaptures.Captures[right].Value, priority, origin));
            list.Add(new CssDeclaration("border-bottom-style", borderstylevalueCaptures.Captures[bottom].Value, priority, origin));
            list.Add(new CssDeclaration("border-left-style", borderstylevalueCaptures.Captures[left].Value, priority, origin));
        }

        /// <summary>
        /// Applies one border value to all four sides. Each group's Value is its last capture, so
        /// "solid dashed" sets every side's style to dashed. A part missing from the value adds no
        /// declarations; nothing is reset to its initial value.
        /// </summary>
        private static void ExpandBorder(ArrayList list,
                                              string value,
                                              CssStyleSheetType origin,
                                              PropertyPriority priority)
        {
            // Uses a single leftmost match, so tokens after the first one the pattern rejects are
            // ignored.
            Match m = borderRegex.Match(value);

            // Style declarations come first, then width, then color, each in top, right, bottom,
            // left order.
            if (m.Groups["borderstylevalue"].Success)
            {
                list.Add(new CssDeclaration("border-top-style", m.Groups["borderstylevalue"].Value, priority, origin));
                list.Add(new CssDeclaration("border-right-style", m.Groups["borderstylevalue"].Value, priority, origin));
                list.Add(new CssDeclaration("border-bottom-style", m.Groups["borderstylevalue"].Value, priority, origin));
                list.Add(new CssDeclaration("border-left-style", m.Groups["borderstylevalue"].Value, priority, origin));
            }

            if (m.Groups["borderwidthvalue"].Success)
            {
                list.Add(new CssDeclaration("border-top-width", m.Groups["borderwidthvalue"].Value, priority, origin));
                list.Add(new CssDeclaration("border-right-width", m.Groups["borderwidthvalue"].Value, priority, origin));
                list.Add(new CssDeclaration("border-bottom-width", m.Groups["borderwidthvalue"].Value, priority, origin));
                list.Add(new CssDeclaration("border-left-width", m.Groups["borderwidthvalue"].Value, priority, origin));
            }

            if (m.Groups["bordercolorvalue"].Success)
            {
                list.Add(new CssDeclaration("border-top-color", m.Groups["bordercolorvalue"].Value, priority, origin));
                list.Add(new CssDeclaration("border-right-color", m.Groups["bordercolorvalue"].Value, priority, origin));
                list.Add(new CssDeclaration("border-bottom-color", m.Groups["bordercolorvalue"].Value, priority, origin));
                list.Add(new CssDeclaration("border-left-color", m.Groups["bordercolorvalue"].Value, priority, origin));
            }
        }

        /// <summary>
        /// Works like ExpandBorder but writes only the left side, with one declaration for each
        /// part present in the value.
        /// </summary>
        private static void ExpandBorderLeft(ArrayList list,
                                              string value,
                                              CssStyleSheetType origin,
                                              PropertyPriority priority)
        {
            Match m = borderRegex.Match(value);

            if (m.Groups["borderstylevalue"].Success)
            {
                list.Add(new CssDeclaration("border-left-style", m.Groups["borderstylevalue"].Value, priority, origin));
            }

            if (m.Groups["borderwidthvalue"].Success)
            {
                list.Add(new CssDeclaration("border-left-width", m.Groups["borderwidthvalue"].Value, priority, origin));
            }

            if (m.Groups["bordercolorvalue"].Success)
            {
                list.Add(new CssDeclaration("border-left-color", m.Groups["bordercolorvalue"].Value, priority, origin));
            }
        }

        /// <summary>
        /// Works like ExpandBorderLeft, for the right side.
        /// </summary>
        private static void ExpandBorderRight(ArrayList list,
                                              string value,
                                              CssStyleSheetType origin,
                                              PropertyPriority priority)
        {
            Match m = borderRegex.Match(value);

            if (m.Groups["borderstylevalue"].Success)
            {
                list.Add(new CssDeclaration("border-right-style", m.Groups["borderstylevalue"].Value, priority, origin));
            }

            if (m.Groups["borderwidthvalue"].Success)
            {
                list.Add(new CssDeclaration("border-right-width", m.Groups["borderwidthvalue"].Value, priority, origin));
            }

            if (m.Groups["bordercolorvalue"].Success)
            {
                list.Add(new CssDeclaration("border-right-color", m.Groups["bordercolorvalue"].Value, priority, origin));
            }
        }

        /// <summary>
        /// Works like ExpandBorderLeft, for the top side.
        /// </summary>
        private static void ExpandBorderTop(ArrayList list,
                                              string value,
                                              CssStyleSheetType origin,
                                              PropertyPriority priority)
        {
            Match m = borderRegex.Match(value);

            if (m.Groups["borderstylevalue"].Success)
            {
                list.Add(new CssDeclaration("border-top-style", m.Groups["borderstylevalue"].Value, priority, origin));
            }

            if (m.Groups["borderwidthvalue"].Success)
            {
                list.Add(new CssDeclaration("border-top-width", m.Groups["borderwidthvalue"].Value, priority, origin));
            }

            if (m.Groups["bordercolorvalue"].Success)
            {
                list.Add(new CssDeclaration("border-top-color", m.Groups["bordercolorvalue"].Value, priority, origin));
            }
        }

        /// <summary>
        /// Works like ExpandBorderLeft, for the bottom side.
        /// </summary>
        private static void ExpandBorderBottom(ArrayList list,
                                              string value,
                                              CssStyleSheetType origin,
                                              PropertyPriority priority)
        {
            Match m = borderRegex.Match(value);

            if (m.Groups["borderstylevalue"].Success)
            {
                list.Add(new CssDeclaration("border-bottom-style", m.Groups["borderstylevalue"].Value, priority, origin));
            }

            if (m.Groups["borderwidthvalue"].Success)
            {
                list.Add(new CssDeclaration("border-bottom-width", m.Groups["borderwidthvalue"].Value, priority, origin));
            }

            if (m.Groups["bordercolorvalue"].Success)
            {
                list.Add(new CssDeclaration("border-bottom-color", m.Groups["bordercolorvalue"].Value, priority, origin));
            }
        }

        /// <summary>
        /// Emits longhands in a fixed order (style, weight, variant, size, line-height, family),
        /// whatever their order in the value. Each of the first five gets its last capture. For
        /// "italic bold large serif" the result is font-style italic, font-weight bold, font-size
        /// large and font-family serif.
        /// </summary>
        private static void ExpandFont(ArrayList list,
                                              string value,
                                              CssStyleSheetType origin,
                                              PropertyPriority priority)
        {
            Match m = fontRegex.Match(value);

            if (m.Groups["fontstylevalue"].Success)
            {
                list.Add(new CssDeclaration("font-style", m.Groups["fontstylevalue"].Value, priority, origin));
            }

            if (m.Groups["fontweightvalue"].Success)
            {
                list.Add(new CssDeclaration("font-weight", m.Groups["fontweightvalue"].Value, priority, origin));
            }

            if (m.Groups["fontvariantvalue"].Success)
            {
                list.Add(new CssDeclaration("font-variant", m.Groups["fontvariantvalue"].Value, priority, origin));
            }

            if (m.Groups["fontsizevalue"].Success)
            {
                list.Add(new CssDeclaration("font-size", m.Groups["fontsizevalue"].Value, priority, origin));
            }

            // line-height is only captured right after a size followed by "/", so it never appears
            // without a font-size declaration.
            if (m.Groups["lineheightvalue"].Success)
            {
                list.Add(new CssDeclaration("line-height", m.Groups["lineheightvalue"].Value, priority, origin));
            }

            // Each capture becomes its own font-family declaration, in input order. An unquoted
            // "my font" gives two declarations, "my" and "font". A comma list such as "a, b" stays
            // one capture, because the pattern absorbs the comma continuation.
            if (m.Groups["fontfamilyvalue"].Success)
            {
                foreach (Capture family in m.Groups["fontfamilyvalue"].Captures)
                {
                    list.Add(new CssDeclaration("font-family", family.Value, priority, origin));
                }
            }
        }

        /// <summary>
        /// Maps tokens to background longhands; background-position is never produced here. A value
        /// holding both a hex or functional color and a named color yields two background-color
        /// declarations, with the first group's value added first.
        /// </summary>
        private static void ExpandBackground(ArrayList list,
                                              string value,
                                              CssStyleSheetType origin,
                                              PropertyPriority priority)
        {
            Match m = backgroundRegex.Match(value);

            if (m.Groups["backgroundcolorvalue"].Success)
            {
                list.Add(new CssDeclaration("background-color", m.Groups["backgroundcolorvalue"].Value, priority, origin));
            }

            // Named colors come from their own group, separate from the hex and functional forms
            // above.
            if (m.Groups["colorIdent"].Success)
            {
                list.Add(new CssDeclaration("background-color", m.Groups["colorIdent"].Value, priority, origin));
            }

            if (m.Groups["backgroundimagevalue"].Success)
            {
                list.Add(new CssDeclaration("background-image", m.Groups["backgroundimagevalue"].Value, priority, origin));
            }

            if (m.Groups["backgroundrepeatvalue"].Success)
            {
                list.Add(new CssDeclaration("background-repeat", m.Groups["backgroundrepeatvalue"].Value, priority, origin));
            }

            if (m.Groups["backgroundattachmentvalue"].Success)
            {
                list.Add(new CssDeclaration("background-attachment", m.Groups["backgroundattachmentvalue"].Value, priority, origin));
            }
        }

        /// <summary>
        /// Type, position and image each get their last capture. For "square inside",
        /// list-style-type gets square and list-style-position gets inside.
        /// </summary>
        private static void ExpandListStyle(ArrayList list,
                                              string value,
                                              CssStyleSheetType origin,
                                              PropertyPriority priority)
        {
            Match m = listStyleRegex.Match(value);

            if (m.Groups["listtypevalue"].Success)
            {
                list.Add(new CssDeclaration("list-style-type", m.Groups["listtypevalue"].Value, priority, origin));
            }

            if (m.Groups["listpositionvalue"].Success)
            {
                list.Add(new CssDeclaration("list-style-position", m.Groups["listpositionvalue"].Value, priority, origin));
            }

            if (m.Groups["listimagevalue"].Success)
            {
                list.Add(new CssDeclaration("list-style-image", m.Groups["listimagevalue"].Value, priority, origin));
            }
        }

        /// <summary>
        /// An explicit static constructor, even an empty one, stops the compiler from marking the
        /// type beforefieldinit. The static pattern and Regex fields are therefore initialized, in
        /// source order, on first access to the type.
        /// </summary>
        static CssPropertyRegistry()
        {

        }

        /// <summary>
        /// Builds the color alternation once and caches it: rgb( up to the first ')', then every
        /// entry of CssColorNames.Names joined by '|', then six- or three-digit hex. Callers add
        /// the leading ^. For names a and b, the result is
        /// (((rgb)\(([^\)]+)\))|(a|b)|(\#[A-Fa-f0-9]{6})|(\#[A-Fa-f0-9]{3})).
        /// </summary>
        private static string GetColorPattern()
        {
            // The empty-string test also serves as the not-yet-built flag. The built string always
            // starts with "(((", so it is never empty and is computed only once.
            if (!string.IsNullOrEmpty(colorPatternCache))
            {
                return colorPatternCache;
            }

            string colorStrings = "(((rgb)\\(([^\\)]+)\\))|(";

            bool firstColor = true;
            // The first name is added without a leading bar, so the group does not begin with an
            // empty alternative. If Names has no entries, the group is "()", which matches the
            // empty string.
            foreach (string name in CssColorNames.Names)
            {
                if (firstColor)
                {
                    firstColor = false;
                    colorStrings += name;
                }
                else
                {
                    colorStrings += "|" + name;
                }
            }
            colorStrings += ")|(\\#[A-Fa-f0-9]{6})|(\\#[A-Fa-f0-9]{3}))";

            // Assigns the cache and returns the same string in one expression.
            return colorPatternCache = colorStrings;
        }

        #endregion Internal Static Methods
    }

    #endregion CssPropertyRegistry
}
