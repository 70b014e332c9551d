/*
 * Represents the character or characters at one position of a text as a character set that
 * compares by a normalized key and can list its spelling variants. FromString chooses
 * AlphabetChar, KanaChar or SimpleChar from the character at the index, passing the next character
 * along when there is one. Each subclass computes Value as its key, and Equals, GetHashCode and ==
 * all use only that key, so sets built from different raw characters can compare equal.
 * CreateEnumerator returns a private enumerator of char arrays. Callers call MoveNext before
 * reading Current, which is null before the first element and after the last.
 */
using System;
using System.Collections;
using System.Globalization;

/// <summary>文字セットの基本クラス</summary>
internal abstract class ConvertedChar
{
    /// <summary>文字セット</summary>
    public abstract char[] Chars
    {
        get;
    }

    /// <summary>文字セットを表す文字</summary>
    public abstract char Value
    {
        get;
    }

    /// <summary>文字セットの列挙子を返す</summary>
    public abstract IConvertedCharEnumerator CreateEnumerator();

    /// <summary>オブジェクトが等しいかどうかを指定する値を返す</summary>
    public override bool Equals(object obj)
    {
        // Only Value is compared, so in AlphabetChar 'a' and 'A' reduce to the same key and are
        // equal here.
        return obj is ConvertedChar && this.Value == (obj as ConvertedChar).Value;
    }

    /// <summary>ハッシュコードを返す</summary>
    public override int GetHashCode()
    {
        // The hash is taken from Value, the same key Equals uses, so sets that compare equal also
        // hash alike.
        return this.Value.GetHashCode();
    }

    /// <summary>演算子「==」のオーバーロード</summary>
    public static bool operator ==(ConvertedChar left, ConvertedChar right)
    {
        // This also covers the case where both operands are null.
        if (object.ReferenceEquals(left, right))
        {
            return true;
        }
        // The casts to object make these reference null checks instead of recursive calls to this
        // operator.
        if ((object)left == null || (object)right == null)
        {
            return false;
        }
        return left.Value == right.Value;
    }

    /// <summary>演算子「!=」のオーバーロード</summary>
    public static bool operator !=(ConvertedChar left, ConvertedChar right)
    {
        return !(left == right);
    }

    /// <summary>ConvertedCharのインスタンスを生成する</summary>
    public static ConvertedChar FromChar(char c)
    {
        // The order of the tests matters: a char that passes IsAlphabet becomes AlphabetChar
        // before the kana tests run. Any char that passes none of the tests becomes SimpleChar, so
        // every char yields an instance.
        ConvertedChar enumerator;
        if (CharConverter.IsAlphabet(c))
        {
            enumerator = new AlphabetChar(c);
        }
        else if (CharConverter.IsKatakana(c)
            || CharConverter.IsHiragana(c))
        {
            enumerator = new KanaChar(c);
        }
        else
        {
            enumerator = new SimpleChar(c);
        }
        return enumerator;
    }

    /// <summary>ConvertedCharのインスタンスを生成する</summary>
    public static ConvertedChar FromChars(char c1, char c2)
    {
        ConvertedChar enumerator;
        // Only the kana branch uses c2. Alphabet and other characters ignore the following char.
        if (CharConverter.IsAlphabet(c1))
        {
            enumerator = new AlphabetChar(c1);
        }
        else if (CharConverter.IsKatakana(c1)
            || CharConverter.IsHiragana(c1))
        {
            enumerator = new KanaChar(c1, c2);
        }
        else
        {
            enumerator = new SimpleChar(c1);
        }
        return enumerator;
    }

    /// <summary>文字列の指定位置から文字セットを作って返す</summary>
    public static ConvertedChar FromString(string text, int index)
    {
        // When index is the last position there is no following char; for example, with length 5
        // and index 4 the test 5 <= 5 holds. An index at or past the end makes the indexer throw.
        if (text.Length <= (index + 1))
        {
            return ConvertedChar.FromChar(text[index]);
        }
        else
        {
            return ConvertedChar.FromChars(text[index], text[index + 1]);
        }
    }
}

/// <summary>変換対象のアルファベットのみで構成された文字セット</summary>
internal class AlphabetChar : ConvertedChar
{
    /// <summary>文字セット</summary>
    private char charSet;

