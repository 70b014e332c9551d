/*
 * Builds lists of segments that pair pieces of text with their readings, using ImeService lookups
 * and the IME's own result clauses. ReadResult turns a finished Japanese IME result into a
 * ConversionResult whose clause readings are normalized to hiragana. ToSegments then refines each
 * clause through GetSegmentsMatching and falls back to the clause itself. A segment gets an empty
 * reading where its output already equals the reading, so its DisplayText shows the text.
 * ConvertKana switches kana through a ProlongedSoundMarkRule filter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using C1.Win.Input.GrapeCity.Editors;
using C1.Win.Input.GrapeCity.Framework.Input;

internal static class ImeClauseHelper
{
    /// <summary>
    /// ConvertKana writes one of these for each space, depending on the kana mode.
    /// </summary>
    public const char HalfWidthSpace = ' ';
    public const char FullWidthSpace = '　';

    /// <summary>
    /// Uses the first reading ImeService gives for the whole string and makes one segment per
    /// clause. Null when the service finds no reading.
    /// </summary>
    public static SegmentCollection GetSegments(string sourceString)
    {
        ImeService service = new ImeService();
        ConversionResult conversion = service.GetFirstReading(sourceString);

        if (null != conversion)
        {
            SegmentCollection result = new SegmentCollection();

            foreach (ConversionClause clause in conversion.Clauses)
            {
                result.Add(new TextSegment(clause.Input, clause.Output == clause.Reading ? String.Empty : clause.Reading));
            }

            return result;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Two passes. If a conversion candidate of the reading produces exactly the source, the result
    /// is one generated segment of the whole source with that reading. Otherwise the source's
    /// readings are searched for one equal to readingString, falling back to the first, and split
    /// into clause segments. Null when neither pass finds anything.
    /// </summary>
    public static SegmentCollection GetSegmentsMatching(string sourceString, string readingString)
    {
        ImeService service = new ImeService();
        IList<ConversionResult> items1 = service.GetCandidates(readingString);
        if (items1 != null)
        {
            foreach (var item in items1)
            {
                if (item.Output == sourceString)
                {
                    return new SegmentCollection() { new TextSegment(sourceString, readingString, true) };
                }
            }
        }

        IList<ConversionResult> items = service.GetReadings(sourceString);

        if (null != items && items.Count > 0)
        {
            ConversionResult item = items[0];
            foreach (ConversionResult itemTemp in items)
            {
                if (itemTemp.Reading == readingString)
                {
                    item = itemTemp;
                    break;
                }
            }

            SegmentCollection result = new SegmentCollection();
            foreach (ConversionClause part in item.Clauses)
            {
                result.Add(new TextSegment(part.Input, part.Output == part.Reading ? String.Empty : part.Reading));
            }

            return result;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Picks the first reading of the source that readingString starts with; for readingString
    /// "abcd", a reading "ab" matches. Falls back to the first reading, and returns null when there
    /// are none.
    /// </summary>
    public static SegmentCollection GetSegmentsByPrefix(string sourceString, string readingString)
    {
        ImeService service = new ImeService();
        IList<ConversionResult> items = service.GetReadings(sourceString);

        if (null != items && items.Count > 0)
        {
            ConversionResult item = items[0];

            foreach (ConversionResult itemTemp in items)
            {
                if (readingString.StartsWith(itemTemp.Reading))
                {
                    item = itemTemp;
                    break;
                }
            }

            SegmentCollection result = new SegmentCollection();
            foreach (ConversionClause part in item.Clauses)
            {
                result.Add(new TextSegment(part.Input, part.Output == part.Reading ? String.Empty : part.Reading));
            }

            return result;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Same as GetSegmentsByPrefix, but matches readings that readingString ends with.
    /// </summary>
    public static SegmentCollection GetSegmentsBySuffix(string sourceString, string readingString)
    {
        ImeService service = new ImeService();
        IList<ConversionResult> items = service.GetReadings(sourceString);

        if (null != items && items.Count > 0)
        {
            ConversionResult item = items[0];

            foreach (ConversionResult itemTemp in items)
            {
                if (readingString.EndsWith(itemTemp.Reading))
                {
                    item = itemTemp;
                    break;
                }
            }

            SegmentCollection result = new SegmentCollection();
            foreach (ConversionClause part in item.Clauses)
            {
                result.Add(new TextSegment(part.Input, part.Output == part.Reading ? String.Empty : part.Reading));
            }

            return result;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns null unless the IME is present, enabled and active, with language LCID 1041, the
    /// code ModesForLanguage lists as Japanese.
    /// </summary>
    public static ConversionResult ReadResult(Ime ime)
    {
        if (ime == null || !ime.Enable || !ime.IsActive || ime.Language.Culture.LCID != 1041)
        {
            return null;
        }

        int clauseCount = ime.CompositionWindow.ResultClauses.Length;
        int readingClauseCount = ime.CompositionWindow.ResultReadingClauses.Length;

        // Clause i of the result is paired with reading clause i, so both lists must have the same
        // non-zero length.
        if (clauseCount <= 0 || clauseCount != readingClauseCount)
        {
            return null;
        }

        string resultString = ime.CompositionWindow.ResultString;
        string readingResultString = ime.CompositionWindow.ResultReadingString;

        ConversionResult result = new ConversionResult();
        result.Input = resultString;
        // Input and Output both hold the result string; the IME supplies no separate input text
        // here.
        result.Output = resultString;
        result.Reading = readingResultString;

        for (int i = 0; i < clauseCount; ++i)
        {
            Ime.ImeCompositionClause clause = ime.CompositionWindow.ResultClauses[i];
            // Result clause starts and lengths index into the result string; reading clause starts
            // and lengths index into the reading string.
            string text = resultString.Substring(clause.Start, clause.Length);
            Ime.ImeCompositionClause readingClause = ime.CompositionWindow.ResultReadingClauses[i];
            string readingText = readingResultString.Substring(readingClause.Start, readingClause.Length);
            // Readings are stored as hiragana, whatever kana the IME reported them in.
            readingText = ConvertKana(readingText, KanaMode.Hiragana);

            ConversionClause outputClause = new ConversionClause();
            outputClause.Input = text;
            outputClause.Output = text;
            outputClause.Reading = readingText;

            result.Clauses.Add(outputClause);
        }
        return result;
    }

    /// <summary>
    /// Refines each clause through GetSegmentsMatching; when that returns null, the clause itself
    /// becomes one segment. Every segment produced here is marked generated. result must not be
    /// null.
    /// </summary>
    public static SegmentCollection ToSegments(ConversionResult result)
    {
        SegmentCollection outputResult = new SegmentCollection();

        foreach (var part in result.Clauses)
        {
            SegmentCollection parseResult = ImeClauseHelper.GetSegmentsMatching(part.Output, part.Reading);
            if (parseResult != null)
            {
                foreach (var parsePart in parseResult)
                {
                    outputResult.Add(new TextSegment(parsePart.Text, parsePart.Reading, true));
                }
            }
            else
            {
                outputResult.Add(new TextSegment(part.Input, part.Output == part.Reading ? string.Empty : part.Reading, true));
            }
        }

        return outputResult;
    }

    /// <summary>
    /// 히라가나를 카타카나 또는 카타카나를 히라가나로 변환하는 함수
    /// </summary>
    public static string ConvertKana(string wordToKana, KanaMode kanaMode)
    {
        // Null and empty input are returned unchanged.
        if (String.IsNullOrEmpty(wordToKana))
            return wordToKana;

        // Format selects the direction from kanaMode: one marker for katakana, the other for
        // hiragana, and both for NoControl. Any other mode leaves Format unset.
        ProlongedSoundMarkRule processList = new ProlongedSoundMarkRule();

        if (kanaMode == KanaMode.Katakana)
            processList.Format = "^KH" + _prolonged_sound_HIRA2KATA;
        else if (kanaMode == KanaMode.Hiragana)
            processList.Format = "^KH" + _prolonged_sound_KATA2HIRA;
        else if (kanaMode == KanaMode.NoControl)
            processList.Format = "^" + _prolonged_sound_HIRA2KATA + _prolonged_sound_KATA2HIRA;

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < wordToKana.Length; ++i)
        {
            // Spaces bypass the filter. NoControl writes a half-width space, Katakana and Hiragana
            // write a full-width space, and any other mode keeps the original character.
            if (IsSpace(wordToKana[i]))
            {
                if (kanaMode == KanaMode.NoControl)
                    sb.Append(HalfWidthSpace);
                else if (kanaMode == KanaMode.Katakana || kanaMode == KanaMode.Hiragana)
                    sb.Append(FullWidthSpace);
                else
                    sb.Append(wordToKana[i]);
            }
            else
            {
                int length;

                // FilterAt moves i by reference. The decrement below offsets the loop's own
                // increment, so the next pass starts where FilterAt left i.
                string processed = processList.FilterAt(wordToKana, ref i, out length);
                if (!String.IsNullOrEmpty(processed))
                {
                    sb.Append(processed);
                }
                --i;
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// 반각 또는 전각 공백 문자인지 확인함.
    /// </summary>
    public static bool IsSpace(char c)
    {
        if (c == ' ' || c == '　')
            return true;
        else
            return false;
    }

    /// <summary>
    /// Marker characters appended to the Format strings in ConvertKana.
    /// </summary>
    private static char _prolonged_sound_HIRA2KATA = 'Ｊ';
    private static char _prolonged_sound_KATA2HIRA = 'Ｋ';
}

/// <summary>
/// Adds U+30FC, the prolonged sound mark, to the filter. It is consumed as one character and its
/// match follows Include; the base rules are tried only for other characters.
/// </summary>
internal class ProlongedSoundMarkRule : FullWidthFilter
{
    public override bool MatchesAt(string str, int index, out int processedLength)
    {
        if (str[index] == '\x30FC')
        {
            processedLength = 1;
            return this.Include;
        }

        return base.MatchesAt(str, index, out processedLength);
    }
}

/// <summary>
/// Text joins the segment texts. DisplayText joins each segment's reading, or its text where the
/// reading is empty.
/// </summary>
internal class SegmentCollection : List<TextSegment>
{
    public string DisplayText
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            foreach (TextSegment part in this)
            {
                sb.Append(part.DisplayText);
            }

            return sb.ToString();
        }
    }

    public string Text
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            foreach (TextSegment part in this)
            {
                sb.Append(part.Text);
            }

            return sb.ToString();
        }
    }
}

internal class TextSegment
{
    string text;
    string reading;
    bool generated;

    public TextSegment(string text, string reading)
        : this(text, reading, false)
    {
    }

    public TextSegment(string text, string reading, bool generated)
    {
        // Null and empty text are both rejected with ArgumentNullException; the reading may be
        // null or empty.
        if (String.IsNullOrEmpty(text))
        {
            throw new ArgumentNullException("text");
        }

        this.text = text;
        this.reading = reading;
        this.generated = generated;
    }

    public string Text
    {
        get { return this.text; }
    }

    public string Reading
    {
        get { return this.reading; }
    }

    public string DisplayText
    {
        get
        {
            return String.IsNullOrEmpty(this.Reading) ? Text : this.Reading;
        }
    }

    /// <summary>
    /// Set by ToSegments for all its segments and by the candidate pass of GetSegmentsMatching.
    /// </summary>
    public bool IsGenerated
    {
        get { return this.generated; }
    }
}

/// <summary>
/// A whole conversion plus its clauses. ReadResult fills one from the IME, and ImeService returns
/// them from lookups. Clauses starts empty so ReadResult can add to it directly.
/// </summary>
[DebuggerDisplay("Input={InputString}, Output={OutputString}, Reading={ReadingString}")]
internal class ConversionResult
{
    public string Input;
    public string Output;
    public string Reading;

    public List<ConversionClause> Clauses = new List<ConversionClause>();
}

[DebuggerDisplay("Input={InputString}, Output={OutputString}, Reading={ReadingString}")]
internal class ConversionClause
{
    public string Input;
    public string Output;
    public string Reading;
}
