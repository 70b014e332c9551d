/*
 * Color scale conditional format: the covered range, its criteria, priority controls, deletion,
 * and JSON round-tripping; StopIfTrue can only be read here.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IColorScale
  {
    IRange AppliesTo { get; set; }

    IColorScaleCriteria ColorScaleCriteria { get; }

    void Delete();

    int Priority { get; set; }

    bool StopIfTrue { get; }

    void SetFirstPriority();

    void SetLastPriority();

    FormatConditionType Type { get; }

    void FromJson(string json);

    string ToJson();
  }
}
