/*
 * General conditional format rule: range, two formulas, operator, date and text operators, text,
 * number format, priority, stop flag, priority moves, deletion and JSON; Type, Borders, Font and
 * Interior are get-only, and the other properties can be set.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  public interface IFormatCondition
  {
    IRange AppliesTo { get; set; }

    IBorders Borders { get; }

    TimePeriods DateOperator { get; set; }
    
    void Delete();

    IFont Font { get; }

    object Formula1 { get; set; }

    object Formula2 { get; set; }

    IInterior Interior { get; }

    string NumberFormat { get; set; }

    FormatConditionOperator Operator { get; set; }

    int Priority { get; set; }

    bool StopIfTrue { get; set; }

    string Text { get; set; }

    ContainsOperator TextOperator { get; set; }

    FormatConditionType Type { get; }

    void SetFirstPriority();

    void SetLastPriority();

    void FromJson(string json);

    string ToJson();
  }
}
