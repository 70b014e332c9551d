/*
 * Threshold for a rule: a value type paired with an untyped value.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  public interface IConditionValue
  {
    ConditionValueTypes Type { get; set; }

    object Value { get; set; }
  }
}
