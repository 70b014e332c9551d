/*
 * Holds a number with a unit suffix, which defaults to pt. It turns back into text by appending
 * the unit to the formatted number, and it parses text by splitting at the last digit. Clone is a
 * plain member copy, which is enough because the fields are a double and a string.
 */
using System.Globalization;
using System.Resources;

namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// 纪录一个带有单位的值
  /// </summary>
  internal class CssLength
  {
    /// <summary>
    /// 数值部分
    /// </summary>
    private double value;
    public double Value
    {
      get { return value; }
      set { this.value = value; }
    }

    /// <summary>
    /// 单位称部分，比如"pt"
    /// </summary>
    public string Unit
    {
      get { return unit; }
      set { unit = value; }
    }

    private string unit = "pt";

    /// <summary>
    /// 转换为字符串
    /// </summary>
    public override string ToString()
    {
      return Format(InvariantFormats.e);
    }

    /// <summary>
    /// 转换为字符串
    /// </summary>
    /// <param name="formatProvider"></param>
    /// <returns></returns>
    public string Format(InvariantFormats formatProvider)
    {
      return Value.ToString(formatProvider) + unit;
    }

    /// <summary>
    /// 从字符串分析出数值
    /// </summary>
    public static CssLength Parse(string text)
    {
      var result = new CssLength();
      if (text == null)
      {
        return result;
      }
      int index;
      // Scans backward for the last digit. For "12.5pt" it stops at '5', giving the number "12.5"
      // and the unit "pt".
      for (index = text.Length - 1; index >= 0; index--)
      {
        if (text[index] >= '0' && text[index] <= '9')
        {
          break;
        }
      }
      // If there is no digit, or the last character is a digit as in "12", there is no unit
      // suffix, so the default 0 pt is returned.
      if (index < 0 || index >= text.Length - 1)
      {
        return result;
      }
      string number = text.Substring(0, index + 1);
      result.Unit = text.Substring(index + 1, text.Length - (index + 1));
      // If the number part fails to parse, Value stays 0 while Unit keeps the parsed suffix.
      if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture,
        out double parsed))
      {
        result.Value = parsed;
      }
      // Inches are converted through FormulaUtil.InchesToPoints and relabeled pt; other units are
      // kept as written.
      if (result.Unit == "in")
      {
        result.Value = FormulaUtil.InchesToPoints(result.Value);
        result.Unit = "pt";
      }
      return result;
    }

    public CssLength Clone()
    {
      return (CssLength)MemberwiseClone();
    }
  }
}
