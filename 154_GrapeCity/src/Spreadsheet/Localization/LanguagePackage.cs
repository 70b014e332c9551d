using System;
using System.Globalization;
using System.Text;

namespace GrapeCity.Spreadsheet.Localization
{
    using CalcError = GrapeCity.CalcEngine.CalcError;
    using EvaluationContext = GrapeCity.CalcEngine.EvaluationContext;
    using FormulaEngine = GrapeCity.CalcEngine.FormulaEngine;
    using Function = GrapeCity.CalcEngine.Function;
    using StructuredItemSpecifiers = GrapeCity.CalcEngine.StructuredItemSpecifiers;

    /// <summary>
    /// The language of a workbook set: the texts shown for errors, booleans, built-in styles and
    /// objects, and the names the formula engine reads and writes. Two packages are held, English
    /// and Japanese; both use the English function, argument and error names, so every name maps
    /// to itself. Texts no package holds are null (callers then ask the localizer) or the key
    /// asked for.
    /// </summary>
    public partial class LanguagePackage : GrapeCity.CalcEngine._ICalcEngineLanguagePackage
    {
        /// <summary>
        /// Objects a cell can show in place of a value; their display text names them.
        /// </summary>
        internal enum ObjectType
        {
            LocalImage,
            WebImage,
        }

        /// <summary>
        /// The names of the built-in cell styles, indexed by built-in style id (ECMA-376 Part 1,
        /// 18.8.7).
        /// </summary>
        internal static readonly string[] DefaultBuiltInStyleNames =
        {
            "Normal", "RowLevel_1", "ColLevel_1", "Comma", "Currency", "Percent", "Comma [0]", "Currency [0]",
            "Hyperlink", "Followed Hyperlink", "Note", "Warning Text", "Emphasis 1", "Emphasis 2", "Emphasis 3",
            "Title", "Heading 1", "Heading 2", "Heading 3", "Heading 4", "Input", "Output", "Calculation",
            "Check Cell", "Linked Cell", "Total", "Good", "Bad", "Neutral",
            "Accent1", "20% - Accent1", "40% - Accent1", "60% - Accent1",
            "Accent2", "20% - Accent2", "40% - Accent2", "60% - Accent2",
            "Accent3", "20% - Accent3", "40% - Accent3", "60% - Accent3",
            "Accent4", "20% - Accent4", "40% - Accent4", "60% - Accent4",
            "Accent5", "20% - Accent5", "40% - Accent5", "60% - Accent5",
            "Accent6", "20% - Accent6", "40% - Accent6", "60% - Accent6",
            "Explanatory Text",
        };

        public static readonly LanguagePackage English = new LanguagePackage(false, 1252, DefaultBuiltInStyleNames);

        public static readonly LanguagePackage Japanese = new LanguagePackage(true, 932, null);

        public static readonly LanguagePackage Korean = new LanguagePackage(false, 949, null);

        public static readonly LanguagePackage Chinese = new LanguagePackage(false, 936, null);

        private readonly bool _isJapanese;
        private readonly int _codePage;
        internal readonly string _trueAlias = "TRUE";
        internal readonly string _falseAlias = "FALSE";

        private LanguagePackage(bool isJapanese, int codePage, string[] builtInStyleNames)
        {
            _isJapanese = isJapanese;
            _codePage = codePage;
            BuiltInStyleNames = builtInStyleNames;
        }

        /// <summary>
        /// The package of the culture's language, or null when none is held for it.
        /// </summary>
        public static LanguagePackage FromCulture(CultureInfo culture)
        {
            if (culture == null)
            {
                return null;
            }
            switch (culture.TwoLetterISOLanguageName)
            {
                case "en":
                    return English;
                case "ja":
                    return Japanese;
                default:
                    return null;
            }
        }

        public bool IsJapanese => _isJapanese;

