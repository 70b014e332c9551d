/*
 * Serves as the base for a character plus its conversion variants, comparing two sets by their
 * normalized Key alone. It also chooses the concrete set for a character: alphabetic characters
 * get the letter variant set, katakana and hiragana the kana set, and everything else the plain
 * width variant set.
 */
using System;
using GrapeCity.Framework.Spread.InputMan.CellType;

namespace GrapeCity.Win.Text
{
    internal abstract class ConvertedCharSet
    {
        public abstract char[] Seed { get; }
        public abstract char Key { get; }
        public abstract IConvertedCharSetEnumerator GetEnumerator();
        /// <summary>
        /// Equality ignores Seed and the concrete type: two sets are equal whenever their Keys
        /// match.
        /// </summary>
        public override bool Equals(Object obj)
        {
            return (obj is ConvertedCharSet) &&
                (Key == (obj as ConvertedCharSet).Key);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Two nulls are equal, one null against a set is unequal, otherwise the Keys decide.
        /// </summary>
        public static bool operator ==(ConvertedCharSet left, ConvertedCharSet right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            if ((ReferenceEquals(left, null)) ||
                (ReferenceEquals(right, null)))
            {
                return false;
            }
            return left.Key == right.Key;
        }
        public static bool operator !=(ConvertedCharSet left, ConvertedCharSet right)
        {
            return !(left==right);
        }

        public static ConvertedCharSet CreateConvertedCharSet(char character)
        {            
            if (CharHelper.IsAlphabet(character))
            {
                return new AlphabetConvertedCharSet(character);
            }
            else if (CharHelper.IsKatakana(character) ||
                     CharHelper.IsHiragana(character))
            {
                return new KanaConvertedCharSet(character);
            }
            else
            {
                return new NormalConvertedCharSet(character);
            }
        }
        /// <summary>
        /// The following character only reaches the kana set, which may keep it as part of a
        /// two-character seed; the other sets ignore it.
        /// </summary>
        public static ConvertedCharSet CreateConvertedCharSet(char character,char followedCharacter)
        {
            if (CharHelper.IsAlphabet(character))
            {
                return new AlphabetConvertedCharSet(character);
            }
            else if (CharHelper.IsKatakana(character) ||
                     CharHelper.IsHiragana(character))
            {
                return new KanaConvertedCharSet(character,followedCharacter);
            }
            else
            {
                return new NormalConvertedCharSet(character);
            }
        }
        /// <summary>
        /// Passes the next character only when one exists: for "abc" index 1 uses 'b' and 'c',
        /// while index 2 uses 'c' alone. The index must lie inside the string.
        /// </summary>
        public static ConvertedCharSet CreateConvertedCharSet(string str, int index)
        {
            if (str.Length > index + 1)
            {
                return CreateConvertedCharSet(str[index], str[index + 1]);
            }
            else
            {
                return CreateConvertedCharSet(str[index]);
            }
        }
    }
}