    /// <summary>AlphabetCharのコンストラクタ</summary>
    public AlphabetChar(char charSet)
    {
        // Rejecting other characters lets Value and the enumerator assume that the stored char
        // passes IsAlphabet.
        if (!CharConverter.IsAlphabet(charSet))
        {
            throw new ArgumentException("AlphabetConvertedCharSetEnumerator.AlphabetConvertedCharSet");
        }
        this.charSet = charSet;
    }

    /// <summary>文字セット</summary>
    public override char[] Chars
    {
        // A new array is built on each call, so changes a caller makes to it never reach the
        // stored char.
        get { return new char[] { this.charSet }; }
    }

    /// <summary>文字セットを表す文字</summary>
    public override char Value
    {
        get
        {
            // Lowercase is raised to uppercase first, then the result is made full-width if it is
            // not already, so case and width variants share one key.
            char c = this.charSet;
            if (CharConverter.IsLowerCase(c))
            {
                c = Char.ToUpper(c, CultureInfo.InvariantCulture);
            }
            if (!CharConverter.IsFullWidth(c))
            {
                return CharConverter.ToFullWidth(c);
            }
            else
            {
                return c;
            }
        }
    }

    /// <summary>文字セットの列挙子を返す</summary>
    public override IConvertedCharEnumerator CreateEnumerator()
    {
        return new AlphabetCharEnumerator(this);
    }

    /// <summary>参照クエリ用の文字セットの列挙子</summary>
    private class AlphabetCharEnumerator : IConvertedCharEnumerator
    {
        /// <summary>列挙対象の文字セット</summary>
        private AlphabetChar owner;

        /// <summary>現在の列挙状態</summary>
        private AlphabetState stateFlag;

        /// <summary>列挙状態</summary>
        private enum AlphabetState
        {
            /// <summary>現在の要素はない</summary>
            Ready = 0,

            /// <summary>大文字小文字変換した文字</summary>
            CaseOnly,

            /// <summary>全角半角変換した文字</summary>
            Converted,

            /// <summary>大文字小文字と全角半角の両方を変換した文字</summary>
            CaseConverted,

            /// <summary>列挙終了</summary>
            Finished
        }

        /// <summary>インスタンスを初期化する</summary>
        public AlphabetCharEnumerator(AlphabetChar owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            this.owner = owner;
        }

        /// <summary>コレクション内の現在の要素を取得する</summary>
        public char[] Current
        {
            get
            {
                // Each state yields one variant: the case flipped, the width flipped, or both
                // flipped. The stored char itself is never yielded.
                switch (this.stateFlag)
                {
                    case AlphabetState.CaseOnly:
                        return new char[] { CharConverter.IsLowerCase(owner.charSet)
                            ? Char.ToUpper(owner.charSet, CultureInfo.InvariantCulture)
                            : Char.ToLower(owner.charSet, CultureInfo.InvariantCulture) };

                    case AlphabetState.Converted:
                        return new char[] { CharConverter.IsFullWidth(owner.charSet)
                            ? CharConverter.ToHalfWidth(owner.charSet)
                            : CharConverter.ToFullWidth(owner.charSet) };

                    case AlphabetState.CaseConverted:
                        // The case is flipped first, and the width test is then made on the
                        // flipped char, not on the stored one.
                        char c = CharConverter.IsLowerCase(owner.charSet)
                            ? Char.ToUpper(owner.charSet, CultureInfo.InvariantCulture)
                            : Char.ToLower(owner.charSet, CultureInfo.InvariantCulture);
                        return new char[] { CharConverter.IsFullWidth(c)
                            ? CharConverter.ToHalfWidth(c)
                            : CharConverter.ToFullWidth(c) };

                    // Ready and Finished have no element, so Current is null before the first
                    // MoveNext and after the end.
                    default:
                        return null;
                }
            }
        }

        /// <summary>列挙子を初期化する</summary>
        public void Reset()
        {
            this.stateFlag = AlphabetState.Ready;
        }

        /// <summary>列挙子を次の要素に進める</summary>
        public bool MoveNext()
        {
            // The state steps through CaseOnly, Converted and CaseConverted, so MoveNext returns
            // true three times. It then sticks at Finished, so later calls keep returning false.
            this.stateFlag++;
            if (this.stateFlag < AlphabetState.Finished)
            {
                return true;
            }
            this.stateFlag = AlphabetState.Finished;
            return false;
        }
    }
}

