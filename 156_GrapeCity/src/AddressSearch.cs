/*
 * Finds a search string inside an input string by comparing TextToken units instead of raw chars,
 * so a unit matches whenever TextToken.IsSameText accepts it. Each public method splits both
 * strings into token lists through TokenEnumerator. The Find family then runs a Knuth-Morris-Pratt
 * scan over those lists, while the TryMatch and IsMatch family compares token by token at one
 * fixed position. Matched input tokens are wrapped in a SearchMatch. Inside the scan, positions
 * are token indexes; character offsets come only from each token's StartIndex, which is why the
 * startIndex overload shifts its tokens.
 */
using System.Collections.Generic;

/// <summary>
/// パターンの文字列を検索するユーティリティです。
/// </summary>
internal sealed class AddressSearch {
    /// <summary>
    /// All other members are static, so no instance is ever needed.
    /// </summary>
    private AddressSearch() {
    }

    /// <summary>
    /// Knuth-Morris-Pratt法 で検索用パターンを作る
    /// </summary>
    private static List<int>? BuildMatchingPattern(List<TextToken> mutableStrings) {
        var maxLength = mutableStrings.Count;
        // An empty search yields null; Find reads the table only when match is above 0, which an
        // empty search never reaches.
        if (maxLength == 0) return null;
        var result = new List<int>();
        // result[k] is the length of the longest proper prefix of the search tokens that is also a
        // suffix of tokens 0..k; a single token has no proper prefix, hence 0.
        result.Add(0);
        var i = 1;
        while (i < maxLength) {
            var length1 = result[i - 1];
            // Falls back through shorter borders until token i can extend one or none is left.
            while (length1 > 0 && mutableStrings[i].IsSameText(mutableStrings[length1]) == false)
                length1 = result[length1 - 1];
            // For tokens A B A B the table becomes 0 0 1 2: at i=2, A extends the empty border to
            // 1; at i=3, B extends border 1 to 2.
            if (mutableStrings[i].IsSameText(mutableStrings[length1]))
                result.Add(length1 + 1);
            else
                result.Add(0);
            i++;
        }
        return result;
    }

    /// <summary>
    /// Knuth-Morris-Pratt法 で先頭から検索して一致箇所で終わります。
    /// </summary>
    private static int Find(List<TextToken> input, List<TextToken> search, List<int>? matchPattern, int startIndex) {
        var inputLength = input.Count;
        var searchLength = search.Count;
        // Returns early when fewer than searchLength tokens remain from startIndex onward.
        if (inputLength - searchLength - startIndex < 0) return -1;
        var match = 0;
        var i = startIndex;
        while (i < inputLength) {
            // On a mismatch, match drops to the next shorter border from the table instead of
            // rescanning earlier input tokens.
            while (search[match].IsSameText(input[i]) == false && match > 0)
                match = matchPattern![match - 1];
            if (search[match].IsSameText(input[i]))
                match++;
            // The result is a token index, not a character offset: with input x A B A B and search
            // A B A B, match reaches 4 at i=4 and 4-4+1=1 is returned.
            if (match == searchLength) return i - match + 1;
            i++;
        }
        return -1;
    }

    /// <summary>
    /// 検索用パターンを作り、指定した位置から検索します。
    /// </summary>
    private static int FindIndex(List<TextToken> input, List<TextToken> search, int startIndex) {
        // The table is rebuilt on every call; FindAll builds it once and reuses it.
        var matchPattern = BuildMatchingPattern(search);
        return Find(input, search, matchPattern, startIndex);
    }

    /// <summary>
    /// 検索用文字列を 1文字ずつに分割し TextToken のリストを作る。 
    /// </summary>
    private static List<TextToken> CreateCharacterList(string str) {
        // TokenEnumerator throws on an empty string, so every caller checks for empty first.
        var mutableStrings = new List<TextToken>();
        var enumerator = new TokenEnumerator(str);
        while (enumerator.MoveNext()) mutableStrings.Add(enumerator.Current);
        return mutableStrings;
    }

