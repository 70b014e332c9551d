using System.Text;

namespace Ns.Common;

public static class NsString
{
    /// <summary>
    /// Text as a loose search compares it: full- and half-width forms folded (NFKC), hiragana as
    /// katakana, upper case, no spaces. "ｱｲｳ ab" and "あいうＡＢ" both give "アイウAB".
    /// </summary>
    public static string NormalizeFuzzy(this string value)
    {
        string text = (value ?? string.Empty).Normalize(NormalizationForm.FormKC);
        var result = new StringBuilder(text.Length);
        foreach (char c in text)
        {
            if (char.IsWhiteSpace(c))
                continue;
            result.Append(c >= 'ぁ' && c <= 'ゖ' ? (char)(c + 0x60) : char.ToUpperInvariant(c));
        }
        return result.ToString();
    }
}