/// <summary>変換対象のかな文字だけで構成された文字セット</summary>
internal class KanaChar : ConvertedChar
{
    /// <summary>文字セット</summary>
    private char[] charSet;

    /// <summary>KanaCharのコンストラクタ</summary>
    public KanaChar(char charSet)
    {
        // Both hiragana and katakana are accepted, but SetCharSet keeps a second char only for
        // some katakana pairs.
        if (!CharConverter.IsHiragana(charSet) && !CharConverter.IsKatakana(charSet))
        {
            throw new ArgumentException("KanaConvertedCharSetEnumerator.KanaConvertedCharSet");
        }
        this.SetCharSet(new char[] { charSet });
    }

    /// <summary>KanaCharのコンストラクタ</summary>
    public KanaChar(char charSet, char nextCharSet)
    {
        if (!CharConverter.IsHiragana(charSet) && !CharConverter.IsKatakana(charSet))
        {
            throw new ArgumentException("KanaConvertedCharSetEnumerator.KanaConvertedCharSet");
        }
        this.SetCharSet(new char[] { charSet, nextCharSet });
    }

    /// <summary>文字セットを初期化する</summary>
    private void SetCharSet(char[] charSet)
    {
        bool hasNextCharSet = false;
        // Only a pair whose first char is a katakana that is not full-width is examined.
        // ToFullWidthKana reports through hasNextCharSet whether the second char belongs to the
        // first.
        if (charSet.Length == 2
            && CharConverter.IsKatakana(charSet[0])
            && !CharConverter.IsFullWidth(charSet[0]))
        {
            // The converted char that is returned is discarded; only the flag matters here.
            CharConverter.ToFullWidthKana(out hasNextCharSet, charSet);
        }
        // In every other case only the first char is stored, so charSet holds two chars only for a
        // qualifying half-width pair.
        if (hasNextCharSet)
        {
            this.charSet = charSet;
        }
        else
        {
            this.charSet = new char[] { charSet[0] };
        }
    }

    /// <summary>文字セット</summary>
    public override char[] Chars
    {
        // A copy is returned so callers cannot change the stored array.
        get { return (char[])this.charSet.Clone(); }
    }

    /// <summary>文字セットを表す文字</summary>
    public override char Value
    {
        get
        {
            char charSet;

            // Every kana is reduced to one hiragana key, so hiragana, katakana and half-width
            // forms of the same kana compare equal.
            if (CharConverter.IsFullWidth(this.charSet[0]))
            {
                // 全角の場合はひらがなに変換する
                charSet = CharConverter.ToHiragana(this.charSet[0]);
            }
            else
            {
                // 半角の場合は全角にしてからひらがなに変換する
                bool hasNextCharSet;
                // The whole stored array is passed, so a two-char half-width pair is joined into
                // one char before it is turned into hiragana.
                charSet = CharConverter.ToFullWidthKana(out hasNextCharSet, this.charSet);
                charSet = CharConverter.ToHiragana(charSet);
            }
            // Small kana are raised to their large form, so small and large kana also share a key.
            if (CharConverter.IsSmallKana(charSet))
            {
                return CharConverter.ToLargeKana(charSet);
            }
            else
            {
                return charSet;
            }
        }
    }

    /// <summary>文字セットの列挙子を返す</summary>
    public override IConvertedCharEnumerator CreateEnumerator()
    {
        return new KanaCharEnumerator(this);
    }

    /// <summary>参照クエリ用の文字セットの列挙子</summary>
    private class KanaCharEnumerator : IConvertedCharEnumerator
    {
        /// <summary>列挙する文字セット</summary>
        private char[][] charSets;

        /// <summary>現在の文字セットのインデックス</summary>
        private int currentIndex;

        /// <summary>ひらがなの文字セットをヴェクタに追加する</summary>
        private void AddHiragana(char charSet, ArrayList vector)
        {
            // This adds the char itself, then either its large form if it is small or its small
            // form if it has one, giving at most two entries.
            vector.Add(new char[] { charSet });

            if (CharConverter.IsSmallKana(charSet))
            {
                vector.Add(new char[] { CharConverter.ToLargeKana(charSet) });
            }
            else if (CharConverter.HasSmallKana(charSet))
            {
                vector.Add(new char[] { CharConverter.ToSmallKana(charSet) });
            }
        }

