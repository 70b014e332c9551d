/*
 * Represents a kana character together with its hiragana, full-width katakana and half-width
 * katakana forms and their small or large kana counterparts, all sharing one hiragana Key. The
 * seed is one character, or two when CharHelper reports that a half-width katakana and the
 * character after it form one full-width character. The nested enumerator builds its whole list of
 * variants once in its constructor, starting with the seed's own form, and then simply walks that
 * array.
 */
using System;
using System.Collections;
using GrapeCity.Framework.Spread.InputMan.CellType;

namespace GrapeCity.Win.Text
{
    internal class KanaConvertedCharSet : ConvertedCharSet
    {
        private class KanaConvertedCharSetEnumerator : IConvertedCharSetEnumerator
        {
            /// <summary>
            /// Each item is an array because a half-width katakana variant can take two characters.
            /// </summary>
            private char[][] _items;
            private int _currentIndex;
            /// <summary>
            /// Adds the character, then at most one counterpart: the large form of a small kana, or
            /// the small form of a kana that has one.
            /// </summary>
            private void AddHiraganaItems(char c,ArrayList items)
            {
                items.Add(new char[] { c });
                if (CharHelper.IsLowerKana(c))
                {
                    items.Add(new char[] { CharHelper.ToUpperKana(c) });
                }
                else if (CharHelper.HasLowerKana(c))
                {
                    items.Add(new char[] { CharHelper.ToLowerKana(c) });
                }
            }
            private void AddFullKatakana(char c, ArrayList items)
            {
                items.Add(new char[] { c });
                if (CharHelper.IsLowerKana(c))
                {
                    items.Add(new char[] { CharHelper.ToUpperKana(c) });
                }
                else if (CharHelper.HasLowerKana(c))
                {
                    items.Add(new char[] { CharHelper.ToLowerKana(c) });
                }
            }
            /// <summary>
            /// The argument is cloned before it is changed, so the caller's array, which may be the
            /// owner's seed, stays untouched; a second clone is stored first because the same array
            /// is then modified and stored as the counterpart.
            /// </summary>
            private void AddHalfKatakana(char[] chars, ArrayList items)
            {
                chars = chars.Clone() as char[];
                items.Add(chars.Clone());
                if (CharHelper.IsLowerKana(chars[0]))
                {
                    chars[0]=CharHelper.ToUpperKana(chars[0]);
                    items.Add(chars);
                }
                else if (CharHelper.HasLowerKana(chars[0]))
                {
                    chars[0] = CharHelper.ToLowerKana(chars[0]);
                    items.Add(chars);
                }
            }      
            public KanaConvertedCharSetEnumerator(KanaConvertedCharSet owner)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException("owner");
                }
                // Hiragana seeds list hiragana, full katakana, half katakana; half-width seeds
                // list half katakana, full katakana, hiragana; full-width katakana seeds list full
                // katakana, half katakana, hiragana.
                ArrayList list = new ArrayList();
                if (CharHelper.IsHiragana(owner._seed[0]))
                {
                    char c = owner._seed[0];
                    AddHiraganaItems(c,list);
                    c = CharHelper.ToKatakana(c);
                    AddFullKatakana(c,list);
                    AddHalfKatakana(CharHelper.ToHalfWidthEx(c),list);
                }
                else
                {
                    char c;
                    if (!CharHelper.IsFullWidth(owner._seed[0]))
                    {
                        AddHalfKatakana(owner._seed,list);
                        bool isSeparated;
                        c = CharHelper.ToFullWidth(out isSeparated,owner._seed);
                        AddFullKatakana(c,list);
                        // This one two-character half-width seed gets a fixed two-character
                        // hiragana item instead of a converted single hiragana.
                        if (owner._seed.Length == 2 &&
                            owner._seed[0] == '\uFF73' && owner._seed[1] == '\uFF9E')
                        {
                            list.Add(new char[] { '\u3046', '\u309B' });
                        }
                        else
                        {
                            c = CharHelper.ToHiragana(c);
                            AddHiraganaItems(c, list);
                        }
                    }
                    else
                    {
                        c = owner._seed[0];
                        AddFullKatakana(c,list);
                        AddHalfKatakana(CharHelper.ToHalfWidthEx(c), list);
                        c = CharHelper.ToHiragana(c);
                        AddHiraganaItems(c,list);
                    }
                }
                // The index starts before the first item, so Current is null until MoveNext is
                // called.
                this._items = (char[][])list.ToArray(typeof(char[]));
                this._currentIndex = -1;
            }
            public char[] Current
            {
                get 
                {
                    if (this._currentIndex >= 0 && this._currentIndex < this._items.Length)
                    {
                        return this._items[this._currentIndex];
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            public void Reset()
            {
                this._currentIndex = -1;
            }
            /// <summary>
            /// Keeps incrementing past the end, so Current returns null once MoveNext has returned
            /// false.
            /// </summary>
            public bool MoveNext()
            {
                this._currentIndex++;
                return (this._currentIndex < this._items.Length);
            }
        }

        private char[] _seed;
        /// <summary>
        /// Only hiragana and katakana are accepted; other characters throw.
        /// </summary>
        public KanaConvertedCharSet(char kanaCharacter)
        {
            if (!CharHelper.IsHiragana(kanaCharacter) &&
                !CharHelper.IsKatakana(kanaCharacter))
            {
                throw new ArgumentException(SR.GetString("KanaConvertedCharSetEnumerator.KanaConvertedCharSet"));
            }
            this.Initialize(new char[] { kanaCharacter });
        }
        public KanaConvertedCharSet(char kanaCharacter,char followedCharacter)
        {
            if (!CharHelper.IsHiragana(kanaCharacter) &&
                !CharHelper.IsKatakana(kanaCharacter))
            {
                throw new ArgumentException(SR.GetString("KanaConvertedCharSetEnumerator.KanaConvertedCharSet"));
            }
            this.Initialize(new char[] { kanaCharacter,followedCharacter });
        }
        /// <summary>
        /// The second character is kept only when the first is half-width katakana and CharHelper's
        /// full-width conversion reports isSeparated; in every other case the seed is just the
        /// first character and the follower is dropped.
        /// </summary>
        private void Initialize(char[] characters)
        {
            bool isSeparated = false;
            if (characters.Length == 2 &&
                CharHelper.IsKatakana(characters[0]) && !CharHelper.IsFullWidth(characters[0]))
            {
                CharHelper.ToFullWidth(out isSeparated, characters);
            }
            if (isSeparated)
            {
                this._seed = characters;
            }
            else
            {
                this._seed = new char[] { characters[0] };
            }

        }

        /// <summary>
        /// Returns a copy so callers cannot change the stored seed.
        /// </summary>
        public override char[] Seed
        {
            get
            { 
                return this._seed.Clone() as char[]; 
            }
        }

        /// <summary>
        /// Converts the seed to full width and to hiragana, then makes a small kana large, so a
        /// small kana and its large form share a Key.
        /// </summary>
        public override char Key
        {
            get 
            {
                char key;
                if (!CharHelper.IsFullWidth(this._seed[0]))
                {
                    bool isSeparated;
                    key = CharHelper.ToFullWidth(out isSeparated,this._seed);
                    key = CharHelper.ToHiragana(key);
                }
                else
                {
                    key = CharHelper.ToHiragana(this._seed[0]);
                }
                if (CharHelper.IsLowerKana(key))
                {
                    return CharHelper.ToUpperKana(key);
                }
                else
                {
                    return key;
                }
            }
        }

        public override IConvertedCharSetEnumerator GetEnumerator()
        {
            return new KanaConvertedCharSetEnumerator(this);
        }
    }
}
