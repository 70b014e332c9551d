/*
 * Pairs one character string with its bidirectional class, looked up once at construction, and
 * with the embedding level and override in effect for it.
 */
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    internal struct CharType
    {
        public UnicodeClass UnicodeClass;
        public LevelOverride LevelOverride;

        public string Value;

        public CharType(string unicodeChar, LevelOverride levelOverride)
        {
            UnicodeClass = BiDiHelper.DetermineUnicodeClass(unicodeChar);
            Value = unicodeChar;
            LevelOverride = levelOverride;
        }
    }
}
