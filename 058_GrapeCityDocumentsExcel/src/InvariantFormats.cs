using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The culture settings a workbook formats, parses and compares with: the .NET culture, its
    /// number and text conventions, the built-in number format table with this culture's date and
    /// time codes, and the East Asian flags that the parsers and text functions test. The static
    /// members give the invariant settings that file formats use (e for formulas stored in files,
    /// Culture/Provider for writing numbers).
    /// </summary>
    internal sealed class InvariantFormats : IFormatProvider
    {
        /// <summary>
        /// Language code ids, numbered as the Windows LCIDs (a TextInfo's LCID is cast to this enum).
        /// </summary>
        internal enum LanguageCodeId
        {
            Invariant = 127,
            en_US = 1033,
            en_GB = 2057,
            en_AU = 3081,
            ja_JP = 1041,
            ko_KR = 1042,
            zh_CN = 2052,
            zh_TW = 1028,
            zh_HK = 3076,
            zh_MO = 5124,
        }

        /// <summary>
        /// Indexes into the built-in format table (ci) of the culture-dependent date and time codes:
        /// the table holds format id n at index n - 1.
        /// </summary>
        internal enum SpecialNumberFormatId
        {
            ShortDateFormat = 13,
            LongTime12HoursFormat = 18,
            LongTime24HoursFormat = 20,
        }

        /// <summary>The invariant culture, for writing and reading numbers in files.</summary>
        public static readonly CultureInfo Culture = CultureInfo.InvariantCulture;
        public static readonly CultureInfo Provider = CultureInfo.InvariantCulture;
        public static readonly CultureInfo Instance = CultureInfo.InvariantCulture;
        public static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        public static readonly CultureInfo DefaultFormatProvider = CultureInfo.InvariantCulture;
        public static readonly NumberFormatInfo NumberFormat = NumberFormatInfo.InvariantInfo;

        private static readonly ConcurrentDictionary<string, InvariantFormats> cache = new ConcurrentDictionary<string, InvariantFormats>();

        private static readonly IReadOnlyDictionary<string, string> noNames = new Dictionary<string, string>();

        /// <summary>The invariant settings: formulas and values as files store them.</summary>
        public static readonly InvariantFormats e = new InvariantFormats(CultureInfo.InvariantCulture);

        /// <summary>The settings of a workbook created without a culture (en-US).</summary>
        public static readonly InvariantFormats f = b("en-US");

        private readonly CultureInfo culture;
        private readonly LanguageCodeId languageCode;
        private readonly string[] builtInFormats;

        private InvariantFormats(CultureInfo culture)
        {
            this.culture = culture;
            this.languageCode = (LanguageCodeId)culture.TextInfo.LCID;
            this.i = new NumberFormatProvider2(culture.NumberFormat);
            this.j = CultureTextInfo.For(culture.TextInfo);
            this.h = culture.CompareInfo;
            string lang = culture.TwoLetterISOLanguageName;
            bool eastAsian = lang == "ja" || lang == "zh" || lang == "ko";
            this.cd = eastAsian;
            this.cb = eastAsian;
            this.cg = eastAsian;
            this.cf = ScriptOf(culture);
            this.m = noNames;
            this.n = noNames;
            this.builtInFormats = BuildFormats(culture);
        }

        /// <summary>Settings for a culture name; equal names share one instance.</summary>
        public static InvariantFormats b(string name)
        {
            return cache.GetOrAdd(name ?? string.Empty, key => new InvariantFormats(CultureInfo.GetCultureInfo(key)));
        }

        /// <summary>Settings for a culture; the invariant culture gives e.</summary>
        public static InvariantFormats FromCulture(CultureInfo culture)
        {
            if (culture == null || culture.Equals(CultureInfo.InvariantCulture))
                return e;
            return b(culture.Name);
        }

        public static InvariantFormats ForCulture(CultureInfo culture) => FromCulture(culture);

        public static InvariantFormats d(CultureInfo culture) => FromCulture(culture);

        /// <summary>Number conventions (decimal and group separators, currency).</summary>
        public NumberFormatProvider2 i { get; }

        public NumberFormatProvider2 FormatProvider => this.i;

        /// <summary>Text conventions (list separator, casing, character widths).</summary>
        public CultureTextInfo j { get; }

        /// <summary>The culture's string comparison.</summary>
        public CompareInfo h { get; }

        public CompareInfo Comparer => this.h;

        /// <summary>The .NET culture.</summary>
        public CultureInfo cc => this.culture;

        /// <summary>Formats and parses with the .NET culture, where a format provider is taken.</summary>
        public object GetFormat(Type formatType) => this.culture.GetFormat(formatType);

        public string Name => this.culture.Name;

        /// <summary>The culture name, as the parsers compare it ("ja-JP").</summary>
        public string k => this.culture.Name;

        /// <summary>The two-letter language name ("zh", "ja").</summary>
        public string l => this.culture.TwoLetterISOLanguageName;

        public bool IsInvariant => this.culture.Equals(CultureInfo.InvariantCulture);

        public LanguageCodeId ce => this.languageCode;

        public LanguageCodeId LanguageCode => this.languageCode;

        /// <summary>East Asian date order: the year comes first and month/day read as in CJK locales.</summary>
        public bool cd { get; }

        /// <summary>Full-width and half-width forms count as the same character (CJK locales).</summary>
        public bool cb { get; }

        /// <summary>East Asian fonts are preferred for this culture's text.</summary>
        public bool cg { get; }

        /// <summary>The script tag of this culture's supplemental theme fonts ("Jpan", "Hans").</summary>
        public string cf { get; }

        /// <summary>Whether function names are written in this culture's own language.</summary>
        public bool o => this.m.Count > 0;

        /// <summary>Function names from invariant to local text.</summary>
        public IReadOnlyDictionary<string, string> m { get; }

        /// <summary>Function names from local to invariant text.</summary>
        public IReadOnlyDictionary<string, string> n { get; }

        /// <summary>The built-in number formats: format id n stands at index n - 1.</summary>
        public string[] ci => this.builtInFormats;

        public string[] FormatCodes => this.builtInFormats;

        public string[] BuiltInFormats => this.builtInFormats;

        public string[] Items => this.builtInFormats;

        private static string ScriptOf(CultureInfo culture)
        {
            switch (culture.Name)
            {
                case "ja-JP": return "Jpan";
                case "ko-KR": return "Hang";
                case "zh-CN":
                case "zh-SG": return "Hans";
                case "zh-TW":
                case "zh-HK":
                case "zh-MO": return "Hant";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// The built-in format table (ids 1 to 49) of the file format, with the short date of id 14
        /// and the date-time of id 22 taken from the culture's short date pattern; ids 23 to 36, which
        /// this culture does not define, read as General.
        /// </summary>
        private static string[] BuildFormats(CultureInfo culture)
        {
            string[] formats = new string[49];
            formats[0] = "0";
            formats[1] = "0.00";
            formats[2] = "#,##0";
            formats[3] = "#,##0.00";
            formats[4] = "$#,##0_);($#,##0)";
            formats[5] = "$#,##0_);[Red]($#,##0)";
            formats[6] = "$#,##0.00_);($#,##0.00)";
            formats[7] = "$#,##0.00_);[Red]($#,##0.00)";
            formats[8] = "0%";
            formats[9] = "0.00%";
            formats[10] = "0.00E+00";
            formats[11] = "# ?/?";
            formats[12] = "# ??/??";
            string shortDate = "m/d/yyyy";
            if (!culture.Equals(CultureInfo.InvariantCulture) && culture.Name != "en-US")
                shortDate = culture.DateTimeFormat.ShortDatePattern.Replace("M", "m");
            formats[13] = shortDate;
            formats[14] = "d-mmm-yy";
            formats[15] = "d-mmm";
            formats[16] = "mmm-yy";
            formats[17] = "h:mm AM/PM";
            formats[18] = "h:mm:ss AM/PM";
            formats[19] = "h:mm";
            formats[20] = "h:mm:ss";
            formats[21] = shortDate + " h:mm";
            for (int i = 22; i < 36; i++)
                formats[i] = "General";
            formats[36] = "#,##0_);(#,##0)";
            formats[37] = "#,##0_);[Red](#,##0)";
            formats[38] = "#,##0.00_);(#,##0.00)";
            formats[39] = "#,##0.00_);[Red](#,##0.00)";
            formats[40] = "_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)";
            formats[41] = "_($* #,##0_);_($* (#,##0);_($* \"-\"_);_(@_)";
            formats[42] = "_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)";
            formats[43] = "_($* #,##0.00_);_($* (#,##0.00);_($* \"-\"??_);_(@_)";
            formats[44] = "mm:ss";
            formats[45] = "[h]:mm:ss";
            formats[46] = "mm:ss.0";
            formats[47] = "##0.0E+0";
            formats[48] = "@";
            return formats;
        }
    }
}