    /// <summary>
    /// startIndex 以降を 1文字ずつに分割し TextToken のリストを作る。 
    /// </summary>
    private static List<TextToken> CreateCharacterList(string str, int startIndex) {
        var mutableStrings = new List<TextToken>();
        // Tokenizing only the tail makes matching begin at startIndex without scanning earlier
        // text.
        var enumerator = new TokenEnumerator(str.Substring(startIndex));
        while (enumerator.MoveNext()) {
            var mutableString = enumerator.Current;
            // Moves the offset from substring coordinates back to positions in str: with str abcd
            // and startIndex 2, token c goes from 0 to 2.
            mutableString.Shift(startIndex);
            mutableStrings.Add(mutableString);
        }
        return mutableStrings;
    }

    /// <summary>
    /// 文字列から 指定した文字列が出現する最初の位置を検索します。
    /// </summary>
    /// <param name="input">対象となる文字列です。</param>
    /// <param name="search">検索する文字列です。</param>
    /// <returns>
    /// 一致箇所がある場合は Elements が連続しMatchString に検索した文字列が格納された SearchMatch を返します。
    /// 不一致の場合は null を返します。
    /// </returns>
    public static SearchMatch? FindFirst(string input, string search) {
        if (string.IsNullOrEmpty(input) || string.IsNullOrEmpty(search)) return null;
        var mutableStrings = CreateCharacterList(search);
        var inputSplittedString = CreateCharacterList(input);
        // matchIndex counts tokens; the copied tokens below carry the character positions.
        var matchIndex = FindIndex(inputSplittedString, mutableStrings, 0);
        if (matchIndex == -1) return null;
        TextToken[] matchElements = new TextToken[mutableStrings.Count];
        // The SearchMatch holds the input's tokens, so its text is spelled as in input, which can
        // differ from search when tokens matched only through converted forms.
        inputSplittedString.CopyTo(matchIndex, matchElements, 0, matchElements.Length);
        return new SearchMatch(matchElements);
    }

    /// <summary>
    /// 文字列から 指定した文字列が出現する最初の位置を検索します。
    /// </summary>
    /// <param name="input">対象となる文字列です。</param>
    /// <param name="search">検索する文字列です。</param>
    /// <param name="startIndex">検索を開始する場所です。</param>
    /// <returns>
    /// 一致箇所がある場合は Elements が連続しMatchString に検索した文字列が格納された SearchMatch を返します。
    /// 不一致の場合は null を返します。
    /// </returns>
    public static SearchMatch? FindAt(string input, string search, int startIndex) {
        if (string.IsNullOrEmpty(input) || string.IsNullOrEmpty(search)) return null;
        // startIndex is a character offset into input; outside 0..Length-1 nothing is searched.
        if (startIndex >= input.Length || startIndex < 0) return null;
        var mutableStrings = CreateCharacterList(search);
        var inputSplittedString = CreateCharacterList(input, startIndex);
        // The returned index is relative to the tail list, which is why the copy below reads from
        // that same list.
        var matchIndex = FindIndex(inputSplittedString, mutableStrings, 0);
        if (matchIndex == -1) return null;
        TextToken[] matchElements = new TextToken[mutableStrings.Count];
        inputSplittedString.CopyTo(matchIndex, matchElements, 0, matchElements.Length);
        return new SearchMatch(matchElements);
    }

