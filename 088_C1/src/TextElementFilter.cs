/*
 * Restricts matching and conversion to text elements that are exactly one UTF-16 char, deferring
 * everything else to the base class. It also rejects format strings containing full-width 'Ｔ' or
 * 'Ｖ'.
 */
using System.Globalization;

internal class TextElementFilter : ProductLicenseProvider
{
    public override bool MatchesAt(string value, int start, out int len)
    {
        len = StringInfo.GetNextTextElement(value, start).Length;
        // A surrogate pair, or a letter with a combining accent, measures 2 and is rejected, and
        // len still reports that full element length.
        if (len != 1)
        {
            return false;
        }

        return base.MatchesAt(value, start, out len);
    }

    public override string ConvertFormatted(string value, int start, ref int len, out bool isRelength)
    {
        len = StringInfo.GetNextTextElement(value, start).Length;
        if (len != 1)
        {
            // An element longer than one char converts to empty, with isRelength set and len
            // holding the element's length.
            isRelength = true;
            return string.Empty;
        }

        return base.ConvertFormatted(value, start, ref len, out isRelength);
    }
    
    protected override void SetFormat(string formatString)
    {
        if (formatString != null)
        {
            // A null format skips this check and goes straight to the base.
            if (formatString.IndexOf('Ｔ') != -1 || formatString.IndexOf('Ｖ') != -1)
            {
                throw new System.ArgumentException(C1.Framework.SR<C1.Win.Input.GrapeCity.Resources.Strings>.GetString("Exception.TextFilter.Format.Invalid"));
            }
        }

        base.SetFormat(formatString);
    }
}
