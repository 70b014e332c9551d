/*
 * Turns a date/time format string into an ordered array of DateFieldInfo objects, with one field
 * per recognized keyword and one literal field per run of literal text. DateFormatLexicons.Lexicon
 * tokenizes the format, and a single pass maps each match ID to a field type and pattern. A null
 * or empty format yields an empty array. Any failure during the build surfaces as an
 * ArgumentException that wraps the inner exception, including an unknown keyword or a format that
 * has no non-literal field.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType {
  using System;
  using System.Collections.Generic;
  using System.Text;
  using C1.Framework.Text.Lexicons;
  using GrapeCity.Win.Spread.InputMan.CellType.Fields;

  /// <summary>
  /// フィールド列を作成する際に発生した例外をフィールドの初期化例外でラップしたい際に使用します。
  /// </summary>
  public abstract class DateFieldInfosBuilder {
    /// <summary>
    /// <see cref="DateFieldInfosBuilder"/> クラスの新しいインスタンスを初期化します。
    /// </summary>
    protected DateFieldInfosBuilder() { }

    /// <summary>
    /// 指定された日付／時刻顕示形式の情報からフィールド リストを作成して返します。
    /// </summary>
    /// <param name='format'>各フィールドを初期化するための書式を示す文字列です。</param>
    /// <returns>指定された日付／時刻顕示形式の情報から作成したフィールド リストです。</returns>
    /// <exception cref="System.ArgumentException">format が無効です。</exception>
    public static DateFieldInfo[] BuildFields(string format) {
      // A null or empty format is not an error here: it returns an empty array instead of
      // throwing.
      if (string.IsNullOrEmpty(format)) {
        return new DateFieldInfo[] { };
      }

      try {
        List<DateFieldInfo> fieldInfos = new List<DateFieldInfo>();

        // Consecutive literal matches collect here so they become a single DateLiteralFieldInfo;
        // for matches Literal "a", Literal "b", Day the result is [Literal "ab", Day].
        StringBuilder literalBuffer = new StringBuilder();
        Lexicon.MatchCollection matches = DateFormatLexicons.Lexicon.BuildMatches(format);
        for (int i = 0; i < matches.Count; i++) {
          if (matches[i].ID == Lexicon.LiteralsID) {
            literalBuffer.Append(matches[i].Text);
          } else {
            // Pending literal text is flushed before the keyword's field is added, so the literal
            // keeps its position ahead of that keyword.
            if (literalBuffer.Length > 0) {
              fieldInfos.Add(new DateLiteralFieldInfo(literalBuffer.ToString()));
              // Clearing the buffer makes the next literal run start empty rather than repeating
              // earlier text.
              literalBuffer.Remove(0, literalBuffer.Length);
            }

            if (matches[i].ID == DateFormatLexicons.Keywords.FourDigitYear) {
              fieldInfos.Add(new DateYearFieldInfo(YearDigitType.FourDigitYear));
            } else if (matches[i].ID == DateFormatLexicons.Keywords.TwoDigitYear) {
              fieldInfos.Add(new DateYearFieldInfo(YearDigitType.TwoDigitYear));
            } else if (matches[i].ID == DateFormatLexicons.Keywords.DigitMonth) {
              fieldInfos.Add(new DateMonthFieldInfo(MonthPattern.Number));
            } else if (matches[i].ID == DateFormatLexicons.Keywords.AbbreviativeLiteralMonth) {
              fieldInfos.Add(new DateMonthFieldInfo(MonthPattern.AbbreviatedMonthName));
            } else if (matches[i].ID == DateFormatLexicons.Keywords.LiteralMonth) {
              fieldInfos.Add(new DateMonthFieldInfo(MonthPattern.MonthName));
            } else if (matches[i].ID == DateFormatLexicons.Keywords.Day) {
              fieldInfos.Add(new DateDayFieldInfo());
            } else if (matches[i].ID == DateFormatLexicons.Keywords.ShortHour) {
              fieldInfos.Add(new DateShortHourFieldInfo());
            } else if (matches[i].ID == DateFormatLexicons.Keywords.Hour) {
              fieldInfos.Add(new DateHourFieldInfo());
            } else if (matches[i].ID == DateFormatLexicons.Keywords.Minute) {
              fieldInfos.Add(new DateMinuteFieldInfo());
            } else if (matches[i].ID == DateFormatLexicons.Keywords.Second) {
              fieldInfos.Add(new DateSecondFieldInfo());
            } else if (matches[i].ID == DateFormatLexicons.Keywords.AbbreviativeAmPm) {
              fieldInfos.Add(new DateAmPmFieldInfo(AmPmPattern.AbbreviatedAmPmDesignator));
            } else if (matches[i].ID == DateFormatLexicons.Keywords.AmPm) {
              fieldInfos.Add(new DateAmPmFieldInfo(AmPmPattern.AmPmDesignator));
            } else if (matches[i].ID == DateFormatLexicons.Keywords.SymbolEra) {
              fieldInfos.Add(new DateEraFieldInfo(EraPattern.Symbol));
            } else if (matches[i].ID == DateFormatLexicons.Keywords.AbbreviativeLiteralEra) {
              fieldInfos.Add(new DateEraFieldInfo(EraPattern.AbbreviatedEraName));
            } else if (matches[i].ID == DateFormatLexicons.Keywords.LiteralEra) {
              fieldInfos.Add(new DateEraFieldInfo(EraPattern.EraName));
            } else if (matches[i].ID == DateFormatLexicons.Keywords.EraYear) {
              fieldInfos.Add(new DateEraYearFieldInfo());
            } else {
              // A match whose ID is neither the literal ID nor one of the keywords listed above
              // makes the whole format invalid.
              throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
            }
          }
        }

        // Flushes literal text that follows the last keyword, which the loop alone would never
        // emit.
        if (literalBuffer.Length > 0) {
          fieldInfos.Add(new DateLiteralFieldInfo(literalBuffer.ToString()));
          literalBuffer.Remove(0, literalBuffer.Length);
        }

        // Rejects a non-empty format whose matches produced no fields at all.
        if (fieldInfos.Count == 0) {
          throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
        }

        // isEmpty becomes true as soon as any non-literal field is found, so a format made only of
        // literal text fails the check below.
        bool isEmpty = false;
        for (int i = 0; i < fieldInfos.Count; i++) {
          if (!(fieldInfos[i] is DateLiteralFieldInfo)) {
            isEmpty = true;
            break;
          }
        }

        if (!isEmpty) {
          throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
        }

        return fieldInfos.ToArray();
      } catch (Exception exception) {
        // The FormatExceptions thrown above and every other exception from the build are rethrown
        // as ArgumentException, keeping the same message and the original as InnerException.
        throw new ArgumentException(exception.Message, exception);
      }
    }
  }
}
