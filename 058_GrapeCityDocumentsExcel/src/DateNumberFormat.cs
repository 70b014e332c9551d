/*
 * Turns a tokenized number-format section into an ordered list of date format parts, with layout,
 * color, fill, locale tag and elapsed-time details, or returns null when the section is not taken
 * as a date format. Parse first scans all tokens for flags and rejects bad year and fraction
 * combinations. It then resolves one builder through FormatResolver and walks the tokens once,
 * asking that builder for a part per date or literal token. Parts keep token order, so FillIndex
 * and TotalTimeIndex are positions in Tokens. The constructors only store values and do no
 * checking.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    // 分节中数字格式的表示。
    internal class DateNumberFormat
    {
        #region 构造函数
        /// <summary>
        /// Leaves every other property at its default; the full constructor chains here to set
        /// Tokens.
        /// </summary>
        public DateNumberFormat(IReadOnlyList<DateFormatPart> tokens)
        {
            this.Tokens = tokens;
        }

        // 正常数字、文本、日期公用的构造方法。
        // 构造一般项。
        public DateNumberFormat(IReadOnlyList<DateFormatPart> tokens, string localeTag, int fractionDigits, CellFormatKind layout, PaletteColor? color, char fillChar, int fillIndex, bool isGregorianOnly, int totalTimeIndex, bool hasTotalTime, bool hasTotalMinutesOrSeconds) : this(tokens)
        {
            this.LocaleTag = localeTag;
            this.FractionDigits = fractionDigits;
            this.Layout = layout;
            this.Color = color;
            this.FillChar = fillChar;
            this.FillIndex = fillIndex;
            this.IsGregorianOnly = isGregorianOnly;
            this.TotalTimeIndex = totalTimeIndex;
            this.HasTotalTime = hasTotalTime;
            this.HasTotalMinutesOrSeconds = hasTotalMinutesOrSeconds;
        }
        #endregion

        #region 公开属性
        public IReadOnlyList<DateFormatPart> Tokens { get; private set; }

        // 年代区域标签结果。
        public string LocaleTag { get; private set; }

        // 分数所占位数。
        public int FractionDigits { get; set; }

        public CellFormatKind Layout { get; private set; }

        public PaletteColor? Color { get; private set; }

        public bool IsCalendarBased { get; private set; }

        public char FillChar { get; private set; }

        /// <summary>
        /// This is the position in Tokens that the next part would take when the fill token was
        /// read, or -1 without one; the fill itself never becomes a part.
        /// </summary>
        public int FillIndex { get; private set; }

        public bool IsGregorianOnly { get; set; }

        /// <summary>
        /// Index in Tokens of the last TotalHours, TotalMinutes or TotalSeconds part, or -1 when
        /// there is none.
        /// </summary>
        public int TotalTimeIndex { get; set; }

        public bool HasTotalTime { get; private set; }

        public bool HasTotalMinutesOrSeconds { get; internal set; }
        #endregion

        // 将一系列的数字格式整理为数字格式段。
        public static DateNumberFormat Parse(IReadOnlyList<FormatNode> tokens, string format, InvariantFormats formats)
        {
            // Layout stays DateOrText unless a color, escaped space or fill token switches it to
            // DateTimeLayout.
            var layout = CellFormatKind.DateOrText;
            PaletteColor? color = null;
            char fillChar = '\0';
            int fillIndex = -1;

            // A null or empty format yields null before any token is inspected.
            if (string.IsNullOrEmpty(format))
                return null;

            // hasDate turns true once a date part other than AmPm has been added, and a Dot is
            // accepted only after that.
            var hasDate = false;
            string localeTag = null;
            var parts = new List<DateFormatPart>(tokens.Count);

            // A section without any date or number token gives null.
            if (!tokens.Where(m => FormatParsing.IsDateOrNumberToken(m.Kind)).Any())
                return null;

            // Kind values 36 to 42 set hasTotalTime and 40 to 42 set hasTotalMinutesOrSeconds, so
            // the second flag implies the first.
            var hasTotalTime = tokens.Where(m => (int)m.Kind > 35 && (int)m.Kind < 43).Any();
            var hasTotalMinutesOrSeconds = tokens.Where(m => (int)m.Kind > 39 && (int)m.Kind < 43).Any();

            var hasAmPm = tokens.Where(m => m.Kind == NumberFormatTokenKind.AmPm).Any();

            // Tokens with kind values 25 to 27 are counted. Two or more throw, and exactly one
            // throws when an AmPm token is present without any total-time token.
            var yearPartCount = tokens.Where(m => (int)m.Kind >= 25 && (int)m.Kind <= 27).Count();

            if (yearPartCount > 1)
            {
                throw new NumberFormatParseException();
            }

            if (yearPartCount == 1 && !hasTotalTime && hasAmPm)
            {
                throw new NumberFormatParseException();
            }

            // Only the first Dot directly followed by a ZeroSequence sets fractionDigits. A span
            // count of 3 or less stops the scan and a larger one throws; for example, a count of 2
            // gives 2 and a count of 4 throws NumberFormatParseException.
            int fractionDigits = 0;

            for (int position = 0; position < tokens.Count; position++)
            {
                if (tokens[position].Kind == NumberFormatTokenKind.Dot)
                {
                    // Steps onto the token after the dot, and the loop's own increment then moves
                    // past it, so the token right after a dot is never itself checked as a dot.
                    position++;

                    if (position < tokens.Count && tokens[position].Kind == NumberFormatTokenKind.ZeroSequence)
                    {
                        fractionDigits = tokens[position].Span.Count;

                        if (fractionDigits <= 3)
                            break;
                        else
                            throw new NumberFormatParseException();
                    }
                }
            }

            // Every part below comes from this single builder, requested in token order.
            var builder = FormatResolver.ResolveFromTokens(tokens, format, formats);
            int dbNumberType = 0;
            // Only the first DbNumber token sets the level. Without one, dbNumberType stays 0, and
            // it is handed to most builder calls.
            var dbNumberNode = tokens.Where(m => m.Kind == NumberFormatTokenKind.DbNumber).FirstOrDefault();

            if (dbNumberNode != null)
                dbNumberType = DbNumberParser.GetLevel(format, dbNumberNode);

            // onlyTotalTime starts true, and every date token kind except TotalHours, TotalMinutes
            // and TotalSeconds clears it.
            var onlyTotalTime = true;
            // totalTimeIndex takes parts.Count just before a total-time part is added, so it
            // equals that part's index; a later total-time token overwrites it.
            int totalTimeIndex = -1;

            for (int index = 0; index < tokens.Count; index++)
            {
                var node = tokens[index];
                var kind = node.Kind;

                if (FormatParsing.IsDateOrNumberToken(kind))
                {
                    int length = node.Span.Count;
                    DateFormatPart part;

                    switch (kind)
                    {
                        case NumberFormatTokenKind.DayOfWeekSequence:
                            if (length == 3)
                                part = builder.AddSectionSeparator();
                            else if (length >= 4)
                                part = builder.AddEscapeToken();
                            else
                                throw new InvalidOperationException("内部异常: 周的长度是非预期的。");

                            onlyTotalTime = false;
                            break;

                        case NumberFormatTokenKind.GenerationSequence:

                            // The default branch receives lengths of 3 or more, which get one
                            // builder call, and also lengths of 0 or less, which throw.
                            switch (length)
                            {
                                case 1:
                                    part = builder.AddDigitPlaceholder();
                                    break;

                                case 2:
                                    part = builder.AddDecimalPoint();
                                    break;

                                default:
                                    if (length >= 3)
                                        part = builder.AddThousandsSeparator();
                                    else
                                        throw new InvalidOperationException("内部异常: 年代的长度是非预期的。");

                                    break;
                            }

                            onlyTotalTime = false;
                            break;

                        case NumberFormatTokenKind.YearOfEraSequence:

                            // localeTag holds only a GlobalizationTag already read, so a tag
                            // placed after this token does not reach these builder calls.
                            if (length == 1)
                                part = builder.AddLiteralText(dbNumberType, localeTag);
                            else if (length >= 2)
                                part = builder.AddLocalizedText(dbNumberType, localeTag);
                            else
                                throw new InvalidOperationException("内部异常: 年代中的年的长度是非预期的。");

                            onlyTotalTime = false;
                            break;

                        // AmPm adds its part from the token's raw text and continues, which skips
                        // the shared Add below and leaves hasDate unchanged. A Dot preceded only
                        // by AmPm parts therefore gives null.
                        case NumberFormatTokenKind.AmPm:
                            onlyTotalTime = false;
                            parts.Add(builder.AddStringToken(TextSpanExtensions.GetText(tokens[index].Span, format)));
                            continue;

                        case NumberFormatTokenKind.Bracket:
                            // Bracket passes IsDateOrNumberToken but throws here.
                            throw new InvalidOperationException("内部异常: TotalTime 未分类。");

                        case NumberFormatTokenKind.TotalHours:
                            totalTimeIndex = parts.Count;
                            // Threshold 4 sends a length-5 token to AddDateRangeToken with 5 - 2 =
                            // 3, while a length-3 token calls AddDateToken; the minute and second
                            // cases below follow the same split.
                            part = SelectByLength(length, 4, () => builder.AddDateRangeToken(hasTotalTime, hasAmPm, length - 2, dbNumberType), () => builder.AddDateToken(hasTotalTime, hasAmPm, dbNumberType));
                            break;

                        case NumberFormatTokenKind.TotalMinutes:
                            totalTimeIndex = parts.Count;
                            part = SelectByLength(length, 4, () => builder.AddElapsedTimeToken(hasTotalTime, length - 2, dbNumberType), () => builder.AddTimeToken(hasTotalTime, dbNumberType));
                            break;

                        case NumberFormatTokenKind.TotalSeconds:
                            totalTimeIndex = parts.Count;
                            part = SelectByLength(length, 4, () => builder.AddNamedDateToken(hasTotalTime, length - 2, dbNumberType), () => builder.AddWeekdayToken(hasTotalTime, dbNumberType));
                            break;

                        case NumberFormatTokenKind.MonthSequence:
                            // Lengths 1 to 5 each pick a builder call, any length above 5 reuses
                            // AddSecondToken like length 4, and 0 or less throws.
                            switch (length)
                            {
                                case 1:
                                    part = builder.AddDayToken(dbNumberType);
                                    break;

                                case 2:
                                    part = builder.AddHourToken(dbNumberType);
                                    break;

                                case 3:
                                    part = builder.AddMinuteToken();
                                    break;

                                case 4:
                                    part = builder.AddSecondToken();
                                    break;

                                case 5:
                                    part = builder.AddAmPmToken();
                                    break;

                                default:
                                    if (length > 5)
                                        part = builder.AddSecondToken();
                                    else
                                        throw new InvalidOperationException("内部异常: 月的长度是非预期的。");

                                    break;
                            }

                            onlyTotalTime = false;
                            break;

                        case NumberFormatTokenKind.DaySequence:

                            // Lengths 1, 2, 3 and 4 or more choose separate builder calls; 0 or
                            // less throws.
                            switch (length)
                            {
                                case 1:
                                    part = builder.AddColorToken(dbNumberType);
                                    break;

                                case 2:
                                    part = builder.AddConditionToken(dbNumberType);
                                    break;

                                case 3:
                                    part = builder.AddOpenBracket();
                                    break;

                                default:
                                    if (length >= 4)
                                        part = builder.AddCloseBracket();
                                    else
                                        throw new InvalidOperationException("内部异常: 日的长度是非预期的。");

                                    break;
                            }

                            onlyTotalTime = false;
                            break;

                        case NumberFormatTokenKind.YearSequence:
                            // Threshold 3 sends lengths of 3 or more to AddMonthToken and lengths
                            // 1 and 2 to AddYearToken.
                            part = SelectByLength(length, 3, () => builder.AddMonthToken(dbNumberType), () => builder.AddYearToken(dbNumberType));
                            onlyTotalTime = false;
                            break;

                        case NumberFormatTokenKind.HourSequence:
                            // Hour, minute and second sequences share threshold 2, so length 2 or
                            // more uses the first factory and length 1 the second; hasAmPm reaches
                            // only the hour calls.
                            part = SelectByLength(length, 2, () => builder.AddFractionToken(hasAmPm, dbNumberType), () => builder.AddScientificToken(hasAmPm, dbNumberType));
                            onlyTotalTime = false;
                            break;

                        case NumberFormatTokenKind.MinuteSequence:
                            part = SelectByLength(length, 2, () => builder.AddCurrencyToken(dbNumberType), () => builder.AddPercentToken(dbNumberType));
                            onlyTotalTime = false;
                            break;

                        case NumberFormatTokenKind.SecondSequence:
                            part = SelectByLength(length, 2, () => builder.AddRepeatToken(dbNumberType), () => builder.AddDbNumberToken(dbNumberType));
                            onlyTotalTime = false;
                            break;

                        default:
                            throw new InvalidOperationException("内部异常: IsDateTime 范围扩大错误。");
                    }

                    // Each date token other than AmPm adds exactly one entry here, since every
                    // other branch either assigns part or throws.
                    parts.Add(part);
                    hasDate = true;
                }
                else
                {
                    switch (kind)
                    {
                        // Condition, DbNumber and LocalizedCurrency add no part; the DbNumber
                        // token's effect is already in dbNumberType.
                        case NumberFormatTokenKind.Condition:
                            break;

                        case NumberFormatTokenKind.DbNumber:
                            break;

                        case NumberFormatTokenKind.LocalizedCurrency:
                            break;

                        // For these kinds Parse gives null instead of throwing.
                        case NumberFormatTokenKind.Unknown:
                        case NumberFormatTokenKind.Root:
                        case NumberFormatTokenKind.Semicolon:
                            return null;

                        case NumberFormatTokenKind.Dot:
                            if (hasDate)
                            {
                                // After a date, a Dot followed by a ZeroSequence becomes one
                                // AddNumberRangeToken part taking the zero count. The advanced
                                // index consumes the ZeroSequence, so it never reaches the null
                                // case further down.
                                index++;

                                if (index < tokens.Count && tokens[index].Kind == NumberFormatTokenKind.ZeroSequence)
                                    parts.Add(builder.AddNumberRangeToken(tokens[index].Span.Count, dbNumberType));
                                else
                                {
                                    // Steps back so the loop resumes at the token after the dot,
                                    // and the dot itself becomes literal text.
                                    index--;
                                    parts.Add(builder.AddGlobalizationToken(TextSpanExtensions.GetText(tokens[index].Span, format)));
                                }
                            }
                            else
                                return null;

                            break;

                        case NumberFormatTokenKind.GlobalizationTag:
                            // Only one GlobalizationTag is allowed; a second one throws
                            // NumberFormatParseException.
                            if (localeTag == null)
                                localeTag = TextSpanExtensions.GetText(node.Span, format);
                            else
                                throw new NumberFormatParseException(new ArgumentException("区域标签不能多于一个。"));

                            break;

                        // Digit placeholder sequences not consumed by a preceding Dot give null.
                        case NumberFormatTokenKind.QuestionMarkSequence:
                        case NumberFormatTokenKind.SharpSequence:
                        case NumberFormatTokenKind.ZeroSequence:
                            return null;

                        case NumberFormatTokenKind.CommaSequence:
                            // Comma, constant and escape tokens each become one
                            // AddGlobalizationToken part. Explicit constants use GetInnerText, and
                            // escapes read from offset 1 of the span.
                            parts.Add(builder.AddGlobalizationToken(TextSpanExtensions.GetText(tokens[index].Span, format)));
                            break;

                        case NumberFormatTokenKind.ExplicitConstant:
                            parts.Add(builder.AddGlobalizationToken(TextSpanExtensions.GetInnerText(tokens[index].Span, format)));
                            break;

                        case NumberFormatTokenKind.ImplicitConstant:
                            parts.Add(builder.AddGlobalizationToken(TextSpanExtensions.GetText(tokens[index].Span, format)));
                            break;

                        case NumberFormatTokenKind.EscapeChar:
                            parts.Add(builder.AddGlobalizationToken(TextSpanExtensions.GetTextFrom(tokens[index].Span, format, 1)));
                            break;

                        // Section throws NotSupportedException. At, Empty, Slash, Percentage,
                        // General and Scientific each throw NumberFormatParseException carrying a
                        // message.
                        case NumberFormatTokenKind.Section:
                            throw new NotSupportedException("内部异常: 不支持分节");

                        case NumberFormatTokenKind.At:
                            throw new NumberFormatParseException(new ArgumentException("存在日期的情况下不能存在日期。"));

                        case NumberFormatTokenKind.Empty:
                            throw new NumberFormatParseException(new ArgumentException("空白节点必须单独存在。"));

                        case NumberFormatTokenKind.Slash:
                            throw new NumberFormatParseException(new ArgumentException("日期中不支持分数表示。移除 /? 和 /\\d。"));

                        case NumberFormatTokenKind.Percentage:
                            throw new NumberFormatParseException(new ArgumentException("日期中不支持百分数。移除 %。"));

                        case NumberFormatTokenKind.Color:
                            layout = CellFormatKind.DateTimeLayout;
                            PaletteColor parsedColor;

                            // The color name is parsed ignoring case. An unknown name or
                            // Transparent leaves color unchanged, but layout has already switched.
                            if (Enum.TryParse(TextSpanExtensions.GetInnerText(tokens[index].Span, format), true, out parsedColor))
                            {
                                if (parsedColor != PaletteColor.Transparent)
                                    color = parsedColor;
                            }

                            break;

                        case NumberFormatTokenKind.EscapeSpace:
                            // An escaped space becomes an AddLocaleToken part read from offset 1
                            // and switches layout.
                            layout = CellFormatKind.DateTimeLayout;
                            parts.Add(builder.AddLocaleToken(TextSpanExtensions.GetTextFrom(tokens[index].Span, format, 1)));
                            break;

                        case NumberFormatTokenKind.Fill:
                            layout = CellFormatKind.DateTimeLayout;
                            // The fill character is the first character read from offset 1 of the
                            // token. fillIndex is the position the next part will take, for
                            // example 1 when one part precedes the fill, and a later fill token
                            // overwrites both values.
                            fillChar = TextSpanExtensions.GetTextFrom(tokens[index].Span, format, 1)[0];
                            fillIndex = parts.Count;
                            break;

                        case NumberFormatTokenKind.General:
                            throw new NumberFormatParseException(new ArgumentException("日期中不支持 General。"));

                        case NumberFormatTokenKind.Scientific:
                            throw new NumberFormatParseException(new ArgumentException("日期中不支持科学计数法。移除 E+ 和 E-。"));

                        default:
                            // A kind reaching this default throws, as does one reaching the date
                            // switch's default, so the two switches together must cover every kind
                            // that IsDateOrNumberToken can separate.
                            throw new InvalidOperationException("内部异常: IsDateTime 范围缩小错误。");
                    }
                }
            }

            // onlyTotalTime fills the isGregorianOnly slot, so IsGregorianOnly is true only when
            // every date token was TotalHours, TotalMinutes or TotalSeconds.
            return new DateNumberFormat(parts, localeTag, fractionDigits, layout, color, fillChar, fillIndex, onlyTotalTime, totalTimeIndex, hasTotalTime, hasTotalMinutesOrSeconds);
        }

        #region 工具方法

        // length 在 threshold 以上用 longFactory，[1, threshold) 区间用 shortFactory。
        private static DateFormatPart SelectByLength(int length, int threshold, Func<DateFormatPart> longFactory, Func<DateFormatPart> shortFactory)
        {
            // With threshold 2, length 2 takes longFactory and length 1 takes shortFactory. Only
            // the chosen factory runs, because each builder call sits inside a lambda.
            if (length >= threshold) return longFactory();

            if (length >= 1) return shortFactory();

            throw new InvalidOperationException("内部异常: 长度是非预期的。");
        }
        #endregion
    }
}
