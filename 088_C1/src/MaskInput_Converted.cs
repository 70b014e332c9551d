/*
 * Three CharInput types wrap one input character, or a kana pair, and describe how it may be
 * matched. Variants returns the stored chars, Character returns one normalized key form, and
 * CreateKey returns an ITextSplitter that walks alternative spellings. A splitter is driven by
 * repeated TryAdvance calls, with Delimiters giving the current alternative and null before the
 * first advance and after the last. The alphabet and width splitters compute each alternative on
 * demand, while the kana splitter builds its whole list up front.
 */
using CharHelper = global::GrapeCity.Framework.Spread.InputMan.CellType.CharHelper; // 094's built character tests (one copy)
using System;
using System.Collections;
using System.Globalization;
using C1.Win.Input;

internal class AlphabetCharSet : CharInput
{
    private char ch;

    /// <summary>
    /// Throws ArgumentException unless CharHelper.IsAlphabet accepts ch, so every instance holds a
    /// letter by that test.
    /// </summary>
    public AlphabetCharSet(char ch)
    {
        if (!CharHelper.IsAlphabet(ch))
        {
            throw new System.ArgumentException(C1.Framework.SR<C1.Win.Input.GrapeCity.Resources.Strings>.GetString("AlphabetConvertedCharSetEnumerator.AlphabetConvertedCharSet"));
        }

        this.ch = ch;
    }

    public override char[] Variants
    {
        get { return new [] { ch }; }
    }

    public override char Character
    {
        get
        {
            // The key is uppercase first, then full width, so 'b' and an already full-width 'B'
            // give the same result.
            char c = CharHelper.IsLower(this.ch) ? char.ToUpper(ch, CultureInfo.InvariantCulture) : ch;

            // ABC -> ＡＢＣ
            return CharHelper.IsFullWidth(c) ? c : CharHelper.ToFullWidth(c);
        }
    }

    public override ITextSplitter CreateKey()
    {
        return new AlphabetEnumerator(this);
    }

    private class AlphabetEnumerator : ITextSplitter
    {
        #region type: AlphabetState

        /// <summary>
        /// TryAdvance increments index and compares it with End, so these numeric values fix the
        /// order of the alternatives.
        /// </summary>
        private enum AlphabetState
        {
            Start2 = 0,

            CaseSwap = 1,

            WidthSwap = 2,

            CaseAndWidthSwap = 3,

            End = 4,
        }

        #endregion

        private AlphabetCharSet owner;
        /// <summary>
        /// Defaults to Start2, so a new enumerator acts as if Reset had been called.
        /// </summary>
        private AlphabetState index;

        public AlphabetEnumerator(AlphabetCharSet owner)
        {
            if (owner == null)
            {
                throw new System.ArgumentNullException("owner");
            }

            this.owner = owner;
        }

        public char[] Delimiters
        {
            get
            {
                // The original char is never yielded; for 'a' the sequence is 'A', the other-width
                // 'a', then the other-width 'A'.
                switch (this.index)
                {
                    case AlphabetState.End:
                    case AlphabetState.Start2:
                        return null;
                    case AlphabetState.CaseSwap:
                        return new[] { (CharHelper.IsLower(owner.ch)) ? char.ToUpper(owner.ch, CultureInfo.InvariantCulture) : char.ToLower(owner.ch, CultureInfo.InvariantCulture) };
                    case AlphabetState.WidthSwap:
                        return new[] { CharHelper.IsFullWidth(owner.ch) ? CharHelper.ToHalfWidth(owner.ch) : CharHelper.ToFullWidth(owner.ch) };
                    case AlphabetState.CaseAndWidthSwap:
                        // Case is swapped first, and the width test then applies to the swapped
                        // char, not to owner.ch.
                        var c = (CharHelper.IsLower(owner.ch)) ? char.ToUpper(owner.ch, CultureInfo.InvariantCulture) : char.ToLower(owner.ch, CultureInfo.InvariantCulture);
                        return new[] { CharHelper.IsFullWidth(c) ? CharHelper.ToHalfWidth(c) : CharHelper.ToFullWidth(c) };
                    default:
                        return null;
                }
            }
        }

        public void Reset()
        {
            this.index = AlphabetState.Start2;
        }

        public bool TryAdvance()
        {
            this.index++;

            // Clamps at End so calls after exhaustion keep returning false instead of stepping
            // past the last state.
            if (this.index >= AlphabetState.End)
            {
                this.index = AlphabetState.End;
                return false;
            }
            return true;
        }
    }
}

