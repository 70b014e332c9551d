/*
 * Normalizes Japanese address strings and converts kanji numerals to integers. TryNormalizeAddress
 * folds full-width ASCII to half-width and splits the text into classified tokens through
 * CheckInvalidString and GetHyphenKind. It then rewrites two parallel token lists in successive
 * passes until only digits, letters and single hyphens remain. Each run of kanji numerals is
 * joined and handed to ParseKanjiNumber, which splits on 億 and 万 and lets GetKanzi44 handle each
 * group below ten thousand by splitting on 千, 百 and 十. ConvertToDigits is the per-character
 * fallback when that parse fails, and all lookup lists are static, filled once by the static
 * constructor and only read afterwards.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 住所から指定書式に整形したものを得るためのクラスです。
/// </summary>
internal static class KanjiNumberParser
{
    /// <summary>
    /// 十の文字です。
    /// </summary>
    private static readonly char _KIND = '十';

    /// <summary>
    /// 百の文字です。
    /// </summary>
    private static readonly char _Hyaku = '百';

    /// <summary>
    /// 千の文字です。
    /// </summary>
    private static readonly char _Sen = '千';

    /// <summary>
    /// 万の文字です。
    /// </summary>
    private static readonly char _Man = '万';

    /// <summary>
    /// 億の文字です。
    /// </summary>
    private static readonly char _Oku = '億';

    /// <summary>
    /// ゼロ
    /// </summary>
    private static readonly string _Zero = "〇";

    /// <summary>
    /// 有効な数値を示す文字のリストです。
    /// </summary>
    private static readonly List<string> _AvaNumber;

    /// <summary>
    /// 有効な単位を示す文字のリストです。
    /// </summary>
    private static readonly List<string> _AvaUnit;

    /// <summary>
    /// 無意味な文字のリストです。
    /// </summary>
    private static readonly List<string> _NotMeanings;

    /// <summary>
    /// 取り除く区切り文字のリストです。
    /// </summary>
    private static readonly List<char> _Hyphens;

    /// <summary>
    /// 静的コンストラクタです。
    /// </summary>
    static KanjiNumberParser()
    {
        // The order of _AvaNumber matters: the index of each kanji equals its digit value, which
        // GetKanziToDecimal and ConvertToDigits read through IndexOf.
        _AvaNumber = new List<string>();
        _AvaNumber.Add("〇");
        _AvaNumber.Add("一");
        _AvaNumber.Add("二");
        _AvaNumber.Add("三");
        _AvaNumber.Add("四");
        _AvaNumber.Add("五");
        _AvaNumber.Add("六");
        _AvaNumber.Add("七");
        _AvaNumber.Add("八");
        _AvaNumber.Add("九");
        // _AvaUnit is only used by GetHyphenKind to classify unit kanji as numeral tokens (kind
        // 4); the parsing methods split on the char fields instead.
        _AvaUnit = new List<string>();
        _AvaUnit.Add("十");
        _AvaUnit.Add("百");
        _AvaUnit.Add("千");
        _AvaUnit.Add("万");
        _AvaUnit.Add("億");
        // GetHyphenKind tests single characters only, so the two-character entries here never
        // match there; 丁目, 番地 and 地割 are instead recognised as pairs by CheckInvalidString.
        _NotMeanings = new List<string>();
        _NotMeanings.Add("丁目");
        _NotMeanings.Add("丁");
        _NotMeanings.Add("番地");
        _NotMeanings.Add("番");
        _NotMeanings.Add("号");
        _NotMeanings.Add("地割");
        _NotMeanings.Add("線");
        _NotMeanings.Add("の");
        _NotMeanings.Add("ノ");
        // Characters listed here get kind -1 and are deleted outright, so "1.2" joins into "12"
        // rather than becoming "1-2".
        _Hyphens = new List<char>();
        _Hyphens.Add('&');
        _Hyphens.Add('/');
        _Hyphens.Add('・');
        _Hyphens.Add('.');
    }

    /// <summary>
    /// 漢数字をlong型の数値に変換するメソッドです。
    /// </summary>
    /// <param name="value">変換対象の値です。</param>
    /// <returns>変換に成功した場合は0以上の整数、失敗した場合は-1を返却します。</returns>
    public static long ParseKanjiNumber(string value)
    {
        bool flgOku = false;
        bool flgMan = false;
        string strOku = string.Empty;
        string strMan = string.Empty;
        string strResult = string.Empty;
        // Trim throws on a null string, so callers must pass a non-null value; input that is blank
        // after trimming fails with -1.
        value = value.Trim();
        if (string.IsNullOrEmpty(value))
        {
            return -1;
        }

        // More than one 億 (and below, more than one 万) is malformed. With exactly one, the text
        // before it is that group and the rest continues, e.g. "三億二万五" gives strOku "三", then
        // strMan "二" and strResult "五".
        string[] splitUnit = value.Split(new char[] { _Oku });
        if (splitUnit.Length > 2)
        {
            return -1;
        }

        if (splitUnit.Length == 2)
        {
            flgOku = true;
            strOku = splitUnit[0];
            value = splitUnit[1];
        }

        splitUnit = value.Split(new char[] { _Man });
        if (splitUnit.Length > 2)
        {
            return -1;
        }

        if (splitUnit.Length == 2)
        {
            flgMan = true;
            strMan = splitUnit[0];
            value = splitUnit[1];
        }

        strResult = value;

        // Each group is at most 9999 from GetKanzi44, so the total stays below 10^12 and cannot
        // overflow long.
        long result = 0;
        if (flgOku)
        {
            // An empty group such as the one in "億五" makes GetKanzi44 return -1, so a bare 億 or 万
            // fails, unlike 千, 百 and 十, which imply 1.
            long lngOku = GetKanzi44(strOku);
            if (lngOku == -1)
            {
                return -1;
            }

            result += lngOku * 100000000;
        }

        if (flgMan)
        {
            long lngMan = GetKanzi44(strMan);
            if (lngMan == -1)
            {
                return -1;
            }

            result += lngMan * 10000;
        }

        // The tail may be empty only when a higher group added something: "三万" yields 30000
        // without parsing the empty tail, while "〇万" leaves result at 0, parses the empty tail and
        // returns -1.
        if (!string.IsNullOrEmpty(strResult) || result <= 0)
        {
            long lngResult = GetKanzi44(strResult);
            if (lngResult == -1)
            {
                return -1;
            }

            result += lngResult;
        }

        return result;
    }

    /// <summary>
    /// 万未満の漢数字をlong型の数値に変換するメソッドです。
    /// </summary>
    /// <param name="value">変換対象の値です。</param>
    /// <returns>変換に成功した場合は0以上の整数、失敗した場合は-1を返却します。</returns>
    private static long GetKanzi44(string value)
    {
        long result = 0;
        if (string.IsNullOrEmpty(value))
        {
            return -1;
        }

        // A lone 〇 is the only way to get zero, because every GetKanziToDecimal call below passes
        // false and so rejects zero characters.
        if (value == _Zero)
        {
            return 0;
        }

        // Splits on 千, then 百, then 十, each time keeping the text after the unit; an empty prefix
        // means an implied 1. Trace "二千三百四十五": 2000, then 300, then 40, and the tail 五 adds 5,
        // giving 2345.
        string[] splitUnit = value.Split(new char[] { _Sen });
        if (splitUnit.Length > 2)
        {
            return -1;
        }

        if (splitUnit.Length == 2)
        {
            long lngSen = 0;
            if (splitUnit[0] == string.Empty)
            {
                lngSen = 1;
            }
            else
            {
                // The multiplier must be one nonzero digit, so "十二千" fails, and units out of order
                // such as "百千" fail because 百 is not a digit.
                lngSen = GetKanziToDecimal(splitUnit[0], false);
            }

            if (lngSen == -1)
            {
                return -1;
            }

            result += lngSen * 1000;

            value = splitUnit[1];
        }

        splitUnit = value.Split(new char[] { _Hyaku });
        if (splitUnit.Length > 2)
        {
            return -1;
        }

        if (splitUnit.Length == 2)
        {
            long onepos;
            if (splitUnit[0] == string.Empty)
            {
                onepos = 1;
            }
            else
            {
                onepos = GetKanziToDecimal(splitUnit[0], false);
            }

            if (onepos == -1)
            {
                return -1;
            }

            result += onepos * 100;
            value = splitUnit[1];
        }

        splitUnit = value.Split(new char[] { _KIND });
        if (splitUnit.Length > 2)
        {
            return -1;
        }

        if (splitUnit.Length == 2)
        {
            long tenpos;
            if (splitUnit[0] == string.Empty)
            {
                tenpos = 1;
            }
            else
            {
                tenpos = GetKanziToDecimal(splitUnit[0], false);
            }

            if (tenpos == -1)
            {
                return -1;
            }

            result += tenpos * 10;
            value = splitUnit[1];
        }

        // The ones digit is optional once a unit has contributed, so "三十" returns 30; with no unit
        // the tail is required and must be one nonzero digit, so "五" gives 5 and "一二" gives -1.
        if (!string.IsNullOrEmpty(value) || result <= 0)
        {
            long kurai = GetKanziToDecimal(value, false);
            if (kurai == -1)
            {
                return -1;
            }

            result += kurai;
        }

        return result;
    }

    /// <summary>
    /// 漢字から10進数に変換するメソッドです。
    /// </summary>
    /// <param name="value">変換対象の値です。</param>
    /// <param name="is1Zero">変換対象が0の場合は0を返したい場合はtrueを、-1を返したい場合はfalseを指定してください。</param>
    /// <returns>変換に成功した場合は0以上の整数、失敗した場合は-1を返却します。</returns>
    private static long GetKanziToDecimal(char value, bool is1Zero)
    {
        // All callers in this class pass false, so ASCII 0, full-width ０ and 〇 are rejected as
        // multipliers and as ones digits.
        if (!is1Zero)
        {
            if (value == '0' || value == '０' || value == '〇')
            {
                return -1;
            }
        }

        // ASCII digits map by subtracting '0'; code points 65296 to 65305 are the full-width
        // digits ０ to ９ and map by the same offset approach, e.g. '７' gives 7.
        if ('0' <= value && value <= '9')
        {
            return value - '0';
        }
        else if (65296 <= value && value <= 65305)
        {
            return value - 65296;
        }
        else
        {
            // Anything else is looked up among the kanji digits; IndexOf returns -1 for unit kanji
            // and other characters, which doubles as the failure value.
            return _AvaNumber.IndexOf(value.ToString());
        }
    }

    /// <summary>
    /// 漢字から10進数に変換するメソッドです。
    /// </summary>
    /// <param name="value">変換対象の値です。</param>
    /// <param name="is1Zero">変換対象が0の場合は0を返したい場合はtrueを、-1を返したい場合はfalseを指定してください。</param>
    /// <returns>変換に成功した場合は0以上の整数、失敗した場合は-1を返却します。</returns>
    private static long GetKanziToDecimal(string value, bool is1Zero)
    {
        // Only a single character is accepted, so a multi-character multiplier or tail such as
        // "十二" yields -1.
        if (string.IsNullOrEmpty(value))
        {
            return -1;
        }

        if (value.Length == 0 || value.Length > 1)
        {
            return -1;
        }

        return GetKanziToDecimal(value[0], is1Zero);
    }

    /// <summary>
    /// 文字列を文字ごとに分解し、その種類と文字列をリストに追加するメソッドです。
    /// </summary>
    /// <param name="value">分解する文字列です。</param>
    /// <param name="listKind">文字の種類を追加するリストです。</param>
    /// <param name="listString">分解した文字列を追加するリストです。</param>
    private static void CheckInvalidString(
        string value,
        ref List<int> listKind,
        ref List<string> listString)
    {
        // Produces one entry per token in both lists at the same index; TryNormalizeAddress keeps
        // them in step by always inserting and removing at matching positions.
        bool isPair = false;
        for (int i = 0; i < value.Length; i++)
        {
            char charString = value[i];
            if (i != value.Length - 1)
            {
                char nextChar = value[i + 1];
                // Only these three pairs merge into a single kind -2 token; 丁 and 番 alone still
                // get -2 from GetHyphenKind, but 地 alone falls to -3.
                if ((charString == '丁' && nextChar == '目') ||
                    (charString == '番' && nextChar == '地') ||
                    (charString == '地' && nextChar == '割'))
                {
                    isPair = true;
                }
            }

            if (isPair)
            {
                listKind.Add(-2);
                listString.Add(charString.ToString() + value[i + 1].ToString());
                // Skips the pair's second character, which always exists because a pair is only
                // detected when i is not the last index.
                i++;
                isPair = false;
            }
            else
            {
                listKind.Add(GetHyphenKind(charString));
                listString.Add(charString.ToString());
            }
        }
    }

    /// <summary>
    /// どの種類の文字なのかを識別するメソッドです。
    /// </summary>
    /// <param name="value">種別が知りたい文字列です。</param>
    /// <returns>文字列の種類を知るための数値です。</returns>
    private static int GetHyphenKind(char value)
    {
        // Kinds used downstream: 0 hyphen, 1 digit, 2 capital letter other than F, 3 F, 4 kanji
        // digit or unit, -1 separator to delete, -2 address marker, -3 anything else. char.IsDigit
        // also accepts non-ASCII decimal digits, though TryNormalizeAddress folds full-width ones
        // to ASCII first.
        if (value == '-')
        {
            return 0;
        }
        else if (char.IsDigit(value))
        {
            return 1;
        }
        else if ('A' <= value && value <= 'Z' && value != 'F')
        {
            return 2;
        }
        else if (value == 'F')
        {
            return 3;
        }
        else if (_NotMeanings.Contains(value.ToString()))
        {
            return -2;
        }
        else if (_Hyphens.Contains(value))
        {
            return -1;
        }
        else if (_AvaNumber.Contains(value.ToString()) ||
            _AvaUnit.Contains(value.ToString()))
        {
            return 4;
        }
        else
        {
            return -3;
        }
    }

    /// <summary>
    /// 管理している漢字の数値を、成形するメソッドです。
    /// </summary>
    /// <param name="value">成形する値です。</param>
    /// <param name="result">成形された結果の文字列です。</param>
    public static bool TryNormalizeAddress(string value, out string result)
    {
        result = string.Empty;
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }

        value = value.Trim();
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }

        // Upper-casing first means GetHyphenKind only ever sees capital ASCII letters.
        value = value.ToUpperInvariant();
#pragma warning disable SA1516 // Elements should be separated by blank line
        var stringBuilder = new StringBuilder();
        foreach (var old in value)
        {
            // Full-width forms ！ through ～ are shifted by 0xFEE0 to their ASCII counterparts, e.g.
            // '３' becomes '3' and 'Ａ' becomes 'A'; other non-ASCII characters accepted by
            // CharConverter.IsHankaku go through CharConverter.ToZenkaku.
            if ('！' <= old && old <= '～')
            {
                stringBuilder.Append((char)(old - 0xFEE0));
            }
            else if (old > '~' && CharConverter.IsHankaku(old))
            {
                stringBuilder.Append(CharConverter.ToZenkaku(old));
            }
            else
            {
                stringBuilder.Append(old);
            }
        }

        value = stringBuilder.ToString();

        var listKind = new List<int>();
        var listString = new List<string>();

        // Separators (kind -1) are deleted first; i-- re-checks the element that slides into the
        // removed slot.
        CheckInvalidString(value, ref listKind, ref listString);
        for (int i = 0; i < listKind.Count; i++)
        {
            if (listKind[i] == -1)
            {
                listKind.RemoveAt(i);
                listString.RemoveAt(i);
                i--;
            }
        }

        // Marks tokens as "-": markers, unknown characters, and a kanji numeral token directly
        // followed by anything other than a marker or another kanji numeral; in that last case the
        // text becomes "-" but the kind stays 4.
        for (int i = 0; i < listKind.Count; i++)
        {
            if (listKind[i] == -3 || listKind[i] == -2)
            {
                listString[i] = "-";
            }
            else if (listKind[i] == 4 && i + 1 < listKind.Count &&
                listKind[i + 1] != -2 && listKind[i + 1] != 4)
            {
                listString[i] = "-";
            }
            else
            {
                // A run of two or more letters (kinds 2 and 3) becomes hyphens throughout and i
                // jumps to the run's end; a single letter survives, so "1A2" keeps A while "1AB2"
                // ends as "1-2" after merging.
                if (listKind[i] == 2 || listKind[i] == 3)
                {
                    bool isNumberOver = false;
                    int numberEnd;
                    for (numberEnd = i + 1; numberEnd < listKind.Count; numberEnd++)
                    {
                        if (listKind[numberEnd] != 2 && listKind[numberEnd] != 3)
                        {
                            break;
                        }

                        listString[numberEnd] = "-";
                        isNumberOver = true;
                    }

                    if (isNumberOver)
                    {
                        listString[i] = "-";
                        i = numberEnd - 1;
                    }
                }

                // A lone F right after a digit becomes "-" when another digit follows and is
                // dropped otherwise, so "2F5" gives "2-5" and "3F" gives "3".
                if (listKind[i] == 3 &&
                    "-" != listString[i] &&
                    1 <= i &&
                    listKind[i - 1] == 1)
                {
                    if (i < listKind.Count - 1 && listKind[i + 1] == 1)
                    {
                        listString[i] = "-";
                    }
                    else
                    {
                        listString[i] = string.Empty;
                    }
                }
            }
        }

        // Collapses each run of "-" to its first element; i-- keeps the index on the element that
        // replaced the removed one.
        for (int i = 0; i < listString.Count; i++)
        {
            if ("-" != listString[i])
            {
                continue;
            }

            if (i > 0 && "-" == listString[i - 1])
            {
                listKind.RemoveAt(i);
                listString.RemoveAt(i);
                i--;
            }
        }

        // Strips every leading "-": the loop always inspects index 0, and i-- keeps it going until
        // a non-hyphen is at the front or the list is empty; a trailing "-" is dropped just below.
        for (int i = 0; i < listString.Count; i++)
        {
            if ("-" != listString[0])
            {
                break;
            }

            listKind.RemoveAt(0);
            listString.RemoveAt(0);
            i--;
        }

        if (listString.Count >= 1)
        {
            if ("-" == listString[listString.Count - 1])
            {
                listKind.RemoveAt(listString.Count - 1);
                listString.RemoveAt(listString.Count - 1);
            }
        }

        // Joins each run of kind-4 tokens into strKanji, removing them, and on reaching another
        // token inserts the converted number before it as a digit token; the loop then revisits
        // that token with strKanji empty. For "三丁目十二番地五号" the list 三 - 十 二 - 五 becomes 3 - 12 - 5.
        string strKanji = string.Empty;
        for (int i = 0; i < listKind.Count; i++)
        {
            if (listKind[i] == 4)
            {
                strKanji = strKanji + listString[i];

                listKind.RemoveAt(i);
                listString.RemoveAt(i);
                i--;
            }
            else
            {
                if (!string.IsNullOrEmpty(strKanji))
                {
                    string strNumber = string.Empty;
                    // ParseKanjiNumber handles positional forms such as 十二; when it fails,
                    // ConvertToDigits reads the run digit by digit, so 一二三 becomes "123" and 〇三
                    // becomes "3".
                    long convert = ParseKanjiNumber(strKanji);
                    if (convert == -1)
                    {
                        strNumber = ConvertToDigits(strKanji);
                    }
                    else
                    {
                        strNumber = convert.ToString();
                    }

                    listKind.Insert(i, 1);
                    listString.Insert(i, strNumber);
                    strKanji = string.Empty;
                }
            }
        }

        // A kanji run at the end of the list has no following token to trigger conversion, so it
        // is converted and appended here.
        if (!string.IsNullOrEmpty(strKanji))
        {
            string strNumber = string.Empty;
            long convert = ParseKanjiNumber(strKanji);
            if (convert == -1)
            {
                strNumber = ConvertToDigits(strKanji);
            }
            else
            {
                strNumber = convert.ToString();
            }

            listKind.Add(1);
            listString.Add(strNumber);
            strKanji = string.Empty;
        }

        // Hyphens on both sides of a letter token are removed, so "1-A-2" becomes "1A2"; i--
        // compensates for removing the preceding entry.
        for (int i = 0; i < listKind.Count; i++)
        {
            if (listKind[i] == 2 ||
                listKind[i] == 3)
            {
                if (i + 1 < listString.Count)
                {
                    if (listString[i + 1] == "-")
                    {
                        listKind.RemoveAt(i + 1);
                        listString.RemoveAt(i + 1);
                    }
                }

                if (i > 0)
                {
                    if (listString[i - 1] == "-")
                    {
                        listKind.RemoveAt(i - 1);
                        listString.RemoveAt(i - 1);
                        i--;
                    }
                }
            }
        }

        for (int i = 0; i < listString.Count; i++)
        {
            result = result + listString[i];
        }

        // Fails when every token was removed or emptied, e.g. input made only of separators or of
        // a marker such as 丁目.
        if (string.IsNullOrEmpty(result))
        {
            return false;
        }

        return true;
#pragma warning restore SA1516 // Elements should be separated by blank line
    }

    /// <summary>
    /// 漢数字を1文字ずつ数字に置き換えるメソッドです。
    /// </summary>
    /// <param name="value">置き換えたい値です。</param>
    /// <returns>置き換えに成功した場合は置き換え後の文字列、失敗した場合は空文字列を返却します。</returns>
    public static string ConvertToDigits(string value)
    {
        // Every character must be a kanji digit, otherwise the whole result is empty. Leading 〇
        // are skipped through first, so 〇〇五 gives "5", while an all-〇 or empty input yields an
        // empty string.
        var result = new StringBuilder();
        int pos = 0;
        bool first = true;
        for (; pos < value.Length; pos++)
        {
            char valueChar = value[pos];
            int decNumber = _AvaNumber.IndexOf(valueChar.ToString());
            if (decNumber == -1)
            {
                return string.Empty;
            }

            if (first == false ||
                decNumber != 0)
            {
                result.Append(decNumber);
                first = false;
            }
        }

        return result.ToString();
    }
}