        /// <summary>The package's language name ("English", "Japanese", "Korean", "Chinese").</summary>
        public string Name => this == Japanese ? "Japanese" : this == Korean ? "Korean" : this == Chinese ? "Chinese" : "English";

        /// <summary>
        /// Chinese, Japanese or Korean text layout (line breaking) applies.
        /// </summary>
        internal bool IsCJK() => _isJapanese || this == Korean || this == Chinese;

        /// <summary>
        /// Localized built-in style names by built-in id; null when the package has none of its
        /// own, and the default names are used.
        /// </summary>
        internal string[] BuiltInStyleNames { get; }

        internal string TableNamePrefix => null;

        internal string TableColumnNamePrefix => null;

        internal string TableTotalsRowLabel => null;

        internal string GetErrorText(CalcError error) => FormulaEngine.UnparseError(error);

        /// <summary>
        /// No object texts are held: the text is the object type's name.
        /// </summary>
        internal string GetDisplayText(Enum objectType) => objectType.ToString();

        internal string GetThemeName(string name) => name;

        internal string GetThemeColorSchemeName(string name) => name;

        internal void GetDayFormatChars(out char normalChar, out char tenderedChar)
        {
            normalChar = 'd';
            tenderedChar = 'D';
        }

        internal void GetYearFormatChars(out char normalChar, out char tenderedChar)
        {
            normalChar = 'y';
            tenderedChar = 'Y';
        }

        public string GetName(Function function) => function.Name;

        public string GetArgument(Function function, string localizedParam) => localizedParam;

        /// <summary>
        /// Function names are the English ones: no localized name stands for a built-in function.
        /// </summary>
        int GrapeCity.CalcEngine._ICalcEngineLanguagePackage.GetBuiltinFunction(string name) => -1;

        /// <summary>
        /// The item specifier's name without its '#', as "This Row".
        /// </summary>
        public string GetName(StructuredItemSpecifiers itemSpecifiers)
        {
            switch (itemSpecifiers)
            {
                case StructuredItemSpecifiers.All: return "All";
                case StructuredItemSpecifiers.Data: return "Data";
                case StructuredItemSpecifiers.Headers: return "Headers";
                case StructuredItemSpecifiers.Totals: return "Totals";
                case StructuredItemSpecifiers.ThisRow: return "This Row";
                case StructuredItemSpecifiers.RowHeaders: return "RowHeaders";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// CODE: the character's code in the package's code page (a double-byte character gives
        /// lead byte * 256 + trail byte).
        /// </summary>
        int GrapeCity.CalcEngine._ICalcEngineLanguagePackage.Code(EvaluationContext context, char c)
        {
            byte[] bytes = Encoding.GetEncoding(_codePage).GetBytes(new[] { c });
            return bytes.Length == 1 ? bytes[0] : bytes[0] << 8 | bytes[1];
        }

        /// <summary>
        /// CHAR: the character of a code in the package's code page; a code outside 1..255 (outside
        /// 1..65535 for a double-byte code page) is a #VALUE! error.
        /// </summary>
        string GrapeCity.CalcEngine._ICalcEngineLanguagePackage.Char(EvaluationContext context, int code)
        {
            if (code < 1 || code > (_isJapanese ? 65535 : 255))
            {
                context.Error = CalcError.Value;
                return null;
            }
            byte[] bytes = code <= 255 ? new[] { (byte)code } : new[] { (byte)(code >> 8), (byte)code };
            return Encoding.GetEncoding(_codePage).GetString(bytes);
        }

        /// <summary>
        /// The package's TRUE/FALSE aliases, in any case.
        /// </summary>
        bool GrapeCity.CalcEngine._ICalcEngineLanguagePackage.TryGetBoolean(string text, out bool value)
        {
            value = string.Equals(text, _trueAlias, StringComparison.OrdinalIgnoreCase);
            return value || string.Equals(text, _falseAlias, StringComparison.OrdinalIgnoreCase);
        }
    }
}
