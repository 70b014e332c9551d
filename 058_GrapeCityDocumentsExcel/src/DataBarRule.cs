/*
 * Settings for a conditional-format data bar, with IsGradient true, MinPercent 10 and MaxPercent
 * 90 by default. Clone copies every field, and the three ExcelColor fields, being structs, are
 * copied by value.
 */
namespace GrapeCity.Documents.Excel
{
  class DataBarRule : ICopyable<DataBarRule>
  {
    public ExcelColor BarColor;
    public double MinWidth;
    public double MaxWidth;
    public double Padding;
    public bool HasBorder;
    public bool ShowText;
    public ExcelColor FillColor;
    public ExcelColor BorderColor;

    public bool IsGradient = true;
    public int MinPercent = 10;
    public int MaxPercent = 90;

    public DataBarRule Clone()
    {
      var rule = new DataBarRule
      {
        BarColor = BarColor,
        MinWidth = MinWidth,
        MaxWidth = MaxWidth,
        Padding = Padding,
        IsGradient = IsGradient,
        MinPercent = MinPercent,
        MaxPercent = MaxPercent,
        HasBorder = HasBorder,
        ShowText = ShowText,
        FillColor = FillColor,
        BorderColor = BorderColor
      };
      return rule;
    }
  }
}
