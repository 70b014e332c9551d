/*
 * Splits a mask format string into fields. PatternLexicon tokenizes the format, and runs of plain
 * tokens collect into one LiteralField. Each bracket or class token becomes a CharacterField, with
 * its counts taken from a curly-brace token if one comes right after it. Any other token is an
 * error. The format must yield at least one non-literal field. Every exception, including those
 * from CharacterField's filter parsing, is rethrown as an ArgumentException that wraps the
 * original.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using C1.Framework.Text.Lexicons;

internal abstract class InputMaskParser
{
    protected InputMaskParser()
    {
    }

    public static PatternField[] ParseFields(string format)
    {
        if (string.IsNullOrEmpty(format))
        {
            // Null or empty input gives an empty array, not an error.
            return new PatternField[0];
        }

        try
        {
            List<PatternField> fields = new List<PatternField>();
            StringBuilder literal = new StringBuilder();
            Lexicon.MatchCollection matches = PatternLexicons.PatternLexicon.BuildMatches(format);

            for (int i = 0; i < matches.Count; i++)
            {
                if (matches[i].ID == PatternLexicons.Symbols.DefaultTokenKey)
                {
                    literal.Append(matches[i].Text);
                    continue;
                }

                // A non-plain token ends the current literal run, so the literal text stays in
                // order between the character fields.
                if (literal.Length != 0)
                {
                    LiteralField literalField = new LiteralField(literal.ToString());
                    literal.Remove(0, literal.Length);
                    fields.Add(literalField);
                }

                if (matches[i].ID == PatternLexicons.Symbols.SquareBracketKey || matches[i].ID == PatternLexicons.Symbols.CharacterClassKey)
                {
                    int minCount = 1;
                    int maxCount = 1;
                    string pattern = matches[i].Text;
                    // Without a following quantifier the field accepts exactly one character. With
                    // one, i is advanced so the quantifier token is consumed here and not seen
                    // again by the loop.
                    if (i + 1 < matches.Count && matches[i + 1].ID == PatternLexicons.Symbols.CurlyBraceKey)
                    {
                        i++;
                        ParseQuantifier(matches[i].Text, out minCount, out maxCount);
                    }
                    fields.Add(new CharacterField(pattern, minCount, maxCount));
                }
                else
                {
                    throw new FormatException(string.Format("Format is not valid. {0}", format));
                }
            }

            if (literal.Length != 0)
            {
                LiteralField literalField = new LiteralField(literal.ToString());
                literal.Remove(0, literal.Length);
                fields.Add(literalField);
            }

            if (fields.Count == 0)
            {
                throw new FormatException(string.Format("Format is not valid. {0}", format));
            }

            bool hasEditableField = false;
            for (int i = 0; i < fields.Count; i++)
            {
                if (!(fields[i] is LiteralField))
                {
                    hasEditableField = true;
                    break;
                }
            }

            // A format made only of literal text is rejected.
            if (!hasEditableField)
            {
                throw new FormatException(string.Format("Format is not valid. {0}", format));
            }

            return fields.ToArray();
        }
        catch (Exception ex)
        {
            throw new ArgumentException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Empty text gives 0..64. A lone number n gives n..n. A number followed by the separator token
    /// gives n..64, and the separator followed by m gives 0..m. Both numbers give n..m. A second
    /// number before the separator, or a second separator, throws. Numbers are parsed with the
    /// current culture.
    /// </summary>
    private static void ParseQuantifier(string text, out int minCount, out int maxCount)
    {
        minCount = 0;
        maxCount = 64;
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        bool hasMinCount = false;
        bool afterSeparator = false;
        Lexicon.MatchCollection matches = PatternLexicons.QuantifierLexicon.BuildMatches(text);

        for (int i = 0; i < matches.Count; i++)
        {
            if (matches[i].ID == PatternLexicons.Symbols.DefaultTokenKey)
            {
                if (!afterSeparator)
                {
                    if (hasMinCount)
                    {
                        throw CreatePatternException(text);
                    }
                    try
                    {
                        minCount = Convert.ToInt32(matches[i].Text, CultureInfo.CurrentCulture);
                        hasMinCount = true;
                        maxCount = minCount;
                    }
                    catch
                    {
                        throw CreatePatternException(text);
                    }
                }
                else
                {
                    try
                    {
                        maxCount = Convert.ToInt32(matches[i].Text, CultureInfo.CurrentCulture);
                    }
                    catch
                    {
                        throw CreatePatternException(text);
                    }
                }
            }
            else if (matches[i].ID == PatternLexicons.Symbols.LiteralKey)
            {
                if (afterSeparator)
                {
                    throw CreatePatternException(text);
                }
                afterSeparator = true;
                maxCount = 64;
            }
            else
            {
                throw CreatePatternException(text);
            }
        }

        // Rejects a reversed range such as 5..3, a negative minimum and a maximum of zero. So a
        // quantifier holding only 0, which gives 0..0, throws.
        if (maxCount < minCount || minCount < 0 || maxCount <= 0)
        {
            throw CreatePatternException(text);
        }
    }

    private static FormatException CreatePatternException(string text)
    {
        return new FormatException(string.Format("Pattern is not valid. {0}", text));
    }
}