internal class KanaCharSet : CharInput
{
    /// <summary>
    /// One char, or two when SetOrignal keeps a pair; Character and KanaEnumerator both pick their
    /// path from orignal[0].
    /// </summary>
    private char[] orignal;

    public KanaCharSet(char ch)
    {
        if (!(CharHelper.IsHiragana(ch) || CharHelper.IsKatakana(ch)))
        {
            throw new System.ArgumentException(C1.Framework.SR<C1.Win.Input.GrapeCity.Resources.Strings>.GetString("KanaConvertedCharSetEnumerator.KanaConvertedCharSet"));
        }
        else
        {
            this.SetOrignal(new[] { ch });
        }
    }

    public KanaCharSet(char ch, char chh)
    {
        if (!(CharHelper.IsHiragana(ch) || CharHelper.IsKatakana(ch)))
        {
            throw new System.ArgumentException(C1.Framework.SR<C1.Win.Input.GrapeCity.Resources.Strings>.GetString("KanaConvertedCharSetEnumerator.KanaConvertedCharSet"));
        }
        else
        {
            this.SetOrignal(new[] { ch, chh });
        }
    }

    private void SetOrignal(char[] ch)
    {
        // 全角化可能ならする
        bool can = false;
        // Only a two-char input whose first char is non-full-width katakana is tried;
        // ToFullWidth's result is discarded, and only its out flag decides whether both chars are
        // kept, otherwise chh is dropped.
        if (ch.Length == 2 && CharHelper.IsKatakana(ch[0]))
        {
            if (!CharHelper.IsFullWidth(ch[0]))
            {
                CharHelper.ToFullWidth(out can, ch);
            }
        }

        if (can)
        {
            this.orignal = ch;
        }
        else
        {
            this.orignal = new[] { ch[0] };
        }
    }

    public override char[] Variants
    {
        // Cloned so callers cannot change the stored chars.
        get { return (char[]) (orignal.Clone()); }
    }

    public override char Character
    {
        get
        {
            char r;

            // The array overload lets a stored pair fold into one full-width char before the
            // hiragana conversion.
            if (!CharHelper.IsFullWidth(orignal[0]))
            {
                bool tmp;
                r = CharHelper.ToFullWidth(out tmp, this.orignal);
                r = CharHelper.ToHiragana(r);
            }
            else
            {
                r = CharHelper.ToHiragana(orignal[0]);
            }

            // Small kana map to their large form, so the key is full-width, hiragana and large
            // whatever the input's width, script or size.
            if (CharHelper.IsLowerKana(r))
            {
                return CharHelper.ToUpperKana(r);
            }
            return r;
        }
    }

    public override ITextSplitter CreateKey()
    {
        return new KanaEnumerator(this);
    }

    private class KanaEnumerator : ITextSplitter
    {
        private char[][] converted;
        private int index;

        /// <summary>
        /// Adds ch and, when CharHelper knows one, its small or large counterpart, giving one or
        /// two entries.
        /// </summary>
        private void AddOrignal(char ch, ArrayList list)
        {
            list.Add(new[] { ch });
            if (CharHelper.IsLowerKana(ch))
            {
                list.Add(new[] { CharHelper.ToUpperKana(ch) });
            }
            else if (CharHelper.HasLowerKana(ch))
            {
                list.Add(new[] { CharHelper.ToLowerKana(ch) });
            }
        }

        private void AddFull(char ch, ArrayList list)
        {
            list.Add(new[] { ch });
            if (CharHelper.IsLowerKana(ch))
            {
                list.Add(new[] { CharHelper.ToUpperKana(ch) });
            }
            else if (CharHelper.HasLowerKana(ch))
            {
                list.Add(new[] { CharHelper.ToLowerKana(ch) });
            }
        }

        private void AddHalf(char[] chs, ArrayList list)
        {
            // Works on a copy because chs may be owner.orignal, which the change to chs[0] below
            // would otherwise overwrite; the first entry is a further clone so that change leaves
            // it intact.
            chs = (char[]) (chs.Clone());
            list.Add(chs.Clone());
            if (CharHelper.IsLowerKana(chs[0]))
            {
                chs[0] = CharHelper.ToUpperKana(chs[0]);
                list.Add(chs);
            }
            else if (CharHelper.HasLowerKana(chs[0]))
            {
                chs[0] = CharHelper.ToLowerKana(chs[0]);
                list.Add(chs);
            }
        }

