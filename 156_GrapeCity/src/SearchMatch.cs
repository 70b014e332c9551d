/*
 * Holds the input tokens of one match and derives its start offset, character length and text from
 * them on first use. The -1 sentinels and a null text mark values not yet computed. Length_Calc
 * fills both length and text in a single pass, and StartIndex reads the first token.
 */
using System.Text;
using System.Diagnostics;

/// <summary>
/// パターンが一致するかの結果を格納します。
/// </summary>
[DebuggerDisplay("StartIndex = {StartIndex}, MatchLength = {Length}, Match = {MatchString}")]
internal class SearchMatch {
    /// <summary>
    /// AddressSearch always passes one token per search token, never an empty array, which
    /// StartIndex relies on.
    /// </summary>
    private TextToken[] elements;
    private string? matchedString;
    private int startIndex = -1;
    private int length = -1;

    /// <summary>
    /// SearchMatch を初期化します。
    /// </summary>
    internal SearchMatch(TextToken[] elements) {
        this.elements = elements;
    }

    /// <summary>
    /// 一致した文字の先頭からの文字数を取得します。
    /// </summary>
    public int StartIndex {
        get {
            if (this.startIndex >= 0) return this.startIndex;
            this.startIndex = this.elements[0].StartIndex;
            return this.startIndex;
        }
    }

    /// <summary>
    /// 一致した文字長を取得します。
    /// </summary>
    public int Length {
        get {
            if (this.length < 0) Length_Calc();
            return this.length;
        }
    }

    /// <summary>
    /// 一致した文字を取得します。
    /// </summary>
    public string MatchString {
        get {
            if (string.IsNullOrEmpty(this.matchedString)) Length_Calc();
            return this.matchedString!;
        }
    }

    private void Length_Calc() {
        var length = 0;
        var stringBuilder = new StringBuilder();
        for (var count = 0; count < this.elements.Length; count++) {
            var matchString = this.elements[count];
            // Counts characters, not tokens: a two-character token adds 2.
            length += matchString.Length;
            // Built from the input's tokens, so it can differ from the search string when tokens
            // matched through converted forms.
            stringBuilder.Append(matchString.Element);
        }
        this.length = length;
        this.matchedString = stringBuilder.ToString();
    }
}
