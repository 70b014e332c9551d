/*
 * Describes date-format patterns and turns a format string into an ordered array of date field
 * objects. A static constructor fills one shared lexicon with a quoted-literal item, one pattern
 * item per keyword, and a set of Repellency relations between keywords. BuildFields asks that
 * lexicon to split the format into matches. It joins runs of adjacent literal matches into one
 * literal field and maps every other match ID to a year, month, day, time, am/pm or era field. It
 * rejects unknown IDs, an empty result and a literal-only result, and any exception reaches the
 * caller as an ArgumentException.
 */
using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Text;
using C1.Framework.Text.Lexicons;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
  // Lexicons of DateFormat
  internal abstract class DateFormatLexicons
  {
    /// <summary>
    /// Assigned only in CreateLexicons, called from the static constructor, and then shared by
    /// every BuildFields call in the process.
    /// </summary>
    private static Lexicon _lexicon;

    // Static Constructor
    static DateFormatLexicons()
    {
      // The static constructor runs before the first access to the Lexicon property, so
      // BuildFields never sees an unfilled lexicon.
      CreateLexicons();
    }

    // Lexicon
    public static Lexicon Lexicon
    {
      // Every caller gets the same instance built once by CreateLexicons, including its items and
      // Repellency relations.
      get { return _lexicon; }
    }

    // Create Lexicons
    private static void CreateLexicons()
    {
      // The literal item uses Lexicon.LiteralsID, which is the ID BuildFields tests first to
      // collect literal text; its pattern is built from the backslash and single-quote characters.
      _lexicon = new Lexicon();
      _lexicon.Add(
        new LexiconItem(Lexicon.LiteralsID, new CharacterQuotationPattern('\\', '\'', '\'', false))
        );
      // The year, month, hour and other items pair a letter with a count range; for "y" the ranges
      // 3 to int.MaxValue and 1 to 2 split four-digit from two-digit year.
      _lexicon.Add(
        new LexiconItem(Keywords.FourDigitYear, new StringQuantityPattern("y", 3, int.MaxValue))
        );
      _lexicon.Add(
        new LexiconItem(Keywords.TwoDigitYear, new StringQuantityPattern("y", 1, 2))
        );
      _lexicon.Add(
        new LexiconItem(Keywords.LiteralMonth, new StringQuantityPattern("M", 4, int.MaxValue))
        );
      // Month "M" uses the ranges 1 to 2 and 4 to int.MaxValue, and this exact "MMM" pattern
      // covers the one count left between them.
      _lexicon.Add(
        new LexiconItem(Keywords.AbbreviativeLiteralMonth, new StringPattern("MMM"))
        );
      _lexicon.Add(
        new LexiconItem(Keywords.DigitMonth, new StringQuantityPattern("M", 1, 2))
        );
      // Day, hour, short hour, minute and second ranges start at 1 with no upper bound, so each
      // letter has only one keyword.
      _lexicon.Add(
        new LexiconItem(Keywords.Day, new StringQuantityPattern("d", 1, int.MaxValue))
        );
      _lexicon.Add(
        new LexiconItem(Keywords.Hour, new StringQuantityPattern("H", 1, int.MaxValue))
        );
      _lexicon.Add(
        new LexiconItem(Keywords.ShortHour, new StringQuantityPattern("h", 1, int.MaxValue))
        );
      _lexicon.Add(
        new LexiconItem(Keywords.Minute, new StringQuantityPattern("m", 1, int.MaxValue))
        );
      _lexicon.Add(
        new LexiconItem(Keywords.Second, new StringQuantityPattern("s", 1, int.MaxValue))
        );
      // AmPm takes two or more "t", and the exact single "t" below is the abbreviated form.
      _lexicon.Add(
        new LexiconItem(Keywords.AmPm, new StringQuantityPattern("t", 2, int.MaxValue))
        );
      _lexicon.Add(
        new LexiconItem(Keywords.AbbreviativeAmPm, new StringPattern("t"))
        );
      // Era "g" is split three ways: three or more, exactly "gg", and exactly "g".
      _lexicon.Add(
        new LexiconItem(Keywords.LiteralEra, new StringQuantityPattern("g", 3, int.MaxValue))
        );
      _lexicon.Add(
        new LexiconItem(Keywords.AbbreviativeLiteralEra, new StringPattern("gg"))
        );
      _lexicon.Add(
        new LexiconItem(Keywords.SymbolEra, new StringPattern("g"))
        );
      _lexicon.Add(
        new LexiconItem(Keywords.EraYear, new StringQuantityPattern("e", 1, int.MaxValue))
        );
      // Repellency
      _lexicon.Repellency.Add(
        new Relation(Keywords.FourDigitYear, Keywords.FourDigitYear)
        );
      // A keyword paired with itself is registered for each keyword below except
      // AbbreviativeLiteralMonth's partners, which get their own lines; Day, Minute and Second
      // have only self pairs.
      _lexicon.Repellency.Add(
        new Relation(Keywords.TwoDigitYear, Keywords.TwoDigitYear)
        );
      // Pairs marked Bidirectional are registered once with RelationDirections.Bidirectional
      // instead of as two one-way relations.
      _lexicon.Repellency.Add(
        new Relation(Keywords.TwoDigitYear, Keywords.FourDigitYear, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.LiteralMonth, Keywords.LiteralMonth)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.AbbreviativeLiteralMonth, Keywords.AbbreviativeLiteralMonth)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.DigitMonth, Keywords.DigitMonth)
        );
      // The three month forms are paired with each other in every combination, each Bidirectional.
      _lexicon.Repellency.Add(
        new Relation(Keywords.LiteralMonth, Keywords.AbbreviativeLiteralMonth, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.LiteralMonth, Keywords.DigitMonth, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.DigitMonth, Keywords.AbbreviativeLiteralMonth, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.Day, Keywords.Day)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.Hour, Keywords.Hour)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.ShortHour, Keywords.ShortHour)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.AmPm, Keywords.AmPm)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.AmPm, Keywords.AbbreviativeAmPm, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.AbbreviativeAmPm, Keywords.AbbreviativeAmPm)
        );
      // Hour is paired with ShortHour and with both am/pm forms; ShortHour is not paired with
      // either am/pm form.
      _lexicon.Repellency.Add(
        new Relation(Keywords.Hour, Keywords.ShortHour, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.Hour, Keywords.AmPm, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.Hour, Keywords.AbbreviativeAmPm, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.Minute, Keywords.Minute)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.Second, Keywords.Second)
        );
      // The three era forms are paired with each other in every combination, as with the month
      // forms.
      _lexicon.Repellency.Add(
        new Relation(Keywords.LiteralEra, Keywords.AbbreviativeLiteralEra, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.LiteralEra, Keywords.SymbolEra, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.AbbreviativeLiteralEra, Keywords.SymbolEra, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.LiteralEra, Keywords.LiteralEra)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.AbbreviativeLiteralEra, Keywords.AbbreviativeLiteralEra)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.SymbolEra, Keywords.SymbolEra)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.EraYear, Keywords.EraYear)
        );
      // Both Gregorian year keywords are paired with every era keyword and with EraYear.
      _lexicon.Repellency.Add(
        new Relation(Keywords.FourDigitYear, Keywords.LiteralEra, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.FourDigitYear, Keywords.AbbreviativeLiteralEra, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.FourDigitYear, Keywords.SymbolEra, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.FourDigitYear, Keywords.EraYear, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.TwoDigitYear, Keywords.LiteralEra, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.TwoDigitYear, Keywords.AbbreviativeLiteralEra, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.TwoDigitYear, Keywords.SymbolEra, RelationDirections.Bidirectional)
        );
      _lexicon.Repellency.Add(
        new Relation(Keywords.TwoDigitYear, Keywords.EraYear, RelationDirections.Bidirectional)
        );
    }

    // Keywords
    internal sealed class Keywords
    {
      /// <summary>
      /// These are declared as object, so the == comparisons in BuildFields use reference equality;
      /// a match ID must be the same instance registered in CreateLexicons, not just an equal
      /// string.
      /// </summary>
      public static readonly object TwoDigitYear = "TwoDigitYear";
      public static readonly object FourDigitYear = "FourDigitYear";
      public static readonly object DigitMonth = "DigitMonth";
      public static readonly object AbbreviativeLiteralMonth = "AbbreviativeLiteralMonth";
      public static readonly object LiteralMonth = "LiteralMonth";
      public static readonly object Day = "Day";
      public static readonly object ShortHour = "ShortHour";
      public static readonly object Hour = "Hour";
      public static readonly object Minute = "Minute";
      public static readonly object Second = "Second";
      public static readonly object AbbreviativeAmPm = "AbbreviativeAmPm";
      public static readonly object AmPm = "AmPm";
      public static readonly object SymbolEra = "SymbolEra";
      public static readonly object AbbreviativeLiteralEra = "AbbreviativeLiteralEra";
      public static readonly object LiteralEra = "LiteralEra";
      public static readonly object EraYear = "EraYear";
    }
  }

  // Base class of DateFormat Fields builder
  internal abstract class DateFieldsBuilder
  {
    // Build Fields
    public static DateField[] BuildFields(string format)
    {
      // Null or empty input returns an empty array without an exception, whereas a non-empty
      // format with no date part throws.
      if (format == null || format.Length == 0)
      {
        return new DateField[0];
      }
      // Everything below, including BuildMatches, runs inside this try so the caller sees only
      // ArgumentException.
      try
      {
        var fields = new System.Collections.Generic.List<DateField>();
        // Holds literal text until a keyword match arrives; consecutive literal matches with texts
        // "a" and "b" become one DateLiteralField("ab").
        var tmpliteral = new System.Text.StringBuilder();
        var matches = DateFormatLexicons.Lexicon.BuildMatches(format);
        for (int i = 0; i < matches.Count; i++)
        {
          // Literal matches are only buffered here; a field is created for them at the next
          // keyword match or after the loop.
          if (matches[i].ID == Lexicon.LiteralsID)
          {
            tmpliteral.Append(matches[i].Text);
            continue;
          }
          // The pending literal is flushed before the keyword's field is added, so the output
          // keeps the order of the matches.
          if (tmpliteral.Length != 0)
          {
            fields.Add(new DateLiteralField(tmpliteral.ToString()));
            tmpliteral.Remove(0, tmpliteral.Length);
          }
          // Each keyword ID maps to one field; the month, am/pm and era keywords select a pattern
          // value on a shared field type.
          if (matches[i].ID == DateFormatLexicons.Keywords.FourDigitYear)
          {
            fields.Add(new DateYearField(YearDigitType.FourDigitYear));
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.TwoDigitYear)
          {
            fields.Add(new DateYearField(YearDigitType.TwoDigitYear));
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.DigitMonth)
          {
            fields.Add(new DateMonthField(MonthPattern.Number));
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.AbbreviativeLiteralMonth)
          {
            fields.Add(new DateMonthField(MonthPattern.AbbreviatedMonthName));
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.LiteralMonth)
          {
            fields.Add(new DateMonthField(MonthPattern.MonthName));
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.Day)
          {
            fields.Add(new DateDayField());
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.ShortHour)
          {
            fields.Add(new DateShortHourField());
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.Hour)
          {
            fields.Add(new DateHourField());
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.Minute)
          {
            fields.Add(new DateMinuteField());
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.Second)
          {
            fields.Add(new DateSecondField());
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.AbbreviativeAmPm)
          {
            fields.Add(new DateAmPmField(AmPmPattern.AbbreviatedAmPmDesignator));
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.AmPm)
          {
            fields.Add(new DateAmPmField(AmPmPattern.AmPmDesignator));
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.SymbolEra)
          {
            fields.Add(new DateEraField(EraPattern.Symbol));
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.AbbreviativeLiteralEra)
          {
            fields.Add(new DateEraField(EraPattern.AbbreviatedEraName));
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.LiteralEra)
          {
            fields.Add(new DateEraField(EraPattern.EraName));
          }
          else if (matches[i].ID == DateFormatLexicons.Keywords.EraYear)
          {
            fields.Add(new DateEraYearField());
          }
          else
          {
            // Any match ID that none of the branches above handles stops the build; the catch
            // turns this into an ArgumentException with the same message.
            throw new FormatException(
              SR.GetString("FormatException.ValueIsNotValid", "Format", format));
          }
        }
        // Literal text at the end of the format has no following keyword to flush it, so it is
        // added here.
        if (tmpliteral.Length != 0)
        {
          fields.Add(new DateLiteralField(tmpliteral.ToString()));
          tmpliteral.Remove(0, tmpliteral.Length);
        }
        // Reached when BuildMatches returns no matches for a non-empty format.
        if (fields.Count == 0)
        {
          throw new FormatException(
            SR.GetString("FormatException.ValueIsNotValid", "Format", format));
        }
        // Scans for any non-literal field, stopping at the first one found.
        bool fieldflg = false;
        for (int i = 0; i < fields.Count; i++)
        {
          if (!(fields[i] is DateLiteralField))
          {
            fieldflg = true;
            break;
          }
        }
        // A format made only of literal text, such as a single quoted string, yields only
        // DateLiteralField entries and is rejected here.
        if (!fieldflg)
        {
          throw new FormatException(
            SR.GetString("FormatException.ValueIsNotValid", "Format", format));
        }
        // The returned array's order follows the order of the matches from BuildMatches.
        return fields.ToArray();
      }
      catch (Exception ex)
      {
        // Catches every exception type, keeping the original message and passing the original
        // exception as the inner exception.
        throw new ArgumentException(ex.Message, ex);
      }
    }
  }
}
