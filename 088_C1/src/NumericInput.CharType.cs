/*
 * Wraps one input character in a CharInput subtype chosen by character class: alphabet letters;
 * katakana or hiragana, which may also take the following character; or everything else. Equality,
 * hashing and the == and != operators all compare only Character, so two different subtypes
 * holding the same character count as equal.
 */
using CharHelper = global::GrapeCity.Framework.Spread.InputMan.CellType.CharHelper; // 094's built character tests (one copy)
using C1.Win.Input;

internal abstract class CharInput
{
    public abstract char[] Variants { get; }

    public abstract char Character { get; }

    public abstract ITextSplitter CreateKey();

    public override bool Equals(object obj)
    {
        return obj is CharInput && Character == (obj as CharInput).Character;
    }

    public override int GetHashCode()
    {
        return Character.GetHashCode();
    }

    public static bool operator ==(CharInput left, CharInput right)
    {
        if ((object)left == right)
        {
            return true;
        }

        if ((object)left == null || (object)right == null)
        {
            return false;
        }

        return left.Character == right.Character;
    }

    public static bool operator !=(CharInput left, CharInput right)
    {
        return !(left == right);
    }

    public static CharInput FromChar(char c)
    {
        if (CharHelper.IsAlphabet(c))
        {
            return new AlphabetCharSet(c);
        }

        if (CharHelper.IsKatakana(c) || CharHelper.IsHiragana(c))
        {
            return new KanaCharSet(c);
        }

        return new WidthCharSet(c);
    }

    public static CharInput FromCharPair(char c, char c2)
    {
        if (CharHelper.IsAlphabet(c))
        {
            return new AlphabetCharSet(c);
        }

        if (CharHelper.IsKatakana(c) || CharHelper.IsHiragana(c))
        {
            return new KanaCharSet(c, c2);
        }

        return new WidthCharSet(c);
    }

    /// <summary>
    /// Uses the pair form only when a character follows position i, and i must lie inside text. For
    /// example, for "ab", i = 0 passes 'a' and 'b', while i = 1 falls back to FromChar('b').
    /// </summary>
    public static CharInput FromString(string text, int i)
    {
        if (text.Length <= i + 1)
        {
            return FromChar(text[i]);
        }

        return FromCharPair(text[i], text[i + 1]);
    }
}