        /// <summary>カタカナの文字セットをヴェクタに追加する</summary>
        private void AddKatakana(char charSet, ArrayList al)
        {
            al.Add(new char[] { charSet });

            if (CharConverter.IsSmallKana(charSet))
            {
                al.Add(new char[] { CharConverter.ToLargeKana(charSet) });
            }
            else if (CharConverter.HasSmallKana(charSet))
            {
                al.Add(new char[] { CharConverter.ToSmallKana(charSet) });
            }
        }

        /// <summary>半角カタカナの文字セットをヴェクタに追加する</summary>
        private void AddHalfWidthKana(char[] cs, ArrayList al)
        {
            // クローンを生成して追加する
            cs = (char[])cs.Clone();
            // The array is cloned twice so that the first entry added stays unchanged when cs[0]
            // is changed below. The second entry keeps any trailing char of a pair.
            al.Add(cs.Clone());
            if (CharConverter.IsSmallKana(cs[0]))
            {
                cs[0] = CharConverter.ToLargeKana(cs[0]);
                al.Add(cs);
            }
            else if (CharConverter.HasSmallKana(cs[0]))
            {
                cs[0] = CharConverter.ToSmallKana(cs[0]);
                al.Add(cs);
            }
        }

        /// <summary>インスタンスを初期化する</summary>
        public KanaCharEnumerator(KanaChar owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // ヴェクタを生成する
            ArrayList vector = new ArrayList();
            char firstCharSet;
            // There are three branches, chosen by the first stored char: hiragana, katakana that
            // is not full-width, and full-width katakana. Each branch begins the list with the
            // stored form, then adds the other forms of the same kana.
            if (CharConverter.IsHiragana(owner.charSet[0]))
            {
                // ひらがな、カタカナ、半角カタカナを追加する
                firstCharSet = owner.charSet[0];
                this.AddHiragana(firstCharSet, vector);
                firstCharSet = CharConverter.ToKatakana(firstCharSet);
                this.AddKatakana(firstCharSet, vector);
                // ToHalfWidthKana returns an array, so this form can hold more than one char.
                this.AddHalfWidthKana(CharConverter.ToHalfWidthKana(firstCharSet), vector);

                // "が"の場合は"ケ"と"ヶ"も追加する
                if (owner.charSet[0] == 'が')
                {
                    // Two extra katakana entries are added for this one hiragana, each with its
                    // small or large variant from AddKatakana.
                    this.AddKatakana('ケ', vector);
                    this.AddKatakana('ヶ', vector);
                }
            }
            else if (!CharConverter.IsFullWidth(owner.charSet[0]))
            {
                // 半角カタカナ、全角カタカナを追加する
                this.AddHalfWidthKana(owner.charSet, vector);
                bool hasNextCharSet;
                // The flag is not needed here; only the full-width char is used.
                firstCharSet = CharConverter.ToFullWidthKana(out hasNextCharSet, owner.charSet);
                this.AddKatakana(firstCharSet, vector);

                // "ｳﾞ"の場合は"う゛"を追加し、それ以外はひらがなを追加する
                if (owner.charSet.Length == 2 && owner.charSet[0] == 'ｳ' && owner.charSet[1] == 'ﾞ')
                {
                    // For this two-char half-width pair a two-char hiragana entry is added in
                    // place of converting the full-width result with ToHiragana.
                    vector.Add(new char[] { 'う', '゛' });
                }
                else
                {
                    firstCharSet = CharConverter.ToHiragana(firstCharSet);
                    this.AddHiragana(firstCharSet, vector);
                }
            }
            else
            {
                // 全角カタカナ、半角カタカナ、ひらがなを追加する
                firstCharSet = owner.charSet[0];
                this.AddKatakana(firstCharSet, vector);
                this.AddHalfWidthKana(CharConverter.ToHalfWidthKana(firstCharSet), vector);
                firstCharSet = CharConverter.ToHiragana(firstCharSet);
                this.AddHiragana(firstCharSet, vector);

                // These two cases add each other's forms plus 'が', mirroring the extra entries
                // added in the hiragana branch.
                if (owner.charSet[0] == 'ヶ')
                {
                    // "ヶ"の場合は"が"と"ケ"も追加する
                    this.AddHiragana('が', vector);
                    this.AddKatakana('ケ', vector);
                }
                else if (owner.charSet[0] == 'ケ')
                {
                    // "ケ"の場合は"が"と"ヶ"も追加する
                    this.AddHiragana('が', vector);
                    this.AddKatakana('ヶ', vector);
                }
            }

            // The list is fixed as an array, and the index starts before the first element, so
            // Current is null until MoveNext is called.
            this.charSets = (char[][])vector.ToArray(typeof(char[]));
            currentIndex = -1;
        }

