/*
 * Builds furigana, the kana reading of Japanese text, as ordered lists of text/reading segments.
 * The reverse-lookup methods ask IFELanguageWrapper to turn text into candidate readings, in one
 * case after first trying a forward conversion of a wanted reading. The IME methods start from the
 * IME's committed composition result instead. Every path turns words into FuriganaSegment objects,
 * and FuriganaSegments joins them back into full text and full reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.Framework.Spread.InputMan.CellType.Input;
using GrapeCity.Win.Core;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Text.Filters;

namespace GrapeCity.Win.Views
{
    internal static class FuriganaHelper
    {
        /// <summary>
        /// Half-width and full-width spaces. IsSpace recognizes only these two, and ConvertString
        /// writes one or the other in place of any space.
        /// </summary>
        public const Char SBCS_SPACE = ' ';
        public const Char DBCS_SPACE = '　';
        /// <summary>
        /// Appended to the KataFilter format strings that ConvertString builds for each KanaMode.
        /// </summary>
        private static Char DBCS_J = 'Ｊ';
        private static Char DBCS_K = 'Ｋ';

        /// <summary>
        /// Uses only the single descriptor that GetReversionSentenceDescriptor returns. Returns
        /// null when the wrapper yields none, so callers must check.
        /// </summary>
        public static FuriganaSegments GetPreferredFuriganaSegments(string text)
        {
            IFELanguageWrapper if_lang = new IFELanguageWrapper();
            SentenceDescriptor sd = if_lang.GetReversionSentenceDescriptor(text);
            if (sd != null)
            {
                var segments = new FuriganaSegments();
                foreach (var word in sd.Words)
                {
                    // A word whose reading equals its output gets an empty reading.
                    // FuriganaSegment.Furigana then falls back to the word's own text.
                    segments.Add(new FuriganaSegment(word.InputString, word.OutputString == word.ReadingString ? string.Empty : word.ReadingString));
                }
                return segments;
            }
            return null;
        }

        /// <summary>
        /// Tries two routes in order. First it forward-converts preferredFurigana, and if any
        /// candidate's output is exactly text, it returns the whole text as one segment with that
        /// reading. Otherwise it reverse-converts text and uses the first candidate whose full
        /// reading equals preferredFurigana, or the first candidate when none does. Returns null
        /// when neither route produces anything.
        /// </summary>
        public static FuriganaSegments GetPreferredFuriganaSegments(string text, string preferredFurigana)
        {
            IFELanguageWrapper if_lang = new IFELanguageWrapper();

            IList<SentenceDescriptor> sdList = if_lang.GetConversionSentenceDescriptorList(preferredFurigana);
            if (sdList != null)
            {
                foreach (var sd in sdList)
                {
                    if (sd.OutputString == text)
                    {
                        var segments1 = new FuriganaSegments();
                        // The third argument sets FromIme to true for this one-segment result. The
                        // reverse route below builds its segments with FromIme false.
                        segments1.Add(new FuriganaSegment(text, preferredFurigana, true));
                        return segments1;
                    }
                }
            }
            IList<SentenceDescriptor> sdList2 = if_lang.GetReversionSentenceDescriptorList(text);
            if (sdList2 != null && sdList2.Count > 0)
            {
                SentenceDescriptor sd = sdList2[0];
                foreach (var sd2 in sdList2)
                {
                    if (sd2.ReadingString == preferredFurigana)
                    {
                        sd = sd2;
                        break;
                    }
                }

                var segments = new FuriganaSegments();
                foreach (var word in sd.Words)
                {
                    segments.Add(new FuriganaSegment(word.InputString, word.OutputString == word.ReadingString ? string.Empty : word.ReadingString));
                }
                return segments;
            }
            return null;
        }

        /// <summary>
        /// Works like the reverse route above, except that a candidate wins when its reading is a
        /// prefix of baseFurigana; for example, reading "とうきょう" matches "とうきょうと". baseFurigana must
        /// not be null. Every string starts with the empty string, so a candidate with an empty
        /// reading always matches.
        /// </summary>
        public static FuriganaSegments GetPrefixPreferredFuriganaSegments(string text, string baseFurigana)
        {
            IFELanguageWrapper if_lang = new IFELanguageWrapper();
            IList<SentenceDescriptor> sdList = if_lang.GetReversionSentenceDescriptorList(text);
            if (sdList != null && sdList.Count > 0)
            {
                SentenceDescriptor sd = sdList[0];
                foreach (var sd2 in sdList)
                {
                    if (baseFurigana.StartsWith(sd2.ReadingString))
                    {
                        sd = sd2;
                        break;
                    }
                }

                var segments = new FuriganaSegments();
                foreach (var word in sd.Words)
                {
                    segments.Add(new FuriganaSegment(word.InputString, word.OutputString == word.ReadingString ? string.Empty : word.ReadingString));
                }
                return segments;
            }
            return null;
        }

        /// <summary>
        /// Mirrors the prefix variant: the first candidate whose reading ends baseFurigana is used,
        /// otherwise the first candidate. Returns null when no candidates come back.
        /// </summary>
        public static FuriganaSegments GetSuffixPreferredFuriganaSegments(string text, string baseFurigana)
        {
            IFELanguageWrapper if_lang = new IFELanguageWrapper();
            IList<SentenceDescriptor> sdList = if_lang.GetReversionSentenceDescriptorList(text);
            if (sdList != null && sdList.Count > 0)
            {
                SentenceDescriptor sd = sdList[0];
                foreach (var sd2 in sdList)
                {
                    if (baseFurigana.EndsWith(sd2.ReadingString))
                    {
                        sd = sd2;
                        break;
                    }
                }

                var segments = new FuriganaSegments();
                foreach (var word in sd.Words)
                {
                    segments.Add(new FuriganaSegment(word.InputString, word.OutputString == word.ReadingString ? string.Empty : word.ReadingString));
                }
                return segments;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the IME's committed result as a SentenceDescriptor, so it can go through the
        /// same word-based code as IFELanguageWrapper results. Returns null unless the IME exists,
        /// is enabled and active, and has language LCID 0x0411, and unless it reports at least one
        /// result clause with the same number of reading clauses.
        /// </summary>
        public static SentenceDescriptor GetImeCurrentSentenceDescriptor(Ime ime)
        {
            if (ime != null && ime.Enable && ime.IsActive && ime.Language.Culture.LCID == 0x0411)
            {
                int resultClausesNum = ime.CompositionWindow.ResultClauses.Length;
                int resultReadingClausesNum = ime.CompositionWindow.ResultReadingClauses.Length;
                // Clauses are paired by index, so the counts must match; otherwise text and
                // reading would be misaligned.
                if (resultClausesNum > 0 && resultClausesNum == resultReadingClausesNum)
                {
                    string resultString = ime.CompositionWindow.ResultString;
                    string resultReadingString = ime.CompositionWindow.ResultReadingString;
                    var sd = new SentenceDescriptor();
                    sd.InputString = resultString;
                    sd.OutputString = resultString;
                    sd.ReadingString = resultReadingString;
                    for (int i = 0; i < resultClausesNum; i++)
                    {
                        var resultClause = ime.CompositionWindow.ResultClauses[i];
                        // Each clause's Start and Length are applied to its own string: the result
                        // string for text and the reading string for reading.
                        var wordString = resultString.Substring(resultClause.Start, resultClause.Length);
                        var resultReadingClause = ime.CompositionWindow.ResultReadingClauses[i];
                        var wordReadingString = resultReadingString.Substring(resultReadingClause.Start, resultReadingClause.Length);
                        // The reading is normalized to hiragana before it is stored. Any space in
                        // it also becomes a full-width space.
                        wordReadingString = ConvertString(wordReadingString, KanaMode.Hiragana);

                        var word = new WordDescriptor();
                        word.InputString = wordString;
                        word.OutputString = wordString;
                        word.ReadingString = wordReadingString;
                        sd.Words.Add(word);
                    }
                    return sd;
                }
            }
            return null;
        }

        /// <summary>
        /// Refines each IME word by calling the two-argument GetPreferredFuriganaSegments with the
        /// IME reading as the wanted furigana, so one clause may split into several segments. Every
        /// segment built here is marked FromIme. When that lookup returns null, the word becomes a
        /// single segment. The argument must not be null.
        /// </summary>
        public static FuriganaSegments GetImePreferredFuriganaSegments(SentenceDescriptor imeSentenceDescriptor)
        {
            var segments = new FuriganaSegments();
            foreach (var word in imeSentenceDescriptor.Words)
            {
                var fs = GetPreferredFuriganaSegments(word.OutputString, word.ReadingString);
                if (fs != null)
                {
                    foreach (var f in fs)
                    {
                        segments.Add(new FuriganaSegment(f.Text, f.PreferredFurigana, true));
                    }
                }
                else
                {
                    segments.Add(new FuriganaSegment(word.InputString, word.OutputString == word.ReadingString ? string.Empty : word.ReadingString, true));
                }
            }
            return segments;
        }

        /// <summary>
        /// Null or empty input is returned unchanged. Otherwise a KataFilter is configured for the
        /// mode, spaces are replaced directly, and each other position goes through the filter,
        /// with non-empty results appended in order. A KanaMode outside the three cases leaves
        /// Format unset.
        /// </summary>
        public static string ConvertString(string text, KanaMode kanaMode)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            KataFilter filter = new KataFilter();
            switch (kanaMode)
            {
                case KanaMode.Katakana:
                    filter.Format = "^KH" + DBCS_J;
                    break;
                case KanaMode.Hiragana:
                    filter.Format = "^KH" + DBCS_K;
                    break;
                case KanaMode.Off:
                    filter.Format = "^" + DBCS_J + DBCS_K;
                    break;
            }

            var s = new StringBuilder();
            int len;

            for (int i = 0; i < text.Length; ++i)
            {
                // Spaces bypass the filter. Off writes a half-width space and the kana modes write
                // a full-width one, whichever form the input used.
                if (IsSpace(text[i]))
                {
                    switch (kanaMode)
                    {
                        case KanaMode.Off:
                            s.Append(SBCS_SPACE);
                            break;
                        case KanaMode.Hiragana:
                        case KanaMode.Katakana:
                        default:
                            s.Append(DBCS_SPACE);
                            break;
                    }
                    continue;
                }

                // i is passed by reference, so Check can move it. len is not read afterwards, and
                // a null or empty result adds nothing for that position.
                string str = filter.Check(text, ref i, out len);
                if (!string.IsNullOrEmpty(str))
                {
                    s.Append(str);
                }
                --i;  // 1文字だけが処理されているため
            }
            return s.ToString();
        }

        /// <summary>
        /// Tabs, line breaks and other whitespace do not count as spaces.
        /// </summary>
        public static bool IsSpace(char ch)
        {
            return ch == SBCS_SPACE || ch == DBCS_SPACE;
        }
    }


    /// <summary>
    /// One piece of text with an optional reading and a flag recording whether it came through the
    /// IME path.
    /// </summary>
    internal class FuriganaSegment
    {
        string _text;
        string _preferredFurigana;
        bool _fromIme;

        public FuriganaSegment(string text, string preferredFurigana)
            : this(text, preferredFurigana, false)
        {
        }

        public FuriganaSegment(string text, string preferredFurigana, bool fromIme)
        {
            // Empty text also raises ArgumentNullException, not only null text.
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }
            _text = text;
            _preferredFurigana = preferredFurigana;
            _fromIme = fromIme;
        }

        public string Text
        {
            get
            {
                return _text;
            }
        }

        public string PreferredFurigana
        {
            get
            {
                return _preferredFurigana;
            }
        }

        /// <summary>
        /// Returns the reading when it is non-empty, otherwise the text itself, so joining Furigana
        /// across segments never leaves a gap.
        /// </summary>
        public string Furigana
        {
            get
            {
                if (!string.IsNullOrEmpty(this.PreferredFurigana))
                {
                    return this.PreferredFurigana;
                }
                else
                {
                    return this.Text;
                }
            }
        }

        public bool FromIme
        {
            get
            {
                return _fromIme;
            }
        }
    }


    /// <summary>
    /// Text and Furigana are rebuilt by concatenation on every get. Both are empty for an empty
    /// list.
    /// </summary>
    internal class FuriganaSegments : List<FuriganaSegment>
    {
        public string Furigana
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (var text in this)
                {
                    sb.Append(text.Furigana);
                }
                return sb.ToString();
            }
        }

        public string Text
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (var text in this)
                {
                    sb.Append(text.Text);
                }
                return sb.ToString();
            }
        }
    }


    /// <summary>
    /// Mutable descriptor of one conversion candidate. Words starts as an empty list, so builders
    /// can add to it directly.
    /// </summary>
    [System.Diagnostics.DebuggerDisplayAttribute("Input={InputString}, Output={OutputString}, Reading={ReadingString}")]
    internal class SentenceDescriptor
    {
        public string InputString;
        public string OutputString;
        public string ReadingString;
        public List<WordDescriptor> Words = new List<WordDescriptor>();
    }


    [System.Diagnostics.DebuggerDisplayAttribute("Input={InputString}, Output={OutputString}, Reading={ReadingString}")]
    internal class WordDescriptor
    {
        /// <summary>
        /// The helper compares OutputString with ReadingString to decide whether a word keeps its
        /// reading.
        /// </summary>
        public string InputString;
        public string OutputString;
        public string ReadingString;
    }


    //
    // 概要:
    //     文字種（カタカナやひらがな）を考慮したフィルタを表します。
    internal class KataFilter : TextFilterEx2012
    {
        /// <summary>
        /// The prolonged sound mark counts as one character and is accepted or rejected by Include
        /// alone, skipping the base class's check.
        /// </summary>
        public override bool IsValid(string text, int index, out int charLength)
        {
            if (text[index] == 'ー')
            {
                charLength = 1;
                return this.Include;
            }
            return base.IsValid(text, index, out charLength);
        }
    }
}
