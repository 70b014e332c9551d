/*
 * Represents one unit of text, either one character or a two-character pair, with its character
 * offset in the scanned string, and decides whether two units count as the same text. IsSameText
 * first compares the strings under current-culture rules. Failing that, it checks the other token
 * against each char array that ConvertedCharSet.CreateConvertedCharSet produces for this token.
 * Those lists live in a static pool shared by all tokens and keyed by GetHashCode; a list is built
 * when the pool returns null and then stored.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Win.JPAddress.Internal;

/// <summary>
/// 文字列比較のための文字要素です。
/// </summary>
[System.Diagnostics.DebuggerDisplay("StartIndex={StartIndex}, Element={Element}")]
internal class TextToken {
    private string str;
    private int startIndex;

    /// <summary>
    /// TextToken を初期化します。
    /// </summary>
    /// <param name="str">対象となる文字列です。</param>
    /// <param name="charPointer">本文の中の先頭の位置。</param>
    internal TextToken(string str, int charPointer) {
        this.startIndex = charPointer;
        this.str = str;
    }

    /// <summary>
    /// 一致した文字の先頭からの文字数を取得します。
    /// </summary>
    public int StartIndex {
        get { return this.startIndex; }
    }

    /// <summary>
    /// 一致した文字長を取得します。
    /// </summary>
    public int Length {
        get { return this.str.Length; }
    }

    /// <summary>
    /// 一致した文字を取得します。
    /// </summary>
    public string Element => this.str;

    /// <summary>
    /// ヒットするかチェック
    /// </summary>
    /// <param name="obj"></param>
    public bool IsSameText(TextToken? obj) {
        if (obj == null) return false;
        var textElementCount = this.str.Length;
        // An equal culture comparison succeeds without touching the cache.
        if (string.Compare(this.str, obj.str, StringComparison.CurrentCulture) == 0) return true;
        var hashCode = GetHashCode();
        var arrayList = compares[hashCode];
        if (arrayList == null) {
            arrayList = new List<char[]>();
            // Only the first one or two characters are passed, matching the token sizes
            // TokenEnumerator produces.
            var enumerator = textElementCount == 1
                ? GrapeCity.Win.Text.ConvertedCharSet.CreateConvertedCharSet(this.str[0]).GetEnumerator()
                : GrapeCity.Win.Text.ConvertedCharSet.CreateConvertedCharSet(this.str[0], this.str[1]).GetEnumerator();
            while (enumerator.MoveNext()) arrayList.Add(enumerator.Current);
            compares[hashCode] = arrayList;
        }
        var count = arrayList.Count;
        for (var i = 0; i < count; i++) {
            // Only this token's list is consulted; obj's own list is never built here.
            if (obj.EqualsChars(arrayList[i])) return true;
        }
        return false;
    }

    /// <summary>
    /// 文字列比較を行います。
    /// </summary>
    /// <param name="obj">判定対象。</param>
    public override bool Equals(object? obj) {
        return IsSameText(obj as TextToken);
    }

    /// <summary>
    /// 文字配列と文字列比較を行います。
    /// </summary>
    /// <param name="buffer">比較する文字配列です。</param>
    public bool EqualsChars(char[] buffer) {
        var str = new string(buffer);
        // Uses the same current-culture rules as IsSameText's direct comparison.
        if (string.Compare(this.str, str, StringComparison.CurrentCulture) == 0) return true;
        return false;
    }

    /// <summary>
    /// 文字列のHash計算をする
    /// </summary>
    public override int GetHashCode() {
        // Packs the first character into the low 16 bits and the second into the high 16 bits; a
        // single character fills both halves, so 'A' (0x41) gives 0x00410041.
        var ch = this.str[0];
        if (this.str.Length == 1) return ch | (ch << 16);
        int num2 = this.str[1];
        return ch | (num2 << 16);
    }

    /// <summary>
    /// 開始位置をずらします。
    /// </summary>
    internal void Shift(int length) {
        // Turns offsets relative to a tokenized substring into offsets in the whole string.
        this.startIndex += length;
    }

    private static WeakReferenceCachePool<int, List<char[]>> compares = new WeakReferenceCachePool<int, List<char[]>>();
}
