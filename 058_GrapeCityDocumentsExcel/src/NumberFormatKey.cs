/*
 * Reduces a number format string to a short classification key. The key is a letter code such as
 * "G", "F2", "C0", "P2", "S2" or a "D" date/time code, plus "-" when the second section carries a
 * color and "()" when the first section holds a parenthesis constant. The constructor records the
 * format's 1-based position in the built-in list and parses the string into a FormatTree. Key then
 * uses the built-in table first and otherwise runs the first section's tokens through a chain of
 * checks. All three results are computed on first read and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Parsers;

namespace GrapeCity.Documents.Excel
{
    internal class NumberFormatKey
    {
        /// <summary>
        /// 1-based position of the format string in formats.Items, or 0 when the string is empty or
        /// not in the list; Criteria1 maps selected positions straight to a code.
        /// </summary>
        private readonly int builtInIndex;
        /// <summary>
        /// Parse result that every token check reads; node spans index into tree.Text.
        /// </summary>
        private readonly FormatTree tree;
        /// <summary>
        /// Cached result of Key; null until the first read.
        /// </summary>
        private string key;
        /// <summary>
        /// A null value means not yet computed; HasParentheses and HasNegativeColor fill these on
        /// first read and reuse them afterwards.
        /// </summary>
        private bool? hasParentheses;
        private bool? hasNegativeColor;
        /// <summary>
        /// Supplies the built-in list and the LanguageCode that steers the currency and date
        /// checks.
        /// </summary>
        private InvariantFormats formats;

        public NumberFormatKey(string symbol, InvariantFormats formats)
        {
            // An empty or null format is parsed as "General" and keeps builtInIndex 0, so it never
            // takes the built-in shortcut.
            if (string.IsNullOrEmpty(symbol))
                symbol = "General";
            else
                this.builtInIndex = Array.IndexOf(formats.Items, symbol) + 1;
            this.formats = formats;
            this.tree = NumberFormatParser.ParseFormat(symbol);
        }

        public bool HasNegativeColor
        {
            get
            {
                // The second-section scan runs only on the first read; the result is stored in the
                // nullable field.
                if (!this.hasNegativeColor.HasValue)
                    this.hasNegativeColor = this.HasColorInSecondSection();
                return this.hasNegativeColor.Value;
            }
        }

        public bool HasParentheses
        {
            get
            {
                if (!this.hasParentheses.HasValue)
                    this.hasParentheses = this.ContainsParenthesis();
                return this.hasParentheses.Value;
            }
        }

        public string Key
        {
            get
            {
                if (this.key == null)
                {
                    // Suffixes are appended in a fixed order, so a "C2" format with both flags
                    // becomes "C2-()".
                    string content = this.DetermineFormatCode();
                    if (HasNegativeColor)
                        content += "-";
                    if (HasParentheses)
                        content += "()";
                    this.key = content;
                }
                return this.key;
            }
        }

        private bool HasColorInSecondSection()
        {
            // Only Section children of the root count, so a single-section format has no second
            // section and gets false; the Color token must be a direct child of that section.
            FormatNode secondSection = tree.Root.ChildNodes
                .Where((node) => node.Kind == NumberFormatTokenKind.Section)
                .Skip(1)
                .FirstOrDefault();
            if (secondSection == null)
                return false;
            return secondSection.ChildNodes.Where((node) => node.Kind == NumberFormatTokenKind.Color)
                .Any();
        }

        /// <summary>
        /// Covers only the first section: when the root's first child is a Section, that section's
        /// children are returned; otherwise the root's own children are returned. First() throws if
        /// the root has no children.
        /// </summary>
        private IReadOnlyList<FormatNode> GetNonStarSymbols()
        {
            FormatNode section = tree.Root;
            FormatNode tok = section.ChildNodes.First();
            if (tok.Kind == NumberFormatTokenKind.Section)
                return tok.ChildNodes;
            return section.ChildNodes;
        }

        private bool ContainsParenthesis()
        {
            return this.GetNonStarSymbols().Where(IsParenthesisConstant).Any();
        }

        /// <summary>
        /// Tries each test in turn and returns at the first hit, so the order decides the code. A
        /// built-in position wins over everything, and a General token or a slash gives "G".
        /// Whenever GetDPCs finds any token, the date classification is final even when it yields
        /// "G", so the percentage, currency, separator and number tests only see formats without
        /// such tokens.
        /// </summary>
        private string DetermineFormatCode()
        {
            string contentCriteria1 = null;
            this.Criteria1(ref contentCriteria1);
            if (contentCriteria1 != null)
                return contentCriteria1;
            IReadOnlyList<FormatNode> toks = this.GetNonStarSymbols();
            if (this.IsGeneral(toks))
                return "G";
            if (IsFraction(toks))
                return "G";
            if (IsScientific(toks))
                return "S" + this.GetDecimalComma(toks);
            FormatNode[] digitalPlaceholder = GetDPCs(toks);
            if (digitalPlaceholder.Any())
                return this.IsDefaultFormat(digitalPlaceholder,
                    HasGlobalizationTag(toks));
            if (IsPercentageCode(toks))
                return "P" + this.GetDecimalComma(toks);
            // Currency is tested before the thousands separator, so a currency format that also
            // groups digits gets "C" rather than ",".
            if (this.IsCurrencyCode(toks, formats.LanguageCode))
                return "C" + this.GetDecimalComma(toks);
            if (this.HasThousandsSeparator(toks))
                return "," + this.GetDecimalComma(toks);
            if (this.OccurNumCode(toks))
                return "F" + this.GetDecimalComma(toks);
            // Last fallback before "G": any numeric character in any token's text gives "F0".
            if (this.OccurDPCs(toks))
                return "F0";
            return "G";
        }

        private bool OccurDPCs(IReadOnlyList<FormatNode> tokens)
        {
            foreach (var token in tokens)
            {
                if (this.OccurDigit(TextSpanExtensions.GetText(token.Span, tree.Text)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// char.IsNumber also accepts non-ASCII numerals, such as full-width digits, and numeric
        /// symbols such as '½'.
        /// </summary>
        private bool OccurDigit(string text)
        {
            bool result = false;
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsNumber(text, i))
                    return true;
            }
            return result;
        }

        /// <summary>
        /// Leaves content untouched, and so null, for positions not listed: 0, 14, 16, 17 and
        /// everything from 22 up except 45 to 47. Those formats go through token analysis instead.
        /// Some positions share a code, for example 5 and 6 both give "C0".
        /// </summary>
        private void Criteria1(ref string content)
        {
            int contentF = this.builtInIndex;

            switch (contentF)
            {
                case 1:
                    content = "F0";
                    break;
                case 2:
                    content = "F2";
                    break;
                case 3:
                    content = ",0";
                    break;
                case 4:
                    content = ",2";
                    break;
                case 5:
                case 6:
                    content = "C0";
                    break;
                case 7:
                case 8:
                    content = "C2";
                    break;
                case 9:
                    content = "P0";
                    break;
                case 10:
                    content = "P2";
                    break;
                case 11:
                    content = "S2";
                    break;
                case 12:
                case 13:
                case 45:
                case 46:
                case 47:
                    content = "G";
                    break;
                case 15:
                    content = "D1";
                    break;
                case 18:
                    content = "D7";
                    break;
                case 19:
                    content = "D6";
                    break;
                case 20:
                    content = "D9";
                    break;
                case 21:
                    content = "D8";
                    break;
            }
        }

        /// <summary>
        /// When this finds a GlobalizationTag, IsDefaultFormat leaves hour and AmPm patterns as
        /// "G".
        /// </summary>
        private bool HasGlobalizationTag(IReadOnlyList<FormatNode> toks)
        {
            foreach (FormatNode tok in toks)
            {
                if (tok.Kind == NumberFormatTokenKind.GlobalizationTag)
                    return true;
            }
            return false;
        }

        private FormatNode FindGlobalizationTag(IReadOnlyList<FormatNode> toks)
        {
            foreach (FormatNode tok in toks)
            {
                if (tok.Kind == NumberFormatTokenKind.GlobalizationTag)
                    return tok;
            }
            return null;
        }

        private bool IsSupportedBy(InvariantFormats.LanguageCodeId languageCode, string tag)
        {
            if (languageCode == InvariantFormats.LanguageCodeId.ja_JP)
            {
                if (tag.Equals("[$-411]") || tag.Equals("[$-ja-JP]"))
                    return true;
            }
            if (languageCode == InvariantFormats.LanguageCodeId.zh_CN)
            {
                if (tag.Equals("[$-804]") || tag.Equals("[$-zh-CN]"))
                    return true;
            }
            if (languageCode == InvariantFormats.LanguageCodeId.en_US)
            {
                if (tag.Equals("[$-409]") || tag.Equals("[$-en-US]"))
                    return true;
            }
            return false;
        }

        private bool IsGeneral(IReadOnlyList<FormatNode> tokens)
        {
            return tokens.Where((node) => node.Kind == NumberFormatTokenKind.General).Any();
        }

        /// <summary>
        /// Keeps the tokens that FormatParsing classes as date or number tokens in their original
        /// order; IsDefaultFormat reads the pattern from index 0 onward in that order.
        /// </summary>
        private static FormatNode[] GetDPCs(IReadOnlyList<FormatNode> tokens)
        {
            return tokens.Where((node) => FormatParsing.IsDateOrNumberToken(node.Kind)).ToArray();
        }

        private static bool IsFraction(IReadOnlyList<FormatNode> tokens)
        {
            return tokens.Where((node) => node.Kind == NumberFormatTokenKind.Slash).Any();
        }

        private static bool IsScientific(IReadOnlyList<FormatNode> tokens)
        {
            return tokens.Where((node) => node.Kind == NumberFormatTokenKind.Scientific).Any();
        }

        private static bool IsPercentageCode(IReadOnlyList<FormatNode> tokens)
        {
            return tokens.Where((node) => node.Kind == NumberFormatTokenKind.Percentage).Any();
        }

        /// <summary>
        /// ja_JP and zh_CN look only for the ￥ constant and every other language only for "$", so a
        /// "$" format under ja_JP is not a currency code.
        /// </summary>
        private bool IsCurrencyCode(IReadOnlyList<FormatNode> tokens, InvariantFormats.LanguageCodeId languageCode)
        {
            if (languageCode == InvariantFormats.LanguageCodeId.ja_JP || languageCode == InvariantFormats.LanguageCodeId.zh_CN)
                return this.IsYenCode(tokens);
            return this.IsDollarCode(tokens);
        }

        private bool IsDollarCode(IReadOnlyList<FormatNode> tokens)
        {
            return tokens.Where(IsDollarConstant).Any();
        }

        private bool IsYenCode(IReadOnlyList<FormatNode> tokens)
        {
            return tokens.Where(IsYenConstant).Any();
        }

        private bool OccurNumCode(IReadOnlyList<FormatNode> tokens)
        {
            return tokens.Where((node) => FormatParsing.IsElapsedTimeToken(node.Kind) || node.Kind == NumberFormatTokenKind.Dot).Any();
        }

        /// <summary>
        /// Looks for a qualifying token directly followed by a CommaSequence, then any later
        /// qualifying token; in state 1 anything other than a comma drops back to 0. Example:
        /// qualifying, comma, literal, qualifying gives true (0 to 1 to 2, the literal is skipped,
        /// then true), while a trailing comma with nothing qualifying after it gives false.
        /// </summary>
        private bool HasThousandsSeparator(IReadOnlyList<FormatNode> tokens)
        {
            int contentA = 0;
            foreach (FormatNode tok in tokens)
            {
                switch (contentA)
                {
                    case 0:
                        if (FormatParsing.IsElapsedTimeToken(tok.Kind))
                        {
                            contentA = 1;
                        }
                        break;
                    case 1:
                        if (tok.Kind == NumberFormatTokenKind.CommaSequence)
                        {
                            contentA = 2;
                        }
                        else
                        {
                            contentA = 0;
                        }
                        break;
                    case 2:
                        if (FormatParsing.IsElapsedTimeToken(tok.Kind))
                            return true;
                        break;
                    default:
                        contentA = 0; break;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts characters, not tokens: after the first Dot and before any Scientific token, it
        /// adds up the span lengths of the qualifying tokens. With no Dot, SkipWhile drops
        /// everything and the result is "0". Example: one qualifying token of length 3 after the
        /// dot gives "3", so a percentage format becomes "P3".
        /// </summary>
        private string GetDecimalComma(IReadOnlyList<FormatNode> tokens)
        {
            return tokens
                .SkipWhile((node) => node.Kind != NumberFormatTokenKind.Dot)
                .Skip(1)
                .TakeWhile((node) => node.Kind != NumberFormatTokenKind.Scientific)
                .Where((node) => FormatParsing.IsElapsedTimeToken(node.Kind))
                .Sum((node) => node.Span.Count)
                .ToString();
        }

        /// <summary>
        /// Chooses a code from the first token's kind and the pattern of the tokens after it. Fewer
        /// than two tokens, an unmatched pattern, or the YearOfEra, invariant-culture and
        /// sequence-marker kinds all leave "G". With isLocalized true, hour and AmPm patterns also
        /// stay "G".
        /// </summary>
        private string IsDefaultFormat(FormatNode[] numberPlaceholders, bool isLocalized)
        {
            if (numberPlaceholders.Length < 2)
                return "G";
            string contentResult = "G";
            switch (numberPlaceholders[0].Kind)
            {
                case NumberFormatTokenKind.GenerationSequence:
                    contentResult = IsGenerationSequence(numberPlaceholders, contentResult, formats.LanguageCode);
                    break;
                case NumberFormatTokenKind.YearSequence:
                    contentResult = IsYearSequence(numberPlaceholders, contentResult, formats.LanguageCode);
                    break;
                case NumberFormatTokenKind.DaySequence:
                    contentResult = IsDaySequence(numberPlaceholders, contentResult, formats.LanguageCode);
                    break;
                case NumberFormatTokenKind.MonthSequence:
                    contentResult = IsMonthSequence(numberPlaceholders, contentResult, formats.LanguageCode);
                    break;
                case NumberFormatTokenKind.HourSequence:
                    if (!isLocalized)
                        contentResult = IsHourSequence(numberPlaceholders, contentResult, formats.LanguageCode);
                    break;
                case NumberFormatTokenKind.AmPm:
                    if (!isLocalized)
                        contentResult = IsAmPm(numberPlaceholders, contentResult, formats.LanguageCode);
                    break;
                case NumberFormatTokenKind.YearOfEraSequence:
                    break;
                case NumberFormatTokenKind.BeginInvariantCultureDateSequence:
                    break;
                case NumberFormatTokenKind.EndDateSequence:
                    break;
                case NumberFormatTokenKind.BeginTimeSequence:
                    break;
            }
            return contentResult;
        }

        /// <summary>
        /// en_US always keeps the incoming result; elsewhere, a GenerationSequence followed by
        /// YearOfEraSequence and then MonthSequence gives "D4", so at least three tokens are
        /// needed.
        /// </summary>
        private static string IsGenerationSequence(FormatNode[] numberPlaceholders, string result, InvariantFormats.LanguageCodeId languageCode)
        {
            if (languageCode == InvariantFormats.LanguageCodeId.en_US)
                return result;
            if (numberPlaceholders.Length < 3)
                return result;
            if (numberPlaceholders[1].Kind == NumberFormatTokenKind.YearOfEraSequence &&
                numberPlaceholders[2].Kind == NumberFormatTokenKind.MonthSequence)
                result = "D4";
            return result;
        }

        /// <summary>
        /// Index 1 is safe here because IsDefaultFormat has already required two tokens. Outside
        /// en_US, year then month gives "D2" when nothing follows and "D1" when a DaySequence comes
        /// third; en_US keeps the incoming result.
        /// </summary>
        private static string IsYearSequence(FormatNode[] numberPlaceholders, string result, InvariantFormats.LanguageCodeId languageCode)
        {
            if (languageCode == InvariantFormats.LanguageCodeId.en_US)
                return result;
            if (numberPlaceholders[1].Kind == NumberFormatTokenKind.MonthSequence)
            {
                if (numberPlaceholders.Length == 2)
                    return "D2";
                else if (numberPlaceholders[2].Kind == NumberFormatTokenKind.DaySequence)
                    return "D1";
            }
            return result;
        }

        /// <summary>
        /// The code depends only on the token pattern. Hour then minute gives "D9"; a third
        /// SecondSequence gives "D8", a third AmPm gives "D7", and second then AmPm as the third
        /// and fourth tokens give "D6". Five or more tokens keep the result.
        /// </summary>
        private static string IsHourSequence(FormatNode[] numberPlaceholders, string result,
            InvariantFormats.LanguageCodeId languageCode)
        {
            if (numberPlaceholders[1].Kind != NumberFormatTokenKind.MinuteSequence)
                return result;
            switch (numberPlaceholders.Length)
            {
                case 2:
                    result = "D9";
                    break;
                case 3:
                    if (numberPlaceholders[2].Kind == NumberFormatTokenKind.SecondSequence)
                        result = "D8";
                    if (numberPlaceholders[2].Kind == NumberFormatTokenKind.AmPm)
                        result = "D7";
                    break;
                case 4:
                    if ((numberPlaceholders[2].Kind == NumberFormatTokenKind.SecondSequence) &&
                        (numberPlaceholders[3].Kind == NumberFormatTokenKind.AmPm))
                        result = "D6";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Outside en_US, an AmPm followed by an hour and at least one more token is scanned from
        /// index 2 for minute and second tokens in any order. Minute plus second gives "D6", minute
        /// alone gives "D7", and second alone keeps the result.
        /// </summary>
        private static string IsAmPm(FormatNode[] numberPlaceholders, string result, InvariantFormats.LanguageCodeId languageCode)
        {
            if (languageCode == InvariantFormats.LanguageCodeId.en_US)
                return result;
            if (numberPlaceholders[1].Kind != NumberFormatTokenKind.HourSequence || numberPlaceholders.Length < 3)
                return result;
            bool flag1 = false;
            bool flag2 = false;
            for (int contentI = 2; contentI < numberPlaceholders.Length; contentI++)
            {
                if (numberPlaceholders[contentI].Kind == NumberFormatTokenKind.MinuteSequence)
                {
                    flag1 = true;
                }
                else if (numberPlaceholders[contentI].Kind == NumberFormatTokenKind.SecondSequence)
                {
                    flag2 = true;
                }
            }
            if (flag1)
            {
                if (flag2)
                    return "D6";
                return "D7";
            }
            return result;
        }

        /// <summary>
        /// Unlike the year and generation checks, this also runs for en_US, with different codes.
        /// Month, day, year gives "D4" in en_US and "D1" in ja_JP or zh_CN; month, year gives "D3"
        /// in en_US and "D2" in ja_JP or zh_CN; month, day alone gives "D5" in en_US and "D3" in
        /// ja_JP or zh_CN.
        /// </summary>
        private static string IsMonthSequence(FormatNode[] numberPlaceholders, string result,
            InvariantFormats.LanguageCodeId languageCode)
        {
            if (numberPlaceholders[1].Kind == NumberFormatTokenKind.YearSequence)
            {
                if (numberPlaceholders.Length == 2)
                {
                    if (languageCode == InvariantFormats.LanguageCodeId.ja_JP ||
                        languageCode == InvariantFormats.LanguageCodeId.zh_CN)
                        result = "D2";
                    else
                        result = "D3";
                }
                else if (numberPlaceholders[2].Kind == NumberFormatTokenKind.DaySequence)
                {
                    if (languageCode == InvariantFormats.LanguageCodeId.ja_JP ||
                        languageCode == InvariantFormats.LanguageCodeId.zh_CN)
                        result = "D1";
                    else
                        result = "D3";
                }
            }
            else if (numberPlaceholders[1].Kind == NumberFormatTokenKind.DaySequence)
            {
                if (numberPlaceholders.Length == 2)
                {
                    if (languageCode == InvariantFormats.LanguageCodeId.ja_JP ||
                        languageCode == InvariantFormats.LanguageCodeId.zh_CN)
                        result = "D3";
                    else
                        result = "D5";
                }
                else if (numberPlaceholders[2].Kind == NumberFormatTokenKind.YearSequence)
                {
                    if (languageCode == InvariantFormats.LanguageCodeId.ja_JP ||
                        languageCode == InvariantFormats.LanguageCodeId.zh_CN)
                        result = "D1";
                    else
                        result = "D4";
                }
            }
            return result;
        }

        /// <summary>
        /// Day then month gives "D3" for ja_JP or zh_CN and "D2" otherwise; day, month, year gives
        /// "D1" in every language.
        /// </summary>
        private static string IsDaySequence(FormatNode[] numberPlaceholders, string result, InvariantFormats.LanguageCodeId languageCode)
        {
            if (numberPlaceholders[1].Kind == NumberFormatTokenKind.MonthSequence)
            {
                if (numberPlaceholders.Length == 2)
                {
                    if (languageCode == InvariantFormats.LanguageCodeId.ja_JP ||
                        languageCode == InvariantFormats.LanguageCodeId.zh_CN)
                        result = "D3";
                    else
                        result = "D2";
                }
                else if (numberPlaceholders[2].Kind == NumberFormatTokenKind.YearSequence)
                    result = "D1";
            }
            return result;
        }

        /// <summary>
        /// Only ImplicitConstant and EscapeChar tokens count, and only in the first section, so an
        /// ExplicitConstant containing "(" does not set HasParentheses.
        /// </summary>
        private bool IsParenthesisConstant(FormatNode b)
        {
            return (b.Kind == NumberFormatTokenKind.ImplicitConstant || b.Kind == NumberFormatTokenKind.EscapeChar) &&
                   TextSpanExtensions.GetText(b.Span, tree.Text).Contains('(');
        }

        /// <summary>
        /// An implicit constant must be exactly "$", and an explicit constant is compared by its
        /// inner text, so a constant holding "US$" does not qualify.
        /// </summary>
        private bool IsDollarConstant(FormatNode b)
        {
            return (b.Kind == NumberFormatTokenKind.ImplicitConstant && TextSpanExtensions.GetText(b.Span, tree.Text) == "$") ||
                   (b.Kind == NumberFormatTokenKind.ExplicitConstant && TextSpanExtensions.GetInnerText(b.Span, tree.Text) == "$");
        }

        /// <summary>
        /// The same test as IsDollarConstant, applied to the ￥ character for ja_JP and zh_CN.
        /// </summary>
        private bool IsYenConstant(FormatNode b)
        {
            return (b.Kind == NumberFormatTokenKind.ImplicitConstant && TextSpanExtensions.GetText(b.Span, tree.Text) == "￥") ||
                   (b.Kind == NumberFormatTokenKind.ExplicitConstant && TextSpanExtensions.GetInnerText(b.Span, tree.Text) == "￥");
        }
    }
}