    /// <summary>
    /// 文字列から 指定した文字列が出現する位置を検索します。
    /// </summary>
    /// <param name="input">対象となる文字列です。</param>
    /// <param name="search">検索する文字列です。</param>
    /// <returns>
    /// 一致箇所ごとに Elements が連続しMatchString に検索した文字列が格納された SearchMatch のリストを返します。
    /// 不一致の場合は 空のリストを返します。
    /// </returns>
    public static List<SearchMatch> FindAll(string input, string search) {
        if (string.IsNullOrEmpty(input) || string.IsNullOrEmpty(search))
            return new List<SearchMatch>();

        var mutableStrings = CreateCharacterList(search);
        // Built once here and reused by every Find call in the loop.
        var matchPattern = BuildMatchingPattern(mutableStrings);
        var inputSplittedString = CreateCharacterList(input);
        int matchIndex = -1;
        var matches = new List<SearchMatch>();
        var step = 1;
        // The first scan starts at -1+1=0; each later scan starts just past the previous match, so
        // matches never overlap: input aaaa with search aa yields tokens 0 and 2, not 1.
        while ((matchIndex = Find(inputSplittedString, mutableStrings, matchPattern, matchIndex + step)) >= 0) {
            var bufferString = new TextToken[mutableStrings.Count];
            inputSplittedString.CopyTo(matchIndex, bufferString, 0, bufferString.Length);
            matches.Add(new SearchMatch(bufferString));
            step = bufferString.Length;
        }
        return matches;
    }

    /// <summary>
    /// 文字列に含まれるか確認します。
    /// </summary>
    /// <param name="input">対象となる文字列です。</param>
    /// <param name="search">検索する文字列です。</param>
    /// <returns>含まれる場合は true それ以外は false。</returns>
    public static bool IsMatch(string input, string search) {
        // Tests only a match beginning at token 0, so this reports whether input starts with
        // search, not whether search occurs anywhere.
        return IsMatchAt(input, search, 0);
    }

    /// <summary>
    /// 規定位置からの対象文字列に含まれるか確認します。
    /// </summary>
    /// <param name="input">対象となる文字列です。</param>
    /// <param name="search">検索する文字列です。</param>
    /// <param name="result">一致した場所で終わる位置。</param>
    /// <returns>含まれる場合は true それ以外は false。</returns>
    public static bool TryMatch(string input, string search, out int result) {
        // result receives the matched length in characters, which equals the end position because
        // the match begins at 0.
        return TryMatchAt(input, search, 0, out result);
    }

    /// <summary>
    /// 指定した場所からの対象文字列に含まれるか確認します。
    /// </summary>
    /// <param name="input">対象となる文字列です。</param>
    /// <param name="search">検索する文字列です。</param>
    /// <param name="startIndex">検索を開始する場所です。</param>
    /// <param name="result">一致した場所で終わる位置。</param>
    /// <returns>含まれる場合は true それ以外は false。</returns>
    public static bool TryMatchAt(string input, string search, int startIndex, out int result) {
        // An out value is required before any return; failures before the loop leave it 0.
        result = 0;
        if (string.IsNullOrEmpty(input) || string.IsNullOrEmpty(search)) return false;
        if (startIndex < 0 || startIndex >= input.Length) return false;
        var searchSplittedString = CreateCharacterList(search);
        var inputSplittedString = CreateCharacterList(input);
        // Ensures the loop never indexes past the end of the input tokens.
        if (searchSplittedString.Count > inputSplittedString.Count - startIndex) return false;
        for (var i = 0; i < searchSplittedString.Count; i++) {
            // startIndex is used as an index into the token list and advances one token per search
            // token.
            if (inputSplittedString[startIndex].IsSameText(searchSplittedString[i]) == false) return false;
            // Sums character lengths, so a two-character token adds 2; if a later token fails,
            // false is returned with the partial sum left in result.
            result += inputSplittedString[startIndex].Length;
            startIndex++;
        }
        return true;
    }

    /// <summary>
    /// 指定した場所からの対象文字列に含まれるか確認します。
    /// </summary>
    /// <param name="input">対象となる文字列です。</param>
    /// <param name="search">検索する文字列です。</param>
    /// <param name="startIndex">検索を開始する場所です。</param>
    /// <returns>含まれる場合は true それ以外は false。</returns>
    public static bool IsMatchAt(string input, string search, int startIndex) {
        var result = 0;
        return TryMatchAt(input, search, startIndex, out result);
    }
}
