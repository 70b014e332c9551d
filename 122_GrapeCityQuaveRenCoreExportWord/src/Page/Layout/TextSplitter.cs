/*
 * Splits text into Word runs by script class, so each run carries a font hint that picks the East
 * Asian, complex-script or default font slot. A static table classifies each UTF-16 code unit.
 * SplitString groups the text into segments of one class, where ASCII characters join the segment
 * they sit beside. SplitOoxmlText turns each segment into a Run with its own copy of the run
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Core.Export.Word.Utils;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using Text = DocumentFormat.OpenXml.Wordprocessing.Text;
    internal static class TextSplitter
    {
        private static CharType[] CharTypesMap;

        static TextSplitter()
        {
            // Any code unit not covered by a range below keeps the enum's default value.
            CharTypesMap = new CharType[0xFFFF];

            // ASCII
            for (ushort c = 0x0000; c <= 0x007F; c++)
                CharTypesMap[c] = CharType.ASCII;

            // Arabic and Syriac
            for (ushort c = 0x0600; c <= 0x074F; c++)
                CharTypesMap[c] = CharType.ComplexScript;

            // Thaana
            for (ushort c = 0x0780; c <= 0x07BF; c++)
                CharTypesMap[c] = CharType.ComplexScript;

            // Indic, Southeast Asian and Georgian scripts
            for (ushort c = 0x0900; c <= 0x10FF; c++)
                CharTypesMap[c] = CharType.ComplexScript;

            // Hangul Jamo
            for (ushort c = 0x1100; c <= 0x11FF; c++)
                CharTypesMap[c] = CharType.EastAsian;

            // Hiragana, Katakana, Bopomofo and Hangul Compatibility Jamo
            for (ushort c = 0x3040; c <= 0x318F; c++)
                CharTypesMap[c] = CharType.EastAsian;

            // Bopomofo Extended
            for (ushort c = 0x31A0; c <= 0x31BF; c++)
                CharTypesMap[c] = CharType.EastAsian;

            // Katakana Phonetic Extensions
            for (ushort c = 0x31F0; c <= 0x31FF; c++)
                CharTypesMap[c] = CharType.EastAsian;

            // CJK Unified Ideographs Extension A
            for (ushort c = 0x3400; c <= 0x4DBF; c++)
                CharTypesMap[c] = CharType.EastAsian;

            // CJK Unified Ideographs
            for (ushort c = 0x4E00; c <= 0x9FFF; c++)
                CharTypesMap[c] = CharType.EastAsian;

            // Hangul Syllables
            for (ushort c = 0xAC00; c <= 0xD7AF; c++)
                CharTypesMap[c] = CharType.EastAsian;

            // CJK Compatibility Ideographs 
            for (ushort c = 0xF900; c <= 0xFAFF; c++)
                CharTypesMap[c] = CharType.EastAsian;

            // Surrogates
            for (ushort c = 0xD800; c <= 0xDBFF; c++)
                CharTypesMap[c] = CharType.EastAsian;

            // Private Use Area
            for (ushort c = 0xE000; c <= 0xF8FF; c++)
                CharTypesMap[c] = CharType.EastAsian;
        }

        public static IEnumerable<Run> SplitOoxmlText(this string text, RunProperties props, bool preserveSpace = false)
        {
            // Without RunFonts there is no slot to hint, so the text becomes a single run. Space
            // is preserved when the flag is set or the text starts or ends with whitespace,
            // because otherwise XML whitespace handling would drop those edge spaces.
            if (props.RunFonts == null)
                return new[] {new Run(new Text(text) {Space = preserveSpace || (!string.IsNullOrEmpty(text) && (char.IsWhiteSpace(text[0]) || char.IsWhiteSpace(text[text.Length - 1]))) ? new EnumValue<SpaceProcessingModeValues>(SpaceProcessingModeValues.Preserve) : null}) {RunProperties = (RunProperties) props.Clone()}};
            return SplitString(text).Select(item => {
                var rtext = item.Key;
                var wtext = new Text(rtext);
                if (preserveSpace || (!string.IsNullOrEmpty(rtext) && (char.IsWhiteSpace(rtext[0]) || char.IsWhiteSpace(rtext[rtext.Length - 1]))))
                    wtext.Space = SpaceProcessingModeValues.Preserve;

                var charType = item.Value;
                // Each run gets its own clone, so setting the hint never changes the caller's
                // props or the other runs; the clone's RunFonts is non-null because the check
                // above returned early otherwise.
                var runProp = (RunProperties)props.Clone();
                var fonts = runProp.RunFonts;
                fonts.Hint = charType == CharType.EastAsian ? FontTypeHintValues.EastAsia :
                             charType == CharType.ComplexScript ? FontTypeHintValues.ComplexScript :
                             FontTypeHintValues.Default;
                return new Run(new OpenXmlElement[] { wtext }) { RunProperties = runProp };
            }); ;
        }

        /// <summary>
        /// Returns consecutive segments with their class, and the segments joined give back the
        /// input. Empty or null input gives a single empty segment of class None.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, CharType>> SplitString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                yield return new KeyValuePair<string, CharType>(string.Empty, CharType.None);
                yield break;
            }

            char chr = text[0];
            // A leading high surrogate with a following unit starts the scan two units in, so the
            // pair stays together.
            var unknown = chr >= 0xD800 && chr <= 0xDBFF && text.Length > 1;
            CharType type = CharTypesMap[chr];
            int start = unknown ? 2 : 1;
            for (; start < text.Length; start += unknown ? 2 : 1)
            {
                chr = text[start];
                unknown = chr >= 0xD800 && chr <= 0xDBFF;
                CharType charType = unknown ? CharType.EastAsian : CharTypesMap[chr];
                // Leading ASCII takes on the class of the first non-ASCII character without a
                // split; for example "ab" followed by a CJK ideograph is one EastAsian segment.
                if (type == CharType.ASCII && charType != CharType.ASCII)
                {
                    type = charType;
                    continue;
                }

                // ASCII inside a non-ASCII segment stays in it; this charType assignment has no
                // effect because of the continue.
                if (type != CharType.ASCII && charType == CharType.ASCII)
                {
                    charType = type;
                    continue;
                }

                if (charType == CharType.ASCII || type == charType)
                    continue;

                // For example, an Arabic letter, a space and then a CJK ideograph give the letter
                // plus space as ComplexScript, then the ideograph starts a new EastAsian segment.
                yield return new KeyValuePair<string, CharType>(text.Substring(0, start), type);
                text = text.Substring(start);
                // Setting start to 0 means the loop increment moves past the character that was
                // just classified, by two units if it was a high surrogate.
                start = 0;
                type = charType;
            }

            if (text.Length > 0)
                yield return new KeyValuePair<string, CharType>(text, type);
        }
    }
}
