using System;
using System.Globalization;
using GrapeCity.CalcEngine;

namespace GrapeCity.Core
{
    /// <summary>
    /// One side (a:majorFont or a:minorFont) of a theme's font scheme: the latin, east Asian and complex script
    /// typefaces and the per-script supplemental fonts (a:font script/typeface).
    /// </summary>
    public class ThemeFonts
    {
        internal DynamicArray<SupplementalFont> _a;
        internal TextFont _b;   // cs
        internal TextFont _c;   // ea
        internal TextFont _d;   // latin

        /// <param name="builtIn">Passed by the readers (false); kept, it changes nothing here.</param>
        /// <param name="latinTypeface">The latin typeface until the file gives one.</param>
        internal ThemeFonts(bool builtIn, string latinTypeface)
        {
            _a = new DynamicArray<SupplementalFont>(0);
            _d.TypefaceName = latinTypeface;
            _b.CharSetCode = _c.CharSetCode = _d.CharSetCode = GrapeCity.Spreadsheet.CharacterSet.Default;
        }

        internal ThemeFonts(string latin, string eastAsian, string complexScript, string[] scriptTypefaces) : this(false, latin)
        {
            _c.TypefaceName = eastAsian;
            _b.TypefaceName = complexScript;
            if (scriptTypefaces != null)
                for (int i = 0; i + 1 < scriptTypefaces.Length; i += 2)
                    _a.Add(new SupplementalFont { _script = scriptTypefaces[i], _typeface = scriptTypefaces[i + 1] });
        }

        /// <summary>The typeface for <paramref name="culture"/>: its script's supplemental font, else the latin one.</summary>
        public TextFont GetFont(CultureInfo culture)
        {
            string script = GetScript(culture);
            if (script != null)
            {
                for (int i = 0; i < _a._size; i++)
                {
                    if (string.Equals(_a._innerArray[i]._script, script, StringComparison.Ordinal) && !string.IsNullOrEmpty(_a._innerArray[i]._typeface))
                        return new TextFont { TypefaceName = _a._innerArray[i]._typeface, CharSetCode = GrapeCity.Spreadsheet.CharacterSet.Default };
                }
            }
            return _d;
        }

        /// <summary>
        /// As <see cref="GetFont"/>, telling whether the culture's script has a typeface of its own
        /// (true) or the latin one was given (false), so the caller can try another culture. The
        /// format is not read: no caller shows what it would change.
        /// </summary>
        internal bool TryGetScriptFont(CultureInfo culture, GrapeCity.Drawing.TextFormat format, out TextFont font)
        {
            string script = GetScript(culture);
            if (script != null)
            {
                for (int i = 0; i < _a._size; i++)
                {
                    if (string.Equals(_a._innerArray[i]._script, script, StringComparison.Ordinal) && !string.IsNullOrEmpty(_a._innerArray[i]._typeface))
                    {
                        font = new TextFont { TypefaceName = _a._innerArray[i]._typeface, CharSetCode = GrapeCity.Spreadsheet.CharacterSet.Default };
                        return true;
                    }
                }
            }
            font = _d;
            return false;
        }

        /// <summary>The latin typeface, which the scheme gives where a script has none of its own.</summary>
        public string DefaultFont => _d.TypefaceName;

        /// <summary>
        /// Sets the typeface <see cref="GetFont"/> gives for the workbook's culture: its script's supplemental font
        /// where the scheme has one, else the latin one.
        /// </summary>
        public void SetFont(GrapeCity.Spreadsheet.IWorkbook workbook, string typeface)
        {
            string script = GetScript(workbook.WorkbookSet.Culture);
            if (script != null)
            {
                for (int i = 0; i < _a._size; i++)
                {
                    if (string.Equals(_a._innerArray[i]._script, script, StringComparison.Ordinal) && !string.IsNullOrEmpty(_a._innerArray[i]._typeface))
                    {
                        _a._innerArray[i]._typeface = typeface;
                        return;
                    }
                }
            }
            _d.TypefaceName = typeface;
        }

        /// <summary>The OOXML script tag of a culture's writing system (null for latin-script cultures).</summary>
        private static string GetScript(CultureInfo culture)
        {
            if (culture == null)
                return null;
            switch (culture.TwoLetterISOLanguageName)
            {
                case "ja": return "Jpan";
                case "ko": return "Hang";
                case "zh":
                    var name = culture.Name;
                    return name.EndsWith("TW", StringComparison.Ordinal) || name.EndsWith("HK", StringComparison.Ordinal)
                        || name.EndsWith("MO", StringComparison.Ordinal) || name.Contains("Hant") ? "Hant" : "Hans";
                case "ar": return "Arab";
                case "he": return "Hebr";
                case "th": return "Thai";
                case "vi": return "Viet";
                default: return null;
            }
        }

        internal ThemeFonts Clone()
        {
            var copy = (ThemeFonts)MemberwiseClone();
            copy._a = new DynamicArray<SupplementalFont>(0);
            for (int i = 0; i < _a._size; i++)
                copy._a.Add(_a._innerArray[i]);
            return copy;
        }
    }

    /// <summary>A theme's font scheme (a:fontScheme): its name and the major (headings) and minor (body) fonts.</summary>
    public class ThemeFontScheme
    {

        public string Name;
        public ThemeFonts Major;
        public ThemeFonts Minor;

        public ThemeFontScheme()
        {
        }

        private static ThemeFontScheme[] _builtIn;

        /// <summary>The font schemes of the built-in themes, in Theme.p_b' order (built once, shared).</summary>
        internal static ThemeFontScheme[] p_a
            => _builtIn ?? (_builtIn = Array.ConvertAll(Theme.p_b, theme => theme.FontScheme));

        /// <summary>A scheme from the typefaces; each script list holds (script, typeface) pairs.</summary>
        internal static ThemeFontScheme Create(string name, string majorLatin, string majorEastAsian, string majorComplexScript, string[] majorScripts,
            string minorLatin, string minorEastAsian, string minorComplexScript, string[] minorScripts) =>
            new ThemeFontScheme
            {
                Name = name,
                Major = new ThemeFonts(majorLatin, majorEastAsian, majorComplexScript, majorScripts),
                Minor = new ThemeFonts(minorLatin, minorEastAsian, minorComplexScript, minorScripts),
            };

        public ThemeFontScheme Clone() => new ThemeFontScheme { Name = Name, Major = Major?.Clone(), Minor = Minor?.Clone() };

        /// <summary>
        /// Resolves a Major or Minor theme font with this scheme's typeface for the workbook's culture (the current
        /// culture without a workbook), as Theme.GetRenderFont does with the theme's; where this scheme has no typeface
        /// the font keeps its theme reference, for the workbook's theme to resolve.
        /// </summary>
        public void GetRenderFont(GrapeCity.Spreadsheet.IWorkbook workbook, ref GrapeCity.Spreadsheet.Font font)
        {
            ThemeFonts fonts = font._themeFont == GrapeCity.Spreadsheet.ThemeFont.Major ? Major
                : font._themeFont == GrapeCity.Spreadsheet.ThemeFont.Minor ? Minor : null;
            if (fonts == null)
                return;
            TextFont typeface = fonts.GetFont(workbook != null ? workbook.WorkbookSet.Culture : CultureInfo.CurrentCulture);
            if (string.IsNullOrEmpty(typeface.TypefaceName))
                return;
            font.Name = typeface.TypefaceName;
            font.CharSet = typeface.CharSet;
            font._themeFont = GrapeCity.Spreadsheet.ThemeFont.None;
        }
    }
}
