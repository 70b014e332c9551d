using System;
using System.Collections.Generic;

using System.Text;
using C1.Framework;
using C1.Win.Input.GrapeCity.Text.Filters;

using C1.Win.Input.GrapeCity.Resources;using System.Globalization;

/// <summary>
/// Represents a string that defines the type of input.
/// </summary>
class EscapeTextFilter : TextFilter
{
    #region Fields

    /// <summary>
    /// Format specifier characters.
    /// </summary>
    protected static List<char> SpecialChars = new List<char>(new char[] { 
        'Ａ', 'A', 'ａ', 'a', 'Ｋ', 'K',  '９', '9', '＃', '#', '＠', '@', 
        'Ｂ', 'B',  'Ｘ', 'X', 'Ｊ', 'Ｚ', 'H', 'Ｎ', 'N', 'Ｇ', 'Ｔ' });

    private List<char> listedChars = null;
    bool listOnly;
    #endregion
    #region Properties

    /// <summary>
    /// Gets the list of characters as an exception of format.
    /// </summary>
    public List<char> CharList
    {
        get
        {
            // Created lazily so the list is never null; it is cleared each time a format is applied.
            if (listedChars == null)
            {
                listedChars = new List<char>();
            }
            return listedChars;
        }
    }

    /// <summary>
    /// Sets the format.
    /// </summary>
    /// <param name="format">The format.</param>
    /// <exception cref="ArgumentException">Invalid argument.</exception>  
    protected override void ApplyFormat(string format)
    {
        listOnly = false;
        CharList.Clear();
        string valid = ExtractListedChars(format);
        if (CharList.Count != 0)
        {
            // A format made only of literals, optionally after a caret, accepts exactly the listed
            // characters.
            if (string.IsNullOrEmpty(valid) || valid == '^'.ToString())
            {
                listOnly = true;
                return;
            }
        }
        base.ApplyFormat(valid);
    }
    #endregion

    #region MatchesAt

    /// <summary>
    /// If characters meet the rules of the filter, this function returns true, else returns false.
    /// </summary>
    public override bool MatchesAt(string text, int pos, out int length)
    {
        // Listed characters always pass, even when the format excludes with a caret.
        if (CharList.Contains(text[pos]))
        {
            length = 1;
            return true;
        }
        else if (listOnly)
        {
            length = 1;
            return false;
        }
        else
        {
            return base.MatchesAt(text, pos, out length);
        }
    }
    #endregion

    #region Helper

    /// <summary>
    /// Moves the literal characters of the format into the character list and returns the remaining format.
    /// </summary>
    /// <param name="format">The format.</param>
    /// <returns>The format without literal characters.</returns>
    protected virtual string ExtractListedChars(string format)
    {
        if (string.IsNullOrEmpty(format))
        {
            return format;
        }

        StringBuilder validFormat = new StringBuilder();
        for (int i = 0; i < format.Length; i++)
        {
            char c = format[i];
            // A backslash makes the next character literal, so "\A" accepts the letter A instead
            // of enabling upper case.
            if (c == '\\')
            {
                // A trailing backslash has nothing to escape and is rejected.
                if (i == format.Length - 1)
                {
                    throw new ArgumentException(SR<Strings>.GetString(CultureInfo.CurrentUICulture, "Exception.TextFilter.Format.Invalid"));
                }
                // Escaping a character that is already literal, or a half- or full-width space, is
                // rejected.
                if (IsLiteralChar(format[i + 1]) || format[i + 1] == 12288 || format[i + 1] == 32)
                {
                    throw new ArgumentException(SR<Strings>.GetString(CultureInfo.CurrentUICulture, "Exception.TextFilter.Format.Invalid"));
                }
                if (!CharList.Contains(format[i + 1]))
                {
                    CharList.Add(format[i + 1]);
                }
                // Skips the escaped character so it is not parsed again as a format letter.
                i++;
            }
            else if (IsLiteralChar(c))
            {
                if (!CharList.Contains(c))
                {
                    CharList.Add(c);
                }
            }
            else
            {
                validFormat.Append(c);
            }
        }
        return validFormat.ToString();
    }

    private static bool IsLiteralChar(char ch)
    {
        switch (ch)
        {
            case '\\':
            case '^':
            case ' ':
            case (char)0x3000:
                return false;
        }

        for (int i = 0; i < SpecialChars.Count; i++)
        {
            if (ch == SpecialChars[i])
                return false;
        }
        return true;
    }
    #endregion
}

/// <summary>
/// Builds each sub-filter as a VariationFilter from its format string.
/// </summary>
class ProductLicenseProvider : CompositeTextFilter
{
    protected override EscapeTextFilter CreateFilter(string format)
    {
        return new VariationFilter { Format = format };
    }
}

class NoLicenseState : CharacterFilter
{
    #region ctor

    /// <summary>Create a new instance.</summary>
    public NoLicenseState() : base() { }
    #endregion

    #region Function

    /// <summary>
    /// 入力された文字がサロゲートペアのキャラクタの場合は入力を受け付ける
    /// </summary>
    /// <param name="text">The string text.</param>
    /// <param name="pos">The position start.</param>
    /// <param name="length">The character length of input char.</param>
    /// <returns><c>true</c> if the character is a surrogate or accepted by the base filter; otherwise, <c>false</c>.</returns>
    public override bool MatchesAt(string text, int pos, out int length)
    {
        // Accepts either half of a surrogate pair, one code unit at a time.
        if (char.IsSurrogate(text[pos]))
        {
            length = 1;
            return true;
        }

        return base.MatchesAt(text, pos, out length);
    }
    #endregion
}
