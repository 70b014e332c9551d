/*
 * One icon rule: icon, index, comparison operator, value type and value.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IIconCriterion
  {
    IconType Icon { get; set; }

    int Index { get; }

    FormatConditionOperator Operator { get; set; }

    ConditionValueTypes Type { get; set; }

    object Value { get; set; }
  }
}