        public KanaEnumerator(KanaCharSet owner)
        {
            if (owner == null)
            {
                throw new System.ArgumentNullException("owner");
            }

            ArrayList ret = new ArrayList();
            // Each list starts with the input's own form. Hiragana gives hiragana, full katakana,
            // half katakana; half-width katakana gives half, full, hiragana; full-width katakana
            // gives full, half, hiragana. Each group adds one or two entries, so there are three
            // to six.
            if (CharHelper.IsHiragana(owner.orignal[0]))
            {
                char ch = owner.orignal[0];
                this.AddOrignal(ch, ret);
                ch = CharHelper.ToKatakana(ch);
                this.AddFull(ch, ret);
                this.AddHalf(CharHelper.ToHalfWidthEx(ch), ret);
            }
            else
            {
                char de;
                if (!CharHelper.IsFullWidth(owner.orignal[0]))
                {
                    this.AddHalf(owner.orignal, ret);

                    bool dummy;
                    de = CharHelper.ToFullWidth(out dummy, owner.orignal);
                    this.AddFull(de, ret);
                    // This pair gets a fixed two-char hiragana entry, a full-width u with a
                    // separate voiced mark, instead of a ToHiragana result, and no small/large
                    // variant.
                    if (owner.orignal.Length == 2 && owner.orignal[0] == 'ｳ' && owner.orignal[1] == 'ﾞ')
                    {
                        ret.Add(new[] { 'う', '゛' });
                    }
                    else
                    {
                        de = CharHelper.ToHiragana(de);
                        this.AddOrignal(de, ret);
                    }
                }
                else
                {
                    // CharHelper.IsFullWidth(owner.orignal[0])
                    de = owner.orignal[0];

                    this.AddFull(de, ret);
                    this.AddHalf(CharHelper.ToHalfWidthEx(de), ret);

                    de = CharHelper.ToHiragana(de);
                    this.AddOrignal(de, ret);
                }
            }

            // Passing typeof(char[]) makes ToArray return a typed array, so each entry reads back
            // as char[].
            converted = (char[][])(ret.ToArray(typeof(char[])));
            // Delimitersは無効
            index = -1;
        }

        public char[] Delimiters
        {
            // Both the -1 start and any index past the end give null.
            get { return ((this.index >= 0) && (this.index < this.converted.Length)) ? this.converted[this.index] : null; }
        }


        public void Reset()
        {
            this.index = -1;
        }


        public bool TryAdvance()
        {
            index++;
            // No clamp here: each call past the end keeps raising index, and Delimiters stays null
            // through its bounds check.
            return (this.index < this.converted.Length);
        }
    }
}

/// <summary>
/// Accepts any char without validation; the key is the full-width form.
/// </summary>
internal class WidthCharSet : CharInput
{
    private char ch;

    public WidthCharSet(char ch)
    {
        this.ch = ch;
    }

    public override char[] Variants
    {
        get { return new [] { this.ch }; }
    }

    public override char Character
    {
        get
        {
            if (!(CharHelper.IsFullWidth(this.ch)))
            {
                return CharHelper.ToFullWidth(this.ch);
            }
            else
            {
                return this.ch;
            }
        }
    }

    public override ITextSplitter CreateKey()
    {
        return new WidthEnumerator(this);
    }

    private class WidthEnumerator : ITextSplitter
    {
        #region type : WidthState

        private enum WidthState
        {
            Start2 = 0,

            // A <=> Ａ
            Toggle = 1,

            End = 2,
        }

        #endregion

        private WidthCharSet owner;
        /// <summary>
        /// Defaults to Start2, so the first TryAdvance reaches Toggle and yields the other width,
        /// and the second returns false.
        /// </summary>
        private WidthState index;

        public WidthEnumerator(WidthCharSet owner)
        {
            if ((owner == null))
            {
                throw new System.ArgumentNullException("owner");
            }

            this.owner = owner;
        }

        public char[] Delimiters
        {
            get
            {
                switch (this.index)
                {
                    case WidthState.End:
                    case WidthState.Start2:
                        return null;
                    case WidthState.Toggle:
                        return new [] { (CharHelper.IsFullWidth(owner.ch)) ? CharHelper.ToHalfWidth(owner.ch) : CharHelper.ToFullWidth(owner.ch) };
                    default:
                        return null;
                }
            }
        }

        public void Reset()
        {
            this.index = WidthState.Start2;
        }

        public bool TryAdvance()
        {
            this.index++;

            if (this.index >= WidthState.End)
            {
                this.index = WidthState.End;
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
