using System;
using System.Globalization;

/// <summary>
/// A CSS length: a number and its unit (pt, in, cm, mm, pc, em, ex, px or %), as HtmlStyleConverter reads the lengths
/// of an HTML style. Written from that caller; text that is no number throws, and the caller keeps its default then.
/// </summary>
internal sealed class CssLength
{
    static readonly string[] UnitNames = { "pt", "in", "cm", "mm", "pc", "em", "ex", "px", "%" };
    static readonly NumericKeyCode[] Units =
    {
        NumericKeyCode.Point2, NumericKeyCode.Inch2, NumericKeyCode.Centimeter, NumericKeyCode.Millimeter2, NumericKeyCode.Pica,
        NumericKeyCode.Em, NumericKeyCode.Ex, NumericKeyCode.Pixel2, NumericKeyCode.Percent2
    };

    public double Value { get; private set; }

    public NumericKeyCode Unit { get; private set; }

    public static CssLength Parse(string text, IFormatProvider provider)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        text = text.Trim().ToLowerInvariant();
        var length = new CssLength { Unit = NumericKeyCode.None };
        for (int i = 0; i < UnitNames.Length; i++)
        {
            if (text.EndsWith(UnitNames[i], StringComparison.Ordinal))
            {
                length.Unit = Units[i];
                text = text.Substring(0, text.Length - UnitNames[i].Length);
                break;
            }
        }
        length.Value = double.Parse(text, NumberStyles.Float, provider);
        return length;
    }
}
