/*
 * Holds a font description as a value type: typeface name, fallback name, family byte and
 * character set. IsDefault is true only when the charset is Default, the family is zero and both
 * names are null or empty. The factory methods build placeholder typefaces for Latin, East Asian
 * and complex-script text, each in a major or minor form, and always use the Default charset.
 */
namespace GrapeCity.Core
{
    using System.ComponentModel;
    using GrapeCity.Spreadsheet;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct TextFont
    {
        /// <summary>
        /// The static constructor sets only the charset and leaves the other fields zero or null,
        /// so IsDefault returns true for this value.
        /// </summary>
        internal static TextFont DefaultFont;
        internal string TypefaceName;
        internal string FallbackName;
        internal byte FontFamily;
        internal CharacterSet CharSetCode;

        static TextFont()
        {
            DefaultFont.CharSetCode = CharacterSet.Default;
        }

        internal bool IsDefault() => 
            ((((this.CharSetCode == CharacterSet.Default) && (this.FontFamily == 0)) && string.IsNullOrEmpty(this.TypefaceName)) && string.IsNullOrEmpty(this.FallbackName));

        /// <summary>
        /// isMajor picks the "+mj" token over the "+mn" one, and the suffix marks the script.
        /// </summary>
        internal static TextFont CreateLatin(bool isMajor) => 
            new TextFont { 
                TypefaceName = isMajor ? "+mj-lt" : "+mn-lt",
                CharSetCode = CharacterSet.Default
            };

        internal static TextFont CreateEastAsian(bool isMajor) => 
            new TextFont { 
                TypefaceName = isMajor ? "+mj-ea" : "+mn-ea",
                CharSetCode = CharacterSet.Default
            };

        internal static TextFont CreateComplexScript(bool isMajor) => 
            new TextFont { 
                TypefaceName = isMajor ? "+mj-cs" : "+mn-cs",
                CharSetCode = CharacterSet.Default
            };

        public string Typeface =>
            this.TypefaceName;

        public CharacterSet CharSet =>
            this.CharSetCode;
    }
}
