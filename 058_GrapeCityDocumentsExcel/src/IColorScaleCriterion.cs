/*
 * One color scale point: its color, index, value type and value.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IColorScaleCriterion
  {
    IFormatColor FormatColor { get; }

    int Index { get; }

    ConditionValueTypes Type { get; set; }

    object Value { get; set; }
  }
}