        /// <summary>要素を返す。</summary>
        public char[] Current
        {
            get
            {
                if (currentIndex >= 0 && currentIndex < charSets.Length)
                {
                    return charSets[currentIndex];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>リセットする。</summary>
        public void Reset()
        {
            currentIndex = -1;
        }

        /// <summary>次の要素へ進む。つぎがなければ、falseを返す。</summary>
        public bool MoveNext()
        {
            // The index keeps rising on each call. Once it reaches the length, MoveNext returns
            // false and Current returns null.
            currentIndex++;
            return currentIndex < charSets.Length;
        }
    }
}

/// <summary>変換対象にない文字で構成された文字セット</summary>
internal class SimpleChar : ConvertedChar
{
    /// <summary>文字セット</summary>
    private char charSet;

    /// <summary>SimpleCharのコンストラクタ</summary>
    public SimpleChar(char charSet)
    {
        // Any char is accepted; FromChar sends here whatever is neither alphabet nor kana.
        this.charSet = charSet;
    }

    /// <summary>文字セット</summary>
    public override char[] Chars
    {
        get { return new char[] { this.charSet }; }
    }

    /// <summary>文字セットを表す文字</summary>
    public override char Value
    {
        get
        {
            // The key is the full-width form, so half-width and full-width versions of the same
            // char compare equal.
            if (!CharConverter.IsFullWidth(this.charSet))
            {
                return CharConverter.ToFullWidth(this.charSet);
            }
            else
            {
                return this.charSet;
            }
        }
    }

    /// <summary>文字セットの列挙子を返す</summary>
    public override IConvertedCharEnumerator CreateEnumerator()
    {
        return new SimpleCharEnumerator(this);
    }

    /// <summary>参照クエリ用の文字セットの列挙子</summary>
    private class SimpleCharEnumerator : IConvertedCharEnumerator
    {
        /// <summary>列挙対象の文字セット</summary>
        private SimpleChar owner;

        /// <summary>現在の列挙状態</summary>
        private SimpleState stateFlag;

        /// <summary>インスタンスを初期化する</summary>
        public SimpleCharEnumerator(SimpleChar owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            this.owner = owner;
        }

        /// <summary>コレクション内の現在の要素を取得する</summary>
        public char[] Current
        {
            get
            {
                // The only element is the char with its width flipped; the stored char itself is
                // not yielded.
                switch (this.stateFlag)
                {
                    case SimpleState.Converted:
                        return new char[] { CharConverter.IsFullWidth(this.owner.charSet)
                            ? CharConverter.ToHalfWidth(this.owner.charSet)
                            : CharConverter.ToFullWidth(this.owner.charSet) };

                    default:
                        return null;
                }
            }
        }

        /// <summary>列挙子を初期化する</summary>
        public void Reset()
        {
            this.stateFlag = SimpleState.Ready;
        }

        /// <summary>列挙子を次の要素に進める</summary>
        public bool MoveNext()
        {
            // The state goes from Ready to Converted, so MoveNext returns true once and then stays
            // at Finished and returns false.
            this.stateFlag++;
            if (this.stateFlag < SimpleState.Finished)
            {
                return true;
            }
            this.stateFlag = SimpleState.Finished;
            return false;
        }

        /// <summary>列挙状態</summary>
        private enum SimpleState
        {
            /// <summary>現在の要素はない</summary>
            Ready = 0,

            /// <summary>全角半角変換した文字</summary>
            Converted,

            /// <summary>列挙終了</summary>
            Finished
        }
    }
}
