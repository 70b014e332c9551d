/*
 * Tokenizes a number format string into a flat list of FormatNode objects held in a RootNode,
 * using a two-step state machine. In the Unknown state the current character only selects a token
 * kind, and the loop repeats without advancing. On the next pass the selected kind reads its
 * token, appends a node and moves index past it. Flags such as hasDot, hasMinute, jointDate and
 * isGeneSeqMese carry context from earlier tokens into later decisions. If any ';' was seen,
 * FormatParsing.SplitSections regroups the flat list into sections. Malformed input throws
 * NumberFormatParseException.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Parsers
{
    internal static class NumberFormatParser
    {
        #region Compile
        /// <summary>
        /// A null or empty format yields null rather than an empty tree.
        /// </summary>
        public static FormatTree ParseFormat(string formatString)
        {
            if (string.IsNullOrEmpty(formatString))
            {
                return null;
            }

            // separated
            bool separated = false;
            // Set once any date or time token has been read, and never reset, even by ';'. From
            // then on, '/' is parsed as literal text instead of a fraction slash.
            bool jointDate = false;
            // 内部保存数据
            string tmp = formatString;
            // 做判断，忽略大小写
            formatString = formatString.ToLowerInvariant();
            // Unknown means the next pass classifies a character. Any other value means the next
            // pass reads a token of that kind starting at index.
            NumberFormatTokenKind formatSyntaxKind = NumberFormatTokenKind.Unknown;
            // 首先把格式化代码解析成最小单元的集合
            RootNode contentChildren = new RootNode(formatString.Length);
            bool hasDot = false;
            // Every token node is appended here in source order.
            var children = contentChildren.Span;
            // Set by 'h' and by a TotalHours bracket token, so that a following 'm' is read as
            // minutes. Any 'm' and any ';' clear it.
            bool hasMinute = false;
            // True right after a fraction slash. Digits then form a DigitsConstant denominator,
            // and a literal run stops at the next digit.
            bool isGeneSeqMese = false;
            int length = formatString.Length;
            int index = 0;
            // Kinds that end with break consume one character at the bottom of the loop. Kinds
            // that end with continue have already advanced index themselves.
            while (index < length)
            {
                char ch = formatString[index];
                switch (formatSyntaxKind)
                {
                    // 未知语法
                    case NumberFormatTokenKind.Unknown:
                        // Nearly every case here only sets formatSyntaxKind and continues, so the
                        // same character is read again by the chosen kind on the next pass.
                        switch (ch)
                        {
                            case '#':
                                formatSyntaxKind = NumberFormatTokenKind.SharpSequence;
                                continue;
                            case '0':
                                formatSyntaxKind = NumberFormatTokenKind.ZeroSequence;
                                continue;
                            case '1':
                            case '2':
                            case '3':
                            case '4':
                            case '5':
                            case '6':
                            case '7':
                            case '8':
                            case '9':
                                // Outside a fraction denominator, the digits 1 to 9 are plain
                                // literal text.
                                formatSyntaxKind = isGeneSeqMese ? NumberFormatTokenKind.DigitsConstant
                                    : NumberFormatTokenKind.ImplicitConstant;
                                continue;
                            case '?':
                                formatSyntaxKind = NumberFormatTokenKind.QuestionMarkSequence;
                                continue;
                            case '.':
                                // Only the first '.' of a section is the decimal point. For
                                // example, in "0.0.0" the second '.' becomes literal text.
                                if (hasDot)
                                {
                                    formatSyntaxKind = NumberFormatTokenKind.ImplicitConstant;
                                    continue;
                                }
                                formatSyntaxKind = NumberFormatTokenKind.Dot;
                                hasDot = true;
                                continue;
                            // 反斜线后的字符也为指定字型，但是自身不显示
                            case '\\':
                                formatSyntaxKind = NumberFormatTokenKind.EscapeChar;
                                continue;

                            // 册符号字元中的千分位字元
                            case ',':
                                // A ',' at position 0 of the whole string is literal. Anywhere
                                // else it starts a CommaSequence run.
                                formatSyntaxKind = index == 0 ? NumberFormatTokenKind.ImplicitConstant : NumberFormatTokenKind.CommaSequence;
                                continue;

                            case ';':
                                // A new section starts, so the per-section flags hasDot and
                                // hasMinute are cleared, while jointDate is kept.
                                formatSyntaxKind = NumberFormatTokenKind.Semicolon;
                                separated = true;
                                hasDot = false;
                                hasMinute = false;
                                continue;

                            // 留出与下一个字元同样的空间
                            case '_':
                                formatSyntaxKind = NumberFormatTokenKind.EscapeSpace;
                                continue;
                            // 显示分钟
                            // 显示月
                            case 'm':
                                // After 'h', an 'm' means minutes, unless the character two
                                // positions ahead is also 'm'. For example, "h:mm" gives minutes,
                                // but "h mmm" gives months. Without a preceding 'h', 'm' is a
                                // month, and a later seconds token may relabel it as minutes.
                                if (hasMinute)
                                {
                                    formatSyntaxKind = NumberFormatTokenKind.MinuteSequence;
                                    if (index + 2 < length && formatString[index + 2] == 'm')
                                    {
                                        formatSyntaxKind = NumberFormatTokenKind.MonthSequence;
                                    }
                                }
                                else
                                {
                                    formatSyntaxKind = NumberFormatTokenKind.MonthSequence;
                                }
                                hasMinute = false;
                                continue;
                            // 显示日
                            case 'd':
                                formatSyntaxKind = NumberFormatTokenKind.DaySequence;
                                continue;
                            // 显示年
                            case 'y':
                                formatSyntaxKind = NumberFormatTokenKind.YearSequence;
                                continue;
                            // 显示小时
                            case 'h':
                                formatSyntaxKind = NumberFormatTokenKind.HourSequence;
                                hasMinute = true;
                                continue;
                            // 显示秒钟
                            case 's':
                                formatSyntaxKind = NumberFormatTokenKind.SecondSequence;
                                continue;
                            // 引号符号中的任何文字都直接显示，无需引号
                            case '\"':
                                formatSyntaxKind = NumberFormatTokenKind.ExplicitConstant;
                                continue;
                            case 'g':
                                // "general" is matched at the current position and produces a
                                // General token. Any other 'g' starts a GenerationSequence.
                                if (PrefixMatcher.StartsWithAt("general", formatString, index))
                                {
                                    formatSyntaxKind = NumberFormatTokenKind.General;
                                }
                                else
                                {
                                    formatSyntaxKind = NumberFormatTokenKind.GenerationSequence;
                                }
                                continue;
                            case 'e':
                                formatSyntaxKind = NumberFormatTokenKind.YearOfEraSequence;
                                // Scientific is chosen only when the original character is an
                                // uppercase 'E' followed by '+' or '-'. For example, "0.00E+00" is
                                // scientific, while "0.00e+00" or an 'e' not followed by a sign
                                // becomes a YearOfEraSequence.
                                if (index + 1 >= length || (formatString[index + 1] != '+' && formatString[index + 1] != '-' || tmp[index] != 'E'))
                                {
                                    continue;
                                }
                                formatSyntaxKind = NumberFormatTokenKind.Scientific;
                                continue;
                            // [字色]
                            // [条件]
                            // [国际化代码-非指定区域的符号]
                            // [货币符号-指定区域的符号]
                            case '[':
                                // Special bracket forms need at least three more characters after
                                // '['. "[$-" is a GlobalizationTag, other "[$" openings are
                                // LocalizedCurrency, and "[<", "[=" or "[>" open a Condition.
                                // Everything else, including short forms such as "[h]", is handed
                                // to the generic Bracket reader.
                                if (index + 3 < length)
                                {
                                    if (formatString[index + 1] == '$')
                                    {
                                        if (formatString[index + 2] == '-')
                                        {
                                            formatSyntaxKind = NumberFormatTokenKind.GlobalizationTag;
                                        }
                                        else
                                        {
                                            formatSyntaxKind = NumberFormatTokenKind.LocalizedCurrency;
                                        }
                                        continue;
                                    }
                                    switch (formatString[index + 1])
                                    {
                                        case '<':
                                        case '=':
                                        case '>':
                                            formatSyntaxKind = NumberFormatTokenKind.Condition;
                                            continue;
                                    }
                                }
                                formatSyntaxKind = NumberFormatTokenKind.Bracket;
                                continue;
                            // This character is a token only when one of DateTimeValue.AmPmNames
                            // matches at this position. Otherwise it is literal text.
                            case '上':
                                formatSyntaxKind = PrefixMatcher.StartsWithAny(DateTimeValue.AmPmNames, formatString, index)
                                    ? NumberFormatTokenKind.AmPm
                                    : NumberFormatTokenKind.ImplicitConstant;
                                continue;

                            case 'a':
                                // If no AM/PM name matches, a run of at least three 'a' characters
                                // is a DayOfWeekSequence. For example, "aaa" at the start of a
                                // three-character string qualifies. Fewer than three, or too
                                // little text left, makes it literal.
                                if (PrefixMatcher.StartsWithAny(DateTimeValue.AmPmNames, formatString, index))
                                {
                                    formatSyntaxKind = NumberFormatTokenKind.AmPm;
                                }
                                else if (index + 2 < length)
                                {
                                    formatSyntaxKind = NumberFormatTokenKind.DayOfWeekSequence;
                                    for (int i = 1; i <= 2; ++i)
                                    {
                                        if (formatString[index + i] != 'a')
                                        {
                                            formatSyntaxKind = NumberFormatTokenKind.ImplicitConstant;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    formatSyntaxKind = NumberFormatTokenKind.ImplicitConstant;
                                }
                                continue;
                            // '@' 产生文本格式占位符
                            case '@':
                                formatSyntaxKind = NumberFormatTokenKind.At;
                                continue;
                            // n/n形式的分数
                            case '/':
                                // '/' is a fraction slash only if it is not the last character and
                                // no date or time token has appeared yet. For example, in "# ?/?"
                                // it is a slash, but in "m/d" it is literal text.
                                formatSyntaxKind = NumberFormatTokenKind.ImplicitConstant;
                                if (index + 1 < length && !jointDate)
                                {
                                    formatSyntaxKind = NumberFormatTokenKind.Slash;
                                }
                                continue;
                            // 百分比
                            case '%':
                                formatSyntaxKind = NumberFormatTokenKind.Percentage;
                                continue;
                            // '*' 产生重复的字符（直到占满列宽）
                            case '*':
                                formatSyntaxKind = NumberFormatTokenKind.Fill;
                                continue;
                            // 隐式常量
                            default:
                                formatSyntaxKind = NumberFormatTokenKind.ImplicitConstant;
                                continue;
                        }
                        break;
                    case NumberFormatTokenKind.General:
                        // The General token spans 7 characters. Adding 6 here, plus the increment
                        // at the bottom of the loop, moves past all 7.
                        children.Add(new KindNode(formatSyntaxKind, index, 7));
                        index += 6;
                        break;
                    case NumberFormatTokenKind.Condition:
                        // The condition text runs through the next ']'. Without one, parsing
                        // fails.
                        if (TryReadBracket(formatString, ref formatSyntaxKind, children, ref index))
                        {
                            continue;
                        }
                        throw new NumberFormatParseException(new ArgumentException("Missing char ']'."));
                    case NumberFormatTokenKind.Semicolon:
                        // If the list is empty or already ends with ';', an Empty node is inserted
                        // first. For example, ";0" becomes Empty, Semicolon and the rest.
                        AddEmptySection(children, index);
                        children.Add(new KindNode(formatSyntaxKind, index));
                        break;
                    // E+ / E-
                    case NumberFormatTokenKind.Scientific:
                        // The 'E' and its sign form one node of length 2. The post-increment here
                        // and the increment at the bottom of the loop skip both characters.
                        children.Add(new KindNode(formatSyntaxKind, index++, 2));
                        break;
                    case NumberFormatTokenKind.Dot:
                        children.Add(new KindNode(formatSyntaxKind, index));
                        break;
                    case NumberFormatTokenKind.DigitsConstant:
                        // Reads the whole denominator digit run after a slash as one token. For
                        // example, in "# ?/16" the run "16" has length 2. A run longer than 5
                        // digits throws. The lambda sees index before it is advanced, so the node
                        // records the start of the run.
                        ReadSequence(ref formatSyntaxKind, formatString, c =>
                        {
                            if (c > 5)
                            {
                                throw new NumberFormatParseException(new ArgumentException("Denominator.Length cannot greater than 5."));
                            }
                            children.Add(new TokenNode(index, c, formatSyntaxKind));
                        }, length, ref index, char.IsDigit);
                        isGeneSeqMese = false;
                        continue;
                    case NumberFormatTokenKind.Slash:
                        children.Add(new KindNode(formatSyntaxKind, index));
                        // Marks that a denominator may follow, which changes how the next digit is
                        // classified.
                        isGeneSeqMese = true;
                        break;
                    case NumberFormatTokenKind.Percentage:
                        children.Add(new KindNode(formatSyntaxKind, index));
                        break;
                    case NumberFormatTokenKind.At:
                        children.Add(new KindNode(formatSyntaxKind, index));
                        break;
                    case NumberFormatTokenKind.Fill:
                        // '*' takes the next character as its fill character, so the node has
                        // length 2. A trailing '*' has no fill character and throws.
                        if (index + 1 < length)
                        {
                            children.Add(new KindNode(formatSyntaxKind, index++, 2));
                        }
                        else
                        {
                            throw new NumberFormatParseException(new ArgumentException("Char expected after '*'."));
                        }
                        break;
                    case NumberFormatTokenKind.EscapeSpace:
                        // The pre-increment checks that a character follows '_'. The node then
                        // starts back at '_' with length 2, and the bottom increment moves past
                        // the pair.
                        if (++index >= length)
                        {
                            throw new NumberFormatParseException(new ArgumentException("Char expected after '_'."));
                        }
                        children.Add(new KindNode(formatSyntaxKind, index - 1, 2));
                        break;
                    case NumberFormatTokenKind.EscapeChar:
                        // Same pattern as '_': the escaped character must exist, and the node
                        // covers the backslash and that character.
                        if (++index >= length)
                        {
                            throw new NumberFormatParseException(new ArgumentException("Char expected after '\\'."));
                        }
                        children.Add(new KindNode(formatSyntaxKind, index - 1, 2));
                        break;
                    case NumberFormatTokenKind.QuestionMarkSequence:
                    case NumberFormatTokenKind.SharpSequence:
                    case NumberFormatTokenKind.ZeroSequence:
                    case NumberFormatTokenKind.CommaSequence:
                        isGeneSeqMese = false;
                        // Each run of the same placeholder character becomes one TokenNode whose
                        // count is the run length. For example, "#,##0" gives '#' 1, ',' 1, '#' 2
                        // and '0' 1.
                        ReadSequence(ref formatSyntaxKind, formatString, c => children.Add(new TokenNode(index, c, formatSyntaxKind)), length, ref index, ch);
                        continue;
                    case NumberFormatTokenKind.DayOfWeekSequence:
                    case NumberFormatTokenKind.GenerationSequence:
                    case NumberFormatTokenKind.YearOfEraSequence:
                    case NumberFormatTokenKind.MonthSequence:
                    case NumberFormatTokenKind.DaySequence:
                    case NumberFormatTokenKind.YearSequence:
                    case NumberFormatTokenKind.HourSequence:
                    case NumberFormatTokenKind.MinuteSequence:
                        // Date and time runs are read the same way, matching the lowercased
                        // character ch, so "yyyy" is one YearSequence of count 4. Each one sets
                        // jointDate.
                        jointDate = true;
                        ReadSequence(ref formatSyntaxKind, formatString, c => children.Add(new TokenNode(index, c, formatSyntaxKind)), length, ref index, ch);
                        continue;
                    case NumberFormatTokenKind.SecondSequence:
                        jointDate = true;
                        // After reading a seconds run, the loop scans backwards and relabels the
                        // nearest earlier MonthSequence whose Span.Count is at most 2 as minutes.
                        // It stops at the first MinuteSequence and skips every other node,
                        // including longer month runs. For example, "mm:ss" turns its "mm" into
                        // minutes.
                        ReadSequence(ref formatSyntaxKind, formatString, d => children.Add(new TokenNode(index, d, formatSyntaxKind)), length, ref index, 's');
                        for (int j = children.Count - 1; j >= 0; j--)
                        {
                            FormatNode syntax = children[j];
                            if (syntax.Kind == NumberFormatTokenKind.MinuteSequence) break;
                            if (syntax.Kind != NumberFormatTokenKind.MonthSequence || syntax.Span.Count > 2) continue;
                            syntax.Kind = NumberFormatTokenKind.MinuteSequence;
                            break;
                        }
                        continue;
                    case NumberFormatTokenKind.AmPm:
                        // The AM/PM token is 3 characters when a '/' follows its first letter, for
                        // example "a/p", and 5 characters otherwise, for example "am/pm".
                        var amLength = formatString[index + 1] == '/' ? 3 : 5;
                        children.Add(new KindNode(formatSyntaxKind, index, amLength));
                        index += amLength;
                        jointDate = true;
                        formatSyntaxKind = NumberFormatTokenKind.Unknown;
                        continue;
                    // 额外的格式化标记
                    case NumberFormatTokenKind.Bracket:
                        // 已经处理过的字符数
                        int subLength = 0;
                        // FormatParsing.ParseBracketToken reports the token kind and how many
                        // characters it consumed. An Unknown kind throws. A TotalHours token sets
                        // hasMinute, so in "[h]:mm" the "mm" is read as minutes.
                        NumberFormatTokenKind continueSeq = FormatParsing.ParseBracketToken(formatString, index, out subLength);
                        if (continueSeq == NumberFormatTokenKind.Unknown)
                        {
                            throw new NumberFormatParseException(new NotSupportedException("Not supported bracket block detected."));
                        }
                        else if (continueSeq == NumberFormatTokenKind.TotalHours)
                        {
                            hasMinute = true;
                        }
                        children.Add(new KindNode(continueSeq, index, subLength));
                        index += subLength;
                        formatSyntaxKind = NumberFormatTokenKind.Unknown;
                        continue;
                    // [$- - AK SEQ] ex. [$-804] UI language is Chinese(Simplified)
                    case NumberFormatTokenKind.GlobalizationTag:
                        // Reads through the closing ']', the same way a condition is read.
                        if (TryReadBracket(formatString, ref formatSyntaxKind, children, ref index))
                        {
                            continue;
                        }
                        throw new NumberFormatParseException(new ArgumentException("Missing char ']'."));
                    // 格式化货币符号代码
                    case NumberFormatTokenKind.LocalizedCurrency:
                        if (TryReadBracket(formatString, ref formatSyntaxKind, children, ref index))
                        {
                            continue;
                        }
                        throw new NumberFormatParseException(new ArgumentException("Missing char ']'."));
                    // 以引号区分的，引号内所有文字原样显示
                    case NumberFormatTokenKind.ExplicitConstant:
                        {
                            bool isClosed = false;
                            // The quoted text ends at the next '"', and the node covers both
                            // quotes. For example, "\"ab\"0" yields a node at 0 with length 4 and
                            // resumes at index 4.
                            for (int i = index + 1; i < formatString.Length; i++)
                            {
                                if (formatString[i] != '"')
                                    continue;
                                children.Add(new KindNode(formatSyntaxKind, index, i - index + 1));
                                index = i + 1;
                                formatSyntaxKind = NumberFormatTokenKind.Unknown;
                                isClosed = true;
                                break;
                            }

                            if (isClosed)
                            {
                                continue;
                            }
                            throw new NumberFormatParseException(new ArgumentException("Missing char '\"'."));
                        }
                    case NumberFormatTokenKind.ImplicitConstant:
                        {
                            // Extends the literal run until DigitPlaceholderToken.ClassifyChar
                            // returns true, or returns null for a position where IsExtraToken is
                            // true. A false result, or null without an extra token, adds the
                            // character to the run. After a fraction slash, a digit also ends the
                            // run.
                            var count = 1;
                            for (int i = index + 1; i < length; i++)
                            {
                                if (isGeneSeqMese && char.IsDigit(formatString[i]))
                                {
                                    break;
                                }
                                var ns = DigitPlaceholderToken.ClassifyChar(formatString[i]);
                                if (ns != null)
                                {
                                    if (ns.Value)
                                    {
                                        break;
                                    }
                                    count++;
                                }
                                else
                                {
                                    if (DigitPlaceholderToken.IsExtraToken(formatString, i))
                                    {
                                        break;
                                    }
                                    count++;
                                }
                            }
                            children.Add(new DigitPlaceholderToken(count, index));
                            formatSyntaxKind = NumberFormatTokenKind.Unknown;
                            index += count;
                            continue;
                        }
                    default:
                        // Any kind selected above but not handled here is an internal error.
                        throw new InvalidOperationException("内部错误: SyntaxKind 未处理");
                }
                // Shared tail for the kinds that ended with break: go back to classification and
                // consume one character.
                formatSyntaxKind = NumberFormatTokenKind.Unknown;
                index++;
            }

            if (separated)
            {
                // Adds an Empty node if the format ends with ';', for example "0;" gives a
                // trailing Empty section. The flat list is then split into sections.
                AddEmptySection(children, children.Count - 1);
                FormatParsing.SplitSections(contentChildren);
            }

            // The tree keeps the original-case format string, not the lowercased copy.
            return new ParsedFormatTree(tmp, contentChildren);
        }

        /// <summary>
        /// Searches for ']' starting two characters after '[', past the bracket and its marker
        /// character. On success it appends one node spanning through the ']', moves index past it,
        /// resets kind and returns true. It returns false if no ']' follows, and the callers throw
        /// in that case.
        /// </summary>
        private static bool TryReadBracket(string formatString, ref NumberFormatTokenKind kind,
            List<FormatNode> formatChildren, ref int index)
        {
            for (int i = index + 2; i < formatString.Length; i++)
            {
                if (formatString[i] != ']')
                    continue;
                formatChildren.Add(new KindNode(kind, index, i - index + 1));
                index = i + 1;
                kind = NumberFormatTokenKind.Unknown;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a zero-length Empty node at endIndex when the list is empty or ends with a
        /// Semicolon, so that every section has at least one node.
        /// </summary>
        private static void AddEmptySection(List<FormatNode> formatChildren, int endIndex)
        {
            if (formatChildren.Count == 0 || formatChildren[formatChildren.Count - 1].Kind == NumberFormatTokenKind.Semicolon)
            {
                formatChildren.Add(new KindNode(NumberFormatTokenKind.Empty, endIndex, 0));
            }
        }

        /// <summary>
        /// 遇到这种的时候, 将连续同类型的添加以长度为格式化的类型添加
        /// ??? ### 000 ,,,, 就长度为３
        /// </summary>
        private static void ReadSequence(ref NumberFormatTokenKind kind, string str, Action<int> callback, int length, ref int index, char mark)
        {
            // Assumes the character at index already belongs to the run, so count starts at 1. For
            // example, "###0" from index 0 gives a count of 3. The callback runs before index
            // advances, so the callers' lambdas record the run's start position.
            int count = 1;
            for (int i = index + 1; i < length; i++)
            {
                if (str[i] != mark)
                    break;
                count++;
            }
            callback(count);
            kind = NumberFormatTokenKind.Unknown;
            index += count;
        }

        /// <summary>
        /// 遇到这种的时候, 将连续同类型的添加以长度为格式化的类型添加
        /// ?/? ?/?? ??/??? 这样的分数形式要把分母当做一个个体来解析
        /// </summary>
        private static void ReadSequence(ref NumberFormatTokenKind kind, string str, Action<int> callback, int length, ref int index, Predicate<char> predicate)
        {
            // Same as the character overload, but the run continues while the predicate holds,
            // which lets a whole digit denominator be read as one run.
            int count = 1;
            for (int i = index + 1; i < length; i++)
            {
                if (!predicate(str[i]))
                    break;
                count++;
            }

            callback(count);
            kind = NumberFormatTokenKind.Unknown;
            index += count;
        }
        #endregion Compile
    }
}
