/*
 * Abstract base for map rules that split a data value into buckets and describe them in a legend.
 * The constructor seeds DistributionType, BucketCount, DataValue, DataElementOutput and LegendText
 * from Defaults, leaving StartValue, EndValue, LegendName and DataElementName unset;
 * GetExpressions yields the five rule expressions and is virtual so subclasses can extend it.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
  public abstract class MapAppearanceRule
  {
    /// <summary>
    /// These constants feed both the constructor and the DefaultValue attributes, keeping the
    /// declared defaults equal to the constructed values.
    /// </summary>
    public static class Defaults
    {
      public const MapRuleDistributionType DistributionType = (MapRuleDistributionType.Optimal);
      public const int BucketCount = (5);
      public const DataElementOutput DataElementOutput = (PageReportModel.DataElementOutput.Output);
      public const string LegendText = "#FROMVALUE{N0} - #TOVALUE{N0}";
    }

    private readonly IList<MapBucket> _mapBuckets = new List<MapBucket>();

    protected MapAppearanceRule()
    {
      DistributionType = ExpressionInfo.FromString(MapRuleDistributionType.Optimal.ToString());
      // The count is formatted with the invariant culture, giving "5", and parsed as an integer
      // expression.
      BucketCount = ExpressionInfo.Parse(MapAppearanceRule.Defaults.BucketCount.ToString(System.Globalization.CultureInfo.InvariantCulture), ExpressionResultType.Integer);
      DataValue = ExpressionInfo.EmptyString;
      DataElementOutput = MapAppearanceRule.Defaults.DataElementOutput;
      LegendText = MapAppearanceRule.Defaults.LegendText;
    }

    public virtual IEnumerable<ExpressionInfo> GetExpressions()
    {
      // StartValue and EndValue may be yielded as null, since the constructor never assigns them.
      yield return DataValue;
      yield return DistributionType;
      yield return BucketCount;
      yield return StartValue;
      yield return EndValue;
    }

    public ExpressionInfo DataValue { get; set; }

    [ExpressionBaseType(typeof(MapRuleDistributionType))]
    [System.ComponentModel.DefaultValue(MapAppearanceRule.Defaults.DistributionType)]
    public ExpressionInfo DistributionType { get; set; }

    [ExpressionBaseType(typeof(int))]
    [System.ComponentModel.DefaultValue(MapAppearanceRule.Defaults.BucketCount)]
    public ExpressionInfo BucketCount { get; set; }

    public ExpressionInfo StartValue { get; set; }

    public ExpressionInfo EndValue { get; set; }

    public IList<MapBucket> MapBuckets
    {
      get { return _mapBuckets; }
    }

    public string LegendName { get; set; }

    [ExpressionBaseType(typeof(string))]
    [System.ComponentModel.DefaultValue(MapAppearanceRule.Defaults.LegendText)]
    public ExpressionInfo LegendText { get; set; }

    public string DataElementName { get; set; }

    public DataElementOutput DataElementOutput { get; set; }
  }
}
