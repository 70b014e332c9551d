/*
 * Icon set conditional format: range, criteria, icon set, percentile and reverse-order flags,
 * icon-only display, priority, read-only StopIfTrue and Custom, deletion, and JSON round-tripping.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IIconSetCondition
  {
    IRange AppliesTo { get; set; }

    IIconCriteria IconCriteria { get; }

    IIconSet IconSet { get; set; }

    bool PercentileValues { get; set; }

    int Priority { get; set; }

    bool ReverseOrder { get; set; }

    bool ShowIconOnly { get; set; }

    bool StopIfTrue { get; }

    FormatConditionType Type { get; }

    bool Custom { get; }

    void Delete();

    void SetFirstPriority();

    void SetLastPriority();

    void FromJson(string json);

    string ToJson();
  }
}
