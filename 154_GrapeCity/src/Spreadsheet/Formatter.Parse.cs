/*
 * Parses a spreadsheet number-format string into per-section arrays of segments stored in
 * `_sections`, and can rewrite the string so it uses another culture's separators, escapes and
 * color names. A single pass walks the pinned characters with a set of per-section flags and
 * appends one segment per token (digit placeholders, date and time letters, literals, brackets,
 * escapes). At each ';' or at the end it writes the finished section (color, condition, culture,
 * dbnum, segments, type flags), resets the flags and restarts for the next section. A second pass
 * then walks the segments of all sections in order and builds a new string, replacing only the
 * marked spans. The formatter's summary flags (`_sectionLength`, `_isGeneralFormatter`, the
 * date/time flags) come from the same run.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;

namespace GrapeCity.Spreadsheet
{
    internal partial class Formatter : IFormatter
    {
        /// <summary>
        /// Returns true when the string parsed and false on a syntax error. The `Error` path
        /// restores the previous `_stringFormat` and sets `_sectionLength` to zero. `mode` picks
        /// the culture the text is read in (`defaultCulture`) and the one it is rewritten for
        /// (`tenderdCulture`). `_stringFormat` is replaced by a rewritten string only when a
        /// segment needs conversion or the two cultures disagree about using '.' as a group
        /// separator.
        /// </summary>
        [SecuritySafeCritical]
        internal unsafe bool Parse(string format, NumberFormatConvertMode mode, WorkbookSet workbookSet)
        {
            // These two assignments are kept even when parsing fails later, because the `Error`
            // path only puts back `_stringFormat` and `_sectionLength`.
            if (workbookSet != null)
            {
                _cultureInfo = workbookSet.Culture;
                _languagePackage = workbookSet.LanguagePackage;
            }
            // Saved so the `Error` label can restore the string that was in effect before this
            // call.
            var lastFormat = _stringFormat;
            // A null or empty format leaves no sections and clears the general and date flags.
            // Nothing is parsed or converted in this case.
            if (string.IsNullOrEmpty(format))
            {
                _stringFormat = null;
                _sectionLength = 0;
                _isGeneralFormatter = _containsDateOrTimeFormat = _containsDateFormat = false;
            }
            else
            {
                _stringFormat = format;
                // Pinning gives a raw char pointer for the whole parse and the rewrite. When
                // `buf_ptr` reaches `buflen`, the loop condition reads the terminating '\0' that
                // `fixed` exposes on a string.
                fixed (char* buffer = format)
                {
                    // `buf_region_len` counts the characters after the one at `buf_ptr`, so it
                    // becomes -1 once everything is consumed. For "0.00" it starts at 3 at index 0
                    // and is 0 at index 3. The decrement after that character makes it -1, which
                    // ends both the character loop and the section loop.
                    int buf_ptr = 0, buflen = format.Length;
                    int buf_region_len = buflen - 1;
                    // `i_fmt` is the index into `sections` of the section being built. After the
                    // last section `_sectionLength` becomes `i_fmt + 1`.
                    int i_fmt = 0; // index of section format
                    // Holds the length of the last run of repeated letters (for example 4 for
                    // "yyyy"). `ParseElapsedTime` also fills it with the count it read.
                    int cnt = 0; // counter
                    // Set when some segment records a span the second pass must rewrite, such as a
                    // localized color name or an escape written in the other culture's style.
                    bool needsConversion = false;
                    // states which are reset in each section
                    FormatColorEnum color = FormatColorEnum.None;
                    // The first section's default comparison. The reset at the end of each section
                    // switches it to `DefaultNegative` for the second section and `DefaultOthers`
                    // after that, unless a bracketed condition overrides it.
                    GroupCompareOperator compareOp = GroupCompareOperator.DefaultPositive;
                    var segType = SegmentType.None;
                    double dValue = 0;
                    CultureInfo culture = null;
                    // Tracks whether this section already has a color, so a second color tag is
                    // rejected.
                    var parsedColorResult = ParsedColorResult.None;
                    bool hasCondition = false;
                    bool hasDecimalPoint = false;
                    bool hasNumerator = false;
                    bool hasZero = false;
                    bool hasCurrency = false;
                    bool containsHour24 = false;
                    bool hasRepeat = false;
                    bool hasAlign = false;
                    bool hasPercent = false;
                    bool hasRegionalSetting = false;
                    bool hasScientific = false;
                    // 0 means no Buddhist year or calendar token yet, 2 means a b-run year was
                    // seen, and 1 means a B1/B2 calendar tag was seen. The 'B' case uses it to
                    // reject mixing the two.
                    int buddhistYear = 0;
                    // `hasText`, `hasNumber` and `hasElapsedTime` are mutually exclusive within a
                    // section. Each token case errors out when it would mix a text placeholder, a
                    // numeric placeholder and a date/time token.
                    bool hasText = false;
                    bool hasNumber = false;
                    bool hasElapsedTime = false;
                    // Becomes false at the first AM/PM marker. Hours parsed after that become
                    // `Hour12`, and hours parsed before it are turned into `Hour12` by
                    // `ReplaceHour24`.
                    bool use24HourFormat = true;
                    bool hasGeneral = false;
                    // `containsHour` makes a following m-run of one or two letters read as minutes
                    // instead of months. `containsMonth` marks a month that a later 's' may still
                    // reinterpret as minutes.
                    bool containsHour = false;
                    bool containsMonth = false;
                    var segments = new List<Segment>();
                    // `start_literal` is the index of the first character of a pending literal
                    // run, or -1 when there is none. Every token case finishes the pending run
                    // with `FinishLiteralString` before adding its own segment, so segments stay
                    // in text order. The second pass relies on that order.
                    int start_literal = -1;
                    bool quoted_literal = false;
                    // A local alias of `_sections`. Each finished section is written in place
                    // through a `ref` to its slot.
                    var sections = _sections;
                    bool isGeneralFmt = true;
                    bool containsDateFormat = false;
                    bool containsTimeFormat = false;
                    bool containsDateOrTimeFormat = false;
                    // -1 means no [DBNum] tag in this section. Otherwise it holds the digit 1 to 4
                    // from the tag.
                    int dbNum = -1;

                    // The culture the incoming string is interpreted in: `CurrentCulture` in
                    // `Invariant` mode, `InvariantCulture` in `Current` mode, and otherwise the
                    // workbook culture or `CurrentCulture`. Its separator and escape rules decide
                    // how '.', ',', '\\' and '!' are classified during the parse.
                    var defaultCulture = mode == NumberFormatConvertMode.Invariant ? CultureInfo.CurrentCulture :
                        mode == NumberFormatConvertMode.Current ? CultureInfo.InvariantCulture :
                        _cultureInfo ?? CultureInfo.CurrentCulture;
                    var useSlashAsEscapeChar = UseSlashAsEscapeChar(defaultCulture);
                    var isUseGroupSeparatorASDot = UseGroupSeparatorASDecimalPoint(defaultCulture);
                    var isUseDotAsGroupSeparator = UseDecimalSeparatorAsGroupSeparator(defaultCulture);
                    // The culture the rewritten string is produced for, with its two separator
                    // flags. In `Invariant` mode both flags are false, in `Current` mode they come
                    // from `CurrentCulture`, and in any other mode they equal the reading
                    // culture's flags, so no separator rewrite happens.
                    var (tenderdCulture, tenderdISUseGroupSeparatorASDot, tenderdIsUseDotAsGroupSeparator) = mode switch
                    {
                        NumberFormatConvertMode.Invariant => (CultureInfo.InvariantCulture, false, false),
                        NumberFormatConvertMode.Current => (CultureInfo.CurrentCulture, UseGroupSeparatorASDecimalPoint(CultureInfo.CurrentCulture), UseDecimalSeparatorAsGroupSeparator(CultureInfo.CurrentCulture)),
                        _ => (defaultCulture, isUseGroupSeparatorASDot, isUseDotAsGroupSeparator),
                    };
                    var languagePackage = _languagePackage;
                    char dayNormalChar, dayTenderdChar, yearNormalChar, yearTenderdChar;
                    // English, Japanese or no language package use the letters d/D and y/Y. Other
                    // packages supply their own day and year letters, which the d/y cases and the
                    // default case compare against.
                    if (languagePackage == null
                        || ReferenceEquals(languagePackage, LanguagePackage.English)
                        || ReferenceEquals(languagePackage, LanguagePackage.Japanese))
                    {
                        dayNormalChar = 'd';
                        dayTenderdChar = 'D';
                        yearNormalChar = 'y';
                        yearTenderdChar = 'Y';
                    }
                    else
                    {
                        languagePackage.GetDayFormatChars(out dayNormalChar, out dayTenderdChar);
                        languagePackage.GetYearFormatChars(out yearNormalChar, out yearTenderdChar);
                    }

                // Re-entered for each further section. `buf_ptr` then points just past the ';' and
                // the per-section state has already been reset.
                Restart:
                    char ch;
                    // Stops at a ';' that ends the section or when no characters are left. A ';'
                    // inside quotes or brackets never reaches this test because those cases
                    // consume their whole span.
                    while (((ch = buffer[buf_ptr]) != ';') && buf_region_len >= 0)
                    {
                        switch (ch)
                        {
                            // A bracket starts a regional setting, a DBNum tag, a color, a
                            // condition or an elapsed-time unit. Any pending literal is finished
                            // first so the bracket's segment follows it.
                            case '[':
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                buf_ptr++;
                                // After the bracket at least two characters must remain (a tag
                                // character and the closing one). "[" or "[x" at the end of the
                                // string is therefore an error.
                                if ((--buf_region_len) <= 0) goto Error;
                                switch (buffer[buf_ptr])
                                {
                                    case '$':
                                        buf_ptr++;
                                        buf_region_len--;
                                        // [$-ja-JP] or [$€-411]
                                        if (!ParseRegionalSetting(buffer, buflen, ref buf_ptr, ref buf_region_len, ref culture, segments)) goto Error;
                                        if (hasRegionalSetting) goto Error;
                                        hasRegionalSetting = true;
                                        goto NextChar;
                                    case 'D':
                                    case 'd':
                                        // Matches "dbnum" followed by a digit 1 to 4,
                                        // case-insensitively (`| 32` lowercases ASCII letters). At
                                        // least six characters must remain after the bracket for
                                        // the letters, the digit and a closing character. For
                                        // "[DBNum2]", `dbNum` becomes 2.
                                        if (buf_region_len >= "dbnum1".Length
                                            && (buffer[buf_ptr + 1] | 32) == 'b'
                                            && (buffer[buf_ptr + 2] | 32) == 'n'
                                            && (buffer[buf_ptr + 3] | 32) == 'u'
                                            && (buffer[buf_ptr + 4] | 32) == 'm'
                                            && (uint)(buffer[buf_ptr + 5] - '1') <= (uint)('4' - '1'))
                                        {
                                            // A DBNum tag after a fraction bar, or a second DBNum
                                            // tag in the section, returns false through the label
                                            // that leaves `_stringFormat` as set above.
                                            if (hasNumerator) goto HasErrorOrCantParse;
                                            if (dbNum != -1) goto HasErrorOrCantParse;

                                            buf_ptr += "dbnum".Length;
                                            dbNum = buffer[buf_ptr] - '0';

                                            if (dbNum == 0) goto Error; // e.g. dbnum0 is error

                                            buf_ptr++;
                                            buf_region_len -= "dbnum1".Length;
                                            // Characters between the digit and ']' are skipped.
                                            // Reaching the end without a ']' is an error.
                                            while (buf_region_len >= 0 && buffer[buf_ptr] != ']')
                                            {
                                                // Ignore extra chars e.g. [dbnum1x] is read as [dbnum1]
                                                buf_ptr++;
                                                buf_region_len--;
                                            }
                                            if (buf_region_len >= 0)
                                            {
                                                goto NextChar;
                                            }
                                            else
                                            {
                                                goto Error;
                                            }
                                        }
                                        // A bracketed 'd' that is not a DBNum tag only consumes
                                        // the bracket and that letter, and parsing continues with
                                        // the character after it.
                                        goto NextChar;

                                    default:
                                        int markIf_ColorStart = buf_ptr;
                                        // `ParsedColor` either recognizes a color name and
                                        // advances `buf_ptr`, or reports failure so the same
                                        // position is tried as a condition and then as an
                                        // elapsed-time unit.
                                        switch (ParsedColor(buffer, ref buf_ptr, ref buf_region_len, ref color))
                                        {
                                            case ParsedColorResult.Success:
                                                if (color == FormatColorEnum.None) goto Error; // [None] is error
                                                if (parsedColorResult != ParsedColorResult.None) goto Error;
                                                // With `Current` mode and the Japanese package, even
                                                // an English color name is treated as localized. It
                                                // falls through to record a `ColorLocalized` span,
                                                // so the rewrite replaces it with the package's name
                                                // for that color.
                                                if (mode == NumberFormatConvertMode.Current && ReferenceEquals(languagePackage, LanguagePackage.Japanese))
                                                {
                                                    // japanese use locale colors
                                                }
                                                else
                                                {
                                                    parsedColorResult = ParsedColorResult.Success;
                                                    goto NextChar;
                                                }
                                                break;
                                            case ParsedColorResult.SuccessLocalized:
                                                if (color == FormatColorEnum.None) goto Error; // [None] is error
                                                if (parsedColorResult != ParsedColorResult.None) goto Error;
                                                break;
                                            default:
                                                // A comparison such as [>100] sets `compareOp` and
                                                // `dValue`. A section may hold only one condition,
                                                // and a tag that parses without an operator is an
                                                // error.
                                                if (ParsedCondition(buffer, ref buf_ptr, ref buf_region_len,
                                                    ref compareOp, ref dValue))
                                                {
                                                    if (compareOp == GroupCompareOperator.UnassignedOperator || hasCondition)
                                                    {
                                                        goto Error;
                                                    }
                                                    hasCondition = true;
                                                    goto NextChar;
                                                }
                                                else if (ParseElapsedTime(buffer, ref buf_ptr, ref buf_region_len, ref segType, ref cnt))
                                                {
                                                    if (hasText || hasNumber || cnt == 0)
                                                    {
                                                        goto Error;
                                                    }

                                                    hasElapsedTime = true;
                                                    containsHour = true;
                                                    segments.Add(new Segment { Type = segType, Index = cnt });
                                                    goto NextChar;
                                                }
                                                else goto Error;
                                        }
                                        // Records the span starting just after '[' up to
                                        // `EndIndex`. The second pass replaces that span with the
                                        // display text of the parsed color for the target
                                        // language.
                                        segments.Add(new Segment { Type = SegmentType.ColorLocalized, Index = markIf_ColorStart, EndIndex = buf_ptr - 1/* back to ']' */ });
                                        needsConversion = true;
                                        parsedColorResult = ParsedColorResult.SuccessLocalized;
                                        goto NextChar;
                                }

                            // A bare 'N' outside brackets and quotes is rejected.
                            case 'N':
                                goto Error;
                            case 'G':
                            case 'g':

                                var lcid = (culture ?? defaultCulture).LCID;
                                bool isLocalizedGeneral = false;
                                // Tests for "General" in any letter case. Failing that, for the
                                // ja-JP LCID it tests the localized general form "G/標準". If
                                // neither matches, the 'G' starts a run of g-letters instead.
                                if (buf_region_len < "eneral".Length || string.Compare(format, buf_ptr + 1, "eneral", 0, "eneral".Length, StringComparison.OrdinalIgnoreCase) != 0)
                                {
                                    isLocalizedGeneral = lcid == 1041 /* ja-JP */ && buf_region_len >= "/標準".Length && string.Compare(format, buf_ptr + 1, "/標準", 0, "/標準".Length, StringComparison.Ordinal) == 0;
                                    if (!isLocalizedGeneral)
                                    {
                                        goto GSymbols;
                                    }
                                }

                                // Only one General per section, and never together with numeric
                                // placeholders.
                                if (hasNumber || hasGeneral) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }

                                hasGeneral = true;
                                if (isLocalizedGeneral)
                                {
                                    // The localized form spans the 'G' and the three characters
                                    // after it. Marking it sets `needsConversion`, and the pointer
                                    // skips those three characters before `NextChar` steps past
                                    // the 'G'.
                                    segments.Add(new Segment { Type = SegmentType.GeneralLocalized, Index = buf_ptr, EndIndex = buf_ptr + 3 });
                                    buf_ptr += 3;
                                    buf_region_len -= 3;
                                    needsConversion = true;
                                    goto NextChar;
                                }
                                else
                                {
                                    segments.Add(new Segment { Type = SegmentType.General });
                                    // Skips "eneral"; `NextChar` then moves past the 'G' itself.
                                    buf_ptr += 6;
                                    buf_region_len -= 6;
                                }

                                goto NextChar;
                            // Collects the run of 'g'/'G' letters into `cnt`, which is stored in
                            // `Index`. For the ja-JP and zh-TW LCIDs the run marks the section as
                            // date/time, which bars numeric and text placeholders.
                            GSymbols:
                                cnt = 1;
                                while (buf_region_len > 0 && ((*(buffer + buf_ptr + 1) | 0x20) == 'g'))
                                {
                                    ++cnt;
                                    ++buf_ptr;
                                    --buf_region_len;
                                }

                                if (lcid is 1041 /* ja-JP */ or 1028 /* zh-TW */)
                                {
                                    if (hasNumber || hasText)
                                    {
                                        goto Error;
                                    }

                                    hasElapsedTime = true;
                                }

                                segments.Add(new Segment { Type = SegmentType.G_Symbols, Index = cnt, EndIndex = cnt + (cnt >= 3 ? 2 : cnt - 1) });
                                goto NextChar;
                            // Counts a run of 'r'/'R'. The run is a date/time token and the count
                            // is kept in `Index`.
                            case 'R':
                            case 'r':
                                if (hasNumber || hasText) goto Error;
                                hasElapsedTime = true;
                                cnt = 1;
                                while (buf_region_len > 0 && ((*(buffer + buf_ptr + 1) | 0x20) == 'r'))
                                {
                                    cnt++;
                                    buf_ptr++;
                                    buf_region_len--;
                                }
                                segments.Add(new Segment { Type = SegmentType.R_Symbols, Index = cnt, EndIndex = cnt + (cnt >= 2 ? 1 : cnt - 1) });
                                goto NextChar;
                            // Only lowercase 'e' is read here as a date token. Uppercase 'E' is
                            // the scientific-notation case below.
                            case 'e':
                                if (hasNumber || hasText) goto Error;
                                hasElapsedTime = true;
                                cnt = 1;
                                while (buf_region_len > 0 && *(buffer + buf_ptr + 1) == 'e')
                                {
                                    cnt++;
                                    buf_ptr++;
                                    buf_region_len--;
                                }
                                segments.Add(new Segment { Type = SegmentType.E_Symbols, Index = cnt, EndIndex = cnt + (cnt >= 2 ? 1 : cnt - 1) });
                                goto NextChar;
                            // When the reading culture treats backslash as an escape, the next
                            // character is kept as a constant. `CharAt` is stored so the `Current`
                            // rewrite can re-express it with '!' for a target culture that does
                            // not use backslash escapes.
                            case '\\':
                                if (useSlashAsEscapeChar)
                                {
                                    // A trailing backslash with nothing to escape is an error.
                                    if (buf_region_len == 0) goto Error;
                                    if (start_literal != -1)
                                    {
                                        FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                        start_literal = -1;
                                        quoted_literal = false;
                                    }
                                    if (mode == NumberFormatConvertMode.Current) needsConversion = true;
                                    segments.Add(new Segment { Type = SegmentType.ConstantChar, Index = buffer[buf_ptr + 1], CharAt = buf_ptr });
                                    buf_ptr++;
                                    buf_region_len--;
                                    goto NextChar;
                                }


                                // Otherwise the backslash is a literal slash character. Its
                                // position is kept so the `Invariant` rewrite can double it.
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                if (mode == NumberFormatConvertMode.Invariant) needsConversion = true;
                                segments.Add(new Segment { Type = SegmentType.ConstantSlash, CharAt = buf_ptr });
                                goto NextChar;
                            case '!':
                                // '!' escapes the next character only when the culture does not
                                // use backslash escapes and a character follows. In any other case
                                // the '!' becomes part of a literal run.
                                if (buf_region_len == 0 || useSlashAsEscapeChar) goto PutLiteralChar;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                if (mode == NumberFormatConvertMode.Invariant) needsConversion = true;
                                // The escaped character code goes in `Index` and the '!' position
                                // in `CharAt`. The `Invariant` rewrite turns "!x" into "\x".
                                segments.Add(new Segment { Type = SegmentType.ConstantChar2, Index = buffer[buf_ptr + 1], CharAt = buf_ptr });
                                buf_ptr++;
                                buf_region_len--;
                                goto NextChar;
                            case '"':
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                //search terminating '"'
                                buf_ptr++;
                                buf_region_len--;

                                if (buf_region_len < 0) goto Error;
                                int str_start = buf_ptr;
                                while (true)
                                {
                                    if (buffer[buf_ptr] != '"')
                                    {
                                        buf_ptr++;
                                        buf_region_len--;
                                        if (buf_region_len < 0) goto Error;
                                        continue;
                                    }
                                    if (buf_region_len > 0 && buffer[buf_ptr + 1] == '"')// Escape double quote
                                    {
                                        buf_ptr += 2;
                                        buf_region_len -= 2;
                                        if (buf_region_len < 0) goto Error; //Couldn't find terminating '"'
                                        continue;
                                    }
                                    break;
                                }

                                // A quoted string holding exactly "$" is treated as the currency
                                // symbol, provided the closing quote is not the last character of
                                // the format. Any other quoted text becomes a `ConstantString`
                                // spanning the characters between the quotes.
                                if (buf_region_len > 0 && (buf_ptr - str_start) == 1 && buffer[buf_ptr - 1] == '$')
                                {
                                    segments.Add(new Segment { Type = SegmentType.CurrencySymbol });
                                    hasCurrency = true;
                                }
                                else
                                {
                                    segments.Add(new Segment { Type = SegmentType.ConstantString, Index = str_start, EndIndex = buf_ptr - 1 });
                                }
                                goto NextChar;

                            case '$':
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                segments.Add(new Segment { Type = SegmentType.CurrencySymbol });
                                hasCurrency = true;
                                goto NextChar;

                            // Only one percent sign per section. It counts as a numeric token, so
                            // date, time and text tokens become errors after it.
                            case '%':
                                if (hasElapsedTime || hasText || hasPercent) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                segments.Add(new Segment { Type = SegmentType.Percent });
                                hasPercent = hasNumber = true;
                                goto NextChar;
                            case 'E':
                                // Scientific notation needs an earlier segment that
                                // `ContainNumberFormat` accepts. It also needs a '+' or '-' with
                                // at least one character after it. "0E+00" parses, while "E+0",
                                // "0E0" and a format ending in "0E+" are errors.
                                if (hasElapsedTime || hasText) goto Error;
                                {
                                    int i = 0;
                                    int i_max = segments.Count;
                                    for (; i < i_max; i++)
                                    {
                                        var seg = segments[i];
                                        if (seg.ContainNumberFormat()) break;
                                    }
                                    if (i >= i_max) goto Error;
                                }
                                if (buf_region_len >= 2)
                                {
                                    buf_ptr++;
                                    buf_region_len--;

                                    switch (buffer[buf_ptr])
                                    {
                                        case '+':
                                            segments.Add(new Segment { Type = SegmentType.ScientificPositive });
                                            break;

                                        case '-':
                                            segments.Add(new Segment { Type = SegmentType.ScientificNegative });
                                            break;

                                        default:
                                            goto Error;
                                    }

                                    hasScientific = hasNumber = true;
                                    goto NextChar;
                                }
                                goto Error;
                            // A '0' is a digit placeholder handled like '#', except directly after
                            // a fraction bar before any placeholder. There it starts the
                            // denominator, so "?/00" reads "00" as a denominator placeholder.
                            case '0':
                                if (!hasNumerator || hasZero) goto case '#';
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                goto case '1';
                            case '1':
                            case '2':
                            case '3':
                            case '4':
                            case '5':
                            case '6':
                            case '7':
                            case '8':
                            case '9':
                                // Digits 1 to 9 are literal text unless they come directly after a
                                // fraction bar. There a digit run is a fixed denominator.
                                if (!hasNumerator || hasZero) goto PutLiteralChar;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                int denominatorStart = buf_ptr;
                                // Gathers the whole digit run. A '#' right after the digits, as in
                                // "?/1#", is an error.
                                while (buf_region_len > 0)
                                {
                                    char next = buffer[buf_ptr + 1];
                                    if (next == '#') goto Error;
                                    if ((uint)(next - '0') > 9) break;
                                    buf_ptr++;
                                    buf_region_len--;
                                }
                                // A value of 100000 or more is rejected. An all-zero run keeps its
                                // text span as placeholders, and any other value is stored as a
                                // fixed denominator. For example "?/8" gives `Integer` 8 and
                                // "?/00" gives a `NumberStringFormat` over "00".
                                int denominator = Converter.ParseInt32Fast(buffer + denominatorStart, buf_ptr - denominatorStart + 1);
                                if (denominator >= 100000) goto Error;
                                if (denominator == 0)
                                {
                                    segments.Add(new Segment { Type = SegmentType.NumberStringFormat, Index = denominatorStart, EndIndex = buf_ptr });
                                }
                                else
                                {
                                    segments.Add(new Segment { Type = SegmentType.Integer, Index = denominator });
                                }
                                hasNumber = true;
                                hasZero = true;
                                goto NextChar;
                            case '#':
                                if (hasElapsedTime || hasText) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                // Extends one segment over the run of '#' and '0' characters. For
                                // "#0.0" the segment covers indices 0 and 1, and the '.' is left
                                // for the next iteration because `EndIndex` is taken after
                                // stepping back one.
                                int numberFormatStart = buf_ptr++;
                                while (buf_region_len > 0)
                                {
                                    char ch2 = buffer[buf_ptr];
                                    if ('#' != ch2 && '0' != ch2)
                                        break;

                                    buf_ptr++;
                                    buf_region_len--;
                                }
                                segments.Add(new Segment { Type = SegmentType.NumberStringFormat, Index = numberFormatStart, EndIndex = --buf_ptr });
                                hasNumber = true;
                                hasZero = true;
                                goto NextChar;
                            // A dot after a fraction bar is an error. A second dot, or any dot in
                            // a date/time section, is kept as a plain character with `CharAt` -1,
                            // so the rewrite never touches it.
                            case '.':
                                if (hasNumerator) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                if (hasDecimalPoint || hasElapsedTime)
                                {
                                    segments.Add(new Segment { Type = SegmentType.ConstantChar, Index = buffer[buf_ptr], CharAt = -1 });
                                    // In a date/time section, a dot followed by zeros is a
                                    // fractional-second field of at most three zeros. "ss.000" is
                                    // accepted and "ss.0000" is an error.
                                    if (hasElapsedTime && buf_region_len > 0 && buffer[buf_ptr + 1] == '0')
                                    {
                                        int msEnd = buf_ptr + 1;
                                        while (--buf_region_len > 0 && buffer[msEnd + 1] == '0')
                                        {
                                            msEnd++;
                                        }
                                        if (msEnd - buf_ptr > 3) goto Error;
                                        segments.Add(new Segment { Type = SegmentType.Milisecond, Index = buf_ptr + 1, EndIndex = msEnd });
                                        buf_ptr = msEnd;
                                    }
                                }
                                else
                                {
                                    // The first dot in a numeric section is the decimal point,
                                    // unless the reading culture uses the dot as its group
                                    // separator. `CharAt` lets the rewrite substitute the target
                                    // culture's symbol.
                                    segments.Add(new Segment { Type = isUseDotAsGroupSeparator ? SegmentType.GroupSeparator : SegmentType.DecimalPoint, CharAt = buf_ptr });
                                    hasNumber = hasDecimalPoint = true;
                                }
                                goto NextChar;
                            case ',':
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                // In date/time sections a comma is plain text. Otherwise it is a
                                // group separator, or the decimal point when the reading culture
                                // uses its group character as the decimal point.
                                if (hasElapsedTime)
                                {
                                    segments.Add(new Segment { Type = SegmentType.ConstantChar, Index = buffer[buf_ptr], CharAt = -1 });
                                }
                                else
                                {
                                    segments.Add(new Segment { Type = isUseGroupSeparatorASDot ? SegmentType.DecimalPoint : SegmentType.GroupSeparator, CharAt = buf_ptr });
                                }
                                goto NextChar;
                            // '*' repeats the next character to fill the cell. Only one repeat is
                            // kept per section, and a later one replaces the earlier one, so in
                            // "*-0*x" only 'x' remains. A trailing '*' is an error.
                            case '*':
                                if (buf_region_len == 0) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                buf_ptr++;
                                buf_region_len--;

                                if (hasRepeat)
                                {
                                    segments.RemoveAt(segments.FindIndex(item => item.Type == SegmentType.Repeat));
                                }
                                segments.Add(new Segment { Type = SegmentType.Repeat, Index = format[buf_ptr] });
                                hasRepeat = true;
                                goto NextChar;
                            // '_' reserves the width of the following character, whose code goes
                            // in `Index`. A trailing '_' is an error.
                            case '_':
                                if (buf_region_len == 0) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                buf_ptr++;
                                buf_region_len--;
                                segments.Add(new Segment { Type = SegmentType.Space, Index = buffer[buf_ptr] });
                                goto NextChar;
                            // A run of '?' is one alignment placeholder segment. It counts as a
                            // numeric placeholder and can serve as numerator or denominator.
                            case '?':
                                if (hasElapsedTime || hasText) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                numberFormatStart = buf_ptr;
                                while (buf_region_len > 0 && *(buffer + buf_ptr + 1) == '?')
                                {
                                    buf_ptr++;
                                    buf_region_len--;
                                }
                                segments.Add(new Segment { Type = SegmentType.Align, Index = numberFormatStart, EndIndex = buf_ptr });
                                hasNumber = true;
                                hasZero = true;
                                hasAlign = true;
                                goto NextChar;
                            case '/':
                                // Inside a date/time section the slash is only a separator and
                                // joins or starts the pending literal run.
                                if (hasElapsedTime)
                                {
                                    if (start_literal != -1) goto NextChar;
                                    start_literal = buf_ptr;
                                    goto NextChar;
                                }

                                // A fraction bar cannot follow a decimal point or a second
                                // fraction bar, and cannot end the string.
                                if (hasDecimalPoint || hasNumerator) goto Error;
                                if (buf_region_len == 0) goto Error;
                                if (hasNumber)
                                {
                                    if (start_literal != -1)
                                    {
                                        FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                        start_literal = -1;
                                        quoted_literal = false;
                                    }
                                    // Searches backwards for a segment that
                                    // `CanBeNumeratorOrDenominator` accepts. Without one, as in
                                    // "%/", the slash is an error.
                                    int i_numerator = segments.Count - 1;
                                    while (i_numerator >= 0)
                                    {
                                        var seg = segments[i_numerator];
                                        if (seg.CanBeNumeratorOrDenominator(format)) goto FoundNumerator;
                                        i_numerator--;
                                    }
                                    goto Error;
                                FoundNumerator:
                                    segments.Add(new Segment { Type = SegmentType.Fraction });
                                    hasNumerator = true;
                                    hasZero = false;
                                }
                                else
                                {
                                    // With no number yet, a slash is accepted only right after a
                                    // g-run and is then handled like any other character. A
                                    // leading "/" is an error.
                                    int count_g_symbols = segments.Count;
                                    if (count_g_symbols == 0 || segments[count_g_symbols - 1].Type != SegmentType.G_Symbols) goto Error;
                                    goto OtherChar;
                                }
                                goto NextChar;
                            case 'B':
                            case 'b':
                                if (hasNumber || hasText) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                hasElapsedTime = true;
                                cnt = 1;
                                // Counts a run of 'b'/'B'. A run ending the format with an
                                // uppercase 'B' is an error.
                                while (buf_region_len > 0 && (*(buffer + buf_ptr + 1) == 'b' || *(buffer + buf_ptr + 1) == 'B'))
                                {
                                    cnt++;
                                    buf_ptr++;
                                    buf_region_len--;
                                }

                                if (0 == buf_region_len && buffer[buf_ptr] is 'B') goto Error;

                                // When no '1' or '2' follows, the run is a Buddhist year and
                                // cannot be combined with an earlier calendar tag. Its span is
                                // read as four letters when the run is longer than two and as two
                                // otherwise.
                                if (buf_region_len <= 0 || (*(buffer + buf_ptr + 1) is not '2' and not '1'))
                                {
                                    if (buddhistYear == 1) goto Error;

                                    buddhistYear = 2;

                                    segments.Add(new Segment { Type = SegmentType.BuddhistYear, Index = buf_ptr - (cnt > 2 ? 4 : 2) + 1, EndIndex = buf_ptr });

                                    goto NextChar;
                                }
                                else
                                {
                                    // Otherwise it is a calendar tag ("B1" Gregorian, "B2" Hijri).
                                    // It must be a single letter, must come before any other year
                                    // or calendar token, and may only be preceded by
                                    // regional-setting segments, as in "[$-409]B2yyyy".
                                    if (cnt > 1 || buddhistYear != 0) goto Error;

                                    for (int i_s = 0, cnt_s = segments.Count; i_s < cnt_s; i_s++)
                                    {
                                        if (segments[i_s].Type != SegmentType.RegionalSetting) goto Error;
                                    }

                                    buf_ptr++;
                                    buf_region_len--;

                                    var type = buffer[buf_ptr] is '2' ? SegmentType.ArabicHijriCalendar : SegmentType.GregorianCalendar;

                                    // When a regional culture was given and none of its optional
                                    // calendars match the tag, the tag is consumed without adding
                                    // a segment and `buddhistYear` stays unchanged.
                                    if (culture != null)
                                    {
                                        var calendars = culture.OptionalCalendars;
                                        if (type is SegmentType.ArabicHijriCalendar)
                                        {
                                            for (int i = 0; i < calendars.Length; i++)
                                            {
                                                if (calendars[i] is HijriCalendar) goto Ok;
                                            }
                                            goto NextChar;
                                        }
                                        else
                                        {
                                            for (int i = 0; i < calendars.Length; i++)
                                            {
                                                if (calendars[i] is GregorianCalendar) goto Ok;
                                            }
                                            goto NextChar;
                                        }
                                    Ok:
                                        ;
                                    }

                                    buddhistYear = 1;
                                    segments.Add(new Segment { Type = type });
                                    goto NextChar;
                                }
                            case 'M':
                            case 'm':
                                // Any m-run is a date/time token and cannot mix with number or
                                // text placeholders.
                                if (hasNumber || hasText) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                hasElapsedTime = true;
                                cnt = 1;
                                while (buf_region_len > 0 && ((*(buffer + buf_ptr + 1) | 0x20) == 'm'))
                                {
                                    cnt++;
                                    buf_ptr++;
                                    buf_region_len--;
                                }
                                // After an hour, one or two m's are minutes, as in "h:mm".
                                // Otherwise they are months, and `containsMonth` marks one or two
                                // m's so a following 's' can turn them into minutes, as in
                                // "mm:ss". Runs longer than five keep a four-letter span.
                                if (containsHour && cnt <= 2)
                                {
                                    segments.Add(new Segment { Type = SegmentType.Minute, Index = buf_ptr - cnt + 1, EndIndex = buf_ptr });
                                }
                                else
                                {
                                    segments.Add(new Segment { Type = SegmentType.Month, Index = buf_ptr - (cnt > 5 ? 4 : cnt) + 1, EndIndex = buf_ptr });
                                    containsMonth = (cnt <= 2);
                                }
                                goto NextChar;
                            case 'D':
                            case 'd':
                                // 'd'/'D' is a day letter only when it matches the language
                                // package's day letters. Otherwise it joins the literal text.
                                if (ch != dayNormalChar && ch != dayTenderdChar)
                                {
                                    goto PutLiteralChar;
                                }
                            // Also reached from the default case for localized day letters. A day
                            // clears `containsMonth`, so a later 's' leaves an earlier month
                            // alone, and runs of four or more keep a four-letter span.
                            DayFormat:
                                if (hasNumber || hasText) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                hasElapsedTime = true;
                                containsMonth = false;
                                cnt = 1;
                                while (buf_region_len > 0 && (*(buffer + buf_ptr + 1) == dayNormalChar || *(buffer + buf_ptr + 1) == dayTenderdChar))
                                {
                                    cnt++;
                                    buf_ptr++;
                                    buf_region_len--;
                                }
                                segments.Add(new Segment { Type = SegmentType.Day, Index = buf_ptr - (cnt >= 4 ? 4 : cnt) + 1, EndIndex = buf_ptr });
                                goto NextChar;
                            case 'Y':
                            case 'y':
                                if (ch != yearNormalChar && ch != yearTenderdChar)
                                {
                                    goto PutLiteralChar;
                                }
                            // Also reached from the default case and from 'a' when the package
                            // uses 'a' for years. The year span is read as four letters for runs
                            // longer than two and as two letters otherwise.
                            YearFormat:
                                if (hasNumber || hasText) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                hasElapsedTime = true;
                                containsMonth = false;
                                cnt = 1;
                                while (buf_region_len > 0 && (*(buffer + buf_ptr + 1) == yearNormalChar || *(buffer + buf_ptr + 1) == yearTenderdChar))
                                {
                                    cnt++;
                                    buf_ptr++;
                                    buf_region_len--;
                                }
                                segments.Add(new Segment { Type = SegmentType.Year, Index = buf_ptr - (cnt > 2 ? 4 : 2) + 1, EndIndex = buf_ptr });
                                goto NextChar;

                            case 'H':
                            case 'h':
                                if (hasNumber || hasText) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                hasElapsedTime = true;
                                cnt = 1;
                                while (buf_region_len > 0 && ((*(buffer + buf_ptr + 1) | 0x20) == 'h'))
                                {
                                    cnt++;
                                    buf_ptr++;
                                    buf_region_len--;
                                }

                                // Hours are 24-hour unless an AM/PM marker came earlier in the
                                // section. `containsHour24` lets a later marker convert these
                                // segments, and the span is at most two letters.
                                if (use24HourFormat)
                                {
                                    segments.Add(new Segment { Type = SegmentType.Hour24, Index = buf_ptr - (cnt == 1 ? 1 : 2) + 1, EndIndex = buf_ptr });
                                    containsHour24 = true;
                                }
                                else
                                {
                                    segments.Add(new Segment { Type = SegmentType.Hour12, Index = buf_ptr - (cnt == 1 ? 1 : 2) + 1, EndIndex = buf_ptr });
                                }
                                containsHour = true;
                                goto NextChar;
                            case 'S':
                            case 's':
                                if (hasNumber || hasText) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                hasElapsedTime = true;
                                cnt = 1;
                                while (buf_region_len > 0 && ((*(buffer + buf_ptr + 1) | 0x20) == 's'))
                                {
                                    cnt++;
                                    buf_ptr++;
                                    buf_region_len--;
                                }
                                // Seconds after a one- or two-letter month turn that month into
                                // minutes. Seconds also set `containsHour`, so a later "mm" reads
                                // as minutes, as in "ss:mm".
                                if (containsMonth)
                                {
                                    ReplaceLastMonthByMinute(segments);
                                    containsMonth = false;
                                }
                                segments.Add(new Segment { Type = SegmentType.Second, Index = buf_ptr - (cnt == 1 ? 1 : 2) + 1, EndIndex = buf_ptr });
                                containsHour = true;
                                goto NextChar;
                            case 'A':
                            case 'a':
                                // "a/p" in either case of 'p' is a short AM/PM marker. It switches
                                // the section to 12-hour and converts any earlier 24-hour
                                // segments.
                                if (buf_region_len >= 2 && *(buffer + buf_ptr + 1) == '/' && ((*(buffer + buf_ptr + 2) | 0x20) == 'p'))
                                {
                                    if (hasNumber || hasText) goto Error;
                                    hasElapsedTime = true;
                                    if (start_literal != -1)
                                    {
                                        FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                        start_literal = -1;
                                        quoted_literal = false;
                                    }
                                    buf_region_len -= 2;
                                    buf_ptr += 2;
                                    if (containsHour24)
                                    {
                                        ReplaceHour24(segments);
                                        containsHour24 = false;
                                    }

                                    use24HourFormat = false;
                                    segments.Add(new Segment { Type = SegmentType.AP, Index = buf_ptr - (cnt == 1 ? 1 : 2) + 1, EndIndex = buf_ptr });
                                    goto NextChar;
                                }

                                if (yearNormalChar == 'a') goto YearFormat;

                                // "am/pm" with any letter case is the long marker and is handled
                                // the same way, consuming four characters after the 'a'.
                                if (buf_region_len >= 4)
                                {
                                    if (((*(buffer + buf_ptr + 1) | 0x20) == 'm'))
                                    {
                                        if (*(buffer + buf_ptr + 2) == '/')
                                        {
                                            if (((*(buffer + buf_ptr + 3) | 0x20) == 'p'))
                                            {
                                                if (((*(buffer + buf_ptr + 4) | 0x20) == 'm'))
                                                {
                                                    if (hasNumber || hasText) goto Error;
                                                    hasElapsedTime = true;
                                                    if (start_literal != -1)
                                                    {
                                                        FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                                        start_literal = -1;
                                                        quoted_literal = false;
                                                    }
                                                    buf_region_len -= 4;
                                                    buf_ptr += 4;
                                                    if (containsHour24)
                                                    {
                                                        ReplaceHour24(segments);
                                                        containsHour24 = false;
                                                    }
                                                    use24HourFormat = false;
                                                    segments.Add(new Segment { Type = SegmentType.AmPm, Index = buf_ptr - (cnt == 1 ? 1 : 2) + 1, EndIndex = buf_ptr });
                                                    goto NextChar;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Otherwise a run of three or more 'a' is a day field, for example
                                // a weekday name, with the same four-letter cap as 'd'. Runs of
                                // one or two 'a' are left as literal text.
                                int start_day_cnt = buf_ptr;
                                cnt = 1;
                                while (buf_region_len > 0 && ((*(buffer + buf_ptr + 1) | 0x20) == 'a'))
                                {
                                    cnt++;
                                    buf_ptr++;
                                    buf_region_len--;
                                }
                                if (cnt <= 2) goto PutLiteralChar;
                                if (hasNumber || hasText) goto Error;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, start_day_cnt, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                hasElapsedTime = true;
                                segments.Add(new Segment { Type = SegmentType.Day, Index = buf_ptr - (cnt >= 4 ? 4 : cnt) + 1, EndIndex = buf_ptr });
                                goto NextChar;

                            case '上':
                                // "上午/下午" is the Japanese AM/PM marker with the same 12-hour
                                // effects. Any other '上' starts or extends a literal run.
                                if (buf_region_len >= 4
                                    && *(buffer + buf_ptr + 1) == '午'
                                    && *(buffer + buf_ptr + 2) == '/'
                                    && *(buffer + buf_ptr + 3) == '下'
                                    && *(buffer + buf_ptr + 4) == '午')
                                {
                                    if (hasNumber || hasText) goto Error;
                                    hasElapsedTime = true;
                                    if (start_literal != -1)
                                    {
                                        FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                        start_literal = -1;
                                        quoted_literal = false;
                                    }
                                    buf_region_len -= 4;
                                    buf_ptr += 4;
                                    if (containsHour24)
                                    {
                                        ReplaceHour24(segments);
                                        containsHour24 = false;
                                    }
                                    use24HourFormat = false;
                                    segments.Add(new Segment { Type = SegmentType.AmPmJapanese, Index = buf_ptr - (cnt == 1 ? 1 : 2) + 1, EndIndex = buf_ptr });
                                    goto NextChar;
                                }
                                else
                                {
                                    if (start_literal != -1) goto NextChar;
                                    start_literal = buf_ptr;
                                    goto NextChar;
                                }

                            case '@':
                            case '＠':
                                // The text placeholder, in ASCII or full-width form, cannot mix
                                // with number or date/time tokens. It also forbids a further
                                // section after this one (see the reset below).
                                if (hasNumber || hasElapsedTime) goto Error;
                                hasText = true;
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    start_literal = -1;
                                    quoted_literal = false;
                                }
                                segments.Add(new Segment { Type = SegmentType.Text });
                                goto NextChar;
                            case 'f':

                                // Outside date/time sections 'f' is literal text. Inside them a
                                // run of 'f' becomes a constant: a single `ConstantChar` or a
                                // `ConstantString` over the run.
                                if (!hasElapsedTime) goto PutLiteralChar;
                                start_literal = buf_ptr;
                                if (buf_region_len == 0)
                                {
                                    buf_ptr++;
                                }
                                else
                                {
                                    // `buf_ptr` ends on the first character after the run, so the
                                    // jump to `NextFormatChar` skips the usual pointer increment
                                    // and only decrements the remaining count.
                                    while (*(buffer + ++buf_ptr) == 'f')
                                    {
                                        if ((--buf_region_len) == 0)
                                        {
                                            buf_ptr++;
                                            break;
                                        }
                                    }
                                }

                                if (buf_ptr - start_literal == 1)
                                {
                                    segments.Add(new Segment { Type = SegmentType.ConstantChar, Index = buffer[start_literal], CharAt = -1 });
                                    start_literal = -1;
                                    quoted_literal = false;
                                    goto NextFormatChar;
                                }
                                segments.Add(new Segment { Type = SegmentType.ConstantString, Index = start_literal, EndIndex = buf_ptr - 1 });
                                start_literal = -1;
                                quoted_literal = false;
                                goto NextFormatChar;
                            // An apostrophe starts a literal run if none is pending and marks it
                            // as quoted. The apostrophe itself is inside the span handed to
                            // `FinishLiteralString`.
                            case '\'':
                                if (start_literal == -1) start_literal = buf_ptr;
                                quoted_literal = true;
                                goto NextChar;
                            case '\t':
                            case '\n':
                            case '\r':
                            case ' ':
                            case '\u00A0':
                                // Whitespace closes any pending literal and becomes its own
                                // segment spanning the whole run. The remaining count is reduced
                                // by the extra characters only after the loop.
                                if (start_literal != -1)
                                {
                                    FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                                    quoted_literal = false;
                                }
                                start_literal = buf_ptr;
                                while ((buf_region_len) != 0 && CoreRT.IsWhiteSpace(buffer[buf_ptr + 1]))
                                {
                                    buf_ptr++;
                                }
                                segments.Add(new Segment { Type = SegmentType.Whitespace, Index = start_literal, EndIndex = buf_ptr });
                                buf_region_len -= buf_ptr - start_literal;
                                start_literal = -1;
                                goto NextChar;
                            default:
                            // Reached for unmatched characters and for a slash that follows
                            // g-letters. Letters equal to the package's day or year characters are
                            // parsed as date tokens, and everything else starts or extends a
                            // literal run.
                            OtherChar:
                                if (ch == dayNormalChar || ch == dayTenderdChar)
                                {
                                    goto DayFormat;
                                }
                                else if (ch == yearNormalChar || ch == yearTenderdChar)
                                {
                                    goto YearFormat;
                                }
                            PutLiteralChar:
                                if (start_literal == -1) start_literal = buf_ptr;
                                goto NextChar;
                        }
                    // `NextChar` moves past the current character. `NextFormatChar` is the entry
                    // for cases whose pointer already sits on the next character.
                    NextChar:
                        buf_ptr++;
                    NextFormatChar:
                        buf_region_len = buf_region_len - 1;
                    }

                    // Closes a literal run that lasted until the ';' or the end of the string.
                    if (start_literal != -1)
                    {
                        FinishLiteralString(segments, buf_ptr, start_literal, quoted_literal);
                        start_literal = -1;
                        quoted_literal = false;
                    }
                    var seg_arr = segments.ToArray();

                    // Runs once per section. It breaks at the end of the string, otherwise resets
                    // the per-section state and jumps back to `Restart`.
                    while (true)
                    {
                        // A fraction bar without a later denominator placeholder fails here, as in
                        // "?/ x".
                        if (hasNumerator && !hasZero) goto Error;
                        // A culture from a regional tag is cloned when it or its number format is
                        // read-only, so it can be changed. Its group and decimal separators are
                        // then replaced by those of the formatter's own culture.
                        if (culture != null && !ReferenceEquals(culture, _cultureInfo))
                        {
                            var nfi = culture.NumberFormat;
                            if (culture.IsReadOnly)
                            {
                                culture = (CultureInfo)culture.Clone();
                            }
                            else if (!nfi.IsReadOnly)
                            {
                                goto Next;
                            }
                            culture.NumberFormat = nfi = (NumberFormatInfo)nfi.Clone();
                        Next:
                            var culture2NumberFormat = _cultureInfo.NumberFormat;

                            nfi.NumberGroupSeparator = culture2NumberFormat.NumberGroupSeparator;
                            nfi.NumberDecimalSeparator = culture2NumberFormat.NumberDecimalSeparator;
                        }
                        // The section stores `segments.ToArray()`, a separate array, because
                        // `segments` is cleared and reused for the next section.
                        ref var sectionFormatter = ref sections[i_fmt];
                        sectionFormatter._color = color;
                        sectionFormatter._dValue = dValue;
                        sectionFormatter._operator = compareOp;
                        sectionFormatter._cultureInfo = culture;
                        sectionFormatter._dbNum = dbNum;
                        sectionFormatter._segments = seg_arr;
                        // Type priority is date/time, then fraction, number, text, General, and
                        // finally plain literals. Date and time findings also feed the
                        // formatter-wide flags, which accumulate over all sections.
                        if (hasElapsedTime)
                        {
                            sectionFormatter.Type = SectionType.DateTime;
                            containsDateOrTimeFormat = true;

                            var containsElapsedTimeOnly = true;

                            // Classifies the date/time segments. Date fields set
                            // `containsDateFormat` and clock fields set `containsTimeFormat`.
                            // `containsElapsedTimeOnly` stays true only when no listed date,
                            // clock, marker, calendar or symbol segment occurs, for example a
                            // section holding only [h] and literals.
                            for (int i = 0, count = seg_arr.Length; i < count; i++)
                            {
                                switch (segType = seg_arr[i].Type)
                                {
                                    case SegmentType.Year:
                                    case SegmentType.Month:
                                    case SegmentType.Day:
                                    case SegmentType.BuddhistYear:
                                    case SegmentType.G_Symbols:
                                        containsDateFormat = true;
                                        containsElapsedTimeOnly = false;
                                        break;

                                    case SegmentType.Hour24:
                                    case SegmentType.Hour12:
                                    case SegmentType.Minute:
                                    case SegmentType.Second:
                                    case SegmentType.Milisecond:
                                        containsTimeFormat = true;
                                        containsElapsedTimeOnly = false;
                                        break;
                                    case SegmentType.SystemLongDateFormat:
                                    case SegmentType.SystemTimeFormat:
                                    case SegmentType.AmPm:
                                    case SegmentType.AmPmJapanese:
                                    case SegmentType.AP:
                                    case SegmentType.ArabicHijriCalendar:
                                    case SegmentType.GregorianCalendar:
                                    case SegmentType.E_Symbols:
                                    case SegmentType.R_Symbols:
                                        containsElapsedTimeOnly = false;
                                        break;
                                }
                            }
                            sectionFormatter._containsElapsedTimeOnly = containsElapsedTimeOnly;
                        }
                        else if (hasNumerator)
                        {
                            sectionFormatter.Type = SectionType.Fraction;
                        }
                        else if (hasNumber)
                        {
                            // `RearrangeThousandSeparators` may reorder group separators in the
                            // array. Its result adds the flag for a group separator after the
                            // decimal point.
                            if (RearrangeThousandSeparators(seg_arr))
                            {
                                sectionFormatter.Type = SectionType.Number | SectionType.HasGroupAfterDecimalPoint;
                            }
                            else
                            {
                                sectionFormatter.Type = SectionType.Number;
                            }
                        }
                        else if (hasText)
                        {
                            sectionFormatter.Type = SectionType.Text;
                        }
                        else if (hasGeneral)
                        {
                            sectionFormatter.Type = SectionType.General;
                        }
                        else
                        {
                            sectionFormatter.Type = SectionType.Literals;
                        }

                        // Feature flags are ORed onto the base type so the formatter can test each
                        // one on its own.
                        if (hasCurrency) sectionFormatter.Type |= SectionType.HasCurrency;
                        if (hasAlign) sectionFormatter.Type |= SectionType.HasAlign;
                        if (hasPercent) sectionFormatter.Type |= SectionType.HasPercent;
                        if (hasScientific) sectionFormatter.Type |= SectionType.HasScientific;
                        if (hasRepeat) sectionFormatter.Type |= SectionType.HasRepeat;

                        // `isGeneralFmt` stays true only while every section's type equals
                        // `SectionType.None`.
                        if (sectionFormatter.Type != SectionType.None) isGeneralFmt = false;


                        // A negative count means the end of the string was reached rather than a
                        // ';'. The current section is the last one.
                        if (buf_region_len < 0) break;

                        //Reset Section
                        if (++i_fmt == 1)
                        {
                            // The second section gets the default negative comparison, and any
                            // later section gets the default for other values.
                            compareOp = GroupCompareOperator.DefaultNegative;
                        }
                        else
                        {
                            compareOp = GroupCompareOperator.DefaultOthers;
                        }
                        // Clears all per-section state before the next section. `hasText` is not
                        // cleared; the check below uses it.
                        color = FormatColorEnum.None;
                        parsedColorResult = ParsedColorResult.None;
                        hasCondition = false;
                        hasNumerator = false;
                        hasDecimalPoint = false;
                        hasCurrency = false;
                        hasPercent = false;
                        containsHour = false;
                        containsHour24 = false;
                        containsMonth = false;
                        hasRepeat = false;
                        hasAlign = false;
                        hasScientific = false;
                        hasRegionalSetting = false;
                        buddhistYear = 0;
                        hasNumber = false;
                        hasElapsedTime = false;
                        use24HourFormat = true;
                        hasGeneral = false;
                        culture = null;
                        dbNum = -1;
                        segments.Clear();

                        // A ';' with characters after it starts a new section, but only if the
                        // section just finished had no text placeholder. So "0;@" parses while
                        // "@;0" is an error.
                        if (buf_region_len > 0)
                        {
                            if (hasText) goto Error;
                            buf_ptr++;
                            buf_region_len--;
                            goto Restart;
                        }

                        // A ';' as the last character adds one more, empty section. The forced -1
                        // makes the next iteration store it and then break, so "0;" has two
                        // sections.
                        seg_arr = Array.Empty<Segment>();
                        buf_region_len = -1;
                    }

                    // Counts the sections, including an empty trailing one.
                    _sectionLength = i_fmt + 1;

                    // The formatter counts as plain General only with a single section holding a
                    // single segment and no section type set.
                    _isGeneralFormatter = isGeneralFmt && i_fmt is 0 && sections[0]._segments.Length is 1;

                    _containsDateFormat = containsDateFormat;
                    _containsTimeFormat = containsTimeFormat;
                    _containsDateOrTimeFormat = containsDateOrTimeFormat;

                    // Without segments to convert, and with both cultures agreeing about the dot
                    // as a group separator, the input string is kept as it is.
                    if (!needsConversion
                        && isUseDotAsGroupSeparator == tenderdIsUseDotAsGroupSeparator //The special separator of the language and the current language are the same.
                        )
                    {
                        goto ArrangeType;
                    }

                    if (needsConversion)
                    {
                        // The escape style of the target culture decides how the `ConstantChar`
                        // and `ConstantChar2` escapes are rewritten. In `Invariant` mode it is
                        // taken from the workbook culture, or `CurrentCulture` when there is no
                        // workbook set.
                        useSlashAsEscapeChar = UseSlashAsEscapeChar(mode switch
                        {
                            NumberFormatConvertMode.Invariant => workbookSet?.Culture ?? CultureInfo.CurrentCulture,
                            _ => tenderdCulture,
                        });
                    }

                    // `buf_i` is the first source character not yet copied. Each replacement
                    // copies the unchanged text up to its span, appends the new text and moves
                    // `buf_i` past the span. This works only because segment positions increase
                    // across all sections.
                    int buf_i = 0;
                    var currentFormatStringBuilder = StringBuilderCache.Acquire(buflen);
                    for (int i_s = 0; i_s <= i_fmt; i_s++)
                    {
                        var segs = sections[i_s]._segments;
                        int segCount = segs.Length;
                        for (int i_ss = 0; i_ss < segCount; i_ss++)
                        {

                            switch (segs[i_ss].Type)
                            {
                                // Swaps the color-name span for the display name of the section's
                                // color. `Invariant` mode uses the English package and other modes
                                // use the current language package.
                                case SegmentType.ColorLocalized:
                                    //add other and color
                                    var s = segs[i_ss].Index;
                                    var n = segs[i_ss].EndIndex - s + 1;
                                    if (s != buf_i)
                                        currentFormatStringBuilder.Append(format, buf_i, s - buf_i);
                                    var color_string = (mode switch
                                    {
                                        NumberFormatConvertMode.Invariant => LanguagePackage.English,
                                        _ => languagePackage!,
                                    })
                                        .GetDisplayText(sections[i_s]._color);
                                    currentFormatStringBuilder.Append(color_string);
                                    buf_i = s + n;
                                    break;
                                // A backslash escape "\x" becomes "!x" when `Current` mode targets
                                // a culture without backslash escapes. Segments with `CharAt` -1
                                // (dots, commas and 'f' runs) are never rewritten.
                                case SegmentType.ConstantChar:
                                    if (mode is NumberFormatConvertMode.Current && !useSlashAsEscapeChar)
                                    {
                                        if ((s = segs[i_ss].CharAt) >= 0)
                                        {
                                            if (s != buf_i)
                                                currentFormatStringBuilder.Append(format, buf_i, s - buf_i);
                                            currentFormatStringBuilder.Append('!');
                                            currentFormatStringBuilder.Append((char)segs[i_ss].Index);
                                            buf_i = s + 2;
                                        }
                                    }
                                    break;
                                // A "!x" escape becomes "\x" in `Invariant` mode when the target
                                // does not treat backslash as an escape, replacing the two source
                                // characters.
                                case SegmentType.ConstantChar2:
                                    if (mode is NumberFormatConvertMode.Invariant && !useSlashAsEscapeChar)
                                    {
                                        if ((s = segs[i_ss].CharAt) >= 0)
                                        {
                                            if (s != buf_i)
                                                currentFormatStringBuilder.Append(format, buf_i, s - buf_i);
                                            currentFormatStringBuilder.Append('\\');
                                            currentFormatStringBuilder.Append((char)segs[i_ss].Index);
                                            buf_i = s + 2;
                                        }
                                    }
                                    break;
                                // In `Invariant` mode a literal backslash is written as two
                                // backslashes, consuming one source character.
                                case SegmentType.ConstantSlash:
                                    if (mode is NumberFormatConvertMode.Invariant)
                                    {
                                        if ((s = segs[i_ss].CharAt) >= 0)
                                        {
                                            if (s != buf_i)
                                                currentFormatStringBuilder.Append(format, buf_i, s - buf_i);
                                            currentFormatStringBuilder.Append('\\');
                                            currentFormatStringBuilder.Append('\\');
                                            buf_i = s + 1;
                                        }
                                    }
                                    break;
                                // Separators are replaced by the target culture's symbols only
                                // outside `Invariant` mode and only when the two cultures differ
                                // on the matching flag. Each replaces one source character.
                                case SegmentType.DecimalPoint:
                                    if (mode is not NumberFormatConvertMode.Invariant)
                                    {
                                        if (isUseDotAsGroupSeparator != tenderdIsUseDotAsGroupSeparator)
                                        {
                                            if ((s = segs[i_ss].CharAt) >= 0)
                                            {
                                                if (s != buf_i)
                                                    currentFormatStringBuilder.Append(format, buf_i, s - buf_i);
                                                currentFormatStringBuilder.Append(tenderdCulture.NumberFormat.NumberDecimalSeparator);
                                                buf_i = s + 1;
                                            }
                                        }
                                    }

                                    break;
                                case SegmentType.GroupSeparator:
                                    if (mode is not NumberFormatConvertMode.Invariant)
                                    {
                                        if (isUseGroupSeparatorASDot != tenderdISUseGroupSeparatorASDot)
                                        {
                                            if ((s = segs[i_ss].CharAt) >= 0)
                                            {
                                                if (s != buf_i)
                                                    currentFormatStringBuilder.Append(format, buf_i, s - buf_i);
                                                currentFormatStringBuilder.Append(tenderdCulture.NumberFormat.NumberGroupSeparator);
                                                buf_i = s + 1;
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    //fill

                    if (buf_i < buflen)
                    {
                        // Copies whatever follows the last replaced span.
                        currentFormatStringBuilder.Append(format, buf_i, buflen - buf_i);
                    }

                    _stringFormat = currentFormatStringBuilder.ToString();

                ArrangeType:
                    ;
                }
            }
            return true;
        // Restores the previous format string and marks the formatter as having no sections. The
        // culture and language package set at the start are not restored.
        Error:
            _stringFormat = lastFormat;
            _sectionLength = 0;
            return false;
        // Returns false with `_stringFormat` already set to the new format and `_sectionLength`
        // unchanged.
        HasErrorOrCantParse:
            return false;
        }
    }
}
