/*
 * Works out, for a range about to be auto-filled, what kind of series each column or row already
 * holds, so that the fill can continue it. The constructor stores the sheet, range, direction and
 * fill type and at once runs ParsingData, which walks each column (fill up or down) or each row
 * (fill left or right). ParsingData calls GetObjectList again and again to cut each line into runs
 * of cells of one kind. GetObjectList classifies every cell through ParseDataOnCell, which uses
 * custom-list lookups, date conversion, and the PatternString tokenizer with the ordinal, quarter
 * and composite tests. A run ends when the type or the text around the number changes, except that
 * quarter and composite cells can merge. Each run becomes a copy, number, name, quarter or
 * date-time series object (or none), and the runs of one line are gathered into one
 * DICollectionSeries in listInternal, which GetCollectionSeries reads back.
 */
using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Provides services for fill content of range.
    /// </summary>
    internal sealed class DataIncrementAnalyzer
    {
        #region declarations
        /// <summary>
        /// Direction codes kept in fillDirection. ParsingData handles FILL_DOWN and FILL_UP by
        /// walking each column from top to bottom, and FILL_LEFT and FILL_RIGHT by walking each row
        /// from left to right. Only FILL_DOWN and FILL_RIGHT are passed on as true for the
        /// isIncrement flag of each series.
        /// </summary>
        internal const byte FILL_DOWN = 0;
        internal const byte FILL_UP = 1;
        internal const byte FILL_LEFT = 2;
        internal const byte FILL_RIGHT = 3;

        /// <summary>
        /// Abbreviated day names.
        /// </summary>
        const int ABBREVIATED_DAY_NAMES = 0;

        /// <summary>
        /// Day names.
        /// </summary>
        const int DAY_NAMES = 1;

        /// <summary>
        /// Abbreviated month names.
        /// </summary>
        const int ABBREVIATED_MONTH_NAMES = 2;

        /// <summary>
        /// Month names.
        /// </summary>
        const int MONTH_NAMES = 3;
        #endregion

        /// <summary>
        /// Sheet whose cells, formulas, formatters, workbook date settings and workbook-set custom
        /// lists are read during analysis.
        /// </summary>
        Worksheet _worksheet;
        /// <summary>
        /// Holds one DICollectionSeries per column (up/down fill) or per row (left/right fill) of
        /// the refined range, in range order. Each one holds the runs found on that line, and
        /// GetCollectionSeries indexes into this list.
        /// </summary>
        List<DICollectionSeries> listInternal = new List<DICollectionSeries>();
        /// <summary>
        /// Range to analyse. ParsingData passes it by ref to RefineAccessibleRangeReference, so
        /// after construction it may differ from the value given to the constructor.
        /// </summary>
        Reference cellRange;
        byte fillDirection;
        /// <summary>
        /// Requested fill kind. It decides early for day, weekday and month fills in
        /// ParseDataOnCell, and switches date and number results to year-based types for FillYears.
        /// It also picks growth or linear number fills, and it sets isIncreaseFillSeries for
        /// FillValues and FillValueSeries.
        /// </summary>
        AutoFillType _fillType;

        #region ctor

        /// <summary>
        /// Constructor.
        /// </summary>
        public DataIncrementAnalyzer(Worksheet worksheet, Reference cellRange, byte fillDirection, AutoFillType fillType)
        {
            _worksheet = worksheet;
            this.cellRange = cellRange;
            this.fillDirection = fillDirection;
            this._fillType = fillType;
            // All analysis runs here, so the four fields must be assigned before this call. Once
            // the constructor returns, listInternal is complete and nothing in this class changes
            // it again.
            ParsingData();
        }

        #endregion

        /// <summary>
        /// The index is the offset of a column or row within the refined range, counted from its
        /// first column (up/down fill) or first row (left/right fill). List indexing throws for an
        /// index outside that range.
        /// </summary>
        internal DICollectionSeries GetCollectionSeries(int index)
        {
            return listInternal[index];
        }

        /// <summary>
        /// Tokens come from PatternString. The cell counts as ordinal only when the first token is
        /// an integer and the second is a single non-space token equal, ignoring case, to the
        /// suffix DoubleDISeries.GetOrdinalSuffix gives for that integer. Anything after those two
        /// must start with a run of spaces. So number, suffix, space, word passes, while tokens
        /// such as 1, st, 2 fail because the third token holds no space.
        /// </summary>
        private bool IsOrdinalFill(List<string> pattern)
        {
            //when pattern list containts only two element with object '1' and 'st' then it should be increment or decremented by 1 
            //eg. {'1', 'st' }--> {'2', 'st' }
            if (pattern.Count > 1 && pattern[1].IndexOf(' ') < 0)
            {
                int orderedNumberValue = int.MaxValue;
                var isTryParseSucceed = Int32.TryParse(pattern[0], out orderedNumberValue);
                if (isTryParseSucceed && (string.Compare(pattern[1], DoubleDISeries.GetOrdinalSuffix(orderedNumberValue), true) == 0))
                {
                    // Two tokens means the text is only number and suffix. A third token is
                    // accepted only if it is whitespace, which allows trailing words but rejects
                    // digits or letters stuck to the suffix.
                    if ((pattern.Count == 2) || (pattern.Count > 2 && pattern[2].IndexOf(' ') >= 0))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reports whether any token is a quarter marker: a single q or Q, or qtr or quarter in any
        /// letter case. OR-ing the first character with 0x20 folds ASCII Q to q, so only the length
        /// and the two whole-word comparisons remain to check. PatternString never yields an empty
        /// token, so reading p[0] stays in range.
        /// </summary>
        private bool IsExistQuarterElement(List<string> pattern)
        {
            for (var i = 0; i < pattern.Count; ++i)
            {
                var p = pattern[i];
                if ((p[0] | 0x20) == 'q') // ToLower
                {
                    if (p.Length == 1 || String.Equals(p, "qtr", StringComparison.OrdinalIgnoreCase)
                        || String.Equals(p, "quarter", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Recognises quarter labels and returns a format with {0} in place of the quarter number,
        /// plus that number as a double. The number must be 1 to 4 and, because GetPlaceHolder must
        /// return the plain three-character {0}, it cannot have a leading zero. Three layouts are
        /// tried in order: number first, then space, then marker (3 Qtr gives {0} Qtr); number last
        /// with at most three tokens (Q3 gives Q{0}, Qtr 2 gives Qtr {0}); and number inside the
        /// text. If all three fail, format stays empty, numberValue stays null and the result is
        /// false.
        /// </summary>
        private bool IsQuarter(List<string> pattern, string cellValue, out string format, out object numberValue)
        {
            bool isHav = false;
            numberValue = null;
            format = string.Empty;
            int number = int.MaxValue;
            // Needs at least two tokens and a marker token, so a bare 3 or a bare Q is never a
            // quarter.
            if (pattern.Count > 1 && IsExistQuarterElement(pattern))
            {
                string subStr = pattern[0].ToLower();
                bool isTry = Int32.TryParse(subStr, out number);

                //When number is present in first position.
                if (isTry && number > 0 && number < 5 && pattern[1].IndexOf(' ') >= 0 && pattern.Count == 3)
                {
                    string placeHolder = GetPlaceHolder(pattern[0]);
                    if (placeHolder.Length == 3)
                    {
                        // String.Replace swaps every occurrence of this digit in the text, not
                        // only the leading token.
                        format = cellValue.Replace(pattern[0], "{0}");
                        numberValue = (double)number;
                        isHav = true;
                    }
                }

                //When number is present in last position.
                if (!isHav && Int32.TryParse(pattern[pattern.Count - 1], out number) && number > 0 && number < 5 && pattern.Count <= 3)
                {
                    string placeHolder = GetPlaceHolder(pattern[pattern.Count - 1]);
                    if (placeHolder.Length == 3)
                    {
                        format = cellValue.Replace(pattern[pattern.Count - 1], "{0}");
                        numberValue = (double)number;
                        isHav = true;
                    }
                }

                //When number is present in between.
                if (!isHav)
                {
                    // Scans forward from the second token, stepping over space-run tokens, and
                    // stops at the first other token. An integer there becomes the candidate,
                    // while a word ends the search with no candidate. For Q 3 x the tokens are Q,
                    // space, 3, space, x, so index 2 is chosen once the last-position test has
                    // failed on x.
                    int index = -1;
                    for (int i = 1; i < pattern.Count; i++)
                    {
                        bool isSucceed = Int32.TryParse(pattern[i], out number);
                        if (isSucceed || pattern[i].IndexOf(' ') < 0)
                        {
                            if (!isSucceed)
                            {
                                break;
                            }
                            else
                            {
                                index = i;
                                break;
                            }
                        }
                    }
                    if (index != -1 && number > 0 && number < 5)
                    {
                        string placeHolder = GetPlaceHolder(pattern[index]);
                        if (placeHolder.Length == 3)
                        {
                            // The candidate is a single digit, so the text after it starts at
                            // firstIndex + 1. IndexOf takes the digit's first occurrence, so Q 3 x
                            // gives Q {0} x.
                            int firstIndex = cellValue.IndexOf(pattern[index]);
                            format = cellValue.Substring(0, firstIndex) + "{0}" + cellValue.Substring(firstIndex + 1);
                            numberValue = (double)number;
                            isHav = true;
                        }
                    }
                }
            }
            return isHav;
        }

        /// <summary>
        /// Splits each format into an optional prefix, its placeholder and an optional suffix,
        /// dropping empty ends, then compares the list position of the placeholder. The result is
        /// true when both formats have text before the placeholder or both lack it. Item{0} against
        /// Item {0:00} gives position 1 for both, while Item{0} against {0}Item gives 1 against 0
        /// and returns false.
        /// </summary>
        private bool IsCompositeSeriesSameType(string format1, string format2, string placeHolder1, string placeHolder2)
        {
            var firstIndex = format1.IndexOf(placeHolder1);
            var secondIndex = format2.IndexOf(placeHolder2);
            List<string> formatFirst = new List<string>();
            List<string> formatSecond = new List<string>();
            if (firstIndex != 0) formatFirst.Add(format1.Substring(0, firstIndex));
            formatFirst.Add(placeHolder1);
            if (firstIndex + placeHolder1.Length < format1.Length) formatFirst.Add(format1.Substring(firstIndex + placeHolder1.Length));
            if (secondIndex != 0) formatSecond.Add(format2.Substring(0, secondIndex));
            formatSecond.Add(placeHolder2);
            if (secondIndex + placeHolder2.Length < format2.Length) formatSecond.Add(format2.Substring(secondIndex + placeHolder2.Length));
            // Position 0 means the format starts with its placeholder; position 1 means text comes
            // before it.
            return formatSecond.IndexOf(placeHolder2) == formatFirst.IndexOf(placeHolder1);
        }

        /// <summary>
        /// Finds the number that drives a text-with-number series. It returns a format with a
        /// placeholder where that number stood, the number as a double, the other text as affix,
        /// and the placeholder used. The counter is a leading number first, else the last number
        /// strictly inside the tokens, else a trailing number. Text with no number at all returns
        /// false.
        /// </summary>
        private bool IsCompositeSeries(List<string> pattern, string cellValue, out object outputValue, out string format, out string affix, out string placeHolder)
        {
            affix = string.Empty;
            placeHolder = string.Empty;
            int firstNoPattern, lastNoPattern, numPattern = int.MaxValue;
            if (pattern.Count > 0)
            {
                bool isParseEnd = Int32.TryParse(pattern[pattern.Count - 1], out lastNoPattern);
                bool isParseFirst = Int32.TryParse(pattern[0], out firstNoPattern);
                int patternIndex = -1;
                // Walks from the second-to-last token back to the second, so it finds the
                // rightmost interior integer. Tokens too large for Int32 fail TryParse and count
                // as text.
                for (int i = pattern.Count - 2; i > 0; i--)
                {
                    if (Int32.TryParse(pattern[i], out numPattern))
                    {
                        patternIndex = i;
                        break;
                    }
                }
                // An interior number wins only when the text does not end in a number and, if it
                // starts with one, that start is joined to a word rather than followed by a space.
                // For A01B the tokens A, 01, B make index 1 the counter.
                bool isPatternHave = patternIndex != -1 && (!isParseFirst || pattern[1].IndexOf(' ') < 0) && !isParseEnd;
                // Leading-number case: the number starts the text, and either the text does not
                // end in a number or a space follows the leading number. For example, 10 items
                // gives format {0} items, value 10 and affix items, and 1 to 5 counts on the 1.
                // The placeholder here is always plain {0}, so leading zeros are not kept.
                if (isParseFirst && (!isParseEnd || (pattern.Count > 1 && pattern[1].IndexOf(' ') >= 0)) && !isPatternHave)
                {
                    // The trimmed text begins with this token, so IndexOf lands on it. Any leading
                    // spaces in the untrimmed cell text stay in front of the placeholder.
                    var index = cellValue.IndexOf(pattern[0]);
                    affix = cellValue.Substring(index + pattern[0].Length, cellValue.Length - (index + pattern[0].Length));
                    format = cellValue.Substring(0, index) + "{0}" + affix;
                    outputValue = (double)firstNoPattern;
                    //Remove unneccessary without pattern to open excel file.
                    affix = affix.Trim();
                    placeHolder = "{0}";
                }
                else if (isPatternHave)
                {
                    outputValue = (double)numPattern;
                    var idx = cellValue.LastIndexOf(pattern[patternIndex]);
                    affix = cellValue.Substring(idx + pattern[patternIndex].Length, cellValue.Length - (idx + pattern[patternIndex].Length));
                    placeHolder = GetPlaceHolder(pattern[patternIndex]);
                    format = cellValue.Substring(0, idx) + placeHolder + affix;
                    //Remove un-neccessary without pattern to open excel file.
                    affix = affix.Trim();
                }
                else if (isParseEnd)
                {
                    outputValue = (double)lastNoPattern;
                    var idx = cellValue.LastIndexOf(pattern[pattern.Count - 1]);
                    var temp = pattern[pattern.Count - 1];
                    var placeHolderTemp = GetPlaceHolder(temp);
                    affix = cellValue.Substring(0, idx);
                    format = affix + placeHolderTemp + cellValue.Substring(idx + pattern[pattern.Count - 1].Length, cellValue.Length - (idx + pattern[pattern.Count - 1].Length));
                    //Remove unneccessary without pattern to open excel file.
                    affix = affix.Trim();
                    placeHolder = placeHolderTemp;
                }
                else
                {
                    outputValue = cellValue;
                    format = string.Empty;
                    return false;
                }

                // Trial formatting rejects text whose own braces make an invalid composite format.
                // For example, {x}1 becomes the format {x}{0}, which throws FormatException, so
                // the cell falls through to the not-a-series result.
                try
                {
                    string.Format(format, outputValue);
                    return true;
                }
                catch
                {
                }
            }

            // Reached when there are no tokens or the trial format threw; outputValue falls back
            // to the cell text itself.
            outputValue = cellValue;
            format = string.Empty;

            return false;
        }

        /// <summary>
        /// Builds the composite-format placeholder for a digit token. The result is plain {0}, or,
        /// when the token has more than one character and starts with 0, a zero-padded custom
        /// format with one 0 per character so the width survives. For example, 007 becomes {0:000},
        /// since each pass inserts a 0 right after the colon at index 3.
        /// </summary>
        private string GetPlaceHolder(string temp)
        {
            string placeHolder = "{0}";
            if (temp.Length > 1 && temp[0] == '0')
            {
                placeHolder = "{0:0}";
                for (int i = 1; i < temp.Length; i++)
                    placeHolder = placeHolder.Insert(3, "0");
            }
            return placeHolder;
        }

        /// <summary>
        /// Splits the trimmed text into tokens in text order: maximal runs of digits, maximal runs
        /// of other non-space characters, and each run of spaces as its own token. For Item 12a the
        /// result is Item, space, 12, a. Empty or all-space input returns null, which
        /// ParseDataOnCell leaves as a copy.
        /// </summary>
        private List<string> PatternString(string cellValue)
        {
            if (string.IsNullOrEmpty(cellValue) || cellValue.Trim().Length == 0)
            {
                return null;
            }
            else
            {
                cellValue = cellValue.Trim();

                List<string> pattern = new List<string>();
                int i = 0;
                char tempChar = cellValue[0];
                string tempStr = string.Empty;
                // isDigit records whether the token being built is a digit run; the first token
                // starts with the first character's kind.
                bool isDigit = Char.IsDigit(tempChar);
                do
                {
                    char current = cellValue[i];
                    bool currentIsDigit = char.IsDigit(current);
                    // Trimming means the text never ends in a space, so cellValue[i + 1] after any
                    // space is in range and the inner loop stops on the next non-space character.
                    if (current == ' ')
                    {
                        pattern.Add(tempStr);
                        tempStr = " ";
                        while (cellValue[i + 1] == ' ')
                        {
                            tempStr += " ";
                            i++;
                        }
                        pattern.Add(tempStr);
                        tempStr = string.Empty;
                        // Sets the digit state from the character after the spaces, so that
                        // character starts a fresh token in the empty buffer instead of pushing an
                        // empty token.
                        isDigit = char.IsDigit(cellValue[i + 1]);
                    }
                    else
                    {
                        if (isDigit == currentIsDigit)
                        {
                            tempStr += current;
                        }
                        else
                        {
                            // A switch between digit and non-digit closes the current token and
                            // starts a new one with this character.
                            pattern.Add(tempStr);
                            tempStr = current.ToString();
                            isDigit = currentIsDigit;
                        }
                    }
                    i++;
                } while (i < cellValue.Length);

                // The last token is still in the buffer when the loop ends and has to be added
                // here.
                if (!string.IsNullOrEmpty(tempStr))
                {
                    pattern.Add(tempStr);
                }

                return pattern;
            }
        }

        /// <summary>
        /// Groups a format string into runs of identical consecutive characters, reading from the
        /// end, so the runs come back in reverse order. Characters listed in spcChar, including the
        /// space, are dropped, but they still break runs. For hh:mm the result is mm then hh. Null
        /// or empty input returns null.
        /// </summary>
        private List<string> PatternOfTime(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return null;
            }
            else
            {
                List<string> pattern = new List<string>();

                string spcChar = "!@#$%^&*()_-=|+~`{[]}:;'<>,./? ";
                int i = format.Length - 1;
                var tempChar = format[format.Length - 1];
                string subStr = string.Empty;

                do
                {
                    var currentChar = format[i];
                    string currStr = currentChar.ToString();
                    if (tempChar == currentChar)
                    {
                        //Remove the Space DateTime object
                        if (!spcChar.Contains(currStr))
                            subStr = subStr.Insert(0, currStr);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(subStr))
                        {
                            pattern.Add(subStr);
                        }
                        subStr = string.Empty;

                        if (!spcChar.Contains(currStr))
                            subStr = subStr.Insert(0, currStr);

                        tempChar = currentChar;
                    }

                    i--;
                } while (i >= 0);

                if (!string.IsNullOrEmpty(subStr))
                {
                    pattern.Add(subStr);
                }

                return pattern;
            }
        }

        /// <summary>
        /// Produces one DateTime per location in the same order, so the result matches listLocation
        /// and listStyles index for index; those two lists must be parallel. A stored DateTime is
        /// used as it is. A number under a date or time format becomes a date using the workbook's
        /// 1904 setting and Excel-compatibility flag. Otherwise the value is formatted with its
        /// formatter and parsed back, and a DateTime or number from that parse is used.
        /// </summary>
        private List<DateTime> GetDateTimeFormattedValue(List<CellReference> listLocation, List<IFormatter> listStyles)
        {
            // The workbook date settings are read once and applied to every cell of the run.
            var date1904 = _worksheet._workbook._date1904;
            var excelDateTimeCompatible = _worksheet._workbook._workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible;
            List<DateTime> listDateTimeFormattedValue = new List<DateTime>();
            for (int i = 0; i < listLocation.Count; i++)
            {
                CellReference cellReference = listLocation[i];
                object value = _worksheet.GetValue(cellReference.Row, cellReference.Column);
                if (value is DateTime)
                {
                    var dt = (DateTime)value;
                    listDateTimeFormattedValue.Add(dt);
                }
                else
                {
                    var formatter = listStyles[i];
                    if (formatter.ContainsDateTimeFormat() && value.TryConvertToNumber(date1904, excelDateTimeCompatible, out double numberValue))
                    {
                        listDateTimeFormattedValue.Add(numberValue.ToDate(date1904, excelDateTimeCompatible));
                    }
                    else
                    {
                        var text = _worksheet.GetFormattedText(value, formatter);
                        value = formatter.ParseText(text);
                        if (value != null)
                        {
                            if (value is DateTime)
                            {
                                var dt = (DateTime)value;
                                listDateTimeFormattedValue.Add(dt);
                                continue;
                            }
                            else
                            {
                                if (value.TryConvertToNumber(date1904, excelDateTimeCompatible, out double parsedValue))
                                {
                                    listDateTimeFormattedValue.Add(parsedValue.ToDate(date1904, excelDateTimeCompatible));
                                    continue;
                                }
                            }
                        }
                        // A cell that cannot be read as a date gets DateTime.MaxValue rather than
                        // being skipped, so each later index still refers to the same cell.
                        listDateTimeFormattedValue.Add(DateTime.MaxValue);
                    }
                }
            }
            return listDateTimeFormattedValue;
        }

        /// <summary>
        /// Decides how a run of dates steps. One date gives HourFill when the first formatter shows
        /// time without date, else DateFill. For several dates, each neighbouring pair is
        /// classified, and the run keeps the first pair's kind only if every pair agrees; otherwise
        /// it falls back to DateFill. The step in the matching unit must then be constant. If it is
        /// not, DateTimeFill is returned, which GetObjectList turns into a plain copy.
        /// </summary>
        private DataIncrementSeriesType GetDateTimeIncrementType(List<CellReference> listLocation, List<IFormatter> listStyles, List<DateTime> listDateTimeFormattedValue)
        {
            DataIncrementSeriesType dateTimeIncrementType = DataIncrementSeriesType.DateTimeFill;
            DataIncrementSeriesType lastType = DataIncrementSeriesType.DateTimeFill;
            // Only the first cell's formatter decides whether the run counts as time-only.
            var hasTimeOnly = listStyles[0].ContainsTimeFormat() && !listStyles[0].ContainsDateFormat();
            if (listLocation.Count == 1)
            {
                lastType = hasTimeOnly ? DataIncrementSeriesType.HourFill : DataIncrementSeriesType.DateFill;
            }
            else
            {
                // Differences between neighbours in ticks, whole days, calendar months and
                // calendar years, one entry per pair and in order. The switch below checks the
                // list that matches the chosen kind.
                List<long> distanceTimeSpan = new List<long>();
                List<int> distanceDayTime = new List<int>();
                List<int> distanceMonthSpan = new List<int>();
                List<int> distanceYearSpan = new List<int>();
                for (int i = 1; i < listDateTimeFormattedValue.Count; i++)
                {
                    DateTime firstNumber = listDateTimeFormattedValue[i - 1];
                    DateTime secondNumber = listDateTimeFormattedValue[i];
                    var timeSpan = secondNumber.Subtract(firstNumber);
                    distanceTimeSpan.Add(timeSpan.Ticks);
                    distanceDayTime.Add(timeSpan.Days);

                    // Month distance counts calendar months regardless of day. From month 11 of
                    // one year to month 2 of the next gives 2 - 11 + 12 = 3.
                    int monthFill = secondNumber.Month - firstNumber.Month + 12 * (secondNumber.Year - firstNumber.Year);
                    distanceMonthSpan.Add(monthFill);
                    distanceYearSpan.Add(secondNumber.Year - firstNumber.Year);
                    var isLastDateOfMonth = IsLastDateOfMonth(firstNumber) && IsLastDateOfMonth(secondNumber);

                    // Pairs at least one whole day apart are split by how their dates relate on
                    // the calendar; either direction counts, since Days is negative for a falling
                    // series. Within one month the pair is a day step. Across months, both on
                    // their month's last day gives LastDateOfMonthFill, and the same day number
                    // gives MonthFill. Across years, the same month and day also allows YearFill.
                    // Anything else, and any pair less than a day apart, is DateFill.
                    if ((Math.Abs(timeSpan.Days) >= 1))
                    {
                        if (firstNumber.Year == secondNumber.Year)
                        {
                            if (firstNumber.Month == secondNumber.Month)
                            {
                                dateTimeIncrementType = DataIncrementSeriesType.DateFill;
                            }
                            else if (isLastDateOfMonth)
                            {
                                dateTimeIncrementType = DataIncrementSeriesType.LastDateOfMonthFill;
                            }
                            else if (firstNumber.Day == secondNumber.Day)
                            {
                                dateTimeIncrementType = DataIncrementSeriesType.MonthFill;
                            }
                            else
                            {
                                dateTimeIncrementType = DataIncrementSeriesType.DateFill;
                            }
                        }
                        else if (isLastDateOfMonth)
                        {
                            dateTimeIncrementType = DataIncrementSeriesType.LastDateOfMonthFill;
                        }
                        else if (firstNumber.Month == secondNumber.Month && firstNumber.Day == secondNumber.Day)
                        {
                            dateTimeIncrementType = DataIncrementSeriesType.YearFill;
                        }
                        else  if (firstNumber.Day == secondNumber.Day)
                        {
                            dateTimeIncrementType = DataIncrementSeriesType.MonthFill;
                        }
                        else
                        {
                            dateTimeIncrementType = DataIncrementSeriesType.DateFill;
                        }
                    }
                    else
                    {
                        dateTimeIncrementType = DataIncrementSeriesType.DateFill;
                    }

                    // The first pair sets the kind; any later disagreement turns it into DateFill,
                    // after which it stays DateFill.
                    if (i == 1)
                    {
                        lastType = dateTimeIncrementType;
                    }
                    else if (lastType != dateTimeIncrementType)
                    {
                        lastType = DataIncrementSeriesType.DateFill;
                    }
                }

                var canFill = false;
                // LastDateOfMonthFill is accepted without comparing steps, so month ends two
                // months apart followed by month ends one month apart still fill. Every other kind
                // needs all its differences to be equal.
                switch (lastType)
                {
                    case DataIncrementSeriesType.MonthFill:
                        canFill = this.CanFillDateTime(distanceMonthSpan);
                        break;
                    case DataIncrementSeriesType.YearFill:
                        canFill = this.CanFillDateTime(distanceYearSpan);
                        break;
                    case DataIncrementSeriesType.DayFill:
                        canFill = this.CanFillDateTime(distanceDayTime);
                        break;
                    case DataIncrementSeriesType.LastDateOfMonthFill:
                        canFill = true;
                        break;
                    default:
                        canFill = this.CanFillDateTime(distanceTimeSpan);
                        break;
                }

                // When the tick steps differ but the whole-day steps agree and the format is not
                // time-only, the run becomes DayFill. For example, day 1 06:00, day 3 08:00 and
                // day 5 09:00 differ by 2 days 2 hours and 2 days 1 hour, so the ticks differ
                // while Days is 2 both times.
                if (lastType == DataIncrementSeriesType.DateFill && !canFill && !hasTimeOnly && CanFillDateTime(distanceDayTime))
                {
                    lastType = DataIncrementSeriesType.DayFill;
                    canFill = true;
                }

                if (!canFill)
                    return DataIncrementSeriesType.DateTimeFill;
            }

            return lastType;
        }

        /// <summary>
        /// True when the day is the last of its month. DateTime.DaysInMonth accounts for leap
        /// years, so day 29 of February is last only in a leap year.
        /// </summary>
        private bool IsLastDateOfMonth(DateTime date)
        {
            return DateTime.DaysInMonth(date.Year, date.Month) == date.Day;
        }

        /// <summary>
        /// True when every tick difference equals its neighbour; empty and one-entry lists return
        /// true.
        /// </summary>
        private bool CanFillDateTime(List<long> timeSpan)
        {
            for (int i = 1; i < timeSpan.Count; i++)
            {
                long firstTimeSpan = timeSpan[i - 1];
                long secondTimeSpan = timeSpan[i];
                if (firstTimeSpan != secondTimeSpan)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The same constant-step test for whole-number differences in days, months or years.
        /// </summary>
        private bool CanFillDateTime(List<int> noFractionDiff)
        {
            for (int i = 1; i < noFractionDiff.Count; i++)
            {
                int firstTimeSpan = noFractionDiff[i - 1];
                int secondTimeSpan = noFractionDiff[i];
                if (firstTimeSpan != secondTimeSpan)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Convert the object value to DateTime value.
        /// </summary>
        /// <param name="obj">Input object value.</param>
        /// <param name="styleInfo">Cell style information.</param>
        /// <returns>whether has DateTime or not</returns>
        private bool TryConvertDateTimeValue(object obj, IFormatter styleInfo, out DateTime dt)
        {
            // A stored DateTime is accepted directly, with no format check.
            if (obj is DateTime)
            {
                dt = (DateTime)obj;
                return true;
            }
            else
            {
                var workbook = _worksheet._workbook;
                var date1904 = workbook._date1904;
                var excelDateTimeCompatible = workbook.EvaluationContext.ExcelDateTimeCompatible;
                // A number becomes a date only when the cell's formatter holds a date or time
                // format, and the result of TryToDate is then returned as it is.
                if (obj.TryConvertToNumber(date1904, excelDateTimeCompatible, out double numVal) && styleInfo.ContainsDateTimeFormat())
                {
                    return numVal.TryToDate(date1904, excelDateTimeCompatible, out dt);
                }
            }
            dt = default(DateTime);
            return false;
        }

        /// <summary>
        /// Compare two list of strings.
        /// </summary>
        /// <param name="list">Source array.</param>
        /// <param name="item">String that have to compare.</param>
        private int IndexOfName(string[] list, string item)
        {
            // Trims only the search item, not the list entries, and matches with a
            // current-culture, case-insensitive comparison. Returns the first matching index, or
            // -1.
            item = item.Trim();
            for (int i = 0; i < list.Length; i++)
            {
                if (string.Equals(list[i], item, StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Intersect two lists.
        /// </summary>
        /// <param name="listOld">First list.</param>
        /// <param name="listNew">Second list.</param>
        private List<int> IntersectCustomLists(List<int> listOld, List<int> listNew)
        {
            // Keeps each value of listOld that is found in listNew, in listOld order, adding it
            // once per match, so duplicates multiply: [2, 2] against [2] gives [2, 2]. An empty
            // result means the cells share no custom list.
            List<int> interSectedList = new List<int>();

            //Lets compare both list and get the list which is common. And also we have
            //to retain both identical values
            for (int i = 0; i < listOld.Count; i++)
            {
                for (int j = 0; j < listNew.Count; j++)
                {
                    if (listOld[i] == listNew[j])
                    {
                        interSectedList.Add(listOld[i]);
                    }
                }
            }

            return interSectedList;
        }

        /// <summary>
        /// Find correct custom list index.
        /// </summary>
        /// <param name="item">String that have to compare.</param>
        private List<int> ListContains(string item)
        {
            // Collects the index of every workbook-set custom list that holds the trimmed item,
            // compared case-insensitively. Scanning starts from the highest index, so the result
            // is in descending order, and GetObjectList later takes its first entry, the
            // highest-numbered matching list.
            var workbookSet = _worksheet._workbookSet;
            List<int> customListIndex = new List<int>();
            item = item.Trim();
            var customListCount = workbookSet.CustomListCount;
            for (int i = customListCount - 1; i > -1; i--)
            {
                string[] customList = workbookSet.GetCustomListContents(i);
                if (this.GetArrayIndex(customList, item) >= 0)
                    customListIndex.Add(i);
            }
            return customListIndex;
        }

        /// <summary>
        /// Like IndexOfName, but without trimming the item. It serves the fixed day and month list
        /// lookups and ListContains, which trims before calling.
        /// </summary>
        private int GetArrayIndex(string[] list, string item)
        {
            for (int i = 0; i < list.Length; i++)
            {
                if (string.Equals(item, list[i], System.StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Check whether the value is number or not.
        /// </summary>
        /// <param name="value">object value.</param>
        /// <returns>bool value.</returns>
        private bool IsNumber(object value)
        {
            // True only for boxed built-in numeric primitives. Numeric text, null and wrapper
            // values such as IFormattedCellValue give false, so the day and month fills treat a
            // date-formatted number as a date only when it is stored as a raw number.
            if (value is sbyte)
                return true;
            else if (value is byte)
                return true;
            else if (value is short)
                return true;
            else if (value is ushort)
                return true;
            else if (value is int)
                return true;
            else if (value is uint)
                return true;
            else if (value is long)
                return true;
            else if (value is ulong)
                return true;
            else if (value is float)
                return true;
            else if (value is double)
                return true;
            else if (value is decimal)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Parse the input data.
        /// </summary>
        /// <param name="workbook">Workbook.</param>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <param name="cellValue">Object value.</param>
        /// <param name="styleInfo">Cell format information.</param>
        /// <param name="outputData">outputData.</param>
        /// <returns>return the data increment series type.</returns>
        private DataIncrementSeriesType ParseDataOnCell(Workbook workbook, int row, int column, object cellValue, ref IFormatter styleInfo, out object outputData, out string textPart, out string affix, out string placeHolder, out List<int> customIndexList)
        {
            // Classifies one cell value and returns its series type together with the data the
            // series needs. outputData is the value to step (number, date or text); textPart and
            // placeHolder describe the format around a number in text; affix holds the text split
            // off by IsCompositeSeries; customIndexList names the custom lists the text belongs
            // to. styleInfo is passed by ref because a formatted cell value replaces it with a
            // formatter built from its own number format, and the caller stores that replacement.
            textPart = string.Empty;
            affix = string.Empty;
            placeHolder = string.Empty;
            outputData = null;
            customIndexList = null;
            var workbookSet = _worksheet._workbookSet;
            // Day, weekday and month fills decide here and never reach the general rules below.
            // Text is looked up in fixed custom lists, dates and date-formatted numbers take the
            // requested kind, and everything else is copied.
            switch (_fillType)
            {
                case AutoFillType.FillDays:
                case AutoFillType.FillWeekdays:
                    if (cellValue is string weekDay)
                    {
                        outputData = weekDay;
                        // List 1 is searched before list 0, and customIndexList records the index
                        // of whichever list matched.
                        var customListIndex = GetArrayIndex(workbookSet.GetCustomListContents(1), weekDay);
                        var customListIndexNew = -1;

                        if (customListIndex >= 0)
                        {
                            customListIndexNew = 1;
                        }
                        else
                        {
                            customListIndex = GetArrayIndex(workbookSet.GetCustomListContents(0), weekDay);

                            if (customListIndex >= 0)
                            {
                                customListIndexNew = 0;
                            }
                        }

                        if (customListIndex >= 0)
                        {
                            customIndexList = new List<int>() { customListIndexNew };
                            return _fillType == AutoFillType.FillDays ? DataIncrementSeriesType.DayFill : DataIncrementSeriesType.WeekdayFill;
                        }
                    }
                    else if (cellValue is DateTime || (styleInfo != null && IsNumber(cellValue) && styleInfo.ContainsDateFormat()))
                    {
                        // A date or date-formatted number leaves customIndexList null, which later
                        // sends the run to date filling instead of name filling.
                        return _fillType == AutoFillType.FillDays ? DataIncrementSeriesType.DayFill : DataIncrementSeriesType.WeekdayFill;
                    }

                    // Text found in neither list, and any other value, is copied unchanged.
                    return DataIncrementSeriesType.Copy;

                case AutoFillType.FillMonths:

                    if (cellValue is string month)
                    {
                        outputData = month;
                        // Month text is searched in list 3 before list 2.
                        var customListIndex = GetArrayIndex(workbookSet.GetCustomListContents(3), month);
                        if (customListIndex >= 0)
                        {
                            customIndexList = new List<int>() { 3 };
                            return DataIncrementSeriesType.MonthFill;
                        }
                        customListIndex = GetArrayIndex(workbookSet.GetCustomListContents(2), month);
                        if (customListIndex >= 0)
                        {
                            customIndexList = new List<int>() { 2 };
                            return DataIncrementSeriesType.MonthFill;
                        }
                    }
                    else if (cellValue is DateTime || (styleInfo != null && IsNumber(cellValue) && styleInfo.ContainsDateFormat()))
                    {
                        return DataIncrementSeriesType.MonthFill;
                    }

                    return DataIncrementSeriesType.Copy;

                default:
                    break;
            }

            // Empty cells are copied.
            if (cellValue == null)
                return DataIncrementSeriesType.Copy;

            var dataIncrementSeriesType = DataIncrementSeriesType.Copy;


            // A formatted value holding a number, date or time is unwrapped to its number and
            // given a formatter built from its own format under the current culture, so the date
            // checks below see that format. Any other formatted value is copied as it is.
            if (cellValue is IFormattedCellValue fcv)
            {
                switch (fcv.ValueType)
                {
                    case PrimitiveValueType.Double:
                    case PrimitiveValueType.DateTime:
                    case PrimitiveValueType.TimeSpan:
                        cellValue = fcv.GetNumber(null, false);
                        var nf = new NumberFormat(fcv.Format);
                        styleInfo = nf.GetFormatter(workbook, CultureInfo.CurrentCulture);
                        break;

                    default:
                        outputData = cellValue;

                        return DataIncrementSeriesType.Copy;
                }
            }

            // Only text is looked up in the custom lists, and a match anywhere makes the cell a
            // CustomNameFill, which takes precedence over every rule below.
            if (cellValue is string text)
            {
                customIndexList = ListContains(text);
            }

            if (customIndexList != null && customIndexList.Count > 0)
            {
                string textValue = cellValue.ToString();
                outputData = textValue;
                dataIncrementSeriesType = DataIncrementSeriesType.CustomNameFill;
            }
            else
            {
                if (cellValue is DateTime dateTime)
                {
                    // Under FillYears, dates step by year, while time spans and plain numbers
                    // become DateTimeFill, a type for which GetObjectList builds no series.
                    dataIncrementSeriesType = _fillType == AutoFillType.FillYears ? DataIncrementSeriesType.YearFill : DataIncrementSeriesType.DateFill;
                    outputData = dateTime;
                }
                else if (cellValue is TimeSpan timeSpan)
                {
                    dataIncrementSeriesType = _fillType == AutoFillType.FillYears ? DataIncrementSeriesType.DateTimeFill : DataIncrementSeriesType.TimeSpan;
                    outputData = cellValue;
                }
                else if (cellValue is IRichValue)
                {
                    dataIncrementSeriesType = DataIncrementSeriesType.Copy;
                    outputData = cellValue;
                }
                else
                {
                    var date1904 = workbook._date1904;
                    var excelDateTimeCompatible = workbook.EvaluationContext.ExcelDateTimeCompatible;
                    // Values that TryConvertToNumber accepts become dates when the cell format is
                    // a date or time format, and a plain number series otherwise.
                    if (cellValue.TryConvertToNumber(date1904, excelDateTimeCompatible, out double value))
                    {
                        if (TryConvertDateTimeValue(cellValue, styleInfo, out DateTime dt))
                        {
                            dataIncrementSeriesType = _fillType == AutoFillType.FillYears ? DataIncrementSeriesType.YearFill : DataIncrementSeriesType.DateFill;
                            outputData = dt;
                        }
                        else
                        {
                            dataIncrementSeriesType = _fillType == AutoFillType.FillYears ? DataIncrementSeriesType.DateTimeFill : DataIncrementSeriesType.DoubleFill;
                            outputData = value;
                        }
                    }
                    else
                    {
                        // Remaining values are tokenised as text and tested in a fixed order:
                        // ordinal, then quarter, then composite. The order matters, since 1st or
                        // Q3 would also pass the composite test as a leading or trailing number.
                        var val = cellValue.ToString();
                        var output = PatternString(val);
                        if (output != null)
                        {
                            if (IsOrdinalFill(output))
                            {
                                // Number and suffix are both replaced, so 1st place gives {0}
                                // place and the suffix is not kept in the format. The number token
                                // was already parsed as an integer by IsOrdinalFill.
                                textPart = val.Replace(output[0] + output[1], "{0}");
                                dataIncrementSeriesType = DataIncrementSeriesType.OrdinalFill;
                                outputData = double.Parse(output[0]);
                                placeHolder = "{0}";
                            }
                            else if (IsQuarter(output, val, out textPart, out outputData))
                            {
                                placeHolder = "{0}";
                                dataIncrementSeriesType = DataIncrementSeriesType.QuarterFill;
                            }
                            else if (IsCompositeSeries(output, val, out outputData, out textPart, out affix, out placeHolder))
                            {
                                dataIncrementSeriesType = DataIncrementSeriesType.CompositeFillSeries;
                            }
                            else
                            {
                                dataIncrementSeriesType = DataIncrementSeriesType.Copy;
                            }
                        }
                    }
                }
            }

            return dataIncrementSeriesType;
        }

        /// <summary>
        /// Formation name series name.
        /// </summary>
        /// <param name="name">string name</param>
        /// <returns>FillSeriesNameFormat value.</returns>
        private FillSeriesNameFormat GetFormatName(string name, string[] customList)
        {
            // Chooses the letter case for generated names from the first cell's text. An exact,
            // case-sensitive match in the custom list keeps the list's own spelling (Normal).
            // Otherwise a lowercase first letter gives Lower, two uppercase first letters give
            // Upper, and one gives Capital. With a list entry Monday, the texts monday, MOnday and
            // Monday give Lower, Upper and Normal. Text whose first character is neither upper nor
            // lower case stays Normal.
            var nameFormat = FillSeriesNameFormat.Normal;
            var index = Array.IndexOf(customList, name);
            if (index != -1)
            {
                nameFormat = FillSeriesNameFormat.Normal;
            }
            else if (string.IsNullOrEmpty(name))
            {
                nameFormat = FillSeriesNameFormat.Normal;
            }
            else if (char.IsLower(name[0]))
            {
                nameFormat = FillSeriesNameFormat.Lower;
            }
            else if (char.IsUpper(name[0]))
            {
                if (name.Length > 1 && char.IsUpper(name[1]))
                {
                    nameFormat = FillSeriesNameFormat.Upper;
                }
                else
                {
                    nameFormat = FillSeriesNameFormat.Capital;
                }
            }
            return nameFormat;
        }

        /// <summary>
        /// Check whether the “currentFormat” and “comparedFormat” formats are same or not.
        /// </summary>
        /// <param name="seriesType">seriesType</param>
        /// <param name="currentFormat">currentFormat</param>
        /// <param name="comparedFormat">comparedFormat</param>
        /// <param name="intersectCustomListCount">intersectCustomListCount</param>
        /// <returns>whether the “currentFormat” and “comparedFormat” formats are same or not</returns>
        private bool IsDifferentSeries(DataIncrementSeriesType seriesType, string currentFormat, string comparedFormat, string currentAffix, string comparedAffix, int intersectCustomListCount, string currentPlaceHolder, string currentlyAppliedPlaceHolder)
        {
            // Returns true when a cell of the run's own type must still start a new run because
            // its text shape differs; current values belong to the new cell and compared values to
            // the run. Ordinal formats are compared with spaces removed and case ignored.
            // Composite formats must first have the placeholder in the same position, then match
            // once each loses its own placeholder and spaces, so Item {0:00} and item{0} agree.
            // Custom names differ only when no shared list is left, and quarter formats compare
            // like composites without the position test.
            if (seriesType == DataIncrementSeriesType.OrdinalFill)
            {
                currentFormat = currentFormat.Replace(" ", string.Empty);
                comparedFormat = comparedFormat.Replace(" ", string.Empty);
                return string.Compare(currentFormat, comparedFormat, true) != 0;
            }
            else if (seriesType == DataIncrementSeriesType.CompositeFillSeries)
            {
                if (!IsCompositeSeriesSameType(currentFormat, comparedFormat, currentPlaceHolder, currentlyAppliedPlaceHolder))
                {
                    return true;
                }
                comparedFormat = comparedFormat.Replace(currentlyAppliedPlaceHolder, string.Empty).Replace(" ", string.Empty);
                currentFormat = currentFormat.Replace(currentPlaceHolder, string.Empty).Replace(" ", string.Empty);
                return (string.Compare(comparedFormat, currentFormat, true) != 0);
            }
            else if (seriesType == DataIncrementSeriesType.CustomNameFill)
            {
                return intersectCustomListCount == 0;
            }
            else if (seriesType == DataIncrementSeriesType.QuarterFill)
            {
                comparedFormat = comparedFormat.Replace(currentlyAppliedPlaceHolder, string.Empty).Replace(" ", string.Empty);
                currentFormat = currentFormat.Replace(currentPlaceHolder, string.Empty).Replace(" ", string.Empty);
                return (string.Compare(currentFormat, comparedFormat, true) != 0);
            }
            else
            {
                // Number, date, time and copy cells never split a run of their own type here.
                return false;
            }
        }

        /// <summary>
        /// Get object list.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <param name="endIndex">Ending index.</param>
        /// <param name="isRow">Is the axis is row or not.</param>
        /// <param name="nextIndex">nextIndex</param>
        /// <returns>DI collection series object</returns>
        private IDataIncrementSeries GetObjectList(int row, int column, int endIndex, bool isRow, out int nextIndex, bool isIncrement)
        {
            //Working for fill process ends with one row or one column.
            var worksheet = _worksheet;
            // Collects one run of similar cells along a row (isRow) or column, starting at the
            // given cell and stopping before endIndex, then builds the series object for the run.
            // nextIndex receives the first cell not used, or endIndex when the line is exhausted.
            // The start cell always joins the run, so a call that starts below endIndex always
            // moves on by at least one cell.
            int incrementOpertor = 0;
            // startIndex is the column for a row walk and the row for a column walk; the other
            // argument fixes the line.
            int startIndex = isRow ? column : row;
            string prevFormat = string.Empty;
            IDataIncrementSeries dsInfo = null;
            // Type of the run, taken from its first cell. During the scan it changes only when a
            // quarter run merges with a composite cell and becomes CompositeFillSeries.
            DataIncrementSeriesType intialType = DataIncrementSeriesType.Copy;
            // valueList holds raw cell values; convertValueList holds the parsed value or formula
            // expression for each cell; listLocation and listStyles hold the cell and its
            // formatter. All four grow together, one entry per accepted cell.
            List<object> valueList = new List<object>();
            List<object> convertValueList = new List<object>();
            List<CellReference> listLocation = new List<CellReference>();
            List<IFormatter> listStyles = new List<IFormatter>();
            object lastValue = null;
            object expressions = null;
            string format = string.Empty;
            string affix = string.Empty;
            string prevAffix = string.Empty;
            string placeHolder = string.Empty;
            string prevPlaceHolder = string.Empty;
            // Placeholder length of the previously accepted cell. When a later composite or
            // quarter cell has a longer placeholder, the run's format switches to that longer one.
            int leafLenghtOfAffix = 0;
            List<int> customListIndex = null;
            // Running intersection of custom lists for the run so far; after the loop, the name
            // cases read its first entry.
            List<int> customListIndexOld = null;
            IFormatter styleInfo = null;
            int index;
            // Indices run from startIndex up to endIndex - 1 along the line; i is always the
            // column and j the row passed to worksheet calls.
            for (index = startIndex; index < endIndex; index++)
            {
                incrementOpertor = index;
                int i, j;
                if (isRow)
                {
                    i = index;
                    j = row;
                }
                else
                {
                    i = column;
                    j = index;
                }

                //Get the cell value.
                lastValue = worksheet.GetValue(j, i);
                // When GetExpression2 returns an expression or reports formula text, the cell is a
                // copy. The expression itself is what gets stored, while for formula text nothing
                // is stored. Only plain values go through ParseDataOnCell.
                expressions = worksheet.GetExpression2(j, i, out bool isFormulaText);

                var type = DataIncrementSeriesType.Copy;
                if (expressions == null && !isFormulaText)
                {
                    // The formatter is read before parsing and may be replaced through the ref
                    // parameter.
                    styleInfo = worksheet.GetCellFormatter(j, i);
                    type = this.ParseDataOnCell(worksheet.Workbook, j, i, lastValue, ref styleInfo, out expressions, out format, out affix, out placeHolder, out customListIndex);
                }
                else
                {
                    if (isFormulaText)
                    {
                        expressions = null;
                    }
                    type = DataIncrementSeriesType.Copy;
                }

                List<int> intersectCustomListIndex;
                // Name-like types carry the running intersection of custom lists shared by every
                // cell so far. The first cell, or a cell following one with no lists, starts from
                // its own lists.
                if (type == DataIncrementSeriesType.CustomNameFill ||
                    type == DataIncrementSeriesType.WeekdayFill || type == DataIncrementSeriesType.DayFill ||
                    type == DataIncrementSeriesType.MonthFill)
                {
                    intersectCustomListIndex = customListIndex != null && customListIndexOld != null ? IntersectCustomLists(customListIndexOld, customListIndex) : customListIndex;
                }
                else
                {
                    intersectCustomListIndex = null;
                }
                //Intersect the list if there are multiple cells.
                if (type == DataIncrementSeriesType.CustomNameFill)
                {
                    intersectCustomListIndex = customListIndexOld != null ? IntersectCustomLists(customListIndexOld, customListIndex) : customListIndex;
                }

                if (index == startIndex)
                {
                    intialType = type;
                }
                else
                {

                    // With the same type, the cell still ends the run when its format differs or
                    // it shares no custom list with the run; for example, Item1, Item2, Part3
                    // splits before Part3. index is then stepped back to the last accepted cell.
                    if (intialType == type)
                    {
                        bool isChanged = IsDifferentSeries(type, format, prevFormat, affix, prevAffix, intersectCustomListIndex != null ? intersectCustomListIndex.Count : 0, placeHolder, prevPlaceHolder)
                            || (intersectCustomListIndex != null && intersectCustomListIndex.Count == 0);
                        if (isChanged)
                        {
                            index--;
                            break;
                        }
                    }
                    else
                    {
                        // A different type ends the run, except that quarter and composite cells
                        // with matching text around the number merge into one composite run. Q1
                        // then Q5 both have format Q{0}, since 5 is out of the quarter range and
                        // Q5 parses as composite, so they stay together.
                        if (((type == DataIncrementSeriesType.CompositeFillSeries && intialType == DataIncrementSeriesType.QuarterFill) ||
                                (type == DataIncrementSeriesType.QuarterFill && intialType == DataIncrementSeriesType.CompositeFillSeries)) && IsSameFormatStrings(prevFormat, format, placeHolder, prevPlaceHolder))
                        {
                            intialType = DataIncrementSeriesType.CompositeFillSeries;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                valueList.Add(lastValue);
                prevAffix = affix;
                // The run's format and placeholder come from its first cell. Composite and quarter
                // runs later widen the placeholder when a cell's placeholder is longer than the
                // previous one: Item9 then Item010 turns Item{0} into Item{0:000}.
                if (index == startIndex)
                {
                    prevFormat = format;
                    prevPlaceHolder = placeHolder;
                }
                else if (intialType == DataIncrementSeriesType.CompositeFillSeries || intialType == DataIncrementSeriesType.QuarterFill)
                {
                    if (leafLenghtOfAffix < placeHolder.Length)
                    {
                        prevFormat = prevFormat.Replace(prevPlaceHolder, placeHolder);
                        prevPlaceHolder = placeHolder;
                    }
                }

                // Updated only after a cell is accepted, so a rejected cell never narrows the
                // run's set of lists.
                customListIndexOld = intersectCustomListIndex;
                leafLenghtOfAffix = placeHolder.Length;
                convertValueList.Add(expressions);
                listLocation.Add(new CellReference(j, i));
                listStyles.Add(styleInfo);
            }

            // Only FillValues and FillValueSeries set the isIncreaseFillSeries flag handed to
            // every series built below.
            bool isIncreaseFillSeries = ((_fillType == AutoFillType.FillValues || _fillType == AutoFillType.FillValueSeries) ? true : false);
            TypeAndFormatFillInfo typeAndFormatFillInfo = null;
            bool isDoubleFill = false;
            bool isDateFill = false;
            // Builds the series for the run's type. Date-like and number runs only set flags here
            // and are built after the switch. A type with no case, such as DateTimeFill, leaves
            // dsInfo null, so ParsingData adds nothing for the run.
            switch (intialType)
            {
                case DataIncrementSeriesType.DoubleFill:
                    isDoubleFill = true;
                    break;
                case DataIncrementSeriesType.Copy:
                    {
                        // Copy runs keep their stored values or formula expressions as they are.
                        typeAndFormatFillInfo = new TypeAndFormatFillInfo(isIncrement);
                        dsInfo = new CopyDISeries(_worksheet, convertValueList, listLocation, isIncreaseFillSeries, typeAndFormatFillInfo);
                    }
                    break;
                case DataIncrementSeriesType.OrdinalFill:
                case DataIncrementSeriesType.CompositeFillSeries:
                    {
                        // Number-in-text runs step only when their numbers change by a steady
                        // amount, as CanFillAffixSeries decides; otherwise the texts are copied.
                        // prevFormat is the run's format, possibly widened during the scan.
                        if (CanFillAffixSeries(convertValueList))
                        {
                            typeAndFormatFillInfo = new TypeAndFormatFillInfo(isIncrement, intialType, FillSeriesNameFormat.Normal);
                            dsInfo = new DoubleDISeries(_worksheet, convertValueList, listLocation, typeAndFormatFillInfo, prevFormat, isIncreaseFillSeries, valueList);
                        }
                        else
                        {
                            typeAndFormatFillInfo = new TypeAndFormatFillInfo(isIncrement);
                            dsInfo = new CopyDISeries(_worksheet, convertValueList, listLocation, isIncreaseFillSeries, typeAndFormatFillInfo);
                        }
                    }
                    break;
                case DataIncrementSeriesType.DayFill:
                case DataIncrementSeriesType.MonthFill:
                case DataIncrementSeriesType.WeekdayFill:
                case DataIncrementSeriesType.CustomNameFill:
                    {
                        // A day, weekday or month run whose last accepted cell gave no custom
                        // list, as date cells do, is filled as dates instead.
                        if (intialType != DataIncrementSeriesType.CustomNameFill && customListIndexOld == null)
                        {
                            isDateFill = true;
                            break;
                        }

                        // The first entry of the intersection is used; for CustomNameFill, coming
                        // from ListContains, this is the highest-numbered list shared by all the
                        // names.
                        string[] customList = _worksheet._workbookSet.GetCustomListContents(customListIndexOld[0]);
                        bool canSeries = true;
                        // With three or more names, every step between neighbours, counted forward
                        // around the list, must match the first. The wrap adds the list length
                        // when the index falls, so in a seven-entry list indices 5, 0, 2 give
                        // steps 2 and 2. Two names are always accepted.
                        if (convertValueList.Count > 2)
                        {
                            var len = customList.Length;
                            var index1 = IndexOfName(customList, (string)convertValueList[0]);
                            var index2 = IndexOfName(customList, (string)convertValueList[1]);

                            index2 = index2 < index1 ? index2 + len : index2;

                            var sub = index2 - index1;

                            for (int i = 2; i < convertValueList.Count; i++)
                            {
                                index2 = IndexOfName(customList, (string)convertValueList[i]);
                                index1 = IndexOfName(customList, (string)convertValueList[i - 1]);

                                index2 = index2 < index1 ? index2 + len : index2;

                                if (sub != index2 - index1)
                                {
                                    canSeries = false;

                                    break;
                                }
                            }
                        }

                        if (canSeries)
                        {
                            string sourceName = (string)convertValueList[0];
                            var firstName = customList[IndexOfName(customList, sourceName)];
                            // IndexOfName matched the trimmed text, so the list entry has the
                            // trimmed text's length, and the difference is the number of leading
                            // spaces: 2 for two spaces before the name.
                            var extraSpace = sourceName.TrimEnd().Length - firstName.Length;
                            var nameFormat = GetFormatName(sourceName, customList);
                            typeAndFormatFillInfo = new TypeAndFormatFillInfo(isIncrement, intialType, nameFormat, extraSpace);
                            dsInfo = new NameDISeries(_worksheet, convertValueList, listLocation, customList, typeAndFormatFillInfo, isIncreaseFillSeries);
                        }
                        else
                        {
                            typeAndFormatFillInfo = new TypeAndFormatFillInfo(isIncrement);
                            dsInfo = new CopyDISeries(_worksheet, convertValueList, listLocation, isIncreaseFillSeries, typeAndFormatFillInfo);
                        }
                    }
                    break;
                case DataIncrementSeriesType.DateFill:
                case DataIncrementSeriesType.YearFill:
                    isDateFill = true;
                    break;
                case DataIncrementSeriesType.QuarterFill:
                    {
                        // Quarter numbers must step evenly around the four quarters, with a drop
                        // adding 4. So 3, 1, 3 gives steps 2 and 2, while 1, 2, 4 fails and is
                        // copied.
                        bool isSame = true;
                        if (convertValueList.Count > 2)
                        {
                            int firstValue = (int)(double)convertValueList[0];
                            int secondValue = (int)(double)convertValueList[1];
                            secondValue = secondValue < firstValue ? secondValue + 4 : secondValue;
                            int sub = secondValue - firstValue;
                            for (int i = 2; i < convertValueList.Count; i++)
                            {
                                firstValue = (int)(double)convertValueList[i - 1];
                                secondValue = (int)(double)convertValueList[i];
                                secondValue = secondValue < firstValue ? secondValue + 4 : secondValue;
                                if (sub != secondValue - firstValue)
                                {
                                    isSame = false;
                                    break;
                                }
                            }
                        }
                        if (isSame)
                        {
                            typeAndFormatFillInfo = new TypeAndFormatFillInfo(isIncrement, intialType, FillSeriesNameFormat.Normal);
                            dsInfo = new QuarterDISeries(_worksheet, convertValueList, listLocation, typeAndFormatFillInfo, prevFormat, isIncreaseFillSeries);
                        }
                        else
                        {
                            typeAndFormatFillInfo = new TypeAndFormatFillInfo(isIncrement);
                            dsInfo = new CopyDISeries(_worksheet, convertValueList, listLocation, isIncreaseFillSeries, typeAndFormatFillInfo);
                        }
                    }
                    break;
                case DataIncrementSeriesType.TimeSpan:
                    {
                        // With three or more time spans the difference must be constant; each
                        // value is then unboxed for DateTimeDISeries.
                        var isTimeSpan = CanFillSpanTime(convertValueList);
                        if (isTimeSpan)
                        {
                            var tsValues = convertValueList.ConvertAll<TimeSpan>(TimeSpanToObject);
                            typeAndFormatFillInfo = new TypeAndFormatFillInfo(isIncrement, intialType, FillSeriesNameFormat.Normal);
                            dsInfo = new DateTimeDISeries(_worksheet, tsValues, listLocation, typeAndFormatFillInfo, isIncreaseFillSeries);
                        }
                        else
                        {
                            typeAndFormatFillInfo = new TypeAndFormatFillInfo(isIncrement);
                            dsInfo = new CopyDISeries(_worksheet, convertValueList, listLocation, isIncreaseFillSeries, typeAndFormatFillInfo);
                        }
                    }
                    break;
                default:
                    break;
            }

            // For date runs the dates are read again from the cells, so numbers under date formats
            // and reparsed text become DateTime values.
            if (isDateFill)
            {
                var dtValues = GetDateTimeFormattedValue(listLocation, listStyles);
                //If the DateIncrementType is same as DateIncrementUnitType.Year or DateIncrementUnitType.Month.
                //Then all the dates are available from given data. So, instead of looking at the increment,
                //we can pump all the required values. Here we need to add an extra date before the first date
                //cell so that the final fill values are obtained appropriately.
                switch (intialType)
                {
                    case DataIncrementSeriesType.DayFill:
                    case DataIncrementSeriesType.WeekdayFill:
                        {
                            // A single day or weekday date gets the previous day inserted before
                            // it, so the series object sees a one-day step.
                            if (dtValues.Count == 1)
                            {
                                dtValues.Insert(0, dtValues[0].AddDays(-1));
                            }
                        }
                        break;
                    case DataIncrementSeriesType.MonthFill:
                        {
                            if (dtValues.Count == 1)
                            {
                                var dt = dtValues[0];
                                // The inserted month keeps month-end alignment: a last-day date
                                // gets the last day of the previous month.
                                dtValues.Insert(0, GetFillMonth(dt, -1, IsLastDayInMonth(dt)));
                            }
                        }
                        break;
                    case DataIncrementSeriesType.YearFill:
                        {
                            if (dtValues.Count == 1)
                            {
                                // A single year date gets the same date one year earlier in front
                                // of it.
                                dtValues.Insert(0, dtValues[0].AddYears(-1));
                            }
                        }
                        break;
                    default:
                        // DateFill runs, and any other type reaching here, have their step kind
                        // worked out from the dates. A DateTimeFill answer means there is no
                        // constant step, and the run is copied.
                        intialType = GetDateTimeIncrementType(listLocation, listStyles, dtValues);
                        break;
                }

                if (intialType != DataIncrementSeriesType.DateTimeFill)
                {
                    // Reached once a step kind is known, so the series gets a fresh
                    // TypeAndFormatFillInfo carrying that kind.
                    typeAndFormatFillInfo = new TypeAndFormatFillInfo(isIncrement, intialType, FillSeriesNameFormat.Normal);

                    var firstValue = valueList[0];
                    var primitiveType = (firstValue as IReadonlyPrimitiveValue)?.ValueType;
                    // Only the first raw value decides the flag passed to DateTimeDISeries. It is
                    // true for a stored or formatted DateTime, or for a time span when the fill
                    // kind is HourFill or TimeSpan.
                    var isTimeFill = typeAndFormatFillInfo.FillType == DataIncrementSeriesType.HourFill || typeAndFormatFillInfo.FillType == DataIncrementSeriesType.TimeSpan;
                    var isOnlyTime = (firstValue is DateTime) || (primitiveType == PrimitiveValueType.DateTime)
                        || (((firstValue is TimeSpan) || (primitiveType == PrimitiveValueType.TimeSpan)) && isTimeFill);

                    var initialFillType = typeAndFormatFillInfo.FillType;
                    dsInfo = new DateTimeDISeries(_worksheet, dtValues, listLocation, typeAndFormatFillInfo, isOnlyTime, isIncreaseFillSeries, valueList);

                    // FillType is read again after construction, since DateTimeDISeries was handed
                    // the same TypeAndFormatFillInfo object. If a DateFill run came out as
                    // DoubleFill, the DateTime values are turned into serial numbers with the
                    // workbook's 1904 and Excel-compatibility settings, and the number series
                    // built below replaces this one.
                    if (initialFillType == DataIncrementSeriesType.DateFill && typeAndFormatFillInfo.FillType == DataIncrementSeriesType.DoubleFill)
                    {
                        for (int i = 0, cnt = convertValueList.Count; i < cnt; i++)
                        {
                            var value = convertValueList[i];
                            if (value is DateTime)
                            {
                                var dateTime = (DateTime)value;
                                convertValueList[i] = dateTime.ToNumber(_worksheet._workbook.Date1904, _worksheet._workbook.EvaluationContext.ExcelDateTimeCompatible);
                            }
                        }
                        isDoubleFill = true;
                    }
                }
                else
                {
                    typeAndFormatFillInfo = new TypeAndFormatFillInfo(isIncrement);
                    dsInfo = new CopyDISeries(_worksheet, convertValueList, listLocation, isIncreaseFillSeries, typeAndFormatFillInfo);
                }
            }

            // Number runs step linearly, or by growth when GrowthTrend was requested. No text
            // format is needed, and this replaces any date series built above.
            if (isDoubleFill)
            {
                typeAndFormatFillInfo = new TypeAndFormatFillInfo(isIncrement,
                    this._fillType == AutoFillType.GrowthTrend ? DataIncrementSeriesType.DoubleGrowthFill : DataIncrementSeriesType.DoubleFill,
                    FillSeriesNameFormat.Normal);

                dsInfo = new DoubleDISeries(_worksheet, convertValueList, listLocation, typeAndFormatFillInfo, string.Empty, isIncreaseFillSeries, valueList);
            }

            // incrementOpertor holds the index of the last cell examined, which is the cell that
            // ended the run. When the scan ran to the end, the last cell belongs to this run, so
            // nextIndex becomes endIndex. A run cut at the last cell leaves index below endIndex
            // and returns endIndex - 1, so that cell starts its own run. For example, 1, 2, a in
            // rows 0 to 2 gives nextIndex 2 on the first call and 3 on the second.
            if (incrementOpertor == endIndex - 1 && index >= endIndex)
            {
                incrementOpertor = endIndex;
            }
            nextIndex = incrementOpertor;
            return dsInfo;
        }
        /// <summary>
        /// Validate the int day is LastDayInMonth.
        /// </summary>
        /// <param name="dt">DateTime<input type="hidden" id="__lsFldId__" value="DateTimeァDateTime@System"/>.
        /// </param>
        /// <returns>bool</returns>
        internal static bool IsLastDayInMonth(DateTime dt)
        {
            // A static copy of the IsLastDateOfMonth test; here it decides how GetFillMonth steps
            // back from a single month date.
            return DateTime.DaysInMonth(dt.Year, dt.Month) == dt.Day;
        }

        /// <summary>
        /// Get a new DateTime using the  DateTime input and int month value.
        /// </summary>
        /// <param name="dt">DateTime<input type="hidden" id="__lsFldId__" value="DateTimeァDateTime@System"/>.
        /// </param>
        /// <param name="months">int<input type="hidden" id="__lsFldId__" value="Int32ァInt32@System"/>.
        /// </param>
        /// <returns>DateTime<input type="hidden" id="__lsFldId__" value="DateTimeァDateTime@System"/>.
        /// </returns>
        internal static DateTime GetFillMonth(DateTime dt, int months, bool lastDayInMonth)
        {
            // Moves a date by whole months and drops its time of day. For month ends it goes to
            // the first of the month, adds months + 1 and backs up a day, so the result is always
            // the last day of the target month; with months -1 this is the day before the first of
            // the original month. Otherwise DateTime.AddMonths clamps the day to the target
            // month's length, so day 31 moved into a 30-day month lands on day 30.
            if (lastDayInMonth)
            {
                DateTime current = new DateTime(dt.Year, dt.Month, 1);
                current = current.AddMonths(months + 1);
                return current.AddDays(-1);
            }
            else
            {
                DateTime current = dt.Date;
                return current.AddMonths(months);
            }
        }

        /// <summary>
        ///  Convert the values from object to timespan.
        /// </summary>
        /// <param name="time">TimeSpan<input type="hidden" id="__lsFldId__" value="TimeSpanァTimeSpan@System"/>.
        /// </param>
        /// <returns>TimeSpan<input type="hidden" id="__lsFldId__" value="TimeSpanァTimeSpan@System"/>.
        /// </returns>
        public TimeSpan TimeSpanToObject(object time)
        {
            // Unboxes a value for List.ConvertAll; a value that is not a boxed TimeSpan throws
            // InvalidCastException.
            return (TimeSpan)time;
        }

        /// <summary>
        /// Check the format.
        /// </summary>
        /// <param name="oldFormat">string<input type="hidden" id="__lsFldId__" value="StringェSting@System"/>.
        /// </param>
        /// <param name="newFormat">string<input type="hidden" id="__lsFldId__" value="StringェSting@System"/>.
        /// </param>
        /// <returns>bool</returns>
        private bool IsSameFormatStrings(string oldFormat, string newFormat, string newPlaceHolder, string currentlyAppliedPlaceHolder)
        {
            // True when both formats contain their placeholder and both the trimmed text before it
            // and the trimmed text after it match, ignoring case, so Q{0} and q {0:00} agree. A
            // missing placeholder gives false.
            var oldIndex = oldFormat.IndexOf(currentlyAppliedPlaceHolder);
            var newIndex = newFormat.IndexOf(newPlaceHolder);
            if (oldIndex != -1 && newIndex != -1)
            {
                var oldString = oldFormat.Substring(0, oldIndex).Trim();
                var newString = newFormat.Substring(0, newIndex).Trim();
                var oldAffix = (oldIndex + currentlyAppliedPlaceHolder.Length) < oldFormat.Length ? oldFormat.Substring(oldIndex + currentlyAppliedPlaceHolder.Length).Trim() : "";
                var newAffix = (newIndex + newPlaceHolder.Length) < newFormat.Length ? newFormat.Substring(newIndex + newPlaceHolder.Length).Trim() : "";
                if ((String.Compare(oldString, newString, true) == 0) && (String.Compare(oldAffix, newAffix, true) == 0))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the timespans can fill.
        /// </summary>
        /// <param name="list"><input type="hidden" id="__lsFldId__" value="ListェList`1@System.Collections.Generic"/><a href="http://msdn.microsoft.com/en-us/library/6sh2ey19" target="_blank">Object<input type="hidden" id="__lsFldId__" value="ObjectェObject@System"/></a>.
        /// </param>
        /// <returns>bool</returns>
        private bool CanFillSpanTime(List<object> list)
        {
            // Three or more values must all differ by the first difference, as 1h, 3h, 5h do; two
            // or fewer always pass. Every element is cast, so all must be boxed TimeSpans.
            bool result = true;

            if (list.Count > 2)
            {
                TimeSpan firstTick = (TimeSpan)list[0];
                TimeSpan secondeTicks = (TimeSpan)list[1];
                TimeSpan subTicks = secondeTicks - firstTick;
                for (int i = 2; i < list.Count; i++)
                {
                    firstTick = (TimeSpan)list[i - 1];
                    secondeTicks = (TimeSpan)list[i];
                    if (subTicks != (secondeTicks - firstTick))
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Determines whether the affix series can fill.
        /// </summary>
        /// <param name="listObject"><input type="hidden" id="__lsFldId__" value="ListェList`1@System.Collections.Generic"/><a href="http://msdn.microsoft.com/en-us/library/6sh2ey19" target="_blank">Object<input type="hidden" id="__lsFldId__" value="ObjectェObject@System"/></a>.
        /// </param>
        /// <returns>bool</returns>
        private bool CanFillAffixSeries(List<object> listObject)
        {
            // The reference step is the absolute difference of the first two numbers; with two or
            // fewer numbers the run always passes.
            bool result = true;
            if (listObject.Count > 2)
            {
                var sub = Math.Abs((double)listObject[1] - (double)listObject[0]);
                result = CompareIncrementOfCompositeSeries(sub, listObject);
            }
            return result;
        }

        /// <summary>
        /// Compare increment of composite series.
        /// </summary>
        /// <param name="sub">double<input type="hidden" id="__lsFldId__" value="DoubleェDouble@System"/>.
        /// </param>
        /// <param name="listObject"><input type="hidden" id="__lsFldId__" value="ListェList`1@System.Collections.Generic"/><a href="http://msdn.microsoft.com/en-us/library/6sh2ey19" target="_blank">Object<input type="hidden" id="__lsFldId__" value="ObjectェObject@System"/></a>.
        /// </param>
        /// <returns>bool</returns>
        private bool CompareIncrementOfCompositeSeries(double sub, List<object> listObject)
        {
            // Each later pair passes when its absolute difference equals sub, so the direction may
            // flip (1, 3, 1 passes), or when the two numbers add up to sub. For example, 5, 3, 1,
            // 1 passes on the last pair because 1 + 1 equals the step 2, while 3, 5, 1 fails.
            // Values must be boxed doubles.
            bool result = true;
            for (int i = 2; i < listObject.Count; i++)
            {
                double firstValue = (double)listObject[i];
                double secondValue = (double)listObject[i - 1];
                var compareValue = Math.Abs(firstValue - secondValue);
                if (sub != compareValue)
                {
                    compareValue = firstValue + secondValue;
                    if (listObject.Count <= 2 || compareValue != sub)
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Parsing data.
        /// </summary>
        private void ParsingData()
        {
            // The range is adjusted in place before its bounds are read, so every loop below uses
            // the refined range.
            this._worksheet.RefineAccessibleRangeReference(ref this.cellRange);

            //Find first row and first column.
            switch (this.fillDirection)
            {
                //FILL_DOWN or FILL_UP
                case FILL_DOWN:
                case FILL_UP:
                    {
                        // Fill up or down: one collection per column, filled by walking the column
                        // from top to bottom. Each GetObjectList call returns one run and the row
                        // where the next run starts, until the exclusive end Row + RowCount is
                        // reached. The collection is added to listInternal before it is filled, so
                        // the list order follows the columns.
                        int firstRow = cellRange.Row;
                        int lastRow = cellRange.Row + cellRange.RowCount;
                        int firstColumn = cellRange.Column;
                        int lastColumn = cellRange.Column + cellRange.ColumnCount;
                        for (int i = firstColumn; i < lastColumn; i++)
                        {
                            DICollectionSeries dcs = new DICollectionSeries();
                            this.listInternal.Add(dcs);
                            IDataIncrementSeries dis = null;
                            int j = cellRange.Row;
                            do
                            {
                                // isIncrement is true only for FILL_DOWN.
                                dis = GetObjectList(j, i, lastRow, false, out j, this.fillDirection == DataIncrementAnalyzer.FILL_DOWN);

                                // Runs with no series built come back as null and are skipped, so
                                // a collection can hold fewer entries than there were runs.
                                if (dis != null)
                                {
                                    dcs.Add(dis);
                                }
                            } while (j < lastRow);
                        }
                    }
                    break;
                //FILL_LEFT or FILL_RIGHT
                case FILL_LEFT:
                case FILL_RIGHT:
                    {
                        // Fill left or right uses the same walk along each row, column by column.
                        // Any other direction value leaves listInternal empty.
                        int firstRow = cellRange.Row;
                        int lastRow = cellRange.Row + cellRange.RowCount;
                        int firstColumn = cellRange.Column;
                        int lastColumn = cellRange.Column + cellRange.ColumnCount;
                        for (int i = firstRow; i < lastRow; i++)
                        {
                            DICollectionSeries dcs = new DICollectionSeries();
                            this.listInternal.Add(dcs);
                            IDataIncrementSeries dis = null;
                            int j = cellRange.Column;
                            do
                            {
                                // isIncrement is true only for FILL_RIGHT.
                                dis = GetObjectList(i, j, lastColumn, true, out j, this.fillDirection == DataIncrementAnalyzer.FILL_RIGHT);
                                if (dis != null)
                                {
                                    dcs.Add(dis);
                                }
                            } while (j < lastColumn);
                        }
                    }
                    break;
            }
        }
    }
}
