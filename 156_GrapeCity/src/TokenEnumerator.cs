/*
 * Splits a string into TextTokens of one character each. The exception is a half-width kana from
 * the listed ranges followed by a half-width voiced or semi-voiced mark, which becomes one
 * two-character token. current holds a token's start offset and dCount its length. MoveNext
 * advances by the previous dCount before choosing the new length, and Current builds a fresh
 * TextToken from those two fields. Reset sets current to -1, so the first MoveNext lands on 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 文字列を 1文字ずつ開始位置をずらしてスキャンします。
/// </summary>
internal class TokenEnumerator : IEnumerator<TextToken>, IEnumerator {
    private string stringToSplit;
    private int current;
    private int dCount;

    /// <summary>
    /// 文字列を 1文字ずつ開始位置をずらしてスキャンするモジュールを初期化します。
    /// </summary>
    /// <param name="str">対象となる文字列です。</param>
    public TokenEnumerator(string str) {
        // Rejects empty strings as well as null.
        if (string.IsNullOrEmpty(str)) throw new System.ArgumentNullException();
        this.stringToSplit = str;
        Reset();
    }

    /// <summary>
    /// 現在位置の TextToken を取得します。
    /// </summary>
    public TextToken? Current {
        get {
            // Before the first MoveNext no token exists.
            if (this.current < 0) return null;
            var countToRead = this.dCount;
            if (countToRead == 1)
                return new TextToken(this.stringToSplit[this.current].ToString(), this.current);
            if (countToRead == 2)
                return new TextToken(new string(new[] { this.stringToSplit[this.current], this.stringToSplit[this.current + 1] }), this.current);
            return null;
        }
    }

    public void Dispose() {
        GC.SuppressFinalize(this);
    }

    object? IEnumerator.Current {
        get {
            if (this.current < 0) return null;
            var countToRead = this.dCount;
            if (countToRead == 1)
                return new TextToken(new string(new[] { this.stringToSplit[this.current] }), this.current);
            if (countToRead == 2)
                return new TextToken(new string(new[] { this.stringToSplit[this.current], this.stringToSplit[this.current + 1] }), this.current);
            return null;
        }
    }

    /// <summary>
    /// 次の文字に進みます。半角カナに濁点・半濁点が続く場合は 2文字をまとめます。
    /// </summary>
    public bool MoveNext() {
        var totool = this.stringToSplit.Length;
        // Once past the end, current stays there and every later call returns false.
        if (this.current >= totool) return false;
        // Skips the whole previous token, so a mark paired with its kana is never returned alone:
        // for ｶﾞｷ, tokens start at 0 (length 2) and at 2.
        this.current += this.dCount;
        this.dCount = 1;
        if (this.current >= totool) return false;
        // The last character has no follower to pair with.
        if (this.current == totool - 1) return true;
        var c = this.stringToSplit[this.current];
        if (c == '\uFF73' || (c >= '\uFF76' && c <= '\uFF84') || (c >= '\uFF8A' && c <= '\uFF8E')) {
            var next = this.stringToSplit[this.current + 1];
            // This is the only place dCount becomes 2; Current then takes both characters.
            if (next == '\uFF9E' || next == '\uFF9F')
                this.dCount++;
        }
        return true;
    }

    /// <summary>
    /// 列挙子を既定の位置にリセットします。
    /// </summary>
    public void Reset() {
        this.current = -1;
        this.dCount = 1;
    }
}
