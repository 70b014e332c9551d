/*
 * Collects the strings that chart code uses as value keys, label template tokens, bracketed label
 * placeholders and theme font references, plus two default numbers. Nothing here holds state, and
 * every member is a compile-time constant.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ChartFieldNames
  {
    /// <summary>
    /// The min/max keys come in plain, primary, secondary and stacked forms, for values and for X
    /// values alike.
    /// </summary>
    public const string XValuesMinMaxKey = "XValuesMinMax";
    public const string ValuesMinMaxKey = "ValuesMinMax";
    public const string PrimaryValuesMinMaxKey = "PrimaryValuesMinMax";
    public const string SecondaryValuesMinMaxKey = "SecondaryValuesMinMax";
    public const string PrimaryXValuesMinMaxKey = "PrimaryXValuesMinMax";
    public const string SecondaryXValuesMinMaxKey = "SecondaryXValuesMinMax";
    public const string PrimaryStackValuesMinMaxKey = "PrimaryStackValuesMinMax";
    public const string SecondaryStackValuesMinMaxKey = "SecondaryStackValuesMinMax";
    public const string CollectionKey = "Collection";
    public const string RestoreKey = "Restore";
    public const string ChartTypeKey = "ChartType";
    public const string AxisGroupKey = "AxisGroup";
    public const string AreAllXValuesDateTimeKey = "AreAllXValuesDateTime";
    public const string XValuesFormulaKey = "XValuesFormula";
    public const string XValuesKey = "XValues";
    public const string ValuesKey = "Values";
    public const string CategoryNamesKey = "CategoryNames";
    public const string CategoryTypeKey = "CategoryType";
    public const string SecondaryPlotKey = "SecondaryPlot";
    public const string SplitTypeKey = "SplitType";
    public const string SplitValueKey = "SplitValue";
    public const string IsMultiLevelXValuesKey = "IsMultiLevelXValues";
    public const string PlotOrderKey = "PlotOrder";
    /// <summary>
    /// Tokens have no brackets. The placeholders below wrap the same words in square brackets, but
    /// SERIES NAME, CATEGORY NAME and BUBBLE SIZE also add a space that their tokens lack, and
    /// PERCENTAGE has no placeholder. A token cannot be turned into its placeholder just by adding
    /// brackets.
    /// </summary>
    public const string CellRangeToken = "CELLRANGE";
    public const string SeriesNameToken = "SERIESNAME";
    public const string CategoryNameToken = "CATEGORYNAME";
    public const string ValueToken = "VALUE";
    public const string XValueToken = "XVALUE";
    public const string YValueToken = "YVALUE";
    public const string BubbleSizeToken = "BUBBLESIZE";
    public const string PercentageToken = "PERCENTAGE";
    public const string TxLinkKey = "TxLink";
    public const string CellRangePlaceholder = "[CELLRANGE]";
    public const string SeriesNamePlaceholder = "[SERIES NAME]";
    public const string CategoryNamePlaceholder = "[CATEGORY NAME]";
    public const string ValuePlaceholder = "[VALUE]";
    public const string XValuePlaceholder = "[XVALUE]";
    public const string YValuePlaceholder = "[YVALUE]";
    public const string BubbleSizePlaceholder = "[BUBBLE SIZE]";
    /// <summary>
    /// These are DrawingML theme font references. mj selects the major (heading) font and mn the
    /// minor (body) font, and lt, ea and cs pick the Latin, East Asian and complex-script slot.
    /// </summary>
    public const string MajorLatinFont = "+mj-lt";
    public const string MinorLatinFont = "+mn-lt";
    public const string MajorEastAsiaFont = "+mj-ea";
    public const string MinorEastAsiaFont = "+mn-ea";
    public const string MajorComplexScriptFont = "+mj-cs";
    public const string MinorComplexScriptFont = "+mn-cs";
    public const double DefaultTintFactor = 0.85;
    public const int DefaultLabelLimit = 5;
  }
}
